using System;
using System.ComponentModel;

namespace LmCore.Xml.Utilities
{
    /// <summary>
    /// The property and the object that owns it, handed to type converters while a value is read
    /// or written.
    /// </summary>
    internal class TypeDescriptorContextImpl : ITypeDescriptorContext
    {
        internal TypeDescriptorContextImpl(PropertyDescriptor propertyDescriptor, object instance)
        {
            PropertyDescriptor = propertyDescriptor;
            Instance = instance;
        }

        public IContainer Container => null;

        public object Instance { get; }

        public PropertyDescriptor PropertyDescriptor { get; }

        public object GetService(Type serviceType) => null;

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging() => true;
    }
}
