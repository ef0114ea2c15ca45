namespace LmVect.LogoConv
{
    /// <summary>
    /// VECデータの点の種類。
    /// </summary>
    public enum VECPointKind : byte
    {
        /// <summary>線の始点</summary>
        Start = 1,
        /// <summary>線の中間点</summary>
        Mid = 2,
        /// <summary>線の終点</summary>
        End = 3,
    }

    /// <summary>
    /// VECデータの点の属性。
    /// </summary>
    public enum VECAttribute : byte
    {
        Attribute0 = 0,
        Attribute1 = 1,
    }

    /// <summary>
    /// TrueTypeグリフを配置する縦方向の基準。
    /// </summary>
    internal enum TrueTypeAnchorPoint
    {
        /// <summary>文字セルの下端</summary>
        Bottom,
        /// <summary>ベースライン</summary>
        Baseline,
    }
}
