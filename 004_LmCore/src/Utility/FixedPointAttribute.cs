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
            this.ShiftPointToLeft = shiftPointToLeft;
            this.NumberOfDecimal = numberOfDecimal;
        }

        /// <summary>
        /// Gets a -negative value Amount shifting to left the deciaml point.
        /// </summary>
        public int ShiftPointToLeft { get; private set; }

        /// <summary>
        /// Gets a number of decimal digits.
        /// </summary>
        public int NumberOfDecimal { get; private set; }
    }
}
