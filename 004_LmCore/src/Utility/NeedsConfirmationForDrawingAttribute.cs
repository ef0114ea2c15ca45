using System;
using System.Collections.Generic;
using System.ComponentModel;
using static System.Environment;
using System.Linq;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute that requires a confirmation before the seamless loop mode is changed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class SeamlessLoopConfirmationAttribute : NeedsConfirmationAttribute
    {
        /// <summary>
        /// Initializes the NeedsConfirmationForDrawingAttribute class.
        /// </summary>
        public SeamlessLoopConfirmationAttribute()
        {
            // Names are resolved once here, when the attribute is constructed.
            var affectedNames = new List<string>();
            affectedNames.Add(Resources.RES_MultipleObject);
            affectedNames.Add(Resources.RES_MarkingObjectWithNotClosedFigure);
            affectedNames.Add(Resources.RES_PointRadiationObjectName);
            affectedNames.Add(
                ConnectName(Resources.ObjectGroupClassName, Resources.StepRepeatEnabledName));
            affectedNames.Add(
                ConnectName(Resources.GenSetName, Resources.RES_ScanningIntervalName));
            affectedNames.Add(
                ConnectName(Resources.ExternOffsetSetName, Resources.ZOffsetName));

            // Produces the header followed by one line per name, each prefixed with " - ".
            this.ConfirmationMessage = ConvertToUserMessage(
                affectedNames,
                Resources.RES_ConfirmSeamlessLoopMode);
        }

        /// <summary>
        /// Answers the object property should be confirmed or not.
        /// </summary>
        /// <param name="obj">property owner</param>
        /// <param name="descriptor">PropertyDescriptor</param>
        /// <param name="newValue">input value</param>
        /// <returns>
        /// true if the input value changes the value related to another property.
        /// otherwise, false.
        /// </returns>
        public override bool IsNeedConfirm(object obj, PropertyDescriptor descriptor, object newValue, bool isOperator)
        {
            if (obj is LaserBaseSetting && newValue is bool)
            {
                var isSeamlessLoop = (bool)newValue;
                // Turning seamless loop off never asks and turning it on always does. Any other
                // owner, value type or property asks.
                if (descriptor.Name == "IsSeamlessLoop" && false == isSeamlessLoop)
                    return false;
            }

            return true;
        }

        private static string ConnectName(params string[] levelNames)
        {
            return LmCore.Utility.TextEditHelper.JoinIgnoreEmpty(Constants.Default.PropertyFullPathDelimiter, levelNames);
        }

        private static string ConvertToUserMessage(IList<string> list, string header)
        {
            string message = string.Empty;
            // An empty or null list gives an empty message.
            if ((list != null) && (list.Count > 0))
            {
                var indented = list.Select(c => " - " + c);
                message = header + NewLine + string.Join(NewLine, indented);
            }

            return message;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class PulseWidthConfirmationAttribute : NeedsConfirmationAttribute
    {
        /// <summary>
        /// Initializes the NeedsConfirmationForDrawingAttribute class.
        /// </summary>
        public PulseWidthConfirmationAttribute()
        {
            this.ConfirmationMessage = Resources.RES_ConfirmEditPulseWidth;
        }

        /// <summary>
        /// Answers the object property should be confirmed or not.
        /// </summary>
        /// <param name="obj">property owner</param>
        /// <param name="descriptor">PropertyDescriptor</param>
        /// <param name="newValue">input value</param>
        /// <returns>
        /// true if the input value changes the value related to another property.
        /// otherwise, false.
        /// </returns>
        public override bool IsNeedConfirm(object obj, PropertyDescriptor descriptor, object newValue, bool isOperator)
        {
            // Asks only when the pulse width actually changes. A non-int value or any other owner
            // always asks.
            if (obj is LaserBaseSetting && newValue is int)
            {
                var pulsewidth = Convert.ToInt32(newValue);
                var oldWidth = (obj as LaserBaseSetting).PulseWidth;
                if (oldWidth == pulsewidth)
                    return false;
            }

            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class VecExFileUpgradeConfirmationAttribute : NeedsConfirmationAttribute
    {
        /// <summary>
        /// Initializes the NeedsConfirmationForDrawingAttribute class.
        /// </summary>
        internal VecExFileUpgradeConfirmationAttribute()
        { }

        /// <summary>
        /// Answers the object property should be confirmed or not.
        /// </summary>
        /// <param name="obj">property owner</param>
        /// <param name="descriptor">PropertyDescriptor</param>
        /// <param name="newValue">input value</param>
        /// <returns>
        /// true if the input value changes the value related to another property.
        /// otherwise, false.
        /// </returns>
        public override bool IsNeedConfirm(object obj, PropertyDescriptor descriptor, object newValue, bool isOperator)
        {
            // The message is rebuilt on every call and stored on the attribute, so
            // ConfirmationMessage is valid only right after IsNeedConfirm.
            string message = string.Empty;
            if (obj is LogoObject && newValue is bool)
            {
                var logo = obj as LogoObject;
                var useVarForCalc = (bool)newValue;
                // Operator mode never asks here.
                if (isOperator == false)
                {
                    // Asks only when UseVariableParameters goes from false to true on a file type
                    // that supports intermediate data.
                    if (useVarForCalc && "UseVariableParameters" == descriptor.Name &&
                        (false == logo.UseVariableParameters) && logo.FileType.IsIntermediateDataSupportedType())
                    {
                        var provider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
                        var resource = provider?.GetLogoResource(logo.DataResourceKey);
                        // No provider, no resource, or intermediate data already present means no
                        // confirmation.
                        if (resource != null && false == resource.DetermineIntermediateDataExists())
                        {
                            message = this.BuildConfirmationMessage(logo.DataResourceKey);
                        }
                    }
                }
            }

            this.ConfirmationMessage = message;

            return false == string.IsNullOrEmpty(this.ConfirmationMessage);
        }

        private string BuildConfirmationMessage(string fileName)
        {
            // An empty file name gives an empty message, which means no confirmation.
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            return StringHelper.GetErrorMessage("E2054",
                new string[]
                    {
                        fileName,
                        Resources.RES_RefFixedVecConvertParameter
                    });
        }
    }
}
