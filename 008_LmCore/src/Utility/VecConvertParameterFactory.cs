using LmCore.MarkingData;
using LmVect;
using LmVect.LogoConv;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// Factory class for the VecConvertParameter class.
    /// </summary>
    public class VecConvertParameterFactory
    {
        #region Fields

        /// <summary>
        /// Created on the first GetInstance call and reused after that.
        /// </summary>
        private static VecConvertParameterFactory instance;

        #endregion Fields

        #region Constructors

        [System.Diagnostics.DebuggerStepThrough]
        private VecConvertParameterFactory()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets the one and only instance of the VecConvertParameterFactory class.
        /// </summary>
        /// <returns>The VecConvertParameterFactory instance.</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static VecConvertParameterFactory GetInstance()
        {
            // The first call creates the instance. Every later call returns that same object.
            return instance ?? (instance = new VecConvertParameterFactory());
        }

        /// <summary>
        /// Creates a default VecConvertParameter instance.
        /// </summary>
        /// <param name="path">The VecEx file's path.</param>
        /// <param name="rootFile">The object of the RootFile initializing the VecConvertParameter instance.</param>
        /// <param name="funcLimChecker">The IFunctionLimitChecker instance to pass to the VecConvertParameter instance.</param>
        /// <returns>The created VecConvertParameter instance.</returns>
        internal VecConvertParameter CreateDefault(string path, RootFile rootFile, IFunctionLimitChecker funcLimChecker)
        {
            if (string.IsNullOrEmpty(path)) { throw new ArgumentNullException("path"); }

            LmFileType fileType = path.GetFileType();
            // Only VecEx-related extensions pass. The file type is taken from the path's extension
            // before any parameter object is built.
            if (!fileType.IsVecExFileType()) { throw new ArgumentException("Only the VecEx related can be specified as the file extension.", "path"); }

            var cnvParam = new VecConvertParameter(funcLimChecker);
            try
            {
                // If Initialize throws, the half-built parameter is disposed before the exception
                // is rethrown, so no disposable object leaks to the caller.
                cnvParam.Initialize(path, rootFile);
            }
            catch
            {
                cnvParam?.Dispose();

                throw;
            }

            return cnvParam;
        }

        /// <summary>
        /// Creates a VecConvertParameter instance.
        /// </summary>
        /// <param name="path">The VecEx file's path.</param>
        /// <param name="rootFile">The object of the RootFile initializing the VecConvertParameter instance.</param>
        /// <param name="funcLimChecker">The IFunctionLimitChecker instance to pass to the VecConvertParameter instance.</param>
        /// <returns>THe created VecConvertParameter instance.</returns>
        public VecConvertParameter Create(string path, RootFile rootFile, IFunctionLimitChecker funcLimChecker)
        {
            // CreateDefault has already checked the path. The order below matters, because
            // MergeDxfLayers reads HasIntermediateData and IntermediateData, which are set first.
            VecConvertParameter cnvParam = this.CreateDefault(path, rootFile, funcLimChecker);
            try
            {
                // No extraction is needed in this method, because the specified path is a VecEx related file.
                this.SetIntermediateDataRelated(cnvParam);
                this.SetVecConvertParameter(cnvParam);
            }
            catch
            {
                cnvParam?.Dispose();

                throw;
            }
            return cnvParam;
        }

        /// <summary>
        /// Creates a VecConvertParameter instance.
        /// </summary>
        /// <param name="originalFilePath">The original file's path.</param>
        /// <param name="convertedFilePath">The VecEx file's path.</param>
        /// <param name="resourceFile">The ResourceFile object.</param>
        /// <param name="rootFile">RootFile of the logo file.</param>
        /// <returns>The created VecConvertParameter instance. | Null if the specified file extensions are mismatch.</returns>
        // [EXCEPTION] Exceptions documented regarding the file's extention should not be treated as an exception.
        public VecConvertParameter Create(string originalFilePath, string convertedFilePath, ResourceFile resourceFile, RootFile rootFile, IFunctionLimitChecker funcLimChecker)
        {
            // The resource file supplies the modification date for extraction and the allowed
            // extensions, so it cannot be null.
            if (resourceFile == null) { throw new ArgumentNullException("resourceFile"); }

            var cnvParam = new VecConvertParameter(funcLimChecker);
            try
            {
                cnvParam.Initialize(originalFilePath, convertedFilePath, resourceFile, rootFile);
                // These checks read properties that Initialize sets, so they must come after it. A
                // mismatch returns null instead of throwing.
                if (string.IsNullOrEmpty(cnvParam.OriginalFilePath)
                    || string.IsNullOrEmpty(cnvParam.ConvertedFilePath)
                    || !cnvParam.FileType.IsVecExFileType()
                    || !resourceFile.FileType.IsValidExtension(PathHelper.GetExtension(cnvParam.OriginalFilePath))
                    || !resourceFile.FileType.IsValidHiddenFileExtension(PathHelper.GetExtension(cnvParam.ConvertedFilePath)))
                {
                    // The object is disposed here, so a null result leaves the caller nothing to
                    // release.
                    cnvParam.Dispose();
                    cnvParam = null;
                    return null;
                }

                // Extraction comes first so the original file is on disk. Generating intermediate
                // data and rebuilding DXF layers both check that it exists.
                this.ExtractOriginalFile(cnvParam, resourceFile.DateModified);
                this.SetIntermediateDataRelated(cnvParam);
                this.SetVecConvertParameter(cnvParam);
            }
            catch
            {
                cnvParam?.Dispose();

                throw;
            }
            return cnvParam;
        }

        private void ExtractOriginalFile(VecConvertParameter cnvParam, DateTime dateModified)
        {
            var cnv = ServiceLocator.Instance.GetService<IResourceFileConverter>();
            // If no converter service is registered, extraction is skipped without error.
            cnv?.ExtractOriginalFile(cnvParam.ConvertedFilePath, cnvParam.OriginalFilePath, dateModified, true);
        }

        private void SetVecConvertParameter(VecConvertParameter cnvParam)
        {
            if (!string.IsNullOrEmpty(cnvParam.ConvertedFilePath) && File.Exists(cnvParam.ConvertedFilePath))
            {
                // The decomposer runs only when the VecEx file is on disk. It loads the stored
                // settings, including the DXF layers used by the merge below.
                VecExFile.GetDecomposer().SetVecConvertParameter(cnvParam.ConvertedFilePath, cnvParam);
            }

            // Layer merging runs after the decomposer, so the layers read from the VecEx file are
            // already in cnvParam.DxfLayers.
            if (cnvParam.FileType == LogoFileType.DXF)
            {
                this.MergeDxfLayers(cnvParam);
            }
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.ExclusiveVecConverterWebPlugin))
            {
                cnvParam.IsFixedVecConvertParameter = true;
            }
        }

        private void MergeDxfLayers(VecConvertParameter cnvParam)
        {
            // Null means no source has given layers yet. Each step below runs only while it stays
            // null, so the first source that succeeds wins.
            List<DxfLayer> layers = null;

            // 1. From the VecEx file.
            var veu = new VectorEngineUtility();
            string filePath = cnvParam.ConvertedFilePath;
            // The VecEx file is used as a layer source only when its intermediate data was read
            // from it.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath) && cnvParam.HasIntermediateData)
            {
                if (veu.GetLayerList(filePath, out var layers2)) { layers = layers2; }
            }

            // 2. From the intermediate data.
            if (layers == null && cnvParam.IntermediateData != null)    // Means the original file exists, too.
            {
                if (veu.GetLayerList(cnvParam.IntermediateData, out var layers2)) { layers = layers2; }
            }

            // 3. Rebuild layers from the original file.
            if (layers == null)
            {
                string originalFilePath = cnvParam.OriginalFilePath;
                if (!string.IsNullOrEmpty(originalFilePath) && File.Exists(originalFilePath))
                {
                    // Layer names are read from the original DXF with Shift-JIS encoding.
                    string[] layerList = DxfToVecConverter.GetLayerList(originalFilePath, EncodingBox.SJIS);
                    if (layerList != null)
                    {
                        var layers2 = new List<DxfLayer>();
                        layers = layers2.RebuildLayers(layerList);
                    }
                }
            }

            if (layers != null)
            {
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))   // Means the VecEx file exists.
                {   // Preserve the settings before conversion.
                    // Visibility and other settings saved before the conversion are kept.
                    layers = layers.MergeLayers(cnvParam.DxfLayers);
                }
                else    // Means the VecEx file doesn't exist and the layers have been recreated from the original file.
                {   // Set all to visible so that the settings are effective from the beginning of its use.
                    layers = layers.ToggleAll(true);
                }

                // If no source gave layers, the existing DxfLayers are left unchanged.
                cnvParam.SetDxfLayers(layers);
            }
        }

        /// <summary>
        /// Intermediate data comes from the VecEx file if present, otherwise it is generated from
        /// the original logo file. It is then range-checked. On any failure all fields are reset
        /// and an error message is set when a return code exists.
        /// </summary>
        private void SetIntermediateDataRelated(VecConvertParameter cnvParam)
        {
            var isIntermediateDataSupportedType = false;
            if (cnvParam.FileType.IsIntermediateDataSupportedType())
            {
                isIntermediateDataSupportedType = true;
            }

            // Types without intermediate data support get cleared fields and no error text.
            if (!isIntermediateDataSupportedType)
            {
                cnvParam.HasIntermediateData = false;
                cnvParam.IsGeneratableIntermediateData = false;
                cnvParam.IntermediateDataGenerationErrorMsg = string.Empty;
                cnvParam.IntermediateDataGenerationErrorCode = string.Empty;
                cnvParam.IntermediateData = null;
                return;
            }

            var veu = new VectorEngineUtility();

            var isValidDraData = false;
            byte[] draData = null;
            var warnings = 0U;

            // To Check VecEx
            string vecFilePath = cnvParam.ConvertedFilePath;
            byte[] vecExDraData = VecExFile.GetDecomposer().GetDraData(vecFilePath);

            // Decomposable Vec>Data from VecEx
            if (vecExDraData != null && vecExDraData.Length > 0)
            {
                // This flag is true only when the data came from the VecEx file.
                isValidDraData = true;
                draData = vecExDraData;
            }

            // To Check Logo File
            VecReturnCode? ret = null;
            if (draData == null)
            {   // Generate Vec>Data  from Logo File
                var originalFilePath = cnvParam.OriginalFilePath;
                if (File.Exists(originalFilePath))
                {
                    // Warnings are kept only when generation succeeds.
                    ret = veu.GenerateDraData(originalFilePath, cnvParam.HasIntermediateDataSizeLimit, out var d, out var w);
                    if (VecReturnCode.Success == ret)
                    {   // Set it to the out parameter.
                        draData = d;
                        warnings = w;
                    }
                }
            }

            // Success
            if (draData != null && draData.Length > 0)
            {
                // The return code is replaced by the validation result, so any error message
                // describes the range failure, not the generation step.
                ret = veu.ValidateCoordinateRange(draData);
                if (VecReturnCode.Success == ret)
                {
                    // Data read from VecEx gives HasIntermediateData true. Data generated from the
                    // logo file gives false, with IsGeneratableIntermediateData still true.
                    cnvParam.HasIntermediateData = isValidDraData;
                    cnvParam.IsGeneratableIntermediateData = true;
                    cnvParam.IntermediateDataGenerationErrorMsg = string.Empty;
                    cnvParam.IntermediateDataGenerationErrorCode = string.Empty;
                    cnvParam.IntermediateData = draData;
                    cnvParam.ConvertWarnings = warnings;
                    return;
                }
            }

            // Error
            var errorCode = string.Empty;
            // The code stays null when there was no VecEx data and the original file is missing.
            // In that case the message and code are empty strings.
            var errorMsg = ret.HasValue ? ret.Value.BuildDraGenerationErrorMessage(() => PathHelper.GetFileName(cnvParam.OriginalFilePath), out errorCode) : null;

            cnvParam.HasIntermediateData = false;
            cnvParam.IsGeneratableIntermediateData = false;
            cnvParam.IntermediateDataGenerationErrorMsg = errorMsg ?? string.Empty;
            cnvParam.IntermediateDataGenerationErrorCode = errorCode ?? string.Empty;
            cnvParam.IntermediateData = null;
        }
        #endregion Methods
    }
}
