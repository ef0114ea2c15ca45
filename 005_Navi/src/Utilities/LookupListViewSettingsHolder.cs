/*
 * Hands out one shared LookupListViewSettings per combination of target file, common flag,
 * editable flag and filtering flag. Callers asking for the same combination therefore share its
 * display-index cache. The single holder is created lazily and prefilled with six combinations.
 * Other combinations are built on first request and kept for later ones.
 */
using System.Collections.Generic;
using System.Linq;
namespace Navi.Utilities {
    internal class LookupListViewSettingsHolder {
        #region Singleton
        private static LookupListViewSettingsHolder instance;
        #endregion
        #region Contructor
        private LookupListViewSettingsHolder() {
            this.Initialize();
        }
        #endregion
        #region Singleton
        public static LookupListViewSettingsHolder GetInstance() {
            return instance ??= new LookupListViewSettingsHolder();
        }
        #endregion
        #region Public methods
        public LookupListViewSettings GetViewSettings(LookupListTargetFileOptions targetFile, bool isCommonFile, bool isEditable, bool allowFiltering) {
            // A linear search that must match all four values. The list grows only when a new
            // combination is requested.
            LookupListViewSettings viewSettings = this.viewSettingsList.FirstOrDefault(s =>
                s.TargetFile == targetFile
            && s.IsCommonFile == isCommonFile
            && s.IsEditable == isEditable
            && s.AllowFiltering == allowFiltering);

            // For example, (EditingFile, false, false, false) is not prefilled: the first call
            // creates and stores it, and later calls return that same object.
            if(viewSettings == null) {
                viewSettings = this.CreateViewSettings(targetFile, isCommonFile, isEditable, allowFiltering);
                this.viewSettingsList.Add(viewSettings);
            }
            return viewSettings;
        }
        #endregion
        #region Private Methods
        private void Initialize() {
            // Prefills FileToMark with filtering for all four common/editable pairs, and
            // EditingFile as editable without filtering for both common values.
            this.viewSettingsList = [
                //NOTE:編集対象ファイル+非編集可能
                this.CreateViewSettings(LookupListTargetFileOptions.FileToMark, false, false, true),
                //NOTE:編集対象ファイル+非編集可能
                this.CreateViewSettings(LookupListTargetFileOptions.FileToMark, true, false, true),
                //NOTE:編集対象ファイル+編集可能(各オブジェクトが編集対象になる)
                this.CreateViewSettings(LookupListTargetFileOptions.FileToMark, false, true, true),
                //NOTE:編集対象ファイル+編集可能(各オブジェクトが編集対象になる)
                this.CreateViewSettings(LookupListTargetFileOptions.FileToMark, true, true, true),
                //NOTE:編集中ファイル+編集可能(各オブジェクトが編集対象になる)
                this.CreateViewSettings(LookupListTargetFileOptions.EditingFile, false, true, false),
                //NOTE:編集中ファイル+編集可能(各オブジェクトが編集対象になる)
                this.CreateViewSettings(LookupListTargetFileOptions.EditingFile, true, true, false),
            ];
        }
        private LookupListViewSettings CreateViewSettings(LookupListTargetFileOptions targetFile, bool isCommonFile, bool isEditable, bool allowFiltering) {
            // The internal setters let this object initializer replace the defaults set by the
            // constructor with the four key values.
            var newViewSettings = new LookupListViewSettings() {
                TargetFile = targetFile,
                IsCommonFile = isCommonFile,
                IsEditable = isEditable,
                AllowFiltering = allowFiltering,
            };
            return newViewSettings;
        }
        #endregion
        #region Private Fields
        private List<LookupListViewSettings> viewSettingsList;
        #endregion
    }
}
