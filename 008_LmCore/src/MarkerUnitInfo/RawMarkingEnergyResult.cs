/*
 * Holds raw marking energy and timing counters; TestMarkingResult treats valid and energy_valid as
 * set only when each equals 1.
 */
namespace LmCore.MarkerUnitInfo
{
    public class RawMarkingEnergyResult
    {
        public uint valid;

        public uint energy_valid;

        public uint energy_value;

        public int scnt;
        public int ccnt;

        /// <summary>
        /// 光出力値の上位32bit
        /// </summary>
        public uint energy_ad_hi;
        /// <summary>
        /// 光出力値の下位32bit
        /// </summary>
        public uint energy_ad_lo;

        public int heni_offset;
    }
}
