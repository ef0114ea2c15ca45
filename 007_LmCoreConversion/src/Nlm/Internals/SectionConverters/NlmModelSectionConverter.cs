/*
 * Exposes static helpers that read the "Model" section's name and type, with fallbacks "LP-V10"
 * and 72. The converter has no priorities, and its OnInitialize and OnConvert throw
 * InvalidOperationException if they are ever invoked.
 */
using LmCore.Conversion.Utilities;

namespace LmCore.Conversion.Nlm.Internals.SectionConverters
{
	internal class NlmModelSectionConverter : NlmSectionConverter
	{
		internal override int? InitializationPriority => null;

		internal override int? ConversionPriority => null;

		internal static string GetNameFromFile(string path)
		{
			// Only the Model/Name entry is read from the file at the path, and the result is
			// passed on to GetName.
			var value = IniFileReaderEx.ReadValue(path, "Model", "Name");
			return GetName(value);
		}

		internal static string GetName(IniFileData inputData)
		{
			return inputData.GetString("Model", "Name", "LP-V10");
		}

		internal static int GetType(IniFileData inputData)
		{
			return inputData.GetInt32("Model", "Type", 72);
		}

		protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
		{
			// 呼ばれてはいけないが一応。
			throw new System.InvalidOperationException("呼び出し不可");
		}

		protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
		{
			// 呼ばれてはいけないが一応。
			throw new System.InvalidOperationException("呼び出し不可");
		}
	}
}
