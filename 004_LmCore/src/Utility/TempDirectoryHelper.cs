/*
 * Creates uniquely named working folders under the system temp path and removes them again.
 * Initialize must run first. It picks a name prefix (a fixed one when the NAVI application is
 * executing, otherwise one that carries the current process id), builds one name format per
 * TempDirectoryID and resets the per-id record of the last index used. CreateTempDirectoryPath
 * tries the index after the last success; if that folder exists or cannot be made, it scans every
 * other index, wrapping around. IsTempDirectory and DeleteAllTempDirectories recognise folders by
 * the same prefix under the same parent.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;

using System.Collections.Generic;

namespace LmCore.Utility
{
    /// <summary>
    /// 一時ディレクトリを操作するヘルパクラス
    /// </summary>
    public static class TempDirectoryHelper
    {
        #region required implement

        #region --- var

        /// <summary>
        /// LM(NAVI)用ディレクトリ名プレフィックス
        /// </summary>
        private const string NaviTempDirectoryNamePrefix = "LMTempDir";

        /// <summary>
        /// LmUtil用ディレクトリ名プレフィックス
        /// </summary>
        private const string LmUtilTempDirectoryNamePrefix = "LMUTempDir_";

        #endregion

        #region --- when initialized

        /// <summary>
        /// Makes Initialize run once, so later calls keep the first prefix, formats and index
        /// history.
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// 一時ディレクトリを作成する親ディレクトリ
        /// </summary>
        private static string ParentTempDirectory = string.Empty;

        /// <summary>
        /// 作成するTempディレクトリのディレクトリ名フォーマットの辞書
        /// </summary>
        /// <remarks>全Tempディレクトリのパスの辞書ではありません</remarks>
        private static IDictionary<TempDirectoryID, string> TempDirectoryNameFormats = null;

        /// <summary>
        /// Temp ディレクトリの前回作成時のインデックス
        /// </summary>
        private static IDictionary<TempDirectoryID, int> PrevCreatedIndexes = null;

        #endregion

        /// <summary>
        /// ディレクトリ名プレフィックスとディレクトリ名フォーマットを初期化します。
        /// </summary>
        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            ParentTempDirectory = System.IO.Path.GetTempPath();
            if (ApplicationIdentifier.IsExecutingNavi)
            {
                CurrentTempDirectoryNamePrefix = NaviTempDirectoryNamePrefix;
            }
            else
            {
                // The Process object is disposed straight away; only its Id is needed. The "_"
                // after the id keeps one process's prefix from matching another process's
                // folders.
                using (Process process = Process.GetCurrentProcess())
                {
                    CurrentTempDirectoryNamePrefix = LmUtilTempDirectoryNamePrefix + process.Id + "_";
                }
            }

            TempDirectoryNameFormats = new Dictionary<TempDirectoryID, string>();
            foreach(var id in Enum.GetValues(typeof(TempDirectoryID)).Cast<TempDirectoryID>()){
                // The outer format fills in the prefix and the id in hex, and leaves the literal
                // placeholder {0:X6} for later. For example, prefix LMTempDir and an id with value
                // 10 give LMTempDirA_{0:X6}, which TryCreateTempDirectory fills to
                // LMTempDirA_00002A for index 42.
                TempDirectoryNameFormats.Add(id, string.Format("{0}{1:X}_{2}",CurrentTempDirectoryNamePrefix, (int)id, "{0:X6}"));
            }
            PrevCreatedIndexes = new Dictionary<TempDirectoryID, int>();
            _initialized = true;
        }

        #endregion

        #region public

        /// <summary>
        /// PrevCreatedIndexes is null until Initialize has run. The first request for an id tries
        /// index 0; later requests start just after the last index that succeeded, e.g. last 5, so
        /// try 6.
        /// </summary>
        public static string CreateTempDirectoryPath(TempDirectoryID id){
            int nextIndex = 0;
            if(PrevCreatedIndexes.ContainsKey(id))
            {
                int prevCreatedIndex = PrevCreatedIndexes[id];
                nextIndex = CalcNextIndex(prevCreatedIndex);
            }
            string createdDir = TryCreateTempDirectory(id, nextIndex);
            if(!string.IsNullOrEmpty(createdDir))
            {
                PrevCreatedIndexes[id] = nextIndex;
                return createdDir;
            }
            // The scan below covers every index exactly once. The index that just failed is
            // therefore retried as the last candidate, after the wraparound.
            int startIndex = CalcNextIndex(nextIndex);
            var candidateIndexes = CreateTempDirectoryIndexCandidates(startIndex);
            foreach(int candidateIndex in candidateIndexes)
            {
                string path = TryCreateTempDirectory(id, candidateIndex);
                if(!string.IsNullOrEmpty(path))
                {
                    PrevCreatedIndexes[id] = candidateIndex;
                    return path;
                }
            }
            // Reached only when every index from 0 through TempDirectoryMaxIndex either already
            // exists or could not be created.
            throw new Exception("一時ディレクトリを作成できませんでした。");
        }



        /// <summary>
        /// 指定ディレクトリが一時ディレクトリであるかの真偽値を返します。
        /// </summary>
        /// <param name="directoryPath">判定対象フォルダの名前です。</param>
        /// <returns>判定対象フォルダが一時ディレクトリであれば True 、一時ディレクトリでなければ false を返します。</returns>
        /// <remarks>
        /// CurrentTempDirectoryNamePrefix から始まる名前の存在
        /// </remarks>
        public static bool IsTempDirectory(string directoryPath)
        {
            var di = new DirectoryInfo(directoryPath);
            // The parent folder and the temp root are compared case-insensitively after trailing
            // backslashes are trimmed, so C:\Temp\ and c:\temp count as the same folder.
            var parentPath = di.Parent.FullName.TrimEnd('\\');
            var grandPath = ParentTempDirectory.TrimEnd('\\');
            if(string.Compare(parentPath, grandPath, ignoreCase:true) != 0)
            {
                return false;
            }
            // The prefix is used as a regular expression. The prefixes set in Initialize are
            // letters, digits and underscores only, so no character in them acts as a
            // metacharacter.
            string pattern = CurrentTempDirectoryNamePrefix + ".*";
            var regex = new Regex(pattern);
            return regex.IsMatch(di.Name);
        }

        /// <summary>
        /// 現在のTempディレクトリファイル群を削除する
        /// </summary>
        public static void DeleteAllTempDirectories()
        {
            // This is a file-system wildcard, not a regex. It matches the folders of every
            // TempDirectoryID under the current prefix.
            string pattern = CurrentTempDirectoryNamePrefix + "*";
            // Only the top level of the temp root is searched. Every folder starting with the
            // current prefix is deleted, whatever its id or index. In the non-NAVI case, the
            // process id inside the prefix limits this to the current process's folders.
            string[] dirPaths = Directory.GetDirectories(ParentTempDirectory, pattern);
            if (dirPaths != null)
            {
                foreach (string dirPath in dirPaths)
                {
                    WinFileSystemHelper.DeleteDirectory(dirPath);
                }
            }
        }

        #endregion

        #region helper method
        private static string TryCreateTempDirectory(TempDirectoryID id, int index)
        {
            string dirName = string.Format(TempDirectoryNameFormats[id], index);
            string dirPath = Path.Combine(ParentTempDirectory, dirName);
            var di = new DirectoryInfo(dirPath);
            // Refresh reads the file system again so that Exists is current. An existing folder is
            // treated as taken and its index is skipped.
            di.Refresh();
            if(di.Exists)
            {
                return string.Empty;
            }
            bool created = WinFileSystemHelper.TryCreateDirectory(dirPath);
            if(!created)
            {
                return string.Empty;
            }
            return dirPath;
        }

        /// <summary>
        /// Wraps to 0 when index+1 equals TempDirectoryMaxIndex. For example, 16777214 gives 0, so
        /// this step never returns TempDirectoryMaxIndex itself, although the candidate scan does
        /// include it.
        /// </summary>
        private static int CalcNextIndex(int index)
        {
            int startIndex = index + 1;
            if(TempDirectoryMaxIndex == startIndex)
            {
                startIndex = 0;
            }
            return startIndex;
        }

        private static IEnumerable<int> CreateTempDirectoryIndexCandidates(int startIndex)
        {
            // Orders the candidates as startIndex through TempDirectoryMaxIndex, followed by 0
            // through startIndex-1. With a maximum of 5 and start 3, this yields 3,4,5,0,1,2.
            var beforeCenterlines = Enumerable.Range(0, startIndex);
            var afterCenterlines = Enumerable.Range(startIndex, TempDirectoryMaxIndex - startIndex + 1);
            return Enumerable.Concat(afterCenterlines, beforeCenterlines);
        }

        #endregion

        /// <summary>
        /// Temp ディレクトリの作成最大数
        /// </summary>
        /// <remarks>
        /// サフィックスカウント 16進数/6桁: (16^6)-1
        /// </remarks>
        private const int TempDirectoryMaxIndex = 16777215;

        /// <summary>
        /// Temp ディレクトリのディレクトリ名プレフィックス
        /// </summary>
        /// <remarks>
        /// Tempディレクトリのディレクトリ名プレフィックス: Initialize で設定します。
        /// </remarks>
        private static string CurrentTempDirectoryNamePrefix = string.Empty;

    }
}
