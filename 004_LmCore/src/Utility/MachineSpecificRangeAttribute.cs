/*
 * Range check whose bounds are machine parameters named by two keys. The constructor reads both
 * values and records the current model name. IsValid and FormatErrorMessage each call SetupRange
 * first, which re-reads both parameters only when a non-empty model name differs from the recorded
 * one. Bounds thus follow a model switch without being reread on every call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 機種依存の最大・最小値を持つ属性クラス
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class MachineSpecificRangeAttribute : ShiftableRangeAttribute
    {
        private string _loadedModelName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="minKey">機種依存パラメータの下限値のキー</param>
        /// <param name="maxKey">機種依存パラメータの上限値のキー</param>
        public MachineSpecificRangeAttribute(string minKey, string maxKey) :
            base(AttributeHelper.GetMachineParameter(minKey), AttributeHelper.GetMachineParameter(maxKey))
        {
            this.MinKey = minKey;
            this.MaxKey = maxKey;

            // Seeding the name here stops the first SetupRange from reloading bounds the base
            // constructor just read for the same model. With no provider the name stays empty.
            _loadedModelName = AttributeHelper.FindEditingContextProvider()?.GetCurrentMachineModelName() ?? string.Empty;
        }

        #region public

        /// <summary>
        /// 機種依存範囲の下限値のパラメータ名を取得または設定する
        /// </summary>
        private string MinKey { get; set; }

        /// <summary>
        /// 機種依存範囲の上限値のパラメータ名を取得または設定する
        /// </summary>
        private string MaxKey { get; set; }

        public override bool IsValid(object value)
        {
            this.SetupRange();
            
            return base.IsValid(value);
        }

        public override string FormatErrorMessage(string name)
        {
            this.SetupRange();
#pragma warning disable CA1305 // Specify IFormatProvider
            string defaultErrorMessage = this.ErrorMessageString;
            // Bounds are stored as scaled integers, and multiplying by 10 to the power of minus
            // ShiftToLeft restores the display value. For example, a shift of 2 turns a Minimum of
            // 150 into 1.5, printed as 1.50 when NumberOfDecimal is 2.
            var shiftValue = Math.Pow(10, ShiftableRangeAttribute.ShiftToLeft * -1);
            var minimum = Convert.ToDouble(this.Minimum) * shiftValue;
            var maximum = Convert.ToDouble(this.Maximum) * shiftValue;

            // Placeholders are filled by plain text replacement: {0} with the property name, {1}
            // and {2} with the scaled bounds.
            return defaultErrorMessage.Replace("{0}", name)
                                      .Replace("{1}", minimum.ToString("F" + ShiftableRangeAttribute.NumberOfDecimal))
                                      .Replace("{2}", maximum.ToString("F" + ShiftableRangeAttribute.NumberOfDecimal));
#pragma warning restore CA1305 // Specify IFormatProvider
        }

        #endregion

        private void SetupRange()
        {
            var provider = AttributeHelper.FindEditingContextProvider();

            if (provider != null)
            {
                var modelName = provider.GetCurrentMachineModelName();

                if (!string.IsNullOrEmpty(modelName) && !StringHelper.CompareOrdinal(_loadedModelName, modelName))
                {
                        this.SetupRangeCore();

                    _loadedModelName = modelName;
                }
            }
        }

        private void SetupRangeCore()
        {

            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty;

            // Minimum and Maximum have no public setters on RangeAttribute, hence the reflective
            // writes. A missing key or provider yields 0 for that bound.
            typeof(System.ComponentModel.DataAnnotations.RangeAttribute).InvokeMember("Minimum", flags, null, this, new object[] { AttributeHelper.GetMachineParameter(this.MinKey) });
            typeof(System.ComponentModel.DataAnnotations.RangeAttribute).InvokeMember("Maximum", flags, null, this, new object[] { AttributeHelper.GetMachineParameter(this.MaxKey) });
        }
    }
}
