using System.Windows;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキングエリアの 4 点 ( LeftTop, RightTop, LeftBottom, RightBottom ) の情報を持つクラスです。
    /// </summary>
    public class MappingInfo
    {

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="z">4 点 LeftTop, RightTop, LeftBottom, RightBottom の z 座標</param>
        /// <param name="leftTop">エリアの左上の ( x, y ) 座標</param>
        /// <param name="rightTop">エリアの右上の ( x, y ) 座標</param>
        /// <param name="leftBottom">エリアの左下の ( x, y ) 座標</param>
        /// <param name="rightBottom">エリアの右下の ( x, y ) 座標</param>
        public MappingInfo(
            double z,
            Point leftTop,
            Point rightTop,
            Point leftBottom,
            Point rightBottom
            )
        {
            // Every property is get-only, so a new instance is needed for another height. Point is
            // a value type, so later changes to the caller's variables do not reach the stored
            // corners.
            LeftTop = leftTop;
            RightTop = rightTop;
            LeftBottom = leftBottom;
            RightBottom = rightBottom;
            Z = z;
        }

        /// <summary>
        /// ポイント(x,y)が４つの頂点での指定したZ座標の値を取得します。
        /// </summary>
        public double Z { get; }

        /// <summary>
        /// エリア左上の (x, y) 座標を取得します。
        /// </summary>
        public Point LeftTop { get; }

        /// <summary>
        /// エリア右上の (x, y) 座標を取得します。
        /// </summary>
        public Point RightTop { get; }

        /// <summary>
        /// エリア左下の (x, y) 座標を取得します。
        /// </summary>
        public Point LeftBottom { get; }

        /// <summary>
        /// エリア右下の (x, y) 座標を取得します。
        /// </summary>
        public Point RightBottom { get; }
    }
}
