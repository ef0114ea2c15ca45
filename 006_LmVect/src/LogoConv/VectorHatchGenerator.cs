/*
 * Fills closed outlines with parallel hatch lines. The outline is split into edges within each
 * stroke, and each scan line is intersected with those edges. The sorted crossings are then paired
 * into inside segments. Margin trims both the first and last scan lines and the ends of each
 * segment. Direction picks the axis and whether segments run backward.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;

namespace LmVect.LogoConv
{
    /// <summary>
    /// 輪郭（Start から End までの折れ線の並び）の内側を、一定ピッチの平行線で塗りつぶすベクタを作ります。
    /// 走査線が輪郭と交わる点を並べ、偶数番目から奇数番目までを内側とします（偶奇規則）。
    /// </summary>
    internal class VectorHatchGenerator
    {
        private readonly int pitch;
        private readonly int margin;
        private readonly TrueTypeHatchingDirection direction;

        /// <param name="pitch">塗りつぶし線の間隔</param>
        /// <param name="margin">輪郭から塗りつぶし線の端までの余白</param>
        /// <param name="direction">塗りつぶしの方向（3未満が横方向）</param>
        internal VectorHatchGenerator(int pitch, int margin, TrueTypeHatchingDirection direction)
        {
            this.pitch = pitch;
            this.margin = margin;
            this.direction = direction;
        }

        /// <summary>
        /// 輪郭から塗りつぶし線を作ります。各線は Start と End の2点です。
        /// </summary>
        internal TVect[] Generate(TVect[] outline)
        {
            var result = new List<TVect>();
            // A pitch of 0 or less would stop the scan loop from advancing, so it yields an empty
            // result, the same as a missing outline.
            if (outline == null || outline.Length < 2 || this.pitch <= 0)
            {
                return result.ToArray();
            }
            // Depends on the numeric order of TrueTypeHatchingDirection: values below TopToBottom
            // count as horizontal.
            bool horizontal = (int)this.direction < (int)TrueTypeHatchingDirection.TopToBottom;
            // Vertical hatching is horizontal hatching with the axes swapped.
            Func<TVect, int> along = p => horizontal ? p.X : p.Y;
            Func<TVect, int> across = p => horizontal ? p.Y : p.X;

            var edges = new List<Tuple<TVect, TVect>>();
            int min = int.MaxValue, max = int.MinValue;
            for (int i = 0; i < outline.Length; i++)
            {
                min = Math.Min(min, across(outline[i]));
                max = Math.Max(max, across(outline[i]));
                // No edge leaves an End point or enters a Start point, so separate strokes are
                // never joined; the min/max range still covers every point.
                if (i + 1 < outline.Length && outline[i].Kind != VECPointKind.End && outline[i + 1].Kind != VECPointKind.Start)
                {
                    edges.Add(Tuple.Create(outline[i], outline[i + 1]));
                }
            }

            bool reverse = this.direction == TrueTypeHatchingDirection.RightToLeft || this.direction == TrueTypeHatchingDirection.TopToBottom;
            bool alternate = this.direction == TrueTypeHatchingDirection.HorizontalBidirection || this.direction == TrueTypeHatchingDirection.VerticalBidirection;
            int line = 0;
            // Example: an across range of 0..500 with margin 10 and pitch 100 gives lines at 60,
            // 160, 260, 360 and 460; 560 is past 490, so the loop stops.
            for (int c = min + this.margin + this.pitch / 2; c <= max - this.margin; c += this.pitch, line++)
            {
                var cuts = new List<double>();
                foreach (var e in edges)
                {
                    double a0 = across(e.Item1), a1 = across(e.Item2);
                    // Half-open test so a vertex shared by two edges is counted once.
                    if ((a0 <= c && c < a1) || (a1 <= c && c < a0))
                    {
                        // Linear interpolation along the edge; a0 never equals a1 here because a
                        // flat edge fails the test above.
                        cuts.Add(along(e.Item1) + (c - a0) * (along(e.Item2) - along(e.Item1)) / (a1 - a0));
                    }
                }
                cuts.Sort();
                // Bidirection overrides reverse: odd lines run backward and even lines run
                // forward.
                bool backward = alternate ? (line % 2 == 1) : reverse;
                // Crossings are paired 0–1, 2–3 and so on; an odd last crossing is dropped.
                for (int k = 0; k + 1 < cuts.Count; k += 2)
                {
                    int from = (int)Math.Round(cuts[k]) + this.margin;
                    int to = (int)Math.Round(cuts[k + 1]) - this.margin;
                    // A span of 2 × margin or shorter leaves nothing after trimming and is
                    // skipped.
                    if (to <= from)
                    {
                        continue;
                    }
                    if (backward)
                    {
                        var t = from; from = to; to = t;
                    }
                    result.Add(horizontal ? new TVect(from, c, VECPointKind.Start, VECAttribute.Attribute0) : new TVect(c, from, VECPointKind.Start, VECAttribute.Attribute0));
                    result.Add(horizontal ? new TVect(to, c, VECPointKind.End, VECAttribute.Attribute0) : new TVect(c, to, VECPointKind.End, VECAttribute.Attribute0));
                }
            }
            return result.ToArray();
        }
    }
}
