using System;
using System.Xml.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 機能制限のキー。
	/// <para>基本的に、特に指定のない限り増加していくことになっています。</para>
	/// </summary>
	public enum FunctionLimitKeys
	{
		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_COUNTER")]
		[Obsolete("制限対象機種なし")]
		FLK_COUNTER = 0,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_CURRENTDATE")]
		[Obsolete("制限対象機種なし")]
		FLK_CURRENTDATE = 1,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_LIMITDATE")]
		[Obsolete("制限対象機種なし")]
		FLK_LIMITDATE = 2,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_LOT")]
		[Obsolete("制限対象機種なし")]
		FLK_LOT = 3,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_LOGO")]
		[Obsolete("制限対象機種なし")]
		FLK_LOGO = 4,

		/// <summary>
		/// XmlSerializer writes the XmlEnum text, not the member name, so that text and the numeric
		/// value must both stay unchanged once data is saved.
		/// </summary>
		[XmlEnum("FLK_BARCODE")]
		FLK_BARCODE = 5,

		/// <summary>
		/// Like every key from 5 to 36, this carries no VersionFunctionLimit attribute.
		/// </summary>
		[XmlEnum("FLK_STEPANDREPEAT")]
		FLK_STEPANDREPEAT = 6,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_OVERWRITING")]
		[Obsolete("制限対象機種なし")]
		FLK_OVERWRITING = 7,

		/// <summary>
		/// Active key between obsolete 7 and 9; obsolete numbers stay in place and are never
		/// reused.
		/// </summary>
		[XmlEnum("FLK_MIRRORTRANSFORM")]
		FLK_MIRRORTRANSFORM = 8,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_BOLDTEXT")]
		[Obsolete("制限対象機種なし")]
		FLK_BOLDTEXT = 9,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_TEXTLAYOUT")]
		[Obsolete("制限対象機種なし")]
		FLK_TEXTLAYOUT = 10,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_TEXTFONT")]
		[Obsolete("制限対象機種なし")]
		FLK_TEXTFONT = 11,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_LASERSETTING")]
		[Obsolete("制限対象機種なし")]
		FLK_LASERSETTING = 12,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_LASERADJUST")]
		[Obsolete("制限対象機種なし")]
		FLK_LASERADJUST = 13,

		/// <summary>この番号はもう使ってはいけない(互換取込で使用)</summary>
		[XmlEnum("FLK_COMMONSETTING")]
		[Obsolete("使うな", true)]
		FLK_COMMONSETTING = 14,

		/// <summary>
		/// <para>フォーカルオフセット</para>
		/// </summary>
		[XmlEnum("FLK_FOCALOFFSET")]
		FLK_FOCALOFFSET = 15,

		/// <summary>
		/// A separate key from FLK_SMARTSETTING_PROCESSING (77); each has its own value.
		/// </summary>
		[XmlEnum("FLK_SMARTLASERSETTING")]
		FLK_SMARTLASERSETTING = 16,
		
		[XmlEnum("FLK_RANK")]
		FLK_RANK = 17,

		[XmlEnum("FLK_EXTERNALOFFSET")]
		FLK_EXTERNALOFFSET = 18,

		/// <summary>
		/// Not the same key as FLK_TIMEHOLD_CONTROL (126), whose XML name "FLK_TIME_HOLD_CONTROL"
		/// has an underscore that this one lacks.
		/// </summary>
		[XmlEnum("FLK_TIMEHOLD")]
		FLK_TIMEHOLD = 19,

		[XmlEnum("FLK_IMAGEPROCESSOR")]
		FLK_IMAGEPROCESSOR = 20,

		[XmlEnum("FLK_CODEREADER")]
		FLK_CODEREADER = 21,

		/// <summary>
		/// This is the first ImmutableFunctionLimit key, and it has no version or backup
		/// attributes.
		/// </summary>
		[XmlEnum("FLK_GUIDELASER")]
		[ImmutableFunctionLimit]
		FLK_GUIDELASER = 22,

		/// <summary>
		/// GuideViewMode.DUAL_POINT names this key in TargetFunctionLimits, so renaming or
		/// renumbering it affects that view mode.
		/// </summary>
		[XmlEnum("FLK_DUALPOINT")]
		FLK_DUALPOINT = 23,

		/// <summary>
		/// <para>時刻計測、机上原理実証</para>
		/// </summary>
		[XmlEnum("FLK_MARKINGTIMEMEASUREMENT")]
		[Obsolete("制限対象機種なし")]
		FLK_MARKINGTIMEMEASUREMENT = 24,

		/// <summary>
		/// <para>時刻予測、試作機</para>
		/// </summary>
		[XmlEnum("FLK_MARKINGTIMEESTIMATION")]
		FLK_MARKINGTIMEESTIMATION = 25,

		/// <summary>
		/// <para>レーザ波形表示、机上原理実証</para>
		/// </summary>
		[XmlEnum("FLK_LASERPOWERMEASUREMENT")]
		FLK_LASERPOWERMEASUREMENT = 26,

		/// <summary>
		/// Obsolete here is only a warning, so existing references still compile; key 14 uses the
		/// error form instead.
		/// </summary>
		[XmlEnum("FLK_IMAGEVIEWER")]
		[Obsolete("制限対象機種なし")]
		FLK_IMAGEVIEWER = 27,

		/// <summary>
		/// Active key between obsolete 27 and 29.
		/// </summary>
		[XmlEnum("FLK_IOCHECKMONITOR")]
		FLK_IOCHECKMONITOR = 28,
		
		/// <summary>
		/// <para>机上原理実証、机上</para>
		/// </summary>
		[XmlEnum("FLK_ERRORHISTORY")]
		[Obsolete("制限対象機種なし")]
		FLK_ERRORHISTORY = 29,

		/// <summary>
		/// 動作ログ
		/// </summary>
		[XmlEnum("FLK_OPERATIONMONITOR")]
		[Obsolete("制限対象機種なし")]
		FLK_OPERATIONMONITOR = 30,

		/// <summary>
		/// 動作ログの次の世代　履歴みたいな
		/// </summary>
		[XmlEnum("FLK_OPERATIONINFO")]
		[Obsolete("制限対象機種なし")]
		FLK_OPERATIONINFO = 31,

		/// <summary>
		/// サムネイルを生成可能か
		/// </summary>
		[XmlEnum("FLK_THUMBNAIL")]
		FLK_THUMBNAIL = 32,

		/// <summary>
		/// 多言語表示対応
		/// <para>机上原理実証</para>
		/// </summary>
		[XmlEnum("FLK_MULTILANGUAGE")]
		[Obsolete("制限対象機種なし")]
		FLK_MULTILANGUAGE = 33,

		/// <summary>
		/// オペレータ可動数値と作業者の許可を有効化するか
		/// </summary>
		[XmlEnum("FLK_OPERATORADJUSTMENT")]
		FLK_OPERATORADJUSTMENT = 34,

		/// <summary>
		/// <para>データ管理</para>
		/// </summary>
		[XmlEnum("FLK_DATAMANAGEMENT")]
		[Obsolete("制限対象機種なし")]
		FLK_DATAMANAGEMENT = 35,

		/// <summary>
		/// Separate from FLK_PROFINET (70) and FLK_ETHERNETIP (78).
		/// </summary>
		[XmlEnum("FLK_ETHERNET")]
		FLK_ETHERNET = 36,

		/// <summary>
		/// This is the first key with a VersionFunctionLimit. It has both backup-edit attributes
		/// but, unlike key 38, no ImmutableFunctionLimit.
		/// </summary>
		[XmlEnum("FLK_POSITIONCORRECTION")]
		[VersionFunctionLimit("1.1.0")]
		[VersionLimitBackupEdit()]
		[EnvironmentParameterLimitBackupEdit()]
		FLK_POSITIONCORRECTION = 37,

		/// <summary>
		/// The full four-attribute set here recurs on keys 70, 78, 83 and 85.
		/// </summary>
		[XmlEnum("FLK_POWERCORRECTION")]
		[VersionFunctionLimit("1.1.0")]
		[VersionLimitBackupEdit()]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_POWERCORRECTION = 38,

		/// <summary>外部文字</summary>
		[XmlEnum("FLK_TRUETYPE")]
		[VersionFunctionLimit("1.1.0")]
		FLK_TRUETYPE = 39,

		/// <summary>外部出力シミュレーション</summary>
		[XmlEnum("FLK_OUTPUTSIMULATE")]
		[VersionFunctionLimit("1.1.0")]
		FLK_OUTPUTSIMULATE = 40,

		/// <summary>
		/// カウンタ設定(終了値)
		/// 添え字為の欠番
		/// </summary>
		[XmlEnum("FLK_COUNTEREND")]
		FLK_COUNTEREND = 41,

		[XmlEnum("FLK_DIRECTDXF")]
		[VersionFunctionLimit("1.1.0")]
		FLK_DIRECTDXF = 42,

		/// <summary>
		/// Has ImmutableFunctionLimit and EnvironmentParameterLimitBackupEdit but no version
		/// attribute, unlike most keys that carry the backup attribute.
		/// </summary>
		[XmlEnum("FLK_GUIDEPOINTER")]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_GUIDEPOINTER = 43,

		/// <summary>通信マーキング</summary>
		[XmlEnum("FLK_SERIALDATA")]
		[VersionFunctionLimit("1.1.0")]
		FLK_SERIALDATA = 44,

		/// <summary>レーザトリガディレイ利用可否</summary>
		[XmlEnum("FLK_TRIGGERDELAY")]
		FLK_TRIGGERDELAY = 45,

		/// <summary>ＳＤカードオプション</summary>
		[XmlEnum("FLK_OPTIONSOFT")]
		[VersionFunctionLimit("1.1.0")]
		FLK_OPTIONSOFT = 46,

		/// <summary>マーカ名</summary>
		[XmlEnum("FLK_MARKERNAME")]
		[VersionFunctionLimit("1.1.9")]
		FLK_MARKERNAME = 47,

		/// <summary>２次元バーコード（ＰＤＦ４１７）</summary>
		[XmlEnum("FLK_PDF417")]
		[VersionFunctionLimit("1.1.10")]
		FLK_PDF417 = 48,

		/// <summary>
		/// Has EnvironmentParameterLimitBackupEdit without ImmutableFunctionLimit, as only key 37
		/// also does.
		/// </summary>
		[XmlEnum("FLK_DUALLASERSTOP1")]
		[VersionFunctionLimit("1.2.0")]
		[EnvironmentParameterLimitBackupEdit()]
		FLK_DUALLASERSTOP1 = 49,

		[XmlEnum("FLK_AXISTRANSFORM")]
		[VersionFunctionLimit("1.2.0")]
		FLK_AXISTRANSFORM = 50,

		/// <summary>噴流機能</summary>
		[XmlEnum("FLK_FLYING")]
		[VersionFunctionLimit("1.2.0")]
		FLK_FLYING = 51,

		/// <summary>ワーク検出センサrデータ</summary>
		[XmlEnum("FLK_DETECTWORKSENSORIN")]
		[VersionFunctionLimit("1.2.0")]
		FLK_DETECTWORKSENSORIN = 52,

		/// <summary>工程マーキングカウント数</summary>
		[XmlEnum("FLK_INTERLOCKCNT")]
		[VersionFunctionLimit("1.2.0")]
		FLK_INTERLOCKCNT = 53,

		/// <summary>工程マーキングカウント数リセット</summary>
		[XmlEnum("FLK_INTERLOCKCNTRESET")]
		[VersionFunctionLimit("1.2.0")]
		FLK_INTERLOCKCNTRESET = 54,

		/// <summary>ＧＳ１データバー（ＯＭＮＩ）</summary>
		[XmlEnum("FLK_GS1DATABAR_1")]
		[VersionFunctionLimit("1.2.0")]
		FLK_GS1DATABAR_1 = 55,

		/// <summary>Pointの拡張（レーザ制御テーブル）</summary>
		[XmlEnum("FLK_POINTDETAIL")]
		[VersionFunctionLimit("1.2.0")]
		FLK_POINTDETAIL = 56,

		/// <summary>パルスサイクル</summary>
		[XmlEnum("FLK_PULSECYCLE")]
		[ImmutableFunctionLimit()]
		FLK_PULSECYCLE = 57,

		/// <summary>レーザ周波数</summary>
		[XmlEnum("FLK_LASERFREQUENCY")]
		[ImmutableFunctionLimit()]
		FLK_LASERFREQUENCY = 58,

		/// <summary>レーザOFFSW回数リセット</summary>
		[XmlEnum("FLK_SHUTTERSWITCHCNTRESET")]
		[VersionFunctionLimit("1.2.0")]
		FLK_SHUTTERSWITCHCNTRESET = 59,

		/// <summary>リモートインターロック</summary>
		[XmlEnum("FLK_REMOTE_INTERLOCK")]
		FLK_REMOTE_INTERLOCK = 60,

		/// <summary>
		/// A separate key from FLK_LASER_RISE_ADJUSTMENT_GS (89), which is immutable and tagged
		/// "1.6.1".
		/// </summary>
		[XmlEnum("FLK_LASER_RISE_ADJUSTMENT")]
		[VersionFunctionLimit("1.2.0")]
		FLK_LASER_RISE_ADJUSTMENT = 61,

		/// <summary>ヘッドファン累積時間</summary>
		[XmlEnum("FLK_HEAD_FAN_TIME")]
		FLK_HEAD_FAN_TIME = 62,

		/// <summary>
		/// Tagged "1.1.12", lower than the "1.2.0" on keys 49 to 62. A key's numeric value says
		/// nothing about its version string.
		/// </summary>
		[XmlEnum("FLK_COMPATIBILITY")]
		[VersionFunctionLimit("1.1.12")]
		FLK_COMPATIBILITY = 63,
		
		/// <summary>FAYB校正</summary>
		[XmlEnum("FLK_FAYB_CALIB")]
		[VersionFunctionLimit("1.2.0")]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_FAYB_CALIB = 64,

		/// <summary>エラー塊化抑止機能</summary>
		[XmlEnum("FLK_ERROR_BLOB")]
		[VersionFunctionLimit("1.2.0")]
		FLK_ERROR_BLOB = 65,

		/// <summary>システムオフセット設置（アライメント原点）</summary>
		[XmlEnum("FLK_SPOT_SYSOFFSET")]
		[VersionFunctionLimit("1.2.0")]
		FLK_SPOT_SYSOFFSET = 66,

		/// <summary>ＢＯＡＲＤ統合（たいまーかうんためとかそういうのを一つのフックにする）</summary>
		[XmlEnum("FLK_BOARD_UNIFICATION")]
		[VersionFunctionLimit("1.2.0")]
		[ImmutableFunctionLimit()]
		FLK_BOARD_UNIFICATION = 67,

		/// <summary>２次元コードのクワイトゾーン機能</summary>
		[XmlEnum("FLK_TWODIM_QUIETZONE")]
		[VersionFunctionLimit("1.2.0")]
		FLK_TWODIM_QUIETZONE = 68,

		/// <summary>前面ディスプレイ基本言語切替（日英独）</summary>
		[XmlEnum("FLK_FRONT_DISPLAY")]
		[VersionFunctionLimit("1.2.0")]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_FRONT_DISPLAY = 69,

		/// <summary>PROFINETインターフェース</summary>
		[XmlEnum("FLK_PROFINET")]
		[VersionFunctionLimit("1.6.0")]
		[VersionLimitBackupEdit()]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_PROFINET = 70,

		/// <summary>
		/// The digits in the name match the version string: V1300 goes with "1.3.0", and V1250 goes
		/// with "1.2.50". Keep them matching when adding keys.
		/// </summary>
		[XmlEnum("FLK_FEATURE_V1300_1")]
		[VersionFunctionLimit("1.3.0")]
		FLK_FEATURE_V1300_1 = 71,

		/// <summary>GAL位置アライメント</summary>
		[XmlEnum("FLK_GAL_ALIGNMENT")]
		[ImmutableFunctionLimit()]
		FLK_GAL_ALIGNMENT = 72,

		/// <summary>
		/// Numbered after V1300_1 but tagged with the lower "1.2.50".
		/// </summary>
		[XmlEnum("FLK_FEATURE_V1250_1")]
		[VersionFunctionLimit("1.2.50")]
		FLK_FEATURE_V1250_1 = 73,

		[XmlEnum("FLK_FEATURE_V1301_1")]
		[VersionFunctionLimit("1.3.1")]
		FLK_FEATURE_V1301_1 = 74,

		/// <summary>前面ディスプレイ返信機能（言語）</summary>
		[XmlEnum("FLK_FRONT_DISPLAY_LANG")]
		[VersionFunctionLimit("1.3.1")]
		[ImmutableFunctionLimit()]
		FLK_FRONT_DISPLAY_LANG = 75,

		/// <summary>
		/// The third version field is "50", written as 50 in the name.
		/// </summary>
		[XmlEnum("FLK_FEATURE_V1350_1")]
		[VersionFunctionLimit("1.3.50")]
		FLK_FEATURE_V1350_1 = 76,

		/// <summary>スマートレーザ設定（加工面）</summary>
		[XmlEnum("FLK_SMARTSETTING_PROCESSING")]
		FLK_SMARTSETTING_PROCESSING = 77,

		/// <summary>EtherNet/IPインターフェース</summary>
		[XmlEnum("FLK_ETHERNETIP")]
		[VersionFunctionLimit("1.6.0")]
		[VersionLimitBackupEdit()]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_ETHERNETIP = 78,

		/// <summary>パルス幅</summary>
		[XmlEnum("FLK_PULSEWIDTH")]
		[ImmutableFunctionLimit()]
		FLK_PULSEWIDTH = 79,

		/// <summary>
		/// Shares "1.4.0" with FLK_LPABR10 (81).
		/// </summary>
		[XmlEnum("FLK_FEATURE_V1400_1")]
		[VersionFunctionLimit("1.4.0")]
		FLK_FEATURE_V1400_1 = 80,

		/// <summary>
		/// Separate from FLK_LPABR30 (111), which is tagged "3.0.0".
		/// </summary>
		[XmlEnum("FLK_LPABR10")]
		[VersionFunctionLimit("1.4.0")]
		FLK_LPABR10 = 81,

		/// <summary>
		/// Tagged "1.4.50", again using 50 in the third field.
		/// </summary>
		[XmlEnum("FLK_FEATURE_V1450_1")]
		[VersionFunctionLimit("1.4.50")]
		FLK_FEATURE_V1450_1 = 82,

		/// <summary>発振器・原器情報</summary>
		[XmlEnum("FLK_OSCILLATOR_UNIT_INFO")]
		[VersionFunctionLimit("1.4.90")]
		[VersionLimitBackupEdit()]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_OSCILLATOR_UNIT_INFO = 83,

		[XmlEnum("FLK_FEATURE_V1500_1")]
		[VersionFunctionLimit("1.5.0")]
		FLK_FEATURE_V1500_1 = 84,

		/// <summary>発振器情報</summary>
		[XmlEnum("FLK_OSCILLATOR_INFO")]
		[VersionFunctionLimit("1.5.01")]
		[VersionLimitBackupEdit()]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_OSCILLATOR_INFO = 85,

		/// <summary>任意基板ネットワークインストール機能</summary>
		[XmlEnum("FLK_OPTIONAL_NETWORK")]
		[VersionFunctionLimit("1.6.0")]
		FLK_OPTIONAL_NETWORK = 86,

		/// <summary>任意基板ネットワークインストール機能（管理者）</summary>
		[XmlEnum("FLK_OPTIONAL_NETWORK_INSIDERS")]
		[VersionFunctionLimit("1.6.0")]
		FLK_OPTIONAL_NETWORK_INSIDERS = 87,

		/// <summary>
		/// Keys 70, 78, 86 and 87 also carry "1.6.0", though they were numbered earlier.
		/// </summary>
		[XmlEnum("FLK_FEATURE_V1600_1")]
		[VersionFunctionLimit("1.6.0")]
		FLK_FEATURE_V1600_1 = 88,

		/// <summary>レーザ立ち上がり int </summary>
		[XmlEnum("FLK_LASER_RISE_ADJUSTMENT_GS")]
		[VersionFunctionLimit("1.6.1")]
		[ImmutableFunctionLimit()]
		FLK_LASER_RISE_ADJUSTMENT_GS = 89,

		/// <summary>ASCII文字以外にラテン文字１を含む</summary>
		[XmlEnum("FLK_LATIN1")]
		[VersionFunctionLimit("2.0.0")]
		FLK_LATIN1 = 90,

		/// <summary>開始ドット制御機能</summary>
		[XmlEnum("FLK_STARTPOINT_DOT_CONTROL")]
		[VersionFunctionLimit("2.0.0")]
		[ImmutableFunctionLimit()]
		FLK_STARTPOINT_DOT_CONTROL = 91,

		/// <summary>Zモジュール情報表示</summary>
		[XmlEnum("FLK_DISPLAY_ZMODULE_INFO")]
		[VersionFunctionLimit("1.6.1")]
		[ImmutableFunctionLimit()]
		FLK_DISPLAY_ZMODULE_INFO = 92,

		/// <summary>2020 春モデル対応機能</summary>
		[XmlEnum("FLK_FEATURE_V2000_1")]
		[VersionFunctionLimit("2.0.0")]
		FLK_FEATURE_V2000_1 = 93,

		/// <summary>レーザ位置計測 行維持 </summary>
		[XmlEnum("FLK_LASER_MEASUREMENT_1")]
		[ImmutableFunctionLimit()]
		FLK_LASER_MEASUREMENT_1 = 94,

		/// <summary>
		/// Separate from FLK_MSZ_COMPATIBILITY_TARGET (101), which is also tagged "3.0.0" but is
		/// immutable.
		/// </summary>
		[XmlEnum("FLK_MSZ_COMPATIBILITY")]
		[VersionFunctionLimit("3.0.0")]
		FLK_MSZ_COMPATIBILITY = 95,

		[XmlEnum("FLK_FEATURE_V3000_1")]
		[VersionFunctionLimit("3.0.0")]
		FLK_FEATURE_V3000_1 = 96,

		/// <summary>タイムゾーン</summary>
		[XmlEnum("FLK_TIMEZONE")]
		[VersionFunctionLimit("3.0.0")]
		FLK_TIMEZONE = 97,

		/// <summary>パワーモニター</summary>
		[XmlEnum("FLK_POWERMONITOR")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_POWERMONITOR = 98,

		/// <summary>ソリューションマーキング</summary>
		[XmlEnum("FLK_3DMARKING")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_3DMARKING = 99,

		/// <summary>サービスモジュール（散布図測定、波長測定等）</summary>
		[XmlEnum("FLK_EXPORT_SERVICE_INFO")]
		[VersionFunctionLimit("3.1.0")]
		[VersionLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_EXPORT_SERVICE_INFO = 100,

		/// <summary>MSZ-2000コンパチ前提機能</summary>
		[XmlEnum("FLK_MSZ_COMPATIBILITY_TARGET")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_MSZ_COMPATIBILITY_TARGET = 101,

		/// <summary>ファインダ映像機能</summary>
		[XmlEnum("FLK_FINDER_CAMERA_VIEW")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_FINDER_CAMERA_VIEW = 102,

		/// <summary>外部カメラ制御機能</summary>
		[XmlEnum("FLK_FINDER_LIGHTING_CONTROL")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_FINDER_LIGHTING_CONTROL = 103,

		/// <summary>
		/// Has the environment backup and immutable attributes but no VersionLimitBackupEdit.
		/// </summary>
		[XmlEnum("FLK_CONSOLE")]
		[VersionFunctionLimit("3.0.0")]
		[EnvironmentParameterLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_CONSOLE = 104,

		[XmlEnum("FLK_WORK_DISTANCE")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_WORK_DISTANCE = 105,

		/// <summary>メンテナンス到達お知らせ機能</summary>
		[XmlEnum("FLK_MAINTENANCE_NOTIFICATION")]
		[VersionFunctionLimit("3.0.0")]
		[VersionLimitBackupEdit()]
		[ImmutableFunctionLimit()]
		FLK_MAINTENANCE_NOTIFICATION = 106,

		/// <summary>AF減衰量</summary>
		[XmlEnum("FLK_INTERNAL_AUTOFOCUS")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_INTERNAL_AUTOFOCUS = 107,

		/// <summary>外部コントローラ経由のトリガ距離</summary>
		[XmlEnum("FLK_EXTERNAL_AUTOFOCUS")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_EXTERNAL_AUTOFOCUS = 108,

		/// <summary>外部からの設定値によるZ原点オフセット</summary>
		[XmlEnum("FLK_EXTERNAL_Z_OFFSET")]
		[ImmutableFunctionLimit()]
		FLK_EXTERNAL_Z_OFFSET = 109,

		/// <summary>パラメータ統一（V1.47の各種加工条件等を新仕様に移項する際、機能制限が邪魔かもしれないので、参照するが更新はしない）</summary>
		[XmlEnum("FLK_UNIFIED_SETTING")]
		[VersionFunctionLimit("3.0.0")]
		FLK_UNIFIED_SETTING = 110,

		/// <summary>
		/// Angle correction for this feature is the separate immutable key
		/// FLK_LPABR30_ANGLE_CORRECT (114).
		/// </summary>
		[XmlEnum("FLK_LPABR30")]
		[VersionFunctionLimit("3.0.0")]
		FLK_LPABR30 = 111,

		/// <summary>位置補正ファイル選択</summary>
		[XmlEnum("FLK_POSCOR_FILE_SELECT")]
		[ImmutableFunctionLimit()]
		FLK_POSCOR_FILE_SELECT = 112,

		/// <summary>リアルタイムマルチギャラ情報表示</summary>
		[XmlEnum("FLK_REALTIME_INFO")]
		[ImmutableFunctionLimit()]
		FLK_REALTIME_INFO = 113,

		/// <summary>LPABR30　角度補正設定</summary>
		[XmlEnum("FLK_LPABR30_ANGLE_CORRECT")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_LPABR30_ANGLE_CORRECT = 114,

		/// <summary>ＧＳ１データバー</summary>
		[XmlEnum("FLK_GS1DATABAR_2")]
		[VersionFunctionLimit("3.2.0")]
		FLK_GS1DATABAR_2 = 115,

		/// <summary>コード128、ＧＳ１－１２８</summary>
		[XmlEnum("FLK_CODE128_GS1128")]
		[VersionFunctionLimit("3.2.0")]
		FLK_CODE128_GS1128 = 116,

		/// <summary>モニタリングログ表示可否</summary>
		[XmlEnum("FLK_MONITORING_LOG")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_MONITORING_LOG = 117,
		
		/// <summary>シャッターログ</summary>
		[XmlEnum("FLK_SHUTTER_LOG")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_SHUTTER_LOG = 118,

		/// <summary>ユニット組み合わせログ</summary>
		[XmlEnum("FLK_UNITCOMBINATION_LOG")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_UNITCOMBINATION_LOG = 119,

		/// <summary>ロゴ右端の大きさ対応 </summary>
		[XmlEnum("FLK_LOGO_DRA_SIZE")]
		[VersionFunctionLimit("3.2.0")]
		[ImmutableFunctionLimit()]
		FLK_LOGO_DRA_SIZE = 120,

		/// <summary>プレスキャン最適化 </summary>
		[XmlEnum("FLK_PRESCAN_OPTIMIZATION")]
		[VersionFunctionLimit("2.1.0")]
		FLK_PRESCAN_OPTIMIZATION = 121,

		/// <summary>tJUST	 可変幅文字機能の利用</summary>
		[XmlEnum("FLK_JUSTIFIED_TEXT_OPTION")]
		[VersionFunctionLimit("2.1.0")]
		FLK_JUSTIFIED_TEXT_OPTION = 122,

		/// <summary>ロゴの未指定が圧縮とは別扱いかどうか</summary>
		[XmlEnum("FLK_LOGO_UNSPECIFIED")]
		[VersionFunctionLimit("2.0.33")]
		FLK_LOGO_UNSPECIFIED = 123,

		/// <summary>DXFのハッチングのパスチェックON/OFF</summary>
		[XmlEnum("FLK_FASTTRIGMODE")]
		[VersionFunctionLimit("2.1.0")]
		FLK_DXF_HATCH_PATH_CHECK = 124,

		/// <summary>マーキングするものが無いときに同期エラーにするかどうか</summary>
		[XmlEnum("FLK_ENABLE_WARNING_NO_MARKING_DATA")]
		FLK_ENABLE_WARNING_NO_MARKING_DATA = 125,

		/// <summary>時刻制御機能(1T2P用）</summary>
		[XmlEnum("FLK_TIME_HOLD_CONTROL")]
		[VersionFunctionLimit("2.1.0")]
		FLK_TIMEHOLD_CONTROL = 126,

		/// <summary>コントローラ。オーバーヒート情報出力可否</summary>
		[XmlEnum("FLK_CONTROLLER_OVERHEAT")]
		[VersionFunctionLimit("3.5.1")]
		[ImmutableFunctionLimit()]
		FLK_CONTROLLER_OVERHEAT = 127,

		/// <summary>負方向トリガ受信距離設定を可能とするかどうか</summary>
		[XmlEnum("FLK_NEGATIVE_TRIGGER_DISTANCE")]
		[VersionFunctionLimit("3.5.1")]
		FLK_NEGATIVE_TRIGGER_DISTANCE = 128,

		/// <summary>トリガ距離設定無効を可能とするかどうか</summary>
		[XmlEnum("FLK_DISABLE_TRIGGER_DISTANCE")]
		FLK_DISABLE_TRIGGER_DISTANCE = 129,

		/// <summary>テストマーキングでのレーザパワー指定を可能とするかどうか</summary>
		[XmlEnum("FLK_LASER_POWER_AT_TEST_MARKING")]
		[VersionFunctionLimit("3.0.0")]
		[ImmutableFunctionLimit()]
		FLK_LASER_POWER_AT_TEST_MARKING = 130,

		/// <summary>
		/// New keys take the next value after the highest, 139, and existing values must never
		/// move.
		/// </summary>
		[XmlEnum("FLK_MFPARAM_USER_OUTPUT")]
		[ImmutableFunctionLimit()]
		FLK_MFPARAM_USER_OUTPUT = 131,

		/// <summary>座標設定（連続レンジ）</summary>
		[XmlEnum("FLK_COORDINATE_CORRECTION")]
		[VersionFunctionLimit("3.5.4")]
		[ImmutableFunctionLimit()]
		FLK_COORDINATE_CORRECTION = 132,

		/// <summary>DataMatrix macro characters</summary>
		[XmlEnum("FLK_DATAMATRIX_MACRO")]
		FLK_DATAMATRIX_MACRO = 133,

		/// <summary>Decoding function characters up to the longer V2 limit</summary>
		[XmlEnum("FLK_DECODE_FUNC_15CHARS_UNFOLD")]
		FLK_DECODE_FUNC_15CHARS_UNFOLD = 134,

		/// <summary>GS allowed as GS1 separator</summary>
		[XmlEnum("FLK_GS1_SEPARATOR_GS_ALLOW")]
		FLK_GS1_SEPARATOR_GS_ALLOW = 135,

		/// <summary>CC-B composite component</summary>
		[XmlEnum("FLK_COMPOSITE_CCB")]
		FLK_COMPOSITE_CCB = 136,

		/// <summary>Glyph options for ASCII codes 5C, 60 and 7E</summary>
		[XmlEnum("FLK_ASCII_CODE_OPTION")]
		FLK_ASCII_CODE_OPTION = 137,

		/// <summary>Character width adjustment ON/OFF</summary>
		[XmlEnum("FLK_ADJUST_CHAR_WIDTH")]
		FLK_ADJUST_CHAR_WIDTH = 138,

		/// <summary>Reports logo data marked outside its preset in registration mode</summary>
		[XmlEnum("FLK_REF_PRINT_OUTSIDED_DATA")]
		FLK_REF_PRINT_OUTSIDED_DATA = 139,
	}
}
