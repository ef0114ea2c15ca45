/*
 * Tracks one test marking through a small state machine that is fed host status snapshots, and
 * calls the owner's callbacks on entering the waiting, completed or error state. StartMarking
 * records the host's DockedNumber and enters WaitStarting. Each RefreshStatus call then advances
 * the state: first to Marking, and later, once a snapshot shows a higher DockedNumber without a
 * marking error, to Completed or Error. Completion resets Status to Initializing so the same
 * instance can start again. Error stays until the next StartMarking.
 */
using System;
using LmCore;
using LmCore.Session;

namespace Navi.Process
{
    /// <summary>
    /// テストマーキング時に出力される LPController.TestMarkingProcessing の出力を、
    /// 必要な時点まで持続させます。
    /// </summary>
    public class TestMarkingProcessingWaiter
    {
        /// <summary>
        /// テストマーキング処理のステータスを表します。
        /// </summary>
        public enum TestMarkingStatus
        {
            /// <summary>
            /// 初期化中です。LPController.TestMarkingProcessing を発光待ちの状態にしています。
            /// </summary>
            Initializing = 0,

            /// <summary>
            /// 発光待ち中です。発光中を検出中の状態です。
            /// </summary>
            WaitStarting = 1,

            /// <summary>
            /// 発光中です。発光終了を検出中の状態です。
            /// </summary>
            Marking = 2,

            /// <summary>
            /// 発光が完了しました。LPController.TestMarkingProcessing の制御が完了し、次回には初期化状態になります。
            /// </summary>
            Completed = 3,

            /// <summary>
            /// 処理中にエラーが起きました。
            /// </summary>
            Error = 4
        }

        /// <summary>
        /// 状態が遷移した時に呼ばれる。
        /// アウトプット側のプロパティは「待機状態」を示します。
        /// </summary>
        /// <value>The waiting processing.</value>
        public Action<IControlHost> WaitingProcessing { private get; set; }

        /// <summary>
        /// 状態が遷移した時に呼ばれる。
        /// アウトプット側のプロパティは False,開始も終了もしていない状態を示します
        /// </summary>
        /// <value>The complete processing.</value>
        public Action<IControlHost> CompleteProcessing { private get; set; }

        /// <summary>
        /// Called with no arguments each time the Error state is entered, including when the
        /// selected control host is missing.
        /// </summary>
        public Action ErrorProcessing { private get; set; }

        /// <summary>
        /// 開始時の HostStatus.DockedNumber　を保持します。
        /// </summary>
        private long? checkingHostStatusDockedNumber = 0;

        /// <summary>
        /// Initializing and Error are idle states. RefreshStatus ignores them, and only
        /// StartMarking leaves them.
        /// </summary>
        public TestMarkingStatus Status { get; private set; } = TestMarkingStatus.Initializing;

        public void StartMarking(HostStatus status)
        {
            // The baseline is stored before the state change because RefreshStatus compares later
            // snapshots against it.
            this.checkingHostStatusDockedNumber = status.DockedNumber;
            this.UpdateStatus(TestMarkingStatus.WaitStarting);
        }

        public void RefreshStatus(HostStatus status)
        {
            switch (this.Status)
            {
                case TestMarkingStatus.WaitStarting:
                    // The first refresh after starting moves to Marking without looking at the
                    // snapshot.
                    this.UpdateStatus(TestMarkingStatus.Marking);
                    break;

                case TestMarkingStatus.Marking:

                    // Example: after starting with DockedNumber 5, a snapshot with 5 keeps
                    // Marking, while 6 ends it. A null baseline, or a snapshot whose MarkingStatus
                    // is Error, also keeps Marking.
                    if (this.checkingHostStatusDockedNumber.HasValue
                           && this.checkingHostStatusDockedNumber.Value < status.DockedNumber
                           && status.MarkingStatus != MarkingStatus.Error)
                    {
                        // ドロップしていなければ、nullは無い
                        if (SelectedHostHolder.SelectedControlHost != null &&
                            status.MarkingStatus != MarkingStatus.Unknown)
                        {
                            // Completed needs a selected control host and a MarkingStatus other
                            // than Unknown. Otherwise the test ends as Error.
                            this.UpdateStatus(TestMarkingStatus.Completed);
                        }
                        else
                        {
                            this.UpdateStatus(TestMarkingStatus.Error);
                        }
                    }

                    break;
            }
        }

        private void UpdateStatus(TestMarkingStatus newStatus)
        {
            var oldStatus = this.Status;
            this.Status = newStatus;

            // Only WaitStarting, Completed and Error have side effects. Marking and Initializing
            // just store the new value.
            switch (this.Status)
            {
                case TestMarkingStatus.WaitStarting:
                    {
                        // ControlHostが取得できることが前提
                        var host = SelectedHostHolder.SelectedControlHost;

                        if (host != null)
                        {
                            // WaitingProcessing receives the host each time WaitStarting is
                            // entered with a host available.
                            this.WaitingProcessing?.Invoke(host);
                        }
                        else
                        {
                            // Without a host, this recursive call replaces WaitStarting with Error
                            // and runs ErrorProcessing.
                            this.UpdateStatus(TestMarkingStatus.Error);
                        }
                    }

                    break;

                case TestMarkingStatus.Completed:
                    {
                        // ControlHostが取得できることが前提
                        this.Status = TestMarkingStatus.Initializing;

                        // Status has already been reset to Initializing here, so callers never
                        // read Completed, and CompleteProcessing runs with the reset state in
                        // place.
                        var host = SelectedHostHolder.SelectedControlHost;

                        if (host != null)
                        {
                            this.CompleteProcessing?.Invoke(host);
                        }
                        else
                        {
                            // This recursion overwrites the reset to Initializing, leaving Status
                            // at Error.
                            this.UpdateStatus(TestMarkingStatus.Error);
                        }
                    }

                    break;

                case TestMarkingStatus.Error:
                    // Status remains Error afterwards until StartMarking is called again.
                    this.ErrorProcessing?.Invoke();
                    break;
            }
        }
    }
}
