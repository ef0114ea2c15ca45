/*
 * Extension and helper methods for Windows path strings. They expand environment variables,
 * replace characters not allowed in file names, decide whether a path is readable or writable, and
 * detect paths at or over the 260-character limit. They also append a default extension and find
 * an unused numbered subdirectory name. The readable and writable checks chain the other checks
 * here with short-circuit &&, so each later step only runs on a path the earlier ones accepted,
 * and they reach the disk through WinFileSystemHelper.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace LmCore.Utility
{
  /// <summary>
  /// ファイルパスやファイル名に関するユーティリティクラス<br/>
  /// WindowsOSの仕様に依存したメソッドを定義
  /// </summary>
  public static class WinFilePath
  {
    /// <summary>
    /// WindowsOS上の一般的なパスの最大文字数
    /// w.k_path.h WIN_MAX_PATH と同じ値
    /// </summary>
    public const int MaxShortPathLength = 260;

    /// <summary>
    /// MAX_PATHを超えるパスのプレフィックス
    /// </summary>
    private const string ExtendedPathPrefix = @"\\?\";

    /// <summary>
    /// Taken once from Path.GetInvalidFileNameChars when the class is initialised; the array is
    /// public, so every caller shares this one instance.
    /// </summary>
    static public readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

    #region Public method

    /// <summary>
    /// 環境変数が展開された文字列を返すメソッドを呼び出します
    /// </summary>
    /// <param name="fullPath">展開した文字列を取得したいパス</param>
    /// <returns>展開した文字列</returns>
    public static string ExpandEnvironmentVariables(this string fullPath)
    {
      // Null and empty both give an empty string instead of reaching the framework call, which
      // rejects null.
      if (string.IsNullOrEmpty(fullPath))
      {
        return string.Empty;
      }

      return Environment.ExpandEnvironmentVariables(fullPath);
    }

    /// <summary>
    /// ファイル名の各文字をチェックし、ファイル名に使用できない文字を置き換えます
    /// </summary>
    /// <param name="fileName">ファイル名</param>
    /// <param name="newToken">ファイル名で使用できない各文字の代わりに置き換える文字</param>
    /// <returns>置き換え後のファイル名</returns>
    public static string ReplaceInvalidFileNameChars(this string fileName, string newToken)
    {
      if (string.IsNullOrEmpty(fileName))
      {
        return string.Empty;
      }

      // Folds over each invalid character, replacing every occurrence of it in turn; for example,
      // "a:b?c" with "_" becomes "a_b_c".
      return InvalidFileNameChars.Aggregate<char, string>(fileName, (s, c) => s.Replace(c.ToString(), newToken));
    }

    /// <summary>
    /// 読み取り可能なファイルパスかどうかを取得する
    /// WindowsOSの制約上、その読み取り可能かどうかを厳密に調べることは
    /// 不可能なので、なるべく近い形で評価することにします
    /// </summary>
    /// <param name="fullPath">ファイルパス</param>
    /// <returns>読み取り可能かどうか</returns>
    public static bool IsReadableFilePath(this string fullPath)
    {
      var path = fullPath ?? string.Empty;

      // Order matters here. CanCreateFileInfo runs first because IsPathTooLong catches only
      // PathTooLongException from FileInfo. CanCreateReadableFileStream catches only
      // UnauthorizedAccessException, so other open failures, such as a sharing conflict, reach the
      // caller.
      return (!string.IsNullOrEmpty(path)
        && path.CanCreateFileInfo()      // ファイル情報の作成ができること
        && !path.IsPathTooLong()         // パス長が最大上限値を超えていないこと
        && WinFileSystemHelper.FileExists(path)      // ファイルが存在すること
        && path.CanCreateReadableFileStream());  // ReadでFileStreamの作成ができること
    }

    /// <summary>
    /// 書き込み可能なファイルパスかどうかを取得する
    /// </summary>
    /// <param name="fullPath">ファイルパス</param>
    /// <returns>書き込み可能かどうか</returns>
    public static bool IsWritableFilePath(this string fullPath)
    {
      var path = fullPath ?? string.Empty;

      // Unlike the readable check, the file need not exist; the final permission check turns every
      // exception into false.
      return (!string.IsNullOrEmpty(path)
        && path.CanCreateFileInfo()      // ファイル情報の作成ができること
        && !path.IsPathTooLong()         // パス長が最大上限値を超えていないこと
        && WinFileSystemHelper.HasWriteFilePermission(path));  // ファイル情報が取得でき、Writeでアクセスできること
    }

    /// <summary>
    /// パス長が最大上限値を超えている場合のエラーメッセージ
    /// </summary>
    public static string PathTooLongErrorMessage {
      get {
        // Builds error message E2105 with the limit 260 as its parameter.
        return StringHelper.GetErrorMessage("E2105", new string[] { MaxShortPathLength.ToString() });
      }
    }

    /// <summary>
    /// パス長が最大上限値を超えているかどうかを取得する
    /// w.k_path.h IsPathTooLong() と同じ
    /// </summary>
    /// <param name="fullPath">ファイルパス</param>
    /// <returns>パス長が最大上限値を超えているかどうか</returns>
    public static bool IsPathTooLong(this string fullPath)
    {
      if (string.IsNullOrEmpty(fullPath))
      {
        return false;
      }

      // The extended-length prefix is removed first, so its four characters do not count toward
      // the limit.
      var path = RemoveDevicePathSpecifier(fullPath);

      FileInfo fi;
      try
      {
        // FileInfo throwing PathTooLongException is treated as too long; any other exception from
        // it propagates to the caller.
        fi = new FileInfo(path);
      }
      catch(PathTooLongException)
      {
        // FileInfoの生成に失敗した場合にこの例外が発生します
        // 260字の制限を持っているので、先に判定して間違った見解に陥らないようにしています
        return true;
      }

      // fi.DirectoryNameは512文字までの制限を持っているので、使用しない
      var dir = (fi.Directory != null) ? fi.Directory.FullName : fi.FullName;

      // FileNameのみの文字列を作成
      var file = Path.Combine(dir, Path.GetFileName(fi.FullName));

      // The comparison is >=, so a path of exactly 260 characters is already too long, while 259
      // is not.
      return file.Length >= MaxShortPathLength;
    }

    /// <summary>
    /// 先頭にあるデバイスパス指示子"\\?\"を削除する
    /// </summary>
    /// <param name="path">ファイルパス</param>
    /// <returns>デバイスパス指示子があれば削除したファイルパス</returns>
    private static string RemoveDevicePathSpecifier(string path)
    {
      // Example: \\?\C:\a.txt becomes C:\a.txt; any other path is returned as it is.
      return (path.StartsWith(ExtendedPathPrefix)) ? path.Remove(0, ExtendedPathPrefix.Length) : path;
    }

    /// <summary>
    /// FileInfoインスタンスが作成できるかどうかを取得する
    /// </summary>
    /// <param name="fullPath">ファイルパス</param>
    /// <returns>FileInfoインスタンスが作成できるかどうか</returns>
    public static bool CanCreateFileInfo(this string fullPath)
    {
      try {
        // Any exception, including one for a null path, yields false; the instance itself is
        // discarded.
        new FileInfo(fullPath);
        return true;
      }
      catch {
        return false;
      }
    }

    /// <summary>
    /// Read専用のFileStreamインスタンスが作成できるかどうかを取得する
    /// </summary>
    /// <param name="fullPath">ファイルパス</param>
    /// <returns>Read専用のFileStreamインスタンスが作成できるかどうか</returns>
    public static bool CanCreateReadableFileStream(this string fullPath)
    {
      try {
        // The stream is opened only to prove that it can be, and is disposed at once.
        using (var stream = WinFileSystemHelper.CreateFileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          // FileStreamインスタンスの生成に成功
          return true;
        }
      }
      catch (UnauthorizedAccessException) {
        // FileStreamインスタンスの生成に失敗
        return false;
      }
    }

    /// <summary>
    /// ファイルパスの拡張子を解析します
    /// </summary>
    /// <param name="fullPath">ファイルパス</param>
    /// <param name="defaultExt">デフォルトの拡張子</param>
    /// <param name="supportedExtensions">サポートしている拡張子のリスト</param>
    /// <returns>して拡張子解析後のファイルパス</returns>
    public static string ResolveFileExtension(this string fullPath, string defaultExt, IEnumerable<string> supportedExtensions)
    {
      var dstExtension = PathHelper.GetExtension(fullPath);

      // Compares case-insensitively against each supported extension. When none matches,
      // defaultExt is appended to the whole path, after the existing extension. A null
      // supportedExtensions makes Any throw.
      if (!supportedExtensions.Any(e => StringHelper.CompareOrdinalIgnoreCase(e, dstExtension)))
      {
        return fullPath + defaultExt;
      }

      return fullPath;
    }


    /// <summary>
    /// ファイル名を連番解析します
    /// </summary>
    /// <param name="parentDir">親となるフォルダパス</param>
    /// <param name="dirName">フォルダ名</param>
    /// <returns>システムファイルパス</returns>
    public static string ResolveSubDirectoryName(string parentDir, string dirName)
    {
      // Throws unless parentDir exists and dirName is non-empty.
      ThrowIf.DirectoryNotFound(parentDir, "parentDir");
      ThrowIf.NullOrEmpty(dirName, "dirName");

      int index = 0;

      do
      {
        // Tries dirName itself first, then "dirName (1)", "dirName (2)" and so on.
        var subDir = (index == 0)
          ? Path.Combine(parentDir, dirName)
          : Path.Combine(parentDir, dirName + string.Format(" ({0})", index));

        var fi = new DirectoryInfo(subDir);
        fi.Refresh();

        // Returns the first candidate that is not an existing directory.
        if (!fi.Exists)
        {
          // フォルダ名の空いている値が解析できパス名が返せる場合
          return subDir;
        }

        index++;

      } while (index <= 0xffffff);

      // Reached only when every index up to 0xffffff is already taken.
      return string.Empty;
    }

    #endregion
  }
}
