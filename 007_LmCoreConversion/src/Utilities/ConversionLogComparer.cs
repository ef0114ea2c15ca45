/*
 * Orders conversion log entries, first by Code and then by OldNames split on the configured path
 * delimiter and compared segment by segment. Each segment compares its text before "(" first. When
 * those match, it compares the parenthesized index, numerically if it parses as an int. A single
 * instance is shared through Default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LmData.Properties;

namespace LmCore.Conversion.Utilities
{
	public class ConversionLogComparer : IComparer<FileConversionLog>
	{
		private static ConversionLogComparer defaultInstance;

	    private ConversionLogComparer()
	    {
	    }
		/// <summary>
		/// The instance is created on first access and reused afterwards.
		/// </summary>
		public static ConversionLogComparer Default => defaultInstance ?? (defaultInstance = new ConversionLogComparer());

		public int Compare(FileConversionLog x, FileConversionLog y)
		{
			var result = Comparer<string>.Default.Compare(x.Code, y.Code);
			if(result != 0) return result;

			var delimiters = new[] { Constants.Default.PropertyFullPathDelimiter };
			var xOldNames = x.OldNames.Split(delimiters, System.StringSplitOptions.None).ToList();
			var yOldNames = y.OldNames.Split(delimiters, System.StringSplitOptions.None).ToList();
			var length = System.Math.Max(xOldNames.Count, yOldNames.Count);
			// Pads the shorter list with empty strings, so a path that is a prefix of the other
			// sorts first: "A" against "A" then "B" compares "" with "B" and returns -1.
			xOldNames.AddRange(System.Linq.Enumerable.Repeat(string.Empty, length - xOldNames.Count));
			yOldNames.AddRange(System.Linq.Enumerable.Repeat(string.Empty, length - yOldNames.Count));
			for(var i = 0; i < length; i++) {
				var xName = xOldNames[i];
				var yName = yOldNames[i];
				result = CompareOldName(xName, yName);
				if(result != 0) return result;
			}
			return result;
		}
		public int CompareOldName(string x, string y)
		{
			// Null and empty segments count as equal and sort before any non-empty segment.
			if(string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y)) {
				return 0;
			} else if(!string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y)) {
				return 1;
			} else if(string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y)) {
				return -1;
			}
			// The core is the text before the first "(", so "Item(3)" gives "Item".
			var xCore = x.Substring(0, x.Contains("(") ? x.IndexOf("(") : x.Length);
			var yCore = y.Substring(0, y.Contains("(") ? y.IndexOf("(") : y.Length);
			var result = Comparer<string>.Default.Compare(xCore, yCore);
			if(result != 0) {
				return result;
			} else if(!x.Contains("(") && !y.Contains("(")) {
				return result;
			} else if(x.Contains("(") && !y.Contains("(")) {
				return 1;
			} else if(!x.Contains("(") && y.Contains("(")) {
				return -1;
			}
			// The lazy group takes the text between the first "(" and the next ")".
			var pattern = @"(\()(?<index>.+?)(\))";
			var xIndexString = Regex.Match(x, pattern).Groups["index"].Value;
			var yIndexString = Regex.Match(y, pattern).Groups["index"].Value;
			var xParsed = int.TryParse(xIndexString, out var xIndex);
			var yParsed = int.TryParse(yIndexString, out var yIndex);
			// Parsable indexes compare as numbers, so "Item(2)" precedes "Item(10)". Unparsable
			// ones sort after numeric ones and compare as strings among themselves.
			if(!xParsed && !yParsed) {
				return Comparer<string>.Default.Compare(xIndexString, yIndexString);
			} else if(!xParsed) {
				return 1;
			} else if(!yParsed) {
				return -1;
			}
			return Comparer<int>.Default.Compare(xIndex, yIndex);
		}
	}
}
