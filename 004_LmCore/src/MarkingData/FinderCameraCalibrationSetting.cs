/*
 * Holds fourteen calibration doubles in one array, all zero when constructed.
 */
namespace LmCore.MarkingData
{
    public class FinderCameraCalibrationSetting
    {
        public FinderCameraCalibrationSetting() {
            CameraCalibrationSetting = new double[14];
        }

        public double[] CameraCalibrationSetting { get; set; }

    }
}
