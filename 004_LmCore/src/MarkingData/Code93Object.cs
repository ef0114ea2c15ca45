/*
 * Represents a Code 93 one-dimensional barcode: the constructor fixes a narrow element width,
 * several inherited options are hidden from the property grid, and imported text is checked before
 * use. IsValidText converts full-width characters to half-width and hands both strings to
 * ValidateCode93Data, which checks the length against a configured maximum and then each
 * character. The serialization callbacks detach the settings' owner while external data is
 * written, and reattach it afterwards and after loading.
 */
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Constants = LmData.Properties.Constants;

namespace LmCore.MarkingData
{
    /// <summary>
    ///工業用コードの93のオブジェクトクラス
    /// </summary>
    [Serializable()]
    [LocalizedDisplayName("RES_ObjTypeBarCode93Name")]
    [TargetFunctionLimits(new FunctionLimitKeys[] { FunctionLimitKeys.FLK_BARCODE, FunctionLimitKeys.FLK_FEATURE_V1450_1 })]
    public class Code93Object : OneDimBarcodeObject
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Code93Object(BarcodeKind kind, IFunctionLimitChecker funcLimChecker = null) : base(kind, funcLimChecker)
        {
            // Runs after the base constructor, so this value replaces any width the base class set
            // for the same property.
            NarrowElementWidth = 330;
        }
        #endregion

        #region public Method

        /// <summary>
        /// NarrowBar Or WideBar Ratio すなわち、WideNarrowRatio を廃止し、NonWideBarWithRatio プロパティに切り替えたため、
        /// NarrowBar Or WideBarに値を設定しないようにするためにPublic NonWideBarRatio = 1.0 固定となるから、利用しない
        /// </summary>
        [Browsable(false)]
        public override int WideNarrowRatio { get => base.WideNarrowRatio; set => base.WideNarrowRatio = value; }

        /// <summary>
        /// UseCheckCharは、非利用から、外部来リッチのインタフェースを削除するためにBrowsable(false)を付加したもの
        /// </summary>
        [Browsable(false)]
        public override bool UseCheckChar { get => base.UseCheckChar; set => base.UseCheckChar = value; }

        /// <summary>
        /// NW7StartCharは、非利用から、外部来リッチのインタフェースを削除するためにBrowsable(false)を付加したもの
        /// </summary>
        [Browsable(false)]
        public override NW7StartCharKind NW7StartChar { get => base.NW7StartChar; set => base.NW7StartChar = value; }

        /// <summary>
        /// IsInsertLineFeedsは、非利用から、外部来リッチのインタフェースを削除するためにBrowsable(false)を付加したもの
        /// </summary>
        [Browsable(false)]
        public override bool IsInsertLineFeeds { get => base.IsInsertLineFeeds; set => base.IsInsertLineFeeds = value; }

        /// <summary>
        /// LineIntervalは、非利用から、外部来リッチのインタフェースを削除するためにBrowsable(false)を付加したもの
        /// </summary>
        [Browsable(false)]
        public override int LineInterval { get => base.LineInterval; set => base.LineInterval = value; }
        
        /// <summary>
        /// インポートされた文字の入力文字有効性チェック
        /// </summary>
        /// <param name="s">チェック対象の文字列</param>
        /// <param name="error">エラーメッセージ</param>
        /// <param name="isCmp">搬送物テンプレートの内容比較時の呼び出しであれば true</param>
        /// <returns>入力が有効であれば true</returns>
        internal override bool IsValidText(string s, out string error, bool isCmp = false)
        {
            string errorMessage = string.Empty;
            bool isValid;

            // 全角を半角に置換
            string halfString = s.FullwidthToHalfwidth();

            // 入力データの妥当性チェック
            isValid = ValidateCode93Data(ref errorMessage, s, halfString);

            // On success error is null, not the empty string that errorMessage starts as.
            error = isValid ? null : errorMessage;
            return isValid;
        }

        #endregion

        #region Privat Method

        /// <summary>
        /// 文字列のデータチェック
        /// </summary>
        /// <param name="message">エラー発生時に返されるエラーメッセージ</param>
        /// <param name="s">全角半角のチェック対象文字列</param>
        /// <param name="s2">チェック済みの半角文字列</param>
        /// <returns>エラーがなければtrue</returns>
        private bool ValidateCode93Data(ref string message, string s, string s2)
        {
            bool isValid = true;
            string messageId = "E2105";

            // The length limit applies to the unconverted string s; the character check that
            // follows uses the half-width copy s2.
            int maxChar = Constants.Default.OneDimBarcodeCharMaxV2;

            // 文字数チェック
            if (s.Length > maxChar)
            {
                // The maximum is inserted into the message, and the method returns at once without
                // checking any characters.
                message = StringHelper.GetErrorMessage(messageId, maxChar.ToString());
                return false;
            }

            // データ内容チェック
            messageId = "E2040";

            char ch;
            // Stops at the first rejected character, so the message names only that one. CR and LF
            // are accepted, as are the printable ASCII range from space (0x20) to tilde (0x7E) and
            // U+E010 to U+E031. For "AB\tC" the tab (0x09) fails all three tests and is the
            // character reported.
            for (int i = 0; i < s2.Length; i++)
            {
                ch = s2[i];

                // ASCII文字列のみ
                // NG:改行は除く
                if ((ch != '\r' && ch != '\n') &&
                    (ch < ' ' || '~' < ch) &&
                    // UNICODE(E010-E031)の指定は許可
                    (ch < (char)0xE010 || (char)0xE031 < ch))
                {
                    // The message gets the barcode kind's display name twice, with the offending
                    // character between them.
                    message = StringHelper.GetErrorMessage(messageId,
                        EnumHelper.GetDisplayName(this.Kind),
                        ch.ToString(),
                        EnumHelper.GetDisplayName(this.Kind));
                    isValid = false;
                    break;
                }
            }

            return isValid;
        }

        #endregion

        #region Private Method : Serialize
        /// <summary>
        /// シリアライズ(外部にデータを出力する)時に呼び出される
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // Only the external-data usage clears the owner; other serialization contexts keep it.
            if (SerializationUsage.ExternalData == context.ConvertToUsage())
            {
                // OwnerはprivateなprimitiveなFieldであるため、resetしないと、シリアライズデータに保存される。その後、reloadされても、setされない。
                if (settings != null)
                {
                    settings.Owner = null;
                }
            }
        }

        /// <summary>
        /// Gives the settings their owner back once an external-data write is done.
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Uses the same usage test as OnSerializing, so the owner is restored only in the case
            // where it was cleared.
            if (SerializationUsage.ExternalData == context.ConvertToUsage() && settings != null)
            {
                settings.Owner = this;
            }
        }

        /// <summary>
        /// デシリアライズ後に呼び出される
        /// </summary>
        /// <param name="context">StreamingContext</param>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // OnSerializingのreset対策
            if (settings != null)
            {
                // Runs after every deserialization, whatever the usage, so an object loaded from
                // external data gets its owner link back.
                settings.Owner = this;
            }
        }

        #endregion


    }
}
