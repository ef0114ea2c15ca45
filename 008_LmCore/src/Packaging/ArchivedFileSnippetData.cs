/*
 * Holds the summary of a marking archive as it was read: creation details, comment, system info,
 * marker name, the mark file list, a function limit checker and the spec version. Getters are
 * public and setters internal, so outside code can read an instance but cannot fill it;
 * ArchivedFileSnippetDataFactory is the code that fills one here. Comment and marker name are kept
 * non-null, while the other fields stay null until they are set.
 */
using System;
using System.Collections.Generic;
using MarkingData = LmCore.MarkingData;
using Session = LmCore.Session;
using Utility = LmCore.Utility;
namespace LmCore.Packaging
{
  /// <summary>
  /// マーキングファイルの. 概要情報が記載された構造体。
  /// </summary>
  public class ArchivedFileSnippetData // [Mutable]
  {
    /// <summary>
    /// Shared empty instance that the factory returns when its input is missing. Every such caller
    /// gets this one object, so calling a setter on it would change what all of them see.
    /// </summary>
    internal static readonly ArchivedFileSnippetData NoData = new ArchivedFileSnippetData();

    private bool _isCreatedFromControlHost = false; // Required by all file types.
    private DateTime? _creationTime; // Required by all file types.
    private string _comment = string.Empty; // Required by all file types.
    private MarkingData.SystemInfo _systemInfo; // Required by all file types.
    private string _markerName = string.Empty; // Required by all file types.
    private IEnumerable<Session.LmFileInfo> _infoList; // Required by all file types.
    private Utility.IFunctionLimitChecker _funcLimChecker; // Required by all file types.
    private string _specVersion = string.Empty; // Required by archived file v2 or later.

    internal ArchivedFileSnippetData()
    {
    }

    public bool GetIsCreatedFromControlHost()
    {
      return _isCreatedFromControlHost;
    }

    internal void SetIsCreatedFromControlHost(bool isFromControlHost)
    {
      _isCreatedFromControlHost = isFromControlHost;
    }

    public DateTime? GetCreationTime()
    {
      return _creationTime;
    }

    internal void SetCreationTime(DateTime? dt)
    {
      _creationTime = dt;
    }

    public string GetComment()
    {
      return _comment;
    }

    internal void SetComment(string comment)
    {
      // Null becomes empty, so readers of the comment need not null-check it.
      _comment = comment ?? string.Empty;
    }

    public MarkingData.SystemInfo GetSystemInfo()
    {
      return _systemInfo;
    }

    internal void SetSystemInfo(MarkingData.SystemInfo systemInfo)
    {
      _systemInfo = systemInfo;
    }

    public string GetMarkerName()
    {
      return _markerName ?? string.Empty;
    }

    internal void SetMarkerName(string markerName)
    {
      _markerName = markerName ?? string.Empty;
    }

    public IEnumerable<Session.LmFileInfo> GetMarkFileInfoList()
    {
      return _infoList;
    }

    internal void SetMarkFileInfoList(IEnumerable<Session.LmFileInfo> list)
    {
      _infoList = list;
    }

    public Utility.IFunctionLimitChecker GetFunctionLimitChecker()
    {
      return _funcLimChecker;
    }

    internal void SetFunctionLimitChecker(Utility.IFunctionLimitChecker funcLimChecker)
    {
      _funcLimChecker = funcLimChecker;
    }

    public string GetSpecVersion()
    {
      return _specVersion;
    }

    internal void SetSpecVersion(string specVersion)
    {
      // Unlike the comment and marker name, null is stored as given, so GetSpecVersion can return
      // null after a null set.
      _specVersion = specVersion;
    }
  }
}
