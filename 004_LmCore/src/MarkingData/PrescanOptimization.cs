/*
 * Prescan levels declared in the order Level2, Level1, Level0, with ordinals 0 to 2. Their sort
 * numbers run reversed as 2, 1, 0, and ByObject has none.
 */
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [TypeConverter(typeof(SortedEnumDisplayNameConverter))]
	public enum PrescanOptimization
	{
        [LocalizedEnumDisplayName("RES_PrescanOptimizationLevel2", 2)]
        Level2,
        [LocalizedEnumDisplayName( "RES_PrescanOptimizationLevel1", 1 )]
        Level1,
        [LocalizedEnumDisplayName( "RES_PrescanOptimizationLevel0", 0 )]
        Level0,
        /// <summary>By object.</summary>
        ByObject,
	}
}
