using System.ComponentModel;

namespace Navi.Utilities
{
    /// <summary>
    /// DXFレイヤーアップデートコマンド用のパラメータークラス
    /// </summary>
    public class UpdateDxfLayerCommandParameter
    {
        /// <summary>
        /// 編集対象のプロパティ記述子を取得します
        /// </summary>
        public PropertyDescriptor PropertyDescriptor { get; internal set; }

        /// <summary>
        /// 編集対象のインスタンスを取得します
        /// </summary>
        public object Instance { get; internal set; }

        /// <summary>
        /// 新しい値の配列を取得します
        /// </summary>
        public bool[] NewValues { get; internal set; }
    }
}
