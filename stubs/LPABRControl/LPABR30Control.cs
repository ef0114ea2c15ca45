// Stand-in for LPABR30Control of the maker's barcode-reader library (LPABRControl), which is not in
// this code. It holds only the members LmCore and Navi call, and behaves as a reader that is not
// connected: it stays in Standby, starts nothing, reads nothing, saves nothing and reports no events.
using System;
using System.Windows;

namespace LPABRControl
{
    /// <summary>
    /// Controls a code reader over a communicator, here one that never answers.
    /// </summary>
    public class LPABR30Control
    {
        /// <summary>
        /// Takes the communicator the reader would talk through; nothing is sent on it.
        /// </summary>
        public LPABR30Control(object communicator)
        {
        }

        /// <summary>
        /// The state of the reader: nothing runs, so it is always Standby.
        /// </summary>
        public Status Status => Status.Standby;

        /// <summary>
        /// Whether captured images are to be shown.
        /// </summary>
        public bool ShowImage { get; set; }

        /// <summary>
        /// The size of the live images.
        /// </summary>
        public ImageSizeType ImageSize { get; set; }

        /// <summary>
        /// The region used for brightness adjustment; empty until one is set.
        /// </summary>
        public Rect BrightnessRegion { get; set; } = Rect.Empty;

        /// <summary>
        /// The settings text read from the reader: none without a reader.
        /// </summary>
        public string GetCurrentSetting() => string.Empty;

        /// <summary>
        /// The readable distance range for a field of view and cell size: none without a reader.
        /// </summary>
        public DistanceData GetDistance(double imagePixels, double cellSize) => new DistanceData();

        public void StartContinuousImageGet() { }

        public void StopContinuousImageGet() { }

        public void StartFocusTuning(double cellSize, double imagePixels, int readDistance, bool withImage) { }

        public void CancelFocusTuning() { }

        /// <summary>
        /// The verification type is given as the caller's own enumeration.
        /// </summary>
        public void StartAutoTuning(Enum verification, int decodeTimeOut, int minShutterSpeed) { }

        public void CancelAutoTuning() { }

        public void StartReadTest(int testCount) { }

        public void CancelReadTest() { }

        public void SingleRead(int tableNumber) { }

        public void StartContinuousRead(int tableNumber) { }

        public void StopContinuousRead() { }

        /// <summary>
        /// Nothing can be saved without a reader.
        /// </summary>
        public bool SaveAutoTuningResult(int tableCount, int tableNumber, int regionNumber) => false;

        /// <summary>
        /// Nothing can be saved without a reader.
        /// </summary>
        public bool SaveSetupFile(int setupFileNumber) => false;

#pragma warning disable CS0067 // a reader that is not connected raises no event
        public event ImageDataGotEventHandler ImageDataGot;
        public event ReadTestChangedEventHandler ReadTestProgressChanged;
        public event ReadTestCompletedEventHandler ReadTestCompleted;
        public event FocusTuningChangedEventHandler FocusTuningProgressChanged;
        public event FocusTuningCompletedEventHandler FocusTuningCompleted;
        public event ReadDoneEventHandler ReadingDone;
        public event AutoTuningChangedEventHandler AutoTuningProgressChanged;
        public event AutoTuningCompletedEventHandler AutoTuningCompleted;
        public event EventHandler ConnectionLost;
#pragma warning restore CS0067
    }
}
