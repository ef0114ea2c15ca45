using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// ルックアップテキストの行インデックス用のコンバーターです。
    /// </summary>
    public class LookupTextRowIndexesConverter : StringConverter
    {
    }
}
