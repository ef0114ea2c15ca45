namespace LmCore.Utility
{
    /// <summary>
    /// The fixed-point converter for nullable values: a null value (not obtained) shows as an
    /// empty cell, and an empty text converts back to null, as FixedPointConverter already does
    /// for nullable property types.
    /// </summary>
    public class NullableFixedPointConverter : FixedPointConverter
    {
    }
}
