/*
 * Models a PDF417 stacked barcode for marking. On top of the stacked-barcode geometry it inherits,
 * it keeps the encode mode, error correction level, column count and row settings, and each setter
 * stores the value and raises a change notification. IsValidText uses the current encode mode to
 * pick a per-character test and reports the first rejected character through a localized error.
 * Changing the mode therefore also raises a notification for Data. AdjustHumanReadable fills any
 * unset character metrics from the element width and then recomputes the text offsets.
 */
using System;
using System.ComponentModel;
using System.Linq;

using LmCore.Utility;
using Properties = LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// The constructor's BarcodeKind and optional limit checker go straight to
    /// StackedBarcodeObject. The PDF417-specific settings live only in the five fields below.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PDF417Converter))]
    [LocalizedDisplayName("RES_ObjTypeBarPDF417Name")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_BARCODE, FunctionLimitKeys.FLK_PDF417)]
    public class PDF417Object : StackedBarcodeObject
    {
        /// <summary>
        /// Encode method.
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum EncodeMode
        {
            /// <summary>
            /// Auto has no case of its own in IsValidText and falls to the default branch, which
            /// accepts the widest set of characters.
            /// </summary>
            [LocalizedEnumDisplayName("RES_EncodeModeAuto")]      // "Auto"
            Auto,
            [LocalizedEnumDisplayName("RES_EncodeModeText")]      // "Text"
            Text,
            [LocalizedEnumDisplayName("RES_EncodeModeByte")]      // "Byte"
            Byte,
            [LocalizedEnumDisplayName("RES_EncodeModeNumber")]    // "Number"
            Number,
        }

        /// <summary>
        /// A new object starts with these values: Auto mode, 2 columns, automatic rows on with 3 as
        /// the stored row count, and -1 as the error correction level.
        /// </summary>
        private const EncodeMode PDF417ObjectEncodeModeValueInitial = EncodeMode.Auto;
        private const int PDF417ObjectEcLevelValueInitial = -1;
        private const int PDF417ObjectColumnsInitial = 2;
        private const bool PDF417ObjectAutoRowsSettingInitial = true;
        private const int PDF417ObjectRowsInitial = 3;

        private EncodeMode encodeModeValue;
        private int ecLevelValue;
        private int columns;
        private bool autoRowsSetting;
        private int rows;

        /// <summary>
        /// PropertyOrder numbers. The base class uses 60, 61, 80 and 81, so an ascending sort
        /// gives: encode mode, element width, row height, columns, automatic rows, rows, both quiet
        /// zone ratios, and last error correction level at 90.
        /// </summary>
        private enum DisplayOrder
        {
            EncodeModeValue = 50,
            Columns = 70,
            AutoRowsSetting = 71,
            Rows = 72,
            EcLevelValue = 90
        }
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        public PDF417Object(BarcodeKind kind, IFunctionLimitChecker funcLimChecker = null)
            : base(kind, funcLimChecker)
        {
            // This runs after the StackedBarcodeObject constructor, which already reads the
            // current machine parameters. A PDF417Object therefore cannot be built before that
            // service is available.
            this.encodeModeValue = PDF417ObjectEncodeModeValueInitial;
            this.ecLevelValue = PDF417ObjectEcLevelValueInitial;
            this.columns = PDF417ObjectColumnsInitial;
            this.autoRowsSetting = PDF417ObjectAutoRowsSettingInitial;
            this.rows = PDF417ObjectRowsInitial;
        }

        /// <summary>
        /// Gets the value of property "EcLevelValue" that stands for the automatic level.
        /// </summary>
        public static int EcLevelAutoValue { get { return Convert.ToInt32(Properties.Resources.RES_PDF417EcLevelValueAuto); } }
        #region Properties

        /// <summary>
        /// Encode method.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName(nameof(Properties.Resources.BarcodeSettingCat))] // "バーコード設定"
        [PropertyOrder((int)DisplayOrder.EncodeModeValue)]
        [LocalizedDisplayName(nameof(Properties.Resources.RES_PDF417ModeName))]
        [LocalizedDescription(nameof(Properties.Resources.RES_PDF417ModeExp))]
        public EncodeMode EncodeModeValue
        {
            get { return encodeModeValue; }
            set
            {
                this.encodeModeValue = value;
                this.RaisePropertyChanged(nameof(this.EncodeModeValue));
                // IsValidText chooses its character test from encodeModeValue, so text that passed
                // under one mode can fail under another. For example, a letter passes in Auto but
                // fails in Number.
                this.RaisePropertyChanged(nameof(this.Data)); // Need conversion.
            }
        }

        /// <summary>
        /// Error correction level.
        /// </summary>
        [TypeConverter(typeof(EcLevelConverter))]
        [ShiftableRange(nameof(MachineParameters.PDF417EcLevelValueMin), nameof(MachineParameters.PDF417EcLevelValueMax))]
        [LocalizedCategoryName(nameof(Properties.Resources.BarcodeSettingCat))] // "バーコード設定"
        [PropertyOrder((int)DisplayOrder.EcLevelValue)]
        [LocalizedDisplayName(nameof(Properties.Resources.RES_PDF417EcLevelValueName))]
        [LocalizedDescription(nameof(Properties.Resources.RES_PDF417EcLevelValueExp))]
        public int EcLevelValue
        {
            get { return ecLevelValue; }
            set
            {
                // The value is stored as given with no clamping. The ShiftableRange attribute
                // names the machine parameters that bound it, but this setter does not enforce
                // them.
                this.ecLevelValue = value;
                this.RaisePropertyChanged(nameof(this.EcLevelValue));
            }
        }

        /// <summary>
        /// Number of columns 
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(nameof(MachineParameters.PDF417ColumnsMin), nameof(MachineParameters.PDF417ColumnsMax))]
        [LocalizedCategoryName(nameof(Properties.Resources.BarcodeSettingCat))] // "バーコード設定"
        [PropertyOrder((int)DisplayOrder.Columns)]
        [LocalizedDisplayName(nameof(Properties.Resources.RES_PDF417ColumnsName))]
        [LocalizedDescription(nameof(Properties.Resources.RES_PDF417ColumnsExp))]
        public int Columns
        {
            get { return this.columns; }
            set
            {
                // Like EcLevelValue, this setter stores any integer and only raises the
                // notification.
                this.columns = value;
                this.RaisePropertyChanged(nameof(this.Columns));
            }
        }

        /// <summary>
        ///  Automatically set the number of rows.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName(nameof(Properties.Resources.BarcodeSettingCat))] // "バーコード設定"
        [PropertyOrder((int)DisplayOrder.AutoRowsSetting)]
        [LocalizedDisplayName(nameof(Properties.Resources.RES_PDF417AutoRowsSettingName))]
        [LocalizedDescription(nameof(Properties.Resources.RES_PDF417AutoRowsSettingExp))]
        public bool AutoRowsSetting
        {
            get { return this.autoRowsSetting; }
            set
            {
                // Toggling this flag leaves the rows field untouched, so turning automatic rows
                // off again brings back the previously stored count. RefreshProperties.All makes a
                // property grid re-read every property after the change.
                this.autoRowsSetting = value;
                this.RaisePropertyChanged(nameof(this.AutoRowsSetting));
            }
        }

        /// <summary>
        /// Number of rows.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(nameof(MachineParameters.PDF417RowsMin), nameof(MachineParameters.PDF417RowsMax))]
        [LocalizedCategoryName(nameof(Properties.Resources.BarcodeSettingCat))] // "バーコード設定"
        [PropertyOrder((int)DisplayOrder.Rows)]
        [LocalizedDisplayName(nameof(Properties.Resources.RES_PDF417RowsName))]
        [LocalizedDescription(nameof(Properties.Resources.RES_PDF417RowsExp))]
        public int Rows
        {
            get { return this.rows; }
            set
            {
                this.rows = value;
                this.RaisePropertyChanged(nameof(this.Rows));
            }
        }
        #endregion

        #region Overrided methods of BarcodeObject

        /// <summary>
        /// Tests the specified string consists of available characters to this barcode type.
        /// </summary>
        /// <param name="s">String to be tested.</param>
        /// <param name="error">If true is returned, empty.
        /// Otherwise error message.</param>
        /// <param name="isCmp">If you want to clear irregularity, set true.</param>
        /// <returns>True if specified string is valid. Otherwise false.</returns>
        internal override bool IsValidText(string s, out string error, bool isCmp = false)
        {
            // The message starts empty, so a true result always comes with an empty error.
            error = string.Empty;
            const string errCd = "E2040";
            string replace = string.Empty;

            // Mode:Text
            // All US keyboard chars + 0xE019 + 0xE01A + 0xE01D + Line Feed + Carriage Return
            IsAcceptableCharDelegate isAcceptableChar;
            // Every branch replaces str with the result of StringHelper.FullwidthToHalfwidth. Both
            // the character test and the character reported in the error therefore come from the
            // converted text, not from s as typed.
            string str = s;
            // Every mode other than Text and Number, Auto included, takes the default branch. The
            // accepted sets nest: Number's digits and CR/LF lie inside Text's set, and Text's set
            // lies inside Auto's.
            switch(this.encodeModeValue) {
                case EncodeMode.Text:
                    str = StringHelper.FullwidthToHalfwidth(s);
                    // Text mode accepts space (0x20) through tilde (0x7E), CR, LF and exactly
                    // three listed private-use code points. Anything else fails, so a tab (0x09)
                    // is rejected by this delegate.
                    isAcceptableChar = delegate (char c) {
                        switch(c) {
                            case '\n': // Line Feed
                            case '\r': // Carriage Return
                                return true;
                        }

                        // US Keyboard
                        if(c < 0x20 || 0x7E < c ) {
                            // 0xE019, 0xE01A, 0xE01D
                            if( c == 0xE019 || c == 0xE01A || c == 0xE01D )
                                return true;
                            // Not valid character
                            return false;
                        }
                        return true;
                    };
                    break;

                // Mode:Number
                // 0 - 9 + Line Feed +Carriage Return
                case EncodeMode.Number:
                    str = LmCore.Utility.StringHelper.FullwidthToHalfwidth(s);
                    // Number mode accepts only ASCII digits and CR/LF. A minus sign or decimal
                    // point fails, so "12.5" is rejected with '.' as the reported character.
                    isAcceptableChar = delegate (char c) {
                        switch(c) {
                            case '\n': // Line Feed
                            case '\r': // Carriage Return
                                return true;
                        }

                        // Check Numeric
                        if( ('0' <= c) && (c <= '9') ) {
                            return true;
                        }

                        // Not valid character
                        return false;
                    };
                    break;

                // In case of No attributes or Auto mode.
                // All US keyboard chars + 0xE010-0xE02F + 0xE031 + Line Feed + Carriage Return
                default:
                    str = LmCore.Utility.StringHelper.FullwidthToHalfwidth(s);
                    // Outside printable ASCII and CR/LF, a character passes only if it lies in
                    // 0xE010–0xE02F or equals 0xE031. That leaves 0xE030 as the single rejected
                    // value between them. The three code points Text accepts all fall inside this
                    // range.
                    isAcceptableChar = delegate (char c) {
                        switch(c) {
                            case '\n': // Line Feed
                            case '\r': // Carriage Return
                                return true;
                        }

                        // US Keyboard
                        if(c < 0x20 || 0x7E < c ) {
                            // 0xE010-0xE02F
                           if( (c < 0xE010) || (0xE02F < c) ) {
                                // 0xE031
                                if( c == 0xE031 )
                                    return true;
                                // Not valid character
                                return false;
                            }
                        }
                        return true;
                    };
                    break;
            }

            char first; // invalid character
            // IsAcceptableChars hands back the rejected character in first. The message for code
            // E2040 is filled with the barcode kind's display name, that character and the current
            // mode's display name.
            if(isAcceptableChar != null && !IsAcceptableChars(isAcceptableChar, str, out first))
            {
                error = StringHelper.GetErrorMessage(errCd, new string[] { EnumHelper.GetDisplayName(Kind), first.ToString(), EnumHelper.GetDisplayName(encodeModeValue) });
                return false;
            }
            return true;
        }

        /// <summary>
        /// A zero metric counts as unset. CharWidth, CharHeight and CharInterval are derived from
        /// ElementWidth only when they are zero, so values already set survive, while TextOffsetX
        /// is recomputed from the text on every call.
        /// </summary>
        public override void AdjustHumanReadable(string humanReadable, bool centeringOnly, bool edit2D = false)
        {
            if (CharWidth == 0)
            {
                CharWidth = CalcCharWidth(ElementWidth);
            }

            if (CharHeight == 0)
            {
                CharHeight = CalcCharHeight(ElementWidth);
            }

            if (CharInterval == 0)
            {
                CharInterval = CalcCharInterval(ElementWidth);
            }

            TextOffsetX = CalcTextOffsetXFromHumanReadable(humanReadable);

            // When centeringOnly is true, only the horizontal offset is refreshed and TextOffsetY
            // keeps its value. Otherwise TextOffsetY is recomputed from WholeHeight.
            if (!centeringOnly)
            {
                TextOffsetY = CalcTextOffsetY(WholeHeight);
            }
        }

        #endregion
    }
}
