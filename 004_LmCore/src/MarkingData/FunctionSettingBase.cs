/*
 * Holds function settings that carry a numeric ID and builds their display strings from it.
 * Setting ID raises a change notification with the old and new values. SystemName joins
 * SysNamePrefix, a leading zero for IDs below 10, and the ID, and ToString returns it. Name joins
 * the display name of the setting's Type with the ID. The static helpers pick a prefix or suffix
 * label by which of two inclusive ID ranges holds an ID, and TryConvertToId parses trailing digits
 * back out of such a label.
 */
using LmCore.Utility;
using LmData.Properties;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 設定の具底クラスです。
    /// </summary>
    [Serializable()]
    public class FunctionSettingBase : SettingBase, IAutoNumberingSupported
    {
        #region "Constructor"
        protected FunctionSettingBase(MarkingDataBase scope, SettingType type)
            : base(scope, type)
        {
            // With ID at 0, SystemName reads as the prefix followed by "00" until another ID is
            // assigned.
            ID = 0;
        }

        #endregion
        #region "Public properties"
        /// <summary>
        /// IDを取得または設定します。
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategoryName("RES_EmptyCategoryName")]
        [PropertyOrder((int)DisplayOrder.ID)]
        public virtual int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                // The previous value is captured before assignment so the notification carries
                // both old and new values.
                var oldValue = ID;
                this.id = value;
                base.RaisePropertyChanged("ID", oldValue, ID);
            }
        }

        /// <summary>
        /// システム名を取得します。
        /// </summary>
        [Browsable(false)]

        public string SystemName
        {
            get
            {
                // Example: prefix "F" with ID 7 gives "F07" and with ID 12 gives "F12". The string
                // is rebuilt on every read, and systemName only keeps the last result.
                this.systemName = SysNamePrefix + (ID < 10 ? "0" : string.Empty) + ID.ToString();
                return this.systemName;
            }
        }

        /// <summary>
        /// プロパティの表示順序を定義します。
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>ID</summary>
            ID = -2,
            /// <summary>設定名</summary>
            Name,
        }

        /// <summary>
        /// 機能設定の名称を取得または設定します。
        /// </summary>
        [LocalizedCategoryName("FuncCat")]
        [PropertyOrder((int)DisplayOrder.Name)]
        [LocalizedDisplayName("FuncSettingName")]
        public override string Name
        {
            get
            {
                // The name is computed on each read from Type and the backing id, e.g. ID 3 gives
                // the type's display name, a space, then "3"; no setter is declared here.
                return GetDisplayNameFromPrefixAndId(LmCore.Utility.EnumHelper.GetDisplayName(this.Type), this.id);
            }
        }

        /// <summary>
        /// Nameの編集可能かを取得します。
        /// </summary>
        [Browsable(false)]
        public override bool CanChangeName
        {
            get { return true; }
        }
        [Browsable(false)]

        public string SysNamePrefix { get; protected set; }

        public override string ToString() => SystemName;
        #endregion

        protected static string GetDisplayName(int srcId, int indIdMin, int indIdMax, string indPrefix, int cmnIdMin, int cmnIdMax, string cmdPrefix)
        {
            // Returns an empty string when srcId lies in neither range. The individual range is
            // tested first, so an ID in both ranges gets indPrefix.
            var result = String.Empty;
            // 個別機能
            if (indIdMin <= srcId && srcId <= indIdMax)
            {
                result = FunctionSettingBase.GetDisplayNameFromPrefixAndId(indPrefix, srcId);
            }
            // 共通機能
            else if (cmnIdMin <= srcId && srcId <= cmnIdMax)
            {
                result = FunctionSettingBase.GetDisplayNameFromPrefixAndId(cmdPrefix, srcId);
            }
            return result;
        }

        protected static string GetDisplayId(int srcId, int indIdMin, int indIdMax, int cmnIdMin, int cmnIdMax)
        {
            var result = String.Empty;
            // 個別機能
            if (indIdMin <= srcId && srcId <= indIdMax)
            {
                // An empty suffix still leaves the separator, so ID 5 yields "5 " with a trailing
                // space.
                result = FunctionSettingBase.GetDisplayNameFromSuffixAndId(String.Empty, srcId);
            }
            // 共通機能
            else if (cmnIdMin <= srcId && srcId <= cmnIdMax)
            {
                result = FunctionSettingBase.GetDisplayNameFromSuffixAndId(Resources.RES_SuffixCommon, srcId);
            }
            return result;
        }

        protected static bool TryConvertToId(string displayName, string indPrefix, string cmdPrefix, out int dstId)
        {
            dstId = 0;
            // Only labels containing one of the two prefixes are parsed; an empty prefix matches
            // any label.
            if (displayName.Contains(indPrefix) || displayName.Contains(cmdPrefix))
            {
                // The match takes the digits that end the string: "Func 12" gives "12", while "12
                // common" has no trailing digits and fails.
                var match = Regex.Match(displayName, @"(?<other>[^\d]*)(?<number>\d+$)");
                var numStr = match.Groups["number"].Value;
                // numStr is empty when nothing matched. TryParse also fails on a value too large
                // for Int32, and in either case the method returns false.
                if (match.Success && Int32.TryParse(numStr, out dstId))
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetDisplayNameFromPrefixAndId(string name, int srcId)
        {
            // The "0" format writes the integer without padding, so ("Func", 3) gives "Func 3".
            return String.Format("{0} {1}", name, srcId.ToString("0"));
        }

        public static string GetDisplayNameFromSuffixAndId(string name, int srcId)
        {
            // The order is reversed from the prefix form, so (suffix, 3) gives "3 " followed by
            // the suffix.
            return String.Format("{0} {1}", srcId.ToString("0"), name);
        }

        /// <summary>
        /// Backing store for ID; it is read directly by Name and through the property by
        /// SystemName.
        /// </summary>
        private int id;
        private string systemName;
    }
}
