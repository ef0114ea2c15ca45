using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Xml
{
    /// <summary>
    /// The settings of the target marker that decide which properties of a marking file are
    /// written to or read from XML: the flying modes and the platform compatible mode.
    /// </summary>
    public class TargetDependentContext
    {
        /// <summary>
        /// Gets or sets the common flying mode, used unless the marking file overrides it.
        /// </summary>
        public FlyingModeOptions FlyingMode { get; set; }

        /// <summary>
        /// Gets or sets the common flying trigger mode, used unless the marking file overrides it.
        /// </summary>
        public FlyingTriggerOptions FlyingTriggerMode { get; set; }

        /// <summary>
        /// Gets or sets the platform compatible mode.
        /// </summary>
        public PlatformCompatibleMode PlatformCompatibleMode { get; set; }

        /// <summary>
        /// The file's own flying mode where its flying setting overrides the mode, otherwise the
        /// common one.
        /// </summary>
        internal FlyingModeOptions ResolveFlyingMode(MarkingFile markFile)
        {
            var individual = markFile?.FlyingSetting;
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Mode))
            {
                return individual.Mode;
            }

            return FlyingMode;
        }

        /// <summary>
        /// The file's own trigger mode where its flying setting overrides the trigger, otherwise
        /// the common one.
        /// </summary>
        internal FlyingTriggerOptions ResolveFlyingTriggerMode(MarkingFile markFile)
        {
            var individual = markFile?.FlyingSetting;
            if (individual != null && individual.OverrideFlags.HasFlag(FlyingOverrideFlagOptions.Trigger))
            {
                return individual.Trigger;
            }

            return FlyingTriggerMode;
        }
    }

    /// <summary>
    /// What <see cref="XMarkFileReader"/> needs to read a marking file, and what it reports back.
    /// </summary>
    public class XMarkFileReadContext : TargetDependentContext
    {
        /// <summary>
        /// Gets the format version written in the file that was read.
        /// </summary>
        public string ReadingSpecVersion { get; internal set; }
    }

    /// <summary>
    /// What <see cref="XMarkFileWriter"/> needs to write a marking file.
    /// </summary>
    public class XMarkFileWriteContext : TargetDependentContext
    {
        /// <summary>
        /// Gets or sets the marking file to write.
        /// </summary>
        public MarkingFile MarkFile { get; set; }

        /// <summary>
        /// Gets or sets the function limits of the target model.
        /// </summary>
        public IFunctionLimitChecker FuncLimChecker { get; set; }
    }
}
