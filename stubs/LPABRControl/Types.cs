// Stand-in for the enumerations, results and event types of the maker's barcode-reader library
// (LPABRControl), which is not in this code: only the members LmCore and Navi use.
using System;

namespace LPABRControl
{
    /// <summary>
    /// The state of the reader.
    /// </summary>
    public enum Status
    {
        Standby,
        Ready,
        Live,
        SingleRead,
        ContinuousRead,
        ReadTest,
        FocusTuning,
        AutoTuning,
    }

    /// <summary>
    /// The size of the live images.
    /// </summary>
    public enum ImageSizeType
    {
        CAPTURE_IMAGE_SIZE_M,
    }

    /// <summary>
    /// The verification standard of an auto tuning (Navi names the type; its values come from
    /// LmCore's own enumeration).
    /// </summary>
    public enum VerificationType
    {
    }

    /// <summary>
    /// A readable distance range.
    /// </summary>
    public class DistanceData
    {
        public int DistanceMin { get; set; }
        public int DistanceMax { get; set; }
    }

    /// <summary>
    /// The raw data of one read.
    /// </summary>
    public class ReadResult
    {
        public byte[] RawDecodedData { get; set; }
    }

    public class ImageDataGotEventArgs : EventArgs
    {
        public byte[] BmpData { get; set; }
    }

    public class ReadDoneEventArgs : EventArgs
    {
        public ReadResult Result { get; set; }
        public byte[] BmpData { get; set; }
    }

    public class ReadTestChangedEventArgs : EventArgs
    {
        public int TotalSteps { get; set; }
        public int CurrentStep { get; set; }
        public ReadResult Result { get; set; }
    }

    public class ReadTestCompletedEventArgs : EventArgs
    {
    }

    public class FocusTuningChangedEventArgs : EventArgs
    {
        public int TotalSteps { get; set; }
        public int CurrentStep { get; set; }
    }

    public class FocusTuningCompletedEventArgs : EventArgs
    {
        public bool TuningResult { get; set; }
        public int ReadDistance { get; set; }
    }

    public class AutoTuningChangedEventArgs : EventArgs
    {
        public int TotalSteps { get; set; }
        public int CurrentStep { get; set; }
    }

    public class AutoTuningCompletedEventArgs : EventArgs
    {
        public bool TuningResult { get; set; }
        public string TuningResultValues { get; set; }
    }

    public delegate void ImageDataGotEventHandler(object sender, ImageDataGotEventArgs e);
    public delegate void ReadDoneEventHandler(object sender, ReadDoneEventArgs e);
    public delegate void ReadTestChangedEventHandler(object sender, ReadTestChangedEventArgs e);
    public delegate void ReadTestCompletedEventHandler(object sender, ReadTestCompletedEventArgs e);
    public delegate void FocusTuningChangedEventHandler(object sender, FocusTuningChangedEventArgs e);
    public delegate void FocusTuningCompletedEventHandler(object sender, FocusTuningCompletedEventArgs e);
    public delegate void AutoTuningChangedEventHandler(object sender, AutoTuningChangedEventArgs e);
    public delegate void AutoTuningCompletedEventHandler(object sender, AutoTuningCompletedEventArgs e);
}
