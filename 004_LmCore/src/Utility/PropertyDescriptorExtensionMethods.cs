/*
 * Extension methods that read metadata attributes from a PropertyDescriptor through
 * CustomAttributeHelper: refresh behaviour, limit and fixed-point settings, display order and
 * maximum string length. They also run the descriptor's validation attributes against a candidate
 * value.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LmCore.Utility
{
    public static class PropertyDescriptorExtensionMethods
    {
        public static bool IsRefreshAll(this PropertyDescriptor desc)
        {
            var result = false;
            RefreshPropertiesAttribute attr = CustomAttributeHelper.GetAttributeFrom<RefreshPropertiesAttribute>(desc);
            if (attr != null)
            {
                // True only for RefreshProperties.All; a missing attribute or any other value
                // gives false.
                result = attr.RefreshProperties == RefreshProperties.All;
            }

            return result;
        }

        public static bool IsForceRefreshAll(this PropertyDescriptor desc)
        {
            var attr = CustomAttributeHelper.GetAttributeFrom<ForceRefreshAttribute>(desc);
            return attr != null;
        }

        public static bool IsLimitableProperty(this PropertyDescriptor desc)
        {
            var attr = CustomAttributeHelper.GetAttributeFrom<LimitablePropertyAttribute>(desc);
            return attr != null;
        }

        public static int GetShiftPoint(this PropertyDescriptor desc)
        {
            var attr = CustomAttributeHelper.GetAttributeFrom<FixedPointAttribute>(desc);
            // Without a FixedPointAttribute, both fixed-point getters return 0.
            var result = attr?.ShiftPointToLeft ?? 0;


            return result;
        }

        public static int GetNumberOfDecimal(this PropertyDescriptor desc)
        {
            var attr = CustomAttributeHelper.GetAttributeFrom<FixedPointAttribute>(desc);
            var result = attr?.NumberOfDecimal ?? 0;

            return result;
        }

        public static int GetOrder(this PropertyDescriptor desc)
        {
            return PropertyOrderAttribute.GetOrder(desc);
        }

        /// <summary>
        /// The first source found wins: a StringLengthAttribute, then the maximum of a
        /// DecodeFuncCharValidationAttribute, else the configured default length.
        /// </summary>
        public static int GetMaxLength(this PropertyDescriptor desc)
        {
            var stringLength = CustomAttributeHelper.GetAttributeFrom<StringLengthAttribute>(desc);
            if (stringLength != null)
            {
                return stringLength.MaximumLength;
            }

            var funcChar = CustomAttributeHelper.GetAttributeFrom<DecodeFuncCharValidationAttribute>(desc);
            if (funcChar != null)
            {
                return funcChar.GetMaximumLength();
            }

            return LmData.Properties.Constants.Default.DefaultStringLength;
        }

        /// <summary>
        /// Checks attributes in order and stops at the first failure, so invalidHandler runs at
        /// most once, with that attribute, and validHandler runs only when every check passes. A
        /// descriptor with no ValidationAttribute counts as valid. Each InstanceValidation is
        /// disposed before the next attribute is checked.
        /// </summary>
        public static bool ValidateValue(this PropertyDescriptor desc, object value, object instance, Action validHandler, Action<ValidationAttribute> invalidHandler)
        {
            int discordCount = 0;

            var attributes = desc.Attributes?.OfType<ValidationAttribute>() ?? new ValidationAttribute[0];

            foreach (var atr in attributes)
            {
                using (var v = new InstanceValidation(atr, instance))
                {
                    if (!v.ValidateValue(desc, value))
                    {
                        discordCount++;
                        invalidHandler?.Invoke(atr);
                        break;
                    }
                }
            }

            if (0 == discordCount)
            {
                validHandler?.Invoke();
                return true;
            }

            return false;
        }
    }
}
