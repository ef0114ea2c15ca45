using LmCore.Utility;
using System;
using System.ComponentModel;

namespace LmCore.Session
{
    /// <summary>
    /// The marking operation status enumeration
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MarkingStatus
    {
        /// <summary>
        /// Normal or no marking operation activities
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("MarkingStatusStandbyName")]
        Standby = 0,

        /// <summary>
        /// An error has occurred.
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("MarkingStatusErrorName")]
        Error,

        /// <summary>
        /// Indicate the laser marker is ready for marking while no any marker file could be confirmed.
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("MarkingStatusReadyName")]
        Ready,

        /// <summary>
        /// The laser maker is doing marking operation
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("MarkingStatusMarkingName")]
        Marking,

        /// <summary>
        /// Test marking
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("MarkingStatusTestMarkingName")]
        TestMarking,

        /// <summary>
        /// Guide view
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("MarkingStatusGuideViewName")]
        GuideView,

        /// <summary>
        /// The laser maker is measuring marking time
        /// </summary>
        [LocalizedEnumDisplayNameAttribute("MeasureMarkingTimeName")]
        MeasureMarkingTime,

        /// <summary>
        /// 照射テスト実行中
        /// </summary>
        PointIrradation,

        /// <summary>
        /// 端子テスト実行中
        /// </summary>
        TerminalTest,

        /// <summary>
        /// レーザーテスト実行中
        /// </summary>
        LaserTest,

        /// <summary>
        /// 出力模擬実行中
        /// </summary>
        OutputSimulate,

        /// <summary>
        /// 待機中（簡易表示用）
        /// </summary>
        Idle,

        /// <summary>
        /// Values are implicit: Unknown is 12 and MeasureLaserPower is 13. Because the type is
        /// Serializable, inserting a member anywhere shifts every later number. PointIrradation
        /// through Unknown and MeasureLaserPower carry no display-name attribute, unlike the
        /// members above them.
        /// </summary>
        Unknown,

        /// <summary>
        /// Measuring laser power
        /// </summary>
        MeasureLaserPower,

        /// <summary>
        /// The interlock is open. Navi's setting commands accept it beside Standby.
        /// </summary>
        InterlockOpen,

        /// <summary>
        /// A setting is being applied. Navi's apply commands accept it beside Standby.
        /// </summary>
        Setting,

        /// <summary>
        /// Marking is stopping. Navi does not connect the camera meanwhile.
        /// </summary>
        Stopping,

        /// <summary>
        /// The finder camera is in use. Navi does not set up external devices meanwhile.
        /// </summary>
        FinderCamera,
    }
}
