namespace LmCore.Utility
{
    /// <summary>
    /// Define behavior of a image processor.
    /// </summary>
    public enum ImageProcessorTargetType
    {
        /// <summary>
        /// Position correction processor.
        /// </summary>
        [LocalizedEnumDisplayName("RES_ImageCheckBeforeMarking")]
        PosCorrection = 0,
        /// <summary>
        /// Code reader processor.
        /// </summary>
        [LocalizedEnumDisplayName("ImageProcessorCodeReaderName")]
        CodeReader,

        /// <summary>
        /// Every processor (the search's default target).
        /// </summary>
        All,
    }
}
