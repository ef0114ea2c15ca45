/*
 * Holds the process-wide busy and waiting state that every marker command's CanExecute reads. It
 * records whether an operation is executing, whether one is waiting for a host status change, the
 * DockedNumber that wait must pass, and the key of the command class that owns the wait.
 * IsExecuting and IsHostStatusWaitng raise property-change notifications; the number and key do
 * not.
 */
using Navi.Utilities;
using LmCore.Utility;
using System;

namespace Navi.Commands
{
    /// <summary>
    /// すべてのMarkerOperationCommandで共有される門番クラス
    /// </summary>
    public class MarkerOperationSharedGate : ObservableObject
    {
        #region Singleton

        private static MarkerOperationSharedGate? instance;

        private MarkerOperationSharedGate()
        {
        }

        /// <summary>
        /// Created on first use; after Abandon, the next call creates a fresh, idle gate.
        /// </summary>
        public static MarkerOperationSharedGate GetInstance()
            => instance ?? (instance = new MarkerOperationSharedGate());

        /// <summary>
        /// 解消関数
        /// </summary>
        public static void Abandon()
        {
            // The field is cleared before disposal so later callers get a new instance; exceptions
            // from Dispose are swallowed.
            try
            {
                var oldObj = instance;
                instance = null;
                oldObj?.Dispose();
            }
            catch { }
        }

        #endregion

        #region Propertry

        private bool isExecuting;
        /// <summary>
        /// API実行中かどうか
        /// </summary>
        public bool IsExecuting { get => this.isExecuting; set => this.SetPropertyValue(value, ref this.isExecuting); }

        private bool isHostStatusWaitng;
        /// <summary>
        /// ハードウェアの状態変化待機かどうか
        /// </summary>
        public bool IsHostStatusWaitng { get => this.isHostStatusWaitng; set => this.SetPropertyValue(value, ref this.isHostStatusWaitng); }

        private long waitngDockedNumber;
        /// <summary>
        /// ハードウェアの状態変化待機が終了する DockedNumber
        /// </summary>
        public long WaitngDockedNumber { get => this.waitngDockedNumber; set => this.waitngDockedNumber = value; }

        private string waitngTargetKey = String.Empty;
        /// <summary>
        /// ハードウェアの状態変化待機の対象となる所属インスタンスを識別するキー
        /// </summary>
        public string WaitngTargetKey { get => this.waitngTargetKey; set => this.waitngTargetKey = value; }

        #endregion

        /// <summary>
        /// True only while a wait is pending and its key matches by ordinal comparison.
        /// </summary>
        public bool IsWaitng(string key)
        {
            if (this.IsHostStatusWaitng && LmCore.Utility.StringHelper.CompareOrdinal(this.WaitngTargetKey, key))
                return true;

            return false;
        }

        /// <summary>
        /// Clears the number and key first and drops the notifying flag last.
        /// </summary>
        public void ResetWaitngFlags()
        {
            this.WaitngDockedNumber = 0;
            this.WaitngTargetKey = String.Empty;
            this.IsHostStatusWaitng = false;
        }
    }
}
