/*
 * Maps backup content file kinds to explicit ushort type codes.
 */
namespace LmCore.Packaging {

    /// <summary>
    /// Blobに保存されているファイル種別を表す定数値を保持します。
    /// </summary>
    enum BackupContentFileType : ushort {

        /// <summary>
        /// Zero, so also the default of an unset value.
        /// </summary>
        Unknown = 0,

        SystemConfig = 0xb001,

        EnvSetting = 0xb002,

        MtrxInfo = 0xb003,

        TermLog = 0xb004,

        PowMeasLog = 0xb007,

        PowCorrLog = 0xb008,

        /// <summary>
        /// Declared after 0xb008 but coded 0xb005; declaration order carries no meaning here.
        /// </summary>
        MonitoringLog = 0xb005,

        ShutterLog = 0xb006,

        UnitCombinationLog = 0xb010,

        NoticeLog = 0xb011,

        ErrLogBlob = 0xff01,

        LerLogBlob = 0xff02
    }
}
