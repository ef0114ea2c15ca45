using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a class that validates a value.
    /// </summary>
    public class InstanceValidation
        : IDisposable
    {
        /// <summary>
        /// Each instance validates with exactly one attribute. Dispose clears it, so ValidateValue
        /// must not be called after Dispose.
        /// </summary>
        private ValidationAttribute _attr; 

        /// <summary>
        /// Initializes a new instance of the InstanceValidation.
        /// </summary>
        /// <param name="attr">ValidationAttribute instance</param>
        /// <param name="instance">The instance.</param>
        public InstanceValidation(ValidationAttribute attr, object instance)
        {
            if (null == attr)
                throw new ArgumentNullException(@"attr");

            this._attr = attr;
            // Attributes that need the owning object get it here and lose it again in Dispose.
            if (attr is IInstanceValidataAttribute id)
                id.Instance = instance;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="desc">PropertyDescriptor</param>
        /// <param name="value">Value that want to validate</param>
        /// <returns>True if valid, or false</returns>
        public bool ValidateValue(PropertyDescriptor desc, object value)
        {
            if (this._attr is ShiftableRangeAttribute shiftableRange)
            {
                // These are static and shared by every ShiftableRangeAttribute. They are set right
                // before IsValid, so an error message formatted next uses this property's shift
                // and decimals.
                ShiftableRangeAttribute.ShiftToLeft = desc.GetShiftPoint();
                ShiftableRangeAttribute.NumberOfDecimal = desc.GetNumberOfDecimal();
            }

            return this._attr.IsValid(value);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (this._attr is IInstanceValidataAttribute i)
                i.Instance = null;

            this._attr = null;
        }
    }
}
