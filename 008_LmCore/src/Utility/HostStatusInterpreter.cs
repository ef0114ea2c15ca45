/*
 * Builds HostStatus snapshots from the integer status array reported by the marker. Interpret
 * reads fixed array positions and converts them with small helpers into enums, flags and dates.
 * Several of these flags are single bits of the same word at index 25. InterpretPreviewStatus
 * builds a reduced status from the link state and, when the array is long enough, its first
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using LmCore.Exceptions;
using LmCore.LoggingData;
using LmCore.MarkerUnitInfo;
using LmCore.MarkingData;
using LmCore.Session;

namespace LmCore.Utility
{
  /// <summary>
  /// ホスト状態解釈支援クラス
  /// </summary>
  [ExcludeFromCodeCoverage]
  public static class HostStatusInterpreter
  {
    /// <summary>
    /// Reads indices up to 90 and the counter block from 32, so args must hold at least 91 entries
    /// or indexing throws. The connection is always reported as Online here.
    /// </summary>
    internal static HostStatus Interpret(int[] args, int abortPressed)
    {
      var error       = ToErrorType(args[1]);
      var marking     = ToMarkingStatus(args[6]);
      var terminalOut = new TerminalOutput();
      // Terminal output is taken from indices 16 to 19 and then 26, in that order.
      terminalOut.Set(new List<int>() { args[16], args[17], args[18], args[19], args[26] });
      var machineTime = ToMachineDateTime(args[30], args[31]);

      var ret = new HostStatus
      {
        ConnectionStatus      = ConnectionStatus.Online,
        RemoteStatus          = ToRemoteStatus(args[0]),
        IsAbortStatus         = ToAbortStatus(abortPressed, args[25]),
        IsAlarmStatus         = ToAlarmStatus(marking, error),
        IsKadoStatus          = MarkingStatus.Marking == marking,
        IsReadyStatus         = ToReadyStatus(args[7]),
        IsMeasureMarkingTime  = MarkingStatus.MeasureMarkingTime == marking,
        IsGuidePointing       = ToGuidePointingStatus(args[25]),
        LaserPumpStatus       = new LaserPumpStatus(args[3]),
        MarkingStatus         = marking,
        TerminalOutput        = terminalOut,
        SelectedFileNo        = args[9],
        ErrorType             = error,
        ErrorValue            = args[2],
        FileModified          = args[11],
        ErrorLogModified      = args[28],
        OperationalStatus     = new MarkerUnitOperationalStatus(machineTime),
        CurrentCounterValue   = ToCurrentCounterValues(args),
        CurrentUsingParallelValue = args[29],
        SerialOffsetData      = new SerialOffsetData(args[64], args[65], args[66], args[67], args[68]),
        IsTestFile            = ToTestFileLoaded(args[25]),
        AutoEncoderStatus     = new AutoEncoderStatus(args[23], args[22]),
        IsRemoteSurpless      = ToRemoteSurplessStatus(args[25]),
        IsInLaserCheck        = ToLaserCheckStatus(args[25]),
        HoldDateTime          = ToHoldDateTime(machineTime, args[70], args[71]),
        CommonFileModified    = args[27],
        EnvironmentModified   = args[74],
        OscillatorSignals     = args[73],
        MarkingEnergy         = args[84],
        EnergyJudgement       = ToEnergyJudgment(args[83]),
        DigitStatus           = args[85],
        IsUsingAutoFocus      = ToUsingAutoFocus(args[89]),
        Displacement          = args[90],
        MaintFlags            = ToMaintenanceFlags(args[86]),
      };

      // Feeds the same flag word, index 25, that the bit helpers below decode.
      ret.FlyingSettingChangeNotice.InterpHostStatus(args[25]);

      return ret;
    }

    public static HostStatus InterpretPreviewStatus(
      uint linkStatus, int[] args, bool exSupported, uint cxLink)
    {
      var ret = new HostStatus { ConnectionStatus = ToConnectionStatus(linkStatus) };
      // Index 6 is the highest index read here, so an array of 6 or fewer entries leaves the
      // marking, remote and error fields at their defaults.
      if (6 < args.Length)
      {
        var marking = ToMarkingStatus(args[6]);
        ret.MarkingStatus = marking;
        ret.RemoteStatus  = ToRemoteStatus(args[0]);
        ret.IsKadoStatus  = MarkingStatus.Marking == marking;
        ret.ErrorValue    = args[2];
        // Any nonzero error value replaces the decoded marking status with Error; for example
        // args[6] = 2 with args[2] = 5 reports Error, not Marking.
        if (0 != ret.ErrorValue)
          ret.MarkingStatus = MarkingStatus.Error;
      }

      // A console link needs both the extended-support flag and a nonzero cxLink. When it is
      // present, the status is forced to Offline even if the direct link reported Online.
      ret.IsConnectedConsole = exSupported && 0 < cxLink;
      if (ret.IsConnectedConsole)
        ret.ConnectionStatus = ConnectionStatus.Offline;

      return ret;
    }
    private static ConnectionStatus ToConnectionStatus(uint arg)
    {
      // Only link status 1 counts as Online; 0 and every other value map to Offline.
      const uint linkDirect = 1;
      return linkDirect == arg ? ConnectionStatus.Online : ConnectionStatus.Offline;
    }
    private static LaserMarkerException.ErrorType ToErrorType(int arg)
    {
      // A plain cast with no range check, as in ToEnergyJudgment and ToMaintenanceFlags, so values
      // without a named member pass through unchanged.
      return (LaserMarkerException.ErrorType)arg;
    }
    private static MarkingStatus ToMarkingStatus(int arg)
    {
      // Code 5 and anything outside 0 to 12 fall back to Standby, which makes them
      // indistinguishable from code 0.
      switch (arg)
      {
        case 0:  return MarkingStatus.Standby;
        case 1:  return MarkingStatus.TestMarking;
        case 2:  return MarkingStatus.Marking;
        case 3:  return MarkingStatus.Error;
        case 4:  return MarkingStatus.MeasureMarkingTime;
        case 6:  return MarkingStatus.GuideView;
        case 7:  return MarkingStatus.TerminalTest;
        case 8:  return MarkingStatus.LaserTest;
        case 9:  return MarkingStatus.PointIrradation;
        case 10: return MarkingStatus.Idle;
        case 11: return MarkingStatus.OutputSimulate;
        case 12: return MarkingStatus.MeasureLaserPower;
        default: return MarkingStatus.Standby;
      }
    }
    private static bool ToAlarmStatus(
      MarkingStatus status, LaserMarkerException.ErrorType errorType)
    {
      // Returns true only for GuideView combined with a Warning error type; every other status
      // gives false.
      switch (status)
      {
        case MarkingStatus.GuideView:
          if (LaserMarkerException.ErrorType.Warning == errorType)
            return true;
          if (LaserMarkerException.ErrorType.Warning == errorType)
            return true;
          return false;
      }
      return false;
    }
    private static bool ToReadyStatus(int arg)
    {
      const int ready = 1;
      return ready == arg;
    }
    private static RemoteStatus ToRemoteStatus(int arg)
    {
      const int remote = 1;
      return (remote != arg) ? RemoteStatus.LocalControl : RemoteStatus.RemoteControl;
    }
    private static bool ToAbortStatus(int abort, int arg)
    {
      // True only when abortPressed is exactly 1 and bit 0 of the flag word is clear; for example
      // abort 1 with word 0x0005 gives false.
      return (1 == abort) && (0x_0001 != (arg & 0x_0001));
    }
    private static bool ToTestFileLoaded(int arg)
    {
      // Tests bit 2 of the flag word; any nonzero masked value converts to true.
      return Convert.ToBoolean(0x_0004 & arg);
    }
    private static bool ToLaserCheckStatus(int arg)
    {
      // Tests bit 4 of the flag word in the same way.
      return Convert.ToBoolean(0x_0010 & arg);
    }
    private static DateTime ToMachineDateTime(int arg1, int arg2)
    {
      // Both halves are read as unsigned before they are combined, so a low word of -1 adds
      // 4294967295 seconds and is not sign-extended. For example (86400, 0) gives 1970-01-02.
      // AddSeconds throws ArgumentOutOfRangeException when the total goes past DateTime's range.
      var m  = (uint)arg1;
      var n  = (uint)arg2;
      var tt = m | ((long)n << 32);    // 1970年1月1日 0:00:00からの秒数
      var dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);

      return dt.AddSeconds((double)tt);
    }
    private static DateTime ToHoldDateTime(DateTime machineDateTime, int arg1, int arg2)
    {
      var value = (uint)arg1;
      // Zero means no hold time was reported, and the machine time is returned instead. Any other
      // value, read as unsigned, counts seconds from the same epoch.
      if (0 < value)
      {
        var dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);
        return dt.AddSeconds((double)value);
      }

      return machineDateTime;
    }
    private static List<int> ToCurrentCounterValues(int[] args)
    {
      var ret = new List<int>();
      // Counters occupy consecutive entries from index 32, one entry per counter.
      for (var i = 0; i < CounterCurrentValueList.NumOfCounter; ++i)
        ret.Add(args[32 + i]);
      return ret;
    }
    private static bool ToGuidePointingStatus(int arg)
    {
      const int        gpsBit = 0x_0002;
      // Masks bit 1 and shifts it down, so only that bit decides the result;
      // ToRemoteSurplessStatus does the same with bit 3.
      int              status = (arg & gpsBit) >> 1;
      return 1 == status;
    }
    private static bool ToRemoteSurplessStatus(int arg)
    {
      const int        rsBit = 0x_0008;
      int              status = (arg & rsBit) >> 3;
      return 1 == status;
    }
    private static MarkingEnergyJudgmentType ToEnergyJudgment(int arg)
    {
      return (MarkingEnergyJudgmentType)arg;
    }
    private static MaintenanceFlags ToMaintenanceFlags(int arg)
    {
      return (MaintenanceFlags)arg;
    }
    private static bool ToUsingAutoFocus(int arg)
    {
      // Only the exact value 2 means auto focus is in use; 1 or any other value gives false.
      const int autoFocus = 2;
      return autoFocus == arg;
    }
  }
}
