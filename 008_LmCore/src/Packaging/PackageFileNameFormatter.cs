/*
 * Builds and recognizes the file names used inside a package, through a single lazily created
 * instance. Resource names combine a zero-padded file number with a sanitized name and an
 * extension. Serialized marking and backup root data use type names with a .part suffix,
 * management files follow a __name.tsv pattern, and backup contents map to fixed names. Lm files
 * use the bare number or the number plus _info. The two IsMatch methods parse names back and
 * reject numbers outside the ranges LmFileSpec allows.
 */
using System;
using MarkingFileT = LmCore.MarkingData.MarkingFile;
using RootFileT = LmCore.MarkingData.RootFile;
using BackupRootT = LmCore.MarkingData.LocalArchiver.BackupRoot;
using System.Text.RegularExpressions;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Session;
namespace LmCore.Packaging
{
    /// <summary>
    /// メモリ上のマーキングデータを永続化する際のファイルのフォーマットを司ります。
    /// </summary>
    public class PackageFileNameFormatter
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        private static PackageFileNameFormatter instance = null;

        private static readonly string PartFileNameSuffix     = ".part";
        private static readonly string FileNameFormat         = "__{0}.tsv";
        private static readonly string LmFileInfoFileNameSuffix = "_info";

        private static readonly string MtrxInfoFileName         = "MI.bin";
        private static readonly string TermLogFileName          = "TL.bin";
        private static readonly string SystemConfigFileName     = "SC.bin";
        private static readonly string EnvSettingFileName       = "ES.bin";
        private static readonly string MonitoringLogFileName    = "MD.bin";
        private static readonly string ShutterLogFileName       = "SL.bin";
        private static readonly string UnitCombinationLogFileName = "CB.bin";
        private static readonly string NoticeLogFileName        = "NL.bin";
        private static readonly string ErrLogBlobFileName       = "EB_1.bin";
        private static readonly string LerLogBlobFileName       = "OEB_1.bin";
        private static readonly string PowMeasLogFileName       = "PM.bin";
        private static readonly string PowCorrLogFileName       = "PC.bin";
        private static readonly string AltpFileName             = "altp";

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        private PackageFileNameFormatter() { }
        /// <summary>
        /// インスタンスを返します。
        /// </summary>
        public static PackageFileNameFormatter GetInstance()
        {
            return instance ?? (instance = new PackageFileNameFormatter());
        }

