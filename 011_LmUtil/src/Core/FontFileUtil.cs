/*
 * Turns a font slot display name into a slot number. Named slots from Constants.Default match
 * case-insensitively; any other name must be a number in the original-slot range, and anything
 * else gives UnknownSlotNo.
 */
using LmCore.Utility;
using LmData.Properties;

namespace LmUtil.Core
{
internal class FontFileUtil
{
    private const int OrigFontSlotNoMaxTextLength = 2;

    internal const int UnknownSlotNo = -1;

    internal static int ToFontSlotNo(string displayName)
    {
        if (StringHelper.CompareOrdinalIgnoreCase(Constants.Default.FontSlotName2D, displayName))
        {
            return Constants.Default.FontSlotNo2D;
        }
        else if (StringHelper.CompareOrdinalIgnoreCase(Constants.Default.FontSlotNameUSER, displayName))
        {
            return Constants.Default.FontSlotNoUSER;
        }
        else if (StringHelper.CompareOrdinalIgnoreCase(Constants.Default.FontSlotNameJIS1, displayName))
        {
            return Constants.Default.FontSlotNoJIS1;
        }
        else if (StringHelper.CompareOrdinalIgnoreCase(Constants.Default.FontSlotNameJIS2, displayName))
        {
            return Constants.Default.FontSlotNoJIS2;
        }
        else if (StringHelper.CompareOrdinalIgnoreCase(Constants.Default.FontSlotNameGB1, displayName))
        {
            return Constants.Default.FontSlotNoGB1;
        }
        else if (StringHelper.CompareOrdinalIgnoreCase(Constants.Default.FontSlotNameGB2, displayName))
        {
            return Constants.Default.FontSlotNoGB2;
        }

        int fontSlotNo;
        // The number must lie in FontSlotNoOrigMin..FontSlotNoOrigMax and be written in at most 2
        // characters. For example, 05 passes the length test, but 005 gives -1 even when 5 is in
        // range.
        if (int.TryParse(displayName, out fontSlotNo))
        {
            if ((Constants.Default.FontSlotNoOrigMin <= fontSlotNo) && (fontSlotNo <= Constants.Default.FontSlotNoOrigMax) && (displayName.Length <= OrigFontSlotNoMaxTextLength))
            {
                return fontSlotNo;
            }
        }

        return UnknownSlotNo;
    }
}
}
