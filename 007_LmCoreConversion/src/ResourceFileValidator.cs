/*
 * Checks font and logo resource files in two stages: names against ResourceFileNameValidator and
 * an optional parent directory, and contents by opening the file as a FonFile or VecFile and
 * asking whether it is valid. The content checks return false rather than throw for a missing
 * file, a failed check, or an IOException that WinFileSystemHelper reports as a lock; other IO
 * errors propagate. One lazily created instance is shared.
 */
using LmCore.Utility;
using LmVect.LogoConv;
using System;
using System.Diagnostics;
using System.IO;
namespace LmCore.Conversion
{
    /// <summary>
    /// リソースファイル(Font, Logoファイル)の名称, サイズの検証を行うヘルパクラス
    /// </summary>
    internal class ResourceFileValidator
    {
        #region instance fields
        private static ResourceFileValidator instance;
        #endregion

        #region ctor
        [DebuggerStepThrough]
        private ResourceFileValidator()
        {
            // NOP
        }
        #endregion

        #region methods
        [DebuggerStepThrough]
        public static ResourceFileValidator GetInstance()
        {
            return instance ?? (instance = new ResourceFileValidator());
        }

        public bool IsValidFontFileName(string fileName, string parentDir)
        {
            return this.IsValidFileNameCore(fileName, parentDir);
        }

        public bool IsValidLogoFileName(string fileName, string parentDir)
        {
            return this.IsValidFileNameCore(fileName, parentDir);
        }

        /// <summary>
        /// The file type comes from the name itself; the path check runs only when parentDir is
        /// given, so a null or empty directory skips it.
        /// </summary>
        private bool IsValidFileNameCore(string fileName, string parentDir)
        {
            var type = fileName.GetFileType();
            string _;
            if (!ResourceFileNameValidator.GetInstance().Validate(fileName, out _, type)) return false;
            if (!string.IsNullOrEmpty(parentDir)) {
                var fileFullpath = Path.Combine(parentDir, fileName);
                if (!WinFilePath.CanCreateFileInfo(fileFullpath)) return false;
            }
            return true;
        }
        public bool IsValidFontFile(string filePath)
        {
            Func<string, Tuple<bool, FonFile>> validser = p =>
            {
                var file = new FonFile(p);
                return Tuple.Create(file.IsValidFile(), file);
            };
            FonFile _;
            return this.IsValidFileCore(filePath, validser, out _);
        }

        public bool IsValidVecFile(string filePath, out VecFile vacFile)
        {
            Func<string, Tuple<bool, VecFile>> validator = p =>
            {
                var file = new VecFile(p);
                return Tuple.Create(file.IsValidFile(), file);
            };
            return this.IsValidFileCore(filePath, validator, out vacFile);
        }

        /// <summary>
        /// The out value stays at its default unless the file exists and the validator accepts it,
        /// so callers of IsValidVecFile get the default VecFile on any false result.
        /// </summary>
        private bool IsValidFileCore<T>(string filePath, Func<string, Tuple<bool, T>> validator, out T file)
        {
            file = default(T);
            if (!File.Exists(filePath)) return false;
            try {
                var result = validator(filePath);
                if (!result.Item1) return false;
                file = result.Item2;
            } catch (IOException ioEx) {
                if (WinFileSystemHelper.IsFileLocked(ioEx)) return false;
                throw;
            }
            return true;
        }

        /// <summary>
        /// Returns the text from the last dot to the end, dot included, so "logo.vec" gives ".vec";
        /// with no dot it returns an empty string. The search spans the whole path, not just the
        /// file name.
        /// </summary>
        public string SafeGetExtension(string filePath)
        {
            var ext = string.Empty;
            var index = filePath.LastIndexOf(".");
            if (0 <= index) {
                ext = filePath.Substring(index);
            }
            return ext;
        }
        #endregion
    }
}
