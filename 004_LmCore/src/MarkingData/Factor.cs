/*
 * Defines the enumerations that name a laser marker's setting categories and option choices, and
 * the fixed-layout structures that describe marking vectors. Most option enums use
 * EnumDisplayNameConverter as their TypeConverter. They tag each member with a display attribute
 * whose resource key is written with nameof, so removing or renaming that resource property fails
 * the build. Members with implicit numbers take their position in the list, so inserting one
 * renumbers everything after it. The structures use sequential layout with 4-byte packing to line
 * up with a native vector library. TVVector pairs a VVectorType tag with laser conditions, a union
 * of point views and a segment number, and the tag decides which view of the union holds the data.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using LmCore.Utility;
using Properties = LmData.Properties;
#pragma warning disable 1591

namespace LmCore.MarkingData
{
	#region 定数
	/// <summary>
	/// 設定の種別
	/// </summary>
	[Serializable]
	public enum SettingType : byte
	{
		// レーザ設定
		[LocalizedEnumDisplayName(nameof(Properties.Resources.LsrBaseSetName))]
		LaserBaseSetting,                       // レーザベース設定
		/// <summary>
		/// SettingType has no explicit values, so each member is numbered by position:
		/// LaserBaseSetting is 0, LineSetting 1, GeneralSetting 2, StepRepeatSetting 3. The enum is
		/// byte-backed and Serializable, so moving or inserting a member changes the number of
		/// every member after it. The last member, CounterTotal, is 78, well inside the byte range.
		/// </summary>
		LineSetting,                            // 線設定

		// マーカ設定
		[LocalizedEnumDisplayName(nameof(Properties.Resources.GenSetName))]
		GeneralSetting,                         // ジェネラル設定
		/// <summary>
		/// The display attribute takes its key through nameof, so the compiler checks that
		/// Properties.Resources.StepSetName exists. Deleting or renaming that resource property
		/// breaks the build here, not at run time.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.StepSetName))]
		StepRepeatSetting,                      // ステップ＆タクト設定(繰り返し無し)
		/// <summary>
		/// StepRepeatSetting, StepRepeatFineAdjustSetting and StepSetting are three distinct values
		/// (3, 4 and 5). Only the first two carry a display name.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.FineAdjustmentName))]
		StepRepeatFineAdjustSetting,            // ステップ＆タクト設定(繰り返しあり) Fine-adjust情報 
		StepSetting,                            // ステップ＆タクト設定基本
		/// <summary>
		/// Only some members carry a LocalizedEnumDisplayName: the marker-settings group from
		/// GeneralSetting to EnvironmentSetting, minus a few such as StepSetting,
		/// CounterResetSetting and RankTextSetting, plus the two flying settings further down.
		/// SettingType itself declares no TypeConverter, unlike the option enums below.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.FuncCntSetName))]
		FunctionCounterSetting,                 // 機能設定カウンタ
		CounterResetSetting,                    // カウンタリセット設定
		[LocalizedEnumDisplayName(nameof(Properties.Resources.FuncDateSetName))]
		FunctionDateSetting,                    // 機能設定データ
		[LocalizedEnumDisplayName(nameof(Properties.Resources.WeekSetName))]
		WeekSetting,                            // 週設定
		[LocalizedEnumDisplayName(nameof(Properties.Resources.FuncLotSetName))]
		FunctionLotSetting,                     // 機能設定ロット
		/// <summary>
		/// FunctionLotPeriodSetting (11) sits between FunctionLotSetting (10) and
		/// FunctionRankSetting (12) and has no display attribute of its own.
		/// </summary>
		FunctionLotPeriodSetting,               // 機能設定ロット期間
		[LocalizedEnumDisplayName(nameof(Properties.Resources.FuncRankSetName))]
		FunctionRankSetting,                    // 機能設定ランク
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_RankNumberSettingName))]
		RankConditionSetting,                   // ランク条件設定
		RankTextSetting,                        // ランク文字設定
		[LocalizedEnumDisplayName(nameof(Properties.Resources.ExternOffsetSetName))]
		ExternalOffsetSetting,                  // 外部補正条件設定
		OffsetAdjustSetting,                    // オフセット微調整設定
		OperatorInputSetting,                   // 外部マーキング指示設定      
		/// <summary>
		/// EnvironmentSetting is 18. RS232CSetting follows as 19, which opens the interface group.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.EnvironmentSetName))]
		EnvironmentSetting,                     // 環境情報

		// マーカ外部インターフェース
		RS232CSetting,                          // RS232C設定
		EthernetSetting,                        // Ethernet設定
		MarkerActionSetting,                    // マーカ動作条件

		// マーカカスタマイズ設定
		TwoDimCodePatternSetting,               // 2次元コードパタン
		ALSetting,                              // オートリジェクト設定
		SoftDipSetting,                         // ソフトDIP設定
		/// <summary>
		/// EnvSysOffsetSetting is 25. It is a separate category value from EnvironmentSetting (18),
		/// even though its trailing comment ties it to the environment information.
		/// </summary>
		EnvSysOffsetSetting,                    // 環境情報のうちシステムオフセット

		// マーカ保守点検設定
		CalendarSetting,                        // カレンダ設定
		SystemInfoSetting,                      // システム情報
		PointIrradationSetting,                 // ポイント照射設定
		IOSetting,                              // 入出力確認設定
		LaserPowerDetectionLevelSetting,        // レーザ出力検査基準設定

		// レーザマーカ
		QualityAdjustSetting,                   // 高周波特性調整設定
		SystemReserveSetting,                   // システム予約
		/// <summary>
		/// Obsolete with error set to true makes any source reference to these two members a
		/// compile error, yet they stay declared. SystemReserveSetting2 keeps 33 and
		/// SystemReserveSetting3 keeps 34. Deleting them would pull VersionInfoSetting down from 35
		/// to 33 and renumber every later member. Reflection such as Enum.GetValues still returns
		/// both, because the attribute only affects compiled references.
		/// </summary>
		[Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)] SystemReserveSetting2,
		[Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)] SystemReserveSetting3,
		VersionInfoSetting,                     // バージョン情報
		LaserADJSetting,                        // レーザ調整設定
		TickleADJ,                              // くすぐり調整設定
		LaserIrradiation,                       // レーザー照射設定
		LinearityTest,                          // 線形テスト設定
		CurrentValADJ,                          // 電流立ち上がり調整設定
		HighPrfTest,                            // 高周波特性調整設定
		StartUpTest,                            // 処理開始時テスト設定
		Aging,                                  // エージング設定
		BluetoothSetting,						// Bluetooth設定
		LPCommandConnection,					// LPコマンド接続設定
		CodeReaderConnection,					// コードリーダ接続設定
		TelegraphFormat,						// 電文フォーマット接続設定
		ImageProcessor,							// 画像処理
		CounterFinishOutputSetting,				// 指定個数完了出力設定
		PowerCorrectionSetting,					// 出力補正設定
		PowerCorrectionParameterSetting,		// 出力補正パラメータ設定
		DistortionCorrection,                   // 歪み補正設定
		FThetaOffset,                           // FΘ補正オフセット量設定
		InplaneEveness,                         // Inplane均一性
		SpaceEveness,                           // Space均一性
		/// <summary>
		/// FlyingSetting (56) and CommonFlyingSetting (57) are the only members after
		/// EnvironmentSetting that carry a display name.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.IntervalFlyingSetName))]
		FlyingSetting,                          // インターバル固定フライング設定
		[LocalizedEnumDisplayName(nameof(Properties.Resources.CommonFlyingSetName))]
		CommonFlyingSetting,                    // 共通フライング設定
		AxisTransformSetting,                   // 軸変換設定
		CompatibilitySetting,					// 互換設定
		DipSwitchInfoSetting,                   // DIPスイッチ情報
		ProfinetSetting,						// Profinet通信設定
		LookupListSetting,			            // ルックアップリスト設定
		LookupListItem,							// ルックアップリスト項目
		PointRadiationElement,					// ポイント照射要素
		EtherNetIpSetting,                      // EtherNet/IP 通信設定
		OscillatorInfo,                         // QS情報
		OscillatorAlarmInfo,                    // QSアラーム情報
		CustomShapeElement,						// カスタムシェイプ要素 
		ThreeDimensionalShape,					// 三次元形状
		TimeZoneSetting,						// 時刻表示設定
		OscillatorErrorSignalInfo,              // OSCエラー状態信号情報
		CommonFinderSetting,					// 共通ファインダー情報
		FinderSetting,                          // ファインダー設定
		ConsoleSetting,                         // コンソールログ設定
		/// <summary>
		/// New categories belong after the last member, as StockCount (76), FunctionOperator (77)
		/// and CounterTotal (78) are placed. Adding them anywhere else changes the numbers already
		/// assigned to later members.
		/// </summary>
		ExternalDisplacementSensorSetting,      // 外部変位センサ設定

		/// <summary>Stock count setting.</summary>
		StockCount,

		/// <summary>Function operator setting.</summary>
		FunctionOperator,

		/// <summary>Counter total setting.</summary>
		CounterTotal,
	}

	/// <summary>
	/// Marking is pinned to 0 and Processing follows as 1. Processing is tagged with
	/// FLK_SMARTSETTING_PROCESSING, the same function-limit key that both members of
	/// SmartSettingUsageOptionsForProcessing carry. Marking has no such tag.
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum SmartSettingModeOptions
	{
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SmartSettingMode_Marking))]
		Marking = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SmartSettingMode_Processing))]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_SMARTSETTING_PROCESSING)]
		Processing,
	}
	/// <summary>
	/// SurfaceStripping is 0 and ShieldedCableCutting is 1. Both carry the same processing
	/// function-limit key as SmartSettingModeOptions.Processing.
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum SmartSettingUsageOptionsForProcessing
	{
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SurfaceStripping))]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_SMARTSETTING_PROCESSING)]
		SurfaceStripping = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_ShieldedCableCutting))]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_SMARTSETTING_PROCESSING)]
		ShieldedCableCutting,
	}

	/// <summary>
	/// スキップマーキング
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum SkipMarking
	{
		/// <summary>
		/// None, Skip1Cell and Skip2Cells take 0, 1 and 2 implicitly, so each value equals the cell
		/// count in its name. The zero default is None.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SkipMarkingNoneName))]
		None,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SkipMarkingSkip1CellName))]
		Skip1Cell,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SkipMarkingSkip2CellsName))]
		Skip2Cells, 
	}

	/// <summary>
	/// StepMarking　 
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StepAdjustKind
	{
		/// <summary>
		/// Adjust is 0 and MarkOff is 1 by position, so a zero-filled value reads as Adjust.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.AdjustName))]
		Adjust,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.MarkOffAdjustName))]
		MarkOff,
	}

	/// <summary>
	/// 対象別調整方法
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StepAdjustTargetKind
	{
		/// <summary>
		/// StepAdjustTargetKind has explicit, non-contiguous numbers. Single is 0 and Rows, Cols
		/// and Rect are 3, 4 and 5, with nothing at 1 or 2. A range check written as 0 to 3 would
		/// accept undefined values and reject Cols and Rect.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SingleAdjustName))]
		Single = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RowAdjustName))]
		Rows = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.ColAdjustName))]
		Cols = 4,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RectAdjustName))]
		Rect = 5,
	}

	/// <summary>
	/// ステップ＆リピート：アンカー位置　
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StepRepeatAnchor
	{
		/// <summary>
		/// StepRepeatAnchor starts its corners at 0. StepRepeatCountAnchorOption below puts
		/// BasePosition at 0 and shifts each corner up by one. A plain cast between the two enums
		/// therefore lands on a different corner: StepRepeatAnchor.RightTop (1) cast becomes
		/// StepRepeatCountAnchorOption.LeftTop (1).
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorLeftTopName))]
		LeftTop = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorRightTopName))]
		RightTop = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorLeftBottomName))]
		LeftBottom = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorRightBottomName))]
		RightBottom = 3,
	}

	/// <summary>
	/// ステップ＆リピート：カウント位置
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StepRepeatCountAnchorOption
	{
		/// <summary>
		/// The corners reuse StepRepeatAnchor's resource keys, so both lists show the same corner
		/// labels. Converting a corner from StepRepeatAnchor means adding 1, for example LeftBottom
		/// 2 becomes 3. BasePosition (0) has no counterpart there.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.BasePositionName))]
		BasePosition = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorLeftTopName))]
		LeftTop = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorRightTopName))]
		RightTop = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorLeftBottomName))]
		LeftBottom = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRAnchorRightBottomName))]
		RightBottom = 4,
	}

	/// <summary>
	/// ステップ＆リピート：マーキングオプション
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StepRepeatCountOption
	{
		/// <summary>
		/// None is 0 and CountMarkOffStep is 1, so the zero default means no count option.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRCountOptionNoneName))]
		None = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRCountOptionCountMarkOffName))]
		CountMarkOffStep = 1,
	}

	/// <summary>
	/// ステップ＆リピート：マーキング方向　 
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StepRepeatMarkDirection
	{
		/// <summary>
		/// Horizontal is 0 and Vertical is 1, with zero as the default direction.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRMarkDirHorizontalName))]
		Horizontal = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.SRMarkDirVerticalName))]
		Vertical = 1,
	}

	/// <summary>
	/// トリガーモード
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TriggerModeOptions
	{
		/// <summary>
		/// Single is 0 and Continuous 1, while Step is set explicitly to 3, leaving 2 unassigned.
		/// Step has no display attribute, unlike the other two members.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TriggerModeSingleTriggerName))]
		Single = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TriggerModeContinuousTriggerName))]
		Continuous = 1,
		/// <summary>Step.</summary>
		Step = 3,
	}

	/// <summary>
	///  モード
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum SmartLaserSettingUsage
	{
		/// <summary>
		/// Each member has an explicit hex value, running without gaps from 0x00 to 0x16 (0 to 22)
		/// in declaration order. The next free value is 0x17.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.Pcb_LeaveResistName))]
		Pcb_LeaveResist = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.Pcb_ExposePatternName))]
		Pcb_ExposePattern = 0x01,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.Discrete_ICName))]
		Epoxy = 0x02,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.Plastic_BlackName))]
		Plastic_Black = 0x03,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.ProductPackage_SkipMarkingName))]
		ProductPackage_SkipMarking = 0x04,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.ProductPackage_SingeName))]
		ProductPackage_Singe = 0x05,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.ProductPackage_SkipMarkingName))]
		Paper = 0x06,
		/// <summary>
		/// The aluminium and iron or stainless members bind to resource keys named LowRelief and
		/// HighRelief. Shallow pairs with Low and Deep with High when tracing a member to its
		/// label.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Alx_LowRelief))]
		Al_ShallowEngraving = 0x07,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Alx_HighRelief))]
		Al_DeepEngraving = 0x08,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Sus_LowRelief))]
		Fe_SS_ShallowEngraving = 0x09,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Sus_HighRelief))]
		Fe_SS_DeepEngraving = 0x0A,
		/// <summary>
		/// The plastic members come in Black and White pairs with consecutive values. ABS_Black is
		/// 0x0B and ABS_White 0x0C, up to PC_White at 0x14. PET (0x15) and LCP_Black (0x16) stand
		/// alone.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Abs_Black))]
		ABS_Black = 0x0B,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Abs_White))]
		ABS_White = 0x0C,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pbt_Black))]
		PBT_Black = 0x0D,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pbt_White))]
		PBT_White = 0x0E,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pom_Black))]
		POM_Black = 0x0F,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pom_White))]
		POM_White = 0x10,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pp_Black))]
		PP_Black = 0x11,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pp_White))]
		PP_White = 0x12,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pc_Black))]
		PC_Black = 0x13,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pc_White))]
		PC_White = 0x14,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Pet))]
		PET = 0x15,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Lcp_Black))]
		LCP_Black = 0x16,
	}

	/// <summary>
	/// スポットスキャンフィールド補正
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum SpotUniformityMode : byte
	{
		/// <summary>
		/// 補正なし
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.DisabledName))]
		None = 0x00,
		/// <summary>
		/// 近傍領域
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_NearArea))]
		NearArea = 0x01,
		/// <summary>
		/// 基準領域
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_BaseArea))]
		BaseArea = 0x02,
		/// <summary>
		/// 遠方領域
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FarArea))]
		FarArea = 0x03,
		/// <summary>
		/// Tap delay control. A legacy ZLM file that selects it is converted with None instead.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TapDelayControl))]
		TapDelayControl = 0x04
	}

	/// <summary>
	/// 開始コード
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StartCodeExistence
	{
		/// <summary>
		/// EXISTENCE gets a FixedEnumDisplayName with the literal text STX instead of a resource
		/// key, so its label stays the same in every language. NON_EXISTENCE is localized.
		/// EXISTENCE is 0, which makes it the zero default.
		/// </summary>
		[FixedEnumDisplayName("STX", false)]
		EXISTENCE = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.NonExistenceName))]
		NON_EXISTENCE = 0x01,
	}

	/// <summary>
	/// 終了コード
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum AIPStatus
	{
		/// <summary>
		/// The four states take 0 to 3 in the order given by their resource keys: waiting to
		/// receive, receiving, processing, waiting to send. WAIT is the zero default.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_WaitingReceive))]
		WAIT = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Receiving))]
		INPUT = 0x01,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Processing))]
		PROCESS = 0x02,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_WaitingSend))]
		SENDWAIT = 0x03,
	}

	/// <summary>
	/// ワーク検出センサー入
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum WorkDetectSensorIn
	{
		/// <summary>
		/// NO_USE is 0 and USE is 1, so a default or zero-filled value leaves work detection off.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TargetDetectionInDisable))]
		NO_USE = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TargetDetectionInEnable))]
		USE = 0x01,
	}

	/// <summary>
	/// コード読み取り
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum CodeReader
	{
		/// <summary>
		/// Disable is 0, so the default reads no code. BeforeMarking (1) and AfterMarking (2)
		/// choose when reading happens relative to marking.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_CodeReadDisable))]
		Disable = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_CodeReadBeforeMarking))]
		BeforeMarking = 0x01,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_CodeReadAfterMarking))]
		AfterMarking = 0x02,
	}

	/// <summary>
	/// オートリジェクト：オートリジェクト機能
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum AutoScrap
	{
		/// <summary>
		/// Disable is 0. The two enabled modes differ only in whether a tolerance applies: 1
		/// without and 2 with. Any non-zero value is therefore one of the two enabled modes.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_AutoScrapDisable))]
		Disable = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_AutoScrapToleranceDisable))]
		AutoScrapToleranceDisable = 0x01,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_AutoScrapToleranceEnable))]
		AutoScrapToleranceEnable = 0x02,
	}

	/// <summary>
	/// オートリジェクト：カウンタ解除
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum AutoScrapCounterReset
	{
		/// <summary>
		/// SingleCount is 0 and ContinuousCount is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_AutoScrapCounterResetSingleCount))]
		SingleCount = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_AutoScrapCounterResetContinuousCount))]
		ContinuousCount = 0x01,
	}

	/// <summary>
	/// ヘッドサイズ
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum HeadSize
	{
		/// <summary>
		/// No explicit values: Disabled is 0, TargetHeight 1, DataSize 2. Disabled reuses the
		/// shared DisabledName resource.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.DisabledName))]
		Disabled,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_HeadSizeTargetHeight))]
		TargetHeight,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_HeadSizeDataSize))]
		DataSize,
	}

	/// <summary>
	/// ストップビット
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum StopBitsType : byte
	{
		/// <summary>
		/// StopBitsType is byte-backed and stores one less than the count shown in its fixed
		/// labels. Stop1 is 0x00 and displays as 1. Stop2 is 0x01 and displays as 2. The labels are
		/// literal text, not resources.
		/// </summary>
		[FixedEnumDisplayName("1", false)]
		Stop1 = 0x00,
		[FixedEnumDisplayName("2", false)]
		Stop2 = 0x01,
	}

	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum RS232CAutoReset
	{
		/// <summary>
		/// Disable is 0 and Enable is 1, so auto reset is off by default.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_RS232CAutoResetDisable))]
		Disable = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_RS232CAutoResetEnable))]
		Enable = 0x01,
	}

	/// <summary>
	/// アラーム状態信号
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum AlarmStateSignal
	{
		/// <summary>
		/// AlarmWithoutSignal is 0 and AlarmWithSignal is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_AlarmStateSignalAlarmWithoutSignal))]
		AlarmWithoutSignal = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_AlarmStateSignalAlarmWithSignal))]
		AlarmWithSignal = 0x01,
	}

	/// <summary>
	/// 出力信号　
	/// </summary>
  [TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum OutputSignal
	{
		/// <summary>
		/// Each output function has an explicit hex value, and the values run contiguously from
		/// 0x00 to 0x4A, 75 members in all. The letter after Signal in each name repeats across the
		/// list, so identify members by value or full name.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalAAlarmName))]
		SignalAAlarm = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalBModeSeparateName))]
		SignalBModeSeparate = 0x01,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalCReady))]
		SignalCReady = 0x02,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalDTimeHoldName))]
		SignalDTimeHold = 0x03,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalEFileReadName))]
		SignalEFileRead = 0x04,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalFMarking))]
		SignalFMarking = 0x05,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalGComparisonResult))]
		SignalGComparisonResult = 0x06,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalHCounterResetName))]
		SignalHCounterReset = 0x07,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalISpoolingStatusName))]
		SignalISpoolingStatus = 0x08,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalJSpoolingFlagName))]
		SignalJSpoolingFlag = 0x09,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalKReadingIntervalNotificationName))]
		SignalKReadingIntervalNotification = 0x0A,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalLPostProcessingEndName))]
		SignalLPostProcessingEnd = 0x0B,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalMWorkDetectionName))]
		SignalMWorkDetection = 0x0C,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalNReadingReadyNotificationName))]
		SignalNReadingReadyNotification = 0x0D,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalOBusyName))]
		SignalOBusy = 0x0E,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalPAllowHeadDataSwitching))]
		SignalPAllowHeadDataSwitching = 0x0F,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalBandICounterFinishName))]
		SignalBandICounterFinish = 0x10,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalEJobModeFinishName))]
		SignalEJobModeFinish = 0x11,
		/// <summary>
		/// Two members refer to checksum collation: this one at 0x12 and
		/// SignalCheckSumCollateResult at 0x35. They are different values with different resource
		/// keys.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalFCheckSumCollateResultName))]
		SignalFCheckSumCollateResult = 0x12,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalQSFaultName))]
		SignalQSFault = 0x13,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalIBaseBandInputName))]
		SignalIBaseBandInput = 0x14,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalJEndXYReturnName))]
		SignalJEndXYReturn = 0x15,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalKXYStageReadyName))]
		SignalKXYStageReady = 0x16,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalLMarkingExtensionName))]
		SignalLMarkingExtension = 0x17,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalMImageProcessEndName))]
		SignalMImageProcessEnd = 0x18,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalNAlignmentDischargeRequestName))]
		SignalNAlignmentDischargeRequest = 0x19,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalONoChargeName))]
		SignalONoCharge = 0x1A,
		/// <summary>
		/// The ten PLC outputs SignalBPLC1 to SignalKPLC10 occupy 0x1B to 0x24 in order, so PLC
		/// output n is 0x1A + n. For example, PLC7 is 0x1A + 7 = 0x21.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalBPLC1Name))]
		SignalBPLC1 = 0x1B,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalCPLC2Name))]
		SignalCPLC2 = 0x1C,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalDPLC3Name))]
		SignalDPLC3 = 0x1D,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalEPLC4Name))]
		SignalEPLC4 = 0x1E,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalFPLC5Name))]
		SignalFPLC5 = 0x1F,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalGPLC6Name))]
		SignalGPLC6 = 0x20,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalHPLC7Name))]
		SignalHPLC7 = 0x21,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalIPLC8Name))]
		SignalIPLC8 = 0x22,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalJPLC9Name))]
		SignalJPLC9 = 0x23,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalKPLC10Name))]
		SignalKPLC10 = 0x24,
		/// <summary>
		/// Style errors 1 to 6 sit at 0x25 to 0x2A, so style error n is 0x24 + n. For example,
		/// StyleError6 is 0x2A.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalLStyleError1Name))]
		SignalLStyleError1 = 0x25,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalMStyleError2Name))]
		SignalMStyleError2 = 0x26,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalNStyleError3Name))]
		SignalNStyleError3 = 0x27,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalOStyleError4Name))]
		SignalOStyleError4 = 0x28,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalPStyleError5Name))]
		SignalPStyleError5 = 0x29,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalQStyleError6Name))]
		SignalQStyleError6 = 0x2A,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalRRunStartName))]
		SignalRRunStart = 0x2B,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalSStyleReadEndName))]
		SignalSStyleReadEnd = 0x2C,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTCounterFinishName))]
		SignalTCounterFinish = 0x2D,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalUCounterLimitName))]
		SignalUCounterLimit = 0x2E,
		/// <summary>
		/// Mark errors 1 to 6 sit at 0x2F to 0x34, so mark error n is 0x2E + n. For example,
		/// MarkError1 is 0x2F.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalVMarkError1Name))]
		SignalVMarkError1 = 0x2F,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalWMarkError2Name))]
		SignalWMarkError2 = 0x30,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalXMarkError3Name))]
		SignalXMarkError3 = 0x31,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalYMarkError4Name))]
		SignalYMarkError4 = 0x32,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalZMarkError5Name))]
		SignalZMarkError5 = 0x33,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalAAMarkError6Name))]
		SignalAAMarkError6 = 0x34,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalCheckSumCollateResultName))]
		SignalCheckSumCollateResult = 0x35,
		/// <summary>
		/// Teaching errors 1 to 5 occupy 0x36 to 0x3A, so teaching error n is 0x35 + n.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTeachingError1Name))]
		SignalTeachingError1 = 0x36,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTeachingError2Name))]
		SignalTeachingError2 = 0x37,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTeachingError3Name))]
		SignalTeachingError3 = 0x38,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTeachingError4Name))]
		SignalTeachingError4 = 0x39,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTeachingError5Name))]
		SignalTeachingError5 = 0x3A,
		/// <summary>
		/// The six result warnings occupy 0x3B to 0x40, so warning n is 0x3A + n. For example,
		/// warning 6 is 0x40.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalBCResultWarning1Name))]
		SignalBCResultWarning1 = 0x3B,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalCCResultWarning2Name))]
		SignalCCResultWarning2 = 0x3C,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalDCResultWarning3Name))]
		SignalDCResultWarning3 = 0x3D,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalECResultWarning4Name))]
		SignalECResultWarning4 = 0x3E,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalFCResultWarning5Name))]
		SignalFCResultWarning5 = 0x3F,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalGCResultWarning6Name))]
		SignalGCResultWarning6 = 0x40,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTeachingWarning1Name))]
		SignalTeachingWarning1 = 0x41,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalTeachingWarning2Name))]
		SignalTeachingWarning2 = 0x42,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalW2DReadFinishName))]
		SignalW2DReadFinish = 0x43,
		/// <summary>
		/// The five read warnings occupy 0x44 to 0x48, right after SignalW2DReadFinish at 0x43, so
		/// read warning n is 0x43 + n.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalR2DReadWarning1Name))]
		SignalR2DReadWarning1 = 0x44,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalS2DReadWarning2Name))]
		SignalS2DReadWarning2 = 0x45,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalT2DReadWarning3Name))]
		SignalT2DReadWarning3 = 0x46,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalU2DReadWarning4Name))]
		SignalU2DReadWarning4 = 0x47,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalV2DReadWarning5Name))]
		SignalV2DReadWarning5 = 0x48,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalAUTON_GClearName))]
		SignalAUTON_GClear = 0x49,
		/// <summary>
		/// SignalBNextStop closes the list at 0x4A. The next free value is 0x4B.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_SignalBNextStopName))]
		SignalBNextStop = 0x4A,
	}

	/// <summary>
	/// 制御方式
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum CtlType
	{
		/// <summary>
		/// HighType is 0 and LowType is 1, so the zero default selects the high type.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_ControlTypeHigh))]
		HighType = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_ControlTypeLow))]
		LowType = 1,
	}

	/// <summary>
	/// 完了出力方法
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum CounterReleaseMethod
	{
		/// <summary>
		/// OutputSignalUntilReset is 0 and OutputSignalForAnyAmountOfTime is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_CounterReleaseMethodOutputSignalUntilReset))]
		OutputSignalUntilReset = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_CounterReleaseMethodOutputSignalForAnyAmountOfTime))]
		OutputSignalForAnyAmountOfTime = 1,
	}

	/// <summary>
	/// フライングシグナル
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum FlyingSignalOptions
	{
		/// <summary>
		/// Sensor signal is 0 and encoder signal is 1. Member names are used exactly as declared,
		/// including their spelling.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingSignalOptionsSensorSignal))]
		OptionsFlyingSignalSensorSignal = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingSignalOptionsEncoderSignal))]
		OptionsFlyingSignalEncorderSingal = 0x01,
	}

	/// <summary>
	/// フライング遅延時間
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum FlyingDelayTimeOptions
	{
		/// <summary>
		/// A fixed delay is 0 and a delay taken from the sensor signal interval is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingDelayTimeOptionsFixed))]
		OptionsFlyingDelayTimeFixed = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingDelayTimeOptionsSensorSignalInterval))]
		OptionsFlyingDelayTimeSensorSignalInterval = 0x01,
	}

	/// <summary>
	/// フライング遅延時間判定
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum FlyingDelayTimeJudgmentOptions
	{
		/// <summary>
		/// Short is 0 and Long is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingDelayTimeJudgmentOptionsShort))]
		OptionsFlyingDelayTimeJudgmentShort = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingDelayTimeJudgmentOptionsLong))]
		OptionsFlyingDelayTimeJudgmentLong = 0x01,
	}

	/// <summary>
	/// フライング対象ワークインターバル取得
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum FlyingTargetWorkIntervalAcqOptions
	{
		/// <summary>
		/// Acquiring the interval before each work is 0 and before the first work only is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingTargetWorkIntervalAcqOptionsAcquireBeforeEachWork))]
		OptionsFlyingTargetWorkIntervalAcqAcquireBeforeEachWork = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FlyingTargetWorkIntervalAcqOptionsAcquireBeforeFirstWork))]
		OptionsFlyingTargetWorkIntervalAcqAcquireBeforeFirstWork = 0x01,
	}

	/// <summary>
	/// 2Dフィールド方向
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum FieldDirection
	{
		/// <summary>
		/// The work movement direction is 0 and the reverse direction is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FieldDirectionWorkMovementDirection))]
		WorkMovementDirection = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_FieldDirectionReverseDirection))]
		ReverseDirection = 1,
	}

	/// <summary>
	/// 信号入力タイミング
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum SignalInputTiming
	{
		[LocalizedEnumDisplayName(nameof(Properties.Resources.NoUseName))]
		Once = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.UseName))]
		EachAction = 1,
	}

	/// <summary>
	/// 接線方向
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TangentialDirectionType : byte
	{
		/// <summary>
		/// TangentialDirectionType is byte-backed, with PLUS at 0x00 and MINUS at 0x01. Unlike its
		/// neighbours, its members carry no display attribute.
		/// </summary>
		PLUS = 0x00,
		MINUS = 0x01,
	}

	/// <summary>
	/// 文字の円弧方向
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TextCurveDirection
	{
		/// <summary>
		/// Outward is 0 and Inward is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextDirectionOutwardName))]
		Outward = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextDirectionInwardName))]
		Inward = 1,
	}

	/// <summary>
	/// 文字カーニング
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TextKerning
	{
		/// <summary>
		/// Level1 to Level3 are 0 to 2. That is one less than the TextLayout values Proportional1
		/// to Proportional3 (1 to 3), whose resource keys they reuse. Moving between the two enums
		/// needs that offset: TextLayout.Proportional2 (2) matches TextKerning.Level2 (1) by label.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutProportional1Name))]
		Level1 = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutProportional2Name))]
		Level2 = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutProportional3Name))]
		Level3 = 2,
		/// <summary>
		/// No kerning level given; sent to the vector engine as -1. Not offered in the grid.
		/// </summary>
		[Browsable(false)]
		NoKerning = -1,
	}

	/// <summary>
	/// 文字配置
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TextLayout
	{
		/// <summary>
		/// Fixed is 0, the three proportional levels are 1 to 3, and Justified is 4.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutFixedName))]
		Fixed = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutProportional1Name))]
		Proportional1 = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutProportional2Name))]
		Proportional2 = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutProportional3Name))]
		Proportional3 = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutJustifiedName))]
		Justified = 4,
	}

	/// <summary>
	/// 文字の水平基準位置
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TextOrigin
	{
		/// <summary>
		/// Left, Center and Right (0 to 2) have display names. FirstShort (3) and LastShort (4) do
		/// not.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextOriginLeftName))]
		Left = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextOriginCenterName))]
		Center = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextOriginRightName))]
		Right = 2,
		/// <summary>First, short.</summary>
		FirstShort = 3,
		/// <summary>Last, short.</summary>
		LastShort = 4,
	}

	/// <summary>
	/// 文字形状
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TextShape
	{
		/// <summary>
		/// Value 1 is not assigned: Straight is 0 and the arcs start at 2. ArcOutward 2 and
		/// ArcInward 3 match TrueTypeShape's numbers. The by-length arcs (4, 5) are tagged with
		/// FLK_FEATURE_V2000_1. Members 6 to 8 have no display name.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextShapeStraightName))]
		Straight = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TextShapeArcOutwardByAngleName))]
		ArcOutward = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TextShapeArcInwardByAngleName))]
		ArcInward = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TextShapeArcOutwardByLengthName))]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
		ArcOutwardByLength = 4,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TextShapeArcInwardByLengthName))]
		[TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
		ArcInwardByLength = 5,
		/// <summary>Arc whose spacing MarkingFileInvalidation turns into CharStep.</summary>
		Arc = 6,
		/// <summary>Reversed arc, handled like Arc.</summary>
		ArcRev = 7,
		/// <summary>Text stuck to the inner side; grouped with the fixed (by angle) shapes.</summary>
		StickToInner = 8,
	}

	/// <summary>
	/// 文字の垂直基準位置
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TextVertOrigin
	{
		/// <summary>
		/// FirstLine, Top, Middle and Bottom are 0 to 3. TrueTypeVOrigin uses the same numbers and
		/// resource keys, so a value keeps its meaning when cast between the two.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginFirstLineName))]
		FirstLine = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginTopName))]
		Top = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginMiddleName))]
		Middle = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginBottomName))]
		Bottom = 3,
	}

	/// <summary>
	/// 三次元形状の種類
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum ThreeDimensionalShapeType
	{
		/// <summary>
		/// Plane to Sphere (0 to 4) carry display names. Members 5 to 7 follow without them, and
		/// FocalPointConstant jumps to 10, leaving 8 and 9 unassigned.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Plane))]
		Plane = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Cylinder))]
		Cylinder = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_HorizontalCone))]
		HorizontalCone = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_VerticalCone))]
		VerticalCone = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_Sphere))]
		Sphere = 4,
		/// <summary>Vertical cylinder; its two diameters are the upper and the lower one.</summary>
		VerticalCylinder = 5,
		/// <summary>Vertical rotary cylinder; its two diameters are the upper and the lower one.</summary>
		VerticalRotaryCylinder = 6,
		/// <summary>Vertical rotary cone.</summary>
		VerticalRotaryCone = 7,
		/// <summary>Constant focal point.</summary>
		FocalPointConstant = 10,
	}

	/// <summary>
	/// タイムホールド制御方式
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TimeHoldControlType
	{
		/// <summary>
		/// Default is 0 and TimeSpecified is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TimeHoldControlType_Default))]
		Default = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TimeHoldControlType_TimeSpecified))]
		TimeSpecified = 1,
	}

	/// <summary>
	/// TrueType：水平基準位置
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TrueTypeHOrigin
	{
		/// <summary>
		/// Left, Center and Right match TextOrigin's values 0 to 2 and resource keys. TextOrigin's
		/// FirstShort and LastShort (3, 4) have no counterpart here.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextOriginLeftName))]
		Left = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextOriginCenterName))]
		Center = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextOriginRightName))]
		Right = 2,
	}

	/// <summary>
	/// TrueType：ハッチング方向
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TrueTypeHatchingDirection
	{
		/// <summary>
		/// Horizontal directions take 0 to 2 and vertical directions 3 to 5. The one-way members
		/// borrow labels from the two-dimensional code direction resources, while the two
		/// bidirectional members have their own keys. TwoDimCodeVerticalDirection restarts at 0, so
		/// TopToBottom is 3 here but 0 there.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeHorizontalDirectionLeftToRightName))]
		LeftToRight = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeHorizontalDirectionRightToLeftName))]
		RightToLeft = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TrueTypeHatchingDirectionHorizontalBidirectionName))]
		HorizontalBidirection = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeVerticalDirectionTopToBottomName))]
		TopToBottom = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeVerticalDirectionBottomToTopName))]
		BottomToTop = 4,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TrueTypeHatchingDirectionVerticalBidirectionName))]
		VerticalBidirection = 5,
	}

	/// <summary>
	/// TrueType：文字配置
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TrueTypeLayout
	{
		/// <summary>
		/// Fixed (0) and Justified use TextLayout's resource keys, but Justified is 2 here and 4
		/// there. A cast turns TrueTypeLayout.Justified (2) into TextLayout.Proportional2.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutFixedName))]
		Fixed = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TrueTypeLayoutProportionalName))]
		Proportional = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextLayoutJustifiedName))]
		Justified = 2,
	}

	/// <summary>
	/// TrueType：文字形状
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TrueTypeShape
	{
		/// <summary>
		/// Value 1 is unassigned, as in TextShape. The arcs use the TextShapeArcOutwardName and
		/// TextShapeArcInwardName keys rather than TextShape's by-angle keys.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextShapeStraightName))]
		StraightHorizontal = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextShapeArcOutwardName))]
		ArcOutward = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextShapeArcInwardName))]
		ArcInward = 3,
	}

	/// <summary>
	/// TrueType：垂直基準位置
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TrueTypeVOrigin
	{
		/// <summary>
		/// FirstLine is 0 through Bottom at 3, the same numbers and resource keys as
		/// TextVertOrigin.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginFirstLineName))]
		FirstLine = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginTopName))]
		Top = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginMiddleName))]
		Middle = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TextVertOriginBottomName))]
		Bottom = 3,
	}

	/// <summary>
	/// 2次元コード：水平方向
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TwoDimCodeHorizontalDirection
	{
		/// <summary>
		/// LeftToRight is 0, RightToLeft 1 and Bidirection 2. The two one-way values match
		/// TrueTypeHatchingDirection.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeHorizontalDirectionLeftToRightName))]
		LeftToRight = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeHorizontalDirectionRightToLeftName))]
		RightToLeft = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeHorizontalDirectionBidirectionName))]
		Bidirection = 2,
	}

	/// <summary>
	/// 2次元コード：パタン
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TwoDimCodePatternType
	{
		/// <summary>
		/// Font to RasterVertical are 0 to 6 and carry display names. RoundCorner (7) has none.
		/// Dots is labelled through the Spot resource key.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodePatternTypeFontName))]
		Font = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodePatternTypeHorizontalName))]
		Horizontal = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodePatternTypeVerticalName))]
		Vertical = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodePatternTypeSpotName))]
		Dots = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodePatternTypeCircleName))]
		Circle = 4,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodePatternTypeHorizontalContinuousName))]
		RasterHorizontal = 5,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodePatternTypeRasterVerticalName))]
		RasterVertical = 6,
		/// <summary>Modules with rounded corners.</summary>
		RoundCorner = 7,
	}

	/// <summary>
	/// 2次元コード：クワイエットゾーン塗りつぶし
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TwoDimCodeQuietZoneFill
	{
		/// <summary>
		/// None is 0, LightModule 1 and Pattern1 to Pattern3 are 2 to 4. BLACK_IMAGE (5) has no
		/// display name.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TwoDimCodeQuietZoneFillNoneName))]
		None = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TwoDimCodeQuietZoneFillLightModuleName))]
		LightModule = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TwoDimCodeQuietZoneFillPattern1Name))]
		Pattern1 = 2,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TwoDimCodeQuietZoneFillPattern2Name))]
		Pattern2 = 3,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TwoDimCodeQuietZoneFillPattern3Name))]
		Pattern3 = 4,
		/// <summary>Black image.</summary>
		BLACK_IMAGE = 5,
	}

	/// <summary>
	/// 2次元コード：クワイエットゾーンサイズ
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TwoDimCodeQuietZoneSize
	{
		/// <summary>
		/// Auto is 0, so a default quiet zone size is automatic. Specify is 1.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TwoDimCodeQuietZoneSizeAutoName))]
		Auto = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_TwoDimCodeQuietZoneSizeSpecifyName))]
		Specify = 1,
	}

	/// <summary>
	/// 2次元コード：垂直方向
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TwoDimCodeVerticalDirection
	{
		/// <summary>
		/// TopToBottom is 0, BottomToTop 1 and Bidirection 2, mirroring the horizontal enum's
		/// layout.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeVerticalDirectionTopToBottomName))]
		TopToBottom = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeVerticalDirectionBottomToTopName))]
		BottomToTop = 1,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.TwoDimCodeVerticalDirectionBidirectionName))]
		Bidirection = 2,
	}

	/// <summary>
	/// VGA解像度
	/// </summary>
	[TypeConverter(typeof(SortedEnumDisplayNameConverter))]
	public enum VgaResolutionType
	{
		/// <summary>
		/// VgaResolutionType uses SortedEnumDisplayNameConverter. Only its first two members carry
		/// a display name, each with an extra numeric argument (0 and 1). Xga (2) and Vga (3) carry
		/// no attribute.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_VgaResolution1280x1024Name), 0)]
		Type1280x1024 = 0,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.RES_VgaResolution1440x900Name), 1)]
		Type1440x900 = 1,
		/// <summary>XGA.</summary>
		Xga = 2,
		/// <summary>VGA.</summary>
		Vga = 3,
	}

	/// <summary>
	/// XYステージ連動
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum XYStageCoupledType : byte
	{
		/// <summary>
		/// Zero means enabled here: Enable is 0x00 and Disable is 0x01. A default or zero-filled
		/// byte therefore reads as Enable.
		/// </summary>
		[LocalizedEnumDisplayName(nameof(Properties.Resources.EnabledName))]
		Enable = 0x00,
		[LocalizedEnumDisplayName(nameof(Properties.Resources.DisabledName))]
		Disable = 0x01,
	}

	#endregion 定数

	#region 構造体

	/// <summary>
	/// スポット
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TVSpot
	{   // 12byte
		/// <summary>
		/// 滞留時間
		/// </summary>
		public uint time;
		/// <summary>
		/// スポット
		/// </summary>
		public TVPoint p;
	}

	/// <summary>
	/// ライン
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TVLine
	{	// 16byte
		/// <summary>
		/// 始点
		/// </summary>
		public TVPoint p0;
		/// <summary>
		/// 終点
		/// </summary>
		public TVPoint p1;
	}

	/// <summary>
	/// ベジェ
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TVBezier
	{	// 32byte
		/// <summary>
		/// ベジェ曲線の端点
		/// </summary>
		public TVPoint p0;
		/// <summary>
		/// ベジェ曲線の制御点
		/// </summary>
		public TVPoint p1;
		/// <summary>
		/// ベジェ曲線の制御点
		/// </summary>
		public TVPoint p2;
		/// <summary>
		/// ベジェ曲線の端点
		/// </summary>
		public TVPoint p3;
	}

	/// <summary>
	/// スプライン
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TVSpline
	{	// 32byte
		/// <summary>
		/// スプライン曲線の端点
		/// </summary>
		public TVPoint p0;
		/// <summary>
		/// スプライン曲線の端点
		/// </summary>
		public TVPoint p1;
		/// <summary>
		/// なめらかな自由曲線上の座標点
		/// </summary>
		public TVPoint p2;
		/// <summary>
		/// なめらかな自由曲線上の座標点
		/// </summary>
		public TVPoint p3;
	}

	/// <summary>
	/// レーザ条件
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TVMod
	{   // 8byte
		/// <summary>
		/// 出力値
		/// </summary>
		public short power;
		/// <summary>
		/// 速度値
		/// </summary>
		public short speed;
		/// <summary>
		/// Qパルス出力値
		/// </summary>
		public short pulse;
		/// <summary>
		/// タイミング値
		/// </summary>
		public short timing;
	}

	/// <summary>
	/// 座標 (μm)
	/// </summary>
	/// <remarks>
	/// Shared with the native vector library: x, y and z are 32-bit integers in this order, 12 bytes.
	/// </remarks>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TVPoint
	{   // 12byte
		/// <summary>
		/// X座標
		/// </summary>
		public int x;
		/// <summary>
		/// Y座標
		/// </summary>
		public int y;
		/// <summary>
		/// Z座標
		/// </summary>
		public int z;
	}

	/// <summary>
	/// ベクタのデータ部。type に応じて spot, line, bezier, spline のいずれかが有効です。
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 4)]
	public struct TVVectorData
	{   // 48byte
		/// <summary>
		/// スポット
		/// </summary>
		[FieldOffset(0)] public TVSpot spot;
		/// <summary>
		/// ライン
		/// </summary>
		[FieldOffset(0)] public TVLine line;
		/// <summary>
		/// ベジェ
		/// </summary>
		[FieldOffset(0)] public TVBezier bezier;
		/// <summary>
		/// スプライン
		/// </summary>
		[FieldOffset(0)] public TVSpline spline;
	}

	/// <summary>
	/// ベクタ
	/// </summary>
	/// <remarks>
	/// Shared with the native vector library: type (uint), mod (4 shorts), the 48-byte data union,
	/// then segmentNo (uint); 64 bytes.
	/// </remarks>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TVVector
	{   // 64byte
		/// <summary>
		/// ベクタ型
		/// </summary>
		public VVectorType type;
		/// <summary>
		/// レーザ条件
		/// </summary>
		public TVMod mod;
		/// <summary>
		/// データ
		/// </summary>
		public TVVectorData data;
		/// <summary>
		/// セグメント番号。番号が変わるところで一筆書きが切れます。
		/// </summary>
		public uint segmentNo;
	}

	/// <summary>
	/// ベクタ型
	/// </summary>
	public enum VVectorType : uint
	{
		/// <summary>
		/// VVectorType is uint-backed, matching the first 4-byte field of TVVector. Every view of
		/// TVVectorData starts at offset 0, so writing one overwrites the others, and only the view
		/// matching the tag holds data. The union is 48 bytes because the four-point views need 4 ×
		/// 12. None (0) is what a zero-filled vector holds.
		/// </summary>
		None,
		/// <summary>
		/// Spot (1) goes with the spot view, which pairs a dwell time with one point. Line (2) goes
		/// with the two-point line view.
		/// </summary>
		Spot,           // SPOT    dt,px0,py0
		Line,           // LINE    dt,px0,py0 ,px1,py1
		Bezier,         // BEZ     dt,px0,py0 ,px1,py1 ,px2,py2 ,px3,py3
		/// <summary>
		/// SplineStart, SplineMiddle and SplineEnd are consecutive (4, 5, 6), so a range test from
		/// SplineStart to SplineEnd matches every spline kind.
		/// </summary>
		SplineStart,    // SPLS    px0,py0 ,px1,py1   (not fixed)
		SplineMiddle,   // SPLM    px0,py0 ,px1,py1 ,px2,py2   (not fixed)
		SplineEnd       // SPLE    px0,py0 ,px1,py1 ,px2,py2 ,px3,py3
	}

	/// <summary>
	/// Taperless
	/// </summary>
	public enum Taperless
	{
		/// <summary>
		/// None is 0, so a default value is no taper handling. Left is 1 and Right is 2.
		/// </summary>
		None,	// Taperless なし
		Left,	// Taperless 有効（左折れ）
		Right	// Taperless 有効（右折れ）
	}
	#endregion 構造体
}
