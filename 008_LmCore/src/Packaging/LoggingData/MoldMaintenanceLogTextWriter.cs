/*
 * Writes one maintenance log as a two-column table in which each row holds a column name and its
 * value. Export checks the input and option types, then runs the aggregated log through
 * MaintenanceLogInterpreter with the function-limit checker. It builds a header list and a record
 * list from three matching builder pairs (common, maintenance counters, periodic maintenance) and
 * writes them together by index. The series is chosen by model-name prefix, with ZV tested before
 * RH. Models of any other series get only the DateTime row.
 */
using LmCore.LoggingData;
using LmData.Properties;

using System;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// Handles only AggregatedMaintenanceLog input with a MoldLoggingDataExportOption; anything
    /// else throws NotSupportedException.
    /// </summary>
    internal class MoldMaintenanceLogTextWriter : LoggingDataTextWriter
    {
        protected override void Export(object input, object option)
        {
            AggregatedMaintenanceLog set = input as AggregatedMaintenanceLog;
            if (set == null)
            {
                throw new NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            MoldLoggingDataExportOption opt = option as MoldLoggingDataExportOption;
            if (opt == null)
            {
                throw new NotSupportedException(ExceptionMessage_IncorrectOption);
            }

            // The interpreter is built per call from the option's function-limit checker, so it
            // picks up whatever checker that export carried.
            MaintenanceLogInterpreter interpreter = new MaintenanceLogInterpreter(opt.FuncLimChecker);
            MoldMaintenanceLog log = interpreter.Interpret(set);

            // A null interpretation writes no rows at all, not even the DateTime row.
            if (log == null)
            {
                return;
            }

            string modelName = opt.ModelName;
            DateTime? loggingStartedDate = opt.LoggingStartedDate;

            // ヘッダーとレコードの生成
            List<string> headerRow = new List<string>();
            // The order of the three header builders must match the three record builders below,
            // because rows are paired by position.
            headerRow.AddRange(BuildCommonHeader());
            headerRow.AddRange(BuildMaintLogHeader(modelName));
            headerRow.AddRange(BuildPeriodicMaintenanceHeader(log, modelName));
            List<string> recordRow = new List<string>();
            recordRow.AddRange(BuildCommonRecord(loggingStartedDate));
            recordRow.AddRange(BuildMaintLogRecord(log, modelName));
            recordRow.AddRange(BuildPeriodicMaintenanceRecord(log, modelName));

            // 出力
            for (int index = 0; index < headerRow.Count(); index++)
            {
                // Pairs header and record by position; if the record list were shorter, ElementAt
                // would throw ArgumentOutOfRangeException. For example, a ZV model with
                // LPortNoticeEnable 0 and FilterNoticeEnable 1 gives 1 + 14 + 4 + 5 = 24 rows.
                string header = headerRow.ElementAt(index);
                string record = recordRow.ElementAt(index);
                WriteRow(new string[] { header, record });
            }
        }

        // BuildHeaderとBuildRecordは恒等関係になる必要がある。
        // 項目の追加などで修正する際は恒等関係が壊れないよう十分に注意すること。
        private IEnumerable<string> BuildCommonHeader()
        {
            // A single column, matched by the formatted start date from BuildCommonRecord.
            return new string[]
            {
                "DateTime",
            };
        }

        private IEnumerable<string> BuildMaintLogHeader(string modelName)
        {
            // Uses the same prefix tests in the same order as BuildMaintLogRecord, so both sides
            // pick the same series.
            if (modelName.StartsWith(Constants.Default.SeriesNameLpZv))
            {
                return BuildMaintLogHeaderZv();
            }
            else if (modelName.StartsWith(Constants.Default.SeriesNameLpRh))
            {
                return BuildMaintLogHeaderRh();
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Lists 14 names; position 8 is GuideShutterCount, where the RH list has HeadFanTime.
        /// </summary>
        private IEnumerable<string> BuildMaintLogHeaderZv()
        {
            return new string[]
            {
                "PowerTime",
                "PumpingTime",
                "RadiationTime",
                "ShutterCount",
                "PowerCount",
                "TestMarkingCount",
                "TriggerCount",
                "GuideShutterCount",
                "ControllerFanTime",
                "BatteryStatus",
                "GalvanoMDistance",
                "GalvanoNDistance",
                "ContactorCount",
                "ContactorAllCount",
            };
        }

        /// <summary>
        /// Matches the ZV list except at position 8, which must line up with HeadFanTime in
        /// BuildMaintLogRecordRh.
        /// </summary>
        private IEnumerable<string> BuildMaintLogHeaderRh()
        {
            return new string[]
            {
                "PowerTime",
                "PumpingTime",
                "RadiationTime",
                "ShutterCount",
                "PowerCount",
                "TestMarkingCount",
                "TriggerCount",
                "HeadFanTime",
                "ControllerFanTime",
                "BatteryStatus",
                "GalvanoMDistance",
                "GalvanoNDistance",
                "ContactorCount",
                "ContactorAllCount",
            };
        }

        private IEnumerable<string> BuildPeriodicMaintenanceHeader(MoldMaintenanceLog log, string modelName)
        {
            // Both supported series share the periodic-maintenance block; other models add no
            // columns here.
            if (modelName.StartsWith(Constants.Default.SeriesNameLpZv) || modelName.StartsWith(Constants.Default.SeriesNameLpRh))
            {
                List<string> header = new List<string>();

                // The LPortNotice column appears only when LPortNoticeEnable is nonzero.
                // BuildPeriodicMaintenanceRecord applies the same test so the lists stay aligned.
                header.AddRange(log.LPortNoticeEnable == 0 ? new string[]
                    {
                        "LPortNoticeEnable",
                    } : new string[]
                    {
                        "LPortNoticeEnable",
                        "LPortNotice",
                    });

                // These three columns are always written, whether or not the notice is enabled.
                header.AddRange(new string[]
                {
                    "LPortDateTime",
                    "LPortElapsed",
                    "LPortCycle",
                });

                // Uses the same conditional rule as the L-port block, applied to the filter
                // notice.
                header.AddRange(log.FilterNoticeEnable == 0 ? new string[] 
                    {
                        "FilterNoticeEnable",
                    } : new string[]
                    {
                        "FilterNoticeEnable",
                        "FilterNotice",
                    });

                header.AddRange(new string[]
                {
                    "FilterDateTime",
                    "FilterElapsed",
                    "FilterCycle",
                });

                return header;
            }
            
            return Enumerable.Empty<string>();
        }

        private IEnumerable<string> BuildCommonRecord(DateTime? loggingStartedDate)
        {
            // A missing start date becomes an empty cell rather than a dropped one, keeping the
            // DateTime row aligned with its header.
            string datetime = loggingStartedDate.HasValue ? LoggingDataGenericFormatter.FormatTimestamp(loggingStartedDate.Value) : string.Empty;

            return new string[]
            {
                datetime,
            };
        }

        private IEnumerable<string> BuildMaintLogRecord(MoldMaintenanceLog log, string modelName)
        {
            // The fallback returns an empty sequence, matching the empty header from
            // BuildMaintLogHeader for unknown series.
            if (modelName.StartsWith(Constants.Default.SeriesNameLpZv))
            {
                return BuildMaintLogRecordZv(log);
            }
            else if (modelName.StartsWith(Constants.Default.SeriesNameLpRh))
            {               
                return BuildMaintLogRecordRh(log);
            }

            return Enumerable.Empty<string>();
        }

        private IEnumerable<string> BuildMaintLogRecordZv(MoldMaintenanceLog log)
        {
            // Each entry matches BuildMaintLogHeaderZv by position. BatteryStatus is converted to
            // a fixed name, while every other value goes through FormatCurrentValue.
            return new string[]
            {
                MaintenanceLogFormatter.FormatCurrentValue(log.PowerTime),
                MaintenanceLogFormatter.FormatCurrentValue(log.PumpingTime),
                MaintenanceLogFormatter.FormatCurrentValue(log.RadiationTime),
                MaintenanceLogFormatter.FormatCurrentValue(log.ShutterCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.PowerCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.TestMarkingCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.TriggerCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.GuideShutterCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.ControllerFanTime),
                MaintenanceLogFormatter.BatteryStatusToFixedName(log.BatteryStatus),
                MaintenanceLogFormatter.FormatCurrentValue(log.GalvanoMDistance),
                MaintenanceLogFormatter.FormatCurrentValue(log.GalvanoNDistance),
                MaintenanceLogFormatter.FormatCurrentValue(log.ContactorCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.ContactorAllCount),
            };
        }

        private IEnumerable<string> BuildMaintLogRecordRh(MoldMaintenanceLog log)
        {
            // Matches BuildMaintLogHeaderRh by position, with HeadFanTime in the eighth slot.
            return new string[]
            {
                MaintenanceLogFormatter.FormatCurrentValue(log.PowerTime),
                MaintenanceLogFormatter.FormatCurrentValue(log.PumpingTime),
                MaintenanceLogFormatter.FormatCurrentValue(log.RadiationTime),
                MaintenanceLogFormatter.FormatCurrentValue(log.ShutterCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.PowerCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.TestMarkingCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.TriggerCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.HeadFanTime),
                MaintenanceLogFormatter.FormatCurrentValue(log.ControllerFanTime),
                MaintenanceLogFormatter.BatteryStatusToFixedName(log.BatteryStatus),
                MaintenanceLogFormatter.FormatCurrentValue(log.GalvanoMDistance),
                MaintenanceLogFormatter.FormatCurrentValue(log.GalvanoNDistance),
                MaintenanceLogFormatter.FormatCurrentValue(log.ContactorCount),
                MaintenanceLogFormatter.FormatCurrentValue(log.ContactorAllCount),
            };
        }

        private IEnumerable<string> BuildPeriodicMaintenanceRecord(MoldMaintenanceLog log, string modelName)
        {
            if (modelName.StartsWith(Constants.Default.SeriesNameLpZv) || modelName.StartsWith(Constants.Default.SeriesNameLpRh))
            {
                List<string> record = new List<string>();

                // The enable flag is formatted once and reused by both branches. The notice value
                // goes through FormatAsNumeric only when the flag is nonzero, matching the header.
                string lportEnable = MaintenanceLogFormatter.FormatCurrentValue(log.LPortNoticeEnable);
                record.AddRange(log.LPortNoticeEnable == 0 ? new string[] 
                    {
                        lportEnable,
                    } : new string[]
                    {
                        lportEnable,
                        MaintenanceLogFormatter.FormatAsNumeric(log.LPortNotice)
                    });

                // Fills the always-present LPortDateTime, LPortElapsed and LPortCycle columns in
                // header order.
                record.AddRange(new string[]
                {
                    MaintenanceLogFormatter.FormatMaintenanceDate(log.LPortDateTime, true),
                    MaintenanceLogFormatter.FormatCurrentValue(log.LPortElapsed),
                    MaintenanceLogFormatter.FormatCurrentValue(log.LPortCycle),
                });

                // Mirrors the L-port rule for the filter: the FilterNotice cell exists only when
                // FilterNoticeEnable is nonzero.
                string filterEnable = MaintenanceLogFormatter.FormatCurrentValue(log.FilterNoticeEnable);
                record.AddRange(log.FilterNoticeEnable == 0 ? new string[] 
                    {
                        filterEnable,
                    } : new string[]
                    {
                        filterEnable,
                        MaintenanceLogFormatter.FormatAsNumeric(log.FilterNotice),
                    });

                // Fills FilterDateTime, FilterElapsed and FilterCycle in header order; the date
                // uses the same FormatMaintenanceDate call as the L-port date.
                record.AddRange(new string[]
                {
                    MaintenanceLogFormatter.FormatMaintenanceDate(log.FilterDateTime, true),
                    MaintenanceLogFormatter.FormatCurrentValue(log.FilterElapsed),
                    MaintenanceLogFormatter.FormatCurrentValue(log.FilterCycle),
                });

                return record;
            }

            // Returns an empty sequence for unknown series, the same as
            // BuildPeriodicMaintenanceHeader, so the header and record counts still match.
            return Enumerable.Empty<string>();
        }
    }
}
