/*
 * Writes configuration backups as UTF-8 text, one "override,address,value" line per address.
 * Subclasses decide which addresses are read and where the values come from.
 */
using System.Collections.Generic;
using System.IO;

using VeltaLor;
using LmCore.Session;

namespace LmCore.Utility
{
  internal abstract class SystemBackupHelper
  {
    protected abstract IEnumerable<int> GetAddresses();
    protected abstract bool GetData(ConfigAddr addr, out int data, out int overrided);

    protected SystemBackupHelper()
    {
    }
    internal SystemBackupResult Backup(string filePath)
    {
      try
      {
        // The file is created or truncated. A failure to open it, or any exception that escapes
        // the write loop such as one thrown while reading data, is reported as FileOpenError.
        using (var file = WinFileSystemHelper.CreateFileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
        using (var writer = new StreamWriter(file, EncodingBox.UTF8))
          return this.Backup(writer);
      }
      catch
      {
        return new SystemBackupResult(SystemBackupErrorCode.FileOpenError);
      }
    }
    private SystemBackupResult Backup(StreamWriter output)
    {
      foreach (int addr in this.GetAddresses())
      {
        int data;
        int overrided;
        // The first failed read stops the backup, and the lines already written stay in the file.
        // For example override 5, address 8 and value 100 produce "5,8,100".
        if (!this.GetData((ConfigAddr)addr, out data, out overrided))
          return new SystemBackupResult(SystemBackupErrorCode.DataReadError);
        try
        {
          output.WriteLine($"{overrided},{addr},{data}");
        }
        catch
        {
          return new SystemBackupResult(SystemBackupErrorCode.FileWriteError);
        }
      }

      return new SystemBackupResult(SystemBackupErrorCode.NoError);
    }
  }
}
