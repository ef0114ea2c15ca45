/*
 * Builds the root marking-file element: the current spec version, a file header carrying the file
 * name and target model, then each settings category in a fixed order. Every category element
 * comes from the context's factory and is built against the same context. Any category result, or
 * a header, that is null or empty is passed to AddIfNotNullOrEmpty, so an absent category does not
 * disturb the order of the others.
 */
using LmCore.Utility;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Utilities;
using System.Xml.Linq;
using static LmCore.Xml.Builders.Core.XMarkDataBuilder;

namespace LmCore.Xml.Builders
{
    /// <summary>
    /// マーキングファイルで必要なオブジェクトのXMLを構築します。
    /// </summary>
    /// <seealso cref="LmCore.Xml.Builders.Core.XMarkDataBuilder" />
    internal class XMarkFileBuilder : XMarkDataBuilder
    {
        /// <summary>
        /// XMLを構築します。
        /// </summary>
        /// <returns>構築したXML要素。</returns>
        protected override XElement Build()
        {
            XElement buildCategory(XCategoryDef def)
            {
                // The factory creates a builder for the category definition, and that builder is
                // built with the shared context.
                return Context.Factory.Create(def).Build(Context);
            }

            var el =  Build(XMarkFileDef.MarkFile);
            // The file version is the library's current spec version, not a value read from the
            // marking file.
            el.AddIfNotNull(Build(XMarkFileDef.MarkFile_FileVer, SpecVersion.CurrentAsText));
            el.AddIfNotNullOrEmpty(BuildFileHeader());
            // Children are added in this sequence, so the order of these calls sets the element
            // order in the output.
            el.AddIfNotNullOrEmpty(buildCategory(XFileSettingsDef.FileSettings));
            el.AddIfNotNullOrEmpty(buildCategory(XLaserSettingsDef.LaserSettings));
            el.AddIfNotNullOrEmpty(buildCategory(XFlyingSettingsDef.FlyingSettings));
            el.AddIfNotNullOrEmpty(buildCategory(XCameraSettingsDef.CameraSettings));
            el.AddIfNotNullOrEmpty(buildCategory(XFunctionSettingsDef.FunctionSettings));
            el.AddIfNotNullOrEmpty(buildCategory(XModel3DSettingsDef.Model3DSettings));
            el.AddIfNotNullOrEmpty(buildCategory(XObjectSettingsDef.ObjectSettings));

            return el;
        }

        private XElement BuildFileHeader()
        {
            var el = Build(XMarkFileDef.FileHeader);
            el.AddIfNotNullOrEmpty(BuildFileInfo());

            return el;
        }

        private XElement BuildFileInfo()
        {
            var m = Context.MarkFile;

            // The section reads the marking file's properties and is disposed when the method
            // returns.
            using var sct = BeginBuild(m);

            var el = Build(XMarkFileDef.FileInfo);
            el.AddIfNotNull(sct.Build(XMarkFileDef.FileInfo_FileName, shouldSkipDefaultValue: true));
            // The target model comes from the context's function-limit checker, not from the
            // marking file, and is built outside the section.
            el.AddIfNotNull(Build(XMarkFileDef.FileInfo_TargetModel, Context.FuncLimChecker.ModelName));

            return el;
        }
    }
}
