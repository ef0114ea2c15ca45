using System;
using System.ComponentModel.DataAnnotations;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute that determines whether value is a valid and adopts it as lower bound upper bound range.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class ShiftableRangeAttribute : RangeAttribute
    {
        /// <summary>
        /// Static, so all instances share one shift and digit count. The last value set wins,
        /// across threads as well.
        /// </summary>
        private static int shiftToLeft;
        private static int numberOfDecimal;

        /// <summary>
        /// Initializes a new instance of the ShiftableRangeAttribute class to
        /// Use the minimum constraint as the minimum value of the range parameter setting object.
        /// </summary>
        /// <param name="minKey">Minimum Constraint.</param>
        /// <param name="maxKey">Maximum constraint.</param>
        public ShiftableRangeAttribute(string minKey, string maxKey)
            : base((int)Constants.Default[minKey], (int)Constants.Default[maxKey])
        {
            // Only this constructor sets the E2018 message resource.
            this.ErrorMessageResourceName = "E2018";
            this.ErrorMessageResourceType = typeof(Resources);
        }

        /// <summary>
        /// Initializes a new instance of the ShiftableRangeAttribute class using the maximum and minimum values specified as strings.
        /// </summary>
        /// <param name="type">Type of the objects being validated.</param>
        /// <param name="min">Mimimum value allowed in the range Corresponding to the key of the resource file.</param>
        /// <param name="max">Maximum value allowed in the range Corresponding to the key of the resource file.</param>
        public ShiftableRangeAttribute(Type type, string min, string max)
            : base(type, min.FindStringResource(false), max.FindStringResource(false))
        { }

        /// <summary>
        /// Initializes a new instance of the ShiftableRangeAttribute class using the minimum and maximum values specified as floating point.
        /// </summary>
        /// <param name="minimum">Minimum value allowed in the range.</param>
        /// <param name="maximum">Maximum value allowed in the range.</param>
        public ShiftableRangeAttribute(double minimum, double maximum)
            : base(minimum, maximum)
        { }

        /// <summary>
        /// Initializes a new instance of the ShiftableRangeAttribute class using the maximum and minimum values specified as integers.
        /// </summary>
        /// <param name="minimum">Minimum value allowed in the range.</param>
        /// <param name="maximum">Maximum value allowed in the range.</param>
        public ShiftableRangeAttribute(int minimum, int maximum)
            : base(minimum, maximum)
        { }

        /// <summary>
        /// Gets or sets the number of decimal point<br/>
        /// 'AMOUNT BY WHICH CONTROL POINT IS SHIFTED' only
        /// </summary>
        public static int ShiftToLeft
        {
            get { return ShiftableRangeAttribute.shiftToLeft; }
            set { ShiftableRangeAttribute.shiftToLeft = value; }
        }

        /// <summary>
        /// Gets or sets number of decimal<br/>
        /// 'AMOUNT BY WHICH CONTROL POINT IS SHIFTED' only
        /// </summary>
        public static int NumberOfDecimal
        {
            get { return ShiftableRangeAttribute.numberOfDecimal; }
            set { ShiftableRangeAttribute.numberOfDecimal = value; }
        }

        /// <summary>
        /// Formats the error message.
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>The error message.</returns>
        public override String FormatErrorMessage(String name)
        {
            var baseMsg = this.ErrorMessageString;
            // For example, Minimum 0, Maximum 1000, ShiftToLeft 2 and NumberOfDecimal 2 give
            // factor 0.01 and the texts "0.00" and "10.00".
            var factor = Math.Pow(10d, ShiftToLeft * -1);
            var min = Convert.ToDouble(this.Minimum) * factor;
            var max = Convert.ToDouble(this.Maximum) * factor;
            // Plain Replace leaves other braces in the text untouched. The numbers format with the
            // current culture.
            return baseMsg.Replace("{0}", name)
                .Replace("{1}", min.ToString("F" + NumberOfDecimal))
                .Replace("{2}", max.ToString("F" + NumberOfDecimal));
        }
    }
}
