/*
 * Builds the full paths of the files the application reads or launches. Each path joins a
 * directory obtained through SystemDirectory (startup, working, preferences, logo editor or AL
 * setting editor) with a fixed or Constants-supplied file name. Methods whose directory or file
 * name can come back empty return an empty string rather than throwing, so callers must test for
 * empty. Only the manual lookup searches the disk. It walks culture-specific candidate directories
 * in order, falls back to the startup directory, and reports the outcome through a Try pattern.
 */
using LmData.Properties;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using static LmCore.Utility.SystemDirectory;

namespace LmCore.Utility
{
    /// <summary>
    /// 各ファイルのパスを取得するクラス
    /// </summary>
    public static class SystemFile
    {
        private static readonly string PasswordSettingFileName = "PasswordClear.xml";
        private static readonly string LogoEditorExeName = "LogoEditor.exe";
        private static readonly string AlSettingEditorExeName = "CoordCalibSoft.exe";
        private static readonly string IpConnectionInfoFileName = "IpConnectionInfo";
        #region public メソッド

        /// <summary>
        /// 指定されたカルチャ毎のマニュアルパスを取得します。
        /// </summary>
        /// <param name="culture">カルチャ</param>
        /// <param name="path">カルチャ毎のマニュアルパス</param>
        /// <returns>指定されたカルチャに該当するマニュアルファイルのパスが見つかればtrueを、見つからなければfalseを返します。</returns>
        public static bool TryGetManualPath(CultureInfo culture, out string path)
        {
            //WORKAROUND : PDFファイル名については、いずれ置き換えるかもしれないため、正規表現の置き換えにて対応
            string manualPath = string.Empty;
            // The pattern matches a whole path ending in the manual name with a parenthesised
            // part, e.g. ...\LaserMarkerNAVIsmart_OperationManual(en).pdf, whatever the part
            // inside the parentheses is.
            var reg = new Regex(@"(.*)LaserMarkerNAVIsmart_OperationManual\((.*)\).pdf$");

            //マニュアルを示すディレクトリの候補に対し、存在チェックとパスの取得
            foreach (var dirPath in GetManualDirectoryPathCandidates(culture))
            {
                // Candidates that do not exist are skipped. The first candidate holding a matching
                // file wins, so the order of the candidates sets the priority.
                if (System.IO.Directory.Exists(dirPath))
                {
                    manualPath = Directory.GetFiles(dirPath).Where(p => reg.IsMatch(p)).FirstOrDefault();
                    if (!string.IsNullOrEmpty(manualPath))
                    {
                        break;
                    }
                }
            }

            //マニュアルが見つからない場合は、起動ディレクトリの探索を行う
            if (string.IsNullOrEmpty(manualPath))
            {
                // This fallback runs only when no candidate directory produced a match. As in the
                // loop, only the top level of the directory is listed.
                var startupPath = SystemDirectory.GetStartupDirectoryPath();
                manualPath = Directory.GetFiles(startupPath).Where(p => reg.IsMatch(p)).FirstOrDefault();
            }

            //マニュアルのパスが取得できてるか
            if (!string.IsNullOrEmpty(manualPath) && File.Exists(manualPath))
            {
                path = manualPath;
                return true;
            }
            path = string.Empty;
            return false;
        }

        /// <summary>
        /// License.txt のファイルパスを返却します。
        /// </summary>
        /// <returns>License.txt のパス</returns>
        public static string GetLicenseFilePath()
        {
            return Path.Combine(GetStartupDirectoryPath(), "License.txt");
        }

        /// <summary>
        /// MS を使用するときに作成した Bluetooth 設定ファイルのパスを返却します。
        /// </summary>
        /// <returns>Bluetooth設定ファイルのパス</returns>
        public static string GetBluetoothFilePath()
        {
            return Path.Combine(GetWorkingDirectoryPath(), Constants.Default.SystemFileNameBluetooth);
        }

        /// <summary>
        /// アクセスレベルパスワードファイルのパスを返却します。
        /// </summary>
        /// <returns>アクセスレベルパスワードファイルのパス</returns>
        public static string GetPasswordSettingFilePath()
        {
            return Path.Combine(GetWorkingDirectoryPath(), PasswordSettingFileName);
        }

        /// <summary>
        /// LmMonitor の更新設定ファイルのパスを返却します。
        /// </summary>
        /// <returns>LmMonitor の更新設定ファイルのパス</returns>
        public static string GetRefreshSettingFilePath()
        {
            string fileName = Constants.Default.RefreshSettingFileName;
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            // An empty result from PreparePreferencesDirectory is passed on as an empty path, so
            // callers never receive a bare file name.
            string directory = SystemDirectory.PreparePreferencesDirectory();
            if (string.IsNullOrEmpty(directory))
            {
                return string.Empty;
            }
            return Path.Combine(directory , fileName);
        }

        /// <summary>
        /// アプリケーション基本設定ファイルのパスを返却します。
        /// </summary>
        /// <returns>アプリケーション基本設定ファイルのパス</returns>
        public static string GetBasicAppConfigFilePath()
        {
            string fileName = Constants.Default.BasicAppConfigFileName;
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            string workingDirectoryPath = SystemDirectory.GetWorkingDirectoryPath();
            // This method builds the preferences folder itself, from the working directory and
            // PreferencesDirName. If TryCreateDirectory reports false, it returns empty rather
            // than a path into a folder that may not exist.
            string appConfigDiretoryPath = Path.Combine(workingDirectoryPath, Constants.Default.PreferencesDirName);
            bool created = WinFileSystemHelper.TryCreateDirectory(appConfigDiretoryPath);
            if (!created)
            {
                return string.Empty;
            }
            return Path.Combine(appConfigDiretoryPath, fileName);
        }

        /// <summary>
        /// LogoEditor の実行ファイルパスを返却します。
        /// </summary>
        /// <returns>LogoEditor.exe のパス</returns>
        public static string GetLogoEditorExecutableFilePath()
        {
            // Path.Combine with an empty directory would return just the exe name, which is a
            // relative path. Returning empty keeps that case distinguishable.
            string directoryPath = GetLogoEditorStartupDirectoryPath();
            if (string.IsNullOrEmpty(directoryPath))
            {
                return string.Empty;
            }
            return Path.Combine(directoryPath, LogoEditorExeName);
        }

        /// <summary>
        /// AlSetting の実行ファイルパスを返却します。
        /// </summary>
        /// <returns>AlSetting.exe のパス</returns>
        public static string GetAlSettingEditorExecutableFilePath()
        {
            // Same empty-directory rule as the logo editor path.
            string directoryPath = GetAlSettingStartupDirectoryPath();
            if (string.IsNullOrEmpty(directoryPath))
            {
                return string.Empty;
            }
            return Path.Combine(directoryPath, AlSettingEditorExeName);
        }

        /// <summary>
        /// IP接続情報の保存ファイルパスを返却します。
        /// </summary>
        /// <returns>IP接続情報の保存ファイルパス</returns>
        public static string GetIpConnectionInfoFilePath()
        {
            // An empty preferences directory gives an empty path rather than a bare file name.
            string directoryPath = PreparePreferencesDirectory();
            if (string.IsNullOrEmpty(directoryPath))
            {
                return string.Empty;
            }
            return Path.Combine(directoryPath, IpConnectionInfoFileName);
        }
        #endregion
    }
}
