/*
 * Exports a LaserPowerCheckLog as a maker-facing delimited text table.
 * LoggingDataTextWriterFactory uses this one writer for both the measure and the correction log
 * types, so the table has the same 20 columns for either. Records come from
 * LaserPowerCheckLogInterpreter. When there are none, nothing is written; otherwise the header is
 * followed by one row per record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// メーカー向けのレーザーパワーチェックログテキストファイルを出力する Writer を表します。
	/// </summary>
	internal class MoldLaserPowerCheckLogTextWriter : LoggingDataTextWriter
    {
        /// <summary>
        /// 指定された入力オブジェクトを出力します。
        /// </summary>
        /// <param name="input">Logging Data オブジェクト</param>
        /// <param name="option">入力オプション情報</param>
        /// <exception cref="NotSupportedException"></exception>
        protected override void Export(object input, object option)
        {
            // Input of any other type raises NotSupportedException.
            if (!(input is LaserPowerCheckLog laserPowerChkLog))
            {
                throw new NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            // The interpreter turns the log object into the records that BuildRecord formats.
            var records = new LaserPowerCheckLogInterpreter().Interpret(laserPowerChkLog);

            // No header is written for an empty log.
            if (records == null || 0 >= records.Count())
            {
                return;
            }

            this.WriteRow(this.BuildHeader());

            // Rows are written in the order the interpreter returns them.
            foreach (var record in records)
            {
                this.WriteRow(this.BuildRecord(record));
            }
        }

        /// <summary>
        /// ヘッダデータを構築します。
        /// </summary>
        /// <returns>生成したヘッダデータ</returns>
        private IEnumerable<string> BuildHeader()
        {
            // Twenty column names. Adding, removing or moving one needs the same change in
            // BuildRecord, since rows are matched to the header only by position.
            return new[]
                   {
                       "RecordVer",
                       "UnitCombi",
                       "DateTime",
                       "Type",
                       "Power", //[W]
                       "PowerCorr", //[W]
                       "CorrRatio",
                       "PumpingTime",
                       "RadiationTime",
                       "HeadBoardTemp", //[℃]
                       "LUnitBoardTemp", //[℃]
                       "LaserTempStart", //[℃]
                       "LaserTempEnd", //[℃]
                       "LaserCurrStart", //[mA]
                       "LaserCurrEnd", //[mA]
                       "DetachLimitHi",
                       "DetachLimitLo",
                       "Offset", // コリメート電圧
                       "RawPower",
                       "RawPowerCorr",
                   };
        }

        /// <summary>
        /// レコードの生データを構築します。
        /// </summary>
        /// <param name="record">測定ログ</param>
        /// <returns>生成したレコードデータ</returns>
        private IEnumerable<string> BuildRecord(MoldLaserPowerCheckLogRecord record)
        {
            // Power and PowerCorr go through FormatPower. The two board temperatures, the two
            // laser temperatures and the two laser currents use format F1. Every other column,
            // including the two raw power values, uses plain ToString.
            return new[]
                   {
                       record.RecordVer
                             .ToString(),
                       record.UnitCombi
                             .ToString(),
                       LoggingDataGenericFormatter.FormatTimestamp(record.Timestamp),
                       record.Type
                             .ToString(),
                       LaserPowerCheckLogFormatter.FormatPower(record.Power),
                       LaserPowerCheckLogFormatter.FormatPower(record.PowerCorr),
                       record.CorrRatio
                             .ToString(),
                       record.PumpingTime
                             .ToString(),
                       record.RadiationTime
                             .ToString(),
                       LoggingDataGenericFormatter.FormatValue(record.HeadBoardTemp, "F1"),
                       LoggingDataGenericFormatter.FormatValue(record.LUnitBoardTemp, "F1"),
                       LoggingDataGenericFormatter.FormatValue(record.LaserTempStart, "F1"),
                       LoggingDataGenericFormatter.FormatValue(record.LaserTempEnd, "F1"),
                       LoggingDataGenericFormatter.FormatValue(record.LaserCurrStart, "F1"),
                       LoggingDataGenericFormatter.FormatValue(record.LaserCurrEnd, "F1"),
                       record.DetachLimitHi
                             .ToString(),
                       record.DetachLimitLo
                             .ToString(),
                       record.Offset
                             .ToString(),
                       record.RawPower
                             .ToString(),
                       record.RawPowerCorr
                             .ToString(),
                   };
        }
    }
}
