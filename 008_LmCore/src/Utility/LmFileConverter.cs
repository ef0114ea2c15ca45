/*
 * Builds in-memory marking files and resource files from file entries whose data is already in a
 * working directory. Each path returns null when the file is missing. Otherwise a reader or
 * registration spec creates the object, and the entry's number, size and modification date are
 * copied onto it.
 */
using System.IO;

using LmCore.MarkingData;
using LmConv.MarkFile;
using LmCore.Conversion;
using LmVect;
using LmCore.Session;
using System.Diagnostics.CodeAnalysis;
using static LmCore.Utility.MarkingFileExtensionMethods;
using LmCore.Utility;
using LmCore.MarkingEdit;
using LmVect.LogoConv;

namespace LmCore.Utility
{
  /// <summary>
  /// ライブラリ層に対してリソースファイルを要求するための拡張ファイルです。
  /// </summary>
  [ExcludeFromCodeCoverage]
  public static class LmFileConverter
  {
    /// <summary>
    /// リソースファイルのオブジェクトを作成します。
    /// </summary>
    internal static MarkingFile ConvertToMarkingFile(LmFileInfo fileInfo, string filePath, RootFile refRootFile)
    {
      // The root is attached only when reading succeeded; a null result is returned as is.
      var ret = ConvertToMarkingFile(fileInfo, filePath);

      ret?.SetCurrentRoot(refRootFile);

      return ret;
    }

    /// <summary>
    /// リソースファイルのオブジェクトを作成します。
    /// </summary>
    internal static MarkingFile ConvertToMarkingFile(LmFileInfo fileInfo, string filePath)
    {
      // A null entry, an empty path or a missing file each yield null before any reading starts.
      if (fileInfo == null || string.IsNullOrEmpty(filePath) || !WinFileSystemHelper.FileExists(filePath))
        return null;

      var reader = new MarkFileReader();
      var ret    = reader.Read(filePath);

      if (ret != null)
      {
        ret.FileSize                 = fileInfo.FileSize;
        ret.FileInfo.Filename        = fileInfo.Filename;
        ret.FileInfo.Fileno          = fileInfo.Fileno;
        ret.DateModified             = fileInfo.DateModified;

        // Runs after the metadata copy, and only on a file that was read successfully.
        TrueTypeVecHelper.LoadFromTtdFile(ret);
      }

      return ret;
    }

    internal static ResourceFile ConvertToResourceFile(LmFileInfo fileInfo, string workingDir, LmRootFile lmRootFile)
    {
      ResourceFile ret = null;

      // File types not listed here leave ret null, and null is returned. DXF, HPGL, BMP and JPEG
      // share the extraction path; header and unknown entries become plain resource files.
      switch (fileInfo.FileType)
      {
        case LmFileType.VecFile   : ret = CreateVec    (fileInfo, workingDir);               break;
        case LmFileType.TtdFile: ret = CreateTtd(fileInfo, workingDir);               break;
        case LmFileType.FontFile   : ret = CreateFont   (fileInfo, workingDir, lmRootFile);   break;
        case LmFileType.DxfFile :
        case LmFileType.HpglFile:
        case LmFileType.BmpFile:
        case LmFileType.JpegFile: ret = CreateVecEx  (fileInfo, workingDir);               break;
        case LmFileType.Header :
        case LmFileType.UnknownFile: ret = CreateDefault(fileInfo, workingDir);               break;
      }
      if (ret != null)
      {
        // The entry's number, size and date are written to both the outer and the inner file info
        // when each exists, so both report the same values.
        if (ret.FileInfo != null)
        {
          ret.FileInfo.Fileno       = fileInfo.Fileno;
          ret.FileInfo.FileSize     = fileInfo.FileSize;
          ret.FileInfo.DateModified = fileInfo.DateModified;
        }
        if (ret.InnerFileInfo != null)
        {
          ret.InnerFileInfo.Fileno       = fileInfo.Fileno;
          ret.InnerFileInfo.FileSize     = fileInfo.FileSize;
          ret.InnerFileInfo.DateModified = fileInfo.DateModified;
        }
      }

      return ret;
    }

