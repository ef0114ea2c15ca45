/*
 * Maps the application's marking-data enums onto the MC_* enums used by the MultiCnv conversion
 * parameters, with one Convert overload per enum type. Each switch lists the known members and
 * sends every other value, including undefined casts, to a fallback member instead of throwing.
 * Callers therefore always get a usable value.
 */
using LmCore.MarkingData;

namespace LmVect.LogoConv
{
    /// <summary>
    /// MultiCnvにかかわるEnum型の変換を行う
    /// </summary>
    internal static class MultiCnvEnumConverter
    {
        /// <summary>
        /// 原点位置
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static MC_ORIGIN Convert(BasePosition value)
        {
            // Center shares the default branch, so any undefined BasePosition becomes CENTER.
            // BasePosition.Default is mapped explicitly to ORIGINAL and does not take the
            // fallback.
            switch (value)
            {
                case BasePosition.BottomLeft:       // 左下 
                    return MC_ORIGIN.LEFT_BOTTOM; 
                case BasePosition.BottomRight:      // 右下
                    return MC_ORIGIN.RIGHT_BOTTOM;
                case BasePosition.TopLeft:          // 左上
                    return MC_ORIGIN.LEFT_TOP; 
                case BasePosition.TopRight:         // 右上
                    return MC_ORIGIN.RIGHT_TOP;
                case BasePosition.Default:           // 原点
                    return MC_ORIGIN.ORIGINAL;
                case BasePosition.Center:     // 中央
                default:
                    return MC_ORIGIN.CENTER;
            }
        }
        /// <summary>
        /// 縦横比
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static MC_ASPECT_RATIO Convert(AspectRatioType value)
        {
            // FREE is the fallback for undefined values. AspectRatioType.Default maps to ORIGINAL,
            // and WIDTH and HEIGHT keep their names on the MultiCnv side.
            switch (value)
            {
                case AspectRatioType.WIDTH:         // 横幅からアスペクト比を算出 
                    return MC_ASPECT_RATIO.WIDTH;
                case AspectRatioType.HEIGHT:        // 縦幅からアスペクト比を算出 
                    return MC_ASPECT_RATIO.HEIGHT;
                case AspectRatioType.Default:      // 横／縦・縦／横の原版
                    return MC_ASPECT_RATIO.ORIGINAL;
                case AspectRatioType.FREE:          // アスペクト比を固定にしない
                default:
                    return MC_ASPECT_RATIO.FREE;
            }
        }
        /// <summary>
        /// 移動距離短縮
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static MC_OPTIMIZE Convert(OptimumOrderType value)
        {
            // Stop maps to STATIC. The four directions map to FLYING_*, with P for Right and Top
            // and M for Left and Bottom. None and any unknown value turn the optimization off.
            switch (value)
            {
                case OptimumOrderType.Stop:   // 最も近い(X->Y)キーから優先で移動距離短縮する
                    return MC_OPTIMIZE.STATIC;
                case OptimumOrderType.Right:     // 最も近い(X左->Y下)キーから優先で移動距離短縮する
                    return MC_OPTIMIZE.FLYING_XP;
                case OptimumOrderType.Left:     // 最も近い(X右->Y下)キーから優先で移動距離短縮する
                    return MC_OPTIMIZE.FLYING_XM;
                case OptimumOrderType.Top:     // 最も近い(Y左->X下)キーから優先で移動距離短縮する
                    return MC_OPTIMIZE.FLYING_YP;
                case OptimumOrderType.Bottom:     // 最も近い(Y右->X下)キーから優先で移動距離短縮する
                    return MC_OPTIMIZE.FLYING_YM;
                case OptimumOrderType.None:         // 移動距離短縮しない 
                default:
                    return MC_OPTIMIZE.NONE;
            }
        }
        /// <summary>
        /// 塗りつぶし方向
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static MC_HATCH_WAY Convert(FillDirectionType value)
        {
            // Only Vertical selects the Y direction; Horizontal and any other value hatch along X.
            switch (value)
            {
                case FillDirectionType.Vertical:   // Y方向に塗りつぶし
                    return MC_HATCH_WAY.Y;
                case FillDirectionType.Horizontal:   // X方向に塗りつぶし
                default:
                    return MC_HATCH_WAY.X;
            }
        }
        /// <summary>
        /// 入力モード
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static MC_IMAGE_TYPE Convert(InputModeType value)
        {
            // Outline, Dithering and Diffusion each have their own image type; Fill and any
            // unknown value become SOLID.
            switch (value)
            {
                case InputModeType.Outline:  // 中身をくり抜く
                    return MC_IMAGE_TYPE.OUTLINE;
                case InputModeType.Dithering:  // ディザ
                    return MC_IMAGE_TYPE.DITHER;
                case InputModeType.Diffusion:  // 誤差拡散
                    return MC_IMAGE_TYPE.ERRDIF;
                case InputModeType.Fill: // 中身をくり抜かない 
                default:
                    return MC_IMAGE_TYPE.SOLID;
            }
        }
    }
}
