/*
 * Integer offset and position arithmetic shared by text trackers for both the standard-text and
 * the TrueType origin enums. Each public overload casts its enum to int and calls one core method,
 * so both enum families are read with the same numbering. Horizontally 0 is left, 1 center and 2
 * right. Vertically 0 is bottom at character height, 1 top, 2 middle and 3 bottom of all rows. The
 * helpers compute the origin offset within the text box, a track position corrected for rotation
 * and group offset, and which of the nine handles serves as the rotation center.
 */
using System.Drawing;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkingEdit
{
    internal static class TextTrackerHelper
    {
        internal static int CalcOriginX(TextOrigin hOrigin, int width)
        {
            return CalcOriginXCore((int) hOrigin, width);
        }

        internal static int CalcOriginX(TrueTypeHOrigin hOrigin, int width)
        {
            return CalcOriginXCore((int) hOrigin, width);
        }

        internal static int CalcOriginY(TextVertOrigin vOrigin, int height, int charHeight)
        {
            return CalcOriginYCore((int) vOrigin, height, charHeight);
        }

        internal static int CalcOriginY(TrueTypeVOrigin vOrigin, int height, int charHeight)
        {
            return CalcOriginYCore((int) vOrigin, height, charHeight);
        }

        /// <summary>
        /// 座標計算(X).
        /// </summary>
        /// <param name="hOrigin">0(左) 1(中央) 2(右).</param>
        /// <param name="width">幅(有効性は特に評価しず使用する).</param>
        /// <returns>座標値.</returns>
        private static int CalcOriginXCore(int hOrigin, int width)
        {
            // Offset of the box's left edge from the anchor: 0 for left, -width/2 for center,
            // -width for right. For example, width 3001 centered gives -1500 because integer
            // division truncates. Unknown values fall back to 0.
            int retX = 0;

            switch (hOrigin)
            {
                case 0: //左端
                {
                    retX = 0;
                    break;
                }
                case 1: //中央
                {
                    retX = -width/2;
                    break;
                }
                case 2: //右端
                {
                    retX = -width;
                    break;
                }
            }
            return retX;
        }

        /// <summary>
        /// 座標計算(Y).
        /// </summary>
        /// <param name="vOrigin">0(下・文字高さ) 1(上) 2(中央縦) 3(下).</param>
        /// <param name="height">全文字分の高さ(横書きの場合は行数×行間+高さ).</param>
        /// <param name="charHeight">1文字分の高さ.</param>
        /// <returns>座標値.</returns>
        private static int CalcOriginYCore(int vOrigin, int height, int charHeight)
        {
            // Vertical offset from the box top down to the anchor line. For height 5000 and
            // charHeight 1000, mode 0 gives 1000, mode 3 gives 5000, mode 2 gives 2500 and mode 1
            // gives 0. Unknown values give 0.
            int retY = 0;

            switch (vOrigin)
            {
                case 0: //Bottom_Hei
                {
                    retY = charHeight;
                    break;
                }
                case 3: //Bottom_Low
                {
                    retY = height;
                    break;
                }
                case 2: //中央
                {
                    retY = height/2;
                    break;
                }
                case 1: //Top
                {
                    retY = 0;
                    break;
                }
            }

            return retY;
        }

        internal static Point CalcTrackPosition(int positionX, int positionY, TextVertOrigin vOrigin, int charHeight,
            int height, int angle, Point objectGroupPosition)
        {
            return CalcTrackPositionCore(positionX, positionY, (int) vOrigin, charHeight, height, angle,
                objectGroupPosition);
        }

        internal static Point CalcTrackPosition(int positionX, int positionY, TrueTypeVOrigin vOrigin, int charHeight,
            int height, int angle, Point objectGroupPosition)
        {
            return CalcTrackPositionCore(positionX, positionY, (int) vOrigin, charHeight, height, angle,
                objectGroupPosition);
        }

        private static Point CalcTrackPositionCore(int positionX, int positionY, int vOrigin, int charHeight,
            int height, int angle, Point objectGroupPosition)
        {
            Point genPos = new Point(positionX, positionY);
            Point ret;

            // Only the character-height bottom origin needs correcting. All other origins use the
            // given position unchanged.
            if (vOrigin == 0)
            {
                // 生成位置は文字高さ分ずれているため、補正する
                Point localPos = new Point
                {
                    X = genPos.X,
                    Y = positionY + charHeight - height
                };
                TMathVector vec = new TMathVector(genPos, localPos);
                // The result is the position plus the rotated offset minus the unrotated one,
                // which keeps the offset's rotation in step with the text. At angle 0 the two
                // cancel and the position is returned unchanged.
                Point adjustPos = genPos + vec.Rotate(GeometryHelper.MdegToRad(angle));
                ret = adjustPos - vec;
            }
            else
            {
                ret = genPos;
            }

            // Every result, corrected or not, is finally shifted by the group offset.
            return GeometryHelper.MovePoint(ret, objectGroupPosition.X, objectGroupPosition.Y);
        }

        /// <summary>
        /// 文字トラッカーの配置設定から、回転中心にしているハンドルを取得する
        /// </summary>
        internal static Handle GetRotateCenterHandle(TextOrigin hOrigin, TextVertOrigin vOrigin,
            RectTrackerBase container)
        {
            return GetRotateCenterHandleCore((int) hOrigin, (int) vOrigin, container);
        }

        internal static Handle GetRotateCenterHandle(TrueTypeHOrigin hOrigin, TrueTypeVOrigin vOrigin,
            RectTrackerBase container)
        {
            return GetRotateCenterHandleCore((int) hOrigin, (int) vOrigin, container);
        }

        private static Handle GetRotateCenterHandleCore(int hOrigin, int vOrigin, RectTrackerBase container)
        {
            // Stays null when the horizontal origin is outside 0..2.
            Handle rotateCenterHandle = null;

            switch (hOrigin)
            {
                // for left handles.
                case 0: //HOrigin.Left
                    switch (vOrigin)
                    {
                        case 1: //VOrigin.Top
                            rotateCenterHandle = container.LeftTopHandle;
                            break;
                        case 2: //VOrigin.Middle
                            rotateCenterHandle = container.LeftMiddleHandle;
                            break;
                        // Values 0 and 3, and any other vertical value, all map to the bottom row
                        // of handles.
                        default: // 0: //VOrigin.Bottom, default: //VOrigin.BottomLow
                            rotateCenterHandle = container.LeftBottomHandle;
                            break;
                    }
                    break;

                // for center handles.
                case 1: //HOrigin.Center
                    switch (vOrigin)
                    {
                        case 1: //VOrigin.Top
                            rotateCenterHandle = container.CenterTopHandle;
                            break;
                        case 2: //VOrigin.Middle
                            rotateCenterHandle = container.CenterHandle;
                            break;
                        default: // 0: //VOrigin.Bottom, default: //VOrigin.BottomLow
                            rotateCenterHandle = container.CenterBottomHandle;
                            break;
                    }
                    break;

                // for right handles.
                case 2: //HOrigin.Right
                    switch (vOrigin)
                    {
                        case 1: //VOrigin.Top
                            rotateCenterHandle = container.RightTopHandle;
                            break;
                        case 2: //VOrigin.Middle
                            rotateCenterHandle = container.RightMiddleHandle;
                            break;
                        default: // 0: //VOrigin.Bottom, default: //VOrigin.BottomLow
                            rotateCenterHandle = container.RightBottomHandle;
                            break;
                    }
                    break;
            }

            return rotateCenterHandle;
        }
    }
}
