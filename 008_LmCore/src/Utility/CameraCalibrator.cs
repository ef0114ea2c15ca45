/*
 * Estimates camera intrinsics from chessboard photos with OpenCV. Calibrate finds the inner
 * corners in each BGR image and pairs each detection with a flat grid of ideal board points. It
 * then passes both lists to Cv2.CalibrateCamera. CameraMatrix, Coeff and Rms are replaced only
 * when at least one board was found, so a failed run keeps the previous calibration.
 * ResetCalibration, which the constructor also runs, restores the uncalibrated state: identity
 * matrix, zero coefficients and an Rms of -1.
 */
using OpenCvSharp;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Utility
{
    internal class CameraCalibrator
    {
        /// <summary>
        /// This field is left writable because Size is a struct and the pattern setters assign its
        /// Width and Height directly, which a readonly field would not allow.
        /// </summary>
        private Size _chessBoardPatternSize;
        private readonly Size _imageSize;

        internal CameraCalibrator(int imageWidth, int imageHeight, int patternWidth, int patternHeight)
        {
            _chessBoardPatternSize = new Size(patternWidth, patternHeight);
            _imageSize = new Size(imageWidth, imageHeight);
            this.ResetCalibration();
        }

        internal double[,] CameraMatrix { get; set; }

        internal double[] Coeff { get; set; }

        internal double Rms { get; private set; }

        internal int ChessboardPatternWidth
        {
            get { return _chessBoardPatternSize.Width; }
            set { _chessBoardPatternSize.Width = value; }
        }

        internal int ChessboardPatternHeight
        {
            get { return _chessBoardPatternSize.Height; }
            set { _chessBoardPatternSize.Height = value; }
        }

        internal bool Calibrate(IEnumerable<Mat> mats)
        {
            var objPointsList = new List<IEnumerable<Point3f>>();
            var imsPointsList = new List<IEnumerable<Point2f>>();

            var success = this.FindChessboradCorners(mats, objPointsList, imsPointsList);
            if (success)
            {
                var cameraMatrix = CameraCalibrationUtil.CreateEyeCameraMatrix();
                var coeff = CameraCalibrationUtil.CreateZeroCoeff();
                // The identity matrix and zero coefficients are starting arrays that the call
                // fills in. The per-image rotation and translation vectors are discarded.
                var rms = Cv2.CalibrateCamera(
                    objectPoints: objPointsList,
                    imagePoints: imsPointsList,
                    imageSize: _imageSize,
                    cameraMatrix: cameraMatrix,
                    distCoeffs: coeff,
                    rvecs: out var _,
                    tvecs: out var __
                    );

                this.CameraMatrix = cameraMatrix;
                this.Coeff = coeff;
                this.Rms = rms;
            }

            return success;
        }

        internal void ResetCalibration()
        {
            this.CameraMatrix = CameraCalibrationUtil.CreateEyeCameraMatrix();
            this.Coeff = CameraCalibrationUtil.CreateZeroCoeff();
            this.Rms = -1;
        }

        #region private methods

        private bool FindChessboradCorners(IEnumerable<Mat> mats, IList<IEnumerable<Point3f>> objectPointsList, IList<IEnumerable<Point2f>> imagePointsList)
        {
            try
            {
                // The pattern properties count squares, but FindChessboardCorners expects inner
                // corners, so one is taken off each side. For example, a 10x7 board gives 9x6, or
                // 54 corners.
                var patternSize = new Size(ChessboardPatternWidth - 1, ChessboardPatternHeight - 1);
                foreach (var eachMat in mats)
                {
                    if (eachMat.Empty())
                    {
                        continue;
                    }

                    using (var gray = new Mat())
                    {
                        Cv2.CvtColor(
                            src: eachMat,
                            dst: gray,
                            code: ColorConversionCodes.BGR2GRAY
                            );

                        using (Mat<Point2f> corners = new Mat<Point2f>())
                        {
                            bool found = Cv2.FindChessboardCorners(
                                image: gray,
                                patternSize: patternSize,
                                corners: corners,
                                flags: ChessboardFlags.AdaptiveThresh | ChessboardFlags.NormalizeImage);
                            // Object points and image points are added only together, so both
                            // lists keep the same length and order, which CalibrateCamera pairs by
                            // index.
                            if (found)
                            {
                                objectPointsList.Add(this.Create3DChessboardCorners(patternSize, 1.0f));
                                imagePointsList.Add(corners.ToArray());
                            }
                        }
                    }
                }
            }
            catch
            {
                ;
            }
            // An exception from any image ends the scan silently, but corners found before it are
            // kept. The result is true when at least one image yielded the pattern.
            return imagePointsList.Count > 0;
        }

        /// <summary>
        /// Lazily yields inner corners row by row with z = 0, in square units when squareSize is 1.
        /// For a 3x2 pattern it gives (0,0), (1,0), (2,0), (0,1), (1,1), (2,1).
        /// </summary>
        private IEnumerable<Point3f> Create3DChessboardCorners(Size boardSize, float squareSize)
        {
            // This function creates the 3D points of your chessboard in its own coordinate system
            for (int y = 0; y < boardSize.Height; y++)
            {
                for (int x = 0; x < boardSize.Width; x++)
                {
                    yield return new Point3f(x * squareSize, y * squareSize, 0);
                }
            }
        }
        #endregion
    }
}
