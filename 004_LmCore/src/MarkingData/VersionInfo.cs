/*
 * Holds version strings and console identifiers, grouped under main, IO, head, oscillator unit,
 * POT and console properties, and shown as read-only rows in a property grid in DisplayOrder
 * order. Each setter stores the value and raises a change notification named after the property.
 * Fields marked OptionalField are reset to empty, or 0, in OnDeserializing, so data lacking them
 * loads with empty strings rather than null. InitializeFields clears every field at once without
 * raising notifications.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// バージョン情報を格納するクラス.この内容は保存させたりしない
    /// </summary>
    [Serializable()]
    [LocalizedDisplayName("RES_VersionInfoName")]
    [TypeConverter(typeof(VersionInfoConverter))]
    public class VersionInfo : SettingBase
    {
        #region Private Fields

        /// <summary>
        /// Every string starts empty rather than null, so a new object displays blank versions.
        /// </summary>
        private string mainFpgaVer = string.Empty;

        private string mainRl78Ver = string.Empty;

        private string mainBoardVer = string.Empty;

        private string ioFpgaVer = string.Empty;

        private string ioBoardVer = string.Empty;

        private string headFpgaVer = string.Empty;

        private string headBoardVer = string.Empty;

        /// <summary>
        /// The fields from here down are OptionalField. Data written without them still loads, and
        /// OnDeserializing sets them to empty or 0 first, so they do not come back null.
        /// </summary>
        [OptionalField]
        private int  terminfoBoardType;

        [OptionalField]
        private string potVer = string.Empty;

        [OptionalField]
        private string oscillatorUnitVersion = string.Empty;

        [OptionalField]
        private string oscillatorUnitBoardVersion = string.Empty;

        /// <summary>
        /// Declared among the optional fields, so it is the only main-unit version that
        /// OnDeserializing resets.
        /// </summary>
        [OptionalField]
        private string mainMax10Ver = string.Empty;

        [OptionalField]
        private string consoleModel = string.Empty;

        [OptionalField]
        private string consoleVer = string.Empty;

        [OptionalField]
        private string consoleSerial = string.Empty;

        [OptionalField]
        private string consoleLot = string.Empty;

        [OptionalField]
        private string consoleBoardVer = string.Empty;

        #endregion


        #region プロパティの表示順序
        /// <summary>
        /// プロパティの表示順番
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// MainMax10Ver is ordered third, although its field is declared among the optional
            /// ones, so it is shown next to the other main-unit versions. TerminfoBoardType and
            /// ConsoleBoardVer have no entry because they are hidden from the grid.
            /// </summary>
            MainFpgaVer,

            MainRl78Ver,

            MainMax10Ver,

            MainBoardVer,

            IoFpgaVer,

            IoBoardVer,

            HeadFpgaVer,

            HeadBoardVer,

            OscillatorUnitVersion,

            OscillatorUnitBoardVersion,

            POTVer,

            ConsoleModel,

            ConsoleVer,

            ConsoleSerial,

            ConsoleLot,
        }
        #endregion

        #region Constructors

        /// <summary>
        /// 親のオブジェクトと,自身の種類をパラメータにとるコンストラクタ
        /// </summary>
        /// <param name="scope">親に相当する MarkingDataBase オブジェクト</param>
        public VersionInfo(MarkingDataBase scope)
            : base(scope, SettingType.VersionInfoSetting)
        {
        }
        #endregion


        #region Public Properties

        /// <summary>
        /// メインFPGA側のバージョン（ リードオンリー・マークデータの保存時の対象外 ) 
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainFpgaVer)]
        [LocalizedDisplayName("RES_MainFpgaVerName")]
        public string MainFpgaVer
        {
            get { return mainFpgaVer; }
            // ReadOnly(true) only stops editing in the grid; the setter stays public, so code can
            // still assign the value.
            set { mainFpgaVer = value; RaisePropertyChanged("MainFpgaVer"); }
        }

        /// <summary>
        /// メインRL78側のバージョン（ リードオンリー・マークデータの保存時の対象外 ) 
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainRl78Ver)]
        [LocalizedDisplayName("RES_MainRl78VerName")]
        public string MainRl78Ver
        {
            get { return mainRl78Ver; }
            set { mainRl78Ver = value; RaisePropertyChanged("MainRl78Ver"); }
        }

        /// <summary>
        /// メインMax10側のバージョン（ リードオンリー・マークデータの保存時の対象外 ) 
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainMax10Ver)]
        [LocalizedDisplayName("RES_MainMax10VerName")]
        public string MainMax10Ver
        {
            get { return mainMax10Ver; }
            set { mainMax10Ver = value; RaisePropertyChanged("MainMax10Ver"); }
        }

        /// <summary>
        /// 端子データボード種別情報(内部用)
        /// </summary>
        [Browsable(false)]
        public int TerminfoBoardType { get { return terminfoBoardType; } set { terminfoBoardType = value; RaisePropertyChanged("TerminfoBoardType"); } }

        /// <summary>
        /// メイン基板側のバージョン（ リードオンリー・マークデータの保存時の対象外 ) 
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.MainBoardVer)]
        [LocalizedDisplayName("RES_MainBoardVerName")]
        public string MainBoardVer
        {
            get { return mainBoardVer; }
            set { mainBoardVer = value; RaisePropertyChanged("MainBoardVer"); }
        }

        /// <summary>
        /// Io側のバージョン（ リードオンリー・マークデータの保存時の対象外 ) 
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.IoFpgaVer)]
        [LocalizedDisplayName("RES_IoFpgaVerName")]
        public string IoFpgaVer
        {
            get { return ioFpgaVer; }
            set { ioFpgaVer = value; RaisePropertyChanged("IoFpgaVer"); }
        }

        /// <summary>
        /// Io基板側のバージョン（ リードオンリー・マークデータの保存時の対象外 ) 
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.IoBoardVer)]
        [LocalizedDisplayName("RES_IoBoardVerName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_BOARD_UNIFICATION)]
        public string IoBoardVer
        {
            // Unlike the other main, IO FPGA and head versions, this one carries a
            // TargetFunctionLimits key, as do the oscillator, POT and console properties.
            get { return ioBoardVer; }
            set { ioBoardVer = value; RaisePropertyChanged("IoBoardVer"); }
        }

        /// <summary>
        /// ヘッドFPGAのバージョン
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.HeadFpgaVer)]
        [LocalizedDisplayName("RES_HeadFpgaVerName")]
        public string HeadFpgaVer
        {
            get { return headFpgaVer; }
            set { headFpgaVer = value; RaisePropertyChanged("HeadFpgaVer"); }
        }

        /// <summary>
        /// ヘッド基板のバージョン
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.HeadBoardVer)]
        [LocalizedDisplayName("RES_HeadBoardVerName")]
        public string HeadBoardVer
        {
            get { return headBoardVer; }
            set { headBoardVer = value; RaisePropertyChanged("HeadBoardVer"); }
        }

        /// <summary>
        /// レーザーユニットFPGAのバージョン
        /// </summary>
        [PropertyOrder((int)DisplayOrder.OscillatorUnitVersion)]
        [LocalizedDisplayName("RES_LaserUnitFPGAVersionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_UNIT_INFO)]
        public string OscillatorUnitVersion
        {
            get { return this.oscillatorUnitVersion; }
            // Internal setter: only code in this assembly can assign the oscillator unit versions,
            // unlike the other strings, whose setters are public.
            internal set { this.oscillatorUnitVersion = value; RaisePropertyChanged("OscillatorUnitVersion"); }
        }

        /// <summary>
        /// レーザーユニット基板のバージョン
        /// </summary>
        [PropertyOrder((int)DisplayOrder.OscillatorUnitBoardVersion)]
        [LocalizedDisplayName("RES_LaserUnitBoardVersionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_OSCILLATOR_UNIT_INFO)]
        public string OscillatorUnitBoardVersion
        {
            get { return this.oscillatorUnitBoardVersion; }
            internal set { this.oscillatorUnitBoardVersion = value; RaisePropertyChanged("OscillatorUnitBoardVersion"); }
        }

        /// <summary>
        /// POTの バージョン（ リードオンリー・マークデータの保存時の対象外 )
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.POTVer)]
        [LocalizedDisplayName("RES_POTVersionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FRONT_DISPLAY)]
        public string POTVer
        {
            get { return potVer; }
            set { potVer = value; RaisePropertyChanged("POTVer"); }
        }

        /// <summary>
        /// コンソール機種(複数携帯接続時の切り替え用)
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ConsoleModel)]
        [LocalizedDisplayName("RES_ConsoleModelName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_CONSOLE)]
        public string ConsoleModel
        {
            get { return consoleModel; }
            // All five console properties share the FLK_CONSOLE key. Four are ordered at the end
            // of the grid, and ConsoleBoardVer is hidden.
            set { consoleModel = value; RaisePropertyChanged("ConsoleModel"); }
        }

        /// <summary>
        /// コンソールのバージョン(複数携帯接続時の切り替え用)
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ConsoleVer)]
        [LocalizedDisplayName("RES_ConsoleVersionName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_CONSOLE)]
        public string ConsoleVer
        {
            get { return consoleVer; }
            set { consoleVer = value; RaisePropertyChanged("ConsoleVer"); }
        }

        /// <summary>
        /// コンソールのシリアルNo.(複数携帯接続時の切り替え用)
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ConsoleSerial)]
        [LocalizedDisplayName("RES_ConsoleSerialName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_CONSOLE)]
        public string ConsoleSerial
        {
            get { return consoleSerial; }
            set { consoleSerial = value; RaisePropertyChanged("ConsoleSerial"); }
        }

        /// <summary>
        /// コンソールのロットNo.(複数携帯接続時の切り替え用)
        /// </summary>
        [ReadOnly(true)]
        [PropertyOrder((int)DisplayOrder.ConsoleLot)]
        [LocalizedDisplayName("RES_ConsoleLotName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_CONSOLE)]
        public string ConsoleLot
        {
            get { return consoleLot; }
            set { consoleLot = value; RaisePropertyChanged("ConsoleLot"); }
        }

        /// <summary>
        /// コンソールの基板バージョン(複数携帯接続時の切り替え用)
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_CONSOLE)]
        public string ConsoleBoardVer
        {
            get { return consoleBoardVer; }
            // Hidden from the grid and absent from DisplayOrder, but reset and cleared like the
            // other console fields.
            set { consoleBoardVer = value; RaisePropertyChanged("ConsoleBoardVer"); }
        }

        #endregion


        #region Internal Methods(mainFromから呼ばれる)

        /// <summary>
        /// OnDeserializing
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before stream values are applied and covers only the OptionalField members. The
            // seven fields without OptionalField get no reset here and take their values straight
            // from the stream.
            this.potVer = string.Empty;
            this.oscillatorUnitVersion = string.Empty;
            this.oscillatorUnitBoardVersion = string.Empty;
            this.mainMax10Ver = string.Empty;

            // The board type resets to 0, the same value InitializeFields uses.
            terminfoBoardType = 0;

            consoleModel = string.Empty;
            consoleVer = string.Empty;
            consoleSerial = string.Empty;
            consoleLot = string.Empty;
            consoleBoardVer = string.Empty;
        }

        /// <summary>
        /// Sets all seventeen fields back to empty, or 0 for the board type, by writing the fields
        /// directly, so no property-change notification is raised for any of them. Anything that
        /// tracks these values through notifications has to re-read them after this call.
        /// </summary>
        internal void InitializeFields()
        {
            this.mainFpgaVer = string.Empty;
            this.mainRl78Ver = string.Empty;
            this.mainMax10Ver = string.Empty;
            this.terminfoBoardType = 0;
            this.mainBoardVer = string.Empty;
            this.ioFpgaVer = string.Empty;
            this.ioBoardVer = string.Empty;
            this.headFpgaVer = string.Empty;
            this.headBoardVer = string.Empty;
            this.oscillatorUnitVersion = string.Empty;
            this.oscillatorUnitBoardVersion = string.Empty;
            this.potVer = string.Empty;
            this.consoleModel = string.Empty;
            this.consoleVer = string.Empty;
            this.consoleSerial = string.Empty;
            this.consoleLot = string.Empty;
            this.consoleBoardVer = string.Empty;
        }
        #endregion

    }
}
