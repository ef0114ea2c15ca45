using LmCore.Utility;

namespace Navi.Utilities
{
    /// <summary>
    /// スライダーのインフォメーションを定義するクラスです。
    /// </summary>
    /// <typeparam name="T">列挙型。</typeparam>
    public class SliderInfo<T> : ObservableObject
    {
        /// <summary>
        /// 値を取得または設定します。
        /// </summary>
        public T Value
        {
            get { return this.sliderValue; }
            set { this.SetPropertyValue(value, ref this.sliderValue); }
        }

        private T sliderValue;

        /// <summary>
        /// 最小値を取得または設定します。
        /// </summary>
        public T MinValue { get; internal set; }

        /// <summary>
        /// 最大値を取得または設定します。
        /// </summary>
        public T MaxValue { get; internal set; }
    }
}
