using System;
using System.ComponentModel;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a Attribute Class that controls the order of properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=false)]
    public sealed class PropertyOrderAttribute : Attribute
    {
        private readonly int _order;

        /// <summary>
        /// Initializes a new instance of the PropertyOrderAttribute class.
        /// </summary>
        /// <param name="order">PropertyOrder</param>
        public PropertyOrderAttribute(int order)
        {
            this._order = order;
        }

        /// <summary>
        /// Obtains the order of the property.
        /// </summary>
        /// <param name="descriptor">PropertyDescriptor</param>
        /// <returns>The order of the property</returns>
        public static int GetOrder(PropertyDescriptor descriptor)
        {
            PropertyOrderAttribute att = CustomAttributeHelper.GetAttributeFrom<PropertyOrderAttribute>(descriptor);
            // A property without the attribute gets order 0 and sorts with explicit 0 entries.
            return (null != att) ? att._order : 0;
        }
    }
}
