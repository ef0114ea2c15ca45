/*
 * Defines property attributes for editing rules. LimitablePropertyAttribute is a bare marker.
 * EditableRelatedValuesAttribute pairs a related property name with a set of values:
 * GetAttributeFrom picks the instance for a given name from a PropertyDescriptor, and IsEditable
 * then checks a value against that set. UpdatePriorityAttribute holds a priority that starts at
 * uint.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LmCore.Utility
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=false)]
    public sealed class LimitablePropertyAttribute : Attribute
    {
        /// <summary>
        /// Carries no data; only its presence on a property matters.
        /// </summary>
        public LimitablePropertyAttribute() { }
    }

    /// <summary>
    /// this is a attribute class for setting editable applicable settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=true, Inherited=false)]
    sealed class EditableRelatedValuesAttribute : Attribute
    {
        private readonly string propertyName = string.Empty;
        private readonly IEnumerable<object> values = new object[] { };

        /// <summary>
        /// A null name becomes empty, and a null values array keeps the empty default, so neither
        /// field is ever null.
        /// </summary>
        internal EditableRelatedValuesAttribute(string relatedPropertyName, params object[] editableValues)
        {
            this.propertyName = relatedPropertyName ?? string.Empty;
            if (null != editableValues)
            {
                this.values = editableValues;
            }
        }
        /// <summary>
        /// Returning the instance keeps several of these attributes on one property distinct in an
        /// AttributeCollection, which would otherwise merge them by type.
        /// </summary>
        public override object TypeId
        {
            get { return this; }
        }

        internal static EditableRelatedValuesAttribute GetAttributeFrom(
            PropertyDescriptor descriptor,
            string relatedPropertyName)
        {
            if (null == descriptor)
                return null;

            var attCollection = descriptor.Attributes;
            if (null == attCollection)
                return null;

            var relativeValutsAttributes =
                attCollection.OfType<EditableRelatedValuesAttribute>();
            if (null == relativeValutsAttributes)
                return null;

            var alms = relativeValutsAttributes.Where(a =>
                StringHelper.CompareOrdinal(a.propertyName, relatedPropertyName));
            if (null == alms)
                return null;

            // Returns the first attribute whose name matches through StringHelper.CompareOrdinal,
            // or null when none does.
            return alms.FirstOrDefault();
        }

        internal bool IsEditable(object value)
        {
            // Contains uses object.Equals, so a boxed value must match in type too: an int 1 does
            // not match a long 1.
            return this.values.Contains(value);
        }

        #region Overrides

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            var libvOther = obj as EditableRelatedValuesAttribute;
            if (null == libvOther)
                return false;

            // Order is ignored: values {1, 2} and {2, 1} with the same name compare equal.
            return
                StringHelper.CompareOrdinal(propertyName, libvOther.propertyName) &&
                values.Count() == libvOther.values.Count() &&
                (!values.Except(libvOther.values).Any());
        }

        public override int GetHashCode()
        {
            return values.GetHashCode();
        }

        public override bool IsDefaultAttribute()
        {
            // True only for an empty name with no values, which is what null or empty constructor
            // arguments produce.
            return (string.IsNullOrEmpty(this.propertyName) && (0 == this.values.Count()));
        }

        #endregion
    }

    ///<summary>
    /// Represents a UI updating priority attribute class.
    ///</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=false)]
    public sealed class UpdatePriorityAttribute : Attribute
    {
        ///<summary>Represents a 32-bit unsigned integer.</summary>
        internal static readonly uint DefaultPriority = UInt32.MaxValue;
        /// <summary>
        /// Keeps uint.MaxValue unless Priority is set when the attribute is applied.
        /// </summary>
        uint priority = DefaultPriority;

        /// <summary>
        /// Being internal, this constructor lets only this assembly apply the attribute.
        /// </summary>
        internal UpdatePriorityAttribute() { }

        ///<summary>
        /// Gets and sets the priority.
        ///</summary>
        public uint Priority
        {
            get { return this.priority; }
            set { this.priority = value; }
        }
    }
}
