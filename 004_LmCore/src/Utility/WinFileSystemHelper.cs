/*
 * Static file and directory helpers for Windows. Simple queries and stream creation are forwarded
 * to one shared IWinFileSystem implementation, while deletion and attribute handling are written
 * here on top of System.IO. The delete methods wrap a Core method in a retry loop of up to
 * RetryCount attempts. They sleep MillisecondsTimeout after errors that may pass, give up at once
 * on errors that cannot, and judge success by whether the path still exists afterwards. Directory
 * deletion clears read-only attributes bottom-up before deleting, because read-only entries make
 * the framework delete throw. Each Xxx and TryXxx pair shares one implementation, with the Xxx
 * form discarding the result.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;

namespace LmCore.Utility
{
  /// <summary>
  /// Windowsファイルシステムヘルパクラス<p>
  /// WindowsOSに向けてファイルシステム操作を行う静的ユーティリティクラス
  /// DataProvider.Lib/w.i_file.h FileProc関数から規定のメソッドを定義。
  /// Win32 APIを呼び出すメソッドは最小にし、ほとんどの機能は.NET FrameworkのAPIを
  /// 呼び出すように実装しています
  /// </summary>
  public static class WinFileSystemHelper
  {
    #region Private

    /// <summary>
    /// ファイルシステム操作の実装
    /// </summary>
    private static readonly IWinFileSystem _fileSystem = new WinFileSystemWrapper();

    /// <summary>
    /// 共有ロックされた場合にファイルアクセスのリトライ上限回数。w.i_file.hに合わせる
    /// </summary>
    private const int RetryCount = 10;

    /// <summary>
    /// 指定したミリ秒数スレッドを停止する。値にw.i_file.hのmsTimeoutに合わせる
    /// </summary>
    private const int MillisecondsTimeout = 50;
    #endregion

    #region WindowsOS Directory

    /// <summary>
    /// 指定したパスにあるディレクトリを削除する
    /// </summary>
    /// <param name="path">ディレクトリのパス</param>
    public static void DeleteDirectory(string path)
    {
      // The result is discarded; callers that need to know whether the directory is gone should
      // use TryDeleteDirectory.
      TryDeleteDirectory(path);
    }

    /// <summary>
    /// 指定したパスにあるディレクトリを削除する
    /// </summary>
    /// <param name="path">ディレクトリのパス</param>
    /// <returns>削除が成功したかどうか</returns>
    public static bool TryDeleteDirectory(string path)
    {
      // A null, empty or missing path counts as already deleted and returns true.
      if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
      {
        return true;
      }

      // At most 10 attempts, with a 50 ms sleep after each retryable error, so a directory that
      // stays locked returns false after about half a second of sleeping.
      for (var i = 0; i < RetryCount; i++)
      {
        try
        {
          DeleteDirectoryCore(path);
        }
        catch (DirectoryNotFoundException ex)
        {
          // DirectoryNotFoundException and PathTooLongException derive from IOException, so they
          // must be caught before it. Like the argument errors, they would fail the same way on a
          // retry, so the loop ends at once.
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (PathTooLongException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (ArgumentNullException ex)
        {
          // ArgumentNullException has to be caught before its base class ArgumentException; both
          // return false without a retry.
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (ArgumentException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (IOException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          // IO, access and security errors, and any other exception, are logged and retried after
          // the sleep, since a lock held elsewhere may be released in the meantime.
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }
        catch (UnauthorizedAccessException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }
        catch (SecurityException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }
        catch (Exception ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }

        // An attempt without an exception counts only if the directory is really gone; otherwise
        // the next attempt starts at once, without sleeping.
        if (!Directory.Exists(path))
        {
          return true;
        }
      }

      // 上限であるRetryCount数以上呼び出されてもディレクトリが削除できなかったので、
      // falseを返却します
      return false;
    }

    /// <summary>
    /// 指定したパスにディレクトリが存在するかどうかを取得する
    /// </summary>
    /// <param name="path">ディレクトリのパス</param>
    /// <returns>ディレクトリが存在するかどうか</returns>
    public static bool DirectoryExists(string path)
    {
      return _fileSystem.DirectoryExists(path);
    }
    
    /// <summary>
    /// 新規ディレクトリの場合、指定したパスにすべてのディレクトリおよびサブディレクトリ
    /// を作成する
    /// </summary>
    /// <param name="path">ディレクトリのパス</param>
    public static void CreateDirectory(string path)
    {
      _fileSystem.TryCreateDirectory(path);
    }

    /// <summary>
    /// 新規ディレクトリの場合、指定したパスにすべてのディレクトリおよびサブディレクトリ
    /// を作成する
    /// </summary>
    /// <param name="path">ディレクトリのパス</param>
    /// <returns>作成できたかどうか</returns>
    public static bool TryCreateDirectory(string path)
    {
      return _fileSystem.TryCreateDirectory(path);
    }
    #endregion

    #region WindowsOS File

    /// <summary>
    /// 指定したパスにあるすべてのファイルを削除する
    /// </summary>
    /// <param name="dirPath">ディレクトリのパス</param>
    /// <param name="searchPattern">探索文字列</param>
    public static void DeleteFilesInDirectory(string dirPath, string searchPattern = "")
    {
      // The result is discarded, as in DeleteDirectory.
      TryDeleteFilesInDirectory(dirPath, searchPattern);
    }

    /// <summary>
    /// 指定したパスにあるすべてのファイルを削除する
    /// </summary>
    /// <param name="dirPath">ディレクトリのパス</param>
    /// <param name="searchPattern">探索文字列</param>
    /// <returns>削除が成功したかどうか</returns>
    public static bool TryDeleteFilesInDirectory(string dirPath, string searchPattern = "")
    {
      var ret = true;

      // A missing or empty directory path deletes nothing and returns true; exceptions from
      // listing the files are not caught.
      if (!string.IsNullOrEmpty(dirPath) && Directory.Exists(dirPath))
      {
        // An empty pattern lists all files. Either way, only files directly inside dirPath are
        // listed, not those in its subdirectories.
        var filenames = string.IsNullOrEmpty(searchPattern)
          ? Directory.GetFiles(dirPath)
          : Directory.GetFiles(dirPath, searchPattern);

        foreach (var filename in filenames)
        {
          // A failure does not stop the loop: the remaining files are still tried, and the overall
          // result becomes false.
          if (!TryDeleteFile(filename)) {
            ret = false;
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// 指定したパスにあるファイルを削除する
    /// </summary>
    /// <param name="path">ファイルのパス</param>
    public static void DeleteFile(string path)
    {
      // The result is discarded; TryDeleteFile reports it.
      TryDeleteFile(path);
    }

    /// <summary>
    /// 指定したパスにあるファイルを削除する
    /// </summary>
    /// <param name="path">ファイルのパス</param>
    /// <returns>削除が成功したかどうか</returns>
    public static bool TryDeleteFile(string path)
    {
      // Same contract as TryDeleteDirectory: a null, empty or missing path counts as success.
      if (string.IsNullOrEmpty(path) || !File.Exists(path))
      {
        return true;
      }

      for (var i = 0; i < RetryCount; i++)
      {
        try
        {
          DeleteFileCore(path);
        }
        catch (PathTooLongException ex)
        {
          // PathTooLongException must come before the IOException catch. Path, argument and
          // NotSupportedException errors return false without a retry, because the same path would
          // fail again.
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (ArgumentNullException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (ArgumentException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (NotSupportedException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          return false;
        }
        catch (IOException ex)
        {
          // Transient errors are logged and retried after a 50 ms sleep, up to 10 attempts in all.
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }
        catch (UnauthorizedAccessException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }
        catch (SecurityException ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }
        catch (Exception ex)
        {
          LogWriter.Write(TraceEventType.Warning, 0, ex);
          Thread.Sleep(MillisecondsTimeout);
          continue;
        }

        // Success is confirmed by the file no longer existing, not just by the absence of an
        // exception.
        if (!File.Exists(path))
        {
          return true;
        }
      }

      // 上限であるRetryCount数以上呼び出してもファイルが削除できなかったので、
      // falseを返却します
      return false;
    }

    /// <summary>
    /// ファイルロックされているかどうか
    /// </summary>
    /// <param name="ex">IOExceptionの例外オブジェクト</param>
    /// <returns>ファイルロック状態かどうか</returns>
    public static bool IsFileLocked(IOException ex)
    {
      // Keeps the low 16 bits of the HRESULT, which for a Win32-derived HRESULT hold the Win32
      // error code. For example, 0x80070020 masks to 0x20, which is 32, so the method returns
      // true.
      int errorCode = Marshal.GetHRForException(ex) & 0xFFFF;
      bool isLocked = errorCode == 32 || errorCode == 33;

      return isLocked;
    }

    /// <summary>
    /// 指定したファイルが読み取り専用か
    /// IOExceptionが発生する場合(引数をnullにした場合は除く)は、
    /// 呼び出し側でハンドリングしてください
    /// </summary>
    /// <param name="path">ファイルパス</param>
    /// <returns>読み取り専用かどうか</returns>
    public static bool IsReadOnly(string path)
    {
      // A blank or missing path reports false; exceptions from GetAttributes reach the caller.
      if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
      {
        var attr = File.GetAttributes(path);
        if (attr.HasFlag(FileAttributes.ReadOnly))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// ファイルが最後に書き込まれた日付を返します
    /// ファイルに関する例外が発生する場合は、
    /// 呼び出し側でハンドリングしてください
    /// </summary>
    /// <param name="path">ファイルパス</param>
    /// <returns>最終更新日時</returns>
    public static DateTime GetLastWriteTime(string path)
    {
      // Unlike SetLastWriteTime, this throws for an empty or missing path instead of returning
      // quietly.
      ThrowIf.NullOrEmpty(path, "path");
      ThrowIf.FileNotFound(path, "path");
      return File.GetLastWriteTime(path);
    }

    /// <summary>
    /// ファイルが最後に書き込まれた日付を設定する
    /// ファイルに関する例外が発生する場合は、
    /// 呼び出し側でハンドリングしてください
    /// </summary>
    /// <param name="path">ファイルパス</param>
    /// <param name="lastWriteTime">最終更新日時</param>
    public static void SetLastWriteTime(string path, DateTime lastWriteTime)
    {
      // A blank or missing path is ignored silently.
      if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
      {
        File.SetLastWriteTime(path, lastWriteTime);
      }
    }

    /// <summary>
    /// 指定したパスにあるファイルを削除する。削除できない場合は例外が発生する
    /// </summary>
    /// <param name="path">ファイルのパス</param>
    private static void DeleteFileCore(string path)
    {
      // A missing path returns quietly, and TryDeleteFile's existence check after the call then
      // reports success.
      if (string.IsNullOrEmpty(path) || !File.Exists(path))
      {
        return;
      }

      var fileInfo = new FileInfo(path);

      var attr = fileInfo.Attributes;
      // FileInfo.Delete fails on a read-only file, so that flag alone is cleared and the other
      // attributes are written back unchanged.
      if (attr.HasFlag(FileAttributes.ReadOnly))
      {
        // 読み取り専用がある場合は、削除不可の可能性があるので削除する。v1の挙動と統一するため
        fileInfo.Attributes = attr & ~FileAttributes.ReadOnly;
      }

      // ファイル削除
      fileInfo.Delete();
    }

    /// <summary>
    /// 指定したパスにあるディレクトリを削除する。削除できない場合は例外が発生する
    /// </summary>
    /// <param name="path">ディレクトリのパス</param>
    private static void DeleteDirectoryCore(string path)
    {
      // 失敗条件: 以下条件のいずれかを満たす場合、
      //          例外が発生します
      //          1. DirectoryInfo作成に失敗する
      //          2. 以下指定条件を満たすファイルまたはディレクトリが含まれる
      //            (a) ファイルロックされている (IOException例外)
      //            (b) MAX_PATHを超える入れ子になったパスがある (PathTooLongException例外)
      //            (c) 読み取り専用ファイル (UnauthorizedAccessException例外)
      //            (d) ファイル ストリームを開くとき、I/O エラーが発生する 
      //                (ファイルを開く際にエラーになると考えられる) (IOException例外)
      //            (e) セキュリティルール違反の操作 
      //                (アクセス許可の不足が発生した場合などで発生すると考えられる) (System.Security.SecurityException例外)

      if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
      {
        // The string overload only checks the path; the recursive work is done by the
        // DirectoryInfo overload.
        DeleteDirectoryCore(new DirectoryInfo(path));
      }
    }

    /// <summary>
    /// 指定したディレクトリを削除する。削除できない場合は例外が発生する
    /// </summary>
    /// <param name="dirInfo">ディレクトリ情報</param>
    private static void DeleteDirectoryCore(DirectoryInfo dirInfo)
    {
      // 失敗条件: 以下条件のいずれかを満たす場合、
      //          例外が発生します
      //          1. DirectoryInfo作成に失敗する
      //          2. 以下指定条件を満たすファイルまたはディレクトリが含まれる
      //            (a) ファイルロックされている (IOException例外)
      //            (b) MAX_PATHを超える入れ子になったパスがある (PathTooLongException例外)
      //            (c) 読み取り専用ファイル (UnauthorizedAccessException例外)
      //            (d) ファイル ストリームを開くとき、I/O エラーが発生する 
      //                (ファイルを開く際にエラーになると考えられる) (IOException例外)
      //            (e) セキュリティルール違反の操作 
      //                (アクセス許可の不足が発生した場合などで発生すると考えられる) (System.Security.SecurityException例外)

      // サブフォルダ内のファイルを削除しないと、
      // ディレクトリを削除できないのですべての属性を解除する
      foreach (var fileinfo in dirInfo.GetFiles())
      {
        // Only the ReadOnly flag is cleared, and only on the files in this directory; files in
        // subdirectories are handled when the recursion reaches them.
        var attr = fileinfo.Attributes;
        if (attr.HasFlag(FileAttributes.ReadOnly))
        {
          // 読み取り専用がある場合は、削除不可の可能性があるので削除する。v1の挙動と統一するため
          fileinfo.Attributes = attr & ~FileAttributes.ReadOnly;
        }
      }

      // サブフォルダを再帰的に削除する
      foreach (var diinfo in dirInfo.GetDirectories())
      {
        // The recursion goes depth first, so each subdirectory is fully cleared and deleted before
        // its parent. Any exception aborts the whole call and reaches the caller's retry loop.
        DeleteDirectoryCore(diinfo);
      }

      // ディレクトリ削除
      {
        var attr = dirInfo.Attributes;
        if (attr.HasFlag(FileAttributes.ReadOnly))
        {
          // 読み取り専用がある場合は、削除不可の可能性があるので削除する。v1の挙動と統一するため
          dirInfo.Attributes = attr & ~FileAttributes.ReadOnly;
        }
        // The recursive delete removes the files whose read-only flag was cleared above; if it
        // throws, the retry loop repeats the whole walk.
        dirInfo.Delete(true);
      }
    }

    /// <summary>
    /// <p>指定したパスがディレクトリを指しているかどうかを取得する
    /// DataProvider.Lib/w.i_path.h IsPathDirectory関数
    /// </p>
    /// </summary>
    /// <param name="path">パス</param>
    /// <returns>ディレクトリがある場合はtrue(空Stringも含む)、存在しない場合はfalse、参照できない場合はnull</returns>
    /// <remarks>
    /// 【LM-RD-01 1.1.x以前】
    /// IsPathDirectotyは存在しないパスはディレクトリでないと判定していました。
    /// ただし、呼び出し元が判定をしてからDIR以下のパスを展開することが多かったためかemptyパスは作られませんでした。
    /// 呼び出し元でこうした事情をカバーしていたため、ここでは空の場合でPathを抜けてはいません
    /// </remarks>
    public static Nullable<bool> PathIsDirectory(string path)
    {
      // Passes the tri-state answer through unchanged, with null meaning the path could not be
      // examined.
      return _fileSystem.PathIsDirectory(path);
    }

    /// <summary>
    /// 読み取り専用と隠し属性を削除する
    /// </summary>
    /// <param name="path">パス</param>
    /// <remarks>ファイルロックなどでPathに関わる例外が発生する場合は、
    /// 呼び出し側でハンドリングしてください<br/>
    /// v1では、コピーと更新時に削除する形でしか使われていないため、
    /// この特別航海は発生は最小に抑えられると考えます</remarks>
    public static void RemoveReadOnlyAndHiddenAttributes(string path)
    {
      if (string.IsNullOrEmpty(path) || !File.Exists(path))
      {
        return;
      }

      // Builds the new attribute mask in memory and writes it once. Example: ReadOnly, Hidden and
      // Archive become Archive alone.
      var attributes = File.GetAttributes(path);
      var isFileReadOnly = (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
      if (isFileReadOnly)
      {
        // 読み取り専用属性を削除
        attributes &= ~FileAttributes.ReadOnly;
      }

      var isFileHidden = (attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
      if (isFileHidden)
      {
        // 隠し属性を削除
        attributes &= ~FileAttributes.Hidden;
      }

      // The file's attributes are not written when neither flag was set.
      if (isFileReadOnly || isFileHidden)
      {
        File.SetAttributes(path, attributes);
      }
    }

    /// <summary>
    /// 指定したファイルの総サイズを返却する
    /// </summary>
    /// <param name="filepath">ファイルパス</param>
    /// <returns>ファイルサイズ</returns>
    public static long GetFileSizeInBytes(this string filepath)
    {
      return _fileSystem.GetFileSizeInBytes(filepath);
    }

    /// <summary>
    /// 指定した条件から作成したFileStreamを返します
    /// </summary>
    /// <param name="filepath">ファイルパス</param>
    /// <param name="mode">FileStreamのモード<p/>
    /// (FileMode.Open, FileMode.Create, FileMode.CreateNew,
    /// FileMode.OpenOrCreate, FileMode.Append, FileMode.Truncate)
    /// </param>
    /// <param name="access">FileStreamのアクセスフラグ</param>
    /// <param name="share">FileStreamのシェアフラグ</param>
    /// <returns>FileStream</returns>
    public static FileStream CreateFileStream(this string filepath, FileMode mode, FileAccess access, FileShare share)
    {
      // The caller owns the returned stream and must dispose it. The settings helper and
      // CanCreateReadableFileStream both open files through this method.
      return _fileSystem.CreateFileStream(filepath, mode, access, share);
    }

    /// <summary>
    /// 指定したファイルが存在するかどうかを返却する
    /// </summary>
    /// <param name="filepath">ファイルパス</param>
    /// <returns>ファイルが存在するかどうか</returns>
    public static bool FileExists(this string filepath)
    {
      return _fileSystem.FileExists(filepath);
    }

    /// <summary>
    /// カレントディレクトリを返却する
    /// </summary>
    /// <returns>カレントディレクトリのパス</returns>
    public static string GetCurrentDirectory()
    {
      return _fileSystem.GetCurrentDirectory();
    }

    /// <summary>
    /// ファイルをコピーする
    /// </summary>
    /// <param name="sourceFileName">コピー元のファイルパス</param>
    /// <param name="destFileName">コピー先のファイルパス</param>
    /// <param name="overwrite">上書きするかどうか</param>
    public static void Copy(this string sourceFileName, string destFileName, bool overwrite)
    {
      // Null names become empty strings. A null source therefore goes through the same
      // file-existence check as any other name, and an empty destination is left for CopyTo to
      // reject.
      var srcFileName = sourceFileName ?? string.Empty;
      var dstFileName = destFileName ?? string.Empty;
      ThrowIf.FileNotFound(srcFileName, "sourceFileName");
      var file = new FileInfo(srcFileName);
      file?.CopyTo(dstFileName, overwrite);
    }

    /// <summary>
    /// 書き込み権限があるかどうか
    /// </summary>
    /// <param name="path">ファイルのパス</param>
    public static bool HasWriteFilePermission(this string path)
    {
      try
      {
        // PlatformNotSupportedException must be caught before the general catch; every other
        // exception reports no permission.
        return _fileSystem.HasWriteFilePermission(path);
      }
      catch (PlatformNotSupportedException)
      {
        // No Windows ACLs to read (Mono): the file system itself refuses a write that is not allowed.
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// 書き込み権限があるかどうか
    /// </summary>
    /// <param name="path">ディレクトリのパス</param>
    public static bool HasWriteDirectoryPermission(this string path)
    {
      try
      {
        return _fileSystem.HasWriteDirectoryPermission(path);
      }
      catch (PlatformNotSupportedException)
      {
        // As in the file check, a platform without readable ACLs counts as writable, and any other
        // exception counts as not writable.
        return true;
      }
      catch
      {
        return false;
      }
    }

    #endregion
  }
}
