/*
 * Two validators that need the object owning the property, passed in through Instance.
 * TextValidationAttribute accepts a string only when its owner is a LookupListItem and the string
 * holds none of the reserved private-use control characters. BarcodeTextValidAttribute decodes the
 * text through the registered IDecodedDataProvider, lets the BarcodeObject judge it, and keeps the
 * returned message for FormatErrorMessage, so IsValid must run before the message is read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// テキストバリデーション
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class TextValidationAttribute : ValidationAttribute, IInstanceValidataAttribute
    {
        #region 定数メンバ

        /// <summary>
        /// NUL文字
        /// </summary>
        private const char NUL = '\uE010';
        /// <summary>
        /// フォーマット分離文字
        /// </summary>
        private const char US = '\uE02F';
        /// <summary>
        /// デリミタ開始文字
        /// </summary>
        private const char DEL = '\uE031';
        /// <summary>
        /// FNC1文字
        /// </summary>
        private const char FNC1 = '\uE032';
        
        #endregion

        /// <summary>
        /// 初期化する
        /// </summary>
        public TextValidationAttribute()
        {
            ErrorMessageResourceName = "E2039";
            ErrorMessageResourceType = typeof(LmData.Properties.Resources);
        }

        #region IInstanceValidataAttribute メンバ

        private object instance;
        public object Instance
        {
            get { return this.instance; }
            set { this.instance = value; }
        }

        #endregion

        /// <summary>
        /// 文字列が制御字を含まないか検査する
        /// </summary>
        /// <param name="value">検査対象文字列</param>
        /// <returns>文字列検査結果</returns>
        public override bool IsValid(object value)
        {
            // Null and non-string values fail, as does any owner that is not a LookupListItem,
            // before the characters are scanned.
            if (!(value is string)) return false;
            if (!(this.instance is LookupListItem)) return false;

            if (this.HasCtrlChars((string)value)) return false;

            return true;
        }

        /// <summary>
        /// エラーメッセージの文字列書式を設定する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        /// <returns>成形されたエラーメッセージ</returns>
        public override string FormatErrorMessage(string name)
        {
            // Uses the E2039 resource set in the constructor, through the base formatter.
            return base.FormatErrorMessage(name);
        }

        private bool HasCtrlChars(string text)
        {
            string CheckString = text;

            /* 制御字か判断 */
            for (int i = 0; i < CheckString.Length; i++)
            {
                char ch = CheckString[i];

                if ((NUL <= ch && ch <= US) ||
                    (DEL == ch || FNC1 == ch))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// バーコードテキストバリデーション
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class BarcodeTextValidAttribute : ValidationAttribute, IInstanceValidataAttribute
    {
        /// <summary>
        /// Fixed at construction and passed to IsValidText on every check.
        /// </summary>
        private readonly bool isCompositeCode;

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="isComposite">複合コードであるかどうかを表す値</param>
        public BarcodeTextValidAttribute(bool isComposite = false)
            : base()
        {
            this.isCompositeCode = isComposite;
        }

        private BarcodeObject instance;
        public object Instance
        {
            get { return this.instance; }
            // The as cast turns any owner that is not a BarcodeObject into null, so such an owner
            // makes every check fail instead of throwing.
            set { this.instance = value as BarcodeObject ?? null; }
        }

        /// <summary>
        /// Shares its name with the base ErrorMessageString, but FormatErrorMessage reads this one.
        /// Only IsValid's string branch writes it, so it returns the text from the last such call,
        /// or null before one.
        /// </summary>
        private string ErrorMessageString { get; set; }

        /// <summary>
        /// 文字列検査結果を返す
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>文字列検査結果</returns>
        public override bool IsValid(object value)
        {
            // The decoded-data provider is resolved on every call, before the value is checked.
            var decodedDataProvider = ServiceLocator.Instance.GetService<IDecodedDataProvider>();

            if (value is string str && instance != null)
            {
                var decoded = decodedDataProvider.GetDecodedData(this.instance, str);

                bool result = this.instance.IsValidText(decoded, out var errorMessage, this.isCompositeCode);
                this.ErrorMessageString = errorMessage;
                return result;
            }

            // A non-string value or a missing owner fails without touching the stored message.
            return false;
        }

        /// <summary>
        /// エラーメッセージの文字列書式を設定する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        /// <returns>成形されたエラーメッセージ</returns>
        public override string FormatErrorMessage(string name)
        {
            return this.ErrorMessageString;
        }
    }
}
