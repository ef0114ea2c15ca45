/*
 * Exports a LaserErrorLog as a maker-facing delimited text table with nine columns.
 * LaserErrorLogInterpreter turns the log into records. If there are none, nothing is written;
 * otherwise a header row comes first, then one row per record in interpreter order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData;

namespace LmCore.Packaging.LoggingData
{
	/// <summary>
	/// メーカー向けのレーザーエラーログテキストファイルを出力する Writer を表します。
	/// </summary>
	internal class MoldLaserErrorLogTextWriter : LoggingDataTextWriter
    {
        /// <summary>
        /// 指定された入力オブジェクトを出力します。
        /// </summary>
        /// <param name="input">Logging Data オブジェクト</param>
        /// <param name="option">入力オプション情報</param>
        /// <exception cref="NotSupportedException"></exception>
        protected override void Export(object input, object option)
        {
            // Wrong input types raise NotSupportedException with the shared incorrect-type
            // message.
            if (!(input is LaserErrorLog laserErrorLog))
            {
                throw new NotSupportedException(ExceptionMessage_IncorrectInputType);
            }

            var records = new LaserErrorLogInterpreter().Interpret(laserErrorLog);

            // A null or empty record set ends the export before the header is written.
            if (records == null || 0 >= records.Count())
            {
                return;
            }

            // The header is written once, only after records are known to exist.
            this.WriteRow(this.BuildHeader());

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
            // Nine names, in the same order as the values built for each record.
            return new[]
                   {
                       "RecordVer",
                       "UnitCombi",
                       "DateTime",
                       "DeviceStatus",
                       "DeviceTemp",
                       "DigitalInterface",
                       "ExtendStatus",
                       "MainVoltage",
                       "HKVoltage",
                   };
        }

        /// <summary>
        /// レコードの生データを構築します。
        /// </summary>
        /// <param name="record">レーザーログ</param>
        /// <returns>生成したレコードデータ</returns>
        private IEnumerable<string> BuildRecord(MoldLaserErrorLogRecord record)
        {
            // DeviceStatus, DigitalInterface and ExtendStatus are rendered as binary digit
            // strings. DeviceTemp, MainVoltage and HKVoltage use format F1, and RecordVer and
            // UnitCombi use plain ToString.
            return new[]
                   {
                       record.RecordVer
                             .ToString(),
                       record.UnitCombi
                             .ToString(),
                       LoggingDataGenericFormatter.FormatTimestamp(record.Timestamp),
                       LaserErrorLogFormatter.ToBinaryDigitString(record.DeviceStatus),
                       LoggingDataGenericFormatter.FormatValue(record.DeviceTemp, "F1"),
                       LaserErrorLogFormatter.ToBinaryDigitString(record.DigitalInterface),
                       LaserErrorLogFormatter.ToBinaryDigitString(record.ExtendStatus),
                       LoggingDataGenericFormatter.FormatValue(record.MainVoltage, "F1"),
                       LoggingDataGenericFormatter.FormatValue(record.HKVoltage, "F1"),
                   };
        }
    }
}
