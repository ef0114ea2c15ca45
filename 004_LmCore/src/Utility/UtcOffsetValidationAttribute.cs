/*
 * Checks a UTC offset in seconds against constant limits and a required step, all read into fields
 * when the attribute is created. On failure IsValid loads the E2018 text into ErrorMessage, and
 * FormatErrorMessage then fills it with the property name and both limits as hours and minutes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// UTCオフセット秒を検証する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class UtcOffsetValidationAttribute : ValidationAttribute
    {
        private readonly int minUtcOffset = Constants.Default.UtcOffsetMin;
        private readonly int maxUtcOffset = Constants.Default.UtcOffsetMax;
        private readonly int minOffsetSpan = Constants.Default.UtcOffsetSpanMin;

        /// <summary>
        /// 初期化する
        /// </summary>
        public UtcOffsetValidationAttribute()
        {
            // 引数なしのコンストラクタ
        }

        /// <summary>
        /// 検査対象となるプロパティの値が正常値であるかどうかを判定する
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>正常値であれば true</returns>
        public override bool IsValid(object value)
        {
            var isValid = false;

            if (value is int utcOffset)
            {
                if (utcOffset >= this.minUtcOffset
                    && utcOffset <= this.maxUtcOffset
                    && utcOffset % this.minOffsetSpan == 0)
                {
                    isValid = true;
                }
            }

            if (!isValid)
            {
                this.ErrorMessage = StringHelper.GetErrorMessage("E2018");
            }

            return isValid;
        }

        /// <summary>
        /// エラー文言を取得する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        public override string FormatErrorMessage(string name)
        {
            var defaultErrorMessage = this.ErrorMessageString;

            var minTimeSpan = new TimeSpan(0, 0, this.minUtcOffset);
            // Only Hours and Minutes are printed, so 32400 seconds gives 09:00.
            var minUtcOffsetString = $"{minTimeSpan.Hours:00}:{minTimeSpan.Minutes:00}";

            var maxTimeSpan = new TimeSpan(0, 0, this.maxUtcOffset);
            var maxUtcOffsetString = $"{maxTimeSpan.Hours:00}:{maxTimeSpan.Minutes:00}";

            // This is plain text replacement, not string.Format, and it relies on IsValid having
            // stored the message first.
            return defaultErrorMessage
                .Replace("{0}", name)
                .Replace("{1}", minUtcOffsetString)
                .Replace("{2}", maxUtcOffsetString);
        }
    }

}
