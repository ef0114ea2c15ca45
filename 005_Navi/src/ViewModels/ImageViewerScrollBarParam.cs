/*
 * Holds the scroll bar state for one axis of an image viewer and recomputes the vertical and
 * horizontal states together. The inputs are the display scale, the visible world region and the
 * marking area. Each private setter writes only when the value differs, and reports whether it
 * did. The static Initialize combines these reports into ImageViewerScrollBarParamInitializeResult
 * flags, so the caller can tell range or size changes, visibility changes and value changes apart
 * and redraw only what is needed. Outside this class, ScrollValue can be changed only through the
 * clamping SetScrollValue.
 */
using System;
using LmCore.DrawingMedia;
using System.Windows;

namespace Navi.ViewModels
{
    internal class ImageViewerScrollBarParam
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal ImageViewerScrollBarParam()
        {
        }

        #region 内部プロパティ

        /// <summary>
        /// スクロールバー表示フラグ
        /// </summary>
        internal bool ScrollBarVisible { get; private set; }

        /// <summary>
        /// スクロールバー現在値
        /// </summary>
        internal int ScrollValue { get; private set; }

        /// <summary>
        /// スクロールバー最小変化量
        /// </summary>
        internal int ScrollMinChange { get; private set; }

        /// <summary>
        /// スクロールバー最大変化量
        /// </summary>
        internal int ScrollMaxChange { get; private set; }

        /// <summary>
        /// スクロールバー最小値
        /// </summary>
        internal int ScrollMinValue { get; private set; }

        /// <summary>
        /// スクロールバー最大値
        /// </summary>
        internal int ScrollMaxValue{ get; private set; }

