/*
 * Wraps power correction as an Enable flag plus a child PowerCorrectionParameterSetting, which is
 * created when missing on construction or deserialization and is attached to the shared inner
 * settings. Each change notification passes through InternalRaisePropertyChanged, which records
 * the property name once while CanResist is true, and Overrided reports whether any name has been
 * recorded. For external-data serialization, the callbacks detach the shared settings and the
 * owner link and reattach them afterwards. Deserialization starts with an empty change record and
 * turns recording on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// パワー補正の設定クラス。
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PowerCorrectionSettingConverter))]
    [LocalizedDisplayName("PowerCorrectionName")]
    public class PowerCorrectionSetting : SettingBase, IChagedProperty
    {
        // プロパティ名
        public const string pnParameterSetting = nameof(ParameterSetting);

        private DisplayedDoNot enable;
        private PowerCorrectionParameterSetting parameterSetting;
        /// <summary>
        /// Not serialized and false after construction, so changes are not recorded until CanResist
        /// is set or OnDeserialized turns recording on.
        /// </summary>
        [NonSerialized]
        private bool canResist;
        /// <summary>
        /// Not serialized; because deserialization does not run field initializers, OnDeserialized
        /// creates a new list before it enables recording.
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty=new List<string>();

        /// <summary>
        /// プロパティを表示順に並べ替えて表示するためのインデックス。
        /// </summary>
        private enum DisplayOrder : int
        {
            Enable,
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="scope">上位の設定クラス</param>
        internal PowerCorrectionSetting(MarkingDataBase scope)
            : base(scope, SettingType.PowerCorrectionSetting)
        {
            // Initialize must run first so that AttachAllSettings has a non-null parameterSetting
            // to attach.
            this.Initialize();
            this.AttachAllSettings();
        }


        /// <summary>
        /// 上書きされているか
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get
            {
                return this.changedProperty.Count != 0;
            }
        }

        /// <summary>
        /// 上書きされているかの判定用の文字列
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            get { return this.changedProperty; }
        }

        /// <summary>
        /// 上書きされた値の記録を行うかの判定用フラグ
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get { return this.canResist; }
            set { this.canResist = value; }
        }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        [LocalizedDisplayName("PowerCorrectionName")]
        [RefreshProperties(RefreshProperties.All)]
        public DisplayedDoNot Enable
        {
            get { return this.enable; }
            set 
            { 
                this.enable = value;
                this.RaisePropertyChanged("Enable");
            }
        }

        /// <summary>
        /// パワー補正パラメータ
        /// </summary>
        [DisplayName(" ")]
        [TypeConverter(typeof(NonExpandableTypeConverter))]
        public PowerCorrectionParameterSetting ParameterSetting
        {
            get { return this.parameterSetting; }
            set 
            { 
                this.parameterSetting = value;
                this.RaisePropertyChanged("ParameterSetting");
            }
        }

        /// <summary>
        /// クローンを生成する。
        /// </summary>
        /// <returns>クローンしたオブジェクト</returns>
        public override object Clone()
        {
            PowerCorrectionSetting temp = (PowerCorrectionSetting)base.Clone();       // MemberwiseCloneで属性もコピーされるため、ここでは参照元の設定をコピーしている。
            // The list is copied so that later recordings on the clone and on the source stay
            // separate instead of sharing one list.
            temp.changedProperty = new List<string>(this.changedProperty);
            // May replace the clone's child with its own copy; see RepairClonedSettings.
            this.RepairClonedSettings(temp);
            return temp;
        }
        /// <summary>
        /// 表示用変更通知メソッド。
        /// </summary>
        /// <param name="sender">処理を発生したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is recorded before the base class handles the notification.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// プロパティが変更された際の名前を登録する。
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void ResistName(string name)
        {
            if (this.canResist)
            {
                // Duplicate names are skipped, so Count equals the number of distinct properties
                // changed while recording was on.
                if (!this.changedProperty.Contains(name))
                {
                    this.changedProperty.Add(name);
                }
            }
        }

        /// <summary>
        /// デシリアライズ後に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (this.InnerSettings != null)
            {
                this.InnerSettings.Owner = this;
            }
            // Initialize creates a child only if the stream did not contain one. The new list is
            // set up before canResist is set to true, so nothing raised during these steps is
            // recorded.
            this.Initialize();
            this.AttachAllSettings();
            this.changedProperty = new List<string>();
            this.canResist = true;
        }

        /// <summary>
        /// シリアライズ中に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {

            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                // Shared settings are detached and the owner link is cleared only for
                // external-data serialization; OnSerialized reverses both steps in the opposite
                // order.
                EnvironmentSettingHelper.DetachAllSettings(this, this.InnerSettings);
                if (this.InnerSettings != null)
                {
                    this.InnerSettings.Owner = null;
                }
            }
        }

        /// <summary>
        /// シリアライズ後に呼ばれるメソッド。
        /// </summary>
        /// <param name="context">シリアライズのコンテキスト</param>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                if (this.InnerSettings != null)
                {
                    this.InnerSettings.Owner = this;
                }
                // Reattaches the shared settings that OnSerializing detached, after the owner link
                // is back in place.
                this.AttachAllSettings();
            }
        }

        /// <summary>
        /// 初期化処理をする。
        /// </summary>
        private void Initialize()
        {
            // Creates a child only when none exists, so a deserialized child is kept.
            if (this.parameterSetting == null)
            {
                this.parameterSetting = new PowerCorrectionParameterSetting(this);
            }
        }

        /// <summary>
        /// 子要素に共有の設定をセットする。
        /// </summary>
        private void AttachAllSettings()
        {
            // Passes this object, the shared InnerSettings and the child to
            // EnvironmentSettingHelper.AttachToSettings.
            EnvironmentSettingHelper.AttachToSettings(this, this.InnerSettings, this.parameterSetting);
        }

        private void RepairClonedSettings(PowerCorrectionSetting target)
        {
            // The clone gets its own copy of the child, re-parented to the clone, only when a
            // child and InnerSettings exist and InnerSettings does not contain that child;
            // otherwise the field stays as base.Clone left it.
            if (this.InnerSettings != null && this.parameterSetting != null
                && !this.InnerSettings.Contains(this.parameterSetting))
            {
                target.parameterSetting = this.parameterSetting.CreateClone();
                target.parameterSetting.SetParent(target);
            }
        }
    }
}
