/*
 * Holds the standard-or-custom choice and the custom left and right guard values that
 * Gs1GuardInfoExtensions reads for expanded GS1 DataBar types.
 */
using LmCore.MarkingData;

namespace LmCore.Conversion
{
    internal class Gs1GuardInfo
    {
        public Gs1GuardInfo()
        {
            // Defaults are Std2011 with guards 10 and 60.
            this.Gs1Ltd = Gs1LtdTypes.Std2011;
            this.LeftGuard = 10;
            this.RightGuard = 60;
        }

        public Gs1LtdTypes Gs1Ltd
        {
            get;
            set;
        }

        public int LeftGuard
        {
            get;
            set;
        }

        public int RightGuard
        {
            get;
            set;
        }

        internal enum Gs1LtdTypes
        {
            Std2006,
            Std2011,
            Custom,
        }
    }
}
