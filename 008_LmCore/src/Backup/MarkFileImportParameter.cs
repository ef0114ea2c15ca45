/*
 * Holds a marking file and the file number it is to be imported as, along with filter results,
 * resource files and a display name. CreateForFromFile copies the filter results, and the resource
 * files if requested, from a file-import result. CreateForPaste keeps a data filter instead and
 * computes the filter results lazily on the first GetFilterResults call. Both paths renumber the
 * given marking file's FileInfo to the target number when the parameter is built.
 */
using System;
using System.Collections.Generic;
using LmCore.DataInvalidation;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Utility;

namespace LmCore.Backup
{
    public class MarkFileImportParameter
    {
        private readonly MarkingFile _markFile;  // 必須
        private readonly int _targetFileNo;      // 必須
        /// <summary>
        /// Set up front by CreateForFromFile, or filled lazily from _dataFilter for pastes.
        /// </summary>
        private MarkingDataFilterResults _filterResults;
        private IEnumerable<ResourceFile> _resourceFiles;
        private readonly string _fileName = String.Empty;
        private MarkingDataFilter _dataFilter;
        /// <summary>
        /// True until the paste filter has run once; GetFilterResults then clears it, so filtering
        /// happens at most once.
        /// </summary>
        private bool _doBuildFilterResults;

        private MarkFileImportParameter(MarkingFile markFile, int targetFileNo, string fileName)
        {
            _markFile = markFile;
            _targetFileNo = targetFileNo;
            _fileName = fileName;
            // Changes the FileInfo of the passed marking file to the target number before either
            // factory sets its remaining fields.
            ResolveMarkFileNo(markFile, targetFileNo);
        }

        public static MarkFileImportParameter CreateForFromFile(FileImportResult imptResult, int targetFileNo, string fileName, bool withGraphics)
        {
            var markFile = imptResult?.GetMarkFile();
            var parameter = new MarkFileImportParameter(markFile,targetFileNo, fileName)
            {
                _filterResults = imptResult?.GetFilterResults(),
            };
            if (withGraphics)
            {
                // Without withGraphics, the resource list stays null.
                parameter._resourceFiles = imptResult?.GetResourceFiles();
            }
            return parameter;
        }

        public static MarkFileImportParameter CreateForPaste(MarkingFile markFile, int targetFileNo, MarkingDataFilter dataFilter)
        {
            // The name is taken from the marking file and is empty when the file or its FileInfo
            // is missing.
            var fileName = markFile?.FileInfo?.Filename ?? String.Empty;
            return new MarkFileImportParameter(markFile, targetFileNo, fileName)
            {
                _dataFilter = dataFilter,
                _doBuildFilterResults = (markFile != null),
                IsUpdateScriptRequired = true,
            };
        }

        /// <summary>
        /// True only for parameters built by CreateForPaste.
        /// </summary>
        public bool IsUpdateScriptRequired { get; private set; }

        public MarkingFile GetMarkFile()
        {
            return _markFile;
        }

        public int GetTargetFileNo()
        {
            return _targetFileNo;
        }

        public MarkingDataFilterResults GetFilterResults()
        {
            if (_doBuildFilterResults)
            {
                // A null data filter yields null results. Those results are kept, because the flag
                // is cleared either way.
                _filterResults = _dataFilter?.FilterMarkingFile(_markFile, false);
                _doBuildFilterResults = false;
            }
            return _filterResults;
        }

        public string GetFileName()
        {
            return _fileName;
        }

        public IEnumerable<ResourceFile> GetResourceFiles()
        {
            return _resourceFiles;
        }

        private static void ResolveMarkFileNo(MarkingFile markFile, int targetFileNo)
        {
            // A null marking file or FileInfo leaves nothing to renumber.
            var fileInfo = markFile?.FileInfo;
            if (fileInfo != null)
            {
                fileInfo.Fileno = targetFileNo;
            }
        }
    }
}
