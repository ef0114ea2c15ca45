/*
 * Decodes a monitoring log into monitoring records in three steps. The public Interpret walks the
 * log's sectors, the sector overload cuts each sector's uint array into 128-byte records, and the
 * byte overload reads each record's fields at fixed offsets and scales them with converters from
 * DeviceValueConverterFactory. The model name given at construction picks the laser voltage
 * converter and where the laser voltage pair is read from. Failure at any level is passed upward
 * as null, so one bad sector discards the whole log rather than yielding a partial list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.LoggingData.Conversion;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.LoggingData
{
    internal class MonitoringLogInterpreter
    {
        #region constants

        /// <summary>
        ///     セクタ内データ長
        /// </summary>
        internal const int SectorDataLength = 1024;

        /// <summary>
        ///     セクタバイト長
        /// </summary>
        internal const int SectorByteLength = 4096;

        /// <summary>
        ///     レコードバイト長
        /// </summary>
        internal const int RecordByteLength = 128;

        #endregion

        /// <summary>
        /// Used both to pick the laser voltage converter and for the series prefix test that
        /// selects the laser voltage offsets.
        /// </summary>
        private readonly string _modelName;

        internal MonitoringLogInterpreter(string modelName)
        {
            _modelName = modelName;
        }

        /// <summary>
        /// Returns null when the log or its sectors are null, when any sector fails to decode, or
        /// when all sectors together yield no records.
        /// </summary>
        internal IEnumerable<MoldMonitoringLogRecord> Interpret(MonitoringLog? log)
        {
            var sectors = log?.Sectors;
            if (sectors == null) return null;

            var result = new List<MoldMonitoringLogRecord>();
            // Each sector entry deconstructs into the number of records it should hold and its raw
            // uint array.
            foreach ((var itemNum, var item) in sectors)
            {
                var records = Interpret(itemNum, item);

                if (records == null) return null;
                // Inserting at index 0 puts each later sector's records ahead of those already
                // collected, so sectors come out in reverse enumeration order while records inside
                // a sector keep their order. With sectors A then B, the list holds B's records
                // followed by A's.
                result.InsertRange(0, records);
            }

            return 0 < result.Count ? result : null;
        }

        /// <summary>
        /// Decodes exactly recordCount records from one sector, or returns null. A count of 0
        /// yields an empty list, which the caller accepts.
        /// </summary>
        private IEnumerable<MoldMonitoringLogRecord>? Interpret(int recordCount, uint[]? sector)
        {
            if (sector == null) return null;

            var result = new List<MoldMonitoringLogRecord>();

            // メモリ空間外の読み込みを抑止する
            var remaining = Buffer.ByteLength(sector);
            const int blobSize = RecordByteLength;

            for (var index = 0; index < recordCount; index++)
            {
                // Stops before BlockCopy could read past the array end. A sector of 1024 uints is
                // 4096 bytes and holds 32 records, so a recordCount of 33 breaks at index 32 and
                // the count check below returns null.
                if (blobSize > remaining) break;

                var work = new byte[blobSize];
                // Records are packed back to back from byte 0, so record n starts at byte 128 × n;
                // record 3 starts at byte 384.
                var start = blobSize * index;
                // BlockCopy offsets and counts are in bytes even though the source is a uint
                // array, so each record's bytes follow the host's in-memory layout of those uints.
                Buffer.BlockCopy(sector, start, work, 0, blobSize);

                var record = Interpret(work);
                if (record == null) break;

                result.Add(record);

                remaining -= blobSize;
            }

            // Any shortfall, whether from running out of bytes or from a failed decode, discards
            // the whole sector.
            return result.Count == recordCount ? result : null;
        }

        /// <summary>
        /// Returns null if fewer than 128 bytes are given; bytes past 128 are ignored.
        /// </summary>
        private MoldMonitoringLogRecord? Interpret(byte[]? recordBytes)
        {
            if (recordBytes == null || RecordByteLength > recordBytes.Length) return null;

            // 変換ロジックの初期化
            var systemVoltConv = DeviceValueConverterFactory.GetSystemVoltageConverter();
            // Converters are fetched again for every record; only the laser voltage converter
            // depends on instance state, the model name.
            var galVoltConv = DeviceValueConverterFactory.GetGalbanoVoltageConverter();
            var laserVoltConv = DeviceValueConverterFactory.GetLaserVoltageConverter(_modelName);
            var laserCurrConv = DeviceValueConverterFactory.GetLaserCurrentConverter();
            // Humidity is stored as a ushort but goes through a uint converter, so it is widened
            // and then divided by 10: a raw 455 becomes 45.5.
            var humidityConv = DeviceValueConverterFactory.GetDecimalPointConverter<uint>(1);
            // Signed temperatures also use one decimal place, so a raw -52 becomes -5.2.
            var tempConv = DeviceValueConverterFactory.GetDecimalPointConverter<short>(1);
            var monitoringTempConv = DeviceValueConverterFactory.GetTemperatureConverter();
            var monitoringFanSpeedConv = DeviceValueConverterFactory.GetFanSpeedConverter();
            // The ushort variant serves the Acc3 readings at offsets 80 to 85, and the short
            // variant serves the signed X, Y and Z readings. Both multiply by 0.0039, so a raw 256
            // gives about 0.998.
            var headAcc3Conv = DeviceValueConverterFactory.GetAccelerationConverter<ushort>();
            var headAccConv = DeviceValueConverterFactory.GetAccelerationConverter<short>();

            // Models that match neither series prefix keep both raw values at 0, and the converter
            // is then applied to 0.
            ushort laserVoltMin = 0, laserVoltMax = 0;
            if (_modelName.StartsWith(Constants.Default.SeriesNameLpZv))
            {
                // For the series named by SeriesNameLpZv, the pair sits at offsets 46 and 48,
                // bytes that no other field reads.
                laserVoltMin = BitConverter.ToUInt16(recordBytes, 46);
                laserVoltMax = BitConverter.ToUInt16(recordBytes, 48);
            }
            else if (_modelName.StartsWith(Constants.Default.SeriesNameLpRh))
            {
                // For the series named by SeriesNameLpRh, the pair is read from offsets 28 and 30,
                // the same bytes that also fill HeadTempMin and HeadTempMax below.
                laserVoltMin = BitConverter.ToUInt16(recordBytes, 28);
                laserVoltMax = BitConverter.ToUInt16(recordBytes, 30);
            }

            // Fields are read at fixed offsets with BitConverter in the host's byte order.
            // Single-byte header fields occupy offsets 0 to 5, the start and end times are second
            // counts at offsets 8 and 12, and the last field ends at byte 127. Fan speeds are cast
            // to uint, which drops any fraction of the converted value.
            return new MoldMonitoringLogRecord
            {
                RecordVer = recordBytes.ElementAt(0),
                Model = recordBytes.ElementAt(1),
                UnitCombi = recordBytes.ElementAt(2),
                MainBoardVer = recordBytes.ElementAt(3),
                HeadBoardVer = recordBytes.ElementAt(4),
                LUnitBoardVer = recordBytes.ElementAt(5),

                SampleCount = BitConverter.ToUInt16(recordBytes, 6),
                StartDateTime = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(recordBytes, 8)),
                EndDateTime = DateTimeHelper.SecondsToLocalTime(BitConverter.ToUInt32(recordBytes, 12)),
                MainBoardTemp = monitoringTempConv.Convert(BitConverter.ToUInt16(recordBytes, 16)),
                LUnitBoardTemp = tempConv.Convert(BitConverter.ToInt16(recordBytes, 18)),

                LUnitBoardHumi = humidityConv.Convert(BitConverter.ToUInt16(recordBytes, 20)),
                LaserTempMin = tempConv.Convert(BitConverter.ToInt16(recordBytes, 22)),
                LaserTempMax = tempConv.Convert(BitConverter.ToInt16(recordBytes, 24)),
                LaserTempAve = tempConv.Convert(BitConverter.ToInt16(recordBytes, 26)),
                HeadTempMin = monitoringTempConv.Convert(BitConverter.ToUInt16(recordBytes, 28)),
                HeadTempMax = monitoringTempConv.Convert(BitConverter.ToUInt16(recordBytes, 30)),
                HeadTempAve = monitoringTempConv.Convert(BitConverter.ToUInt16(recordBytes, 32)),

                SystemVoltMin = systemVoltConv.Convert(BitConverter.ToUInt16(recordBytes, 34)),
                SystemVoltMax = systemVoltConv.Convert(BitConverter.ToUInt16(recordBytes, 36)),
                GalVoltNegMin = galVoltConv.Convert(BitConverter.ToUInt16(recordBytes, 38)),
                GalVoltNegMax = galVoltConv.Convert(BitConverter.ToUInt16(recordBytes, 40)),
                GalVoltPosMin = galVoltConv.Convert(BitConverter.ToUInt16(recordBytes, 42)),
                GalVoltPosMax = galVoltConv.Convert(BitConverter.ToUInt16(recordBytes, 44)),

                LaserVoltMin = laserVoltConv.Convert(laserVoltMin),
                LaserVoltMax = laserVoltConv.Convert(laserVoltMax),
                LaserCurrMin = laserCurrConv.Convert(BitConverter.ToUInt16(recordBytes, 50)),
                LaserCurrMax = laserCurrConv.Convert(BitConverter.ToUInt16(recordBytes, 52)),
                LaserCurrAve = laserCurrConv.Convert(BitConverter.ToUInt16(recordBytes, 54)),

                Fan1RpmMin = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 56)),
                Fan1RpmMax = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 58)),
                Fan2RpmMin = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 60)),
                Fan2RpmMax = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 62)),
                Fan3RpmMin = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 64)),
                Fan3RpmMax = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 66)),
                Fan4RpmMin = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 68)),
                Fan4RpmMax = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 70)),
                Fan5RpmMin = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 72)),
                Fan5RpmMax = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 74)),
                Fan6RpmMin = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 76)),
                Fan6RpmMax = (uint)monitoringFanSpeedConv.Convert(BitConverter.ToUInt16(recordBytes, 78)),

                HeadAcc3Min = headAcc3Conv.Convert(BitConverter.ToUInt16(recordBytes, 80)),
                HeadAcc3Max = headAcc3Conv.Convert(BitConverter.ToUInt16(recordBytes, 82)),
                HeadAcc3Ave = headAcc3Conv.Convert(BitConverter.ToUInt16(recordBytes, 84)),

                HeadAccXMin = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 86)),
                HeadAccXMax = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 88)),
                HeadAccXAve = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 90)),
                HeadAccYMin = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 92)),
                HeadAccYMax = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 94)),
                HeadAccYAve = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 96)),
                HeadAccZMin = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 98)),
                HeadAccZMax = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 100)),
                HeadAccZAve = headAccConv.Convert(BitConverter.ToInt16(recordBytes, 102)),

                PumpingTime = BitConverter.ToInt32(recordBytes, 104),
                RadiationTime = BitConverter.ToInt32(recordBytes, 108),
                ContactorCount = BitConverter.ToUInt32(recordBytes, 112),
                ShutterCount = BitConverter.ToInt32(recordBytes, 116),
                Gal1Distance = BitConverter.ToUInt32(recordBytes, 120),
                Gal2Distance = BitConverter.ToUInt32(recordBytes, 124)
            };
        }
    }
}
