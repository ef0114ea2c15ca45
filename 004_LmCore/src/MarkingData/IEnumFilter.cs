using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// IEnumFilterインターフェイス
    /// </summary>
    public interface IEnumFilter
    {
        /// <summary>
        /// 選択されたメンバーを取得
        /// </summary>
        /// <param name="pd">PropertyDescriptor型</param>
        /// <returns>メンバー</returns>
        object[] GetMembers(PropertyDescriptor pd);
    }
}
