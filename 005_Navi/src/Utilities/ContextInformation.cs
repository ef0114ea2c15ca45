/*
 * Implements ITypeDescriptorContext over a target object and a PropertyDescriptor fixed at
 * construction. The explicit interface members read them through the virtual GetTargetComponent
 * and GetPropertyDescriptor, so a subclass that overrides those changes Instance,
 * PropertyDescriptor, Component and Container together. Change notifications do nothing,
 * OnComponentChanging always allows the change, and GetService supplies no services.
 */
namespace Navi.Utilities
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// ITypeDescriptorContext の実装クラスです。
    /// </summary>
    public class ContextInformation : ITypeDescriptorContext
    {
        private readonly object myTargetComponent;
        private readonly PropertyDescriptor myProperty;

        /// <summary>
        /// <see cref="ContextInformation"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="property">プロパティ情報</param>
        /// <param name="targetCompopent">関連付いているコンポーネント</param>
        public ContextInformation(PropertyDescriptor property, object targetCompopent)
        {
            this.myProperty = property;
            this.myTargetComponent = targetCompopent;
        }

        /// <summary>
        /// コンポーネント情報を取得します。
        /// </summary>
        public virtual IComponent Component
        {
            get
            {
                // A target that does not implement IComponent, such as a plain object, gives null
                // here, even though Instance still returns it.
                var instance = this.GetTargetComponent();
                var instanceAs = instance as IComponent;
                if (null != instanceAs)
                {
                    return instanceAs;
                }

                return null;
            }
        }

        /// <summary>
        /// ContainerをITypeDescriptorContextから受け取ります。
        /// </summary>
        IContainer ITypeDescriptorContext.Container
        {
            get
            {
                // The container is reached through the component's Site; a null component or a
                // component without a site gives null.
                var componentInstance = this.Component;
                if (null != componentInstance)
                {
                    var site = componentInstance.Site;
                    if (null != site)
                    {
                        return site.Container;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Instanceを取得する。
        /// </summary>
        object ITypeDescriptorContext.Instance
        {
            get
            {
                return this.GetTargetComponent();
            }
        }

        /// <summary>
        /// PropertyDescriptor を取得します。
        /// </summary>
        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get
            {
                return this.GetPropertyDescriptor();
            }
        }

        /// <summary>
        /// コンポーネントが変更されたときに呼び出されます。
        /// </summary>
        void ITypeDescriptorContext.OnComponentChanged()
        {
        }

        /// <summary>
        /// コンポーネントが変更される前に呼び出されます。
        /// </summary>
        /// <returns>コンポーネントを変更する場合は、true を返す。コンポーネントを変更しない場合は、false を返す。</returns>
        bool ITypeDescriptorContext.OnComponentChanging()
        {
            // Returning true lets every change go ahead; nothing is recorded or vetoed.
            return true;
        }

        /// <summary>
        /// Service を取得します。
        /// </summary>
        /// <param name="serviceType">サービス タイプ</param>
        /// <returns>常に null</returns>
        public object GetService(Type serviceType)
        {
            // Every request returns null, whatever the service type, so consumers must work
            // without any service.
            return null;
        }

        /// <summary>
        /// ターゲットのコンポーネントを返却します。
        /// </summary>
        /// <returns>ターゲットのコンポーネント</returns>
        protected virtual object GetTargetComponent()
        {
            return this.myTargetComponent;
        }

        /// <summary>
        /// プロパティ情報を返却します。
        /// </summary>
        /// <returns>プロパティ情報</returns>
        protected virtual PropertyDescriptor GetPropertyDescriptor()
        {
            return this.myProperty;
        }
    }
}
