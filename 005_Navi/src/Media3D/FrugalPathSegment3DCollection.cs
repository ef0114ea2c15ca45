using System.Collections.ObjectModel;

namespace Navi.Media3D
{
    /// <summary>
    /// <see cref="FrugalPathSegment3D"/>のコレクションを保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// このオブジェクトは<c>System.Windows.Media.PathSegmentCollection</c>ではありません。
    /// </remarks>
    public class FrugalPathSegment3DCollection : Collection<FrugalPathSegment3D>
    {
    }
}
