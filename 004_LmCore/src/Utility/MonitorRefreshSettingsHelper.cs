/*
 * Saves and loads one MonitorRefreshSettings instance at the file path given by SystemFile, using
 * DataContractSerializer in both directions so the written XML can be read back. Both methods log
 * and swallow every exception. A failed save gives the caller no signal, and a failed or missing
 * load returns null, which callers must handle.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace LmCore.Utility
{
  /// <summary>
  /// 画面更新間隔のシリアライゼーション・ロードを行うヘルパクラス
  /// </summary>
  public class MonitorRefreshSettingsHelper
  {
    #region Singlton
    private static MonitorRefreshSettingsHelper instance;

    public static MonitorRefreshSettingsHelper GetInstance()
    {
      // Created on the first call and reused afterwards.
      return instance ?? (instance = new MonitorRefreshSettingsHelper());
    }

    #endregion

    #region Public
    /// <summary>
    /// 画面更新間隔を保存する
    /// </summary>
    /// <param name="setting">画面更新間隔</param>
    public void SaveMonitorRefreshSetting(MonitorRefreshSettings setting)
    {
      // A null setting writes nothing and leaves any existing file as it was.
      if ((object)setting == null) return;

      string filepath = SystemFile.GetRefreshSettingFilePath();

      try
      {
        // FileMode.Create truncates an existing file, and FileShare.None keeps other readers out
        // until the write completes.
        using (var fileStream = filepath.CreateFileStream(FileMode.Create, FileAccess.Write, FileShare.None))
        {
          XmlWriterSettings settings = new XmlWriterSettings();
          settings.Indent = true;
          settings.Encoding = EncodingBox.UTF8;
          using (XmlWriter writer = XmlWriter.Create(fileStream, settings))
          {
            DataContractSerializer serializer =
              new DataContractSerializer(typeof(MonitorRefreshSettings));
            serializer.WriteObject(writer, setting);
          }
        }
      }
      catch (Exception ex)
      {
        string buf = filepath + " Saving Failed.";

        ex.WriteFlattenedExceptionToLog(buf);
      }
    }

    /// <summary>
    /// 画面更新間隔を読み込む
    /// </summary>
    /// <returns>画面更新間隔</returns>
    public MonitorRefreshSettings LoadMonitorRefreshSetting()
    {
      string filepath = SystemFile.GetRefreshSettingFilePath();

      // A missing file is the ordinary case of nothing saved yet, so it returns null without
      // logging.
      if (!File.Exists(filepath))
        return null;

      try
      {
        using (var fileStream = filepath.CreateFileStream(FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          DataContractSerializer serializer =
            new DataContractSerializer(typeof(MonitorRefreshSettings));
          return 
            (MonitorRefreshSettings)serializer.ReadObject(fileStream);
        }
      }
      catch (Exception ex)
      {
        // The exception message and the failing path are logged as two separate entries before
        // null is returned.
        LogWriter.Write(TraceEventType.Error, 0, ex.Message);
        LogWriter.Write(TraceEventType.Error, 0, filepath + " Loading Failed.");
        return null;
      }
    }
    #endregion
  }
}
