/*
 * Mutable point record with integer X/Y coordinates, a point kind and an attribute, plus explicit
 * conversions to the TVECPoint and TVEC24Point layouts. The constructor narrows the attribute to a
 * byte, and both conversions narrow Attr again, so only its low eight bits reach a converted
 * point.
 */
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv
{
    // ReSharper disable once InconsistentNaming
    internal struct TVect
    {
        #region フィールド

        private int x;
        private int y;
        private VECPointKind kind;
        private int attr;

        /// <summary>
        /// TVectのコンストラクタ
        /// </summary>
        /// <param name="x">X座標値</param>
        /// <param name="y">Y座標値</param>
        /// <param name="kind">点の種類</param>
        /// <param name="attr">属性</param>
        public TVect(int x, int y, VECPointKind kind, VECAttribute attr)
            : this()
        {
            this.x = x;
            this.y = y;
            this.kind = kind;
            // The attribute goes through a byte cast here, so the constructor stores 0–255 only;
            // the Attr setter applies no such limit.
            this.attr = (byte)attr;
        }
        #endregion

        /// <summary>
        /// X座標値を取得または設定します
        /// </summary>
        public int X
        {
            get { return this.x; }
            set { this.x = value; }
        }

        /// <summary>
        /// Y座標値を取得または設定します
        /// </summary>
        public int Y
        {
            get { return this.y; }
            set { this.y = value; }
        }

        /// <summary>
        /// 種類を取得または設定します
        /// </summary>
        public VECPointKind Kind
        {
            get { return this.kind; }
            set { this.kind = value; }
        }

        /// <summary>
        /// 属性を取得または設定します
        /// </summary>
        public int Attr
        {
            get { return this.attr; }
            set { this.attr = value; }
        }

        /// <summary>
        /// TVectをTVECPointに変換します
        /// </summary>
        /// <param name="p">変換したいTVectオブジェクト</param>
        public static explicit operator TVECPoint(TVect p)
        {
            // Coordinates are cast to short, so in the default unchecked context values outside
            // -32768..32767 wrap: an X of 40000 becomes -25536.
            return new TVECPoint((short)p.X, (short)p.Y, p.Kind, (VECAttribute)((byte)p.Attr));
        }

        /// <summary>
        /// TVectをTVEC24Pointに変換します
        /// </summary>
        /// <param name="p">変換したいTVectオブジェクト</param>
        public static explicit operator TVEC24Point(TVect p)
        {
            // Unlike the TVECPoint conversion, coordinates pass through as int; only the attribute
            // is narrowed to a byte.
            return new TVEC24Point(p.X, p.Y, p.Kind, (VECAttribute)((byte)p.Attr));
        }
    }
}
