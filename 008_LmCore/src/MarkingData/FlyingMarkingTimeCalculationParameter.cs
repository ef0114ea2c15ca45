namespace LmCore.MarkingData
{
    /// <summary>
    /// 移動中マーキング時間計算用のパラメーター
    /// </summary>
    /// <history>
    /// <list type="table">
    /// <listheader>
    ///     <term>日付</term>
    ///     <description>更新内容</description>
    /// </listheader>
    /// <item>
    ///     <term>14/01/17</term>
    ///     <description>新規作成</description>
    /// </item>
    /// </list>
    /// </history>
    public class FlyingMarkingTimeCalculationParameter
    {
        /// <summary>
        /// マーキング間隔が一定かどうかの値を取得または設定します。
        /// </summary>
        public bool IsEqualInterval { get; set; }

        /// <summary>
        /// マーキング間隔を設定します。
        /// </summary>
        public int MarkingInterval { get; set; }

        /// <summary>
        /// ライン速度を設定します。
        /// </summary>
        public int LineSpeed { get; set; }
    }
}
