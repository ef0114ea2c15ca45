/*
 * Checks that a DateTime lies between two limits, parsed once in the constructor from constant
 * strings with the invariant culture. On failure IsValid loads the E2018 text into ErrorMessage.
 * FormatErrorMessage later fills that text with the property name and both limits in the
 * configured date format.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// マーカ時計値を検証する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class MarkerClockValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public MarkerClockValidationAttribute()
        {
            this.MinDateTime = DateTime.Parse(Constants.Default.MarkerClockMin,
                                            System.Globalization.CultureInfo.InvariantCulture);
            this.MaxDateTime = DateTime.Parse(Constants.Default.MarkerClockMax,
                                            System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 入力可能な日時の下限を取得する
        /// </summary>
        public DateTime MinDateTime { get; private set; }
        /// <summary>
        /// 入力可能な日時の上限を取得する
        /// </summary>
        public DateTime MaxDateTime { get; private set; }

        /// <summary>
        /// 検査対象となるプロパティの値が正常値であるかどうかを判定する
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>正常値であれば true</returns>
        public override bool IsValid(object value)
        {
            bool isValid = false;

            // Any value that is not a DateTime, null included, is invalid.
            if (value is DateTime dateTime)
            {
                // Both ends are inclusive: a value equal to MinDateTime or to MaxDateTime passes.
                if (dateTime.CompareTo(this.MaxDateTime) <= 0 &&
                    dateTime.CompareTo(this.MinDateTime) >= 0)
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
        /// エラーメッセージの文字列書式を設定する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        /// <returns>成形されたエラーメッセージ</returns>
        public override string FormatErrorMessage(string name)
        {
            // ErrorMessageString yields the text IsValid stored on failure, so this relies on
            // IsValid having failed first. The replacements are plain text substitutions, not
            // string.Format.
            string defaultErrorMessage = this.ErrorMessageString;
            return defaultErrorMessage.Replace("{0}", name)
                                      .Replace("{1}", this.MinDateTime.ToString(Constants.Default.DateTimeFormatForDotNet))
                                      .Replace("{2}", this.MaxDateTime.ToString(Constants.Default.DateTimeFormatForDotNet));
        }
    }
}
