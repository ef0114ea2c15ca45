/*
 * Interprets a raw marking energy result into an optional energy value, a marking time and an
 * optional displacement. All three are computed once in the constructor and exposed read-only.
 */
using System;

namespace LmCore.MarkerUnitInfo
{
    public class TestMarkingResult
    {
        public TestMarkingResult(RawMarkingEnergyResult rawResult)
        {
            _energy = InterpretEnergy(rawResult);
            _time = InterpretTime(rawResult);

            // Displacement is set whenever a raw result is given, even when valid is not 1.
            // heni_offset 250 gives 0.25, and a null result leaves it null.
            var heniOffset = rawResult?.heni_offset;
            if (heniOffset.HasValue) {
                _displacement = heniOffset.Value * HENI_OFFSET_TO_MM_RATIO;
            }
        }

        public int? MarkingEnergy { get { return _energy; } }

        public double MarkingTime { get { return _time; } }

        public double? Displacement { get { return _displacement; } }

        private int? InterpretEnergy(RawMarkingEnergyResult raw)
        {
            if (raw == null || raw.valid != VALID || raw.energy_valid != VALID) {
                return null;
            }

            return (int)raw.energy_value;
        }

        private double InterpretTime(RawMarkingEnergyResult raw)
        {
            // An invalid or missing result gives NaN rather than null, so callers must test the
            // time with double.IsNaN.
            if (raw == null || raw.valid != VALID) {
                return double.NaN;
            }

            return Convert.ToDouble(raw.scnt) + MarkingData.MarkingTimeMeasurementResultExtension.ConvertToSecond(Convert.ToDouble(raw.ccnt));
        }

        private const uint VALID = 1;
        private const double HENI_OFFSET_TO_MM_RATIO = 1.0 / 1000.0;
        private readonly int? _energy;
        private readonly double _time;
        private readonly double? _displacement;
    }
}
