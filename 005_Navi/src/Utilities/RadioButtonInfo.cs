using LmCore.Utility;

namespace Navi.Utilities
{
    /// <summary>
    /// ラジオボタンのインフォメーションを定義するクラスです。
    /// </summary>
    /// <typeparam name="T">列挙型。</typeparam>
    public class RadioButtonInfo<T> : ObservableObject
    {
        /// <summary>
        /// 値を取得または設定します。
        /// </summary>
        public T Value { get; internal set; }

        /// <summary>
        /// 表示名を取得または設定します。
        /// </summary>
        public string DisplayName { get; internal set; } = string.Empty;

        /// <summary>
        /// 選択状態かどうかを取得または設定します。
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set { this.SetPropertyValue(value, ref this.isSelected); }
        }

        private bool isSelected;

        /// <summary>
        /// 指定可能であるかどうかを取得または設定します。
        /// </summary>
        public bool IsEnabled { get; set; } = true;
    }
}
