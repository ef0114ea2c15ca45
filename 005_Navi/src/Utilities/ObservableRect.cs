/*
 * Bindable rectangle whose X, Y, Width and Height setters pass each value through ToValidValue
 * before SetPropertyValue, so the stored values are never NaN, infinite or negative. SetFrom
 * copies a WPF Rect through those setters, and ToRect builds a Rect back from the stored fields
 * with RectHelper.Create.
 */
namespace Navi.Utilities
{
    using System;
    using System.Windows;
    using LmCore.Utility;



    public class ObservableRect : ObservableObject
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        /// <summary>
        /// X 座標を取得、または設定します。
        /// </summary>
        public double X
        {
            get
            {
                return this._x;
            }

            set
            {
                // Coordinates are clamped the same way as sizes, so setting X to -3 stores 0.
                value = ToValidValue(value);
                this.SetPropertyValue(value, ref this._x);
            }
        }

        /// <summary>
        /// Y 座標を取得、または設定します。
        /// </summary>
        public double Y
        {
            get
            {
                return this._y;
            }

            set
            {
                value = ToValidValue(value);
                this.SetPropertyValue(value, ref this._y);
            }
        }

        /// <summary>
        /// 幅を取得、または設定します。
        /// </summary>
        // NaN は System.Windows.Rect でも認められていないため、NaN をセットしたときには「0」とします。
        public double Width
        {
            get
            {
                return this._width;
            }

            set
            {
                value = ToValidValue(value);
                this.SetPropertyValue(value, ref this._width);
            }
        }

        /// <summary>
        /// 高さを取得、または設定します。
        /// </summary>
        // NaN は System.Windows.Rect でも認められていないため、NaN をセットしたときには「0」とします。
        public double Height
        {
            get
            {
                return this._height;
            }

            set
            {
                value = ToValidValue(value);
                this.SetPropertyValue(value, ref this._height);
            }
        }

        /// <summary>
        /// Rect を変換して格納します。
        /// </summary>
        /// <param name="rect">Rect</param>
        internal void SetFrom(Rect rect)
        {
            // Rect.Empty has positive infinite X and Y and negative infinite Width and Height, so
            // SetFrom(Rect.Empty) stores 0 in all four properties.
            this.X = rect.X;
            this.Y = rect.Y;
            this.Width = rect.Width;
            this.Height = rect.Height;
        }

        /// <summary>
        /// Rect に変換して返却します。
        /// </summary>
        /// <returns>Rect</returns>
        internal Rect ToRect()
        {
            // Reads the fields directly; every setter has already validated them, so no second
            // check is done here.
            return RectHelper.Create(this._x, this._y, this._width, this._height);
        }

        private double ToValidValue(double value) // 後続処理を行う前に呼ぶこと。
        {
            // NaN / Inf / 負数の場合は 0 として扱う。
            if (!double.IsNaN(value) && !double.IsInfinity(value) && (0 <= Math.Sign(value)))
            {
                // Reached only for finite values whose Math.Sign is 0 or 1, so negative zero is
                // returned unchanged while -0.5 falls through to 0.
                return value;
            }
            else
            {
                return 0d;
            }
        }
    }
}
