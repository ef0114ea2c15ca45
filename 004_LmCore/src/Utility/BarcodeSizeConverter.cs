/*
 * Formats a barcode's whole width or height, margin included, for a property grid as the
 * margin-free size followed by the whole size in parentheses, and refuses any conversion back from
 * text. ConvertTo looks at which property is shown and asks IsMarginWidthSupported or
 * IsMarginHeightSupported whether the barcode kind qualifies. If it does, the private
 * ConvertToString formats both values with the same shift and decimal settings read from the
 * property descriptor. Every other case is left to FixedPointConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// FixedPoint形式(実数値*(10^小数点以下桁数))からプロパティグリッド上に表示する文字列を生成するコンバーターです。
    /// </summary>
    /// <remarks>
    /// マージンを持つバーコード/2次元コード対応版
    /// </remarks>
    public class BarcodeSizeConverter : FixedPointConverter
    {
        /// <summary>
        /// <see cref="BarcodeSizeConverter"/>の新しいインスタンスを初期化します。
        /// </summary>
        public BarcodeSizeConverter()
            : base()
        {
        }

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => false;

        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => (destinationType == typeof(string)) || base.CanConvertTo(context, destinationType);

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A context with an instance and a non-null value are all needed below. Any missing
            // piece, or a target other than string, fails with the standard conversion exception
            // instead of reaching the base converter.
            if (context == null ||
                context.Instance == null ||
                value == null ||
                destinationType != typeof(string))
            {
                throw GetConvertToException(value, destinationType);
            }

            // Only an int size on a BarcodeObject gets the two-part text; other values and owners
            // fall through to the base fixed-point formatting.
            if (value is int wholeValue			// マージンを含むサイズ
                && context.Instance is BarcodeObject barcode)
            {
                var descriptor = context.PropertyDescriptor;

                // The property name picks which margin-free size is paired with the value; a
                // property other than WholeWidth or WholeHeight breaks out to the base path.
                switch (descriptor.Name)
                {
                    // バーコードの幅
                    case nameof(BarcodeObject.WholeWidth):
                        if (IsMarginWidthSupported(barcode))
                        {
                            // Yields text shaped as "margin-free (whole)", the first number from
                            // MarginlessWidth and the second from the displayed value.
                            return ConvertToString(barcode.MarginlessWidth, wholeValue, descriptor);
                        }
                        break;

                    // バーコードの高さ
                    case nameof(BarcodeObject.WholeHeight):
                        if (IsMarginHeightSupported(barcode))
                        {
                            return ConvertToString(barcode.MarginlessHeight, wholeValue, descriptor);
                        }
                        break;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        #region マージン情報関連

        /// <summary>
        /// マージンを含むバーコード/2次元コードの幅として設定できるオブジェクトであることを確認します。
        /// </summary>
        /// <param name="barcode">バーコードオブジェクト。</param>
        /// <returns>マージン情報を含む幅として設定できる種類のバーコード/2次元コードの場合は<c>true</c>、それ以外の場合は<c>false</c></returns>
        private static bool IsMarginWidthSupported(BarcodeObject barcode)
        {
            switch (barcode)
            {
                case TwoDimBarcodeObject _:
                case PDF417Object _:
                    return true;

                // A one-dimensional code qualifies for width only when it is not a composite with
                // a 2D part; composites fall to default and show the plain whole width.
                case OneDimBarcodeObject oneDimBarcode when !oneDimBarcode.IsComposite2d():
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// マージンを含むバーコード/2次元コードの高さとして設定できるオブジェクトであることを確認します。
        /// </summary>
        /// <param name="barcode">バーコードオブジェクト。</param>
        /// <returns>
        ///   マージン情報を含む高さとして設定できる種類のバーコード/2次元コードの場合は<c>true</c>、それ以外の場合は<c>false</c>。
        /// </returns>
        private static bool IsMarginHeightSupported(BarcodeObject barcode)
        {
            // Height accepts fewer kinds than width: one-dimensional codes are absent here, so
            // their WholeHeight always shows as a single number.
            switch (barcode)
            {
                case TwoDimBarcodeObject _:
                case PDF417Object _:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// マージン情報を含むサイズとマージンを含まないサイズを文字列に変換します。
        /// </summary>
        /// <param name="valueWithoutMargin">マージンを含まないサイズ。</param>
        /// <param name="valueWithMargin">マージンを含むサイズ。</param>
        /// <param name="descriptor">コンバーターを使用してデータを表示するプロパティ。</param>
        /// <returns>変換した文字列。</returns>
        private string ConvertToString(int valueWithoutMargin, int valueWithMargin, PropertyDescriptor descriptor)
        {
            // Both numbers share the descriptor's shift and decimal count, so the margin-free and
            // whole sizes are printed at the same scale.
            int shiftPointToLeft = descriptor.GetShiftPoint();
            int numberOfDecimal = descriptor.GetNumberOfDecimal();

            // Local helper so each int goes through the same two base-class steps: fixed-point int
            // to double, then double to text with the decimal count.
            string toString(int value)
            {
                double floatValue = ConvertToDouble(value, shiftPointToLeft, numberOfDecimal);
                return ConvertToString(floatValue, numberOfDecimal);
            }

            return string.Format("{0} ({1})", toString(valueWithoutMargin), toString(valueWithMargin));
        }
        #endregion
    }
}
