/*
 * Anybus states numbered 0 to 5, then STATE_EXCEPTION at 7, leaving 6 unnamed.
 */
namespace LmCore.Session {

    /// <summary>
    /// アンビバスの状態を表します。
    /// </summary>
    enum AnybusState {
        STATE_SETUP,
        STATE_NW_INIT,
        STATE_WAIT_PROCESS,
        STATE_IDLE,
        STATE_PROCESS_ACTIVE,
        STATE_ERROR,
        STATE_EXCEPTION = 7
    }
}
