/*
 * Holds three on/off application settings as an observable, XML-serializable object. Each property
 * setter goes through SetPropertyValue on the ObservableObject base. The private DisplayOrder
 * values fix both the XML element order and the property-grid order. Equality is by value: the ==
 * and != operators, Equals and GetHashCode all compare the three settings rather than references,
 * so two separately loaded configs with the same flags compare equal.
 */
using System;
using System.Xml.Serialization;
using LmCore.Utility;

namespace LmCore.Utility
{
    /// <summary>
    /// 設定ファイルの情報を管理する基底クラスです。全プロジェクト共通で使用する
    /// </summary>
    [Serializable]
    [XmlRoot("BasicAppConfig")]
    public class BasicAppConfig : ObservableObject, ICloneable
    {
        /// <summary>
        /// 項目の表示順を表します。
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// The members take the values 0, 1 and 2 in declaration order. Those numbers feed both
            /// XmlElement Order and PropertyOrder, so reordering the members reorders the
            /// serialized elements and the displayed rows together.
            /// </summary>
            IsSearchWithEthernet,
            IsApplyOffsetWhenCopied,
            IsTestDialogOpen
        }

        /// <summary>
        /// These initializers are the defaults a new instance starts from: Ethernet search off,
        /// copy offset on and test dialog on.
        /// </summary>
        private bool _isSearchWithEthernet = false;
        private bool _isApplyOffsetWhenCopied = true;
        private bool _isTestDialogOpen = true;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BasicAppConfig()
        {
        }

        /// <summary>
        /// Ethernet通信でコントローラー検索を実行するかどうかを取得・設定します。
        /// </summary>
        /// <value>Ethernet通信でコントローラー検索を実行する場合はtrue、実行しない場合はfalse。</value>
        [XmlElement("IsSearchWithEthernet", Order = (int)DisplayOrder.IsSearchWithEthernet)]
        [System.ComponentModel.TypeConverter(typeof(BoolToOnOffConverter))]
        [PropertyOrder((int)DisplayOrder.IsSearchWithEthernet)]
        [LocalizedDisplayName("IsSearchWithEthernetName")]
        [LocalizedDescription("")]
        public bool IsSearchWithEthernet
        {
            get { return _isSearchWithEthernet; }
            set { this.SetPropertyValue(value, ref _isSearchWithEthernet); }
        }

        /// <summary>
        /// ファイルのコピーアンドペースト時にオフセットを加えるかどうかを表します。（trueでオフセット。デフォルトはtrue。）
        /// </summary>
        [XmlElement("IsApplyOffsetWhenCopied", Order = (int)DisplayOrder.IsApplyOffsetWhenCopied)]
        [System.ComponentModel.TypeConverter(typeof(BoolToOnOffConverter))]
        [PropertyOrder((int)DisplayOrder.IsApplyOffsetWhenCopied)]
        [LocalizedDisplayName("IsApplyOffsetWhenCopiedName")]
        [LocalizedDescription("")]
        public bool IsApplyOffsetWhenCopied
        {
            get { return _isApplyOffsetWhenCopied; }
            set { this.SetPropertyValue(value, ref _isApplyOffsetWhenCopied); }
        }

        /// <summary>
        /// 次回起動時に警告ダイアログを表示するかどうか
        /// </summary>
        /// <value>次回起動時に警告ダイアログを表示する場合はtrue、表示しない場合はfalse。</value>
        [XmlElement("IsTestDialogOpen", Order = (int)DisplayOrder.IsTestDialogOpen)]
        [System.ComponentModel.TypeConverter(typeof(BoolToOnOffConverter))]
        [PropertyOrder((int)DisplayOrder.IsTestDialogOpen)]
        [LocalizedDisplayName("IsTestDialogOpen")]
        [LocalizedDescription("")]
        public bool IsTestDialogOpen
        {
            get { return _isTestDialogOpen; }
            set { this.SetPropertyValue(value, ref _isTestDialogOpen); }
        }

        public object Clone()
        {
            // MemberwiseClone copies the runtime type, so cloning a derived config yields that
            // derived type with every field copied shallowly; the three bool fields here are plain
            // value copies.
            return this.MemberwiseClone() as BasicAppConfig;
        }


        #region euqals運用時

        /// <summary>
        /// オブジェクトの同一性を判定します。
        /// </summary>
        /// <param name="t1">同一性を調べる対象のオブジェクト1。</param>
        /// <param name="t2">同一性を調べる対象のオブジェクト2。</param>
        /// <returns>同一性を判定した結果がtrueの場合はtrue、falseの場合はfalse。</returns>
        public static bool operator ==(BasicAppConfig t1, BasicAppConfig t2)
        {
            // Both null or the same reference gives true at once. If exactly one side is null the
            // result is false without calling Equals; otherwise Equals decides by comparing
            // property values.
            return Object.ReferenceEquals(t1, t2) || ((Object.ReferenceEquals(t1, null) == false) && (Object.ReferenceEquals(t2, null) == false) && t1.Equals(t2));
        }

        /// <summary>
        /// オブジェクトの非同一性を判定します。
        /// </summary>
        /// <param name="t1">非同一性を調べる対象のオブジェクト1。</param>
        /// <param name="t2">非同一性を調べる対象のオブジェクト2。</param>
        /// <returns>非同一性を判定した結果がtrueの場合はtrue、falseの場合はfalse。</returns>
        public static bool operator !=(BasicAppConfig t1, BasicAppConfig t2)
        {
            return !(t1 == t2);
        }

        /// <summary>
        /// 現在のObjectが、指定されたObjectと等しいかどうか判定します。
        /// </summary>
        public override bool Equals(object other)
        {
            BasicAppConfig otherObj = (other as BasicAppConfig);
            // This != goes through the overloaded operator, which checks null by reference before
            // calling Equals, so the test does not recurse back into this method.
            if (otherObj != null)
            {
                return ComparingHelper.PublicInstancePropertiesEqual(this, otherObj);
            }
            return false;
        }

        /// <summary>
        ///	既定のハッシュメソッドを使用して、現在のObjectに対するハッシュコードを作成します。
        /// </summary>
        public override int GetHashCode()
        {
            // bool.GetHashCode is 1 for true and 0 for false, so the XOR is the parity of how many
            // flags are on. For example true, true, false hashes to 0, the same as all false,
            // while equal configs still get equal hashes.
            return _isSearchWithEthernet.GetHashCode()
                ^ _isApplyOffsetWhenCopied.GetHashCode()
                ^ _isTestDialogOpen.GetHashCode();
        }
        #endregion // euqals運用時
    }
}
