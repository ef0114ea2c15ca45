using System.ComponentModel;

namespace Navi.Utilities
{
    /// <summary>
    /// プロパティ編集時の情報を格納するクラス
    /// </summary>
    public class EditingPropertyCommandParameter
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
        /// 親インスタンスを取得します
        /// </summary>
        public object ParentInstance { get; internal set; }
    }
}
