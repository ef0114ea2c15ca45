/*
 * Provides ConvertInstance, which pulls the object of a wanted type out of a type-descriptor
 * context, looking through NameFilteredObject wrappers and enumerable custom type descriptors.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// ITypeDescriptorContext拡張メソッドを定義する内部クラスです。
    /// </summary>
    internal static class ITypeDescriptorContextExtention
    {
        /// <summary>
        /// 任意のクラスのインスタンスを取得します。
        /// </summary>
        /// <typeparam name="T">任意のクラス</typeparam>
        /// <param name="context"><see cref="ITypeDescriptorContext"/>オブジェクト</param>
        /// <returns>任意のクラスのインスタンス</returns>
        public static T ConvertInstance<T>(this ITypeDescriptorContext context)
        {
            object instance = null;

            if (context != null)
            {
                object contextInstance = context.Instance;

                if (contextInstance is NameFilteredObject nfo)
                {
                    instance = nfo.ReferencedObject;
                }
                else if (contextInstance is ICustomTypeDescriptor)
                {
                    // An ICustomTypeDescriptor that is also enumerable yields its first element of
                    // type T; one that is not enumerable leaves instance null, and the method
                    // returns default.
                    if (contextInstance is IEnumerable enumerable)
                    {
                        instance = enumerable.OfType<T>().FirstOrDefault();
                    }
                }
                else
                {
                    instance = contextInstance;
                }
            }

            // The final type check turns a wrapped or plain object of the wrong type into default
            // (null for reference types) instead of an invalid cast.
            if (instance != null && (typeof(T).IsInstanceOfType(instance) || typeof(T).IsAssignableFrom(instance.GetType())))
            {
                return (T)instance;
            }

            return default;
        }
    }
}
