namespace LmCore.Conversion.Zlm.Internals
{
    /// <summary>
    /// Section and entry names of ZLM files, and the entry values that have a fixed meaning.
    /// </summary>
    internal static class ZlmFileKeys
    {
        /// <summary>
        /// Prefix of the numbered barcode sections (BAR0, BAR1, ...).
        /// </summary>
        internal const string BarSection = "BAR";

        /// <summary>
        /// Entries of a barcode section.
        /// </summary>
        internal static class Bar
        {
            internal const string PositionX = "X";
            internal const string PositionY = "Y";
            internal const string Angle = "A";
            internal const string CodeDataLines = "L";
            internal const string DataMatrixLines = "R";
            internal const string DataMatrixColumns = "C";
            internal const string DataMatrixMode = "I";
            internal const string BarcodeModulePitchV = "H";
            internal const string BarcodeModulePitchH = "W";
            internal const string BarcodeQuiet = "Q";
            internal const string Readable = "BT";
            internal const string ReadablePositionX = "BX";
            internal const string ReadablePositionY = "BY";
            internal const string ReadableCharacterHeight = "BH";
            internal const string ReadableCharacterWidth = "BW";
            internal const string ReadableCharacterInterval = "BC";
            internal const string ReadableAfterLineFeed = "BN";
            internal const string ReadableAfterLineInterval = "BL";
            internal const string ReadableFont = "BF";
            internal const string ReadableTextBoldWeight = "BD";
            internal const string ReadableLaserPowerCorrection = "BPH";
            internal const string ReadableScanSpeedCorrection = "BSH";
            internal const string ReadablePulseCycleCorrection = "BWH";

            /// <summary>
            /// Prefixes of the numbered 2D code pattern entries (C0, P0, S0, W0, ...).
            /// </summary>
            internal const string TwoDimPatternCode = "C";
            internal const string TwoDimPower = "P";
            internal const string TwoDimScanSpeed = "S";
            internal const string TwoDimPulseCycle = "W";

            /// <summary>
            /// Value of <see cref="Readable"/> that turns the human-readable text on.
            /// </summary>
            internal const int ReadableEnabled = 1;

            /// <summary>
            /// Value of <see cref="ReadableAfterLineFeed"/> that inserts line feeds.
            /// </summary>
            internal const int ReadableAfterLineFeedUsed = 1;
        }
    }
}
