namespace LmCore
{
    /// <summary>
    /// Finder設定項目を表します。
    /// </summary>
    public enum FinderSettingKind
    {
        /// <summary>明るさ。</summary>
        Brightness = 0,
        /// <summary>コントラスト。</summary>
        Contrast = 1,
        /// <summary>色相。</summary>
        Hue = 2,
        /// <summary>彩度。</summary>
        Saturation = 3,
        /// <summary>シャープネス。</summary>
        Sharpness = 4,
        /// <summary>ガンマ補正。</summary>
        GammaCorrection = 5,
        /// <summary>自動露出。</summary>
        AutoExposure = 6,
        /// <summary>ゲイン。</summary>
        Gain = 7,
        /// <summary>露出。</summary>
        Exposure = 8,
        /// <summary>ライト1の明るさ。</summary>
        Light1Brightness = 9,
        /// <summary>ライト2の明るさ。</summary>
        Light2Brightness = 10,
    }
}
