/*
 * Turns a MonitoringLog into delimited text rows: one header row naming the columns, then one row
 * per record that MonitoringLogInterpreter extracts from the log. The option's model name picks
 * the column set by prefix. The header and record builders test the same two prefixes in the same
 * order, so every data row lines up with the header cell for cell. A model name matching neither
 * prefix, or a log that yields no records, produces no output at all, not even the header.
 * Readings go through LoggingDataGenericFormatter with an "F1" format, timestamps through its
 * timestamp formatter, and counters and identifiers through plain ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// Overrides Export from LoggingDataTextWriter and writes through its WriteRow; the exception
    /// message texts used below also come from that base class.
    /// </summary>
    internal class MoldMonitoringLogTextWriter : LoggingDataTextWriter
    {
        /// <summary>
        /// Both arguments arrive as object, so the type checks come first; a wrong input or option
        /// type throws NotSupportedException before any row is written.
        /// </summary>
        protected override void Export(object input, object option)
        {
            if (!(input is MonitoringLog)) throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);
            if (!(option is MoldLoggingDataExportOption)) throw new System.NotSupportedException(ExceptionMessage_IncorrectOption);

            // The model name drives every later choice of columns and must not be null, since
            // BuildHeader and BuildRecord call StartsWith on it.
            string modelName = (option as MoldLoggingDataExportOption).ModelName;

            // The header is built before the log is interpreted, so an unsupported model name
            // returns here without running the interpreter at all.
            var header = BuildHeader(modelName);
            if (null == header || 0 >= header.Count()) return;

            // The interpreter is constructed with the same model name and given the log; its
            // records are what BuildRecord reads below.
            var result = new MonitoringLogInterpreter(modelName).Interpret(input as MonitoringLog);
            // An empty result ends the export before the header row, so a log with no records
            // leaves the output without even a header line.
            if (null == result || 0 >= result.Count()) return;

            // The header row has to go out before any record row, because cells are tied to their
            // titles only by position.
            WriteRow(header);

            // Each record becomes one row, built with the same model name as the header, so the
            // cell count matches it: 51 for the SeriesNameLpZv layout and 49 for the
            // SeriesNameLpRh layout.
            foreach (var record in result)
            {
                WriteRow(BuildRecord(record, modelName));
            }
        }

        /// <summary>
        /// Selects the column titles by prefix match on the model name. SeriesNameLpZv is tested
        /// first, so a name beginning with both prefixes gets the LpZv layout.
        /// </summary>
        private IEnumerable<string> BuildHeader(string modelName)
        {
            if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpZv))
            {
                return BuildHeaderZv();
            }
            else if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpRh))
            {
                return BuildHeaderRh();
            }

            // Reached for any other model name; the empty sequence makes Export return before it
            // interprets the log.
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Column titles for the LpZv layout, 51 entries. Compared with the LpRh list, it adds the
        /// LUnit board version, temperature and humidity, laser and head temperatures and laser
        /// current, and has two fans instead of six. It lacks the trailing head board temperature
        /// and humidity. Any change here must be mirrored at the same position in BuildRecordZv.
        /// </summary>
        private IEnumerable<string> BuildHeaderZv()
        {
            return new List<string>()
            {
                "RecordVer",
                "Model",
                "UnitCombi",
                "MainBoardVer",
                "HeadBoardVer",
                "LUnitBoardVer",
                "SampleCount",
                "StartDateTime",
                "EndDateTime",
                "MainBoardTemp",
                "LUnitBoardTemp",
                "LUnitBoardHumi",
                "LaserTempMin",
                "LaserTempMax",
                "LaserTempAve",
                "HeadTempMin",
                "HeadTempMax",
                "HeadTempAve",
                "SystemVoltMin",
                "SystemVoltMax",
                "GalVoltNegMin",
                "GalVoltNegMax",
                "GalVoltPosMin",
                "GalVoltPosMax",
                "LaserVoltMin",
                "LaserVoltMax",
                "LaserCurrMin",
                "LaserCurrMax",
                "LaserCurrAve",
                "Fan1RpmMin",
                "Fan1RpmMax",
                "Fan2RpmMin",
                "Fan2RpmMax",
                "HeadAcc3Min",
                "HeadAcc3Max",
                "HeadAcc3Ave",
                "HeadAccXMin",
                "HeadAccXMax",
                "HeadAccXAve",
                "HeadAccYMin",
                "HeadAccYMax",
                "HeadAccYAve",
                "HeadAccZMin",
                "HeadAccZMax",
                "HeadAccZAve",
                "PumpingTime",
                "RadiationTime",
                "ContactorCount",
                "ShutterCount",
                "Gal1Distance",
                "Gal2Distance"
            };
        }

        /// <summary>
        /// Column titles for the LpRh layout, 49 entries, paired by position with BuildRecordRh;
        /// HeadBoardTemp and HeadBoardHumi sit last, after Gal2Distance, rather than next to
        /// MainBoardTemp.
        /// </summary>
        private IEnumerable<string> BuildHeaderRh()
        {
            return new List<string>()
            {
                "RecordVer",
                "Model",
                "UnitCombi",
                "MainBoardVer",
                "HeadBoardVer",
                "SampleCount",
                "StartDateTime",
                "EndDateTime",
                "MainBoardTemp",
                "SystemVoltMin",
                "SystemVoltMax",
                "GalVoltNegMin",
                "GalVoltNegMax",
                "GalVoltPosMin",
                "GalVoltPosMax",
                "LaserVoltMin",
                "LaserVoltMax",
                "Fan1RpmMin",
                "Fan1RpmMax",
                "Fan2RpmMin",
                "Fan2RpmMax",
                "Fan3RpmMin",
                "Fan3RpmMax",
                "Fan4RpmMin",
                "Fan4RpmMax",
                "Fan5RpmMin",
                "Fan5RpmMax",
                "Fan6RpmMin",
                "Fan6RpmMax",
                "HeadAcc3Min",
                "HeadAcc3Max",
                "HeadAcc3Ave",
                "HeadAccXMin",
                "HeadAccXMax",
                "HeadAccXAve",
                "HeadAccYMin",
                "HeadAccYMax",
                "HeadAccYAve",
                "HeadAccZMin",
                "HeadAccZMax",
                "HeadAccZAve",
                "PumpingTime",
                "RadiationTime",
                "ContactorCount",
                "ShutterCount",
                "Gal1Distance",
                "Gal2Distance",
                "HeadBoardTemp",
                "HeadBoardHumi"
            };
        }

        /// <summary>
        /// Mirrors BuildHeader's prefix tests and their order, so a record is formatted with the
        /// same layout its header used. Export never calls this for a name matching neither prefix,
        /// because the empty header has already stopped it.
        /// </summary>
        private IEnumerable<string> BuildRecord(MoldMonitoringLogRecord record, string modelName)
        {
            if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpZv))
            {
                return BuildRecordZv(record);
            }
            else if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpRh))
            {
                return BuildRecordRh(record);
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Builds the 51 cells of an LpZv row in header order. Temperature, humidity, voltage,
        /// current and acceleration fields pass through FormatValue with "F1"; fan speeds, times,
        /// counts and distances use ToString, and the two timestamps use FormatTimestamp.
        /// </summary>
        private IEnumerable<string> BuildRecordZv(MoldMonitoringLogRecord record)
        {
            // For example, the sixteenth cell is HeadTempMin both in BuildHeaderZv and here;
            // removing a line from only one of the two lists would shift every later cell under
            // the wrong title.
            return new List<string>()
            {
                record.RecordVer.ToString(),
                record.Model.ToString(),
                record.UnitCombi.ToString(),
                record.MainBoardVer.ToString(),
                record.HeadBoardVer.ToString(),
                record.LUnitBoardVer.ToString(),
                record.SampleCount.ToString(),
                LoggingDataGenericFormatter.FormatTimestamp(record.StartDateTime),
                LoggingDataGenericFormatter.FormatTimestamp(record.EndDateTime),
                LoggingDataGenericFormatter.FormatValue(record.MainBoardTemp, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LUnitBoardTemp, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LUnitBoardHumi, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserTempMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserTempMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserTempAve, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadTempMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadTempMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadTempAve, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.SystemVoltMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.SystemVoltMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltNegMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltNegMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltPosMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltPosMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserVoltMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserVoltMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserCurrMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserCurrMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserCurrAve, "F1"),
                record.Fan1RpmMin.ToString(),
                record.Fan1RpmMax.ToString(),
                record.Fan2RpmMin.ToString(),
                record.Fan2RpmMax.ToString(),
                LoggingDataGenericFormatter.FormatValue(record.HeadAcc3Min, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAcc3Max, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAcc3Ave, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccXMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccXMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccXAve, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccYMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccYMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccYAve, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccZMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccZMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccZAve, "F1"),
                record.PumpingTime.ToString(),
                record.RadiationTime.ToString(),
                record.ContactorCount.ToString(),
                record.ShutterCount.ToString(),
                record.Gal1Distance.ToString(),
                record.Gal2Distance.ToString()
            };
        }

        /// <summary>
        /// Builds the 49 cells of an LpRh row in header order, with the same formatting as
        /// BuildRecordZv. The two trailing fields, HeadBoardTemp and HeadBoardHumi, are converted
        /// with ToString rather than FormatValue, so their text follows their type's default
        /// formatting instead of the "F1" pattern.
        /// </summary>
        private IEnumerable<string> BuildRecordRh(MoldMonitoringLogRecord record)
        {
            return new List<string>()
            {
                record.RecordVer.ToString(),
                record.Model.ToString(),
                record.UnitCombi.ToString(),
                record.MainBoardVer.ToString(),
                record.HeadBoardVer.ToString(),
                record.SampleCount.ToString(),
                LoggingDataGenericFormatter.FormatTimestamp(record.StartDateTime),
                LoggingDataGenericFormatter.FormatTimestamp(record.EndDateTime),
                LoggingDataGenericFormatter.FormatValue(record.MainBoardTemp, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.SystemVoltMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.SystemVoltMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltNegMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltNegMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltPosMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.GalVoltPosMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserVoltMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.LaserVoltMax, "F1"),
                record.Fan1RpmMin.ToString(),
                record.Fan1RpmMax.ToString(),
                record.Fan2RpmMin.ToString(),
                record.Fan2RpmMax.ToString(),
                record.Fan3RpmMin.ToString(),
                record.Fan3RpmMax.ToString(),
                record.Fan4RpmMin.ToString(),
                record.Fan4RpmMax.ToString(),
                record.Fan5RpmMin.ToString(),
                record.Fan5RpmMax.ToString(),
                record.Fan6RpmMin.ToString(),
                record.Fan6RpmMax.ToString(),
                LoggingDataGenericFormatter.FormatValue(record.HeadAcc3Min, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAcc3Max, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAcc3Ave, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccXMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccXMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccXAve, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccYMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccYMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccYAve, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccZMin, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccZMax, "F1"),
                LoggingDataGenericFormatter.FormatValue(record.HeadAccZAve, "F1"),
                record.PumpingTime.ToString(),
                record.RadiationTime.ToString(),
                record.ContactorCount.ToString(),
                record.ShutterCount.ToString(),
                record.Gal1Distance.ToString(),
                record.Gal2Distance.ToString(),
                record.HeadBoardTemp.ToString(),
                record.HeadBoardHumi.ToString()
            };
        }
    }
}
