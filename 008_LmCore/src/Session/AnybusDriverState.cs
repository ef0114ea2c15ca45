/*
 * Driver states for the Anybus link, implicitly numbered 0 through 6.
 */
namespace LmCore.Session {

    /// <summary>
    /// アンビバスドライバの状態を表します。
    /// </summary>
    enum AnybusDriverState {
        APPL_INIT,
        APPL_WAITCOM,
        APPL_RUN,
        APPL_SHUTDOWN,
        APPL_ABCCRESET,
        APPL_DEVRESET,
        APPL_HAL
    }
}
