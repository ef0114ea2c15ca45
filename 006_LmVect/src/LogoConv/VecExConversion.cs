/*
 * Produces converted VEC-extended files from logo files through one shared, lazily created
 * instance. The caller's VecConvertParameter decides the path: with Default behavior only a
 * header-style file with no vector data is saved through the VecExFile composer, and with any
 * other behavior a type-specific converter runs on a copy of the source in a temporary directory.
 * Both paths write the result beside the original file under a name derived from the original
 * name, and store that path back in the parameter object.
 */
using System.IO;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using LmVect.LogoConv.Internals;

namespace LmVect.LogoConv {

    /// <summary>
    /// VEC拡張形式へのコンバートを行うクラスです。
    /// </summary>
    public class VecExConversion {
        #region フィールド
        /// <summary>
        /// This is created on the first GetInstance call and then reused.
        /// </summary>
        private static VecExConversion instance;
        #endregion

        #region コンストラクタ/デストラクタ

        /// <summary>
        /// 隠しコンストラクタです。
        /// </summary>
        private VecExConversion() {
        }
        #endregion

        #region メソッド

        /// <summary>
        /// シングルトンとして、唯一のインスタンスの参照を戻します。
        /// </summary>
        public static VecExConversion GetInstance() {
            // The ?? assignment creates the instance once and returns the cached reference after
            // that.
            return instance ?? (instance = new VecExConversion());
        }

        /// <summary>
        /// VecDataを含まない、VECファイルを生成します。
        /// </summary>
        public void GenerateConvertedFileWithoutVecData(VecConvertParameter cnvParam, uint vecScale) {
            if (cnvParam == null) {
                throw new System.ArgumentNullException("cnvParam");
            }
            // The method refuses any behavior other than Default, the reverse of
            // GenerateConvertedFileWithVecData.
            if (cnvParam.CnvBehavior != VecConvertBehavior.Default) {
                throw new System.InvalidOperationException("Can call when CnvBehavior is Default.");
            }
            // A missing or empty source path makes the method return without writing anything or
            // changing cnvParam.
            if (string.IsNullOrEmpty(cnvParam.OriginalFilePath) || (File.Exists(cnvParam.OriginalFilePath) == false)) {
                return;
            }
            cnvParam.ConvertedFilePath = GetNewConvertedFilePath(cnvParam.OriginalFilePath);
            cnvParam.VecScale = vecScale;
            // A null IntermediateData is replaced with an empty array, so the composer always
            // receives an array.
            byte[] interData = cnvParam.IntermediateData ?? new byte[0];
            // The vector data is passed as an empty array with a count of 0.
            VecExFile.GetComposer().Save(cnvParam, new byte[0], 0, interData, true);
        }

