/*
 * Checks a pulse cycle against the pulse width of the object assigned to Instance, which must be
 * set before use. IsValid asks ModelCompatibilityFilter whether the cycle and width fit the
 * current machine parameters. FormatErrorMessage first writes the machine's cycle range for that
 * width into Minimum and Maximum, so the inherited formatter sees that range.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// パルスカウント属性クラス
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class PulseCycleRangeAttribute : ShiftableRangeAttribute, IInstanceValidataAttribute
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PulseCycleRangeAttribute() :
            // 0は任意のダミー値
            base(0d, 0d)
        {
            this.ErrorMessageResourceName = "E2018";
            this.ErrorMessageResourceType = typeof(LmData.Properties.Resources);
        }

        #region IInstanceValidataAttribute メンバ

        private ILaserSettingInfo instance;
        public object Instance
        {
            get { return this.instance; }
            // The setter casts, so assigning an object that is not an ILaserSettingInfo throws
            // InvalidCastException; null is accepted.
            set { this.instance = (ILaserSettingInfo)value; }
        }

        #endregion

        #region ValidationAttribute

        public override bool IsValid(object value)
        {
            // Without an instance there is no pulse width to check against, so the value fails.
            if (this.instance == null) return false;

            int pulseWidth = this.instance.PulseWidth;
            int pulseCycle = Convert.ToInt32(value);

            var mp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            if (!ModelCompatibilityFilter.GetInstance().IsValidLaserFrequencyAndPulseCycle(
                                                            pulseCycle, pulseWidth, mp))
            {
                return false;
            }

            return true;
        }

        public override string FormatErrorMessage(string name)
        {
            // With no instance the bounds stay at the placeholder zeros from the constructor.
            if (this.instance == null) return base.FormatErrorMessage(name);

            var mp = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            int min, max;
            mp.GetTargetPulseCycleRange(this.instance.PulseWidth, out min, out max);

            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty;
            // Minimum and Maximum have no public setters on RangeAttribute, so they are written
            // through reflection.
            typeof(System.ComponentModel.DataAnnotations.RangeAttribute).InvokeMember("Minimum", flags, null, this, new object[] { min });
            typeof(System.ComponentModel.DataAnnotations.RangeAttribute).InvokeMember("Maximum", flags, null, this, new object[] { max });

            return base.FormatErrorMessage(name);
        }

        #endregion
    }
}
