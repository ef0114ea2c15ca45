/*
 * Holds the read-table number chosen by the user, starting at 1 with bounds named by the
 * ShiftableRange keys; the setter stores the value without any check or change notification.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 読み取りテーブルのパラメータを表すクラスです。
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LPABR30ReadParameter
    {
        private enum DisplayOrder
        {
            TableNumber,
        }

        private int _number = 1;

        /// <summary>
        /// テーブル値を取得/設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.TableNumber)]
        [LocalizedDisplayName("RES_LPABR30ReadParameter")]
        [LocalizedDescription("")]
        [ShiftableRange("LPABR30ReadTableNoMin", "LPABR30ReadTableNoMax")]
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }
    }
}
