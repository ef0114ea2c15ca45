/*
 * Creates ArchivedFileWriteData in two ways: fresh for a model name, or seeded from archived local
 * data. Both paths install new package, file info, counter and resource lists. Both then stamp the
 * backup info with the current spec, navi and mark file versions and the requested file type. The
 * local data path copies list contents from the source and keeps its model name, creation time,
 * system info and control host flag.
 */
using System;
using MarkingData = LmCore.MarkingData;
using Session = LmCore.Session;
using Utility = LmCore.Utility;
namespace LmCore.Packaging
{
  internal class ArchivedFileWriteDataFactory
  {
    private static ArchivedFileWriteDataFactory instance;

    [System.Diagnostics.DebuggerStepThrough]
    private ArchivedFileWriteDataFactory()
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static ArchivedFileWriteDataFactory GetInstance()
    {
      if (instance == null)
        instance = new ArchivedFileWriteDataFactory();
      return instance;
    }

    internal ArchivedFileWriteData Create(NaviFileType fileType, // ファイル名対応済み {NonNull}
                                          string modelName) // リネーム対応済み {NonNull}
    {
      // Empty as well as null model names are rejected, because the name is written into the
      // backup info.
      Utility.ThrowIf.NullOrEmpty(modelName, nameof(modelName));
      var context = new ArchivedFileWriteData();
      var packageList = new PackageFileList();
      var lmFileInfoList = new Session.LmFileInfoList();
      var counterList = new CounterList();
      var refResourceList = new Session.CachedResourceInfo();
      context.SetPackageFileList(packageList);
      context.SetLmFileInfoList(lmFileInfoList);
      context.SetCounterList(counterList);
      context.SetReferenceResourceList(refResourceList);
      var backupInfo = context.GetBackupInfo();
      // The version stamps are the current values, not values taken from any source data.
      backupInfo.SetSpecVersion(Utility.SpecVersion.CurrentAsText);
      backupInfo.SetNaviVersion(Utility.NaviVersion.CurrentAsText);
      backupInfo.SetFileVersion(LmConv.MarkFile.MarkFileSpec.FILE_VERSION);
      backupInfo.SetFileType(fileType);
      backupInfo.SetModelName(modelName);
      return context;
    }

    internal ArchivedFileWriteData Create(NaviFileType fileType, // ファイル名対応済み {NonNull}
                                          ArchivedFileLocalData localData) // リネーム対応済み {NonNull}
    {
      Utility.ThrowIf.Null(localData, nameof(localData));
      var context = new ArchivedFileWriteData();
      var packageList = new PackageFileList(localData.GetPackageFileList());
      var lmFileInfoList = new Session.LmFileInfoList(localData.GetLmFileInfoList());
      var counterList = new CounterList(localData.GetCounterList());
      var refResourceList = new Session.CachedResourceInfo();
      {
        var resourceList = localData.GetReferenceResourceList(); // 恐らく null になることはない。
        // A null resource list is skipped, which leaves the new resource info empty instead of
        // failing.
        resourceList?.CopyTo(refResourceList);
      }
      context.SetPackageFileList(packageList);
      context.SetLmFileInfoList(lmFileInfoList);
      context.SetCounterList(counterList);
      context.SetReferenceResourceList(refResourceList);
      var backupInfo = context.GetBackupInfo();
      backupInfo.SetSpecVersion(Utility.SpecVersion.CurrentAsText);
      backupInfo.SetNaviVersion(Utility.NaviVersion.CurrentAsText);
      backupInfo.SetFileVersion(LmConv.MarkFile.MarkFileSpec.FILE_VERSION);
      backupInfo.SetFileType(fileType);
      var srcBackupInfo = localData.GetBackupInfo();
      // The model name comes from the source backup info rather than from a parameter, so this
      // overload keeps the archive's original model.
      backupInfo.SetModelName(srcBackupInfo.GetModelName());
      backupInfo.SetCreationTime(srcBackupInfo.GetCreationTime());
      backupInfo.SetSystemInfo(srcBackupInfo.GetSystemInfo());
      // Neither overload sets altp info, so GetAltpInfo returns null until a caller sets it.
      backupInfo.SetIsCreatedFromControlHost(srcBackupInfo.GetIsCreatedFromControlHost());
      //// Comment は作成しない。（保存直前に入力された値を使用するため。）
      //// MarkerName は作成しない。（保存直前に入力された値を使用するため。）
      return context;
    }
  }
}
