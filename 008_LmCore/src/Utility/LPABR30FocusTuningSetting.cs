/*
 * Holds the focus-tuning inputs and derives a readable distance range from them. CellSize and
 * ImagePixels are stored as scaled integers with three and one fixed decimal places, per their
 * FixedPoint attributes. ReadDistanceRange converts them back to real values and asks the shared
 * LPABR30Control for the range each time it is read. RefreshProperties.All on the two inputs makes
 * a property grid re-read every property after either changes, which keeps the computed range
 * current.
 */
using LmData.Properties;
using LPABRControl;
using System;
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 フォーカスチューニング設定を表すクラスです。
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LPABR30FocusTuningSetting : ObservableObject
    {
        private enum DisplayOrder
        {
            CellSize,
            ImagePixels,
            ReadDistanceRange,
            ReadDistance,
        }

        private int _cellSize;      // セルサイズ
        private int _imagePixels;   // 撮像画素数
        private int _readDistance;  // 撮像距離

        /// <summary>
        /// Supplied by the constructor and used only by ReadDistanceRange; if it is null, reading
        /// the range throws.
        /// </summary>
        private readonly LPABR30Control _controll;   // 共通制御部

        /// <summary>
        /// LPABR3.0 フォーカスチューニングの設定値を初期化します。
        /// </summary>
        /// <param name = "cellSize">セルサイズ</param>
        /// <param name = "imagePixels">撮像画素数</param>
        /// <param name = "readDistance">撮像距離</param>
        public LPABR30FocusTuningSetting(LPABR30Control controll, int cellSize, int imagePixels, int readDistance)
        {
            // The controller is stored before the setters run; setting through the properties
            // rather than the fields routes the initial values through SetPropertyValue as well.
            _controll = controll;
            CellSize = cellSize;
            ImagePixels = imagePixels;
            ReadDistance = readDistance;
        }

        /// <summary>
        /// セルサイズ(μm)を取得/設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [ShiftableRange("LPABR30CellSizeMin", "LPABR30CellSizeMax")]
        [PropertyOrder((int)DisplayOrder.CellSize)]
        [LocalizedDisplayName("RES_LPABR30CellSize")]
        [LocalizedDescription("")]
        public int CellSize
        {
            get
            {
                return _cellSize;
            }
            set
            {
                SetPropertyValue(value, ref _cellSize, "CellSize");
            }
        }

        /// <summary>
        /// 撮像画素数を取得/設定します。
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [ShiftableRange("LPABR30ImagePixelsMin", "LPABR30ImagePixelsMax")]
        [PropertyOrder((int)DisplayOrder.ImagePixels)]
        [LocalizedDisplayName("RES_LPABR30ImagingPixels")]
        [LocalizedDescription("")]
        public int ImagePixels
        {
            get
            {
                return _imagePixels;
            }
            set
            {
                SetPropertyValue(value, ref _imagePixels, "ImagePixels");
            }
        }

        /// <summary>
        /// 読み取り距離範囲を取得します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.ReadDistanceRange)]
        [LocalizedDisplayName("RES_LPABR30ReadDistanceRange")]
        [LocalizedDescription("")]
        public string ReadDistanceRange
        {
            get
            {
                // Undoes the fixed-point scaling before the call: ImagePixels 35 becomes 3.5 and
                // CellSize 250 becomes 0.25. Nothing is cached, so each read asks the controller
                // again.
                var dis = _controll.GetDistance(ImagePixels * 0.1, CellSize * 0.001);
                return ConvertToDisplayFormat(dis);
            }
        }

        /// <summary>
        /// 撮像距離を取得/設定します。
        /// </summary>
        [ShiftableRange("LPABR30ReadDistanceMin", "LPABR30ReadDistanceMax")]
        [PropertyOrder((int)DisplayOrder.ReadDistance)]
        [LocalizedDisplayName("RES_LPABR30ReadDistance")]
        [LocalizedDescription("")]
        public int ReadDistance
        {
            get
            {
                return _readDistance;
            }
            set
            {
                SetPropertyValue(value, ref _readDistance, "ReadDistance");
            }
        }

        /// <summary>
        /// 読み取り距離範囲を表示の文字列に変換します。
        /// </summary>
        /// <param name="distance">距離</param>
        /// <returns>表示文字</returns>
        private string ConvertToDisplayFormat(DistanceData distance)
        {
            // Shows the minimum, a spaced hyphen, then the maximum; a minimum of 10 and a maximum
            // of 40 give 10 - 40.
            return String.Format("{0} - {1}", distance.DistanceMin, distance.DistanceMax);
        }
    }
}
