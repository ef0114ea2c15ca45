/*
 * Writes a UnitCombinationLog as a header row followed by one row per record from
 * UnitCombinationLogInterpreter, with the column set chosen by the model name in the option. LpZv
 * models get 25 columns and LpRh models 19. The difference is the six LUnit columns (serial, lot,
 * model, board type, board version and version), which the LpRh layout omits. As in the monitoring
 * writer, the header is built before the log is interpreted. An unmatched model name or an empty
 * result therefore ends the export with nothing written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    internal class MoldUnitCombinationLogTextWriter : LoggingDataTextWriter
    {
        /// <summary>
        /// Type checks run first; either mismatch throws NotSupportedException.
        /// </summary>
        protected override void Export(object input, object option)
        {
            if (!(input is UnitCombinationLog)) throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);
            if (!(option is MoldLoggingDataExportOption)) throw new System.NotSupportedException(ExceptionMessage_IncorrectOption);

            // ModelName must be non-null, because BuildHeader and BuildRecord call StartsWith on
            // it.
            string modelName = (option as MoldLoggingDataExportOption).ModelName;

            var header = BuildHeader(modelName);
            // An empty header means the name matched neither series prefix; returning here skips
            // interpretation entirely.
            if (null == header || 0 >= header.Count()) return;

            // Unlike the monitoring interpreter, this one is constructed without the model name;
            // the model only affects which fields are written out.
            var result = new UnitCombinationLogInterpreter().Interpret(input as UnitCombinationLog);
            // With no records, not even the header is written.
            if (null == result || 0 >= result.Count()) return;

            WriteRow(header);

            // Every record row goes through the same prefix branch as the header, so cell counts
            // agree: 25 or 19 per row.
            foreach (var record in result)
            {
                WriteRow(BuildRecord(record, modelName));
            }
        }
        /// <summary>
        /// Chooses titles by prefix, testing SeriesNameLpZv before SeriesNameLpRh, so a name
        /// starting with both gets the LpZv layout.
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

            return Enumerable.Empty<string>();
        }

        private IEnumerable<string> BuildHeaderZv()
        {
            return new List<string>()
            {
                "UnitCombi",
                "MainSerial",
                "MainLot",
                "HeadSerial",
                "HeadLot",
                "LUnitSerial",
                "LUnitLot",
                "PowerType",
                "MainModel",
                "HeadModel",
                "LUnitModel",
                "MainBoardType",
                "MainBoardVer",
                "HeadBoardType",
                "HeadBoardVer",
                "LUnitBoardType",
                "LUnitBoardVer",
                "MainVersion",
                "TermVersion",
                "HeadVersion",
                "LUnitVersion",
                "AnybusInfo",
                "ConsoleInfo",
                "ConsoleMainVer",
                "ConsoleTermVer"
            };
        }

        private IEnumerable<string> BuildHeaderRh()
        {
            return new List<string>()
            {
                "UnitCombi",
                "MainSerial",
                "MainLot",
                "HeadSerial",
                "HeadLot",
                "PowerType",
                "MainModel",
                "HeadModel",
                "MainBoardType",
                "MainBoardVer",
                "HeadBoardType",
                "HeadBoardVer",
                "MainVersion",
                "TermVersion",
                "HeadVersion",
                "AnybusInfo",
                "ConsoleInfo",
                "ConsoleMainVer",
                "ConsoleTermVer"
            };
        }

        /// <summary>
        /// Must branch exactly like BuildHeader. Export never reaches the empty fallback, because
        /// it has already returned for an unmatched name.
        /// </summary>
        private IEnumerable<string> BuildRecord(MoldUnitCombinationLogRecord record, string modelName)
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
        /// Fields added without ToString must already be strings and go in as they are; the others
        /// are converted with ToString. The order mirrors BuildHeaderZv; for example, the eighth
        /// cell is PowerType in both.
        /// </summary>
        private IEnumerable<string> BuildRecordZv(MoldUnitCombinationLogRecord record)
        {
            return new List<string>()
            {
                record.UnitCombi.ToString(),
                record.MainSerial,
                record.MainLot,
                record.HeadSerial,
                record.HeadLot,
                record.LUnitSerial,
                record.LUnitLot,
                record.PowerType.ToString(),
                record.MainModel.ToString(),
                record.HeadModel.ToString(),
                record.LUnitModel.ToString(),
                record.MainBoardType.ToString(),
                record.MainBoardVer.ToString(),
                record.HeadBoardType.ToString(),
                record.HeadBoardVer.ToString(),
                record.LUnitBoardType.ToString(),
                record.LUnitBoardVer.ToString(),
                record.MainVersion,
                record.TermVersion,
                record.HeadVersion,
                record.LUnitVersion,
                record.AnybusInfo,
                record.ConsoleInfo,
                record.ConsoleMainVer,
                record.ConsoleTermVer
            };
        }

        /// <summary>
        /// The LpRh row drops the six LUnit fields, so PowerType moves up to the sixth cell,
        /// matching its position in BuildHeaderRh.
        /// </summary>
        private IEnumerable<string> BuildRecordRh(MoldUnitCombinationLogRecord record)
        {
            return new List<string>()
            {
                record.UnitCombi.ToString(),
                record.MainSerial,
                record.MainLot,
                record.HeadSerial,
                record.HeadLot,
                record.PowerType.ToString(),
                record.MainModel.ToString(),
                record.HeadModel.ToString(),
                record.MainBoardType.ToString(),
                record.MainBoardVer.ToString(),
                record.HeadBoardType.ToString(),
                record.HeadBoardVer.ToString(),
                record.MainVersion,
                record.TermVersion,
                record.HeadVersion,
                record.AnybusInfo,
                record.ConsoleInfo,
                record.ConsoleMainVer,
                record.ConsoleTermVer
            };
        }
    }
}