    private static ResourceFile CreateFont(LmFileInfo fileInfo, string workingDir, LmRootFile lmRootFile)
    {
      var filePath     = Path.Combine(workingDir, fileInfo.Filename);
      var fileExist    = WinFileSystemHelper.FileExists(filePath);
      if (!fileExist)
        return null;

      // Returns on the first font that references this file name and uses its number (Item1) as
      // the slot key. If no font references the name, the result is null even though the file
      // exists.
      foreach (var fontNameSet in lmRootFile.FindAllFontInfoByFonxName(fileInfo.Filename))
      {
        var fontNo          = fontNameSet.Item1;
        var slotKey         = FontSlot.ConvertToSlotKey(fontNo);
        var fontFileRegSpec = FontFileRegistrationSpec.GetInstance();
        var newFontFile     = fontFileRegSpec.CreateNewResource(slotKey, filePath, workingDir);
        return newFontFile;
      }

      return null;
    }

    private static ResourceFile CreateVec(LmFileInfo fileInfo, string workingDir)
    {
      var filePath = Path.Combine(workingDir, fileInfo.Filename);
      var isExist = WinFileSystemHelper.FileExists(filePath);
      if (!isExist)
        return null;

      var logoFileRegSpec = LogoFileRegistrationSpec.GetInstance();
      var newLogoFile     = logoFileRegSpec.CreateNewResource(filePath, string.Empty, string.Empty);

      return newLogoFile;
    }

    private static ResourceFile CreateVecEx(LmFileInfo fileInfo, string workingDir)
    {
      var filePath = Path.Combine(workingDir, fileInfo.Filename);
      var isExist = WinFileSystemHelper.FileExists(filePath);
      if (!isExist)
        return null;

      // The working copy keeps the base name and takes the extension of the entry's file type; for
      // example "logo.dat" becomes "logo" plus that type's extension, in the same directory.
      var tempFileName     = $"{Path.GetFileNameWithoutExtension(filePath)}{fileInfo.FileType.GetFileExtension(false)}";
      var tempFilePath     = Path.Combine(workingDir, tempFileName);

      var fileDecomposer   = ServiceLocator.Instance.GetService<IResourceFileConverter>();
      // Any existing copy is overwritten because skipIfExist is false. If no converter is
      // registered, extraction is skipped and the temp path is still registered.
      fileDecomposer?.ExtractOriginalFile(filePath, tempFilePath, fileInfo.DateModified, skipIfExist: false);

      var logoFileRegSpec  = LogoFileRegistrationSpec.GetInstance();
      // The extracted copy becomes the main resource path, and the original file path is passed as
      // the third argument.
      var newLogoFile      = logoFileRegSpec.CreateNewResource(tempFilePath, string.Empty, filePath);

      return newLogoFile;
    }

    private static ResourceFile CreateTtd(LmFileInfo fileInfo, string workingDir)
    {
      var filePath = Path.Combine(workingDir, fileInfo.Filename);
      var isExist = WinFileSystemHelper.FileExists(filePath);
      if (!isExist)
        return null;

      var logoFileRegSpec = LogoFileRegistrationSpec.GetInstance();
      return logoFileRegSpec.CreateNewResource(filePath, string.Empty, string.Empty);
    }

    private static ResourceFile CreateDefault(LmFileInfo fileInfo, string workingDir)
    {
      var filePath = Path.Combine(workingDir, fileInfo.Filename);
      var isExist = WinFileSystemHelper.FileExists(filePath);
      if (!isExist)
        return null;

      // No conversion is done: the file is wrapped as a generic resource built from its path and
      // its file name.
      return new ResourceFile(filePath, null, PathHelper.GetFileName(filePath), string.Empty);
    }
  }
}
