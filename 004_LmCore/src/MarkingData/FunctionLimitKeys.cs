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
		/// New keys take the next value after the highest, 132, and existing values must never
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

		/// <summary>Reports logo data marked outside its preset in registration mode</summary>
		[XmlEnum("FLK_REF_PRINT_OUTSIDED_DATA")]
		FLK_REF_PRINT_OUTSIDED_DATA = 139,

		/// <summary>
		/// Importing AL interface files into the external software monitor.
		/// </summary>
		[XmlEnum("AlInterfaceImportFile")]
		AlInterfaceImportFile = 141,

		/// <summary>Packaging of Altp (position correction) files with a marking package.</summary>
		[XmlEnum("AltpFile")]
		AltpFile = 143,

		/// <summary>Applying recommended parameters in the point irradiation view.</summary>
		[XmlEnum("ApplyRecommendedParameter")]
		ApplyRecommendedParameter = 144,

		/// <summary>The authentication file of the marker (AuthFileManager).</summary>
		[XmlEnum("AuthFile")]
		AuthFile = 146,

		/// <summary>Contrast auto focus run once for all jobs of a marking file.</summary>
		[XmlEnum("AutoFocusEachJob")]
		AutoFocusEachJob = 147,

		/// <summary>Contrast auto focus run for each marking data.</summary>
		[XmlEnum("AutoFocusEachMark")]
		AutoFocusEachMark = 148,

		/// <summary>Exporting backup templates from an archived backup file.</summary>
		[XmlEnum("BackupTpl")]
		BackupTpl = 150,

		/// <summary>The block information shown on the operation monitor page.</summary>
		[XmlEnum("BlockInfo")]
		BlockInfo = 156,

		/// <summary>Camera control in the image viewer while the finder is allowed.</summary>
		[XmlEnum("CameraControl")]
		CameraControl = 157,

		/// <summary>Camera functions in the file editor (administrators only).</summary>
		[XmlEnum("Camera_Use")]
		Camera_Use = 158,

		/// <summary>The chromatic confocal displacement sensor settings.</summary>
		[XmlEnum("ChromaticConfocalDisplacementSensor")]
		ChromaticConfocalDisplacementSensor = 160,

		/// <summary>The expanded digit count of code reader data.</summary>
		[XmlEnum("CodeReaderDigitExpansion")]
		CodeReaderDigitExpansion = 166,

		/// <summary>The command history page of maintenance.</summary>
		[XmlEnum("CommandHistory")]
		CommandHistory = 167,

		/// <summary>Comment format resources in a root file.</summary>
		[XmlEnum("CommentFormat")]
		CommentFormat = 168,

		/// <summary>Setting the laser rotation reverse compatibility option.</summary>
		[XmlEnum("CompatibilityLaserRotationReverse_Set")]
		CompatibilityLaserRotationReverse_Set = 169,

		/// <summary>Setting the laser status compatibility option.</summary>
		[XmlEnum("CompatibilityLaserStatus_Set")]
		CompatibilityLaserStatus_Set = 170,

		/// <summary>The compatibility settings added from revision 5.</summary>
		[XmlEnum("CompatibilitySettingr5Over")]
		CompatibilitySettingr5Over = 171,

		/// <summary>Setting the tone cut position compatibility option.</summary>
		[XmlEnum("CompatibilityToneCutPosition_Set")]
		CompatibilityToneCutPosition_Set = 172,

		/// <summary>Connection to a traceability server (enables trapezoid correction in the LPABR30 dialog).</summary>
		[XmlEnum("ConnectToTraceabilityServer")]
		ConnectToTraceabilityServer = 173,

		/// <summary>The convenience functions of maintenance, such as the terminal simulator.</summary>
		[XmlEnum("ConvenientFunctionInMaintenance")]
		ConvenientFunctionInMaintenance = 174,

		/// <summary>Machine information for the correction software in the mesh element viewer.</summary>
		[XmlEnum("CorrectionSoft_MachineInfo")]
		CorrectionSoft_MachineInfo = 175,

		/// <summary>The board-mounted displacement sensor type in external device cooperation.</summary>
		[XmlEnum("DisplacementSensorType")]
		DisplacementSensorType = 181,

		/// <summary>Auto focus calibration for the optical sensor.</summary>
		[XmlEnum("E_AutoFocusCalibrationForOpticalSensor")]
		E_AutoFocusCalibrationForOpticalSensor = 184,

		/// <summary>Auto focus calibration for the optical sensor, At type.</summary>
		[XmlEnum("E_AutoFocusCalibrationForOpticalSensorAt")]
		E_AutoFocusCalibrationForOpticalSensorAt = 185,

		/// <summary>Auto focus calibration for the optical sensor, N type.</summary>
		[XmlEnum("E_AutoFocusCalibrationForOpticalSensorN")]
		E_AutoFocusCalibrationForOpticalSensorN = 186,

		/// <summary>An irradiation offset power that can be changed.</summary>
		[XmlEnum("E_IrradiationChangeableOffsetPower")]
		E_IrradiationChangeableOffsetPower = 187,

		/// <summary>The 3D view mode of the file editor.</summary>
		[XmlEnum("EditFunction_3DViewMode")]
		EditFunction_3DViewMode = 190,

		/// <summary>Encrypted data resources in a root file.</summary>
		[XmlEnum("EncryptData")]
		EncryptData = 191,

		/// <summary>Serial numbers in the error log.</summary>
		[XmlEnum("ErrorLogSerialNumber")]
		ErrorLogSerialNumber = 192,

		/// <summary>The ESZ303 settings.</summary>
		[XmlEnum("Esz303Setting")]
		Esz303Setting = 193,

		/// <summary>The exclusive vector converter web plugin used for vector conversion.</summary>
		[XmlEnum("ExclusiveVecConverterWebPlugin")]
		ExclusiveVecConverterWebPlugin = 194,

		/// <summary>Searching for external devices while online.</summary>
		[XmlEnum("ExternalDeviceSearch")]
		ExternalDeviceSearch = 195,

		/// <summary>The external displacement sensor in external device cooperation.</summary>
		[XmlEnum("ExternalDisplacementSensor")]
		ExternalDisplacementSensor = 196,

		/// <summary>Formatting of authentication projects in the environment settings page.</summary>
		[XmlEnum("FormatAuthProject")]
		FormatAuthProject = 202,

		/// <summary>External character (gaiji) font resources in a root file.</summary>
		[XmlEnum("GaijiFont")]
		GaijiFont = 205,

		/// <summary>The guide view in the smart setting editor.</summary>
		[XmlEnum("GuideView")]
		GuideView = 208,

		/// <summary>The laser power check log.</summary>
		[XmlEnum("HasLaserPowerCheckLog")]
		HasLaserPowerCheckLog = 209,

		/// <summary>Importing marking area files.</summary>
		[XmlEnum("ImportAreaFile")]
		ImportAreaFile = 213,

		/// <summary>Laser fine adjustment in the system offset settings.</summary>
		[XmlEnum("LaserFineAdjustment")]
		LaserFineAdjustment = 226,

		/// <summary>The laser point sugoroku additional text.</summary>
		[XmlEnum("LaserPointSugoroku")]
		LaserPointSugoroku = 227,

		/// <summary>A 1064 nm laser wavelength, read to tell whether a backup is compatible.</summary>
		[XmlEnum("LaserWavelength1064")]
		LaserWavelength1064 = 228,

		/// <summary>The sight mark display in the point irradiation view.</summary>
		[XmlEnum("LimitSightMarkDisplay")]
		LimitSightMarkDisplay = 229,

		/// <summary>The connection target destination of the marker.</summary>
		[XmlEnum("M_ConnectionTargetDestination")]
		M_ConnectionTargetDestination = 234,

		/// <summary>The marking energy accuracy threshold.</summary>
		[XmlEnum("M_MarkingEnergyAccuracyThreshold")]
		M_MarkingEnergyAccuracyThreshold = 235,

		/// <summary>Marking energy information of test marking.</summary>
		[XmlEnum("M_TestMarkingEnergyInformation")]
		M_TestMarkingEnergyInformation = 236,

		/// <summary>The maintenance output of the host status.</summary>
		[XmlEnum("MaintenanceOut")]
		MaintenanceOut = 237,

		/// <summary>The maintenance output terminal (TerminalKey target limit).</summary>
		[XmlEnum("MaintenanceOutIsUsed")]
		MaintenanceOutIsUsed = 238,

		/// <summary>The key move direction of the marking position in a root file.</summary>
		[XmlEnum("MarkPosKeyMoveDir")]
		MarkPosKeyMoveDir = 240,

		/// <summary>Marking energy in the test marking result.</summary>
		[XmlEnum("MarkingEnergy")]
		MarkingEnergy = 242,

		/// <summary>The marking quality check in the environment settings page.</summary>
		[XmlEnum("MarkingQualityCheck")]
		MarkingQualityCheck = 244,

		/// <summary>Energy density measurement in the laser setting editor.</summary>
		[XmlEnum("MeasureEnergyDensityConfig")]
		MeasureEnergyDensityConfig = 245,

		/// <summary>Power monitor calibration in the system reservation view.</summary>
		[XmlEnum("NaviBsCalibratePowerMonitor")]
		NaviBsCalibratePowerMonitor = 247,

		/// <summary>GS1 composite codes in the file editor.</summary>
		[XmlEnum("NaviSmart_CompositeCode_UseGS1")]
		NaviSmart_CompositeCode_UseGS1 = 249,

		/// <summary>The guide viewer in the file editor.</summary>
		[XmlEnum("NaviSmart_GuideViewer_Use")]
		NaviSmart_GuideViewer_Use = 250,

		/// <summary>A marker with no logging and LMK3 communication.</summary>
		[XmlEnum("NoLoggingAndLmk3Com")]
		NoLoggingAndLmk3Com = 251,

		/// <summary>The area affine function; limited when the marker lacks it.</summary>
		[XmlEnum("NoSupported_AreaAffineFunc")]
		NoSupported_AreaAffineFunc = 252,

		/// <summary>The area monitoring function; limited when the marker lacks it.</summary>
		[XmlEnum("NoSupported_AreaMonitoringFunc")]
		NoSupported_AreaMonitoringFunc = 253,

		/// <summary>Auto focus monitoring; limited when the marker lacks it.</summary>
		[XmlEnum("NoSupported_AutoFocus")]
		NoSupported_AutoFocus = 254,

		/// <summary>Marking energy monitoring; limited when the marker lacks it.</summary>
		[XmlEnum("NoSupported_MarkEnerge")]
		NoSupported_MarkEnerge = 256,

		/// <summary>The oscillator serial value in the system information.</summary>
		[XmlEnum("OscillatorSerial")]
		OscillatorSerial = 259,

		/// <summary>The auto focus calibrator in the environment settings page.</summary>
		[XmlEnum("OutputAltcTimgInspection")]
		OutputAltcTimgInspection = 261,

		/// <summary>The POT option in the system information.</summary>
		[XmlEnum("POTOption")]
		POTOption = 262,

		/// <summary>Parallel input; the rank additional text kind is left out without it.</summary>
		[XmlEnum("ParallelInputValidity")]
		ParallelInputValidity = 263,

		/// <summary>Importing parameters in the system information.</summary>
		[XmlEnum("ParameterImportFunction")]
		ParameterImportFunction = 264,

		/// <summary>The encryption option of plot resources when registering logo files.</summary>
		[XmlEnum("PlotResEncryptionOption")]
		PlotResEncryptionOption = 267,

		/// <summary>Point irradiation in the maintenance page.</summary>
		[XmlEnum("PointIrradiation")]
		PointIrradiation = 268,

		/// <summary>Position offset usage of a marking file.</summary>
		[XmlEnum("PositionOffsetUsage")]
		PositionOffsetUsage = 270,

		/// <summary>The MSZ system definitions added from revision 91.</summary>
		[XmlEnum("RISystemDefMSZr91Over")]
		RISystemDefMSZr91Over = 277,

		/// <summary>Repeat placement and external device settings in the general setting editor.</summary>
		[XmlEnum("RepeatPlacementSetting")]
		RepeatPlacementSetting = 278,

		/// <summary>Exporting reports from an archived backup file.</summary>
		[XmlEnum("Report")]
		Report = 279,

		/// <summary>The marking settings added from revision 61.</summary>
		[XmlEnum("RiMarkSettingMarkingr61Over")]
		RiMarkSettingMarkingr61Over = 280,

		/// <summary>Support of the optional platform compatibility.</summary>
		[XmlEnum("SUP_OPTION_PLATFORM_COMPATIBLE")]
		SUP_OPTION_PLATFORM_COMPATIBLE = 286,

		/// <summary>Support of PC compatibility.</summary>
		[XmlEnum("SUP_PCCOMPATI")]
		SUP_PCCOMPATI = 287,

		/// <summary>Support of Z focus.</summary>
		[XmlEnum("SUP_Z_FOCUS")]
		SUP_Z_FOCUS = 291,

		/// <summary>The single axis function on the operation monitor page.</summary>
		[XmlEnum("SingleAxisFunction")]
		SingleAxisFunction = 294,

		/// <summary>Editing the internal clock in the operation settings.</summary>
		[XmlEnum("SysClock_Edit")]
		SysClock_Edit = 296,

		/// <summary>JIS2004 text in font file management.</summary>
		[XmlEnum("TextJis2004")]
		TextJis2004 = 297,

		/// <summary>Selecting user files in the Fayb unit calibrator.</summary>
		[XmlEnum("UserFileOperate")]
		UserFileOperate = 299,

		/// <summary>The VecEx file option when registering logo files.</summary>
		[XmlEnum("VecExFileOption")]
		VecExFileOption = 300,

		/// <summary>Work distance by ruler in the Fayb unit calibration.</summary>
		[XmlEnum("WD_BY_RULER")]
		WD_BY_RULER = 301,
	}
}
