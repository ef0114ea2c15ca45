/*
 * Reads configuration values from a local accessor for backup. It covers each enum address before
 * the end marker that is readable or writable.
 */
using System;
using System.Collections.Generic;

using VeltaLor;
using LmCore.Session;

namespace LmCore.Utility
{
  internal class OfflineSystemBackupHelper : SystemBackupHelper
  {
    private readonly SystemConfigAccessor _accessor;

    internal OfflineSystemBackupHelper(SystemConfigAccessor accessor)
    {
      this._accessor = accessor;
    }
    protected override IEnumerable<int> GetAddresses()
    {
      foreach (ConfigAddr addr in Enum.GetValues(typeof(ConfigAddr)))
      {
        if (ConfigAddr.dummy_last == addr)
          break;
        // Addresses with neither flag are left out of the backup entirely.
        if (0 == (InvariableNaviCommands.GetConfigFlag(addr) & (Commands.Readable | Commands.Writable)))
          continue;

        yield return (int)addr;
      }
    }
    protected override bool GetData(ConfigAddr addr, out int data, out int overrided)
    {
      try
      {
        data     = (int)this._accessor.GetData(addr);
        // Each successful read records override value 5, the same value restore assumes for
        // two-field lines. Any exception counts as a failure and returns zeros.
        overrided = 5;
        return true;
      }
      catch
      {
        data = 0;
        overrided = 0;
        return false;
      }
    }
  }
}
