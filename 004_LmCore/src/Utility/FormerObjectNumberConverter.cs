/*
 * Maps object numbers between a former numbering and a shared converted numbering. In the
 * converted numbering each kind of marking object owns a fixed block: text 1000–1099, barcode
 * 1100–1199, logo 1200–1299, custom shape 1300–1399 and point radiation 1400–1499. Each subclass
 * supplies its own former ranges. Converting from former adds the block minimum once the number
 * passes the former range, and converting back subtracts it, with the result checked against the
 * other range each time. The From methods throw ArgumentOutOfRangeException on failure, while the
 * To methods return null, and font numbers use a separate block built from the text font slot
 * numbers.
 */
using LmCore.MarkingData;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// Subclasses override only the five former-range properties; the converted ranges are static,
    /// so every subclass and instance shares them.
    /// </summary>
    internal abstract class FormerObjectNumberConverter
    {
        #region Constructors

        /// <summary>
        /// Runs once before the class is first used, so the converted blocks exist before any
        /// subclass instance converts a number.
        /// </summary>
        static FormerObjectNumberConverter()
        {
            ConvertedRangeOfTextObjectNumber = new FormerObjectNumberRange<int>(1000, 1099);
            ConvertedRangeOfBarcodeObjectNumber = new FormerObjectNumberRange<int>(1100, 1199);
            ConvertedRangeOfLogoObjectNumber = new FormerObjectNumberRange<int>(1200, 1299);
            ConvertedRangeOfCustomShapeObjectNumber = new FormerObjectNumberRange<int>(1300, 1399);
            ConvertedRangeOfPointRadObjectNumber = new FormerObjectNumberRange<int>(1400, 1499);
            ConvertedRangeOfTextFontSlotNumber = null;

            // The font block runs from the smallest to the largest number in this sequence, taking
            // them as its inclusive bounds.
            var allTextFontSlots = FontSlot.GetSlotNumbers(true);
            ConvertedRangeOfTextFontSlotNumber = new FormerObjectNumberRange<int>(allTextFontSlots.Min(), allTextFontSlots.Max());
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The subclass value decides which former text numbers are accepted, e.g. 1–60 in the
        /// Lmdau converter and 1–99 in the Lmu converter.
        /// </summary>
        protected abstract FormerObjectNumberRange<int> RangeOfTextObjectNumber { get; }

        protected abstract FormerObjectNumberRange<int> RangeOfBarcodeObjectNumber { get; }

        protected abstract FormerObjectNumberRange<int> RangeOfLogoObjectNumber { get; }

        protected abstract FormerObjectNumberRange<int> RangeOfCustomShapeObjectNumber { get; }

        protected abstract FormerObjectNumberRange<int> RangeOfPointRadObjectNumber { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 引数のマーキングオブジェクトの変換後のオブジェクト番号の範囲を取得します。
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <returns>変換後のオブジェクト番号の範囲</returns>
        internal FormerObjectNumberRange<int> GetConvertedRangeOfObjectNumber(MarkingObjectBase obj)
        {
            // The type tests run in this order and the first match wins; any other type, or a null
            // obj, falls through to null, so callers must handle a missing range.
            if (obj is LookupTextObject)
                return ConvertedRangeOfTextObjectNumber;
            else if (obj is BarcodeObject)
                return ConvertedRangeOfBarcodeObjectNumber;
            else if (obj is LogoObject)
                return ConvertedRangeOfLogoObjectNumber;
            else if (obj is PointRadiationObject)
                return ConvertedRangeOfPointRadObjectNumber;
            else if (obj is CustomShapeObject)
                return ConvertedRangeOfCustomShapeObjectNumber;
            else
                return null;
        }

        /// <summary>
        /// 引数のマーキングオブジェクトの変換前のオブジェクト番号の範囲を取得します。
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <returns>変換前のオブジェクト番号の範囲</returns>
        internal FormerObjectNumberRange<int> GetRangeOfObjectNumber(MarkingObjectBase obj)
        {
            // Uses the same type order as GetConvertedRangeOfObjectNumber but returns the
            // subclass's former range, again null for unmatched or null objects.
            if (obj is LookupTextObject)
                return RangeOfTextObjectNumber;
            else if (obj is BarcodeObject)
                return RangeOfBarcodeObjectNumber;
            else if (obj is LogoObject)
                return RangeOfLogoObjectNumber;
            else if (obj is PointRadiationObject)
                return RangeOfPointRadObjectNumber;
            else if (obj is CustomShapeObject)
                return RangeOfCustomShapeObjectNumber;
            else
                return null;
        }

        /// <summary>
        /// Unlike the object conversions, no former range is checked and only the shifted result
        /// must lie in the font block; e.g. with a block of 10–19, 0 gives 10, 9 gives 19, and 10
        /// gives 20, which throws.
        /// </summary>
        public int ConvertFromFormerFontNumber(int number)
        {
            var outNumber = number;
            outNumber += ConvertedRangeOfTextFontSlotNumber.Minimum;

            if (!ConvertedRangeOfTextFontSlotNumber.ContainsValue(outNumber))
                throw new System.ArgumentOutOfRangeException(nameof(number));
            else
                return outNumber;
        }

        /// <summary>
        /// 引数のLmdau/Lmu系の従来の文字オブジェクトのオブジェクト番号を変換します。
        /// </summary>
        /// <param name="id">従来のオブジェクト番号</param>
        /// <returns>変換後のオブジェクト番号</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">変換前のIDが不正な場合</exception>
        public int ConvertFromFormerTextObjectNumber(int id)
        {
            // With the Lmdau text range 1–60, 5 maps to 1005, while 0 or 61 fail the former range,
            // so the helper's null makes ?? throw with the name id.
            return TryConvertFromFormerObjectNumber(id, RangeOfTextObjectNumber, ConvertedRangeOfTextObjectNumber) ?? throw new System.ArgumentOutOfRangeException(nameof(id));
        }

        /// <summary>
        /// 引数のLmdau/Lmu系の従来のバーコードオブジェクトのオブジェクト番号を変換します。
        /// </summary>
        /// <param name="id">従来のオブジェクト番号</param>
        /// <returns>変換後のオブジェクト番号</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">変換前のIDが不正な場合</exception>
        public int ConvertFromFormerBarcodeObjectNumber(int id)
        {
            // With the Lmu barcode range 0–15, 15 maps to 1115 and 16 throws.
            return TryConvertFromFormerObjectNumber(id, RangeOfBarcodeObjectNumber, ConvertedRangeOfBarcodeObjectNumber) ?? throw new System.ArgumentOutOfRangeException(nameof(id));
        }

        /// <summary>
        /// 引数のLmdau/Lmu系の従来のロゴオブジェクトのオブジェクト番号を変換します。
        /// </summary>
        /// <param name="id">従来のオブジェクト番号</param>
        /// <returns>変換後のオブジェクト番号</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">変換前のIDが不正な場合</exception>
        public int ConvertFromFormerLogoObjectNumber(int id)
        {
            // With the Lmu logo range 0–99, 99 maps to 1299, still inside the logo block.
            return TryConvertFromFormerObjectNumber(id, RangeOfLogoObjectNumber, ConvertedRangeOfLogoObjectNumber) ?? throw new System.ArgumentOutOfRangeException(nameof(id));
        }

        /// <summary>
        /// 引数のLmdau/Lmu系の従来の点描打オブジェクトのオブジェクト番号を変換します。
        /// </summary>
        /// <param name="id">従来のオブジェクト番号</param>
        /// <returns>変換後のオブジェクト番号</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">変換前のIDが不正な場合</exception>
        public int ConvertFromFormerPointRadObjectNumber(int id)
        {
            // Both converters accept 0–15 here, giving 1400–1415.
            return TryConvertFromFormerObjectNumber(id, RangeOfPointRadObjectNumber, ConvertedRangeOfPointRadObjectNumber) ?? throw new System.ArgumentOutOfRangeException(nameof(id));
        }

        /// <summary>
        /// 引数のLmdau/Lmu系の従来の図形オブジェクトのオブジェクト番号を変換します。
        /// </summary>
        /// <param name="id">従来のオブジェクト番号</param>
        /// <returns>変換後のオブジェクト番号</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">変換前のIDが不正な場合</exception>
        public int ConvertFromFormerShapeObjecdObjectNumber(int id)
        {
            // With the Lmdau range 0–7, 7 maps to 1307 and 8 throws, while the Lmu converter
            // accepts up to 15.
            return TryConvertFromFormerObjectNumber(id, RangeOfCustomShapeObjectNumber, ConvertedRangeOfCustomShapeObjectNumber) ?? throw new System.ArgumentOutOfRangeException(nameof(id));
        }

        /// <summary>
        /// 文字オブジェクトの変更値をLmdau/Lmu系の従来の値に変換します。
        /// </summary>
        /// <param name="id">変換対象のオブジェクト番号</param>
        /// <returns>変換した値（変換対象の値が変換できない場合はnull）</returns>
        public int? TryConvertToFormerTextObjectNumber(int id)
        {
            // Reverses the text conversion: with Lmdau, 1005 returns 5, but 1000 gives 0, outside
            // 1–60, so it returns null, as does any value outside 1000–1099.
            return TryConvertToFormerObjectNumber(id, RangeOfTextObjectNumber, ConvertedRangeOfTextObjectNumber);
        }

        /// <summary>
        /// バーコードオブジェクトの変更値をLmdau/Lmu系の従来の値に変換します。
        /// </summary>
        /// <param name="id">変換対象のオブジェクト番号</param>
        /// <returns>変換した値（変換対象の値が変換できない場合はnull）</returns>
        public int? TryConvertToFormerBarcodeObjectNumber(int id)
        {
            // With the Lmdau barcode range 0–7, 1107 returns 7 and 1108 returns null even though
            // it lies inside the converted block.
            return TryConvertToFormerObjectNumber(id, RangeOfBarcodeObjectNumber, ConvertedRangeOfBarcodeObjectNumber);
        }

        /// <summary>
        /// ロゴオブジェクトの変更値をLmdau/Lmu系の従来の値に変換します。
        /// </summary>
        /// <param name="id">変換対象のオブジェクト番号</param>
        /// <returns>変換した値（変換対象の値が変換できない場合はnull）</returns>
        public int? TryConvertToFormerLogoObjectNumber(int id)
        {
            // With the Lmdau logo range 0–15, 1215 returns 15 and 1216 returns null.
            return TryConvertToFormerObjectNumber(id, RangeOfLogoObjectNumber, ConvertedRangeOfLogoObjectNumber);
        }

        /// <summary>
        /// 点描打オブジェクトの変更値をLmdau/Lmu系の従来の値に変換します。
        /// </summary>
        /// <param name="id">変換対象のオブジェクト番号</param>
        /// <returns>変換した値（変換対象の値が変換できない場合はnull）</returns>
        public int? TryConvertToFormerPointRadObjectNumber(int id)
        {
            // For example, 1400 returns 0 in both converters.
            return TryConvertToFormerObjectNumber(id, RangeOfPointRadObjectNumber, ConvertedRangeOfPointRadObjectNumber);
        }

        /// <summary>
        /// 図形オブジェクトの変更値をLmdau/Lmu系の従来の値に変換します。
        /// </summary>
        /// <param name="id">変換対象のオブジェクト番号</param>
        /// <returns>変換した値（変換対象の値が変換できない場合はnull）</returns>
        public int? TryConvertToFormerCustomShapeObjectNumber(int id)
        {
            // With the Lmu range 0–15, 1315 returns 15; with Lmdau (0–7) the same value returns
            // null.
            return TryConvertToFormerObjectNumber(id, RangeOfCustomShapeObjectNumber, ConvertedRangeOfCustomShapeObjectNumber);
        }

        /// <summary>
        /// オブジェクト番号を変換します。
        /// </summary>
        /// <param name="id">変換前のオブジェクト番号</param>
        /// <param name="oldRange">変換前のオブジェクト番号の範囲</param>
        /// <param name="newRange">変換後のオブジェクト番号の範囲</param>
        /// <returns>変換できた場合は変換後のオブジェクト番号, 変換できない場合はnull</returns>
        private int? TryConvertFromFormerObjectNumber(
            int id, FormerObjectNumberRange<int> oldRange, FormerObjectNumberRange<int> newRange)
        {
            // The offset is newRange.Minimum, so former 0 lands on the block start; the second
            // check catches a shifted value that runs past the block's end.
            if (oldRange.ContainsValue(id))
            {
                int newId = id + newRange.Minimum;
                if (newRange.ContainsValue(newId))
                    return newId;
            }
            
            return null;
        }

        /// <summary>
        /// オブジェクト番号を変換します。
        /// </summary>
        /// <param name="id">変換前のオブジェクト番号</param>
        /// <param name="oldRange">変換前のオブジェクト番号の範囲</param>
        /// <param name="newRange">変換後のオブジェクト番号の範囲</param>
        /// <returns>変換できた場合は変換後のオブジェクト番号, 変換できない場合はnull</returns>
        private int? TryConvertToFormerObjectNumber(
            int id, FormerObjectNumberRange<int> oldRange, FormerObjectNumberRange<int> newRange)
        {
            // The converted block is checked first, then the unshifted value against the former
            // range; e.g. text 1099 gives 99, which a 1–99 range accepts and a 1–60 range rejects.
            if (newRange.ContainsValue(id))
            {
                int oldId = id - newRange.Minimum;
                if (oldRange.ContainsValue(oldId))
                    return oldId;
            }

            return null;
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// 変換後の文字オブジェクト番号の範囲
        /// </summary>
        private static readonly FormerObjectNumberRange<int> ConvertedRangeOfTextObjectNumber;

        /// <summary>
        /// 変換後のバーコードオブジェクト番号の範囲
        /// </summary>
        private static readonly FormerObjectNumberRange<int> ConvertedRangeOfBarcodeObjectNumber;

        /// <summary>
        /// 変換後のロゴオブジェクト番号の範囲
        /// </summary>
        private static readonly FormerObjectNumberRange<int> ConvertedRangeOfLogoObjectNumber;

        /// <summary>
        /// 変換後の図形オブジェクト番号の範囲
        /// </summary>
        private static readonly FormerObjectNumberRange<int> ConvertedRangeOfCustomShapeObjectNumber;

        /// <summary>
        /// 変換後の点描打オブジェクト番号の範囲
        /// </summary>
        private static readonly FormerObjectNumberRange<int> ConvertedRangeOfPointRadObjectNumber;

        /// <summary>
        /// Set in the static constructor from the text font slot numbers and read only by
        /// ConvertFromFormerFontNumber.
        /// </summary>
        private static readonly FormerObjectNumberRange<int> ConvertedRangeOfTextFontSlotNumber;

        
        #endregion Fields
    }
}
