/*
 * Range check for delay distances whose lower bound depends on the machine. The constructor fixes
 * the initial bounds. IsValid and FormatErrorMessage first call SetupRange, which reloads the
 * minimum only when the current model name differs from the one last loaded. When negative trigger
 * distances are supported the minimum comes from a machine parameter, otherwise from a constant;
 * the maximum is always a constant.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 遅延距離範囲属性クラス
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class DelayDistanceRangeAttribute : ShiftableRangeAttribute
    {
        /// <summary>
        /// Model name the minimum was last loaded for. It starts empty, so the first call that sees
        /// a non-empty model name reloads the minimum.
        /// </summary>
        private string _loadedModelName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DelayDistanceRangeAttribute() :
            base(GetMinValue(), GetMaxValue())
        {
            this.ErrorMessageResourceName = "E2018";
            this.ErrorMessageResourceType = typeof(LmData.Properties.Resources);
        }

        /// <summary>
        /// 遅延距離の最小値を取得する
        /// </summary>
        private static int GetMinValue()
        {
            // 負の遅延距離のサポートチェック
            if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_NEGATIVE_TRIGGER_DISTANCE))
            {
                return AttributeHelper.GetMachineParameter("DelayDistanceMin");
            }

            return (int)Constants.Default["FuncLimitedDelayDistanceMin"];
        }

        /// <summary>
        /// 遅延距離の最大値を取得する
        /// </summary>
        private static int GetMaxValue()
        {
            return (int)Constants.Default["DelayDistanceMax"];
        }

        public override bool IsValid(object value)
        {
            this.SetupRange();

            return base.IsValid(value);
        }

        public override string FormatErrorMessage(string name)
        {
            this.SetupRange();

            return base.FormatErrorMessage(name);
        }

        private void SetupRange()
        {
            var provider = AttributeHelper.FindEditingContextProvider();

            if (provider != null)
            {
                var modelName = provider.GetCurrentMachineModelName();

                // An empty model name leaves the bounds unchanged, as does a name that
                // StringHelper.CompareOrdinal matches to the cached one.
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

            // RangeAttribute exposes no public setter for Minimum, so it is written through
            // reflection with non-public binding.
            typeof(System.ComponentModel.DataAnnotations.RangeAttribute).InvokeMember("Minimum", flags, null, this, new object[] { GetMinValue() });
        }
    }
}
