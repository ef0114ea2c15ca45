/*
 * Offers one-shot reads: each helper opens a reader, reads, and disposes it, so the temporary copy
 * is deleted before the detached IniFileData is returned.
 */
namespace LmCore.Conversion.Utilities
{
	internal static class IniFileReaderEx
	{
		internal static IniFileData ReadValue(string path, string section, string key)
		{
			using var reader = new IniFileReader(path);
			return reader.ReadValue(section, key);
		}
		internal static IniFileData ReadAllValues(string path)
		{
			using var reader = new IniFileReader(path);
			return reader.ReadAllValues();
		}
		internal static IniFileData ReadAllValues(System.IO.Stream stream)
		{
			using var reader = new IniFileReader(stream);
			return reader.ReadAllValues();
		}
	}
}
