/*
 * Turns nullable version parts into one display string, and parses such a string back into
 * nullable uint parts. Both directions use the VersionSeparator, BuildVersionStart and
 * BuildVersionEnd constants as delimiters. Format writes major, minor and revision joined by the
 * separator, followed by the build wrapped in the start and end markers. Parse splits on the same
 * characters, and TrimBuildVersion drops everything from the first build-start character on.
 */
using System;
using System.Text;

namespace LmCore.Utility
{
  /// <summary>
  /// バージョン番号予定データのフォーマッタクラス
  /// </summary>
  public class VersionFormatter
  {
    #region Singlton

    private static VersionFormatter instance;

    public static VersionFormatter GetInstance()
    {
      return instance ?? (instance = new VersionFormatter());
    }

    #endregion

    #region Public method

    /// <summary>
    /// バージョン番号予定データを文字列化する
    /// </summary>
    /// <param name="major">メジャーバージョン</param>
    /// <param name="minor">マイナーバージョン</param>
    /// <param name="revision">リビジョン</param>
    /// <param name="build">ビルド</param>
    /// <returns>文字列化したバージョン番号</returns>
    public string Format(object major, object minor, object revision, object build)
    {
      var sb = new StringBuilder();

      // Only a leading run of non-null parts is written: a null major also drops minor and
      // revision, and a null minor drops revision. Example: major 1, minor 2 and revision null
      // give 1, the separator, then 2.
      if (major != null && minor != null && revision != null)
      {
        // メジャー、マイナー、リリース
        sb = sb.Append(string.Join(LmData.Properties.Constants.Default.VersionSeparator, major, minor, revision));
      }
      else if (major != null && minor != null)
      {
        // メジャー、マイナー
        sb = sb.Append(string.Join(LmData.Properties.Constants.Default.VersionSeparator, major, minor));
      }
      else if (major != null)
      {
        // メジャー
        sb = sb.Append(major);
      }
      // The build is appended whenever it is non-null, even if no other part was written.
      if (build != null)
      {
        // Ver付
        sb = sb.Append(LmData.Properties.Constants.Default.BuildVersionStart).Append(build).Append(LmData.Properties.Constants.Default.BuildVersionEnd);
      }

      return sb.ToString();
    }

    /// <summary>
    /// バージョン番号予定データを文字列に変換し、
    /// Ver以下を削除する
    /// </summary>
    /// <param name="src">Ver以下を含めたバージョン番号の文字列</param>
    /// <returns>Ver以下を削除したバージョン</returns>
    public string TrimBuildVersion(string src)
    {
      if (!string.IsNullOrEmpty(src))
      {
        // Splits on each character of BuildVersionStart, so any one of them ends the version part;
        // null or empty input gives an empty string.
        var rets = src.Split(LmData.Properties.Constants.Default.BuildVersionStart.ToCharArray());
        if (rets.Length > 0)
        {
          return rets[0];
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// バージョン番号予定データを解析する
    /// </summary>
    /// <param name="src">バージョン番号の文字列</param>
    /// <param name="major">メジャーバージョン予定データ</param>
    /// <param name="minor">マイナーバージョン予定データ</param>
    /// <param name="revision">リビジョン予定データ</param>
    /// <param name="build">ビルド予定データ</param>
    public void Parse(string src, out uint? major, out uint? minor, out uint? revision, out uint? build)
    {
      // Every output starts null and stays null when its piece is missing or fails uint.TryParse.
      // src must not be null, because Split is called on it directly.
      major = null;
      minor = null;
      build = null;
      revision = null;

      // major.minor.revision
      var rets = src.Split(LmData.Properties.Constants.Default.VersionSeparator.ToCharArray());

      if (rets != null)
      {
        uint resultMajor;
        if ((rets.Length > 0) && (uint.TryParse(rets[0], out resultMajor)))
        {
          // パース成功
          major = resultMajor;
        }
        uint resultMinor;
        if ((rets.Length > 1) && (uint.TryParse(rets[1], out resultMinor)))
        {
          // パース成功
          minor = resultMinor;
        }
        // Revision and build are read only from the third piece, which is split again on the
        // marker characters. With single-character markers, a third piece of 3, start marker, 12,
        // end marker yields revision 3 and build 12. A string with fewer than two separators never
        // yields a build, and pieces after the third are ignored.
        if (rets.Length > 2)
        {
          if (!string.IsNullOrEmpty(rets[2]))
          {
            var vers = rets[2].Split((LmData.Properties.Constants.Default.BuildVersionStart + LmData.Properties.Constants.Default.BuildVersionEnd).ToCharArray());

            uint resultRevision;
            if ((vers.Length > 0) && (uint.TryParse(vers[0], out resultRevision)))
            {
              // パース成功
              revision = resultRevision;
            }

            uint resultBuild;
            if ((vers.Length > 1) && (uint.TryParse(vers[1], out resultBuild)))
            {
              // パース成功
              build = resultBuild;
            }
          }
        }
      }

    }

    #endregion
  }
}
