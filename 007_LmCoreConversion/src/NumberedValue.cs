namespace LmCore.Conversion
{
    /// <summary>
    /// A value with the number it is sorted and paired by; ZlbArchive pairs extracted files by
    /// their file numbers.
    /// </summary>
    internal class NumberedValue<TValue, TNumber>
    {
        internal NumberedValue(TValue value, TNumber number)
        {
            this.Value = value;
            this.Number = number;
        }

        internal TValue Value { get; private set; }

        internal TNumber Number { get; private set; }
    }
}
