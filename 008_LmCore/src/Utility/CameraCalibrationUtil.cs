/*
 * Supplies a camera matrix and distortion coefficients for a calibrator. When the calibrator is
 * null, it falls back to a new 3x3 identity matrix and five zero coefficients. CameraCalibrator
 * also uses the two factory methods for its reset state and as starting arrays for calibration.
 */
using OpenCvSharp;

namespace LmCore.Utility
{
    internal class CameraCalibrationUtil
    {
        internal static double[,] GetCameraMatrix(CameraCalibrator calibrator, bool doClone)
        {
            if (calibrator != null)
            {
                var matrix = calibrator.CameraMatrix;
                // Without cloning, the caller gets the calibrator's own array, so writing into it
                // changes the stored calibration.
                if (doClone)
                {
                    matrix = (double[,])matrix.Clone();
                }

                return matrix;
            }
            return CameraCalibrationUtil.CreateEyeCameraMatrix();
        }

        internal static double[] GetCoefficient(CameraCalibrator calibrator, bool doClone)
        {
            if(calibrator != null)
            {
                var coeff = calibrator.Coeff;
                if (doClone)
                {
                    coeff = (double[])coeff.Clone();
                }
                return coeff;
            }
            return CameraCalibrationUtil.CreateZeroCoeff();
        }

        internal static double[,] CreateEyeCameraMatrix()
        {
            return new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
        }

        internal static double[] CreateZeroCoeff()
        {
            return new double[5];
        }
    }
}
