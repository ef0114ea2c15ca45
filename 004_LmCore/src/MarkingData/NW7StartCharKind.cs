/*
 * Selects one of four start characters, A through D.
 */
namespace LmCore.MarkingData
{
    public enum NW7StartCharKind
    {
        /// <summary>A</summary>
        A,
        /// <summary>B</summary>
        B,
        /// <summary>C</summary>
        C,
        /// <summary>D</summary>
        D,
    }
}
