/*
 * Validates the text of a one-dimensional barcode object whose Kind is Code39, ITF or NW7, and
 * hides two inherited line-feed settings from the property grid. IsValidText first rejects text
 * longer than the configured maximum. It then picks a single-character regex class for the Kind,
 * converts full-width characters to half-width and tests each character in turn, filling error
 * with a formatted message at the first failure.
 */
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace LmCore.MarkingData
{
    /// <summary>
    /// バーコードITFオブジェクト
    /// </summary>
    [Serializable]
    [LocalizedDisplayName("ObjTypeBarITFName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_BARCODE)]
    [CompatibilitySupport]
    public class ITFCodeObject : OneDimBarcodeObject
    {
        #region 定数宣言
        /// <summary>Code39正規表現</summary>
        const string CODE39_REGEX = @"[0-9A-Z\-\. \$/+%\r\n]";
        /// <summary>ITF正規表現</summary>
        const string ITF_REGEX = @"[0-9\r\n]";
        /// <summary>NW7正規表現</summary>
        const string NW7_REGEX = @"[0-9\-\$:/\.+\r\n]";
        #endregion

        /// <summary>
        /// Adds no state of its own; kind and the optional limit checker go straight to the base
        /// constructor, which also sets the initial height.
        /// </summary>
        public ITFCodeObject(BarcodeKind kind, IFunctionLimitChecker funcLimChecker = null) : base(kind, funcLimChecker)
        {
        }

        /// <summary>
        /// 改行文字の挿入
        /// </summary>
        [Browsable(false)]
        public override bool IsInsertLineFeeds
        {
            // Overridden only so that Browsable(false) hides the property in a property grid;
            // reads and writes still go to the base value.
            get { return base.IsInsertLineFeeds; }
            set { base.IsInsertLineFeeds = value; }
        }

        /// <summary>
        /// 行間隔(nm)
        /// </summary>
        [Browsable(false)]
        public override int LineInterval
        {
            // Same as IsInsertLineFeeds: hidden from the grid, stored by the base.
            get { return base.LineInterval; }
            set { base.LineInterval = value; }
        }

        /// <summary>
        /// 文字列のチェック
        /// </summary>
        /// <param name="s">文字列</param>
        /// <param name="error">エラー</param>
        /// <returns>文字列が使用可能な文字列ならtrue/使用不可ならfalse</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "処理を止めずに例外処理をしたいため")]
        internal override bool IsValidText(string s, out string error, bool isCmp = false)
        {
            error = string.Empty;
            //エラー文の置換文字を取得
            string errerReplaceMessage;
            int charLine = LmData.Properties.Constants.Default.OneDimBarcodeCharMaxV2;
            // The length limit is checked on the raw input, before full-width conversion, so a
            // string one character over the maximum fails here with E2105 and the maximum as its
            // argument.
            if (s.Length > charLine)
            {
                errerReplaceMessage = charLine.ToString();
                error = StringHelper.GetErrorMessage("E2105", errerReplaceMessage);
                return false;
            }

            string checkRegex = string.Empty;

            switch (this.Kind)
            {
                case BarcodeKind.Code39:
                    checkRegex = CODE39_REGEX;
                    break;
                case BarcodeKind.Itf:
                    checkRegex = ITF_REGEX;
                    break;
                case BarcodeKind.NW7:
                    checkRegex = NW7_REGEX;
                    break;
            }

            // 全角文字を半角文字に変更
            string halfwidthString = StringHelper.FullwidthToHalfwidth(s);

            // バーコード文字列1文字ずつに対してチェックする
            char invalidChar;
            // Each character becomes a one-character string matched against the class, so for ITF
            // the text "12a3" fails at 'a'; CR and LF are in every class, so line breaks pass.
            if (!IsAcceptableChars(c => Regex.IsMatch(c.ToString(), checkRegex), halfwidthString, out invalidChar))
            {
                errerReplaceMessage = EnumHelper.GetDisplayName(this.Kind);
                string acceptableList = EnumHelper.GetDisplayName(this.Kind);
                error = StringHelper.GetErrorMessage("E2040", errerReplaceMessage, invalidChar.ToString(), acceptableList);
                return false;
            }

            return true;
        }
    }
}
