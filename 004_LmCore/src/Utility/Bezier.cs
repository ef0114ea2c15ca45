using System.Windows;

namespace LmCore.Utility
{
    /// <summary>
    /// 3次Bezier曲線の数式を表すクラス
    /// </summary>
    /// <remarks>
    /// 始点P0, 制御点P1, 制御点P2, 終点P3
    /// </remarks>
    public class Bezier
    {
        //始点
        public Point P0 { get; set; }

        //制御点1
        public Point P1 { get; set; }

        //制御点2
        public Point P2 { get; set; }

        //終点
        public Point P3 { get; set; }
    }
}
