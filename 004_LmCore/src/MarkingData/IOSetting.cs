/*
 * Holds one scope's settings for one-shot time, the trigger warning, the laser-stop-2 action, the
 * work-detection sensor input and a nested counter-finish output setting. Several bool fields are
 * shown to the property grid through enum views. Every setter raises a change notification, and
 * the InternalRaisePropertyChanged override records each changed property name once, but only
 * while CanResist is true. CanResist starts false on construction and is set true after
 * deserialization. The nested CounterFinishOutputSetting is created if absent and attached to
 * InnerSettings on construction and after deserialization, detached while serializing external
 * data, and read back from InnerSettings after Clone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// IOSetting
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(IOSettingConverter))]
    [LocalizedDisplayName("IOSettingName")]
    public class IOSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// 表示順
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// Members take values 0 to 4 and feed the PropertyOrder attributes; the OneShotTime
            /// property passes the literal 0, which equals this member.
            /// </summary>
            OneShotTime,
            IsDetectedTriggerWarning,
            SensorIn_Sel,
            LaserStop2Action,
            CounterFinishOutput
        }

        /// <summary>
        /// OneShotTime
        /// </summary>
        private int oneShotTime = 4000000;

        /// <summary>
        /// IsDetectedTriggerWarning
        /// </summary>
        private bool isDetectedTriggerWarning = true;
        /// <summary>
        /// IsDualLaserStop1Action
        /// </summary>
        [OptionalField]
        private bool isDualLaserStop1;

        /// <summary>
        /// CounterFinishOutput
        /// </summary>
        [OptionalField]
        CounterFinishOutputSetting counterFinishOutput;

        [OptionalField]
        bool sensorIn_sel;

        private int oneShotTimeForCompair;

        private bool isDetectedTriggerWarningForCompair;

        [OptionalField]
        private bool sensorIn_selForCompair;

        [OptionalField]
        private bool isDualLaserStop1Compair;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scope">ラベルデータ</param>
        public IOSetting( MarkingDataBase scope )
            : base( scope , SettingType.IOSetting )
        {
            // Initialize must run first, because AttachAllSettings passes counterFinishOutput to
            // the helper and that field is null until Initialize creates it.
            Initialize();
            AttachAllSettings();
        }

        /// <summary>
        /// オーバーライドされているか
        /// </summary>
        [Browsable( false )]
        public bool Overrided
        {
            get
            {
                // True as soon as one property name has been recorded by ResistName; a freshly
                // constructed object reports false because canResist starts false.
                return this.changedProperty.Count != 0;
            }
        }

        /// <summary>
        /// オーバーライドされているか
        /// </summary>
        [Browsable( false )]
        public List<string> ChangedProperty
        {
            get
            {
                // Returns the live list rather than a copy, so a caller that clears or edits it
                // changes Overrided directly.
                return this.changedProperty;
            }
        }

        /// <summary>
        /// レジストセーブが必要か否か
        /// </summary>
        [NonSerialized]
        private bool canResist = false;
        /// <summary>
        /// レジストセーブが必要か否か
        /// </summary>
        [Browsable( false )]
        public bool CanResist
        {
            get
            {
                return this.canResist;
            }
            set
            {
                // While false, ResistName records nothing; OnDeserialized sets it true, so only
                // changes made after loading are tracked unless a caller sets it.
                this.canResist = value;
            }
        }

        [PropertyOrder( 0 )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "OneShotName" )]
        [LocalizedDescription( "" )]
        [FixedPoint( 5 )]
        [TypeConverter( typeof( FixedPointConverter ) )]
        [ShiftableRange( typeof( int ) , "OneShotMin" , "OneShotMax" ,
            ErrorMessageResourceType = typeof( Resources ) , ErrorMessageResourceName = "E2018" )]
        public int OneShotTime
        {
            get
            {
                return this.oneShotTime;
            }
            set
            {
                // No equality check is made: assigning the current value still raises the
                // notification and, when canResist is true, records "OneShotTime".
                this.oneShotTime = value;
                RaisePropertyChanged( "OneShotTime" );
            }
        }

        /// <summary>
        /// トリガ警告(画面全体にするかどうか)
        /// </summary>
        [PropertyOrder( (int)( DisplayOrder.IsDetectedTriggerWarning ) )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "DetectedTriggerWarningName" )]
        [LocalizedDescription( "" )]
        [Browsable( false )]
        public bool IsDetectedTriggerWarning
        {
            get
            {
                return isDetectedTriggerWarning;
            }
            // The setter is private, so outside code changes this only through
            // DetectedTriggerWarningType, which raises both "IsDetectedTriggerWarning" and
            // "DetectedTriggerWarningType".
            private set
            {
                isDetectedTriggerWarning = value;
                RaisePropertyChanged( "IsDetectedTriggerWarning" );
            }
        }
        /// <summary>
        /// トリガ警告(画面全体にするかどうか)
        /// </summary>
        [PropertyOrder( (int)( DisplayOrder.IsDetectedTriggerWarning ) )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "DetectedTriggerWarningName" )]
        [LocalizedDescription( "" )]
        public DetectedTriggerWarningType DetectedTriggerWarningType
        {
            get
            {
                // Derived from the bool with nothing stored for the enum itself; false reads as
                // NON_EXISTENCE and true as EXISTENCE.
                if ( !IsDetectedTriggerWarning )
                {
                    return DetectedTriggerWarningType.NON_EXISTENCE;
                }
                else
                {
                    return DetectedTriggerWarningType.EXISTENCE;
                }
            }
            set
            {
                // Only EXISTENCE maps to true; NON_EXISTENCE or any other enum value stores false
                // and reads back as NON_EXISTENCE.
                IsDetectedTriggerWarning = ( ( value == DetectedTriggerWarningType.EXISTENCE ) ? true : false );
                RaisePropertyChanged( "DetectedTriggerWarningType" );
            }
        }

        /// <summary>
        /// DualLaserStop(LaserStop2信号で、Lasr1 or 2を止めるかどうか)
        /// </summary>
        [PropertyOrder( (int)( DisplayOrder.LaserStop2Action ) )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "LaserStop2Action" )]
        [LocalizedDescription( "" )]
        [Browsable( false )]
        public bool IsDualLaserStop1Action
        {
            get
            {
                return isDualLaserStop1;
            }
            set
            {
                isDualLaserStop1 = value;
                RaisePropertyChanged( "IsDualLaserStop1Action" );
            }
        }

        /// <summary>
        /// DualLaserStop(LaserStop2信号で、Lasr1 or 2を止めるかどうか)
        /// </summary>
        [PropertyOrder( (int)( DisplayOrder.LaserStop2Action ) )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "LaserStop2Action" )]
        [LocalizedDescription( "" )]
        [TargetFunctionLimits( FunctionLimitKeys.FLK_DUALLASERSTOP1 )]
        public LaserStop2ActionKind LaserStop2ActionKind
        {
            get
            {
                // false reads as LASER_STOP2 and true as LASER_STOP1, so this enum is a view over
                // isDualLaserStop1.
                if ( !IsDualLaserStop1Action )
                {
                    return LaserStop2ActionKind.LASER_STOP2;
                }
                else
                {
                    return LaserStop2ActionKind.LASER_STOP1;
                }
            }
            set
            {
                // Only LASER_STOP1 stores true; any other value stores false and reads back as
                // LASER_STOP2. Two names are raised: "IsDualLaserStop1Action", then
                // "LaserStop2ActionKind".
                IsDualLaserStop1Action = ( ( value == LaserStop2ActionKind.LASER_STOP1 ) ? true : false );
                RaisePropertyChanged( "LaserStop2ActionKind" );
            }
        }

        /// <summary>
        /// 加工回数終了出力
        /// </summary>
        [PropertyOrder( (int)DisplayOrder.CounterFinishOutput )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "CounterFinishOutputName" )]
        [LocalizedDescription( "" )]
        [TargetFunctionLimits( FunctionLimitKeys.FLK_COUNTEREND )]
        public CounterFinishOutputSetting CounterFinishOutput
        {
            get
            {
                return this.counterFinishOutput;
            }
            set
            {
                // Only the field is replaced; the new object is not passed to AttachAllSettings
                // here, while RepairClonedSettings and IsRebootRequired both go through this
                // field.
                this.counterFinishOutput = value;

                RaisePropertyChanged( "CounterFinishOutput" );
            }
        }

        /// <summary>
        /// ワーク検出センサーの端子：センサー無しかセンサー有りか
        /// </summary>
        [PropertyOrder( (int)( DisplayOrder.SensorIn_Sel ) )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "SensorInByTerminalName" )]
        [LocalizedDescription( "" )]
        [TargetFunctionLimits( FunctionLimitKeys.FLK_DETECTWORKSENSORIN )]
        [Browsable( false )]
        public bool SensorIn_Sel
        {
            get
            {
                return this.sensorIn_sel;
            }
            set
            {
                this.sensorIn_sel = value;

                RaisePropertyChanged( "SensorIn_Sel" );
            }
        }

        /// <summary>
        /// ワーク検出センサーの端子：センサー無しかセンサー有りか
        /// </summary>
        [PropertyOrder( (int)( DisplayOrder.SensorIn_Sel ) )]
        [LocalizedCategoryName( "SystemInfoCat" )]
        [LocalizedDisplayName( "SensorInByTerminalName" )]
        [LocalizedDescription( "" )]
        [TargetFunctionLimits( FunctionLimitKeys.FLK_DETECTWORKSENSORIN )]
        public WorkDetectSensorIn DisplayedSensorIn_sel
        {
            get
            {
                // false shows as NO_USE and true as USE.
                return ( this.sensorIn_sel == false ) ? WorkDetectSensorIn.NO_USE : WorkDetectSensorIn.USE;
            }
            set
            {
                // Goes through SensorIn_Sel so "SensorIn_Sel" is raised and recorded before
                // "DisplayedSensorIn_sel".
                SensorIn_Sel = ( value == WorkDetectSensorIn.USE ) ? true : false;

                RaisePropertyChanged( "DisplayedSensorIn_sel" );
            }
        }

        /// <summary>
        /// クローンを作成する
        /// </summary>
        /// <returns>コピーされたオブジェクト</returns>
        public override object Clone()
        {
            // After the base clone, the clone's counterFinishOutput is re-read from the clone's
            // own InnerSettings, so the field and the inner-settings list refer to the same
            // object.
            var result = (IOSetting)base.Clone();
            result.RepairClonedSettings();
            return result;
        }

        /// <summary>
        /// 自分の有効なCombCheckFunction
        /// </summary>
        /// <returns>自分の有効なCombCheckFunction</returns>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetMyValidFunction()
        {
            IList<MarkingDataBase.CombCheckFunctions> result = new List<MarkingDataBase.CombCheckFunctions>();
            // Returns a new list each call, empty rather than null when the sensor input is off,
            // and holding WORK_DETECTION only when SensorIn_Sel is true.
            if ( SensorIn_Sel )
            {
                result.Add( MarkingDataBase.CombCheckFunctions.WORK_DETECTION );
            }
            return result;
        }

        /// <summary>
        /// 変更されたプロパティを記憶する
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        /// <summary>
        /// 原点変更可能なプロパティの場合は変更されたことを記憶します。
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">引数</param>
        protected override void InternalRaisePropertyChanged( object sender ,
            PropertyChangedEventArgs e )
        {
            // The name is recorded before the base raises the event, so any handler that reads
            // ChangedProperty or Overrided already sees this change.
            this.ResistName( e.PropertyName );
            base.InternalRaisePropertyChanged( sender , e );
        }

        /// <summary>
        /// 上書きリストに追加する
        /// </summary>
        /// <param name="name"></param>
        private void ResistName( string name )
        {
            // Each name is kept once: setting OneShotTime twice while canResist is true leaves one
            // "OneShotTime" entry.
            if ( this.canResist && !this.changedProperty.Contains( name ) )
            {
                this.changedProperty.Add( name );
            }
        }

        /// <summary>
        /// 再起動が必要かどうかを確認する
        /// </summary>
        /// <param name="comparisonTarget"></param>
        /// <returns>再起動が必要のときはtrue</returns>
        public bool IsRebootRequired( IOSetting comparisonTarget )
        {
            LmCore.Utility.ThrowIf.Null( comparisonTarget , "comparisonTarget" );

            // Reboot is needed if any of the four stored values differs or the nested setting
            // reports it; the nested comparison runs only when the first four are equal. The enum
            // views are not compared separately because they derive from these fields.
            return
                this.oneShotTime != comparisonTarget.oneShotTime ||
                this.isDetectedTriggerWarning != comparisonTarget.isDetectedTriggerWarning ||
                this.IsDualLaserStop1Action != comparisonTarget.IsDualLaserStop1Action ||
                this.SensorIn_Sel != comparisonTarget.SensorIn_Sel ||
                this.CounterFinishOutput.IsRebootRequired( comparisonTarget.CounterFinishOutput );
        }

        #region シリアライズ, Newメソッド
        /// <summary>
        /// 新規生成
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized( StreamingContext context )
        {
            // Deserialization runs no constructor, so an older stream without counterFinishOutput
            // leaves it null; Initialize creates it before AttachAllSettings uses it.
            Initialize();
            AttachAllSettings();

            // changedProperty is NonSerialized and its initializer does not run on
            // deserialization, so it would be null here without this line.
            this.changedProperty = new List<string>();

            // From here on every property change is recorded, unlike a newly constructed object,
            // which starts with tracking off.
            this.canResist = true;
        }
        [OnSerializing]
        protected void OnSerializing( StreamingContext context )
        {
            // 外部データに書き出す場合はチルドの設定を切り離す
            if ( SerializationContextHelper.ConvertToUsage( context ) == SerializationUsage.ExternalData )
            {
                // For external data the inner settings are detached before the object is written;
                // OnSerialized reattaches them afterwards.
                EnvironmentSettingHelper.DetachAllSettings( this , this.InnerSettings );
            }
        }
        [OnSerialized]
        private void OnSerialized( StreamingContext context )
        {
            if ( SerializationContextHelper.ConvertToUsage( context ) == SerializationUsage.ExternalData )
            {
                // Restores the attachment removed in OnSerializing, only for the same ExternalData
                // usage, so the in-memory object is left as it was before saving.
                AttachAllSettings();
            }
        }

        /// <summary>
        /// Creates counterFinishOutput only when it is null, so an existing or deserialized
        /// instance is kept and the method can run both from the constructor and from
        /// OnDeserialized.
        /// </summary>
        private void Initialize()
        {
            if ( counterFinishOutput == null )
            {
                counterFinishOutput = new CounterFinishOutputSetting( this );
            }
        }
        /// <summary>
        /// Hands counterFinishOutput to the helper together with this object and InnerSettings;
        /// callers run Initialize first so the field is not null.
        /// </summary>
        private void AttachAllSettings()
        {
            EnvironmentSettingHelper.AttachToSettings( this , InnerSettings , counterFinishOutput );
        }
        #endregion

        #region DALSAVIO拡張

        /// <summary>
        /// クローンされた直後の環境設定情報が正しくない場合、取り直す。
        /// </summary>
        private void RepairClonedSettings()
        {
            // If InnerSettings is null or holds no CounterFinishOutputSetting, the field becomes
            // null; when there are several, the first one is taken.
            this.counterFinishOutput = this.InnerSettings?
                                           .OfType<CounterFinishOutputSetting>()
                                           .FirstOrDefault();
        }
        #endregion
    }
}
