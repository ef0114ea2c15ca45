namespace LmCore.MarkingData
{
	using LmCore.Utility;

	/// <summary>
	/// 位置確認画面の表示状態
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum GuideViewMode
	{
        /// <summary>
        /// The values are implicit (0 to 3), so reordering renumbers them. This is the only mode
        /// tied to a function limit key.
        /// </summary>
        [LocalizedEnumDisplayName("DualPointViewName")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_DUALPOINT)]
        DUAL_POINT,

        [LocalizedEnumDisplayName("MaringDataViewName")]
        DATA_VIEW,

        [LocalizedEnumDisplayName("MarkingAreaViewName")]
        AREA_VIEW,

        [LocalizedEnumDisplayName("WorkImageViewName")]
        WORK_VIEW,

        /// <summary>Always shown.</summary>
        Always,

        /// <summary>External.</summary>
        External,

        /// <summary>One drawing.</summary>
        OneDarw,

        /// <summary>One guide drawing.</summary>
        GuideOneDarw,

        /// <summary>Origin spot piece guide.</summary>
        OriginSpotPieceGuide,

        /// <summary>Spot piece guide with the laser off.</summary>
        LaserOffSpotPieceGuide,

        /// <summary>No mode chosen.</summary>
        NONE,
	}
}
