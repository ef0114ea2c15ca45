/*
 * Flattens an AggregatedSystemInfo into one object of identification strings for the controller,
 * head, laser unit, laser device and expansion board, plus the optional network state. CreateFrom
 * draws on three parts. System info supplies models, serials and lots; version info supplies
 * firmware and board versions and the expansion board fields; laser info supplies the laser device
 * identity. Each property is copied with null propagation, so a missing part leaves its strings
 * null instead of failing. Setters are private, so instances come only from CreateFrom.
 */
using LmCore.MarkingData;

namespace LmCore.LoggingData
{
    public class MoldSystemInfo
    {
        // 共通.
        public string ModelName          { get; private set; }
        public string ControllerModel    { get; private set; }
        public string ControllerSerial   { get; private set; }
        public string ControllerLot      { get; private set; }
        public string HeadModel          { get; private set; }
        public string HeadSerial         { get; private set; }
        public string HeadLotNo          { get; private set; }
        public string LUnitModel          { get; private set; }
        /// <summary>
        /// The property is spelled LunitSerial, unlike its LUnit neighbours, and callers must use
        /// that spelling.
        /// </summary>
        public string LunitSerial         { get; private set; }
        public string LUnitLot         { get; private set; }
        public string MainFpgaVersion    { get; private set; }
        public string MainMax10Version   { get; private set; }
        public string MainBoardVersion   { get; private set; }
        public string HeadFpgaVersion    { get; private set; }
        public string HeadBoardVersion   { get; private set; }
        public string LUnitFpgaVersion   { get; private set; }
        public string LUnitBoardVersion  { get; private set; }
        public string LaserDeviceID      { get; private set; }
        public string LaserSerial        { get; private set; }
        public string LaserFirmRev       { get; private set; }
        public string ExpBoardModel      { get; private set; }
        public string ExpBoardSerial     { get; private set; }
        public string ExpBoardLot        { get; private set; }
        public string ExpBoardSysVersion { get; private set; }
        public string ExpBoardVersion    { get; private set; }


        //オプション搭載PORT情報
        public NetworkOptionState OptionalNetwork { get; private set; }

        /// <summary>
        /// Returns null for a null aggregate, or when system info and version info are both
        /// missing; laser info alone is not enough to build an instance.
        /// </summary>
        internal static MoldSystemInfo CreateFrom(AggregatedSystemInfo info)
        {
            if (null == info)
                return null;

            var systemInfo = info.SystemInfo;
            var verInfo    = info.VersionInfo;
            var laserInfo  = info.LaserInfo;

            if (null == systemInfo && null == verInfo)
                return null;

            // LUnit fields come from the Oscillator members and ExpBoard fields from the Console
            // members of the source types. OptionalNetwork falls back to NetworkOptionState.None
            // when system info is absent, unlike the strings, which become null.
            return new MoldSystemInfo
            {
                // 共通.
                ModelName          = systemInfo?.ModelType,
                ControllerModel    = systemInfo?.MainModelType,
                ControllerSerial   = systemInfo?.MainSerial,
                ControllerLot      = systemInfo?.MainLot,
                HeadModel          = systemInfo?.HeadModelType,
                HeadSerial         = systemInfo?.HeadSerial,
                HeadLotNo          = systemInfo?.HeadLot,
                LUnitModel          = systemInfo?.OscillatorModelType,
                LunitSerial         = systemInfo?.OscillatorUnitSerial,
                LUnitLot         = systemInfo?.OscillatorUnitLot,
                MainFpgaVersion    = verInfo?.MainFpgaVer,
                MainMax10Version   = verInfo?.MainMax10Ver,
                MainBoardVersion   = verInfo?.MainBoardVer,
                HeadFpgaVersion    = verInfo?.HeadFpgaVer,
                HeadBoardVersion   = verInfo?.HeadBoardVer,
                LUnitFpgaVersion   = verInfo?.OscillatorUnitVersion,
                LUnitBoardVersion  = verInfo?.OscillatorUnitBoardVersion,
                LaserDeviceID      = laserInfo?.Id,
                LaserSerial        = laserInfo?.Serial,
                LaserFirmRev       = laserInfo?.Revision,
                ExpBoardModel      = verInfo?.ConsoleModel,
                ExpBoardSerial     = verInfo?.ConsoleSerial,
                ExpBoardLot        = verInfo?.ConsoleLot,
                ExpBoardSysVersion = verInfo?.ConsoleVer,
                ExpBoardVersion    = verInfo?.ConsoleBoardVer,

                //オプション搭載PORT情報
                OptionalNetwork    = systemInfo?.NetworkOption ?? NetworkOptionState.None,
            };
        }
    }
}
