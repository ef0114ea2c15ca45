namespace LmCore.Utility
{
    /// <summary>
    /// 共通の説明文リソースのキーです。
    /// </summary>
    public static class GeneralApplicationConstant
    {
        /// <summary>
        /// 原点設定位置 X/Y の範囲の説明文のキー。
        /// </summary>
        public const string orgSetPosXPosYRange = "orgSetPosXPosYRange";

        /// <summary>
        /// 文字角度の範囲の説明文のキー。
        /// </summary>
        public const string charAngleRange = "charAngleRange";
    }
}
