/*
 * Restores configuration from a backup text file. Each line is parsed into an override flag, an
 * address and a value, and writable values are sent to the unit. Processing stops at the first
 * unreadable or unparsable line or at a rejected write, and values sent before that stay in place.
 * Lines with the wrong field count and values for unreadable addresses are only counted.
 */
using System.IO;

using VeltaLor;
using LmCore.Session;

namespace LmCore.Utility
{
  internal class SystemRestoreHelper
  {
    private readonly INaviCommands _commands;

    internal SystemRestoreHelper(INaviCommands commands)
    {
      this._commands = commands;
    }
    internal SystemRestoreResult Restore(string filePath)
    {
      // A missing file and a file that cannot be opened both map to FileOpenError.
      if (!WinFileSystemHelper.FileExists(filePath))
        return new SystemRestoreResult(SystemRestoreErrorCode.FileOpenError);

      try
      {
        using (var file = WinFileSystemHelper.CreateFileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        using (var reader = new StreamReader(file, EncodingBox.UTF8))
          return this.Restore(reader);
      }
      catch
      {
        return new SystemRestoreResult(SystemRestoreErrorCode.FileOpenError);
      }
    }
    private SystemRestoreResult Restore(StreamReader input)
    {
      // Starts as Unexecuted; every exit from the loop below sets the final code.
      var ret = new SystemRestoreResult();
      while (true)
      {
        if (input.EndOfStream)
        {
          ret.ErrorCode = SystemRestoreErrorCode.NoError;
          break;
        }

        string line;
        if (!this.TryReadLine(input, out line))
        {
          ret.ErrorCode = SystemRestoreErrorCode.FileReadError;
          break;
        }

        int overrided;
        int addr;
        int data;
        var parseError = this.ParseLine(line, out overrided, out addr, out data);

        // Empty lines are skipped without changing any counter.
        if (ParseLineErrorType.EmptyLine == parseError)
          continue;

        // A non-numeric field aborts the whole restore, while a wrong field count only increments
        // CsvFailCount and moves on. For example "1,2,x" stops the restore and "1,2,3,4" is
        // counted.
        if (ParseLineErrorType.ConvertError == parseError)
        {
          ret.ErrorCode = SystemRestoreErrorCode.FileReadError;
          break;
        }
        else if (ParseLineErrorType.LengthError == parseError)
        {
          ++ret.CsvFailCount;
          continue;
        }

        var writeError = this.WriteData(overrided, (ConfigAddr)addr, data);

        if (WriteDataErrorType.WriteError == writeError)
        {
          // The failing address is recorded, and nothing after it is written.
          ret.FailAddress = addr;
          ret.ErrorCode = SystemRestoreErrorCode.DataWriteError;
          break;
        }
        else if (WriteDataErrorType.UnknownData == writeError)
          ++ret.UnknownDataCount;
      }

      return ret;
    }
    private bool TryReadLine(StreamReader input, out string line)
    {
      try
      {
        // A read exception becomes FileReadError in the caller and does not propagate.
        line = input.ReadLine();
        return true;
      }
      catch
      {
        line = null;
        return false;
      }
    }
    private enum ParseLineErrorType
    {
      NoError,
      EmptyLine,
      ConvertError,
      LengthError,
    }
    private ParseLineErrorType ParseLine(string line, out int overrided, out int addr, out int data)
    {
      overrided = 0;
      addr      = 0;
      data      = 0;

      if (string.IsNullOrEmpty(line))
        return ParseLineErrorType.EmptyLine;

      var tokens = line.Split(',');
      // Three fields are override, address and value. Two fields are address and value, with
      // override fixed at 5, the value offline backups write.
      if (3 == tokens.Length)
      {
        bool success = int.TryParse(tokens[0], out overrided);
        success &= int.TryParse(tokens[1], out addr);
        success &= int.TryParse(tokens[2], out data);
        if (!success)
          return ParseLineErrorType.ConvertError;
      }
      else if (2 == tokens.Length)
      {
        overrided = 5;
        bool success = int.TryParse(tokens[0], out addr);
        success &= int.TryParse(tokens[1], out data);
        if (!success)
          return ParseLineErrorType.ConvertError;
      }
      else
      {
        if (0 == tokens.Length)
          return ParseLineErrorType.NoError;

        // Lines with one field, or with more than three, are length errors.
        return ParseLineErrorType.LengthError;
      }

      return ParseLineErrorType.NoError;
    }
    private enum WriteDataErrorType
    {
      NoError,
      WriteError,
      UnknownData,
    }
    private WriteDataErrorType WriteData(int overrided, ConfigAddr addr, int data)
    {
      int flag = InvariableNaviCommands.GetConfigFlag(addr);
      // Writes only when the address is both readable and writable and the override is nonzero.
      // Read-only addresses, and lines with override 0 such as "0,8,100", are skipped silently.
      if (0 != (flag & Commands.Readable))
      {
        if ((0 != (flag & Commands.Writable)) &&
            (0 != overrided))
        {
          Response response = this._commands.SudoConfigData(addr, data);
          if (Response.Ack != response)
            return WriteDataErrorType.WriteError;
        }
      }
      else
      {
        // A nonzero override on an address that is not readable counts as unknown data but does
        // not stop the restore.
        if (0 != overrided)
          return WriteDataErrorType.UnknownData;
      }

      return WriteDataErrorType.NoError;
    }
  }
}
