/*
 * Lets a property grid show integer properties as drop-down lists of labels and turn a chosen
 * label back into its integer. IntegerListConverter holds the mapping. Derived classes supply the
 * allowed values, often chosen by the edited instance in the descriptor context, and optionally a
 * label for each value. ConvertTo returns the label, and ConvertFrom searches the labels of the
 * current values and falls back to integer parsing. PatternCodeConverter and SubCommandConverter
 * convert integers straight to hexadecimal or character text. LotPeriodConverter applies the same
 * label mapping to string keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// 整数値を、ドロップダウン・リストに表示する選択肢の文字列と相互に変換するコンバーターの基底クラスです。
    /// </summary>
    /// <remarks>
    /// Text equal to a choice's label gives that choice; any other text is read as a plain integer.
    /// </remarks>
    public abstract class IntegerListConverter : TypeConverter
    {
        /// <summary>
        /// 選択肢の値を取得します。
        /// </summary>
        /// <param name="context">書式設定コンテキスト。</param>
        /// <returns>選択肢の値。</returns>
        protected abstract IEnumerable<int> GetValues(ITypeDescriptorContext context);

        /// <summary>
        /// 値の表示文字列を取得します。
        /// </summary>
        /// <param name="context">書式設定コンテキスト。</param>
        /// <param name="value">値。</param>
        /// <returns>表示文字列。</returns>
        protected virtual string GetText(ITypeDescriptorContext context, int value)
        {
            // The "D" format gives plain decimal digits with no group separators, keeping the
            // minus sign: -5 becomes "-5".
            return value.ToString("D");
        }

        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The standard values are the raw integers, not their labels; the grid shows each one
            // through ConvertTo, so GetText must give a label for every value that GetValues
            // returns.
            return new StandardValuesCollection(this.GetValues(context).ToArray());
        }

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Integers become their labels; every other value or target type is handled by the
            // base TypeConverter.
            if (typeof(string) == destinationType && value is int intValue)
            {
                return this.GetText(context, intValue);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // The values are fetched again on every conversion, so for lists that depend on
                // the edited instance, the labels that match follow the instance's current state.
                foreach (var item in this.GetValues(context))
                {
                    // Labels are checked in list order and the first match wins, so if two values
                    // share a label, the earlier value is returned.
                    if (StringHelper.CompareOrdinal(this.GetText(context, item), text))
                    {
                        return item;
                    }
                }

                // The fallback parse trims the text and allows a leading sign. The result is not
                // checked against the list, so " 12 " gives 12 even when 12 is not a choice. Text
                // that matches no label and is not a number throws FormatException, and
                // out-of-range digits throw OverflowException.
                return int.Parse(text.Trim(), NumberStyles.Integer, culture ?? CultureInfo.CurrentCulture);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// プロパティの範囲属性の最小値から最大値までの値を返します。
        /// </summary>
        protected static IEnumerable<int> GetRangeValues(ITypeDescriptorContext context)
        {
            // Only the first ShiftableRangeAttribute on the property is used; with no context, no
            // descriptor or no attribute, the list is empty.
            var range = context?.PropertyDescriptor?.Attributes.OfType<ShiftableRangeAttribute>().FirstOrDefault();
            if (range == null)
            {
                return Enumerable.Empty<int>();
            }

            // Convert.ToInt32 lets bounds stored as other numeric types be used. Example: Minimum
            // 0 and Maximum 3 give a count of 4, that is 0, 1, 2, 3. A maximum smaller than
            // minimum - 1 makes Enumerable.Range throw ArgumentOutOfRangeException.
            int min = Convert.ToInt32(range.Minimum);
            return Enumerable.Range(min, Convert.ToInt32(range.Maximum) - min + 1);
        }

        /// <summary>
        /// 個別と共通のカウンタの ID を返します。
        /// </summary>
        protected static IEnumerable<int> GetCounterIds()
        {
            // Every ID from the lowest individual counter ID through the highest common counter ID
            // is listed as one consecutive run, so individual and common counters appear together.
            int min = Constants.Default.IndvidualCounterIDMin;
            return Enumerable.Range(min, Constants.Default.CommonCounterIDMax - min + 1);
        }
    }

    /// <summary>
    /// GS1-128 合成2次元コード(CC-C)の列数のコンバーターです。0 は自動です。
    /// </summary>
    public class GS1_128CompositeColumnsConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            int min = Constants.Default.PDF417ColumnsMin;
            // 0 is put first as the automatic choice, followed by every PDF417 column count from
            // the minimum through the maximum inclusive.
            return new[] { 0 }.Concat(Enumerable.Range(min, Constants.Default.PDF417ColumnsMax - min + 1));
        }

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            // Only 0 gets the automatic label; every other column count is shown as a plain
            // number.
            return (value == 0) ? Resources.RES_CompositeRowsDisplayValueAuto : base.GetText(context, value);
        }
    }

    /// <summary>
    /// GS1-128/JAN 合成2次元コードの行数のコンバーターです。選択肢はバーコードの種類で決まり、0 は自動です。
    /// </summary>
    public class GS1_128CompositeRowsConverter : IntegerListConverter
    {
        private static readonly int[] JAN_ROWS = { 0, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 17, 20, 23, 26, 32, 38, 44 };
        private static readonly int[] GS1128_ROWS = { 0, 3, 4, 5, 6, 7, 10, 12, 15, 20, 26, 32, 38, 44 };

        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            // The list is chosen by the barcode kind of the edited EANCodeObject. Any other
            // instance, or a missing context, yields a null kind and falls through to the empty
            // list. ConvertFrom then only accepts plain numbers.
            switch ((context?.Instance as EANCodeObject)?.Kind)
            {
                case BarcodeKind.GS1128:
                    return GS1128_ROWS;
                case BarcodeKind.Jan:
                    return JAN_ROWS;
                default:
                    return new int[0];
            }
        }

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            // Only 0 gets the automatic label; the other row counts are shown as plain numbers.
            return (value == 0) ? Resources.RES_CompositeRowsDisplayValueAuto : base.GetText(context, value);
        }
    }

    /// <summary>
    /// GS1-128 合成2次元コードのエラー訂正レベルのコンバーターです。
    /// </summary>
    public class GS1_128CompositeErrorCorectionLevelConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            int min = Constants.Default.PDF417EcLevelValueMin;
            // The automatic level constant is prepended ahead of the numeric range, so it appears
            // first in the list.
            return new[] { EANCodeObject.COMPOSITE_AUTO_ERROR_CORECTION_LEVEL }
                .Concat(Enumerable.Range(min, Constants.Default.PDF417EcLevelValueMax - min + 1));
        }

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            // The automatic level is recognised by its constant value rather than by 0, and all
            // other levels are shown as plain numbers.
            return (value == EANCodeObject.COMPOSITE_AUTO_ERROR_CORECTION_LEVEL) ? Resources.RES_ECLevelAutoName : base.GetText(context, value);
        }
    }

    /// <summary>
    /// GS1 DataBar 合成2次元コードの段数のコンバーターです。選択肢はパターン種類で決まり、0 は自動です。
    /// </summary>
    public class GS1DataBarCompositeRowsConverter : IntegerListConverter
    {
        private static readonly int[] STACKED_ROWS = { 0, 5, 6, 7, 8, 9, 10, 12, 17, 20, 23, 26 };
        private static readonly int[] LIMITED_ROWS = { 0, 4, 5, 6, 7, 8, 15, 20, 26, 32, 38, 44 };
        private static readonly int[] OTHER_ROWS = { 0, 3, 4, 5, 6, 7, 10, 12, 15, 20, 26, 32, 38, 44 };

        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            var obj = context?.Instance as GS1DataBarObject;
            // A non-composite or non-DataBar instance offers no rows at all.
            if (obj == null || !obj.IsComposite)
            {
                return new int[0];
            }

            // Both stacked composite types share one list. The limited composite type has its own
            // list, and every remaining composite type falls to the default list.
            switch (obj.Type)
            {
                case GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                    return STACKED_ROWS;
                case GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                    return LIMITED_ROWS;
                default:
                    return OTHER_ROWS;
            }
        }

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            // Only 0 gets the automatic label; every other segment count is shown as a plain
            // number.
            return (value == 0) ? Resources.RES_CompositeRowsDisplayValueAuto : base.GetText(context, value);
        }
    }

    /// <summary>
    /// GS1 DataBar Expanded Stacked のセグメント数(2～20 の偶数、合成コードは 4 から)のコンバーターです。
    /// </summary>
    public class SegmentsConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            var composite = (context?.Instance as GS1DataBarObject)?.IsComposite ?? false;
            // Range(1, 10) doubled gives 2, 4, ... 20; for a composite instance the filter drops
            // 2, leaving 4 through 20. No instance or a non-DataBar instance counts as
            // non-composite.
            return Enumerable.Range(1, 10).Select(i => i * 2).Where(i => !composite || 2 < i);
        }
    }

    /// <summary>
    /// 2次元コードのクワイエットセル数のコンバーターです。0 は自動です。
    /// </summary>
    public class TwoDimCodeQuietCellsConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context) => GetRangeValues(context);

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            // Only 0 gets the automatic label; the other cell counts from the property's range
            // attribute are shown as plain numbers.
            return (value == 0) ? Resources.RES_TwoDimCodeQuietZoneSizeAutoName : base.GetText(context, value);
        }
    }

    /// <summary>
    /// カウント対象(トリガまたはカウンタ)のコンバーターです。
    /// </summary>
    public class TriggerListConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            // The trigger source ID is listed first, ahead of every counter ID.
            return new[] { FunctionCounterSetting.SOURCE_ID_TRIGGER }.Concat(GetCounterIds());
        }

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            // The trigger ID takes its label from resources; every other value, including IDs
            // outside the list, is labelled by FunctionCounterSetting.GetDisplayName.
            return (value == FunctionCounterSetting.SOURCE_ID_TRIGGER) ? Resources.TriggerName : FunctionCounterSetting.GetDisplayName(value);
        }
    }

    /// <summary>
    /// カウンタ終了信号を出力するカウンタのコンバーターです。
    /// </summary>
    public class CounterFinishOutputListConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context) => GetCounterIds();

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value) => FunctionCounterSetting.GetDisplayName(value);
    }

    /// <summary>
    /// フォントスロット番号と、フォントの表示名とのコンバーターです。
    /// </summary>
    public class FontNameConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context) => FontSlot.GetSlotNumbers(true);

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            // A slot number is first turned into a slot key, and the key gives the display name.
            return FontSlot.ConvertToDisplayName(FontSlot.ConvertToSlotKey(value));
        }
    }

    /// <summary>
    /// データマトリクスのシンボルサイズのインデックスと、サイズの表示文字列とのコンバーターです。
    /// </summary>
    public class DataMatrixSymbolSizeConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            // The stored value is a position in SymbolSizeList, so reordering that list changes
            // which size an existing value means.
            return Enumerable.Range(0, DataMatrixObject.SymbolSizeList.Length);
        }

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            var list = DataMatrixObject.SymbolSizeList;
            // An index outside the list is shown as a plain number instead of throwing.
            return (0 <= value && value < list.Length) ? list[value] : base.GetText(context, value);
        }
    }

    /// <summary>
    /// QR コードのバージョン(符号付き)と、サイズの表示文字列とのコンバーターです。選択肢はコードの種類とモデルで決まります。
    /// </summary>
    public class QRCodeVersionConverter : IntegerListConverter
    {
        /// <inheritdoc/>
        protected override IEnumerable<int> GetValues(ITypeDescriptorContext context)
        {
            var qr = context?.Instance as QRCodeObject;
            if (qr == null)
            {
                return Enumerable.Empty<int>();
            }

            // Each position in the version list is mapped to its signed version value; ToArray
            // fixes the list so it can be searched repeatedly.
            return Enumerable.Range(0, QRCodeObject.GetVersionList(qr).Length)
                .Select(index => QRCodeObject.GetVersionValueFromListIndex(qr, index)).ToArray();
        }

        /// <inheritdoc/>
        protected override string GetText(ITypeDescriptorContext context, int value)
        {
            var qr = context?.Instance as QRCodeObject;
            // The list is rebuilt for each label lookup, and ConvertFrom looks up a label for each
            // candidate, so one conversion rebuilds it once per value. A value absent from the
            // current list, or a missing QRCodeObject, is shown as a plain number.
            return (qr != null && this.GetValues(context).Contains(value))
                ? QRCodeObject.GetVersionListIndex(qr, value)
                : base.GetText(context, value);
        }
    }

    /// <summary>
    /// 2次元コードのパターンの文字コードのコンバーターです。0 はパターンなしです。
    /// </summary>
    /// <remarks>
    /// Codes are shown as four hexadecimal digits; the pattern editor offers the choices.
    /// </remarks>
    public class PatternCodeConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType && value is int code)
            {
                // "X4" gives uppercase hexadecimal padded to at least four digits: 26 becomes
                // "001A". Larger codes get more digits. 0 gets the no-pattern text instead.
                return (code == 0) ? Resources.RES_EmptyPatternCodeText : code.ToString("X4");
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // Blank text and the no-pattern text both map to 0, so clearing the cell removes
                // the pattern.
                if (string.IsNullOrWhiteSpace(text) || StringHelper.CompareOrdinal(Resources.RES_EmptyPatternCodeText, text))
                {
                    return 0;
                }

                // HexNumber accepts upper- or lowercase digits and surrounding whitespace but no
                // "0x" prefix. Example: "001a" gives 26. Invalid text throws FormatException.
                return int.Parse(text.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// LP コマンドの応答コードと、その文字とのコンバーターです。
    /// </summary>
    public class SubCommandConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Both string and char sources are accepted, since the response code is a single
            // character.
            return typeof(string) == sourceType || typeof(char) == sourceType || base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType || typeof(char) == destinationType || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is int code)
            {
                if (typeof(char) == destinationType)
                {
                    // The cast keeps only the low 16 bits of the code in the default unchecked
                    // context.
                    return (char)code;
                }

                if (typeof(string) == destinationType)
                {
                    return ((char)code).ToString();
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is char c)
            {
                return (int)c;
            }

            // Only a one-character string converts. Empty or longer strings go to the base
            // TypeConverter, which throws NotSupportedException.
            if (value is string text && text.Length == 1)
            {
                return (int)text[0];
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// ロットの対象期間("M00" は現在日時、"Mnn" は有効期限、"Cnn" はカウンタ)と、その表示名とのコンバーターです。
    /// </summary>
    public class LotPeriodConverter : StringConverter
    {
        /// <summary>
        /// The items are rebuilt on every call, in this order: the current date, then limit dates,
        /// then counters. All conversions and the standard values follow this order.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetItems()
        {
            yield return new KeyValuePair<string, string>("M00", Resources.CurrentDate);
            // Keys are "M" plus a two-digit ID, so ID 5 becomes "M05". The "M00" key is skipped
            // here, so it always maps to the current date even when the limit date range includes
            // ID 0.
            for (var id = Constants.Default.IndvidualLimitDateIDMin; id <= Constants.Default.CommonLimitDateIDMax; id++)
            {
                var key = $"M{id:D2}";
                if (key != "M00")
                {
                    yield return new KeyValuePair<string, string>(key, FunctionLimitDateSetting.GetDisplayName(id));
                }
            }

            for (var id = Constants.Default.IndvidualCounterIDMin; id <= Constants.Default.CommonCounterIDMax; id++)
            {
                // Counter keys use the same two-digit padding with a "C" prefix; an ID of 100 or
                // more gives three digits.
                yield return new KeyValuePair<string, string>($"C{id:D2}", FunctionCounterSetting.GetDisplayName(id));
            }
        }

        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The standard values are the keys; the grid shows each one through ConvertTo, which
            // turns it into its label.
            return new StandardValuesCollection(GetItems().Select(kv => kv.Key).ToArray());
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A key that matches no item falls to the base converter and is shown as the key text
            // itself.
            if (typeof(string) == destinationType && value is string key)
            {
                foreach (var item in GetItems())
                {
                    if (StringHelper.CompareOrdinal(item.Key, key))
                    {
                        return item.Value;
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (var item in GetItems())
                {
                    // Text is matched against labels, not keys; text that matches no label passes
                    // through StringConverter unchanged, so a raw key is stored as typed.
                    if (StringHelper.CompareOrdinal(item.Value, text))
                    {
                        return item.Key;
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