        /// <summary>
        /// VecDataを含む、VECファイルを生成します。
        /// </summary>
        public MultiCnvResult GenerateConvertedFileWithVecData(VecConvertParameter cnvParam, bool needsRetry) {
            if (cnvParam == null) {
                throw new System.ArgumentNullException("cnvParam");
            }
            if (cnvParam.CnvBehavior == VecConvertBehavior.Default) {
                throw new System.InvalidOperationException("Can't call when CnvBehavior is Default.");
            }
            if (WinFileSystemHelper.FileExists(cnvParam.OriginalFilePath) == false) {
                return MultiCnvResult.Create(MultiCnvError.MC_ERRCD_NOTFOUND_FILE, cnvParam);
            }
            // The work area, pixel size and scale are taken from the current machine parameters,
            // replacing whatever the caller set, before the derived data is refreshed.
            MachineParameters crntMachineParam = ISharedEditingContextProviderExtensionMethods.GetCurrentMachineParameters(ServiceLocator.Instance.GetService<ISharedEditingContextProvider>());
            cnvParam.WorkAreaSize = crntMachineParam.MarkingAreaSize;
            cnvParam.WorkAreaPixel = crntMachineParam.MarkingPixel;
            cnvParam.VecScale = crntMachineParam.VecScale;
            cnvParam.RefreshRootFileRelatedData();

            string convFilePath = GetNewConvertedFilePath(cnvParam.OriginalFilePath);
            // The path from any earlier conversion is deleted before cnvParam.ConvertedFilePath is
            // pointed at the temporary output.
            WinFileSystemHelper.DeleteFile(cnvParam.ConvertedFilePath);

            // This is created before the try block, so an unsupported file type throws before any
            // temporary directory exists.
            LogoConverterBase converter = CreateConverter(cnvParam.FileType);
            string tempDir = string.Empty;

            try {
                string currentOriginalFilePath = cnvParam.OriginalFilePath;
                tempDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.MarkingPrepare);
                // The copy keeps the source extension, so the converter sees the same file type
                // under a fixed name.
                string tempIn = System.IO.Path.Combine(tempDir, "in" + System.IO.Path.GetExtension(currentOriginalFilePath));
                string tempOut = System.IO.Path.Combine(tempDir, "out");

                WinFileSystemHelper.Copy(cnvParam.OriginalFilePath, tempIn, true);
                // The converter reads and writes through cnvParam, so the paths are pointed at the
                // temporary files for the conversion and restored afterwards.
                cnvParam.OriginalFilePath = tempIn;
                cnvParam.ConvertedFilePath = tempOut;
                MultiCnvResult cnvResult = converter.Convert(cnvParam);

                if (needsRetry) {
                    // One retry happens only when the result is neither a success nor an ignorable
                    // error; the logo is shrunk using the size the first attempt reported, and its
                    // output is deleted first.
                    bool cnvResultNotFit = !(cnvResult.IsIgnorableError || cnvResult.IsSucceeded);
                    if (cnvResultNotFit) {
                        cnvParam.ReduceLogoSize(cnvResult.ConvertedSize);
                        WinFileSystemHelper.DeleteFile(cnvParam.ConvertedFilePath);
                        cnvResult = converter.Convert(cnvParam);
                    }
                }

                // Output is copied to the final path only if the converter created it; the result
                // object is returned either way.
                if (WinFileSystemHelper.FileExists(tempOut)) {
                    WinFileSystemHelper.Copy(tempOut, convFilePath, true);
                }
                cnvParam.OriginalFilePath = currentOriginalFilePath;
                cnvParam.ConvertedFilePath = convFilePath;
                return cnvResult;
            }
            finally {
                // The finally block removes the temporary directory and its copies whether
                // conversion returned or threw.
                WinFileSystemHelper.DeleteDirectory(tempDir);
            }
        }
 
        /// <summary>
        /// 新しいファイル名(変換後)を作成します。
        /// </summary>
        /// <param name="originalFilePath">元のファイルパス</param>
        private string GetNewConvertedFilePath(string originalFilePath) {
            if (string.IsNullOrEmpty(originalFilePath)) {
                return string.Empty;
            }
            // For example, "dir\a.dxf" becomes "dir\a" followed by the extension that
            // LmFileTypeExtention returns for the DXF type.
            string originalFileName = System.IO.Path.GetFileNameWithoutExtension(originalFilePath);
            string vecFileExtension = LmFileTypeExtention.GetFileExtension(LmFileTypeExtention.GetFileType(originalFilePath), true);
            string newFileName = originalFileName + vecFileExtension;
            string newFileDirectory = System.IO.Path.GetDirectoryName(originalFilePath);
            return System.IO.Path.Combine(newFileDirectory, newFileName);
        }

        /// <summary>
        /// ロゴファイルのコンバータを作成します。
        /// </summary>
        private LogoConverterBase CreateConverter(LogoFileType fileType) {
            switch (fileType) {
                case LogoFileType.DXF:
                    return new DxfToVecConverter();
                case LogoFileType.BMP:
                case LogoFileType.JPG:
                    return new ImageToVecConverter();
                case LogoFileType.HPGL:
                    return new HpglConverter();
                case LogoFileType.TTD:
                case LogoFileType.UNKNOWN:
                default:
                    // TTD, UNKNOWN and any other type have no converter and throw
                    // ArgumentException.
                    throw new System.ArgumentException();  // 変換を必要とするファイル判定に用いるので、一応。
            }
        }
        #endregion
    }
}
