/*
 * Selects what the viewer shows: the marking preview image or the monitor display image.
 */
namespace Navi.ViewModels
{
    public enum ImageViewerType
    {
        Edit = 0, // 通常のプレビュー画像（マーキング用画像）
        Monitor = 1, // モニター表示用画像
    }
}
