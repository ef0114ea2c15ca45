namespace LmCore.Conversion
{
    /// <summary>
    /// A value with the number it is sorted and paired by; ZlbArchive pairs extracted files by
    /// their file numbers.
    /// </summary>
    internal class g<TValue, TNumber>
    {
        internal g(TValue value, TNumber number)
        {
            this.Value = value;
            this.Number = number;
        }

        internal TValue Value { get; private set; }

        internal TNumber Number { get; private set; }
    }
}