        /// <summary>
        /// 写真資源データの種別情報を含めたファイル名を整形して返します。
        /// </summary>
        /// <param name="fileType">写真資源のファイルタイプ。</param>
        /// <param name="fno">写真資源のファイル番号。</param>
        /// <param name="fileName">写真資源のファイル名。</param>
        public string FormatArchivedMarkingFileName(NaviFileType fileType, int fno, string fileName)
        {
            // Stays empty for any type other than Bitmap or Image and for a null or empty name.
            string preparedFileName = string.Empty;

            if (NaviFileType.Bitmap == fileType || NaviFileType.Image == fileType)
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    // ファイル名に使えない文字列を置き換えます。
                    // 置き換え文字列の通過処理はここには記載しません。
                    string invalidCharsAvoidedFileName =
                        WinFilePath.ReplaceInvalidFileNameChars(fileName, "_");

                    // D4 pads to at least four digits: number 7 with name logo gives 0007_logo
                    // plus the type's extension, while 12345 stays 12345.
                    preparedFileName = string.Format("{0:D4}_{1}{2}", fno, invalidCharsAvoidedFileName,
                        fileType.GetFileExtension());
                }
            }

            return preparedFileName;
        }
        /// <summary>
        /// バックアップルートデータのファイル名を整形して返します。
        /// </summary>
        internal string FormatBackupRootFileName()
        {
            // Gives BackupRoot.part, taken from the type name.
            return typeof(BackupRootT).Name + PartFileNameSuffix;
        }
        /// <summary>
        /// マーキングデータのシリアライズファイルのファイル名を整形して返します。
        /// </summary>
        /// <param name="fno">マーキングファイル番号。</param>
        internal string FormatSerializedMarkingFileName(int fno)
        {
            // Number 3 gives MarkingFile_0003.part; IsMatchSerializedMarkingFileName reads the
            // digits back.
            return string.Format("{0}_{1:D4}{2}", typeof(MarkingFileT).Name, fno, PartFileNameSuffix);
        }
        /// <summary>
        /// マニフェストファイルのファイル名を整形して返します。
        /// </summary>
        /// <param name="type">マニフェストファイルの内容種別。</param>
        internal string FormatManageFileName(ManageFileType type)
        {
            string content  = PackagingUtil.GetInstance().ConvertToContentName(type);
            // A content name of CounterList gives __CounterList.tsv.
            return string.Format(FileNameFormat, content);
        }
        /// <summary>
        /// バックアップ用ファイルのファイル名を整形して返します。
        /// </summary>
        /// <param name="type">バックアップファイルの内容種別。</param>
        internal string FormatBackupContentFileName(BackupContentFileType type)
        {
            switch (type)
            {
                case BackupContentFileType.MtrxInfo:
                    return MtrxInfoFileName;
                case BackupContentFileType.TermLog:
                    return TermLogFileName;
                case BackupContentFileType.SystemConfig:
                    return SystemConfigFileName;
                case BackupContentFileType.EnvSetting:
                    return EnvSettingFileName;
                case BackupContentFileType.ErrLogBlob:
                    return ErrLogBlobFileName;
                case BackupContentFileType.LerLogBlob:
                    return LerLogBlobFileName;
                case BackupContentFileType.MonitoringLog:
                    return MonitoringLogFileName;
                case BackupContentFileType.ShutterLog:
                    return ShutterLogFileName;
                case BackupContentFileType.PowMeasLog:
                    return PowMeasLogFileName;
                case BackupContentFileType.PowCorrLog:
                    return PowCorrLogFileName;
                case BackupContentFileType.UnitCombinationLog:
                    return UnitCombinationLogFileName;
                case BackupContentFileType.NoticeLog:
                    return NoticeLogFileName;
                default:
                    // Any type not listed above throws NotSupportedException.
                    throw new NotSupportedException("対応していないファイルタイプです。: " + type);
            }
        }
        /// <summary>
        /// lmSpekファイルのファイル名を整形して返します。
        /// </summary>
        /// <param name="fno">マーキングファイル番号。</param>
        internal string FormatLmFileName(int fno)
        {
            // Plain decimal with no padding, so 12 gives 12, unlike the four-digit marking names.
            return fno.ToString();
        }
        /// <summary>
        /// lmSpekファイル情報ファイルのファイル名を整形して返します。
        /// </summary>
        /// <param name="fno">マーキングファイル番号。</param>
        internal string FormatLmFileInfoFileName(int fno)
        {
            // 12 gives 12_info; IsMatchLmFileInfoFileName reverses this.
            return fno + LmFileInfoFileNameSuffix;
        }
        /// <summary>
        /// 指定されたファイル名がlmSpekファイル情報ファイルのファイル名と一致するかどうかを返します。
        /// また、一致する場合は対応するマーキングファイル番号を出力します。
        /// </summary>
        /// <param name="fileName">検証するファイル名。</param>
        /// <param name="fno">マーキングファイル番号。</param>
        internal bool IsMatchLmFileInfoFileName(string fileName, out int fno)
        {
            // fno is 0 whenever false is returned.
            fno = 0;

            if (string.IsNullOrEmpty(fileName)) return false;

            // The suffix check is case-sensitive and uses the current culture's string comparison.
            if (!fileName.EndsWith(LmFileInfoFileNameSuffix)) return false;

            // "_*"の部分を取り除く
            string temp = fileName.Replace(LmFileInfoFileNameSuffix, string.Empty);
            // 数値以外が含まれる場合false
            if (!int.TryParse(temp, out int num)) return false;

            // lmSpekファイル番号値の範囲外であったら不正なファイル番号、false.
            if (!LmFileSpec.IsInRangeLmFileID(num)) return false;
            
            // Example: 12_info becomes 12, parses, and is accepted if LmFileSpec allows it;
            // abc_info fails parsing and returns false.
            fno = num;
            return true;
        }
        /// <summary>
        /// 座標補正情報のファイル名を整形して返します。
        /// </summary>
        internal string FormatAltpFileName()
        {
            return AltpFileName;
        }
        /// <summary>
        /// 指定されたファイル名がシリアライズしたマーキングファイルのファイル名と一致するかどうかを返します。
        /// </summary>
        /// <param name="fileName">検証するファイル名。</param>
        internal bool IsMatchSerializedMarkingFileName(string fileName)
        {
            // Null or empty names are rejected before any pattern checks.
            if (string.IsNullOrEmpty(fileName))return false;

            // MarkingFileから始まっていない かつ .partで終わっていなかったら
            // 不正な名前、false
            if (!fileName.StartsWith(typeof(MarkingFileT).Name) &&
                !fileName.EndsWith(PartFileNameSuffix))
            {
                // A name is rejected here only when it neither starts with MarkingFile nor ends
                // with .part; meeting either one is enough to go on to the number check.
                return false;
            }

            // 文字列から数値列の部分を抽出
            string numValStr = Regex.Match(fileName, "\\d+")?.Value;
            // The first run of digits is taken, so MarkingFile_0003.part yields 0003 and then 3;
            // Match never returns null and gives an empty value when there are no digits.
            if (string.IsNullOrEmpty(numValStr)) return false;

            // A digit run too large for int fails parsing and returns false.
            if (!int.TryParse(numValStr, out int num)) return false;

            // マーキングファイル番号値の範囲外だったら、不正な番号列ですのでfalse
            if (!LmFileSpec.IsInRangeMarkingFileNo(num)) return false;

            // Only the range check is left; the parsed number is not handed back, unlike
            // IsMatchLmFileInfoFileName.
            return true;
        }

    }
}
