namespace LmCore.MarkingData
{
    /// <summary>
    /// アイテム生成時に値が決定できない項目のある日アイテムが実装するインターフェイス
    /// </summary>
    public interface IDelayInitializeItem
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="machineParameters">マシンパラメータ</param>
        void Initialize(MachineParameters machineParameters);
    }
}
