using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// 微調整値用のコンバーターです。
    /// </summary>
    public class FineAdjustmentConverter : TypeConverter
    {
    }
}
