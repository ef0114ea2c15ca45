/*
 * Exports a marking file as a packaged archive, or a single resource file in its original on-disk
 * form. ExportMarkFile picks a writer by file type and normalizes the destination model name
 * through machine parameters. It then builds write data from the marking file, its root file and
 * the referenced logos, checks the resource file names, and hands everything to the writer. The
 * resource exports choose a per-type action that SaveHelper.SaveToLocalFile runs with the path it
 * supplies. Each action checks that the source exists and deletes the destination before it
 * converts or copies.
 */
using System.Collections.Generic;
using System.IO;
using Exceptions = LmCore.Exceptions;
using MarkingData = LmCore.MarkingData;
using Session = LmCore.Session;
using Utility = LmCore.Utility;
namespace LmCore.Packaging
{
  internal class FileExportUtil
  {
    private static FileExportUtil instance;

    [System.Diagnostics.DebuggerStepThrough]
    private FileExportUtil()
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static FileExportUtil GetInstance()
    {
      // The instance is created on the first call without locking; the class has no fields.
      if (instance == null)
        instance = new FileExportUtil();
      return instance;
    }

    internal void ExportMarkFile(NaviFileType naviFileType,
                                        MarkingData.MarkingFile exportingFile,
                                        MarkingData.RootFile refRootFile,
                                        string dstFilePath,
                                        string dstModelName,
                                        string workingDir)
    {
      Utility.ThrowIf.Null(exportingFile, nameof(exportingFile));
      Utility.ThrowIf.Null(refRootFile, nameof(refRootFile));
      Utility.ThrowIf.NullOrEmpty(dstFilePath, nameof(dstFilePath));
      Utility.ThrowIf.NullOrEmpty(dstModelName, nameof(dstModelName));
      Utility.ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));
      var pUtil = PackagingUtil.GetInstance();
      // The writer is created first, so an unsupported file type throws before any model lookup or
      // data building.
      var writer = ArchivedMarkingFileWriterFactory.GetInstance().Create(naviFileType);
      //// 出力は現在選択中の機種に対応した形式で行う。
      {
        var dstMachineParams = Utility.MachineParameterProvider.GetInstance().GetOrFailByModelName(dstModelName);
        // The name is replaced with the one the machine parameters report, so the archive records
        // the parameters' own model name, which may differ from the name passed in.
        dstModelName = dstMachineParams.ModelName; // For 機器構成009.2種類変換
      }
      var writeData = CreateWriteData(naviFileType, exportingFile, refRootFile, workingDir, dstModelName);
      // Resource names are validated after the write data is built and before anything is written
      // to dstFilePath.
      pUtil.ThrowIfInvalidResourceFileNames(writeData.GetLmFileInfoList(), writeData.GetAltpInfo());
      writer.Write(dstFilePath, writeData, workingDir);
    }

    private ArchivedFileWriteData CreateWriteData(NaviFileType naviFileType, MarkingData.MarkingFile markFile,
                                                  MarkingData.RootFile rootFile, // fileFormatConverter処理済み.
                                                  string workingDir,
                                                  string dstModelName)
    {
      Utility.ThrowIf.Null(markFile, nameof(markFile));
      Utility.ThrowIf.Null(rootFile, nameof(rootFile));
      Utility.ThrowIf.DirectoryNotFound(workingDir, nameof(workingDir));
      Utility.ThrowIf.NullOrEmpty(dstModelName, nameof(dstModelName));
      var pUtil = PackagingUtil.GetInstance();
      var context = ArchivedFileWriteDataFactory.GetInstance().Create(naviFileType, dstModelName);
      var packageFileList = context.GetPackageFileList();
      var lmFileInfoList = context.GetLmFileInfoList();
      var counterList = context.GetCounterList();
      var refResourceInfoList = context.GetReferenceResourceList();
      // The marking file is always placed at inner path 0, and whatever is registered at that slot
      // is removed before the add.
      var innerPath = 0;

      var manager = new PackageFileManager(packageFileList, lmFileInfoList);
      var fileno = rootFile.FileInfo.Fileno;
      manager.RemoveMarkingFile(innerPath);
      manager.AddMarkingFile(innerPath, markFile, workingDir, fileno, true);
      // Counters and referenced resources are both keyed by the same inner path 0.
      pUtil.UpdateCounterList(counterList, innerPath, markFile, null);
      refResourceInfoList.Set(markFile, innerPath);
      var logoFiles = pUtil.FindReferenceLogoFiles(markFile, rootFile);

      // Each referenced logo is removed by type and file name before it is added from workingDir,
      // so an entry with that name is replaced instead of being added beside the old one.
      foreach (var logom in logoFiles)
      {
        var fileType = logom.FileType;
        var logofilename = logom.InnerFileInfo.Filename;
        manager.RemoveFsysResourceFile(fileType, logofilename);
        manager.AddFsysResourceFile(logom, workingDir);
      }
      // Export writes no altp info. The root file is added after the logos, with both flags false.
      context.SetAltpInfo(null);
      manager.AddLmRootFile(rootFile, workingDir, false, false);
      var backupInfo = context.GetBackupInfo();
      // Creation time, control host flag, comment and marker name are written as null, false and
      // empty, so an exported archive carries no creation details, comment or marker name.
      backupInfo.SetCreationTime(null);
      backupInfo.SetIsCreatedFromControlHost(false);
      backupInfo.SetComment(string.Empty);
      backupInfo.SetMarkerName(string.Empty);
      return context;
    }

    internal void ExportResourceFile(MarkingData.ResourceFile exportingFile,
                                            string dstFilePath)
    {
      Utility.ThrowIf.Null(exportingFile, nameof(exportingFile));
      Utility.ThrowIf.NullOrEmpty(dstFilePath, nameof(dstFilePath));
      // This overload supports only font files; any other type throws before anything is saved.
      System.Action<string> action = null;
      switch (exportingFile.FileType)
      {
        case LmFileType.FontFile:
          action = (tmpPath) => {
            ExportFontFile(exportingFile, tmpPath);
          };
          break;
        default:
          throw new System.NotSupportedException($@"対応していないファイルタイプです。: {exportingFile.FileType}");
      }
      if (action != null)
        Utility.SaveHelper.SaveToLocalFile(action, dstFilePath);
    }

    internal void ExportResourceFile(Session.LmFileInfo searchFileInfo, IEnumerable<MarkingData.ResourceFile> searchFiles,
                                            string dstFilePath)
    {
      Utility.ThrowIf.Null(searchFileInfo, nameof(searchFileInfo));
      Utility.ThrowIf.Null(searchFiles, nameof(searchFiles));
      Utility.ThrowIf.NullOrEmpty(dstFilePath, nameof(dstFilePath));
      System.Action<string> action = null;
      // Font and logo types search by the whole file info. The altp setting is taken as the first
      // AlSettingFile in the list, whatever the other fields of the info are. When no match is
      // found, the action writes nothing to the path.
      switch (searchFileInfo.FileType)
      {
        case LmFileType.FontFile: // フォント。
          action = (tmpPath) => {
            var exportingFile = Utility.ResourceFileUtil.GetInstance().FindFirst(searchFileInfo, searchFiles);
            if (exportingFile != null)
              ExportFontFile(exportingFile, tmpPath);
          };
          break;
        case LmFileType.VecFile:
        case LmFileType.DxfFile:
        case LmFileType.HpglFile:
        case LmFileType.BmpFile:
        case LmFileType.JpegFile:
          // FSYS ロゴ保存。
          action = (tmpPath) => {
            var exportingFile = Utility.ResourceFileUtil.GetInstance().FindFirst(searchFileInfo, searchFiles);
            if (exportingFile != null)
              ExportLogoFile(exportingFile, tmpPath);
          };
          break;
        case LmFileType.AlSettingFile:
          action = (tmpPath) => {
            var exportingFile = Utility.ResourceFileUtil.GetInstance().FindFirst(LmFileType.AlSettingFile, searchFiles);
            if (exportingFile != null)
              ExportAltpFile(exportingFile, tmpPath);
          };
          break;
        default:
          throw new System.NotSupportedException($@"対応していないファイルタイプです。: {searchFileInfo.FileType}");
      }
      if (action != null)
        Utility.SaveHelper.SaveToLocalFile(action, dstFilePath);
    }

    private void ExportFontFile(MarkingData.ResourceFile resourceFile,
                                       string dstFilePath)
    {
      Utility.ThrowIf.Null(resourceFile, nameof(resourceFile));
      Utility.ThrowIf.NullOrEmpty(dstFilePath, nameof(dstFilePath));
      var srcFilePath = resourceFile.InnerFilepath;
      // Throws FileNotFoundException when the source path is empty or missing. This happens before
      // the destination is deleted, so an existing destination file survives a failed export.
      ThrowIfExportingFileNotFound(srcFilePath);
      Utility.WinFileSystemHelper.DeleteFile(dstFilePath);
      var key = resourceFile.Key;
      // The font slot key sets the 2D and GB flags passed to the FON conversion.
      Utility.FontConverter.ConvertFonxToFon(srcFilePath, dstFilePath, Utility.FontSlot.Is2dFont(key), Utility.FontSlot.IsGbFont(key));
      Utility.WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstFilePath);
      // Attributes are cleared before the timestamp is set. The result keeps the source's
      // DateModified, unlike the copied VEC logo and altp files.
      Utility.WinFileSystemHelper.SetLastWriteTime(dstFilePath, resourceFile.DateModified);
    }

    /// <summary>
    /// A VEC logo is copied as is. Other logo types are extracted to their original form by
    /// the registered converter, which receives DateModified. With no converter registered, only
    /// the delete of the destination happens.
    /// </summary>
    private void ExportLogoFile(MarkingData.ResourceFile resourceFile, 
                                            string dstFilePath)
    {
      Utility.ThrowIf.Null(resourceFile, nameof(resourceFile));
      Utility.ThrowIf.NullOrEmpty(dstFilePath, nameof(dstFilePath));
      var srcFilePath = resourceFile.InnerFilepath;
      ThrowIfExportingFileNotFound(srcFilePath);
      Utility.WinFileSystemHelper.DeleteFile(dstFilePath);
      if (LmFileType.VecFile == resourceFile.FileType)
      {
        Utility.WinFileSystemHelper.Copy(srcFilePath, dstFilePath, true); // コピーの日時は維持しない。
        Utility.WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstFilePath);
      }
      else // Ks 同等のロゴマークも存在すれば、全ての形式に対応させる。
      {
        var converter = Utility.ServiceLocator.Instance.GetService<Utility.IResourceFileConverter>();
        converter?.ExtractOriginalFile(srcFilePath, dstFilePath, resourceFile.DateModified, false);
      }
    }

    private void ExportAltpFile(MarkingData.ResourceFile resourceFile,
                                       string dstFilePath)
    {
      Utility.ThrowIf.Null(resourceFile, nameof(resourceFile));
      Utility.ThrowIf.NullOrEmpty(dstFilePath, nameof(dstFilePath));
      var srcFilePath = resourceFile.InnerFilepath;
      ThrowIfExportingFileNotFound(srcFilePath);
      // The altp file is copied as is, with overwrite on, in the same way as a VEC logo.
      Utility.WinFileSystemHelper.DeleteFile(dstFilePath);
      Utility.WinFileSystemHelper.Copy(srcFilePath, dstFilePath, true); // コピーの日時は維持しない。
      Utility.WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstFilePath);
    }

    private void ThrowIfExportingFileNotFound(string filePath)
    {
      // An empty path and a missing file raise the same exception type. The message names only the
      // file name without extension, never the full path.
      if (string.IsNullOrEmpty(filePath))
      {
        throw new FileNotFoundException("Exporting file doesn't exist. : Name=empty");
      }
      else if (!File.Exists(filePath))
      {
        var name = Utility.PathHelper.GetFileNameWithoutExtension(filePath);
        throw new FileNotFoundException($"Exporting file doesn't exist. : Name={name}");
      }
    }
  }
}
