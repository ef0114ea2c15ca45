/*
 * Looks up one attribute of a given type on a type, a property, a property descriptor, an enum
 * value or a delegate's method. Each overload returns the first match it finds, or null when the
 * input is null or nothing matches. Only the PropertyInfo overload also searches base classes, by
 * walking up the reflected type's hierarchy and looking up a property of the same name at each
 * level.
 */
using System;
using System.Linq;
using System.Reflection;

namespace LmCore.Utility
{
    /// <summary>
    /// CustomAttributeアクセス用ヘルパークラス
    /// </summary>
    public static class CustomAttributeHelper
    {
        /// <summary>
        /// Typeおよび外側の型から、CustomAttribute情報を取得する
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TResult GetAttributeFrom<TResult>(this Type type) where TResult : Attribute
        {
            if (null != type)
            {
                // inherit is false, so base classes and enclosing types are not searched, and only
                // attributes declared on this type itself are found.
                var attributeObject = type.GetCustomAttributes(typeof(TResult), false).FirstOrDefault();
                if (null != attributeObject)
                {
                    TResult result;
                    if ((result = attributeObject as TResult) != null)
                    {
                        return result;
                    }
                }
            }
            return default(TResult);
        }

        /// <summary>
        /// PropertyInfoおよび外側の型から、CustomAttribute情報を取得する
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="propInfo"></param>
        /// <param name="bindingAttr"></param>
        /// <returns></returns>
        public static TResult GetAttributeFrom<TResult>(PropertyInfo propInfo, BindingFlags bindingAttr) where TResult : Attribute
        {
            if (null == propInfo)
            {
                return default(TResult);
            }
            // bindingAttr is used only for the base-class lookups below, not for this first check.
            Attribute attributeObject = propInfo.GetCustomAttribute(typeof(TResult), true);
            if (null == attributeObject)
            {
                // The walk starts from the type the property was obtained through. It stops at the
                // first base class that has no property of that name, or at the first one that
                // carries the attribute.
                var baseType = propInfo.ReflectedType.BaseType;
                while (null != baseType)
                {
                    var baseTypePropInfo = baseType.GetProperty(propInfo.Name, bindingAttr);
                    if (null == baseTypePropInfo)
                    {
                        break;
                    }
                    attributeObject = baseTypePropInfo.GetCustomAttribute(typeof(TResult), true);
                    if (null != attributeObject)
                    {
                        break;
                    }
                    baseType = baseType.BaseType;
                }
            }
            // A null attributeObject casts to null, so a miss returns null like the other
            // overloads.
            return (TResult)attributeObject;
        }

        /// <summary>
        /// PropertyDescriptorからCustomAttribute情報を取得する
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static TResult GetAttributeFrom<TResult>(System.ComponentModel.PropertyDescriptor descriptor) where TResult : Attribute
        {
            if (null != descriptor)
            {
                // OfType already yields only TResult instances, so the first one is returned
                // directly.
                var result = descriptor.Attributes.OfType<TResult>().FirstOrDefault();
                if (null != result)
                {
                    TResult attribute;
                    if ((attribute = result) != null)
                    {
                        return attribute;
                    }
                }
            }
            return default(TResult);
        }

        /// <summary>
        /// 列挙型から型情報を取得する
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static TResult GetAttributeFrom<TResult>(this Enum enumValue) where TResult : Attribute
        {
            if (null != enumValue)
            {
                // The field is looked up by the value's ToString text, so this finds attributes
                // only for values that name one declared member; a combined flags value or an
                // undefined number has no field of that name.
                var attributeObject = enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(TResult), false).FirstOrDefault();
                if (null != attributeObject)
                {
                    TResult result;
                    if ((result = attributeObject as TResult) != null)
                    {
                        return result;
                    }
                }
            }
            return default(TResult);
        }

        /// <summary>
        /// Actionから型情報を取得する
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="action"></param>
        /// <returns></returns>
        public static TResult GetAttributeFrom<TResult>(Action action) where TResult : Attribute
        {
            if (action != null)
            {
                // Reads attributes from the method the delegate points to; for a lambda that is
                // the lambda's own method, which does not carry the attributes of the method that
                // created it.
                var attributeObject = action.Method.GetCustomAttributes(typeof(TResult), false).FirstOrDefault();
                if (null != attributeObject)
                {
                    TResult result;
                    if ((result = attributeObject as TResult) != null)
                    {
                        return result;
                    }
                }
            }
            return default(TResult);
        }
    }
}
