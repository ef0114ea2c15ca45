using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Xml
{
    /// <summary>
    /// What the XML readers and writers ask of a marking file or group beyond its own members.
    /// </summary>
    internal static class MarkingDataExtensions
    {
        /// <summary>
        /// Gives a newly created marking file the settings every marking file carries, each at its
        /// defaults, so that values read from XML overwrite them.
        /// </summary>
        internal static void ResolveDefaultSettings(this MarkingFile file, IFunctionLimitChecker funcLimChecker)
        {
            file.AddDirect(new LaserBaseSetting(file, funcLimChecker));
            file.AddDirect(new ExternalOffsetSetting(file));
            file.AddDirect(new GeneralSetting(file));
            file.AddDirect(new FunctionRankSetting(file));
            file.AddDirect(new FlyingSetting(file));
            file.AddDirect(new FinderSetting(file));
        }

        /// <summary>
        /// Gives a newly created object group its step and repeat setting at its defaults.
        /// </summary>
        internal static void ResolveDefaultSettings(this ObjectGroup group)
        {
            group.AddDirect(new StepRepeatSetting(group));
        }

        /// <summary>
        /// True when the file's general setting uses the 3D mode.
        /// </summary>
        internal static bool Is3DMode(this MarkingFile file)
        {
            return file?.FindGeneralSetting()?.Is3DMode ?? false;
        }

        /// <summary>
        /// True when the file's general setting keeps the level 1 text kerning.
        /// </summary>
        internal static bool IsKerningLevel1(this MarkingFile file)
        {
            return file?.FindGeneralSetting()?.FormerTextKerning == TextKerning.Level1;
        }
    }
}
