/*
 * Result of a full restore holding the error contents, the read data and the target session;
 * ExecuteDataLoaded loads the root file, environment setting and reference resources into the
 * marking data only while the session id still matches.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Packaging;
using LmCore.Utility;
using LmCore.Session;

namespace LmCore.Backup
{
    using ErrorConTable = IEnumerable<EnvironmentSettingFailedMessage>;

    /// <summary>
    ///     フル復元処理の結果を表すクラスです。
    /// </summary>
    public class FullRestoreResult
    {
        /// <summary>
        /// Being the default of a class, Invalid is null, so callers comparing against it are
        /// testing for null.
        /// </summary>
        internal const FullRestoreResult Invalid = default(FullRestoreResult);

        internal FullRestoreResult(
            FullRestoreParameter parameter,
            IEnumerable<EnvironmentSettingFailedMessage> errorContents)
        {
            this.ErrorContents = errorContents;
            this.RestoreData = parameter?.RestoreData;
            this.TargetSessionId = parameter?.TargetSessionId ?? String.Empty;
        }

        public ErrorConTable ErrorContents { get; private set; }

        internal ArchivedFileReadData RestoreData { get; private set; }

        internal String TargetSessionId { get; private set; }

        public Boolean ExecuteDataLoaded(MarkingDataManager dataManager)
        {
            var sessionId = TargetSessionId;
            // True only when the stored session id is non-empty and equal, by ordinal comparison,
            // to the data manager's current session id; it is evaluated both before and after the
            // load.
            Boolean checkSessionId() =>
                (String.IsNullOrEmpty(sessionId) == false)
                    && (StringHelper.CompareOrdinal(dataManager.CurrentSessionId, sessionId));

            if (checkSessionId() == false) { return false; }

            RootFile rootFile = this.RestoreData?.GetRootFile();
            EnvironmentSetting envSetting = this.RestoreData?.GetEnvironmentSetting();
            CachedResourceInfo cachedResourceList = this.RestoreData?.GetReferenceResourceList();

            // A new CachedResourceInfo receives the copy, so the load gets an empty list rather
            // than null when the read data has no reference list.
            var resourceList = new CachedResourceInfo();
            if (cachedResourceList != null)
            {
                cachedResourceList.CopyTo(resourceList);
            }
            // The load goes through CommonFeatures.MarkingDataManager; the dataManager argument is
            // used only for the session checks.
            CommonFeatures.MarkingDataManager.RestoreDataLoad(rootFile, envSetting, resourceList, sessionId);

            // True only if the session still matches after the load; a false here does not undo
            // the load that already ran.
            return checkSessionId();
        }

        public void WriteLog()
        {
            // Does nothing when there is no read data or no filter result.
            this.RestoreData?.GetFilterResults()?.WriteLog(LmData.Properties.Constants.Default.ConversionLogHeaderRestore);
        }

        /// <summary>
        /// After this call TargetSessionId is empty, so ExecuteDataLoaded returns false without
        /// loading anything.
        /// </summary>
        public void Cleanup()
        {
            this.ErrorContents = null;
            this.RestoreData = null;
            this.TargetSessionId = String.Empty;
        }
    }
}
