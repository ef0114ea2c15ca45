using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Read-only offsets for X, Y, Z and theta, plus a power offset value.
    /// </summary>
    public interface IOffsetData
    {
        /// <summary> オフセットX値 </summary>
        int OffsetX { get;}

        /// <summary> オフセットY値 </summary>
        int OffsetY { get;}

        /// <summary> オフセットZ値 </summary>
        int OffsetZ { get;}

        /// <summary> オフセットΘ値 </summary>
        int OffsetTheta { get;}

        /// <summary> オフセットパワー値を取得します </summary>
        int Power { get;}
    }
}
