using System.Collections.ObjectModel;

namespace Navi.Media3D
{
    /// <summary>
    /// <see cref="FrugalPathFigure3D"/>のコレクションを保持するためのクラスです。
    /// </summary>
    /// <remarks>
    /// このオブジェクトは<c>System.Windows.Media.PathFigureCollection</c>ではありません。
    /// </remarks>
    public class FrugalPathFigure3DCollection : Collection<FrugalPathFigure3D>
    {
    }
}
