using System.ComponentModel;

using LmCore;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Defines control content type (ControlContentType).
    /// </summary>
    [TypeConverter(typeof(SortedEnumDisplayNameConverter))]
    public enum ControlContentType
    {
        /// <summary>
        /// The second arguments order FileSelect 0, FileSelectBySpecifyFileNo 1, ObjectSend 2 for
        /// the sorted converter, unlike the numeric values 0, 2, 1.
        /// </summary>
        [LocalizedEnumDisplayName("FileSelectName", 0)]
        FileSelect = 0,

        [LocalizedEnumDisplayName("ObjectSendName", 2)]
        ObjectSend = 1,

        [LocalizedEnumDisplayName("RES_FileSelectBySpecifyFileNoName", 1)]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1400_1)]
        FileSelectBySpecifyFileNo = 2,

        /// <summary>Object number (marker code 0 and others).</summary>
        ObjNum = 3,

        /// <summary>Part of a string, written as 0.</summary>
        StringPart = 4,

        /// <summary>Number in brackets, written as 1.</summary>
        NumberInBrackets = 5,

        /// <summary>Number after a separator, written as 2.</summary>
        NumberAfterSeparator = 6,

        /// <summary>String cut out.</summary>
        StringCutOut = 7,

        /// <summary>Type 00.</summary>
        v00 = 8,

        /// <summary>Type 10.</summary>
        v10 = 9,
    }
}
