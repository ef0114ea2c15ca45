/*
 * Holds one decoded laser power check entry, filled by LaserPowerCheckLogInterpreter from a
 * 64-byte page. Its setters are internal, so it is read-only outside this assembly.
 */
using System;

namespace LmCore.LoggingData
{
    public class MoldLaserPowerCheckLogRecord
    {
        // バージョン情報.
        public byte RecordVer { get; internal set; }

        // 機成情報.
        public byte UnitCombi { get; internal set; }

        // 日時情報.
        public DateTime Timestamp { get; internal set; }

        public byte     Type          { get; internal set; }
        /// <summary>
        /// Power and PowerCorr are device values scaled by a three-decimal-point converter.
        /// RawPower and RawPowerCorr are separate unconverted fields from the same page.
        /// </summary>
        public double   Power         { get; internal set; }
        public double   PowerCorr     { get; internal set; }
        public uint     CorrRatio     { get; internal set; }
        public uint     PumpingTime   { get; internal set; }
        public uint     RadiationTime { get; internal set; }

        public double   HeadBoardTemp { get; internal set; }
        public double   LUnitBoardTemp { get; internal set; }
        public double   LaserTempStart   { get; internal set; }
        public double   LaserTempEnd     { get; internal set; }
        /// <summary>
        /// Currents are derived from a 22-bit field through CalcLaserCurrentAD before conversion.
        /// </summary>
        public double   LaserCurrStart   { get; internal set; }
        public double   LaserCurrEnd     { get; internal set; }
        public short    DetachLimitHi { get; internal set; }
        public short    DetachLimitLo { get; internal set; }
        public uint     Offset         { get; internal set; }
        public uint     RawPower       { get; internal set; }
        public uint     RawPowerCorr   { get; internal set; }
    }
}
