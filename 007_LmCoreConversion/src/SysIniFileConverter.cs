/*
 * Reads system settings by running the section converters that a derived class builds against the
 * target root file and environment. It logs under file number -1 and name Env, and returns the
 * font files those converters collected.
 */
using LmCore.MarkingData;
using System.Collections.Generic;
using System.Linq;


namespace LmCore.Conversion
{
    internal abstract class SysIniFileConverter : CompatibleFileConverter
    {
        public IEnumerable<ResourceFile> Read(FileConversionContext context, string fontDirPath)
        {
            var converters = this.BuildConverters(fontDirPath);

            var targets = new SectionConverterTargets(context.TargetRootFile, context.TargetEnvironment);
            context.Logger2.BeginFileConversion(-1, "Env");
            try {
                this.DoConvert(converters, context, targets);
            } finally {
                context.Logger2.EndFileConvertion();
            }
            var fontFiles = targets.FontFiles.ToArray();

            return fontFiles;
        }

        #region methods
        protected abstract IEnumerable<SectionConverter> BuildConverters(string fontDirPath);

        protected override void LogUnsupportedSections(FileConversionContext context)
        {
            // The patterns are anchored, so only sections named exactly Image or Language are
            // reported as not converted.
            if (0 < context.InputData.FindSections("^Image$").Count()) {
                context.Logger2.LogNotConversionTarget("Image section");
            }
            if (0 < context.InputData.FindSections("^Language$").Count()) {
                context.Logger2.LogNotConversionTarget("Language section");
            }
        }
        #endregion
    }
}
