/*
 * Turns a text string into vector polylines of TrueType glyph outlines, with optional hatch fill
 * lines, and saves them through TtdFile.Save. The glyphs are placed either on straight rows
 * rotated by Angle or around a circular arc. Each generation call builds a glyph converter, takes
 * a GDI device context from a 1x1 bitmap, creates a font handle at the converter's em size and
 * loads that font's kerning pairs into a field. Each row is then split into text elements,
 * measured with GDI ABC widths plus kerning, converted to outlines, scaled, transformed and
 * appended in order. Measuring relies on the shared kerningPairs and cPrev fields, so
 * PrepareKerningPairs runs first and cPrev is reset at the start of every row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using LmCore.MarkingData;
using LmCore.Utility;
// ReSharper disable InconsistentNaming
namespace LmVect.LogoConv {
    /// <summary>
    /// Holds a GDI+ bitmap, so Dispose must be called; after Dispose the generation methods can no
    /// longer create their Graphics.
    /// </summary>
    public class TrueTypeVecGenerator : IDisposable {
        /// <summary>
        /// Only serves as a surface for Graphics.FromImage so the GDI calls get a device context;
        /// nothing is drawn to it.
        /// </summary>
        private Bitmap bitmap;
        /// <summary>
        /// Curve flattening tolerance, copied into every TrueTypeGlyphConverter the generation
        /// methods create.
        /// </summary>
        private float flatness = 1f;
        /// <summary>
        /// Previous single-character text element in the current row, used to look up kerning; '\0'
        /// means there is none, as at row start or after a multi-character element.
        /// </summary>
        private char cPrev;
        /// <summary>
        /// Kerning pairs of the current unit font, replaced by each PrepareKerningPairs call;
        /// CalcCharacterWidth reads it, so it must be loaded before any measuring.
        /// </summary>
        private KERNINGPAIR[] kerningPairs;

        /// <summary>
        /// Mirrors the GDI ABC structure: A and C are the bearings before and after the glyph, B
        /// the inked width, and their sum is the advance width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ABC {
            public int abcA;
            public uint abcB;
            public int abcC;
        }
        
        /// <summary>
        /// Mirrors the GDI KERNINGPAIR structure; the amount is in the logical units of the font
        /// selected when the pairs were read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct KERNINGPAIR {
            public ushort wFirst;
            public ushort wSecond;
            public int iKernAmount;
        }

        /// <summary>
        /// One text element of a row with its advance width and its kerning against the previous
        /// element, both unscaled, in the unit font's units.
        /// </summary>
        private struct TTextElementNode {
            public string textElement;
            public int width;
            public int kerning;
        }

        [DllImport("gdi32.dll", ExactSpelling = true)]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObj);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern int DeleteObject(IntPtr hObj);
        
        /// <summary>
        /// Marshals a one-element ABC array, so each call asks for exactly one code unit.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetCharABCWidthsW(IntPtr hdc, uint uFirstChar, uint uLastChar, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStruct, SizeConst = 1)] ABC[] lpabc);

        /// <summary>
        /// Called once with a null buffer to get the pair count and once more to fill the array.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern UInt32 GetKerningPairs(IntPtr hdc, UInt32 nNumPairs, [Out] KERNINGPAIR[] lpkrnpair);

        public TrueTypeVecGenerator() {
            bitmap = new Bitmap(1, 1);
        }

        /// <summary>
        /// Read when a generation call starts, so a change only affects later calls.
        /// </summary>
        public float Flatness {
            get { return flatness; }
            set { flatness = value; }
        }

        #region Public methods

        /// <summary>
        /// Picks the layout by Shape and collects one array per glyph outline and per hatch, then
        /// writes them all with obj; if Shape matches none of the cases, the empty list is still
        /// saved.
        /// </summary>
        public void GenerateTtdFile(string filepath, TrueTypeParameters param, TrueTypeObject obj) {
            List<TVect[]> vecDataList = new List<TVect[]>();
            switch (param.Shape) {
                case TrueTypeShape.StraightHorizontal:
                    MakeStraightHorizontalVecData(param, vecDataList);
                    break;
                case TrueTypeShape.ArcOutward:
                case TrueTypeShape.ArcInward:
                    MakeArcVecData(param, vecDataList);
                    break;
            }
            TtdFile.Save(filepath, vecDataList, obj);
        }

        /// <summary>
        /// Returns the width of the widest row in output units, measured the same way the straight
        /// layout measures a row for alignment.
        /// </summary>
        public int GetStraightTextWidth(TrueTypeParameters param) {
            int maxWidth = 0;
            TrueTypeGlyphConverter converter = new TrueTypeGlyphConverter(param.FontFamily, param.FontStyle) { Flatness = this.Flatness };
            using (var g = Graphics.FromImage(bitmap)) {
                using (var unitFont = new Font(param.FontFamily, converter.EmSize, param.FontStyle, GraphicsUnit.Pixel)) {
                    // ToHfont creates a separate GDI font handle that the Font does not own, hence
                    // the explicit DeleteObject after all rows.
                    IntPtr hUnitFt = unitFont.ToHfont();
                    PrepareKerningPairs(g, hUnitFt);
                    // Maps widths measured with the unit font to output units: a width equal to
                    // TrueTypeGlyphConverter.FontSize becomes CharWidth.
                    double scaleX = (double)param.CharWidth / TrueTypeGlyphConverter.FontSize;
                    var arrRows = TextEditHelper.SplitIntoRows(param.Text, true);
                    foreach (var rowText in arrRows) {
                        maxWidth = Math.Max(maxWidth, CalcSumWidth(g, hUnitFt, param, scaleX, rowText));
                    }
                    DeleteObject(hUnitFt);
                }
            }
            return maxWidth;
        }
        
        /// <summary>
        /// Releases the bitmap and nulls the field, so a second call does nothing; any exception
        /// thrown while disposing is swallowed.
        /// </summary>
        public void Dispose() {
            try {
                if (this.bitmap != null) {
                    this.bitmap.Dispose();
                    this.bitmap = null;
                }
                // ReSharper disable once EmptyGeneralCatchClause
            } catch { }
        }

        #endregion
        
        #region Straight

        /// <summary>
        /// Lays out each row left to right from a start point set by the origin options, stepping
        /// down by LineInterval per row. The finished glyph vectors are rotated by Angle about the
        /// origin before OffsetX and OffsetY are added.
        /// </summary>
        private void MakeStraightHorizontalVecData(TrueTypeParameters param, List<TVect[]> vecDataList) {
            TrueTypeGlyphConverter converter = new TrueTypeGlyphConverter(param.FontFamily, param.FontStyle) { Flatness = this.Flatness };
            using (var g = Graphics.FromImage(bitmap)) {
                using (var unitFont = new Font(param.FontFamily, converter.EmSize, param.FontStyle, GraphicsUnit.Pixel)) {
                    IntPtr hUnitFt = unitFont.ToHfont();
                    PrepareKerningPairs(g, hUnitFt);
                    double scaleY = (double)param.CharHeight / TrueTypeGlyphConverter.FontSize;
                    double sinAngle = Math.Sin(param.Angle);
                    double cosAngle = Math.Cos(param.Angle);
                    var arrRows = TextEditHelper.SplitIntoRows(param.Text, true);
                    int locVOffset = CalcVOriginOffset(param, arrRows.Length);
                    Point pos = new Point(0, locVOffset);
                    foreach (var rowText in arrRows) {
                        int charInterval = param.CharInterval;
                        double charWidth = param.CharWidth;
                        var textElementList = PrepareTextElementNodes(g, hUnitFt, rowText);
                        // Justified fits the row into TextWidth: the pitch becomes (TextWidth −
                        // CharWidth) / (count − 1), so the last glyph ends at TextWidth. Example:
                        // TextWidth 1000, CharWidth 200 and 5 elements give pitch 200; 9 elements
                        // give 100, which is below CharWidth, so the glyphs narrow to 1000 / 9 ≈
                        // 111.1 and the pitch becomes 111.
                        if (param.Layout == TrueTypeLayout.Justified && textElementList.Count > 1) {
                            charInterval = (int)Math.Round((param.TextWidth - charWidth) / (textElementList.Count - 1));
                            if (charWidth > charInterval) {
                                charWidth = param.TextWidth / (double)textElementList.Count;
                                charInterval = (int)Math.Round(charWidth);
                            }
                        }
                        // Recomputed per row because a Justified row may have narrowed charWidth.
                        double scaleX1 = charWidth / TrueTypeGlyphConverter.FontSize;
                        // Used only for alignment: with a Right or Center origin the row is
                        // shifted left by all or half of this width.
                        int sumWidth = CalcSumWidth(g, hUnitFt, param, scaleX1, rowText);
                        int hOriginOffset = CalcHOriginOffset(param, sumWidth);
                        pos.X = hOriginOffset;
                        foreach (var node in textElementList) {
                            string textElement = node.textElement;
                            int width = node.width;
                            int kerning = node.kerning;
                            // Kerning against the previous element is applied before the glyph,
                            // with the same truncation as CalcSumWidth, so the measured width
                            // matches the placement.
                            if (param.IsKerningEnabled) {
                                pos.X += (int)(kerning * scaleX1);
                            }
                            TVect[] outlineData, hatchData;
                            // Outline and hatch come back scaled but not positioned; both get the
                            // same translation and rotation below.
                            GetOutlineAndHatchVect(param, converter, textElement, scaleX1, scaleY, 0, out outlineData, out hatchData);
                            // The outline is dropped only when the text is hatched and IsNoOutline
                            // is set, leaving just the fill lines.
                            if (!param.IsHatched || !param.IsNoOutline) {
                                TransformStraight(param, sinAngle, cosAngle, pos.X, pos.Y, outlineData);
                                vecDataList.Add(outlineData);
                            }
                            if (hatchData != null) {
                                TransformStraight(param, sinAngle, cosAngle, pos.X, pos.Y, hatchData);
                                vecDataList.Add(hatchData);
                            }
                            // In Proportional layout the pitch is the glyph width plus
                            // CharInterval; in the other layouts CharInterval alone is the
                            // distance between glyph origins.
                            if (param.Layout == TrueTypeLayout.Proportional) {
                                pos.X += (int)(width * scaleX1);
                            }
                            pos.X += charInterval;
                        }
                        // Rows step toward negative Y.
                        pos.Y -= param.LineInterval;
                    }
                    DeleteObject(hUnitFt);
                }
            }
        }

        /// <summary>
        /// Moves each point to the glyph position, rotates it about the origin by the angle whose
        /// sine and cosine are given, then adds the global offset; results are truncated to int and
        /// written back into data.
        /// </summary>
        private static void TransformStraight(TrueTypeParameters param, double sinAngle, double cosAngle, int offsetX, int offsetY, TVect[] data) {
            for (int i = 0; i < data.Length; i++) {
                int tmpX = data[i].X + offsetX;
                int tmpY = data[i].Y + offsetY;
                data[i].X = (int)(tmpX * cosAngle - tmpY * sinAngle + param.OffsetX);
                data[i].Y = (int)(tmpX * sinAngle + tmpY * cosAngle + param.OffsetY);
            }
        }

        /// <summary>
        /// Splits the row into text elements, so a surrogate pair or a base letter with combining
        /// marks is measured and drawn as one unit.
        /// </summary>
        private List<TTextElementNode> PrepareTextElementNodes(Graphics g, IntPtr hFt, string rowText) {
            List<TTextElementNode> nodes = new List<TTextElementNode>();
            TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(rowText);
            // Reset so the first element of the row gets no kerning.
            this.cPrev = '\0';
            // The HDC is held for the whole row and released before the Graphics is used again, as
            // GDI+ requires.
            IntPtr hDC = g.GetHdc();
            // The struct is reused; List.Add stores a copy, so each entry keeps its own values.
            TTextElementNode node = new TTextElementNode();
            while (enumerator.MoveNext()) {
                node.textElement = (string)enumerator.Current;
                CalcCharacterWidth(hDC, hFt, node.textElement, out node.width, out node.kerning);
                nodes.Add(node);
            }
            g.ReleaseHdc(hDC);
            return nodes;
        }
        
        /// <summary>
        /// Returns the Y of the first row; later rows follow LineInterval apart, going down.
        /// </summary>
        private static int CalcVOriginOffset(TrueTypeParameters param, int numOfRows) {
            int offset;
            switch (param.VOrigin) {
                // Bottom puts the last row at 0: with 3 rows and LineInterval 100, the rows sit at
                // 200, 100 and 0.
                case TrueTypeVOrigin.Bottom:
                    offset = param.LineInterval * (numOfRows - 1);
                    break;
                case TrueTypeVOrigin.Middle:
                    // Middle centres the block, which runs from one CharHeight above the first row
                    // down to the last row. CharHeight 100, LineInterval 150 and 3 rows give (100
                    // + 300) / 2 − 100 = 100, so the rows sit at 100, −50 and −200 and the block
                    // spans 200 to −200.
                    offset = (param.CharHeight + param.LineInterval * (numOfRows - 1)) / 2 - param.CharHeight;
                    break;
                case TrueTypeVOrigin.Top:
                    // Top places the first row one CharHeight below 0.
                    offset = -param.CharHeight;
                    break;
                default:
                    offset = 0;
                    break;
            }
            return offset;
        }

        /// <summary>
        /// Integer division truncates toward zero, so a 101-wide row with a Center origin starts at
        /// −50.
        /// </summary>
        private static int CalcHOriginOffset(TrueTypeParameters param, int sumWidth) {
            int offset;
            switch (param.HOrigin) {
                case TrueTypeHOrigin.Right:
                    offset = -sumWidth;
                    break;
                case TrueTypeHOrigin.Center:
                    offset = -sumWidth / 2;
                    break;
                default:
                    offset = 0;
                    break;
            }
            return offset;
        }

        /// <summary>
        /// Returns a row's width in output units, used for horizontal alignment and by
        /// GetStraightTextWidth.
        /// </summary>
        private int CalcSumWidth(Graphics g, IntPtr hFt, TrueTypeParameters param, double scaleX, string text) {
            if (param.Layout == TrueTypeLayout.Justified) {
                // Justified rows have a fixed width; Length counts UTF-16 code units, not text
                // elements.
                return text.Length <= 1 ? param.CharWidth : param.TextWidth;
            }
            IntPtr hDC = g.GetHdc();
            int sum = 0;
            TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text);
            this.cPrev = '\0';
            // Reading one element ahead tells whether the current element is the last, which gets
            // no trailing CharInterval.
            bool hasNext = enumerator.MoveNext();
            while (hasNext) {
                string textElement = (string)enumerator.Current;
                hasNext = enumerator.MoveNext();
                // Proportional adds scaled kerning, scaled advance and CharInterval between
                // elements, each term truncated separately.
                if (param.Layout == TrueTypeLayout.Proportional) {
                    int width, kerning;
                    CalcCharacterWidth(hDC, hFt, textElement, out width, out kerning);
                    if (param.IsKerningEnabled) {
                        sum += (int)(kerning * scaleX);
                    }
                    sum += (int)(width * scaleX);
                    if (hasNext) {
                        sum += param.CharInterval;
                    }
                } else {
                    // Fixed pitch: n elements measure (n − 1) × CharInterval + CharWidth, so 4
                    // elements with interval 120 and width 100 give 460.
                    if (hasNext) {
                        sum += param.CharInterval;
                    } else {
                        sum += param.CharWidth;
                    }
                }
            }
            // Text with no elements leaves sum at 0.
            g.ReleaseHdc(hDC);
            return sum;
        }

        #endregion

        #region Arc

        /// <summary>
        /// Places each row's text elements around a circle centred at the origin: every glyph is
        /// centred horizontally, lifted by the row radius and rotated by offsetAngle, which steps
        /// from one glyph centre to the next. ArcInward negates the radius and all angle steps,
        /// putting glyphs on the other side of the centre and running them the opposite way. Each
        /// following row subtracts LineInterval from the signed radius.
        /// </summary>
        private void MakeArcVecData(TrueTypeParameters param, List<TVect[]> vecDataList) {
            TrueTypeGlyphConverter converter = new TrueTypeGlyphConverter(param.FontFamily, param.FontStyle) { Flatness = this.Flatness };
            using (var g = Graphics.FromImage(bitmap)) {
                using (var unitFont = new Font(param.FontFamily, converter.EmSize, param.FontStyle, GraphicsUnit.Pixel)) {
                    IntPtr hUnitFt = unitFont.ToHfont();
                    PrepareKerningPairs(g, hUnitFt);
                    // The arc layout never narrows characters, so one scaleX serves every row.
                    double scaleX = (double)param.CharWidth / TrueTypeGlyphConverter.FontSize;
                    double scaleY = (double)param.CharHeight / TrueTypeGlyphConverter.FontSize;
                    var arrRows = TextEditHelper.SplitIntoRows(param.Text, true);
                    int locRadius;
                    double charInterval;
                    // charInterval is the angle between neighbouring glyph centres, signed like
                    // the radius.
                    if (param.Shape == TrueTypeShape.ArcOutward) {
                        locRadius = param.Radius;
                        charInterval = param.CharIntervalAngle;
                    } else {
                        locRadius = -param.Radius;
                        charInterval = -param.CharIntervalAngle;
                    }
                    foreach (var rowText in arrRows) {
                        // Counts the elements already placed in this row; the first one needs no
                        // advance before it.
                        int row = 0;
                        // Start angle before origin alignment: Angle shifted by a quarter turn,
                        // minus for outward and plus for inward.
                        double offsetAngle = param.Angle + (param.Shape == TrueTypeShape.ArcOutward ? -Math.PI / 2 : Math.PI / 2);
                        var textElementList = PrepareTextElementNodes(g, hUnitFt, rowText);
                        // Span between the first and last glyph centres on this row's radius,
                        // negated for inward so it runs the same direction as the angle steps.
                        double openAngle = CalcOpenAngle(param, scaleX, locRadius, textElementList);
                        if (param.Shape == TrueTypeShape.ArcInward) {
                            openAngle = -openAngle;
                        }
                        if (param.Layout == TrueTypeLayout.Justified && textElementList.Count > 1) {
                            // Justified spreads the centres evenly: ArcOpenAngle 1.2 rad over 5
                            // elements gives 0.3 rad steps.
                            charInterval = openAngle / (textElementList.Count - 1);
                        }
                        // A Left origin keeps the first centre at the start angle; Center and
                        // Right move the start by half or all of the span.
                        switch (param.HOrigin) {
                            case TrueTypeHOrigin.Center:
                                offsetAngle += openAngle / 2;
                                break;
                            case TrueTypeHOrigin.Right:
                                offsetAngle += openAngle;
                                break;
                        }
                        foreach (var node in textElementList) {
                            string textElement = node.textElement;
                            int width = node.width;
                            int kerning = node.kerning;
                            // Shifts the glyph left by half its unscaled advance so its centre
                            // sits on the radius line; integer division truncates.
                            int charOffsetX = -width / 2;
                            TVect[] outlineData, hatchData;
                            GetOutlineAndHatchVect(param, converter, textElement, scaleX, scaleY, charOffsetX, out outlineData, out hatchData);
                            // 描画角度を求める
                            double angle = 0;
                            double sinAngle, cosAngle;
                            if (param.Layout == TrueTypeLayout.Proportional) {
                                // If the signed radius of a later row has reached zero or changed
                                // sign, angle stays 0 and only charInterval spreads the glyphs.
                                if ((param.Shape == TrueTypeShape.ArcOutward && locRadius > 0) || (param.Shape == TrueTypeShape.ArcInward && locRadius < 0)) {
                                    double tmp = locRadius;
                                    // Converts the scaled advance into radians as arc length over
                                    // radius: width 600, scaleX 0.1 and radius 300 give 60 / 300 =
                                    // 0.2 rad.
                                    angle = width * scaleX / tmp;
                                    // Before each glyph after the first, the angle moves by the
                                    // kerning angle and half this glyph's width; after each glyph
                                    // it moves by the other half and charInterval. This matches
                                    // CalcOpenAngle counting half widths at both ends.
                                    if (row != 0) {
                                        if (param.IsKerningEnabled) {
                                            offsetAngle -= kerning * scaleX / tmp;
                                        }
                                        offsetAngle -= angle / 2;
                                    }
                                }
                            }
                            sinAngle = Math.Sin(offsetAngle);
                            cosAngle = Math.Cos(offsetAngle);
                            // 外形線データ変換・追加
                            if (!(param.IsHatched && param.IsNoOutline)) {
                                // The outline is kept unless the text is hatched with IsNoOutline,
                                // as in the straight layout.
                                TransformArc(param, locRadius, outlineData, sinAngle, cosAngle);
                                vecDataList.Add(outlineData);
                            }
                            // 中塗りデータ変換・追加
                            if (hatchData != null) {
                                TransformArc(param, locRadius, hatchData, sinAngle, cosAngle);
                                vecDataList.Add(hatchData);
                            }
                            if ((param.Shape == TrueTypeShape.ArcOutward && locRadius > 0) || (param.Shape == TrueTypeShape.ArcInward && locRadius < 0)) {
                                offsetAngle -= angle / 2;
                            }
                            // Steps to the next centre; offsetAngle decreases for outward and
                            // increases for inward.
                            offsetAngle -= charInterval;
                            row += 1;
                        }
                        locRadius -= param.LineInterval;
                    }
                    DeleteObject(hUnitFt);
                }
            }
        }

        /// <summary>
        /// Lifts each point by the signed radius, rotates it about the origin by offsetAngle, then
        /// adds the global offset; results are truncated and written back into data.
        /// </summary>
        private static void TransformArc(TrueTypeParameters param, int radius, TVect[] data, double sinAngle, double cosAngle) {
            for (int i = 0; i < data.Length; i++) {
                int tmpX = data[i].X;
                int tmpY = data[i].Y + radius;
                data[i].X = (int)(tmpX * cosAngle - tmpY * sinAngle + param.OffsetX);
                data[i].Y = (int)(tmpX * sinAngle + tmpY * cosAngle + param.OffsetY);
            }
        }

        // convert to vector data
        private static void GetOutlineAndHatchVect(TrueTypeParameters param, TrueTypeGlyphConverter converter,
                                                   string textElement, double scaleX, double scaleY, int offsetX, out TVect[] outline, out TVect[] hatch) {
            // Converts one text element's glyph path into a vector array, shifts it by offsetX in
            // unscaled units, then scales X and Y separately with truncation. The hatch is
            // generated from the already scaled outline, so FillPitch and FillMargin act in output
            // units; it stays null when IsHatched is false.
            outline = null;
            hatch = null;
            using (GraphicsPath gp = converter.GetGraphicsPath(textElement)) {
                outline = TrueTypeGlyphConverter.ConvertGraphicsPathToVecData(gp);
                for (int i = 0; i < outline.Length; i++) {
                    outline[i].X = (int)((outline[i].X + offsetX) * scaleX);
                    outline[i].Y = (int)(outline[i].Y * scaleY);
                }
                if (param.IsHatched) {
                    VectorHatchGenerator generator = new VectorHatchGenerator(param.FillPitch, param.FillMargin, param.HatchDirection);
                    hatch = generator.Generate(outline);
                }
            }
        }

        /// <summary>
        /// Returns the angle in radians between the centres of the first and last element, using
        /// the radius magnitude so ArcInward also gets a positive value.
        /// </summary>
        private double CalcOpenAngle(TrueTypeParameters param, double scaleX, int radius, List<TTextElementNode> nodes) {
            if (param.Layout == TrueTypeLayout.Justified) {
                // Justified uses the fixed ArcOpenAngle, or 0 when there is at most one element.
                return nodes.Count <= 1 ? 0 : param.ArcOpenAngle;
            }
            double sum = 0;
            double abs = System.Math.Abs(radius);
            for (int i = 0; i < nodes.Count; i++) {
                if (param.Layout == TrueTypeLayout.Proportional) {
                    int width = nodes[i].width;
                    int kerning = nodes[i].kerning;
                    if (param.IsKerningEnabled) {
                        sum += kerning * scaleX / abs;
                    }
                    double tmpWidth = width * scaleX / abs;
                    // The span is measured between the centres of the first and last glyph, so
                    // those two count half their width, and a lone glyph counts none. Example:
                    // angles 0.2, 0.3, 0.2 rad with CharIntervalAngle 0.05 give 0.1 + 0.3 + 0.1 +
                    // 2 × 0.05 = 0.6 rad.
                    if (i == 0 || i == nodes.Count - 1) {
                        tmpWidth *= nodes.Count == 1 ? 0 : 0.5;
                    }
                    sum += tmpWidth;
                }
                // Every layout except Justified adds CharIntervalAngle between neighbours, so a
                // fixed-pitch row of n elements spans (n − 1) × CharIntervalAngle.
                if (i < nodes.Count - 1) {
                    sum += param.CharIntervalAngle;
                }
            }
            return sum;
        }

        #endregion

        #region Utility

        /// <summary>
        /// Selects the font into a device context and reads all its kerning pairs with the two-call
        /// GetKerningPairs pattern; with no pairs the array is empty and every lookup gives kerning
        /// 0.
        /// </summary>
        private void PrepareKerningPairs(Graphics g, IntPtr hFt) {
            IntPtr hDC = g.GetHdc();
            SelectObject(hDC, hFt);
            uint num = GetKerningPairs(hDC, 0, null);
            this.kerningPairs = new KERNINGPAIR[(int) num];
            GetKerningPairs(hDC, num, this.kerningPairs);
            g.ReleaseHdc(hDC);
        }

        /// <summary>
        /// Sums the ABC advance of every UTF-16 code unit in the element, so a letter plus a
        /// combining mark counts both; a failed GetCharABCWidthsW call adds 0 for that unit.
        /// Kerning is looked up only between two consecutive single-unit elements, and
        /// FirstOrDefault yields a zeroed pair when none matches.
        /// </summary>
        private void CalcCharacterWidth(IntPtr hDC, IntPtr hFt, string textElement, out int width, out int kerning) {
            width = 0;
            kerning = 0;
            // Selecting the font makes the widths refer to the unit font, whatever hDC held
            // before.
            SelectObject(hDC, hFt);
            for (int k = 0; k < textElement.Length; k++) {
                char c = textElement[k];
                ABC[] abcArray = new ABC[1];
                bool flag = GetCharABCWidthsW(hDC, (uint) c, (uint) c, abcArray);
                if (flag) {
                    width += abcArray[0].abcA;
                    width += (int) abcArray[0].abcB;
                    width += abcArray[0].abcC;
                }
            }
            if (textElement.Length == 1) {
                char c = textElement[0];
                if (this.cPrev != '\0') {
                    KERNINGPAIR kp = this.kerningPairs.FirstOrDefault(item => (char) item.wFirst == this.cPrev && (char) item.wSecond == c);
                    kerning = kp.iKernAmount;
                }
                this.cPrev = c;
            } else {
                // A multi-unit element breaks the kerning chain, so the next element gets no
                // kerning.
                this.cPrev = '\0';
            }
        }
        #endregion
    }
}
