/*
 * Each method reads one raw Int32 with TryGetRawValue at its ConfigAddr word, casts it to the
 * matching enum and returns whether the read succeeded.
 */
using System;
using VeltaLor;
using LmCore.MarkingData;

namespace LmCore.Session
{
    /// <summary>
    /// The reads of the enum-valued flying settings: the first four words that
    /// CommonFlyingSettingWriter writes as one array from default_value_fly_mode.
    /// </summary>
    internal partial class CommonFlyingSettingReader
    {
        private Boolean TryGetMode(out FlyingModeOptions mode)
        {
            // The out value is assigned even when the read fails, so callers must check the result
            // before using it.
            var result = this.TryGetRawValue(ConfigAddr.default_value_fly_mode, out Int32 raw);
            // The cast does not check that raw names a defined member; an unknown number passes
            // through as is.
            mode = (FlyingModeOptions)raw;
            return result;
        }

        private Boolean TryGetDirection(out FlyingDirectionOptions direction)
        {
            var result = this.TryGetRawValue(ConfigAddr.default_value_fly_direction, out Int32 raw);
            direction = (FlyingDirectionOptions)raw;
            return result;
        }

        private Boolean TryGetEncoderSignal(out EncoderSignalOptions signal)
        {
            var result = this.TryGetRawValue(ConfigAddr.default_value_fly_encoder, out Int32 raw);
            signal = (EncoderSignalOptions)raw;
            return result;
        }

        private Boolean TryGetTrigger(out FlyingTriggerOptions trigger)
        {
            var result = this.TryGetRawValue(ConfigAddr.default_value_fly_trigger, out Int32 raw);
            trigger = (FlyingTriggerOptions)raw;
            return result;
        }
    }
}
