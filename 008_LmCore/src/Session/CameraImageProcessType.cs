using System;

namespace LmCore.Session {

    /// <summary>
    /// カメラから画像を取得したときの処理方法を表します。
    /// </summary>
    [Flags]
    public enum CameraImageProcessType {

        /// <summary>
        /// 画像を取得しない設定を表します。
        /// </summary>
        None = 0,

        /// <summary>
        /// 歪み補正した画像を取得する設定を表します。
        /// </summary>
        CorrectImage = 1 << 0,

        /// <summary>
        /// 歪み補正していない生画像を取得する設定を表します。
        /// </summary>
        RawImage = 1 << 1,

        /// <summary>
        /// 歪み補正した画像と歪み補正していない生画像を取得する設定を表します。
        /// </summary>
        Both = CorrectImage | RawImage
    }
}
