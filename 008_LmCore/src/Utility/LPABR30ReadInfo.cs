/*
 * Display model for the settings under which a read happened. Text fields start as the localized
 * no-data text. The X/Y pairs are nullable, so a pair that was never set shows no-data instead of
 * (0, 0). The pairs can only be filled through the Set methods, which write both halves and raise
 * a change notification for the combined property. The pair properties are get-only strings built
 * by ConvertToDisplayFormat, and GetLPABR30ReadInfo in LPABR30ReadResultAnalyzer is where these
 * objects are produced.
 */
using LmData.Properties;
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 読み取り設定情報を表すクラスです。
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    [LocalizedDisplayName("RES_LPABR30ReadInfo")]
    public class LPABR30ReadInfo : ObservableObject
    {
        private enum DisplayOrder
        {
            TableNumber,
            Symbol,
            CellCount,
            CodeSize,
            CellSize,
            TuningGrade,
        }

        /// <summary>
        /// Kept raw; the getter replaces null or empty with the no-data text.
        /// </summary>
        string _tableNumber;
        string _symbol;
        /// <summary>
        /// Null until SetCellSize runs; shown through the CellSize property.
        /// </summary>
        double? _cellSizeX;
        double? _cellSizeY;
        /// <summary>
        /// Null until SetCodeSize runs, so CodeSize shows no-data until then.
        /// </summary>
        int? _codeSizeX;
        int? _codeSizeY;
        /// <summary>
        /// Null until SetCellCount runs, so CellCount shows no-data until then.
        /// </summary>
        int? _cellCountX;
        int? _cellCountY;
        string _grade;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public LPABR30ReadInfo()
        {
            // Symbol and TuningGrade return their fields as they are, so they are seeded with the
            // no-data text here; TableNumber needs no seed because its getter substitutes the
            // text.
            _symbol = Resources.RES_LPABR30NoData;
            _grade = Resources.RES_LPABR30NoData;
        }

        /// <summary>
        /// テーブル値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.TableNumber)]
        [LocalizedDisplayName("RES_LPABR30TableNumber")]
        [LocalizedDescription("")]
        public string TableNumber
        {
            get 
            {
                return ConvertToDisplayFormat(_tableNumber);
            }
            set
            {
                // Unlike the Set methods, this setter and those of Symbol and TuningGrade raise no
                // change notification.
                _tableNumber = value;
            }
        }

        /// <summary>
        /// シンボルを取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.Symbol)]
        [LocalizedDisplayName("RES_LPABR30Symbol")]
        [LocalizedDescription("")]
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        /// <summary>
        /// セル数を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.CellCount)]
        [LocalizedDisplayName("RES_LPABR30CellCountXY")]
        [LocalizedDescription("")]
        public string CellCount
        {
            get
            {
                return ConvertToDisplayFormat(_cellCountX, _cellCountY);
            }
        }

        /// <summary>
        /// シンボルサイズを取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.CodeSize)]
        [LocalizedDisplayName("RES_LPABR30CodeSizeXY")]
        [LocalizedDescription("")]
        public string CodeSize
        {
            get
            {
                return ConvertToDisplayFormat(_codeSizeX, _codeSizeY);
            }
        }

        /// <summary>
        /// 撮像画素数を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.CellSize)]
        [LocalizedDisplayName("RES_LPABR30ImagingPixelsXY")]
        [LocalizedDescription("")]
        public string CellSize
        {
            get
            {
                // Built from the values given to SetCellSize; the doubles are formatted with the
                // current culture, so the decimal separator can differ between machines.
                return ConvertToDisplayFormat(_cellSizeX, _cellSizeY);
            }
        }

        /// <summary>
        /// チューニンググレードを取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.TuningGrade)]
        [LocalizedDisplayName("RES_LPABR30TuningGrade")]
        [LocalizedDescription("")]
        public string TuningGrade
        {
            get { return _grade; }
            set { _grade = value; }
        }

        /// <summary>
        /// モジュール寸法（モジュールＸ、モジュールＹ）を設定します。
        /// </summary>
        /// <param name="x">モジュールＸ</param>
        /// <param name="y">モジュールＹ</param>
        public void SetCellSize(double x, double y)
        {
            _cellSizeX = x;
            _cellSizeY = y;
            // Both values are stored before the notification, so a listener that re-reads CellSize
            // sees the complete pair.
            RaisePropertyChanged("CellSize");
        }

        /// <summary>
        /// シンボル寸法（シンボルＸ、シンボルＹ）を設定します。
        /// </summary>
        /// <param name="x">シンボルＸ</param>
        /// <param name="y">シンボルＹ</param>
        public void SetCodeSize(int x, int y)
        {
            _codeSizeX = x;
            _codeSizeY = y;
            RaisePropertyChanged("CodeSize");
        }

        /// <summary>
        /// モジュール数（モジュールＸ、モジュールＹ）を設定します。
        /// </summary>
        /// <param name="x">モジュールＸ</param>
        /// <param name="y">モジュールＹ</param>
        public void SetCellCount(int x, int y)
        {
            _cellCountX = x;
            _cellCountY = y;
            RaisePropertyChanged("CellCount");
        }

        /// <summary>
        /// 表示用フォーマットに変換します。
        /// </summary>
        /// <param name="fileNo">ファイル番号</param>
        /// <returns>ファイル番号</returns>
        private string ConvertToDisplayFormat(string fileNo)
        {
            // Null and empty are treated the same: both show the no-data text.
            if (string.IsNullOrEmpty(fileNo))
            {
                return Resources.RES_LPABR30NoData;
            }
            return fileNo;
        }

        /// <summary>
        /// 表示用フォーマットに変換します。
        /// </summary>
        /// <param name="num1">数値</param>
        /// <param name="num2">数値</param>
        /// <returns>数値</returns>
        private string ConvertToDisplayFormat(int? num1, int? num2)
        {
            // Either half missing hides the whole pair; with both set, SetCodeSize(12, 34)
            // displays (12, 34).
            if (!num1.HasValue || !num2.HasValue)
            {
                return Resources.RES_LPABR30NoData;
            }

            return string.Format("({0}, {1})", num1, num2);
        }

        /// <summary>
        /// 表示用フォーマットに変換します。
        /// </summary>
        /// <param name="num1">数値</param>
        /// <param name="num2">数値</param>
        /// <returns>数値</returns>
        private string ConvertToDisplayFormat(double? num1, double? num2)
        {
            if (!num1.HasValue || !num2.HasValue)
            {
                return Resources.RES_LPABR30NoData;
            }

            return string.Format("({0}, {1})", num1, num2);
        }
    }
}
