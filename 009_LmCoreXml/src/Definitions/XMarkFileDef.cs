/*
 * Declares the required root, header and info categories of a mark file, plus its version
 * attribute and its file info properties.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XMarkFileDef
    {
        #region Categories

        public static readonly XCategoryDef MarkFile = new("LaserMarkerFile") { Required = true };

        public static readonly XCategoryDef FileHeader = new("FileHeader") { Required = true };

        public static readonly XCategoryDef FileInfo = new("FileInfo") {Required = true};

        #endregion

        public static readonly XAttributeDef MarkFile_FileVer = new("fileVer", string.Empty);

        /// <summary>
        /// Unlike TargetModel, this sets AllowEmptyValue as well as Required.
        /// </summary>
        public static readonly XPropertyDef FileInfo_FileName = new("FileName", "Name")
        {
            Required = true,
            AllowEmptyValue = true
        };

        public static readonly XPropertyDef FileInfo_TargetModel = new("TargetModel", string.Empty)
        {
            Required = true
        };
    }
}
