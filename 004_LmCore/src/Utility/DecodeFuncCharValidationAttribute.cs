/*
 * Validates a decode string's length against a limit chosen by whether the current machine
 * supports the V1.30 feature key. IsValid and FormatErrorMessage both call GetMaximumLength, so
 * the check and the message use the same rule, read again from the checker on each call.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// デコード文字列を検査するクラス
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter,
        AllowMultiple = false, Inherited = false)]
    public sealed class DecodeFuncCharValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public DecodeFuncCharValidationAttribute()
            : base()
        {
            ErrorMessageResourceName = "E2105";
            ErrorMessageResourceType = typeof(LmData.Properties.Resources);
        }

        /// <summary>
        /// エラーメッセージの文字列書式を設定する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        /// <returns>成形されたエラーメッセージ</returns>
        public override string FormatErrorMessage(string name)
        {
            // The maximum length, not the property name, is passed to the base formatter, so the
            // E2105 resource text gets the limit as its first placeholder.
            return base.FormatErrorMessage(GetMaximumLength().ToString());
        }

        /// <summary>
        /// 文字列検査結果を返す
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>文字列検査結果</returns>
        public override bool IsValid(object value)
        {
            int minimum = 0;
            int maximum = GetMaximumLength();

            // A null value counts as valid; any other value is cast to string and measured against
            // 0 and the limit. For example, a limit of 20 accepts 20 characters and rejects 21.
            int length = value == null ? 0 : ((string)value).Length;
            return value == null || (length >= minimum && length <= maximum);
        }

        /// <summary>
        /// デコード文字列の最大長を取得する
        /// </summary>
        /// <returns>デコード文字列の最大長</returns>
        public int GetMaximumLength()
        {
            // V1.30対応前の機種であるか判定
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V1300_1))
            {
                return Constants.Default.DecodeFuncCharMaxV1;
            }
            else
            {
                return Constants.Default.DecodeFuncCharMaxV2;
            }
        }
    }
}
