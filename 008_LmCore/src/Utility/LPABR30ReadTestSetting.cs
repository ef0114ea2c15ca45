/*
 * Holds the number of test reads to run. The value starts at 0, its bounds are named by the
 * ShiftableRange keys, and the setter stores it without any check or notification.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// バーコード読み取りのテスト情報を表すクラスです。
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LPABR30ReadTestSetting
    {
        private enum DisplayOrder
        {
            TestCount,
        }

        private int _testCount;

        /// <summary>
        /// テスト回数を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.TestCount)]
        [LocalizedDisplayName("RES_LPABR30TestCount")]
        [LocalizedDescription("")]
        [ShiftableRange("LPABR30ReadTestCountMin", "LPABR30ReadTestCountMax")]
        public int TestCount
        {
            get
            {
                return _testCount;
            }
            set
            {
                _testCount = value;
            }
        }
    }
}
