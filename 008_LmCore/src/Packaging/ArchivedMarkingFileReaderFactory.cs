using System;
namespace LmCore.Packaging
{
  internal class ArchivedMarkingFileReaderFactory
  {
    private static ArchivedMarkingFileReaderFactory instance;

    [System.Diagnostics.DebuggerStepThrough]
    private ArchivedMarkingFileReaderFactory()
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static ArchivedMarkingFileReaderFactory GetInstance()
    {
      if (instance == null)
        instance = new ArchivedMarkingFileReaderFactory();
      return instance;
    }

    /// <summary>
    /// The reader follows the type PackagingUtil derives from path. Undefined gets the
    /// first-version reader and MarkerFile the V3 reader. Any other type throws
    /// NotSupportedException.
    /// </summary>
    internal ArchivedMarkingFileReader Create(string path)
    {
      var fileType = PackagingUtil.GetInstance().ConvertToFileType(path);
      switch (fileType)
      {
        case NaviFileType.Undefined:
          return new ArchivedMarkingFileReaderV1();
        case NaviFileType.MarkerFile:
          return new ArchivedMarkingFileReaderV3();
        default:
          throw new NotSupportedException($"対応していないファイルです。: {path}");
      }
    }
  }
}
