/*
 * Checks that an int lies in 60 through 86399, and reports the range with fixed 00:01 and 23:59
 * text through the E2018 message.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 時刻保持時刻を検証する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class TimeHoldEndTimeValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public TimeHoldEndTimeValidationAttribute()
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
            if (value is int startTime)
            {
                // The bounds match one minute and one day counted in seconds: 60 and 3600 pass,
                // while 59 and 86400 fail. Non-int values, null included, fail.
                return (60 <= startTime && startTime < 86400);
            }

            return false;
        }

        public override string FormatErrorMessage(string name)
        {
            return StringHelper.GetErrorMessage("E2018", name, "00:01", "23:59");
        }
    }
}
