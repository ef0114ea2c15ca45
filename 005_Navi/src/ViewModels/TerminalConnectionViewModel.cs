/*
 * Holds one row of the terminal connection editor: a terminal number text, a key with its display
 * name, a read-only flag, and an editable IO or Network choice. The component-model attributes set
 * localized labels, hide Key and IsReadOnly from browsing, and route ConnectionType through
 * TerminalConnectionTypeConverter. The static CurrentNetworkType is shared by every row, the
 * editor and the converter.
 */
using System.ComponentModel;

using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;


namespace Navi.ViewModels
{
    /// <summary>
    /// 端子接続の入力端子情報に対するViewModelを提供します。
    /// </summary>
    public class TerminalConnectionViewModel : ViewModelBase
    {
        #region constructor

        /// <summary>
        /// <see cref="TerminalConnectionViewModel"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TerminalConnectionViewModel(object id, TerminalConnectionTypeKey key)
        {
            // id is taken as object so numbers such as 4 and range text such as "10-11" both
            // become the ID string.
            ID = id.ToString();
            Key = key;
            Name = key.GetDisplayName();
            IsReadOnly = ConvertToIsReadOnly(key);
        }

        #endregion

        #region static fields

        // コンバータから扱うためstaticにしています。
        internal static ConnectionSettingPurpose CurrentNetworkType;

        #endregion

        #region fields

        private string _id = string.Empty;

        private string _name = string.Empty;

        /// <summary>
        /// Starts at the enum's default value until the editor's InterpretFlags or a user edit sets
        /// it.
        /// </summary>
        private TerminalConnectionType _connectionType;

        private TerminalConnectionTypeKey _key;

        private bool _isReadOnly;

        #endregion

        #region properties

        /// <summary>
        /// 端子-外部Ｉ／Ｏコネクタ番号識別名を取得します。
        /// </summary>
        [LocalizedDisplayName("TerminalNo")]
        public string ID
        {
            get { return _id; }
            private set { SetPropertyValue(value, ref _id, "ID"); }
        }

        /// <summary>
        /// 端子の機能をあらわす名称を取得します。
        /// </summary>
        [LocalizedDisplayName("TerminalName")]
        public string Name
        {
            get { return _name; }
            private set { SetPropertyValue(value, ref _name, "Name"); }
        }

        /// <summary>
        /// データ伝送ケーブルの区分を取得します。
        /// </summary>
        [TypeConverter(typeof(TerminalConnectionTypeConverter))]
        [LocalizedDisplayName("RES_ConnectionSettingName")]
        public TerminalConnectionType ConnectionType
        {
            get { return _connectionType; }
            set
            {
                SetPropertyValue(value, ref _connectionType, "ConnectionType");
            }
        }

        /// <summary>
        /// 端子の機能をあらわすキーを取得します。
        /// </summary>
        [Browsable(false)]
        public TerminalConnectionTypeKey Key
        {
            get { return _key; }
            private set { SetPropertyValue(value, ref _key, "Key"); }
        }

        /// <summary>
        /// 読み取り専用状態を表します。
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            private set { SetPropertyValue(value, ref _isReadOnly, "IsReadOnly"); }
        }
        #endregion

        #region methods

        /// <summary>
        /// A key whose TargetFunctionLimitsAttribute reports a limit under
        /// FunctionLimitChecker.Current is read-only, and otherwise only the Reserved key is. A key
        /// without the attribute counts as not limited.
        /// </summary>
        private bool ConvertToIsReadOnly(TerminalConnectionTypeKey key)
        {
            var isLimited = key.GetAttributeFrom<TargetFunctionLimitsAttribute>()?.IsLimited(FunctionLimitChecker.Current) ?? false;
            if (isLimited)
            {
                return isLimited;
            }

            return key == TerminalConnectionTypeKey.Reserved;
        }

        #endregion

    }
}
