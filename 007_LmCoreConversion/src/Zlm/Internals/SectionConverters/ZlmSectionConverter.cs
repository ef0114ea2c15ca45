/*
 * Base for the ZLM section converters; it uses the shared LmuObjectNumberConverter instance to
 * turn former object numbers into IDs.
 */
using LmCore.Utility;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal abstract class ZlmSectionConverter : SectionConverter
    {
        protected ZlmSectionConverter()
        {
        }

        protected override FormerObjectNumberConverter GetObjectNumberConverter()
        {
            return LmuObjectNumberConverter.GetInstance();
        }
    }
}
