using LmCore.MarkingData;

namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    internal partial class ZlmCadSectionConverter
    {
        /// <summary>
        /// Reads one CAD section into its logo: the file name (entry N), the common settings, then
        /// the DXF settings for a DXF file or the VEC settings for any other file. A section
        /// without a file name, or with an entry that does not parse, fails the logo.
        /// </summary>
        private bool OnConvertLogo(FileConversionContext context, LogoObject logoObject, int id)
        {
            string key = ConvertToKey("CAD", id);
            if (!context.InputData.TryGetString(key, "N", out var fileName) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            logoObject.SetDataResourceKey(fileName, false);
            if (!ConvertCommonSettings(context, logoObject, id))
            {
                return false;
            }

            return LmFileTypeExtention.GetFileType(fileName) == LmFileType.DxfFile
                ? ConvertDxfSettings(context, logoObject, id)
                : ConvertVecSettings(context, logoObject, id);
        }
    }
}
