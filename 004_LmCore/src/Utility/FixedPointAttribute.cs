using System;

namespace LmCore.Utility
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class FixedPointAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the FixedPointAttribute class.
        /// </summary>
        /// <param name="shiftPointToLeft">Amount shifting to left the deciaml point.</param>
        public FixedPointAttribute(int shiftPointToLeft)
        {
            // With one argument the decimal digits equal the shift. For example, shift 2 turns a
            // stored 1234 into 12.34.
            this.ShiftPointToLeft = shiftPointToLeft;
            this.NumberOfDecimal = shiftPointToLeft;
        }

        /// <summary>
        /// Initializes a new instance of the FixedPointAttribute class.
        /// </summary>
        /// <param name="shiftPointToLeft">Amount shifting to left the decimal point.</param>
        /// <param name="numberOfDecimal">Number of decimal digits.</param>
        public FixedPointAttribute(int shiftPointToLeft, int numberOfDecimal)
        {
            // Shift and digits may differ. For example, shift 3 with 1 digit turns 12345 into 12.3
            // as shown.
            this.ShiftPointToLeft = shiftPointToLeft;
            this.NumberOfDecimal = numberOfDecimal;
        }

        /// <summary>
        /// Initializes a new instance of the FixedPointAttribute class with a rounding mode; the
        /// number of decimal digits equals the shift.
        /// </summary>
        /// <param name="shiftPointToLeft">Amount shifting to left the decimal point.</param>
        /// <param name="mode">How an entered value is brought to the fixed point.</param>
        public FixedPointAttribute(int shiftPointToLeft, FixedPointMode mode)
            : this(shiftPointToLeft)
        {
            // The other constructors leave Mode at its zero value, which is Round.
            this.Mode = mode;
        }

        /// <summary>
        /// Gets a -negative value Amount shifting to left the deciaml point.
        /// </summary>
        public int ShiftPointToLeft { get; private set; }

        /// <summary>
        /// Gets a number of decimal digits.
        /// </summary>
        public int NumberOfDecimal { get; private set; }

        /// <summary>
        /// Gets how an entered value is brought to the fixed point.
        /// </summary>
        public FixedPointMode Mode { get; private set; }
    }

    /// <summary>
    /// How FixedPointConverter brings an entered value to the fixed point. Round, the default, is
    /// what it does: half away from zero.
    /// </summary>
    public enum FixedPointMode
    {
        /// <summary>Rounds half away from zero.</summary>
        Round = 0,
    }
}