        /// <summary>
        /// スクロールバービューポートサイズ
        /// </summary>
        internal int ViewportSize { get; private set; }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// スクロールバー現在値設定
        /// </summary>
        /// <param name="newValue">新しい値</param>
        /// <returns>変更があるならばtrue</returns>
        internal bool SetScrollValue(int newValue)
        {
            var old = ScrollValue;
            var min = ScrollMinValue;
            var max = ScrollMaxValue;
            // Clamps into the current range before comparing, so with a range of -500 to 500, 800
            // becomes 500. If the minimum exceeds the maximum, the minimum wins: a range of 10 to
            // 5 turns 7 into 10.
            newValue = Math.Max(Math.Min(newValue, max), min);
            // Returns false when the clamped value equals the old one, so scrolling past the end
            // twice reports a change only once.
            if(old != newValue)
            {
                ScrollValue = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// スクロールバー表示フラグ設定
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns>変更があるならばtrue</returns>
        private bool SetScrollBarVisible(bool newValue)
        {
            var old = ScrollBarVisible;
            if(old != newValue)
            {
                ScrollBarVisible = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// スクロールバー最小変化量設定
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns>変更があるならばtrue</returns>
        private bool SetScrollMinChange(int newValue)
        {
            var old = ScrollMinChange;
            if(old != newValue)
            {
                ScrollMinChange = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// スクロールバー最大変化量設定
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns>変更があるならばtrue</returns>
        private bool SetScrollMaxChange(int newValue)
        {
            var old = ScrollMaxChange;
            if (old != newValue)
            {
                ScrollMaxChange = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// スクロールバー最小値設定
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns>変更があるならばtrue</returns>
        private bool SetScrollMinValue(int newValue)
        {
            //現在値を保持
            var old = ScrollMinValue;
            if (old != newValue)
            {
                ScrollMinValue = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// スクロールバー最大値設定
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns>変更があるならばtrue</returns>
        private bool SetScrollMaxValue(int newValue)
        {
            //現在値を保持
            var old = ScrollMaxValue;
            if (old != newValue)
            {
                ScrollMaxValue = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Viewportサイズ設定
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns>変更があるならばtrue</returns>
        private bool SetViewportSize(int newValue)
        {
            var old = ViewportSize;
            if (old != newValue)
            {
                ViewportSize = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 加工エリアマップのスクロールバー表示パラメータを初期化する
        /// </summary>
        /// <param name="vParam">垂直スクロールバーパラメータ</param>
        /// <param name="hParam">水平スクロールバーパラメータ</param>
        /// <param name="scale">スクロックに利用している表示スケール</param>
        /// <param name="wcsDispRegion">WCS空間の表示領域</param>
        /// <param name="markingArea">加工エリア</param>
        /// <param name="hasCurrentFile">アプリケーションを表示する上で必要なファイルが存在するならtrue</param>
        /// <returns>最小値・最大値、表示・非表示、現在値の変更結果  スクロールバーの再描画が必要か確認に利用します</returns>
        internal static ImageViewerScrollBarParamInitializeResult Initialize(
            ImageViewerScrollBarParam vParam,
            ImageViewerScrollBarParam hParam,
            double scale,
            Rect wcsDispRegion,
            Rect markingArea,
            bool hasCurrentFile)
        {
            // If either parameter is missing, nothing is changed and None is returned.
            if (vParam == null || hParam == null)
            {
                return ImageViewerScrollBarParamInitializeResult.None;
            }

            //最小値・最大値変更結果
            var bResult = false;

            //スケール
            double umPerPixel = DisplayScaleConverter.ToUmPerPx(scale);

            //変更量
            int min = (int)Math.Round(umPerPixel) * 16; // 変更量最小値は Grid1目盛他幅の16倍の長さ
            // Rounding happens before the multiply: 2.6 um per pixel rounds to 3 and gives a small
            // change of 48, and Math.Round turns 2.5 into 2. The results are combined with |=
            // rather than ||, so every setter runs even after an earlier one reported a change.
            bResult |= vParam.SetScrollMinChange(min);
            bResult |= hParam.SetScrollMinChange(min);
            // The large change is half the visible region, so a region 3000 high pages by 1500.
            bResult |= vParam.SetScrollMaxChange((int)wcsDispRegion.Height / 2);
            bResult |= hParam.SetScrollMaxChange((int)wcsDispRegion.Width / 2);

            //最小値・最大値
            int minV = (int)(markingArea.Height / 2);
            // The range is symmetric about zero, extending half the marking area each way. A
            // 1000-wide area gives -500 to 500, and the casts truncate any fraction.
            int minH = (int)(markingArea.Width / 2);

            bResult |= vParam.SetScrollMinValue(minV * -1);
            bResult |= hParam.SetScrollMinValue(minH * -1);
            bResult |= vParam.SetScrollMaxValue(minV);
            bResult |= hParam.SetScrollMaxValue(minH);

            //ビューポートサイズ（縮尺変更ならここが変わる）
            bResult |= vParam.SetViewportSize((int)wcsDispRegion.Height);
            // The viewport equals the visible region size, so zooming changes it and sets the
            // Other flag.
            bResult |= hParam.SetViewportSize((int)wcsDispRegion.Width);

            //スクロールバーの表示/非表示、スクロールバーの現在値
            bool bResultVisible = false;
            bool bResultValue = false;

            // When the visible region is more than 1.2 times the area, for example 1300 against
            // 1000, the bar is hidden and its value is forced to a fixed position.
            if (wcsDispRegion.Height > markingArea.Height * 1.2)
            {
                bResultVisible |= vParam.SetScrollBarVisible(false);
                // This forced value for the hidden vertical bar still passes through
                // SetScrollValue, so it is clamped into the range set above.
                bResultValue |= vParam.SetScrollValue((int)(0.0 + markingArea.Y - (markingArea.Height / 2)));
            }
            else
            {
                // Otherwise the bar is shown only when a current file exists.
                bResultVisible |= vParam.SetScrollBarVisible(hasCurrentFile);
                // Re-applying the current value clamps it into the new range. For example, 600
                // with a new maximum of 500 becomes 500 and sets the Value flag.
                bResultValue |= vParam.SetScrollValue(vParam.ScrollValue);
            }

            if (wcsDispRegion.Width > markingArea.Width * 1.2)
            {
                bResultVisible |= hParam.SetScrollBarVisible(false);
                // The horizontal axis uses X plus half the width, so an area at X -500 with width
                // 1000 gives 0.
                bResultValue |= hParam.SetScrollValue((int)(0.0 + markingArea.X + (markingArea.Width / 2)));
            }
            else
            {
                bResultVisible |= hParam.SetScrollBarVisible(hasCurrentFile);
                bResultValue |= hParam.SetScrollValue(hParam.ScrollValue);
            }

            // The flags are OR-ed, so one call can report any combination of Other, Visible and
            // Value, or None when nothing changed.
            ImageViewerScrollBarParamInitializeResult rtnValue = ImageViewerScrollBarParamInitializeResult.None;
            if (bResult)
            {
                rtnValue |= ImageViewerScrollBarParamInitializeResult.Other;
            }

            if (bResultVisible)
            {
                rtnValue |= ImageViewerScrollBarParamInitializeResult.Visible;
            }

            if (bResultValue)
            {
                rtnValue |= ImageViewerScrollBarParamInitializeResult.Value;
            }

            return rtnValue;
        }

        #endregion

    }
}
