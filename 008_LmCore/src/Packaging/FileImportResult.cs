/*
 * Holds the outcome of reading a marking file: the marking file, its resource files, filter
 * results, a conversion log and the spec version. Public getters and internal setters let this
 * library fill an instance while callers only read it.
 */
using System.Collections.Generic;
using MarkingData = LmCore.MarkingData;
using Utility = LmCore.Utility;
namespace LmCore.Packaging
{
  /// <summary>
  /// マーキングファイルの読込み結果を格納した構造体。
  /// </summary>
  public class FileImportResult // [Mutable]
  {
    /// <summary>
    /// Shared instance for a failed read. It is one object for every holder, so setting values on
    /// it would change what all of them see.
    /// </summary>
    internal static readonly FileImportResult InvalidData = new FileImportResult();

    private MarkingData.MarkingFile _markFile;
    private Utility.MarkingDataFilterResults _filterResults = null; // 代入されない場合は規定値が返却されることを確認済み.
    private IEnumerable<MarkingData.ResourceFile> _resourceFiles;
    /// <summary>
    /// The log and spec version start empty, but their setters store null as given.
    /// </summary>
    private string _fileConversionLog = string.Empty;
    private string _specVersion = string.Empty;

    internal FileImportResult()
    {
    }

    public MarkingData.MarkingFile GetMarkFile()
    {
      return _markFile;
    }

    internal void SetMarkFile(MarkingData.MarkingFile markFile)
    {
      _markFile = markFile;
    }

    public IEnumerable<MarkingData.ResourceFile> GetResourceFiles()
    {
      return _resourceFiles;
    }

    internal void SetResourceFiles(IEnumerable<MarkingData.ResourceFile> resourceFiles)
    {
      _resourceFiles = resourceFiles;
    }

    public Utility.MarkingDataFilterResults GetFilterResults()
    {
      return _filterResults;
    }

    internal void SetFilterResults(Utility.MarkingDataFilterResults results)
    {
      _filterResults = results;
    }

    public string GetFileConversionLog()
    {
      return _fileConversionLog;
    }

    internal void SetFileConversionLog(string log)
    {
      _fileConversionLog = log;
    }

    public string GetSpecVersion()
    {
      return _specVersion;
    }

    internal void SetSpecVersion(string specVersion)
    {
      _specVersion = specVersion;
    }
  }
}
