/*
 * Collects everything one archive write needs: backup info, the package file list, the file info
 * list, altp info, referenced resources and counters. An instance starts nearly empty from the
 * constructor, is filled by ArchivedFileWriteDataFactory and then by the export code, and is
 * finally handed to a writer.
 */
using MarkingData = LmCore.MarkingData;
using Session = LmCore.Session;
using Utility = LmCore.Utility;
namespace LmCore.Packaging
{
  internal class ArchivedFileWriteData
  {
    private readonly BackupInfo _backupInfo;
    private PackageFileList _packageFileList;
    private Session.LmFileInfoList _lmFileInfoList;
    private Session.LmAltpInfo _altpInfo;
    private Session.CachedResourceInfo _referenceResourceList;
    private CounterList _counterList;

    internal ArchivedFileWriteData()
    {
      // Backup info is readonly and has no setter, so callers change the object that GetBackupInfo
      // returns in place. Counters start as a new list, so GetCounterList is non-null from the
      // start.
      _backupInfo = new BackupInfo();
      _counterList = new CounterList();
    }

    internal BackupInfo GetBackupInfo()
    {
      return _backupInfo;
    }

    internal PackageFileList GetPackageFileList()
    {
      return _packageFileList;
    }

    internal void SetPackageFileList(PackageFileList list)
    {
      _packageFileList = list;
    }

    internal Session.LmFileInfoList GetLmFileInfoList()
    {
      return _lmFileInfoList;
    }

    internal void SetLmFileInfoList(Session.LmFileInfoList list)
    {
      _lmFileInfoList = list;
    }

    internal Session.LmAltpInfo GetAltpInfo()
    {
      return _altpInfo;
    }

    internal void SetAltpInfo(Session.LmAltpInfo info)
    {
      _altpInfo = info;
    }

    internal Session.CachedResourceInfo GetReferenceResourceList()
    {
      return _referenceResourceList;
    }

    internal void SetReferenceResourceList(Session.CachedResourceInfo list)
    {
      _referenceResourceList = list;
    }

    internal CounterList GetCounterList()
    {
      return _counterList;
    }

    internal void SetCounterList(CounterList list)
    {
      // Null is replaced with a fresh list, which keeps the counter list non-null.
      _counterList = list ?? new CounterList();
    }
  }
}
