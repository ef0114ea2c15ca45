/*
 * Builds the pair of lookup-list setting view models, one individual and one common, for a marking
 * file and publishes whether each can be shown. Initialize asks the view-settings holder whether
 * each list has any display indexes and, for the common list, checks how the host is connected. It
 * builds the individual list from the file's own setting and the common list from its parent root
 * file's setting, then sets both list properties and both Allow flags together. The editability
 * flag is kept here and pushed into whichever lists exist, both when the flag is set and when a
 * list is created.
 */
using Navi.Utilities;
using Livet;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace Navi.ViewModels
{
    public class LookupListEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Fixed at construction; passed to every LookupListSettingInfo made here, and used in
        /// Initialize to choose which view settings are requested.
        /// </summary>
        private readonly bool isMonitoring;
        private readonly bool isOperator;

        /// <summary>
        /// Backing value for IsEditable; CreateLookupList reads it when it builds a new list.
        /// </summary>
        private bool isEditable;
        private bool allowDispIndSettings;
        private bool allowDispCmnSettings;

        public LookupListEditorViewModel()
        {
        }

        public LookupListEditorViewModel(bool isMonitoring, bool isOperator)   // 本番です、こっちを使ってください
        {
            this.isMonitoring = isMonitoring;
            this.isOperator = isOperator;
        }

        /// <summary>
        /// Setting this also updates any lists already built, so it may be set before or after
        /// Initialize; lists created later take the current value in CreateLookupList.
        /// </summary>
        internal bool IsEditable
        {
            private get
            {
                return isEditable;
            }
            set
            {
                isEditable = value;

                if (IndLookupList != null)
                {
                    IndLookupList.IsEditable = value;
                }
                if (CmnLookupList != null)
                {
                    CmnLookupList.IsEditable = value;
                }
            }
        }

        public bool AllowDispIndSettings
        {
            get
            {
                return allowDispIndSettings;
            }
            private set
            {
                SetPropertyValue(value, ref allowDispIndSettings);
            }
        }

        public bool AllowDispCmnSettings
        {
            get
            {
                return allowDispCmnSettings;
            }
            private set
            {
                SetPropertyValue(value, ref allowDispCmnSettings);
            }
        }

        public LookupListSettingInfo IndLookupList
        {
            get
            {
                return GetChildren<LookupListSettingInfo>();
            }
            private set
            {
                SetChildren(value);
            }
        }

        public LookupListSettingInfo CmnLookupList
        {
            get
            {
                return GetChildren<LookupListSettingInfo>();
            }
            private set
            {
                SetChildren(value);
            }
        }

        /// <summary>
        /// The lists are only built when the FLK_FEATURE_V1300_1 function is supported; otherwise both stay
        /// null and both Allow flags end up false.
        /// </summary>
        internal void Initialize(IDestinationHost host, MarkingFile targetFile)
        {
            LookupListSettingInfo indLookupList = null;
            LookupListSettingInfo cmnLookupList = null;

            if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_FEATURE_V1300_1))
            {
                var holder = LookupListViewSettingsHolder.GetInstance();
                // An operator works on the file to mark and others work on the editing file; in
                // monitoring mode the edit-immediately flag is false.
                var fileOptions = isOperator ? LookupListTargetFileOptions.FileToMark : LookupListTargetFileOptions.EditingFile;
                var isForEditImm = !isMonitoring;

                // The second argument is false here for the individual list and true at the next
                // request for the common list; a list whose settings have no display indexes is
                // not built.
                var settings = holder.GetViewSettings(fileOptions, false, isForEditImm, isOperator);
                if (settings.HasDisplayIndexes())
                {
                    indLookupList = CreateLookupList(targetFile, false);
                }

                settings = holder.GetViewSettings(fileOptions, true, isForEditImm, isOperator);
                var allowLoad = settings.HasDisplayIndexes();
                if (allowLoad)
                {
                    // Only an offline connection suppresses the common list. allowLoad is already
                    // true here, Online and Backup keep it true, and Disconnected or any other
                    // value leaves it unchanged. A disconnected host therefore still gets the
                    // common list.
                    switch (ObservableHostStatus.BuildConnectionType(host))
                    {
                        case HostConnectionType.Disconnected:
                        default:
                            break;
                        case HostConnectionType.Online:
                        case HostConnectionType.Backup:
                            allowLoad = true;
                            break;
                        case HostConnectionType.Offline:
                            allowLoad = false;
                            break;
                    }
                }

                if (allowLoad)
                {
                    cmnLookupList = CreateLookupList(targetFile, true);
                }
            }

            // Both lists and both flags are assigned on every call, so a later call with the
            // feature unsupported or a null file clears lists built earlier.
            IndLookupList = indLookupList;
            CmnLookupList = cmnLookupList;
            AllowDispIndSettings = indLookupList != null;
            AllowDispCmnSettings = cmnLookupList != null;
        }

        /// <summary>
        /// Returns null when the file is null, when the common list is wanted but the file has no
        /// RootFile parent, or when the chosen setting is null; Initialize treats null as not
        /// shown.
        /// </summary>
        private LookupListSettingInfo CreateLookupList(MarkingFile targetFile, bool isCommon)
        {
            LookupListSetting modelLookupListSetting = null;

            if (targetFile != null)
            {
                if (isCommon)
                {
                    // The common list comes from the root file above the target, not from the
                    // target itself.
                    var root = targetFile.GetParent<RootFile>();
                    if (root != null)
                    {
                        modelLookupListSetting = root.LookupListSetting;
                    }
                }
                else
                {
                    modelLookupListSetting = targetFile.LookupListSetting;
                }
            }

            if (modelLookupListSetting == null)
            {
                return null;
            }

            var model = new LookupListSettingInfo(isMonitoring, isOperator);
            try
            {
                // Editability is copied before Initialize so the new list starts with the current
                // value.
                model.IsEditable = IsEditable;
                model.Initialize(modelLookupListSetting, isCommon);
                return model;
            }
            catch
            {
                model.Dispose();
                throw;
            }
        }
    }
}
