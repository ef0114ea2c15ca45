using System.IO;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 本クラスの実装はファイルシステムの抽象化を実現します。
    /// </summary>
    internal interface IWinFileSystem
    {
        /// <summary>
        /// 特定のファイルが存在するかを判定します。
        /// </summary>
        bool FileExists(string path);                                    // a.k.a. File.Exists     
        
        /// <summary>
        /// 特定のファイルのサイズを取得します。
        /// </summary>
        long GetFileSizeInBytes(string path);                            // a.k.a. FileInfo.Length
        
        /// <summary>
        /// アプリケーションが動作する領域を取得します。
        /// </summary>
        string GetCurrentDirectory();                                    // a.k.a. Directory.GetCurrentDirectory
        
        /// <summary>
        /// 特定のフォルダが存在するかを判定します。
        /// </summary>
        bool DirectoryExists(string path);                               // a.k.a. Directory.Exists
        
        /// <summary>
        /// フォルダの作成を試みます。
        /// </summary>
        bool TryCreateDirectory(string path);
        
        /// <summary>
        /// 渡されたパスがディレクトリパスであるかを判定します。
        /// </summary>
        bool? PathIsDirectory(string path);
        
        /// <summary>
        /// 指定したファイルストリームを取得します。
        /// </summary>
        FileStream CreateFileStream(string filepath, FileMode mode, FileAccess access, FileShare share); // a.k.a. new FileStream
        
        /// <summary>
        /// ファイル書込権があるかの確認を行います。
        /// </summary>
        bool HasWriteFilePermission(string path);
       
        /// <summary>
        /// フォルダの書込権があるかの確認を行います。
        /// </summary>
        bool HasWriteDirectoryPermission(string path);
    }
}
