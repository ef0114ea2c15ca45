/*
 * Bundles every setting needed to render TrueType text as vectors: the text, font family,
 * placement, character size and spacing, arc layout, and hatching and outline options. All values
 * are fixed at construction and exposed through read-only properties. The exception is the
 * FontFamily, which the instance creates from the family name, owns and releases in Dispose.
 * FontFamily reads null after Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using LmCore.MarkingData;

namespace LmVect.LogoConv
{
    /// <summary>
    /// TrueTypeを変換するのに必要なパラメータを保持するクラス
    /// 文字列の変換に利用しないパラメータは、０もしくは未定義を指定することができる。
    /// </summary>
    public class TrueTypeParameters : IDisposable
    {
        private readonly string text;
        /// <summary>
        /// Not readonly because Dispose clears it.
        /// </summary>
        private FontFamily fontFamily;
        private readonly int offsetX;
        private readonly int offsetY;
        private readonly double angle;
        private readonly int charHeight;
        private readonly int charWidth;
        private readonly int textWidth;
        private readonly int charInterval;
        private readonly int lineInterval;
        private readonly int radius;
        private readonly double charIntervalAngle;
        private readonly double arcOpenAngle;
        private readonly int fillPitch;
        private readonly int fillMargin;
        private readonly TrueTypeShape shape;
        private readonly TrueTypeHOrigin hOrigin;
        private readonly TrueTypeVOrigin vOrigin;
        private readonly TrueTypeLayout layout;
        private readonly bool isBold;
        private readonly bool isItalic;
        private readonly bool isHatched;
        private readonly bool isNoOutline;
        private readonly bool isKerningEnabled;
        private readonly TrueTypeHatchingDirection direction;
        /// <summary>
        /// Arguments are stored as given without range checks; the only one acted on is the font
        /// name, which is turned into a FontFamily.
        /// </summary>
        public TrueTypeParameters(string text, string fontFamilyName, int offsetX, int offsetY, double angle,
            int charHeight, int charWidth, int charInterval, int textWidth, int lineInterval, int radius,
            double charIntervalAngle, double arcOpenAngle, int fillPitch, int fillMargin,
            TrueTypeShape shape, TrueTypeHOrigin hOrigin, TrueTypeVOrigin vOrigin, TrueTypeLayout layout,
            bool isBold, bool isItalic, bool isHatched, bool isNoOutline, bool isKerningEnabled, TrueTypeHatchingDirection direction)
        {
            this.text = text;
            // The System.Drawing FontFamily(string) constructor throws ArgumentException when the
            // name is not an installed family, so construction fails at this point for an unknown
            // font.
            this.fontFamily = new FontFamily(fontFamilyName);
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.angle = angle;
            this.charHeight = charHeight;
            this.charWidth = charWidth;
            this.charInterval = charInterval;
            this.textWidth = textWidth;
            this.lineInterval = lineInterval;
            this.radius = radius;
            this.charIntervalAngle = charIntervalAngle;
            this.arcOpenAngle = arcOpenAngle;
            this.fillPitch = fillPitch;
            this.fillMargin = fillMargin;
            this.shape = shape;
            this.hOrigin = hOrigin;
            this.vOrigin = vOrigin;
            this.layout = layout;
            this.isBold = isBold;
            this.isItalic = isItalic;
            this.isHatched = isHatched;
            this.isNoOutline = isNoOutline;
            this.isKerningEnabled = isKerningEnabled;
            this.direction = direction;
        }
        /// <summary>文字列</summary>
        public string Text { get { return this.text; } }
        /// <summary>フォントファミリ。</summary>
        public FontFamily FontFamily { get { return this.fontFamily; } }
        /// <summary>フォントスタイル。</summary>
        public FontStyle FontStyle
        {
            get
            {
                // Regular is zero, so the flags combine: bold and italic give Bold | Italic, and
                // neither gives Regular.
                var style = FontStyle.Regular;
                if (this.isBold) style |= FontStyle.Bold;
                if (this.isItalic) style |= FontStyle.Italic;
                return style;
            }
        }
        /// <summary>水平位置。</summary>
        public int OffsetX { get { return this.offsetX; } }
        /// <summary>垂直位置。</summary>
        public int OffsetY { get { return this.offsetY; } }
        /// <summary>回転角。</summary>
        public double Angle { get { return this.angle; } }
        /// <summary>文字高。</summary>
        public int CharHeight { get { return this.charHeight; } }
        /// <summary>文字幅。</summary>
        public int CharWidth { get { return this.charWidth; } }
        /// <summary>文字の間隔。</summary>
        public int CharInterval { get { return this.charInterval; } }
        /// <summary>文字列の幅。</summary>
        public int TextWidth { get { return this.textWidth; } }
        /// <summary>文字列の間隔。</summary>
        public int LineInterval { get { return this.lineInterval; } }
        /// <summary>文字列の移動半径。</summary>
        public int Radius { get { return this.radius; } }
        /// <summary>文字の間隔角。</summary>
        public double CharIntervalAngle { get { return this.charIntervalAngle; } }
        /// <summary>文字列の移動開放角。</summary>
        public double ArcOpenAngle { get { return this.arcOpenAngle; } }
        /// <summary>ハッチング間隔。</summary>
        public int FillPitch { get { return this.fillPitch; } }
        /// <summary>塗りつぶしマージン。</summary>
        public int FillMargin { get { return this.fillMargin; } }
        /// <summary>基本図形。</summary>
        public TrueTypeShape Shape { get { return this.shape; } }
        /// <summary>水平基準位置。</summary>
        public TrueTypeHOrigin HOrigin { get { return this.hOrigin; } }
        /// <summary>垂直基準位置。</summary>
        public TrueTypeVOrigin VOrigin { get { return this.vOrigin; } }
        /// <summary>文字レイアウト。</summary>
        public TrueTypeLayout Layout { get { return this.layout; } }
        /// <summary>ハッチングの有無。</summary>
        public bool IsHatched { get { return this.isHatched; } }
        /// <summary>文字の外形の表示／非表示</summary>
        public bool IsNoOutline { get { return this.isNoOutline; } }
        /// <summary>カーニング許可の有無。</summary>
        public bool IsKerningEnabled { get { return this.isKerningEnabled; } }
        /// <summary>ハッチングの方向。</summary>
        public TrueTypeHatchingDirection HatchDirection { get { return this.direction; } }
        /// <summary>フォントファミリを解放します。</summary>
        public void Dispose()
        {
            try
            {
                // The null check and the clearing make repeated Dispose calls harmless. Any
                // exception during release is swallowed, so Dispose never throws.
                if (this.fontFamily != null)
                {
                    this.fontFamily.Dispose();
                    this.fontFamily = null;
                }
            }
            catch
            {
                // Ignore
            }
        }
    }
}
