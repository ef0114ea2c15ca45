/*
 * Chooses one-way or bidirectional display, values 0 and 1, each tied to a barcode display-name
 * key.
 */
using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum DisplayBiDirection
    {
        [LocalizedEnumDisplayName("BarcodeOneWay")]
        OneWay = 0x00,

        [LocalizedEnumDisplayName("BarcodeBidirection")]
        BiDirection = 0x01,
    }
}
