/*
 * Describes one lookup-list view configuration and works out which row indexes it shows, caching
 * the result. Without filtering, the full first-to-last row range for the common or non-common
 * file is parsed once and kept. With filtering, a range text is fetched from the current
 * DataAccessManager on every call and parsed again only when it differs from the text cached last
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
namespace Navi.Utilities {
    internal class LookupListViewSettings {
        private int[] cachedDisplayIndexes = null;
        //NOTE:初期値は空の文字列。
        private string cachedRangeText = string.Empty;
        #region Constructor
        internal LookupListViewSettings() {
            this.TargetFile = LookupListTargetFileOptions.None;
            this.IsCommonFile = false;
            this.IsEditable = false;
            this.AllowFiltering = false;
        }
        #endregion
        #region Public Properties
        public LookupListTargetFileOptions TargetFile { get; internal set; }
        public bool IsCommonFile { get; internal set; }
        public bool IsEditable { get; internal set; }
        public bool AllowFiltering { get; internal set; }
        #endregion
        #region Public Methods
        public bool HasDisplayIndexes() {
            // Counts through GetDisplayIndexes, so it fills or refreshes the same cache.
            return 0 < (this.GetDisplayIndexes()).Count();
        }
        public IEnumerable<int> GetDisplayIndexes() {
            if(!this.AllowFiltering) {
                //NOTE:フィルタリング無効なら全部使える。

                if(this.cachedDisplayIndexes == null) {
                    this.cachedDisplayIndexes = this.GetFullDisplayIndexes().ToArray();
                }
            }
            else {
                string rangeText = this.GetRangeText();

                // The first call always parses because the array is null. After that, the same
                // range text on two calls returns the same array without parsing again.
                if(this.cachedDisplayIndexes == null ||
                    string.Compare(this.cachedRangeText, rangeText) != 0) {
                    this.cachedDisplayIndexes = this.GetFilteredDisplayIndexes(rangeText).ToArray();
                    this.cachedRangeText = rangeText;
                }
            }
            return this.cachedDisplayIndexes;
        }
        #endregion
        #region Private Methods
        private string GetRangeText() {
            // Falls back to an empty string when there is no current DataAccessManager or it
            // returns null.
            return DataAccessManager.Current?.GetLookupListIndexRangeText(this.IsCommonFile, this.IsEditable) ?? string.Empty;
        }
        private IEnumerable<int> GetFilteredDisplayIndexes(string rangeText) {
            // The row bounds depend only on IsCommonFile and are passed to the parser together
            // with the range text.
            int firstIndex = LookupListSetting.GetFirstRowIndex(this.IsCommonFile);
            int lastIndex = LookupListSetting.GetLastRowIndex(this.IsCommonFile);
            return EditableRangeParser.Parse(rangeText, firstIndex, lastIndex);
        }
        private IEnumerable<int> GetFullDisplayIndexes() {
            int firstIndex = LookupListSetting.GetFirstRowIndex(this.IsCommonFile);
            int lastIndex = LookupListSetting.GetLastRowIndex(this.IsCommonFile);
            return EditableRangeParser.Parse(firstIndex, lastIndex);
        }
        #endregion
    }
}
