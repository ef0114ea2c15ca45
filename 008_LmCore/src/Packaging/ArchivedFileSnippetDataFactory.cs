/*
 * Builds an ArchivedFileSnippetData summary from an archive's read data. Create checks the read
 * data, its backup info and its file info list in turn, then builds SystemInfo from keyed backup
 * entries and requires a model type from it. Any of these gaps yields the shared NoData instance
 * instead of an exception. The model name then selects machine parameters, which, together with
 * the host version and a system reserve setting, configure the function limit checker stored in
 * the result.
 */
using System.Linq;
using LmCore.Session;
using MarkingData = LmCore.MarkingData;
using Utility = LmCore.Utility;
namespace LmCore.Packaging
{
  internal class ArchivedFileSnippetDataFactory
  {
    private static ArchivedFileSnippetDataFactory instance;

    [System.Diagnostics.DebuggerStepThrough]
    private ArchivedFileSnippetDataFactory()
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static ArchivedFileSnippetDataFactory GetInstance()
    {
      // The instance is created on the first call; the factory has no fields, so every instance
      // behaves the same.
      if (instance == null)
        instance = new ArchivedFileSnippetDataFactory();
      return instance;
    }

    internal ArchivedFileSnippetData Create(ArchivedFileReadData readData,
                                                   MarkingData.SystemReserveSetting sysReserve)
    {
      if (readData == null)
        return ArchivedFileSnippetData.NoData;
      var backupInfo = readData.GetBackupInfo();
      if (backupInfo == null)
        return ArchivedFileSnippetData.NoData;
      var lmFileInfoList = readData.GetLmFileInfoList();
      if (lmFileInfoList == null)
        return ArchivedFileSnippetData.NoData;
      var systemInfo = CreateSystemInfo(backupInfo);
      var modelName = systemInfo.ModelType;
      // Model type is the only system info entry that is checked. Without it the parameters cannot
      // be looked up, so the summary is NoData.
      if (string.IsNullOrEmpty(modelName))
        return ArchivedFileSnippetData.NoData;
      // Unlike the checks above, a non-empty but unregistered model name goes to the GetOrFail
      // lookup rather than producing NoData.
      var machineParams = Utility.MachineParameterProvider.GetInstance().GetOrFailByModelName(modelName);
      // A reserve setting from the caller takes priority. The archive's own environment setting is
      // used only when that is null, and if that is missing too, the checker gets null.
      var sysReserveSetting = sysReserve ?? readData.GetEnvironmentSetting()?.SystemReserveSetting;
      var funcLimChecker = new Utility.FunctionLimitChecker() {
        MachineParams = machineParams,
        HostVersionText = backupInfo.GetShortMainVersion(),
        IsForceVersionLimit = false,
        SysReserve = sysReserveSetting,
        IsForceSysConfLimit = false,
      };
      var isCreatedFromControlHost = backupInfo.GetIsCreatedFromControlHost();
      var creationTime = backupInfo.GetCreationTime();
      var comment = backupInfo.GetComment();
      // Only the mark file entries are kept, in the order FindAllSortedMarkFileInfo gives. ToArray
      // makes a separate array, so later adds to or removals from the read data's list do not show
      // up in the snippet.
      var markFileInfoList = lmFileInfoList.FindAllSortedMarkFileInfo().ToArray();
      var makerName = backupInfo.GetMarkerName();
      var specVersion = backupInfo.GetSpecVersion();
      var snippetData = new ArchivedFileSnippetData();
      snippetData.SetIsCreatedFromControlHost(isCreatedFromControlHost);
      snippetData.SetCreationTime(creationTime);
      snippetData.SetComment(comment);
      snippetData.SetSystemInfo(systemInfo);
      snippetData.SetMarkerName(makerName);
      snippetData.SetMarkFileInfoList(markFileInfoList);
      snippetData.SetFunctionLimitChecker(funcLimChecker);
      snippetData.SetSpecVersion(specVersion);
      return snippetData;
    }

    private MarkingData.SystemInfo CreateSystemInfo(BackupInfo backupInfo)
    {
      Utility.ThrowIf.Null(backupInfo, nameof(backupInfo));
      var verFormatter = Utility.VersionFormatter.GetInstance();
      // SystemInfo is created with a null constructor argument and filled from string entries
      // looked up by BackupFileSpec keys. Only the four version entries pass through
      // TrimBuildVersion; the network fields come from dedicated backup info getters.
      return new MarkingData.SystemInfo(null) {
        ModelType = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoModelTypeKey), // Forニューファイルタイプ.
        MainModelType = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoMainModelTypeKey),
        MainSerial = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoMainSerialKey),
        MainLot = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoMainLotKey),
        MainVersion = verFormatter.TrimBuildVersion(backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoMainVersionKey)),
        HeadModelType = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoHeadModelTypeKey),
        HeadSerial = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoHeadSerialKey),
        HeadLot = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoHeadLotKey),
        HeadVersion = verFormatter.TrimBuildVersion(backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoHeadVersionKey)),
        POTVersion = verFormatter.TrimBuildVersion(backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoPotVersionKey)), //  Version == POT.
        OscillatorModelType = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoLunitModelTypeKey),
        OscillatorUnitSerial = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoLunitSerialKey),
        OscillatorUnitLot = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoLunitLotKey),
        OscillatorUnitVersion = verFormatter.TrimBuildVersion(backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoLunitVersionKey)),
        OptionalNetwork = backupInfo.GetAnybusEnable(),
        NetworkType = backupInfo.GetNetworkType(),
      };
    }
  }
}
