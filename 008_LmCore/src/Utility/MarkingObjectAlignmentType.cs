namespace LmCore.Utility
{
    /// <summary>
    /// Define marking object alignment option.
    /// </summary>
    public enum MarkingObjectAlignmentType
    {
        /// <summary>
        /// Implicit values 0 to 8; reordering changes the stored numbers.
        /// </summary>
        AlignLeft,
        AlignRight,
        AlignTop,
        AlignBottom,
        AlignCenter,
        AlignMiddle,
        DistributeHorizontally,
        DistributeVertically,
        ShiftToCenter
    }
}
