/*
 * Supplies backup addresses and values by querying the connected unit through its command
 * interface.
 */
using System.Collections.Generic;

using VeltaLor;
using LmCore.Session;

namespace LmCore.Utility
{
  internal class OnlineSystemBackupHelper : SystemBackupHelper
  {
    // オンラインの場合、固定値をネットワークで送信する必要があるため、先頭から順に取得する。
    private readonly INaviCommands _commands;

    internal OnlineSystemBackupHelper(INaviCommands commands)
    {
      this._commands = commands;
    }
    protected override IEnumerable<int> GetAddresses()
    {
        // Yields 0, 4, 8 and so on up to 6560, which is 1641 addresses, whether or not ConfigAddr
        // defines them.
        for (int endAddr = 6564, addr = 0; addr < endAddr; addr += 4)
          yield return addr;
    }
    protected override bool GetData(ConfigAddr addr, out int data, out int overrided)
    {
      Response response = this._commands.SudoConfigData(addr, out data, out overrided);
      // Only Ack counts as success; the data and the override value come straight from the unit.
      return Response.Ack == response;
    }
  }
}
