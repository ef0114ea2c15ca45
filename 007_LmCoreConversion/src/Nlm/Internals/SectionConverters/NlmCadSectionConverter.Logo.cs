using LmCore.MarkingData;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
    internal partial class NlmCadSectionConverter
    {
        /// <summary>
        /// Reads one CAD section into its logo: the file name (entry N), the common settings, then
        /// the DXF settings for a DXF file or the VEC settings for any other file. A section
        /// without a file name fails the logo.
        /// </summary>
        private bool OnConvertLogo(FileConversionContext context, LogoObject logoObject, int id)
        {
            var sectionKey = ConvertToKey("CAD", id);
            if (!context.InputData.TryGetString(sectionKey, "N", out var fileName) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            logoObject.SetDataResourceKey(fileName, false);
            ConvertCommonSettings(context, logoObject, id);
            if (LmFileTypeExtention.GetFileType(fileName) == LmFileType.DxfFile)
            {
                ConvertDxfSettings(context, logoObject, id);
            }
            else
            {
                ConvertVecSettings(context, logoObject, id);
            }

            return true;
        }
    }
}
