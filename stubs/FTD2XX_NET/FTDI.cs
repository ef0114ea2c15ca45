// Stand-in for FTDI's D2XX .NET wrapper (class FTDI in FTD2XX_NET.dll), which is not served here.
// It holds only the members VeltaLor's Hardware calls. No D2XX driver is present, so it lists no
// device and every open fails with FT_DEVICE_NOT_FOUND; calls on an unopened handle give
// FT_INVALID_HANDLE.
using System;

namespace FTD2XX_NET
{
    /// <summary>
    /// USB access through the D2XX driver, here without a driver: no device is ever attached.
    /// </summary>
    public class FTDI
    {
        /// <summary>
        /// Result of every driver call.
        /// </summary>
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
        }

        /// <summary>
        /// One entry of the driver's device list.
        /// </summary>
        public class FT_DEVICE_INFO_NODE
        {
            public UInt32 ID;
            public UInt32 LocId;
        }

        public FT_STATUS GetNumberOfDevices(ref UInt32 devcount)
        {
            devcount = 0;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenByIndex(UInt32 index)
        {
            return FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS OpenByLocation(UInt32 location)
        {
            return FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS Close()
        {
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS SetTimeouts(UInt32 ReadTimeout, UInt32 WriteTimeout)
        {
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS InTransferSize(UInt32 InTransferSize)
        {
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS GetRxBytesAvailable(ref UInt32 RxQueue)
        {
            RxQueue = 0;
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS Read(byte[] dataBuffer, UInt32 numBytesToRead, ref UInt32 numBytesRead)
        {
            numBytesRead = 0;
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS Write(byte[] dataBuffer, UInt32 numBytesToWrite, ref UInt32 numBytesWritten)
        {
            numBytesWritten = 0;
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS GetDeviceID(ref UInt32 DeviceID)
        {
            DeviceID = 0;
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS GetDescription(out string Description)
        {
            Description = "";
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS EraseEEPROM()
        {
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS ReadEEPROMLocation(UInt32 Address, ref UInt16 EEValue)
        {
            EEValue = 0;
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS WriteEEPROMLocation(UInt32 Address, UInt16 EEValue)
        {
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS SetLatency(byte Latency)
        {
            return FT_STATUS.FT_INVALID_HANDLE;
        }

        public FT_STATUS GetLatency(ref byte Latency)
        {
            Latency = 0;
            return FT_STATUS.FT_INVALID_HANDLE;
        }
    }
}
