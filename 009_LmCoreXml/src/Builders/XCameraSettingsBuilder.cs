/*
 * Builds the camera settings XML element from the mark file's finder settings, and returns null
 * when the file has no finder. Build opens a build section on the finder and creates the
 * CameraSettings element. It then nests one work-distance element holding the camera Z movement
 * value that the section produces.
 */
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Definitions;
using LmCore.Xml.Utilities;

namespace LmCore.Xml.Builders
{
    internal class XCameraSettingsBuilder : XMarkDataBuilder
    {
        protected override XElement Build()
        {
            FinderSetting finder = this.Context.MarkFile.Finder;
            if (finder == null)
            {
                return null;
            }

            // The section is disposed when the using block ends, after the child element has been
            // built from it.
            using (XMarkDataBuildSection sct = base.BeginBuild(finder))
            {
                var xcameraSetting = XMarkDataBuilder.Build(XCameraSettingsDef.CameraSettings);
                xcameraSetting.AddIfNotNullOrEmpty(this.BuildCameraSetting(sct));
                return xcameraSetting;
            }
        }

        private XElement BuildCameraSetting(XMarkDataBuildSection sct)
        {
            var work = XMarkDataBuilder.Build(XCameraSettingsDef.CameraWorkDistanceForCurrentFile);
            work.AddIfNotNull(sct.Build(XCameraSettingsDef.CameraWorkDistanceForCurrentFile_ZMovementOfCamera, true));
            return work;
        }
    }
}
