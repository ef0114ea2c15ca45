/*
 * Writes aggregated system information as a two-column key/value table rather than a header and
 * data rows: each row pairs one column title with the value at the same position.
 * MoldSystemInfo.CreateFrom first converts the AggregatedSystemInfo. The model name from the
 * option then selects either the 26-entry LpZv lists or the 18-entry LpRh lists for both titles
 * and values. Because the lists are read by index, BuildHeader and BuildRecord must branch
 * identically, and each header list must match its record list in length and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
    internal class MoldSystemInfoTextWriter : LoggingDataTextWriter
    {
        /// <summary>
        /// Input and option types are checked as in the other mold writers; either mismatch throws
        /// NotSupportedException before anything is written.
        /// </summary>
        protected override void Export(object input, object option)
        {
            if (!(input is AggregatedSystemInfo)) throw new System.NotSupportedException(ExceptionMessage_IncorrectInputType);
            if (!(option is MoldLoggingDataExportOption)) throw new System.NotSupportedException(ExceptionMessage_IncorrectOption);

            var modelName = (option as MoldLoggingDataExportOption).ModelName;

            // A null from CreateFrom ends the export silently. Unlike the row-based writers, this
            // one examines the model name only afterwards, so CreateFrom runs even for a model
            // matching neither prefix.
            var info = MoldSystemInfo.CreateFrom(input as AggregatedSystemInfo);
            if (null == info) return;

            // For such a model both sequences are empty, the loop below runs zero times, and no
            // row is written.
            var header = BuildHeader(modelName);
            var record = BuildRecord(info, modelName);

            // The loop is bounded by the header alone, and ElementAt(i) on the record assumes at
            // least as many entries. With a shorter record, the List indexer behind ElementAt
            // throws ArgumentOutOfRangeException. For LpZv, i runs from 0 to 25: it writes
            // "ModelName" with info.ModelName at i = 0 and "OptionalNetwork" with its fixed-name
            // text at i = 25.
            for (int i = 0; i < header.Count(); i++)
            {
                var title = header.ElementAt(i);
                var value = record.ElementAt(i);

                WriteRow(
                    new List<string>()
                    {
                        title,
                        value
                    }
                );
            }
        }

        /// <summary>
        /// Prefix tests in the same order as BuildRecord: SeriesNameLpZv first, then
        /// SeriesNameLpRh, otherwise an empty sequence.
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

        /// <summary>
        /// Titles for the LpZv layout. The eight LUnit and laser entries (model, serial, lot, FPGA
        /// and board versions, laser device ID, serial and firmware revision) are what it adds over
        /// the LpRh list.
        /// </summary>
        private IEnumerable<string> BuildHeaderZv()
        {
            return new List<string>()
            {
                "ModelName",
                "ControllerModel",
                "ControllerSerial",
                "ControllerLot",
                "HeadModel",
                "HeadSerial",
                "HeadLotNo",
                "LUnitModel",
                "LunitSerial",
                "LUnitLot",
                "MainFpgaVersion",
                "MainMax10Version",
                "MainBoardVersion",
                "HeadFpgaVersion",
                "HeadBoardVersion",
                "LUnitFpgaVersion",
                "LUnitBoardVersion",
                "LaserDeviceID",
                "LaserSerial",
                "LaserFirmRev",
                "ExpBoardModel",
                "ExpBoardSerial",
                "ExpBoardLot",
                "ExpBoardSysVersion",
                "ExpBoardVersion",
                "OptionalNetwork"
            };
        }

        private IEnumerable<string> BuildHeaderRh()
        {
            return new List<string>()
            {
                "ModelName",
                "ControllerModel",
                "ControllerSerial",
                "ControllerLot",
                "HeadModel",
                "HeadSerial",
                "HeadLotNo",
                "MainFpgaVersion",
                "MainMax10Version",
                "MainBoardVersion",
                "HeadFpgaVersion",
                "HeadBoardVersion",
                "ExpBoardModel",
                "ExpBoardSerial",
                "ExpBoardLot",
                "ExpBoardSysVersion",
                "ExpBoardVersion",
                "OptionalNetwork"
            };
        }

        private IEnumerable<string> BuildRecord(MoldSystemInfo info, string modelName)
        {
            if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpZv))
            {
                return BuildRecordZv(info);
            }
            else if (modelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpRh))
            {
                return BuildRecordRh(info);
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Values are passed through as the strings MoldSystemInfo holds, except OptionalNetwork,
        /// which SystemInfoFormatter turns into a fixed name. The order mirrors BuildHeaderZv entry
        /// for entry.
        /// </summary>
        private IEnumerable<string> BuildRecordZv(MoldSystemInfo info)
        {
            return new List<string>()
            {
                info.ModelName,
                info.ControllerModel,
                info.ControllerSerial,
                info.ControllerLot,
                info.HeadModel,
                info.HeadSerial,
                info.HeadLotNo,
                info.LUnitModel,
                info.LunitSerial,
                info.LUnitLot,
                info.MainFpgaVersion,
                info.MainMax10Version,
                info.MainBoardVersion,
                info.HeadFpgaVersion,
                info.HeadBoardVersion,
                info.LUnitFpgaVersion,
                info.LUnitBoardVersion,
                info.LaserDeviceID,
                info.LaserSerial,
                info.LaserFirmRev,
                info.ExpBoardModel,
                info.ExpBoardSerial,
                info.ExpBoardLot,
                info.ExpBoardSysVersion,
                info.ExpBoardVersion,
                SystemInfoFormatter.NetworkOptionToFixedName(info.OptionalNetwork)
            };
        }

        /// <summary>
        /// The 18 LpRh values, matching BuildHeaderRh by position, with the same OptionalNetwork
        /// conversion.
        /// </summary>
        private IEnumerable<string> BuildRecordRh(MoldSystemInfo info)
        {
            return new List<string>()
            {
                info.ModelName,
                info.ControllerModel,
                info.ControllerSerial,
                info.ControllerLot,
                info.HeadModel,
                info.HeadSerial,
                info.HeadLotNo,
                info.MainFpgaVersion,
                info.MainMax10Version,
                info.MainBoardVersion,
                info.HeadFpgaVersion,
                info.HeadBoardVersion,
                info.ExpBoardModel,
                info.ExpBoardSerial,
                info.ExpBoardLot,
                info.ExpBoardSysVersion,
                info.ExpBoardVersion,
                SystemInfoFormatter.NetworkOptionToFixedName(info.OptionalNetwork)
            };
        }
    }
}
