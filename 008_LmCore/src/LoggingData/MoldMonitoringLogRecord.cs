/*
 * Holds one monitoring log entry: board versions, the sampling period and sample count, and min,
 * max and average readings of temperatures, voltages, currents, fan speeds and head accelerations,
 * plus running counters. It is pure data with internal setters, so only this assembly fills it.
 * HeadBoardTemp and HeadBoardHumi have no storage of their own and alias the LUnitBoard values.
 */
using System;

namespace LmCore.LoggingData
{
    public class MoldMonitoringLogRecord
    {
        /// <summary>
        /// RecordVer, Model, UnitCombi and the three board versions are single raw bytes, not
        /// decoded names.
        /// </summary>
        public byte RecordVer      { get; internal set; }
        public byte Model          { get; internal set; }
        public byte UnitCombi      { get; internal set; }
        public byte MainBoardVer   { get; internal set; }
        public byte HeadBoardVer   { get; internal set; }
        public byte LUnitBoardVer { get; internal set; }
        public ushort SampleCount   { get; internal set; }

        // 日時情報.
        public DateTime StartDateTime { get; internal set; }
        public DateTime EndDateTime { get; internal set; }

        public double MainBoardTemp  { get; internal set; }
        public double LUnitBoardTemp { get; internal set; }
        /// <summary>
        /// Reads and writes go straight to LUnitBoardTemp, so setting either property changes both.
        /// If both are assigned in one initializer, only the later value is kept.
        /// </summary>
        public double HeadBoardTemp { 
            get =>  LUnitBoardTemp;
            internal set => LUnitBoardTemp = value;
        }

        public double LUnitBoardHumi { get; internal set; }
        /// <summary>
        /// Shares storage with LUnitBoardHumi in the same way, so whichever is assigned last wins.
        /// </summary>
        public double HeadBoardHumi {
            get => LUnitBoardHumi;
            internal set => LUnitBoardHumi = value;
        }

        public double LaserTempMin   { get; internal set; }
        public double LaserTempMax   { get; internal set; }
        public double LaserTempAve   { get; internal set; }

        public double HeadTempMin    { get; internal set; }
        public double HeadTempMax    { get; internal set; }
        public double HeadTempAve    { get; internal set; }
        public double SystemVoltMin    { get; internal set; }
        public double SystemVoltMax    { get; internal set; }

        public double GalVoltNegMin    { get; internal set; }
        public double GalVoltNegMax    { get; internal set; }
        public double GalVoltPosMin    { get; internal set; }
        public double GalVoltPosMax    { get; internal set; }
        public double LaserVoltMin     { get; internal set; }
        public double LaserVoltMax     { get; internal set; }
        public double LaserCurrMin     { get; internal set; }
        public double LaserCurrMax     { get; internal set; }
        public double LaserCurrAve     { get; internal set; }
        /// <summary>
        /// Fan speeds are unsigned whole numbers, with one min and max pair for each of six fans
        /// and no average.
        /// </summary>
        public uint   Fan1RpmMin       { get; internal set; }
        public uint   Fan1RpmMax       { get; internal set; }
        public uint   Fan2RpmMin       { get; internal set; }
        public uint   Fan2RpmMax       { get; internal set; }
        public uint   Fan3RpmMin       { get; internal set; }
        public uint   Fan3RpmMax       { get; internal set; }
        public uint   Fan4RpmMin       { get; internal set; }
        public uint   Fan4RpmMax       { get; internal set; }
        public uint   Fan5RpmMin       { get; internal set; }
        public uint   Fan5RpmMax       { get; internal set; }
        public uint   Fan6RpmMin       { get; internal set; }
        public uint   Fan6RpmMax       { get; internal set; }

        public double HeadAcc3Min      { get; internal set; }
        public double HeadAcc3Max      { get; internal set; }
        public double HeadAcc3Ave      { get; internal set; }
        public double HeadAccXMin      { get; internal set; }
        public double HeadAccXMax      { get; internal set; }
        public double HeadAccXAve      { get; internal set; }
        public double HeadAccYMin      { get; internal set; }
        public double HeadAccYMax      { get; internal set; }
        public double HeadAccYAve      { get; internal set; }
        public double HeadAccZMin      { get; internal set; }
        public double HeadAccZMax      { get; internal set; }
        public double HeadAccZAve      { get; internal set; }
        /// <summary>
        /// PumpingTime, RadiationTime and ShutterCount are signed int, whereas ContactorCount and
        /// the two Gal distances are uint.
        /// </summary>
        public int    PumpingTime      { get; internal set; }
        public int    RadiationTime    { get; internal set; }
        public uint   ContactorCount   { get; internal set; }
        public int    ShutterCount     { get; internal set; }
        public uint   Gal1Distance     { get; internal set; }
        public uint   Gal2Distance     { get; internal set; }
    }
}
