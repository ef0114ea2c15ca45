namespace LmCore.Utility
{
    /// <summary>
    /// システム予約設定 init_config_feature_enable の機能ビットです。
    /// </summary>
    public static class SystemReservedFeatures
    {
        /// <summary>位置補正。</summary>
        public const int Altpec = 0x01;

        /// <summary>DXF 直接読込と TrueType。</summary>
        public const int Dxftt = 0x02;

        /// <summary>出力シミュレート。</summary>
        public const int Outsim = 0x04;

        /// <summary>カウンタ終了出力。</summary>
        public const int Instc = 0x08;

        /// <summary>ガイドポインタ(点印字)。</summary>
        public const int PointPrint = 0x10;

        /// <summary>シリアルデータ入力。</summary>
        public const int SerialInput = 0x20;

        /// <summary>トリガ遅延補正。</summary>
        public const int TriggerCorrect = 0x40;
    }
}
