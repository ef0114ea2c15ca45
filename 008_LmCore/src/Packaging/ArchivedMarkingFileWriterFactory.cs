using System;
namespace LmCore.Packaging
{
  internal class ArchivedMarkingFileWriterFactory
  {
    private static ArchivedMarkingFileWriterFactory instance;

    [System.Diagnostics.DebuggerStepThrough]
    private ArchivedMarkingFileWriterFactory()
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static ArchivedMarkingFileWriterFactory GetInstance()
    {
      if (instance == null)
        instance = new ArchivedMarkingFileWriterFactory();
      return instance;
    }

    /// <summary>
    /// Mirrors the reader factory. Undefined gets the first-version writer and MarkerFile the V3
    /// writer. Any other type throws NotSupportedException.
    /// </summary>
    internal ArchivedMarkingFileWriter Create(NaviFileType type)
    {
      switch (type)
      {
        case NaviFileType.Undefined:
          return new ArchivedMarkingFileWriterV1();
        case NaviFileType.MarkerFile:
          return new ArchivedMarkingFileWriterV3();
        default:
          throw new NotSupportedException($@"対応していないファイルタイプです。: {type}");
      }
    }
  }
}
