/*
 * Holds the flying-marking mode, direction and encoder-signal setting decoded from a raw host
 * status word; a new instance starts at Face, Forward and Disable, and InterpHostStatus overwrites
 * all three from the word's bit fields.
 */
using System;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.MarkerUnitInfo
{
    [Serializable]
    public class FlyingSettingChangeNotice : ICloneable
    {
        public FlyingSettingChangeNotice ()
        {
            Mode = FlyingModeOptions.Face;
            Direction = FlyingDirectionOptions.Forward;
            EncoderSignal = EncoderSignalOptions.Disable;
        }

        public object Clone ()
        {
            return MemberwiseClone ();
        }

        #region Function

        public FlyingModeOptions Mode { get; private set; }

        public FlyingDirectionOptions Direction { get; private set; }

        public EncoderSignalOptions EncoderSignal { get; private set; }

        /// <summary>
        /// Each field is masked and shifted down before conversion, with the constructor default as
        /// the fallback argument; for example raw 0x1A0 gives mode 1, direction 2 and encoder 1.
        /// </summary>
        public void InterpHostStatus (int raw)
        {
            var mode = Convert.ToByte ((raw & 0x0000_0020) >> 5); // bit5, 0x00000020U
            Mode = mode.ConvertToEnum (FlyingModeOptions.Face);

            var direction = Convert.ToByte ((raw & 0x0000_00C0) >> 6); // bit6-7, 0x000000C0U
            Direction = direction.ConvertToEnum (FlyingDirectionOptions.Forward);

            var encoder = Convert.ToByte ((raw & 0x0000_0300) >> 8); // bit8-9, 0x00000300U
            EncoderSignal = encoder.ConvertToEnum (EncoderSignalOptions.Disable);
        }
        #endregion
    }
}
