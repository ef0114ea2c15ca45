/*
 * String extensions over System.IO.Path that return an empty string where Path would return null.
 */
using System.IO;

namespace LmCore.Utility
{
    public static class PathHelper
	{
        public static string GetFileName(this string filepath)
        {
            return Path.GetFileName(filepath) ?? string.Empty;
        }

        public static string GetFileNameWithoutExtension(this string filepath)
        {
            return Path.GetFileNameWithoutExtension(filepath) ?? string.Empty;
        }

        public static string GetExtension(this string filepath)
        {
            return Path.GetExtension(filepath) ?? string.Empty;
        }

        /// <summary>
        /// Both paths are made absolute, relative ones against the current directory, then compared
        /// ordinally ignoring case, so "a\b" and "A\B" are equal.
        /// </summary>
        public static bool PathEquals(this string path1, string path2)
        {
            var p1 = Path.GetFullPath(path1) ?? string.Empty;
            var p2 = Path.GetFullPath(path2) ?? string.Empty;

            return StringHelper.CompareOrdinalIgnoreCase(p1, p2);
        }
    }
}
