using System.Windows;
using System.Windows.Media;
using LmCore.MarkingData;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// 印字領域を描画するのに必要な情報を格納するクラス。
    /// </summary>
    public class MarkingAreaDrawingInfo
    {
        #region メンバ

        /// <summary>
        /// 印字領域が横方向かのフラグを取得または設定します。
        /// </summary>
        public bool IsHorizontalMarkingArea { get; set; }

        /// <summary>
        /// 作業基準位置を取得または設定します。
        /// </summary>
        public int? WorkReferencePosition { get; set; }

        /// <summary>
        /// 印字領域にグリッドを表示する間隔を取得または設定します。
        /// </summary>
        public int? GridInterval { get; set; }

        #endregion


        #region ブラシ系

        /// <summary>
        /// 印字領域を取得または設定します。
        /// </summary>
        public Rect MarkingAreaRect { get; set; }

        /// <summary>
        /// 固定の印字領域を取得または設定します。
        /// </summary>
        public Rect MarkingAreaFixedRect { get; set; }

        /// <summary>
        /// カメラ画像を取得または設定します。
        /// </summary>
        public ImageSource CameraImage { get; set; }

        /// <summary>
        /// GalvoヘッドDirection
        /// </summary>
        public AxisTransformType HeadDirection { get; set; }

        /// <summary>
        /// ワークファイルの表示範囲
        /// </summary>
        public Rect WcsDispRegion { get; set; }

        #endregion
    }

}
