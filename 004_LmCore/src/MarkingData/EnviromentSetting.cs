/*
 * Holds the marker's environment-wide settings as a tree of child setting objects, each created
 * with this instance as its owner. The constructor and deserialization both run Initialize to
 * create any child that is still null, then AttachAllSettings to set each child's parent and add
 * it to InnerSettings. When the object is serialized as external data, OnSerializing detaches
 * every child and OnSerialized attaches them again once the graph is written. Clone builds on the
 * base copy and then gives the copy its own clones of any child that is not registered in
 * InnerSettings. EnvironmentSettingHelper supplies the attach and detach extension methods these
 * steps use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>環境設定</summary>
    [Serializable]
    [TypeConverter(typeof(EnvironmentSettingConverter))]
    [LocalizedDisplayName("EnvironmentSetName")]
    public class EnvironmentSetting : SettingBase
    {
        /// <summary>
        /// Each value is cast to int for a PropertyOrder attribute, so changing a number here
        /// reorders the matching properties wherever that attribute is read; the numbers run from 0
        /// to 36 without gaps.
        /// </summary>
        private enum DisplayOrder
        {
            //--------Laser Power Setting------------//
            LaserPowerOffset = 0,

            //--------System Offset------------//
            SysOffsetX = 1,
            SysOffsetY = 2,
            SysOffsetZ = 3,
            SysAngleOffset = 4,
            SysScaleOffsetX = 5,
            SysScaleOffsetY = 6,

            //--------One Shot Time------------//
            OneShotTime = 7,

            //--------通信--------------------//
            Connection = 8,

            RS232C = 9,

            Ethernet = 10,

            //--------Clock--------------------//
            MachineDate = 11,

            MachineTime = 12,

            EraYear = 13,

            Week = 14,

            //-------Laser Power Detection-----
            LaserPowerDetectionLevel = 15,

            AutoMarkerCheckSetting = 16,

            //-------Camera---------------
            Camera = 17,

            //-------Camera Connection--------------
            CameraConnection = 18,

            CameraRS232C = 19,

            CameraEthernet = 20,

            //--------Marking Setting-------------------//
            SettingPassword = 21,

            OperatorAdjPassword = 22,

            SystemReservePass = 23,

            //--------Setup-------------------//
            Distortion = 24,

            FThetaOffset = 25,

            InplaneEveness = 26,

            SpaceEveness = 27,

            //--------マーカ情報-------------------//
            PcbLock = 28,

            NicAddless = 29,

            SerialNum = 30,

            BoardType = 31,

            CommVersion = 32,

            BiosVersion = 33,

            FsysVersion = 34,

            MarkVersion = 35,

            McuVersion = 36,
        }


        #region メンバー変数

        /// <summary>
        /// Only ever set to null in this file, by the field initializer and by SetAuthFile;
        /// AccessAuthorities returns whatever it holds.
        /// </summary>
        private AccessAuthorities accessAuthorities = null;

        /// <summary>
        /// Not written by the serializer, so after deserialization it is null until SetAuthFile is
        /// called again.
        /// </summary>
        [NonSerialized]
        AuthFile _authFile = null;

        /// <summary>
        /// Can still be null after deserializing data that stored null; Initialize and both
        /// MarkerName accessors turn null into an empty string.
        /// </summary>
        private string markerName = string.Empty;

        private EnvironmentSysOffsetSetting systemOffsetSetting = null; // システムオフセット設定

        private RS232CSetting rs232C; //RS232C関連設定

        private EthernetSetting ethernet; //Ethernet通信設定

        private CalendarSetting calendar; //カレンダー設定

        private IOSetting ioSetting;   //IO関連設定

        private SystemReserveSetting systemReserveSetting; //システム予約

        private VersionInfo versionInfo; //バージョン情報

        private BluetoothSetting bluetoothSetting;//Bluetooth情報

        private SystemInfo systemInfo;

        private LPCommandConnection lpCommand; //LP-Command 通信

        /// <summary>
        /// These fields carry Obsolete with the error flag set, so any code that reads or writes
        /// them fails to compile. They stay declared so they remain part of the serialized field
        /// set, and this class only assigns them their initial values.
        /// </summary>
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private SystemReserveSetting2 systemReserveSetting2 = null;

        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private SystemReserveSetting3 systemReserveSetting3 = null;

        /// <summary>
        /// Same error-flagged Obsolete pattern as above: these laser adjustment fields cannot be
        /// referenced in code but remain members of the serialized type.
        /// </summary>
        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private LaserAdjModeVal laserAdjModeVal = null;

        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private TickleAdjVal tickleAdjVal = null;

        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private LaserIrradiationVal laserIrradiationVal = null;

        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private LinearityTestVal linearityTestVal = null;

        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private CurrentValADJVal currentValADJVal;

        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private HighPrfTestVal highPrfTestVal;

        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private StartUpTestVal startUpTestVal;

        [Obsolete("レーザ調整機能は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private AgingVal agingVal; //aging

        private MarkerActionSetting markerActionSetting; //マーカ動作設定

        private ImageProcessorSetting imageProcessorCombinationSetting; //Image Processor 画像処理ソフトウェアの組み合わせ

        private CodeReaderConnectionSetting codeReaderConnectionSetting; //コードリーダ通信設定

        private ExternalDisplacementSensorSetting externalDisplacementSensor; //外部光変位センサ (IPオプション品)

        /// <summary>
        /// OptionalField lets a stream without this field deserialize without an error; the field
        /// is then null, and Initialize creates a default instance from OnDeserialized.
        /// </summary>
        [OptionalField]
        private PowerCorrectionSetting powerCorrectionSetting;

        [OptionalField]
        private AxisTransformSetting axisTransformSetting;

        [OptionalField]
        private CompatibilitySetting compatibilitySetting;

        [OptionalField]
        private DipSwitchInfo dipSwitchInfo;

        [OptionalField]
        private ProfinetSetting profinetSetting; // Profinet設定

        [OptionalField]
        private EtherNetIpSetting etherNetIpSetting; // EtherNet/IP設定

        [OptionalField]
        private OscillatorInfo oscillatorInfo; // Oscillator情報

        [OptionalField]
        private OscillatorAlarmInfo oscillatorAlarmInfo; // Oscillatorアラーム情報

        [OptionalField]
        private CommonFinderSetting commonFinderSetting; // 共通ファンダ関連設定

        [OptionalField]
        private ConsoleSetting consoleSetting; // コンソール関連設定

        /// <summary>
        /// Plain state with property-change notification through its property; nothing in this file
        /// reads it apart from the getter.
        /// </summary>
        private bool isAlreadyLocked = false;

        //PCBロック
        private bool pcbLock = false;

        //シリアルナンバー
        private int serialNum = 0;

        //機種コード
        private int boardType = 0;

        //通信バージョン(マーカバーコードで使用)
        private uint commVersion = 0;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Initialize(null) takes the branch for a fresh object, not a deserialized one; in
        /// particular it builds CompatibilitySetting with its second argument true.
        /// </summary>
        public EnvironmentSetting(MarkingDataBase scope) : base(scope, SettingType.EnvironmentSetting)
        {
            this.Initialize(null);
            // Has to run after Initialize, since it registers the fields as they stand; a null
            // field would reach AttachToSettings and be skipped.
            this.AttachAllSettings();
        }

        #endregion

        /// <summary>
        /// エラーがあるか、取得
        /// </summary>
        public override bool HasError
        {
            // Checks the registered children in Settings, not the fields, so a child that is not
            // attached is not counted. With no children it returns false.
            get 
            {
                return this.Settings.Any(s => s.HasError);
            }
        }

        #region プロパティ
        /// <summary>
        /// マーカ動作設定
        /// </summary>
        public MarkerActionSetting MarkerActionSetting
        {
            get { return this.markerActionSetting; }
            // Private setters such as this one raise PropertyChanged under the property's own
            // name; the read-only properties below expose their child with no setter at all.
            private set
            {
                this.markerActionSetting = value;
                RaisePropertyChanged("MarkerActionSetting");
            }
        }

        /// <summary>
        /// システムオフセット設定
        /// </summary>
        public EnvironmentSysOffsetSetting EnvironmentSysOffsetSetting
        {
            get { return this.systemOffsetSetting; }
            private set
            {
                this.systemOffsetSetting = value;
                RaisePropertyChanged("EnvironmentSysOffsetSetting");
            }
        }

        /// <summary>軸座標転換設定</summary>
        public AxisTransformSetting AxisTransformSetting
        {
            get { return this.axisTransformSetting; }
            private set
            {
                this.axisTransformSetting = value;
                RaisePropertyChanged("AxisTransformSetting");
            }
        }

        /// <summary>
        /// IO設定
        /// </summary>
        public IOSetting IOSetting
        {
            get { return this.ioSetting; }
            private set
            {
                this.ioSetting = value;
                RaisePropertyChanged("IOSetting");
            }
        }

        /// <summary>
        /// システム情報
        /// </summary>
        public SystemInfo SystemInfoSetting
        {
            get { return this.systemInfo; }
            private set
            {
                this.systemInfo = value;
                RaisePropertyChanged("SystemInfoSetting");
            }
        }

        /// <summary>
        /// RS232C関連設定
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.RS232C)]
        [LocalizedDisplayName("RS232CSettingName")]
        [LocalizedDescription("")]
        public RS232CSetting RS232C
        {
            get { return this.rs232C; }
        }

        /// <summary>
        /// Ethernet通信設定
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.Ethernet)]
        [LocalizedDisplayName("EthernetSettingName")]
        [LocalizedDescription("")]
        public EthernetSetting Ethernet
        {
            get { return this.ethernet; }
        }

        /// <summary>
        /// Bluetooth
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [LocalizedDisplayName("BluetoothSettingName")]
        [LocalizedDescription("")]
        public BluetoothSetting Bluetooth
        {
            get { return this.bluetoothSetting; }
        }

        /// <summary>
        /// Profinet
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_PROFINET)]
        public ProfinetSetting Profinet
        {
            get { return this.profinetSetting; }
        }

        /// <summary>
        /// EtherNet/IP
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_ETHERNETIP)]
        public EtherNetIpSetting EtherNetIp
        {
            get { return this.etherNetIpSetting; }
        }

        /// <summary>
        /// カレンダー設定
        /// </summary>
        public CalendarSetting Calendar
        {
            get { return this.calendar; }
        }

        /// <summary>
        /// マーカ名
        /// </summary>
        public string MarkerName
        {
            // The null check here still matters: it covers the window between deserialization and
            // Initialize, which runs in OnDeserialized.
            get { return this.markerName ?? string.Empty; }
            set
            {
                // Assigning null stores an empty string, and PropertyChanged is raised on every
                // assignment, even when the value is the same.
                this.markerName = value ?? string.Empty;
                RaisePropertyChanged("MarkerName");
            }
        }

        /// <summary>
        /// システム予約設定
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [LocalizedDisplayName("SystemReserveSettingName")]
        [LocalizedDescription("")]
        public SystemReserveSetting SystemReserveSetting
        {
            get { return this.systemReserveSetting; }
        }

        /// <summary>
        /// バージョン情報
        /// </summary>
        public VersionInfo VersionInfoSetting
        {
            get { return this.versionInfo; }
            private set
            {
                this.versionInfo = value;
                RaisePropertyChanged("VersionInfoSetting");
            }
        }

        /// <summary>
        /// Image Processor 画像処理ソフトウェアの組み合わせ
        /// </summary>
        public ImageProcessorSetting ImageProcessorCombinationSetting
        {
            get { return this.imageProcessorCombinationSetting; }
            private set
            {
                this.imageProcessorCombinationSetting = value;
                RaisePropertyChanged("ImageProcessorCombinationSetting");
            }
        }

        /// <summary>
        /// コードリーダ
        /// </summary>
        public CodeReaderConnectionSetting CodeReaderConnectionSetting
        {
            get { return this.codeReaderConnectionSetting; }
            private set
            {
                this.codeReaderConnectionSetting = value;
                RaisePropertyChanged("CodeReaderConnectionSetting");
            }
        }

        /// <summary>
        /// 外部光変位センサ
        /// </summary>
        public ExternalDisplacementSensorSetting ExternalDisplacementSensor
        {
            get { return this.externalDisplacementSensor; }
            private set
            {
                this.externalDisplacementSensor = value;
                RaisePropertyChanged("ExternalDisplacementSensor");
            }
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 権限値コレクションの取得（ジェネレータ専用）
        /// </summary>
        [Browsable(false)]
        internal AccessAuthorities AccessAuthorities => this.accessAuthorities;

        [Browsable(false)]
        public AuthFile AuthFile => this._authFile;
        /// <summary>
        /// Stores the auth file and clears accessAuthorities in the same step. Because _authFile is
        /// NonSerialized, it must be called again after each deserialization.
        /// </summary>
        internal void SetAuthFile(AuthFile authFile)
        {
            this.accessAuthorities = null;
            this._authFile = authFile;
        }

        /// <summary>
        /// マーカロック初回通信用
        /// </summary>
        public bool IsAlreadyLocked
        {
            get { return this.isAlreadyLocked; }
            set
            {
                this.isAlreadyLocked = value;
                RaisePropertyChanged("IsAlreadyLocked");
            }
        }

        /// <summary>
        /// PCBロック
        /// </summary>
        [Browsable(false)]
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.PcbLock)]
        [LocalizedDisplayName("SystemReservePcbLockName")]
        [LocalizedDescription("")]
        public bool PcbLock
        {
            get { return this.pcbLock; }
            set
            {
                this.pcbLock = value;
                RaisePropertyChanged("PcbLock");
            }
        }

        /// <summary>
        /// シリアルナンバー
        /// </summary>
        [Browsable(false)]
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.SerialNum)]
        [LocalizedDisplayName("SystemReserveSerialNumName")]
        [LocalizedDescription("")]
        public int SerialNum
        {
            get { return this.serialNum; }
            set
            {
                this.serialNum = value;
                RaisePropertyChanged("SerialNum");
            }
        }

        /// <summary>
        /// 機種コード
        /// </summary>
        [Browsable(false)]
        [LocalizedCategoryName("SystemReserveCat")]
        [PropertyOrder((int)DisplayOrder.BoardType)]
        [LocalizedDisplayName("SystemReserveBoardTypeName")]
        [LocalizedDescription("")]
        public int BoardType
        {
            get { return this.boardType; }
            set
            {
                this.boardType = value;
                RaisePropertyChanged("BoardType");
            }
        }

        /// <summary>
        /// 通信バージョン
        /// </summary>
        [LocalizedCategoryName("SystemReserveCat")] 
        [PropertyOrder((int)DisplayOrder.CommVersion)]

        public uint CommVersion
        {
            get { return this.commVersion; }
            set
            {
                this.commVersion = value;
                RaisePropertyChanged("CommVersion");
            }
        }

        /// <summary>
        /// LP-Command 通信
        /// </summary>
        public LPCommandConnection LpCommand
        {
            get { return this.lpCommand; }
            // Stores the object as given. Unlike the other children, it raises no PropertyChanged
            // and is not passed to AttachToSettings, so a replacement object has no parent set
            // here and is not in InnerSettings until AttachAllSettings runs again.
            set { this.lpCommand = value; }
        }

        /// <summary>
        /// パワー補正
        /// </summary>
        public PowerCorrectionSetting PowerCorrection
        {
            get { return this.powerCorrectionSetting; }
        }

        /// <summary>
        /// 互換モード設定
        /// </summary>
        public CompatibilitySetting Compatibility
        {
            get { return this.compatibilitySetting; }
            private set
            {
                this.compatibilitySetting = value;
                RaisePropertyChanged("Compatibility");
            }
        }

        /// <summary>
        /// ディップスイッチ情報
        /// </summary>
        public DipSwitchInfo DipSwitchInfo
        {
            get { return this.dipSwitchInfo; }
        }

        /// <summary>
        /// Oscillator情報
        /// </summary>
        public OscillatorInfo OscillatorInfo
        {
            get { return this.oscillatorInfo; }
            private set
            {
                this.oscillatorInfo = value;
                RaisePropertyChanged("OscillatorInfo");
            }
        }

        /// <summary>
        /// Oscillatorアラーム情報
        /// </summary>
        public OscillatorAlarmInfo OscillatorAlarmInfo
        {
            get { return this.oscillatorAlarmInfo; }
            private set
            {
                this.oscillatorAlarmInfo = value;
                RaisePropertyChanged("OscillatorAlarmInfo");
            }
        }

        /// <summary>
        /// 共通ファンダ設定
        /// </summary>
        public CommonFinderSetting CommonFinderSetting
        {
            get { return this.commonFinderSetting; }
            private set
            {
                this.commonFinderSetting = value;
                RaisePropertyChanged("CommonFinderSetting");
            }
        }

        /// <summary>
        /// コンソール設定
        /// </summary>
        public ConsoleSetting ConsoleSetting
        {
            get { return this.consoleSetting; }
            private set
            {
                this.consoleSetting = value;
                RaisePropertyChanged("ConsoleSetting");
            }
        }

        /// <summary>
        /// 複製
        /// </summary>
        public override object Clone()
        {
            // The cast relies on base.Clone returning an object of this same type.
            EnvironmentSetting clone = (EnvironmentSetting)base.Clone();
            // After the base copy, this gives the clone its own copy of each child that is not in
            // this instance's InnerSettings. For example, a lpCommand replaced through LpCommand
            // and never attached is cloned and reparented to the copy.
            this.RepairClonedSettings(clone);
            return clone;
        }
        #endregion

        /// <summary>
        /// Both validity lookups resolve to GetValidSettingFunction, so asking for all functions
        /// and for the children's functions returns the same list.
        /// </summary>
        internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions()
        {
            return this.GetValidSettingFunction();
        }

        internal override IList<MarkingDataBase.CombCheckFunctions> GetAllValidFunctions()
        {
            return this.GetAllChildrenValidFunctions();
        }

        /// <summary>
        /// The serializer bypasses the constructor, so this does the constructor's two steps:
        /// Initialize with the real context, then AttachAllSettings. That fills fields missing from
        /// older streams and restores the parent links.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.Initialize(context);
            this.AttachAllSettings();
        }

        /// <summary>
        /// Detaching only for ExternalData means other serialization usages write the object with
        /// its children still registered.
        /// </summary>
        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                // The detach empties InnerSettings and sets each child's parent to null before the
                // graph is written; the child fields themselves keep their objects.
                this.DetachAllSettings(this.InnerSettings);
            }
        }

        /// <summary>
        /// Without this step, the in-memory object would be left with no registered children after
        /// an external-data write, and HasError would see no children.
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Children detached for external data are registered again once the graph is written.
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                this.AttachAllSettings();
            }
        }

        /// <summary>
        /// 未作成の設定を生成する
        /// </summary>
        private void Initialize(StreamingContext? context)
        {
            // Each field is created only when it is still null, so a deserialized value is kept
            // and a fresh object gets default instances. Every child gets this instance as its
            // owner.
            if (this.rs232C == null) this.rs232C = new RS232CSetting(this);
            if (this.ethernet == null) this.ethernet = new EthernetSetting(this);
            if (this.calendar == null) this.calendar = new CalendarSetting(this);
            if (this.ioSetting == null) this.ioSetting = new IOSetting(this);
            if (this.systemReserveSetting == null) this.systemReserveSetting = new SystemReserveSetting(this);
            if (this.versionInfo == null) this.versionInfo = new VersionInfo(this);
            if (this.bluetoothSetting == null) this.bluetoothSetting = new BluetoothSetting(this);
            if (this.profinetSetting == null) this.profinetSetting = new ProfinetSetting(this);
            if (this.etherNetIpSetting == null) this.etherNetIpSetting = new EtherNetIpSetting(this);
            if (this.systemOffsetSetting == null) this.systemOffsetSetting = new EnvironmentSysOffsetSetting(this);
            if (this.systemInfo == null) this.systemInfo = new SystemInfo(this);
            if (this.lpCommand == null) this.lpCommand = new LPCommandConnection(this);
            if (this.markerActionSetting == null) this.markerActionSetting = new MarkerActionSetting(this);
            if (this.imageProcessorCombinationSetting == null) this.imageProcessorCombinationSetting = new ImageProcessorSetting(this);
            if (this.codeReaderConnectionSetting == null) this.codeReaderConnectionSetting = new CodeReaderConnectionSetting(this);
            if (this.externalDisplacementSensor == null) this.externalDisplacementSensor = new ExternalDisplacementSensorSetting(this);
            if (this.powerCorrectionSetting == null) this.powerCorrectionSetting = new PowerCorrectionSetting(this);
            if (this.axisTransformSetting == null) this.axisTransformSetting = new AxisTransformSetting(this);

            // Of all the children, only CompatibilitySetting is built differently depending on
            // whether the object is new or being deserialized.
            if (this.compatibilitySetting == null)
            {
                // context has a value only when called from OnDeserialized; the constructor passes
                // null.
                if (context.HasValue)
                {
                    // 読み込み時は既定値で生成し、外部データなら後から初期化する
                    this.compatibilitySetting = new CompatibilitySetting(this, false);
                    // For external data, the setting is queued with the deserialization context
                    // for delayed initialization instead of being finalized here. Other
                    // deserialization usages keep the instance built with false as it is.
                    if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context.Value))
                    {
                        DeserializationContextHelper.AddDelayInitializeItem(context.Value, this.compatibilitySetting);
                    }
                }
                else
                {
                    // The path for a brand-new EnvironmentSetting, where the setting is built with
                    // its second argument true.
                    this.compatibilitySetting = new CompatibilitySetting(this, true);
                }
            }

            if (this.dipSwitchInfo == null) this.dipSwitchInfo = new DipSwitchInfo(this);
            if (this.oscillatorInfo == null) this.oscillatorInfo = new OscillatorInfo(this);
            if (this.oscillatorAlarmInfo == null) this.oscillatorAlarmInfo = new OscillatorAlarmInfo(this);
            if (this.commonFinderSetting == null) this.commonFinderSetting = new CommonFinderSetting(this);
            if (this.consoleSetting == null) this.consoleSetting = new ConsoleSetting(this);
            // Guards against a null marker name coming from a stream, so the field never stays
            // null after Initialize.
            if (this.markerName == null) this.markerName = string.Empty;
        }

        /// <summary>
        /// すべての設定を子として登録する
        /// </summary>
        private void AttachAllSettings()
        {
            // Lists the same child fields that Initialize creates and RepairClonedSettings
            // repairs. A new child field has to be added in all three places, or it is neither
            // registered, nor created, nor cloned.
            SettingBase[] children =
            {
                this.rs232C, this.ethernet, this.calendar, this.ioSetting,
                this.systemReserveSetting, this.versionInfo, this.bluetoothSetting,
                this.profinetSetting, this.etherNetIpSetting, this.systemOffsetSetting,
                this.systemInfo, this.lpCommand, this.markerActionSetting,
                this.imageProcessorCombinationSetting, this.codeReaderConnectionSetting,
                this.externalDisplacementSensor, this.powerCorrectionSetting,
                this.axisTransformSetting, this.compatibilitySetting, this.dipSwitchInfo,
                this.oscillatorInfo, this.oscillatorAlarmInfo, this.commonFinderSetting,
                this.consoleSetting,
            };

            // Safe to run more than once: AttachToSettings skips adding a child that is already in
            // InnerSettings, so reattaching after serialization adds no duplicates.
            foreach (SettingBase child in children)
            {
                this.AttachToSettings(this.InnerSettings, child);
            }
        }

        /// <summary>
        /// 子として登録されていない設定を複製先用に複製する
        /// </summary>
        private void RepairClonedSettings(EnvironmentSetting target)
        {
            // With no InnerSettings collection, the clone is left exactly as base.Clone produced
            // it.
            if (this.InnerSettings == null)
            {
                return;
            }

            // Children that are registered in InnerSettings are left as base.Clone produced them;
            // only unregistered ones are replaced.
            this.RepairClone(this.rs232C, ref target.rs232C, target);
            this.RepairClone(this.ethernet, ref target.ethernet, target);
            this.RepairClone(this.calendar, ref target.calendar, target);
            this.RepairClone(this.ioSetting, ref target.ioSetting, target);
            this.RepairClone(this.systemReserveSetting, ref target.systemReserveSetting, target);
            this.RepairClone(this.versionInfo, ref target.versionInfo, target);
            this.RepairClone(this.bluetoothSetting, ref target.bluetoothSetting, target);
            this.RepairClone(this.profinetSetting, ref target.profinetSetting, target);
            this.RepairClone(this.etherNetIpSetting, ref target.etherNetIpSetting, target);
            this.RepairClone(this.systemOffsetSetting, ref target.systemOffsetSetting, target);
            this.RepairClone(this.systemInfo, ref target.systemInfo, target);
            this.RepairClone(this.lpCommand, ref target.lpCommand, target);
            this.RepairClone(this.markerActionSetting, ref target.markerActionSetting, target);
            this.RepairClone(this.imageProcessorCombinationSetting, ref target.imageProcessorCombinationSetting, target);
            this.RepairClone(this.codeReaderConnectionSetting, ref target.codeReaderConnectionSetting, target);
            this.RepairClone(this.externalDisplacementSensor, ref target.externalDisplacementSensor, target);
            this.RepairClone(this.powerCorrectionSetting, ref target.powerCorrectionSetting, target);
            this.RepairClone(this.axisTransformSetting, ref target.axisTransformSetting, target);
            this.RepairClone(this.compatibilitySetting, ref target.compatibilitySetting, target);
            this.RepairClone(this.dipSwitchInfo, ref target.dipSwitchInfo, target);
            this.RepairClone(this.oscillatorInfo, ref target.oscillatorInfo, target);
            this.RepairClone(this.oscillatorAlarmInfo, ref target.oscillatorAlarmInfo, target);
            this.RepairClone(this.commonFinderSetting, ref target.commonFinderSetting, target);
            this.RepairClone(this.consoleSetting, ref target.consoleSetting, target);
        }

        /// <summary>
        /// The ref parameter writes straight into the clone's field, so one generic helper can fill
        /// any child field of the copy.
        /// </summary>
        private void RepairClone<T>(T source, ref T clone, EnvironmentSetting target) where T : SettingBase
        {
            // A null source leaves the clone's field untouched, and so does a source that is
            // registered in this instance's InnerSettings.
            if (source != null && !this.InnerSettings.Contains(source))
            {
                // The fresh copy is reparented to the clone; it is not added to the clone's
                // InnerSettings here.
                clone = source.CreateClone();
                clone.SetParent(target);
            }
        }
    }

    /// <summary>
    /// Extension methods on SettingBase that pair SetParent with adding to or removing from the
    /// parent's collection, used for the attach and detach steps above.
    /// </summary>
    internal static class EnvironmentSettingHelper
    {
        /// <summary>
        /// すべてのデータの親子関係を解除する
        /// </summary>
        public static void DetachAllSettings(this SettingBase parent, MarkingDataBase.SettingCollection settings)
        {
            // Does nothing when parent or settings is null, or when the collection is empty.
            if (parent != null && settings != null && settings.Count() != 0)
            {
                // The snapshot is needed because parent.Remove changes the collection being
                // walked; enumerating settings directly while removing would break the loop.
                SettingBase[] temp = settings.ToArray();

                foreach (SettingBase setting in temp)
                {
                    // Each child is removed from the parent and then has its parent cleared,
                    // leaving it with no owner link in either direction.
                    parent.Remove(setting);
                    setting.SetParent(null);
                }
            }
        }

        /// <summary>
        /// 設定にデータを追加
        /// </summary>
        public static void AttachToSettings(this SettingBase parent, MarkingDataBase.SettingCollection settings, SettingBase target)
        {
            // A null target is skipped without error, which covers children a stream left null
            // before Initialize ran.
            if (target != null)
            {
                // The parent link is set even when parent or settings is null, or when the child
                // is already registered, so it always points at parent afterward.
                target.SetParent(parent);
                // The Contains check keeps each child in the collection at most once when attach
                // runs again, for example after OnSerialized.
                if (parent != null && settings != null && !settings.Contains(target))
                {
                    parent.Add(target);
                }
            }
        }
    }
}
