/*
 * Shows an estimated marking time for the current marking file and keeps it up to date.
 * UpdateIsSupported and the optional checkSupported delegate decide whether estimation may run.
 * RecomputeAsyncIfNeeded then does one of three things: starts an asynchronous
 * MarkingTimeEstimator run, shows the not-computable text, or stops monitoring. While monitoring
 * is active, each MakeVectorCompleted event from the marking data manager starts a new run. The
 * _doingCompute flag links a started run to its result, so a result that arrives after the display
 * was reset is dropped.
 */
using System;
using Livet;
using Livet.EventListeners.WeakEvents;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// 推定加工時間の表示を担うViewModel
    /// </summary>
    public class EstimatedMarkingTimeViewModel : ViewModelBase
    {
        /// <summary>
        /// Viewを初期化します。
        /// </summary>
        /// <param name="checkSupported">加工時間推定機能が利用可能かを確認するデリゲート, nullの場合は確認しない</param>
        public EstimatedMarkingTimeViewModel(Func<bool> checkSupported)
            : this(checkSupported, null)
        {
        }


        /// <summary>
        /// Viewを初期化します。
        /// </summary>
        /// <param name="checkSupported">加工時間推定機能が利用可能かを確認するデリゲート, nullの場合は確認しない</param>
        /// <param name="prepareEstimator">加工時間推定を行うインスタンスに使用前初期設定を行うデリゲート</param>
        public EstimatedMarkingTimeViewModel(Func<bool> checkSupported, Action<MarkingTimeEstimator> prepareEstimator)
        {
            // A null checkSupported counts as always supported, and a null prepareEstimator skips
            // the extra estimator setup.
            _checkSupported = checkSupported;
            _prepareEstimator = prepareEstimator;
        }

        /// <summary>
        /// 推定加工時間を算出可能なら true,不可能なら false を取得します。
        /// </summary>
        public bool IsSupported
        {
            get { return _isSupported; }
            private set { this.SetPropertyValue(value, ref _isSupported); }
        }

        /// <summary>
        /// 推定加工時間のテキストを取得します。
        /// </summary>
        public string EstimatedTimeText
        {
            get { return _estimatedTimeText; }
            private set { SetPropertyValue(value, ref _estimatedTimeText); }
        }

        /// <summary>
        /// Viewを初期化します。
        /// ホストとの接続状態変化を反映する前に呼び出す必要があります。
        /// </summary>
        internal void Initialize()
        {
            GotoComputing();
        }

        /// <summary>
        /// IsSupported を設定します。
        /// </summary>
        /// <param name="host">機能を使用するホスト</param>
        /// <param name="rootFile">ルートファイル</param>
        /// <param name="markFile">マーキングファイル</param>
        internal void UpdateIsSupported(IDestinationHost host, RootFile rootFile, MarkingFile markFile)
        {
            // A null host always gives false. Every later recompute then stops at the IsSupported
            // check until this method is called again.
            IsSupported = host != null && MarkingTimeEstimator.IsSupported(rootFile, markFile);
        }

        /// <summary>
        /// 非同期に再計算を開始します。
        /// 非同期に動作中の処理があれば、状態によって動作を中断・無視・継続のいずれかの動作を行います。
        /// </summary>
        internal void RecomputeAsync()
        {
            RecomputeAsyncIfNeeded(false);
        }

        /// <summary>
        /// DataManagerのベクトルデータ更新イベント監視を開始します。
        /// </summary>
        internal void BeginMonitorUpdatedVectorData()
        {
            // Same as RecomputeAsync, but it also subscribes to vector updates when computation is
            // allowed.
            RecomputeAsyncIfNeeded(true);
        }

        /// <summary>
        /// DataManagerのベクトルデータ更新イベント監視を終了します。
        /// </summary>
        internal void EndMonitorUpdatedVectorData()
        {
            // Removing the tagged listener stops the reaction to vector updates. The text returns
            // to the placeholder, and any pending result will be ignored.
            RemoveTaggedDisposable(MakeVectorCompletedTag);
            GotoComputing();
        }

        private void SubscribeMakeVectorCompletedEventIfNeeded(MarkingDataManager mgr)
        {
            // The tag check keeps at most one listener per view model, even when monitoring is
            // started repeatedly.
            if (this.GetTaggedDisposable<IDisposable>(MakeVectorCompletedTag) != null)
            {
                return;
            }

            if (mgr != null)
            {
                // A Livet weak listener, so the data manager's event does not by itself keep this
                // view model alive.
                var listener = new LivetWeakEventListener<EventHandler, EventArgs>(
                    h => new EventHandler(h),
                    h => mgr.MakeVectorCompleted += h,
                    h => mgr.MakeVectorCompleted -= h,
                    OnDataManagerMakeVectorCompleted);
                this.AddTaggedDisposable(MakeVectorCompletedTag, listener);
            }
        }

        private void OnDataManagerMakeVectorCompleted(object sender, EventArgs e)
        {
            RecomputeAsyncIfNeeded(false);
        }

        private void RecomputeAsyncIfNeeded(bool doMonitor)
        {
            var  mgr = CommonFeatures.MarkingDataManager;
            var  markFile = mgr.GetCurrentFile();
            // All three conditions must hold; otherwise monitoring ends and the placeholder text
            // is shown.
            bool bShouldCompute = (_checkSupported?.Invoke() ?? true) && IsSupported && markFile != null;
            if (bShouldCompute)
            {
                if (doMonitor)
                {
                    SubscribeMakeVectorCompletedEventIfNeeded(mgr);
                }

                if (MarkingTimeEstimator.CanCompute(markFile))
                {
                    // GotoComputing clears the flag, so it must run before the flag is set to
                    // true. In the reverse order the coming result would be dropped.
                    GotoComputing();
                    _doingCompute = true;

                    var  asyncCalc = GetAsyncComputation();
                    // PrepareEstimator is handed over as the estimator factory, and
                    // OnMarkingTimeComputed as the result callback.
                    asyncCalc.Start(
                        () => PrepareEstimator(markFile),
                        OnMarkingTimeComputed);
                }
                else
                {
                    // A file the estimator cannot handle shows the N/A text, and no run is
                    // started.
                    GotoIncomputable();
                }
            }
            else
            {
                EndMonitorUpdatedVectorData();
            }
        }

        private void GotoComputing()
        {
            _doingCompute = false;
            EstimatedTimeText = ComputingText;
        }

        private void GotoIncomputable()
        {
            _doingCompute = false;
            EstimatedTimeText = IncomputableText;
        }

        private void GotoComputed(double estimatedTime)
        {
            // Only a result for a run still marked in progress is shown. If a reset or a switch to
            // N/A happened in between, the text stays unchanged.
            var ok = _doingCompute;
            _doingCompute = false;
            if (ok)
            {
                // Formats with one decimal place, so 12.345 becomes 12.3 [s].
                EstimatedTimeText = string.Format(ValueFormat, estimatedTime);
            }
        }

        private MarkingTimeAsyncCalculation GetAsyncComputation()
        {
            // Reuses the calculation stored under its tag, and creates and registers a new one
            // only if none exists.
            var asyncCalc = this.GetTaggedDisposable<MarkingTimeAsyncCalculation>(AsyncCalculationTag);
            if (asyncCalc == null)
            {
                asyncCalc = new MarkingTimeAsyncCalculation();
                this.AddTaggedDisposable(AsyncCalculationTag, asyncCalc);
            }

            return asyncCalc;
        }

        private MarkingTimeEstimator PrepareEstimator(MarkingFile markFile)
        {
            if (markFile == null)
            {
                return null;
            }

            // Create may return null. In that case the preparation delegate is not called and null
            // is handed back.
            var estimator = MarkingTimeEstimator.Create(markFile);

            if (estimator != null)
            {
                _prepareEstimator?.Invoke(estimator);
            }

            return estimator;
        }

        private void OnMarkingTimeComputed(double result)
        {
            // The finished calculation is removed from the tagged disposables first, so the next
            // recompute gets a fresh one.
            RemoveTaggedDisposable(AsyncCalculationTag);
            GotoComputed(result);
        }

        private static readonly string ValueFormat = "{0:F1} [s]";
        private static readonly string ComputingText = LmData.Properties.Resources.UnInputDataDispText + " [s]";
        private static readonly string IncomputableText = "(N/A)";
        private static readonly string MakeVectorCompletedTag = "DataManager_MakeVectorCompleted";
        private static readonly string AsyncCalculationTag = "AsyncCalculation";

        private readonly Func<bool> _checkSupported;
        private readonly Action<MarkingTimeEstimator> _prepareEstimator;
        private bool _isSupported = false;
        private string _estimatedTimeText = string.Empty;
        private bool _doingCompute = false;
    }
}
