/*
 * Decodes two raw auto-measurement words, one carrying distance and encoder mode and one carrying
 * elapsed time, into read-only flags and values, and derives a line speed on request. The
 * constructor does all bit unpacking once; LineSpeed then checks the flags and converts per
 * encoder mode, returning INVALID_VALUE when the measurement can't be used.
 */
using System;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [Serializable]
    [System.ComponentModel.TypeConverter (typeof (SortedPropertyConverter))]
    public class AutoEncoderStatus : ICloneable
    {
        /// <summary>
        /// Leaves every flag false and mode at Two, so LineSpeed on such an instance returns
        /// INVALID_VALUE.
        /// </summary>
        public AutoEncoderStatus()
        {
        }

        public AutoEncoderStatus(int auto_distance, int auto_time)
        {
            // The long mask keeps the top-bit test correct for negative ints: bit 31 is valid
            // time, bit 30 overflow, the low 30 bits the time count.
            this.isValidTime = (auto_time & 0x8000_0000L) > 0;
            this.isOverflow = (auto_time & 0x4000_0000) > 0;
            this.time = auto_time & 0x3FFF_FFFF;

            this.isValidMode = (auto_distance & 0x8000_0000L) > 0;
            this.isTimeOut = (auto_distance & 0x0400_0000) > 0;
            this.data = auto_distance & 0x00FF_FFFF;
            // Bits 28-29 pick the mode: 2 is One, 3 is Disable, 0 or 1 fall back to Two.
            switch ((auto_distance & 0x3000_0000) >> 28) {
                case 2:
                    mode = EncoderSignalOptions.One;
                    break;
                case 3:
                    mode = EncoderSignalOptions.Disable;
                    break;
                default:
                    mode = EncoderSignalOptions.Two;
                    break;
            }
        }

        #region Function
        public object Clone ()
        {
            return MemberwiseClone ();
        }

        public int LineSpeed {
            get {
                int speed = INVALID_VALUE; // 算出できない

                var decidedMisurement = true;
                // In Disable mode the flags are not checked and data is returned as is.
                if (this.mode != EncoderSignalOptions.Disable) {
                    if (this.isValidTime == false || this.isOverflow || this.isValidMode == false || this.isTimeOut) {
                        decidedMisurement = false;
                    }
                }
                if (decidedMisurement) {
                    switch (this.mode) {
                        case EncoderSignalOptions.Two:
                            speed = CalcLineSpeed (this.data, this.time);
                            break;
                        case EncoderSignalOptions.One: {
                                var dist = 2000000.0 / this.data;
                                speed = CalcLineSpeed (dist, this.time);
                            }
                            break;
                        case EncoderSignalOptions.Disable:
                            speed = this.data;
                            break;
                    }
                }
                return speed;
            }
        }

        /// <summary>
        /// Scales the count by 1e-8 to seconds and the distance from micrometres to millimetres;
        /// distance 1000 and count 600,000,000 give 6 s, 0.1 min, 1 mm, so 10.
        /// </summary>
        int CalcLineSpeed (double distanceUM, double timeNsec)
        {
            var sec = timeNsec * 0.00000001;
            var minute = sec / 60.0; // minute
            var distMM = distanceUM / 1000.0;
            return (int)(distMM / minute);
        }
        #endregion

        #region Member Variable
        public const int INVALID_VALUE = -1;

        readonly int data;
        readonly int time;
        readonly bool isValidTime;
        readonly bool isOverflow;
        readonly bool isValidMode;
        readonly bool isTimeOut;

        readonly EncoderSignalOptions mode = EncoderSignalOptions.Two;
        #endregion
    }
}
