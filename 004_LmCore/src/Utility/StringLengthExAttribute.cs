/*
 * Extends the framework string-length check with a length that may come from a named constant, and
 * with a message built from the E2105 resource whose first placeholder gets the maximum length
 * instead of the property name. The string constructor resolves its key and chains to the integer
 * one, so both paths set the same resource and flag. IsValid defers entirely to the base check.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using LmData.Properties;
using StringLengthAttribute = global::System.ComponentModel.DataAnnotations.StringLengthAttribute;

namespace LmCore.Utility
{
    /// <summary>
    /// <see cref="StringLengthAttribute"/>を拡張する属性クラス
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter,
        AllowMultiple = false, Inherited = false)]
    public sealed class StringLengthExAttribute : StringLengthAttribute
    {
        /// <summary>
        /// Chooses, in FormatErrorMessage, between the custom formatting and the base formatting.
        /// </summary>
        private readonly bool isDefaultMessage = false;

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="maximumLength">文字列の最大長</param>
        public StringLengthExAttribute(int maximumLength)
            : base(maximumLength)
        {
            this.ErrorMessageResourceName = "E2105";
            this.ErrorMessageResourceType = typeof(LmData.Properties.Resources);

            // IsValid()で検査やFormatErrorMessageでメッセージ生成する際に、独自のエラーメッセージを上書きすることを防ぐ
            this.isDefaultMessage = true;
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="key">文字列の最大長のキー文字列</param>
        public StringLengthExAttribute(string key) :
            this(GetValueFromConstants(key))
        {
        }

        /// <summary>
        /// エラーメッセージの文字列書式を設定する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        /// <returns>成形されたエラーメッセージ</returns>
        public override string FormatErrorMessage(string name)
        {
            if (this.isDefaultMessage)
            {
                // Runs the same bound checks the base class applies before formatting, since the
                // base formatter is bypassed on this branch.
                EnsureLegalLengths();
                // Only the maximum is substituted, as {0}: a limit of 32 puts 32 where the
                // resource text has {0}, and the property name is not used.
                return string.Format(CultureInfo.CurrentCulture, this.ErrorMessageString, this.MaximumLength);
            }
            else
            {
                return base.FormatErrorMessage(name);
            }
        }

        /// <summary>
        /// 文字列検査結果を返す
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>文字列検査結果</returns>
        public override bool IsValid(object value)
        {
            return base.IsValid(value);
        }

        /// <summary>
        /// キー文字列に関連した値を定数クラスから取得する
        /// </summary>
        /// <param name="key">文字列の最大長のキー文字列</param>
        /// <returns>定数クラスから取得した文字列の最大長</returns>
        private static int GetValueFromConstants(string key)
        {
            // 値の取得
            var maxLength = Constants.Default[key];
            // When the constants lookup returns null, the shared default length is used; otherwise
            // the value is converted to int.
            if (maxLength == null)
                return Constants.Default.DefaultStringLength;

            return Convert.ToInt32(maxLength);
        }

        /// <summary>
        /// 文字列の長さパラメータが正常値かどうかを検査する
        /// </summary>
        private void EnsureLegalLengths()
        {
            // 文字列の最大長よりも、文字列の最小長が大きくないかを確認
            if (this.MaximumLength < 0)
            {
                // A negative maximum, such as -1, fails here before any formatting.
                throw new InvalidOperationException("The maximum length must be a nonnegative integer.");
            }

            // MinimumLength is settable on the base attribute, so a maximum of 10 with a minimum
            // of 12 throws here.
            if (this.MaximumLength < this.MinimumLength)
            {
                throw new InvalidOperationException(
                            string.Format(CultureInfo.CurrentCulture,
                            "The maximum value '{0}' must be greater than or equal to the minimum value '{1}'.",
                            this.MaximumLength, this.MinimumLength));
            }
        }
    }
}
