/*
 * Holds the tool's user-editable options, for display in a property grid and for XML
 * serialisation. Two groups are kept in step with other settings objects, each through a
 * SetTo/SetFrom pair that ignores null. The monitor refresh type and interval go to
 * MonitorRefreshSettings. The Ethernet search, offset-on-copy and test-dialog flags go to
 * BasicAppConfig. ComparingHelper decides equality from public instance properties, while the hash
 * combines the five backing fields.
 */
using System.ComponentModel;

using System.Xml.Serialization;

using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// ツールの動作設定
    /// </summary>
    [System.Serializable]
    [TypeConverter(typeof(ToolOperationSettingConverter))]
    [XmlRoot(ElementName = "ToolOperationSettings", IsNullable = true)]
    public class ToolOperationSettings : ObservableObject, System.ICloneable
    {
        #region コンストラクタ


        /// <summary>
        /// インスタンスの初期化
        /// </summary>
        public ToolOperationSettings()
        {
        }
        #endregion
        #region プライベートメンバー

        /// <summary>
        /// Defaults: automatic refresh, the interval at its configured minimum, Ethernet search
        /// off, and offset copying and the test dialog on.
        /// </summary>
        private bool _isSearchWithEthernet = false;

        /// <summary>
        /// The refresh type is kept as an int. The RefreshType property converts it to and from
        /// MonitorRefreshType.
        /// </summary>
        private int _refreshType = System.Convert.ToInt32(MonitorRefreshType.AutoRefresh);

        private int _refreshFrequency = Constants.Default.RefreshFrequencyMin;

        private bool _isApplyOffsetWhenCopied = true;

        private bool _isTestDialogOpen = true;

        #endregion

        #region プロパティディスプレイオーダー定義
        /// <summary>
        /// 表示順位
        /// </summary>
        enum DisplayOrder
        {
            /// <summary>
            /// Member order gives PropertyOrder values 0, 1, 2 and so on, so the grid shows the
            /// refresh type first.
            /// </summary>
            RefreshType,
            RefreshFrequency,
            IsSearchWithEthernet,
            IsApplyOffsetWhenCopied,
            IsTestDialogOpen,
            IsConfirmThresholdMessage
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 更新タイプを取得または設定します。
        /// </summary>
        [XmlElement("RefreshType", Order = 0)]
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("RES_MonitorRefreshCat")]
        [PropertyOrder((int)DisplayOrder.RefreshType)]
        [LocalizedDisplayName("RES_RefreshTypeName")]
        [LocalizedDescription("")]
        public MonitorRefreshType RefreshType
        {
            get
            {
                return EnumHelper.ConvertToEnum(_refreshType, MonitorRefreshType.AutoRefresh);
            }
            set
            {
                // The enum is stored by its numeric value through Convert.ToInt32.
                SetPropertyValue(System.Convert.ToInt32(value), ref _refreshType);
            }
        }

        /// <summary>
        /// 間隔を取得/設定
        /// </summary>
        [XmlElement("RefreshFrequency", Order = 1)]
        [TypeConverter(typeof(RefreshFrequencyConverter))]
        [FixedPoint(3, 1)]
        [LocalizedCategoryName("RES_MonitorRefreshCat")]
        [ShiftableRange("RefreshFrequencyMin", "RefreshFrequencyMax")]
        [PropertyOrder((int)DisplayOrder.RefreshFrequency)]
        [LocalizedDisplayName("RES_RefreshFrequencyName")]
        [LocalizedDescription("")]
        public int RefreshFrequency
        {
            get { return _refreshFrequency; }
            set { SetPropertyValue(value, ref _refreshFrequency); }
        }

        /// <summary>
        /// イーサネット有りで常に探索をかけます。
        /// </summary>
        [XmlElement("IsSearchWithEthernet", Order = 2)]
        [LocalizedCategoryName("RES_OnlineConnectionCat")]
        [PropertyOrder((int)DisplayOrder.IsSearchWithEthernet)]
        [LocalizedDisplayName("IsSearchWithEthernetName")]
        [LocalizedDescription("")]
        public bool IsSearchWithEthernet
        {
            get { return _isSearchWithEthernet; }
            set { SetPropertyValue(value, ref _isSearchWithEthernet); }
        }

        /// <summary>
        /// リンクコピーを行った時、リンク先のオフセット値を引き継ぎます。
        /// </summary>
        [XmlElement("IsApplyOffsetWhenCopied", Order = 3)]
        [LocalizedCategoryName("RES_MarkingImageViewCat")]
        [PropertyOrder((int)DisplayOrder.IsApplyOffsetWhenCopied)]
        [LocalizedDisplayName("IsApplyOffsetWhenCopiedName")]
        [LocalizedDescription("")]
        public bool IsApplyOffsetWhenCopied
        {
            get { return _isApplyOffsetWhenCopied; }
            set { SetPropertyValue(value, ref _isApplyOffsetWhenCopied); }
        }
        /// <summary>
        /// テストマーキング等のダイアログの表示調整を実施します。
        /// </summary>
        [XmlElement("IsTestDialogOpen", Order = 4)]
        [LocalizedCategoryName("RES_DisplayingDialogCat")]
        [PropertyOrder((int)DisplayOrder.IsTestDialogOpen)]
        [LocalizedDisplayName("IsTestDialogOpen")]
        [LocalizedDescription("")]
        public bool IsTestDialogOpen
        {
            get { return _isTestDialogOpen; }
            set { SetPropertyValue(value, ref _isTestDialogOpen); }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// モニタの更新設定へ値を設定します
        /// </summary>
        /// <param name="settings">モニタの更新設定</param>
        public void SetTo(MonitorRefreshSettings settings)
        {
            // A null target is ignored. Only the two refresh values are copied; the three flags go
            // through the BasicAppConfig overload.
            if (null != settings)
            {
                settings.RefreshType = this.RefreshType;
                settings.RefreshFrequency = this.RefreshFrequency;
            }
        }

        /// <summary>
        /// モニタの更新設定から値を取得します。
        /// </summary>
        /// <param name="settings">モニタの更新設定</param>
        public void SetFrom(MonitorRefreshSettings settings)
        {
            if (null != settings)
            {
                // Assigning through the property setters converts the enum back to its int form.
                this.RefreshType = settings.RefreshType;
                this.RefreshFrequency = settings.RefreshFrequency;
            }
        }
        /// <summary>
        /// <paramref name="config"/> にこのインスタンスの値を設定します。
        /// </summary>
        /// <param name="config">アプリケーション基本設定</param>
        public void SetTo(BasicAppConfig config)
        {
            if (null != config)
            {
                config.IsSearchWithEthernet = IsSearchWithEthernet;
                config.IsApplyOffsetWhenCopied = IsApplyOffsetWhenCopied;
                config.IsTestDialogOpen = IsTestDialogOpen;
            }
        }

        /// <summary>
        /// <paramref name="config"/> からこのインスタンスの値を設定します。
        /// </summary>
        /// <param name="config">アプリケーション基本設定</param>
        public void SetFrom(BasicAppConfig config)
        {
            if (null != config)
            {
                IsSearchWithEthernet = config.IsSearchWithEthernet;
                IsApplyOffsetWhenCopied = config.IsApplyOffsetWhenCopied;
                IsTestDialogOpen = config.IsTestDialogOpen;
            }
        }


        /// <summary>
        /// Cloneメソッドによる複製を行います。
        /// </summary>
        /// <returns>複製結果</returns>
        public object Clone()
        {
            // Every backing field declared here is a value type, so the copy shares no state
            // defined in this class.
            return (ToolOperationSettings)this.MemberwiseClone();
        }

        public static bool operator ==(ToolOperationSettings t1, ToolOperationSettings t2)
        {
            // ReferenceEquals handles both-null and same-instance first. The null check after it
            // therefore sees at most one null side, and two non-null instances are passed to
            // Equals.
            if (ReferenceEquals(t1, t2))
            {
                return true;
            }
            else if (null == t1 || null == t2)
            {
                return false;
            }
            else
            {
                return t1.Equals(t2);
            }
        }

        public static bool operator !=(ToolOperationSettings t1, ToolOperationSettings t2)
        {
            return !(t1 == t2);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ToolOperationSettings;
            // A null obj, or one that is not a ToolOperationSettings, gives false; otherwise
            // ComparingHelper decides from the public instance properties.
            return (null != other) && ComparingHelper.PublicInstancePropertiesEqual(this, other);
        }

        public override int GetHashCode()
        {
            // XOR of the same fields that back the compared properties keeps equal instances
            // hashing alike. The fields are mutable, so editing an instance changes its hash.
            return _refreshType.GetHashCode()
                ^ _refreshFrequency.GetHashCode()
                ^ _isSearchWithEthernet.GetHashCode()
                ^ _isApplyOffsetWhenCopied.GetHashCode()
                ^ _isTestDialogOpen.GetHashCode();
        }

        #endregion
    }
}
