/*
 * Compares two ComponentVersion values field by field: Major decides first, then Minor, then
 * Build. The result is New, Old, Equal or Unknown, seen from the source.
 */
namespace LmCore.Utility
{
    public static class ComponentVersionComparer
    {
        public static VersionCompareResult Compare(this ComponentVersion source, ComponentVersion comparison)
        {
            // A null on either side gives Unknown; because this is an extension method, a null
            // source does not throw.
            if ((null == source) || (null == comparison)) { return VersionCompareResult.Unknown; }

            // 2.0.0 against 1.9.9 is New because Major decides, while 1.2.3 against 1.2.5 is Old
            // because only Build differs.
            VersionCompareResult majorResult = Compare(source.Major, comparison.Major);
            if (VersionCompareResult.Equal != majorResult) { return majorResult; }

            VersionCompareResult minorResult = Compare(source.Minor, comparison.Minor);
            if (VersionCompareResult.Equal != minorResult) { return minorResult; }

            return Compare(source.Build, comparison.Build);
        }

        private static VersionCompareResult Compare(uint source, uint comparison)
        {

            if (source > comparison)
            {
                return VersionCompareResult.New;
            }
            else if (source < comparison)
            {
                return VersionCompareResult.Old;
            }

            return VersionCompareResult.Equal;
        }
    }
}
