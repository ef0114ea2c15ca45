using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 閉描画対象図形Interface
    /// </summary>
    public partial interface IConnectableFigure : ILogicObject
    {
    }
}
