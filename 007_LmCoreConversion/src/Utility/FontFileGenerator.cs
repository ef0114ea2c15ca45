using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// Makes the missing half of a font resource: the inner .fonx file from a .fon file, or the
    /// .fon file from a .fonx file, written to the given directory.
    /// </summary>
    public class FontFileGenerator
    {
        private static FontFileGenerator instance;

        private FontFileGenerator()
        {
        }

        /// <summary>
        /// Returns the single instance.
        /// </summary>
        public static FontFileGenerator GetInstance()
        {
            return instance ?? (instance = new FontFileGenerator());
        }

        /// <summary>
        /// Converts <paramref name="fontFilePath"/> into the other font format in
        /// <paramref name="outputDir"/>, under the same base name.
        /// </summary>
        /// <param name="fontFilePath">The .fon or .fonx file.</param>
        /// <param name="outputDir">The directory the converted file is written to.</param>
        /// <param name="slotKey">The font slot key; it decides the 2D and GB18030 modes.</param>
        /// <param name="filePath">The path of the .fon file of the resource.</param>
        /// <param name="innerFilePath">The path of the .fonx file of the resource.</param>
        /// <returns>True when the conversion succeeded.</returns>
        public bool Generate(string fontFilePath, string outputDir, string slotKey, out string filePath, out string innerFilePath)
        {
            var baseName = Path.GetFileNameWithoutExtension(fontFilePath);
            var is2d = FontSlot.Is2dFont(slotKey);
            var isGb = FontSlot.IsGbFont(slotKey);
            if (LmFileTypeExtention.IsValidHiddenFileExtension(LmFileType.FontFile, Path.GetExtension(fontFilePath)))
            {
                innerFilePath = fontFilePath;
                filePath = Path.Combine(outputDir, baseName + LmFileType.FontFile.GetFileExtension(false));
                return FontConverter.ConvertFonxToFon(innerFilePath, filePath, is2d, isGb);
            }

            filePath = fontFilePath;
            innerFilePath = Path.Combine(outputDir, baseName + LmFileType.FontFile.GetFileExtension(true));
            return FontConverter.ConvertFonToFonx(filePath, innerFilePath, is2d, isGb);
        }
    }
}
