namespace LmCore.MarkingData
{
    /// <summary>
    /// 描画ロジックの対象となる図形を表すマーカーインターフェイスです。
    /// </summary>
    public interface ILogicObject
    {
    }
}
