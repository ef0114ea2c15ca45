using System;
using System.ComponentModel;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    ///<summary>
    /// Provides a attribute that requires a confirmation before the property is changed.
    ///</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=false)]
    public class NeedsConfirmationAttribute : Attribute
    {
        /// <summary>
        /// Initializes the NeedsConfirmationAttribute class.
        /// </summary>
        public NeedsConfirmationAttribute()
        {
            // An empty message. Subclasses set their own in their constructors.
            this.ConfirmationMessage = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the NeedsConfirmationAttribute class.
        /// </summary>
        public NeedsConfirmationAttribute(string messageKey, string propertyNameKey, string affectedPropertyNameKey)
        {
            // The message takes two arguments: the resolved property name, then the affected
            // property names.
            this.ConfirmationMessage = StringHelper.GetErrorMessage(
                messageKey,
                new string[] 
                {
                    propertyNameKey.FindStringResource(true), // "Property Name"
                    affectedPropertyNameKey.FindStringResource(true), // "Affected Properties' Names(delimiter: New line)"
                });
        }

        /// <summary>
        /// Gets confirmation message.
        /// </summary>
        public string ConfirmationMessage { get; protected set; }

        /// <summary>
        /// Answers the object property should be confirmed or not.
        /// </summary>
        /// <param name="obj">property owner</param>
        /// <param name="descriptor">PropertyDescriptor</param>
        /// <param name="newValue">input value</param>
        /// <param name="isOperator">true if the current mode is operator mode, otherwise false</param>
        /// <returns>
        /// true if the input value changes the value related to another property.
        /// otherwise, false.
        /// </returns>
        public virtual bool IsNeedConfirm(object obj, PropertyDescriptor descriptor, object newValue, bool isOperator)
        {
            // Owners other than lot settings always ask for confirmation.
            if (obj is FunctionLotSetting lot)
                return this.IsNeedConfirmLotSetting(lot, descriptor, newValue);

            return true;
        }

        private bool IsNeedConfirmLotSetting(FunctionLotSetting lot, PropertyDescriptor descriptor, object newValue)
        {
            // A Period change asks only when its target part changes. A change to the count alone
            // does not ask.
            if (newValue is string targetAndCount && descriptor.Name == "Period")
            {
                var counts = FunctionLotSetting.SplitPeriod(targetAndCount);

                var newTarget = counts.Item1;
                return !(newTarget == lot.LotTargetType);
            }

            if (newValue is LotUnitType newUnit)
            {
                if (descriptor.Name == "Unit")
                {
                    var oldUnit = lot.Unit;
                    // Switching between two year-kind units needs no confirmation. Any other unit
                    // change does.
                    if (newUnit.IsYearKind() && oldUnit.IsYearKind())
                        return false;
                }
            }

            return true;
        }
    }
}
