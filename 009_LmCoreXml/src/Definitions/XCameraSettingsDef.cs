/*
 * Builds the camera-settings definition objects once, in the static constructor: two categories
 * and one property under the work-distance category. All three are exposed as read-only static
 * fields.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    public static class XCameraSettingsDef
    {
        public static readonly XCategoryDef CameraSettings;
        public static readonly XCategoryDef CameraWorkDistanceForCurrentFile;
        public static readonly XPropertyDef CameraWorkDistanceForCurrentFile_ZMovementOfCamera;

        static XCameraSettingsDef()
        {
            CameraSettings = new XCategoryDef(nameof(CameraSettings));

            CameraWorkDistanceForCurrentFile = new XCategoryDef(nameof(CameraWorkDistanceForCurrentFile));
            // The category names come from nameof and follow any field rename, but this property's
            // names are literals and stay the same if the field is renamed.
            CameraWorkDistanceForCurrentFile_ZMovementOfCamera = new XPropertyDef("ZMovementOfCamera", "ReferenceZ");
        }
    }
}
