/*
 * Reads a text resource embedded in an assembly as UTF-8. It returns an empty string when the
 * assembly is null or the name is null or empty.
 */
using System.IO;
using System.Reflection;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal static class EmbeddedTextFileReader
    {
        internal static string ReadTextFile(this Assembly asm, string resName)
        {
            if (null == asm || string.IsNullOrEmpty(resName))
            {
                return string.Empty;
            }

            using (var stream = asm.GetManifestResourceStream(resName))
            using (var reader = new StreamReader(stream, EncodingBox.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
