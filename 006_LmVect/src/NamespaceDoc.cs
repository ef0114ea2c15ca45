// 上位のパーツ（005, 008）が using で参照している名前空間。
// 名前空間はアセンブリに型がなければ存在しないため、名前空間の説明クラス（NamespaceDoc）を置く。

namespace LmVect.SVECT
{
    /// <summary>
    /// ベクタ構造体に関する名前空間です。
    /// </summary>
    public static class NamespaceDoc
    {
    }
}

namespace LmVect.TextDataClass
{
    /// <summary>
    /// 文字データに関する名前空間です。
    /// </summary>
    public static class NamespaceDoc
    {
    }
}

namespace LmVect.VectorCommands
{
    /// <summary>
    /// ベクタのコマンドに関する名前空間です。
    /// </summary>
    public static class NamespaceDoc
    {
    }
}
