using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Selects the motion direction of the work during a flying mark.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum FlyingDirectionOptions : byte
    {
        /// <summary>
        /// Implicit values: TO_MINUS_X 0, TO_PLUS_X 1, TO_MINUS_Y 2, TO_PLUS_Y 3; bit 1 marks the Y
        /// axis, bit 0 the plus direction.
        /// </summary>
        [LocalizedEnumDisplayName("FlyingDirectionToMinusXName")]
        TO_MINUS_X = 0x00,

        [LocalizedEnumDisplayName("FlyingDirectionToPlusXName")]
        TO_PLUS_X,

        [LocalizedEnumDisplayName("FlyingDirectionToMinusYName")]
        TO_MINUS_Y,

        [LocalizedEnumDisplayName("FlyingDirectionToPlusYName")]
        TO_PLUS_Y,

        /// <summary>Sensor in 2 (marker code 3).</summary>
        SensorIn2,

        /// <summary>Backward (marker code 0).</summary>
        Backward,

        /// <summary>Forward.</summary>
        Forward,

        /// <summary>Direction first received.</summary>
        FirstReceived,

        /// <summary>No direction.</summary>
        None,

        /// <summary>Direction not set.</summary>
        NotSet,

        /// <summary>First: the direction of legacy NLM MarkDir 2, given with the Retour mode.</summary>
        [LocalizedEnumDisplayName("FlyingDirectionFirstName")]
        First,

        /// <summary>Middle: the direction of legacy NLM MarkDir 3, given with the Retour mode.</summary>
        [LocalizedEnumDisplayName("FlyingDirectionMiddleName")]
        Middle,

        /// <summary>Last: the direction of legacy NLM MarkDir 4, given with the Retour mode.</summary>
        [LocalizedEnumDisplayName("FlyingDirectionLastName")]
        Last,

        /// <summary>Both directions: the flying direction of legacy ZLM direction code 4.</summary>
        [LocalizedEnumDisplayName("FlyingDirectionBidirectionalName")]
        Bidirectional,
    }
}
