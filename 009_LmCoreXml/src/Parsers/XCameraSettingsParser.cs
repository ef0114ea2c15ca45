/*
 * Reads the camera settings category into the mark file's Finder, and rejects the element when the
 * camera view function is not supported. Parse validates the category's children and opens a parse
 * section on the Finder. ParseCameraSettings then sets the single Z-movement value inside that
 * section.
 */
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers
{
    internal class XCameraSettingsParser : XMarkDataParser
    {
        protected override void Parse(XElement element)
        {
            if (element is null) { return; }

            // The support check runs before any child is loaded, so an unsupported file fails with
            // InconsistentData even when the category is empty.
            if (Context.FuncLimChecker.IsNotSupported(FunctionLimitKeys.FLK_FINDER_CAMERA_VIEW)) {
                throw element.CreateException(XMarkDataParseError.InconsistentData);
            }

            var workDistCateDef = XCameraSettingsDef.CameraWorkDistanceForCurrentFile;

            var loader = new ParsingElementLoader(element);
            loader.Load(workDistCateDef);
            loader.ValidateElements();

            var finder = Context.MarkFile.Finder;
            using (var sct = BeginParse(finder, null)) {
                ParseCameraSettings(loader[workDistCateDef], sct);
            }
        }

        private void ParseCameraSettings(XElement element, XMarkDataParseSection sct)
        {
            if (element is null) { return; }

            var propDef = XCameraSettingsDef.CameraWorkDistanceForCurrentFile_ZMovementOfCamera;
            var loader = new ParsingElementLoader(element);
            loader.Load(propDef);
            loader.ValidateElements();
            sct.ParseAndSetValue(loader, propDef, false);
        }
    }
}
