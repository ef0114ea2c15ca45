/*
 * Collects string helpers: unique-name generation, length checks for entered names, and message
 * lookup by error code with '{n}' placeholder substitution. It also holds full-width/half-width
 * and Shift-JIS conversions plus small parsing and formatting helpers. The checks and message
 * builders share FindStringResource, which reads the main resource table, can also read a
 * system-reserved table, and returns an empty string instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LmCore.Exceptions;

namespace LmCore.Utility
{
	public static class StringHelper
	{
		private const char SPACE = (char)0x20;
		private const char QUOTATION_MARK = (char)0x22;
		private const char APOSTROPHE = (char)0x27;
		private const char REVERSE_SOLIDUS = (char)0x5C;
		private const char GRAVE_ACCENT = (char)0x60;
		internal const char TILDE = (char)0x7E;
		private const char LEFT_SINGLE_QUOTATION_MARK = '‘';
		private const char RIGHT_SINGLE_QUOTATION_MARK = '’';
		private const char RIGHT_DOUBLE_QUOTATION_MARK = '”';
		private const char IDEOGRAPHIC_SPACE = '　';
		private const char FULLWIDTH_MACRON = '￣';
		private const char FULLWIDTH_YEN_SIGN = '￥';

		// 与えられた文字列にインデックスを付加て、リスト中には存在しない文字列を返却する
		public static string CreateUniqueName(
			string candidate, List<string> otherNames)
		{
			// 指定された名称がリスト中に存在しない場合は、名称を返却
			if (otherNames.FirstOrDefault(name => name == candidate) == null)
			{
				// Names are compared with ==, so the comparison is ordinal; a null otherNames
				// makes FirstOrDefault throw ArgumentNullException.
				return candidate;
			}

			// 名称に " (数字)"が付与されている場合は除去して再検索
			var regex = @" \((?<num>[\d]+)\)";
			var match = Regex.Match(candidate, regex);
			if (match.Success)
			{
				// Every ' (digits)' group is removed, not only a trailing one, and the stripped
				// name is checked from the start again; if 'Obj (5)' is taken, the retry uses
				// 'Obj', which is returned unchanged when free.
				candidate = Regex.Replace(candidate, regex, string.Empty);
				return CreateUniqueName(candidate, otherNames);
			}

			// 同名称で使用されているインデックスを収集する
			HashSet<int> indices = new HashSet<int>();
			foreach (string name in otherNames)
			{
				// The lookbehind takes the digits that follow the candidate plus ' (' in each
				// name; only the first match in each name is used.
				MatchCollection matchColection = Regex.Matches(name, @"(?<=" + Regex.Escape(candidate) + @" \()\d+");
				if (matchColection.Count != 0)
				{
					var groups = matchColection[0].Groups;
					string number = groups[0].Value;
					int num;
					if (int.TryParse(number, out num))
					{
						indices.Add(num);
					}
				}
			}

			// 末尾に " (未使用の最小の数値)"を付与した名称を返却する
			int index = 1;
			// Example: candidate 'Obj' with otherNames 'Obj', 'Obj (1)', 'Obj (3)' gives indices
			// {1, 3}; the loop finds 1 used and 2 free, so the result is 'Obj (2)'. With no
			// numbered names the result is 'Obj (1)'.
			if (0 < indices.Count)
			{
				int min = 1;
				int max = indices.Max();
				bool find = false;
				for (int i = min; i < max; i++)
				{
					if (!indices.Contains(i))
					{
						index = i;
						find = true;
						break;
					}
				}

				// No gap below the largest index, e.g. {1, 2}, so the number after it is used
				// ('Obj (3)'); Math.Min keeps max + 1 from overflowing int.
				if (!find)
				{
					max = Math.Min(max, int.MaxValue - 1);
					index = max + 1;
				}
			}

			candidate += " (" + index + ")";
			return candidate;
		}

		// ファイル名の有効性をチェックする
		public static bool CheckValidMarkingFileName(string name, out string errorMessage)
		{
			// 未入力はエラー
			if (string.IsNullOrEmpty(name))
			{
				// Null or empty fails only in this check; the object and marker name checks treat
				// null as empty and accept it.
				errorMessage = GetErrorMessage("E2028", LmData.Properties.Resources.Filename);
				return false;
			}

			// ファイル名は上限文字数まで
			var nameLength = int.Parse(LmData.Properties.Resources.FileNameMax);
			// The limit comes from a string resource read with int.Parse, which throws if that
			// text is not an integer.
			if (!IsAllowedStringLength(name, nameLength))
			{
				errorMessage = GetErrorMessage("E2105", nameLength.ToString());
				return false;
			}

			errorMessage = string.Empty;
			return true;
		}

		// オブジェクト名の有効性をチェックする
		public static bool CheckValidObjectName(string name, out string errorMessage)
		{
			// オブジェクト名は上限文字数まで
			var objectNameLength = int.Parse(LmData.Properties.Resources.ObjectNameMax);
			if (!IsAllowedStringLength(name, objectNameLength))
			{
				errorMessage = GetErrorMessage("E2105", objectNameLength.ToString());
				return false;
			}

			errorMessage = string.Empty;
			return true;
		}

		// マーカー名の有効性をチェックする
		public static bool CheckValidMarkerName(string markerName, out string errorMessage)
		{
			var markerNameLength = int.Parse(LmData.Properties.Resources.MarkerNameMax);

			if (!IsAllowedStringLength(markerName, markerNameLength))
			{
				string mainErrorCode = "E2105";
				errorMessage = GetErrorMessage(mainErrorCode, markerNameLength.ToString());
				return false;
			}

			errorMessage = string.Empty;
			return true;
		}

		// エラーコードを取得
		public static string GetMainErrorCode(int errorCode)
		{
			// D03 pads to at least three digits: 5 gives 'E005', 1234 gives 'E1234'.
			return "E" + errorCode.ToString("D03");
		}

		// エラーコードを"xxx(xxx)"で作成
		public static string GetDisplayErrorCode(string mainErrorCode, uint subErrorCode)
		{
			string result = mainErrorCode;

			// A zero sub-code means none: ('E2105', 0) gives 'E2105', and ('E2105', 3) gives
			// 'E2105(3)'.
			if (subErrorCode != 0)
			{
				// "xxx(xxx)"形式でエラーコードを表示する
				result += "(" + subErrorCode + ")";
			}

			return result;
		}


		// エラーコード(E1000)からリソースを検索してエラーメッセージを作成する
		public static string GetErrorMessage(this string key, params string[] args)
		{
			string resultMessage = string.Empty;

			if (!string.IsNullOrEmpty(key))
			{
				// Error用文字列取得
				string resourceStr = FindStringResource(key, false);

				// 検索結果あり
				if (!string.IsNullOrEmpty(resourceStr))
				{
					// メッセージ置き換え
					resultMessage = ReplaceMessage(resourceStr, args);
				}
			}

			return resultMessage;
		}

		// エラーコード(E1000)からリソースを検索してエラーメッセージを作成する
		public static string GetErrorMessage(string key, uint subErrorCode, params string[] args)
		{
			string resultMessage = string.Empty;

			if (!string.IsNullOrEmpty(key))
			{
				string resourceStr = null;

				// サブエラーコードが0の場合はサブエラーコードのチェックを行わない
				if (subErrorCode != 0)
				{
					// サブエラーコードと一致するメッセージを取得
					string keyName = string.Format("{0}_{1}", key, subErrorCode);
					// The sub-code key, e.g. 'E2105_3', is tried first; if that resource is
					// missing or empty, the plain key is looked up.
					resourceStr = FindStringResource(keyName, false);
				}

				// サブエラーコードの検索結果なし
				if (string.IsNullOrEmpty(resourceStr))
				{
					// メインエラーコードと一致するメッセージを取得
					resourceStr = FindStringResource(key, false);
				}

				// 検索結果あり
				if (!string.IsNullOrEmpty(resourceStr))
				{
					// メッセージ置き換え
					resultMessage = ReplaceMessage(resourceStr, args);
				}
			}

			return resultMessage;
		}

		public static string GetReleaseErrorMessage(string key, params string[] args)
		{
			string resultMessage = string.Empty;
			if (!string.IsNullOrEmpty(key))
			{
				// 解除メッセージを検索する
				string releaseKey = string.Format("{0}_Release", key);
				// Release texts are stored under the key plus '_Release'; there is no fallback to
				// the plain key.
				string resourceStr = FindStringResource(releaseKey, false);

				// 検索結果あり
				if (!string.IsNullOrEmpty(resourceStr))
				{
					// メッセージ置き換え
					resultMessage = ReplaceMessage(resourceStr, args);
				}
			}

			return resultMessage;
		}

		// メッセージ内の"{数字}"を引数の文字列の値に置き換える
		public static string ReplaceMessage(string resultMessage, params string[] args)
		{
			if (!string.IsNullOrEmpty(resultMessage))
			{
				if (args != null)
				{
					for (int i = 0; i < args.Length; ++i)
					{
						// Placeholders are replaced by position, so args[0] fills '{0}'. A
						// placeholder with no argument stays in the text, and a null argument
						// removes its placeholder because string.Replace treats null as empty.
						resultMessage = resultMessage.Replace("{" + i + @"}", args[i]);
					}
				}
			}
			else
			{
				resultMessage = string.Empty;
			}

			return resultMessage;
		}

		// 名称から " (xxx)" を取り除いた文字列を返す
		internal static string GetBaseName(string target)
		{
			// Every ' (...)' group is removed, e.g. 'Mark (copy) (2)' gives 'Mark'; a null target
			// makes Regex.Replace throw.
			return Regex.Replace(target, @" \([^\)]+\)", string.Empty);
		}

		/// <summary>
		/// 文字列が指定された文字数を超えないかどうか
		/// 値が NULL の場合は空文字列として扱います
		/// </summary>
		/// <param name="target">
		/// 検査対象の文字列
		/// 値が NULL の場合は空文字列として扱います
		/// </param>
		/// <param name="limitLength">許容される文字数</param>
		/// <returns>
		/// 文字数が超えない場合  :  true
		/// 文字数が超えた場合      :  false
		/// </returns>
		public static bool IsAllowedStringLength(string target, int limitLength)
		{
			var safeTarget = target ?? string.Empty;
			// Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
			// counts as two.
			if (safeTarget.Length > limitLength)
			{
				return false;
			}

			return true;
		}

		public static bool HasWindowsReservedKeyword(string fileName)
		{
			var invalidPatterns = new[]
			{
				@"^AUX$",
				@"^COM[1-9]$",
				@"^CON$",
				@"^LPT[1-9]$",
				@"^NUL$",
				@"^PRN$",
			};

			// The patterns are anchored, so they match only a whole name: 'com1' or ' NUL '
			// matches, 'CON.txt' does not.
			return HasReservedKeyword(fileName, invalidPatterns);
		}

		public static bool HasReservedKeyword(string target, string[] invalidPatterns)
		{
			foreach (var pattern in invalidPatterns)
			{
				var regex = new Regex(pattern, RegexOptions.IgnoreCase);
				// The target is trimmed and matched ignoring case; a null target throws on Trim.
				if (regex.IsMatch(target.Trim()))
				{
					return true;
				}
			}

			return false;
		}

		// 文字コード変換
		internal static int ConvertCharacterCode(int target, Encoding source, Encoding dest)
		{
			// The int is split into four bytes in machine byte order, decoded with source and
			// re-encoded with dest; the first four result bytes are read back, so a result shorter
			// than four bytes makes ToInt32 throw.
			byte[] source_bytes = BitConverter.GetBytes(target);
			string source_string = source.GetString(source_bytes);
			return BitConverter.ToInt32(dest.GetBytes(source_string), 0);
		}

		// 全角文字列を半角文字列に変換する（特殊文字以外は英数記号のみ）
		internal static string FullwidthToHalfwidth(this string s)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);

			foreach (char c in s)
			{
				char a = c;
				// The six special cases are checked before the range rule; the rest of U+FF01 to
				// U+FF5E maps to ASCII by subtracting 0xFEE0, e.g. 'Ａ' (0xFF21) gives 'A' (0x41).
				switch (c)
				{
					case LEFT_SINGLE_QUOTATION_MARK:
						a = GRAVE_ACCENT;
						break;
					case RIGHT_SINGLE_QUOTATION_MARK:
						a = APOSTROPHE;
						break;
					case RIGHT_DOUBLE_QUOTATION_MARK:
						a = QUOTATION_MARK;
						break;
					case IDEOGRAPHIC_SPACE:
						a = SPACE;
						break;
					case FULLWIDTH_MACRON:
						a = TILDE;
						break;
					case FULLWIDTH_YEN_SIGN:
						a = REVERSE_SOLIDUS;
						break;
					default:
						if (0xFF01 <= c && c <= 0xFF5E)
						{
							a = (char)(c - 0xFEE0);
						}

						break;
				}

				sb = sb.Append(a);
			}

			return sb.ToString();
		}

		// 半角文字列を全角文字列に変換する（特殊文字以外は英数記号のみ）
		internal static string HalfwidthToFullwidth(this string s)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);

			foreach (char c in s)
			{
				char a = c;
				switch (c)
				{
					case SPACE:
						a = IDEOGRAPHIC_SPACE;
						break;
					case QUOTATION_MARK:
						a = RIGHT_DOUBLE_QUOTATION_MARK;
						break;
					case APOSTROPHE:
						a = RIGHT_SINGLE_QUOTATION_MARK;
						break;
					case REVERSE_SOLIDUS:
						a = FULLWIDTH_YEN_SIGN;
						break;
					case GRAVE_ACCENT:
						a = LEFT_SINGLE_QUOTATION_MARK;
						break;
					case TILDE:
						a = FULLWIDTH_MACRON;
						break;
					default:
						// Other printable ASCII is shifted up by 0xFEE0, e.g. 'A' gives 'Ａ'; the
						// special characters above take their listed symbols, and anything else,
						// control characters included, is copied unchanged.
						if ('!' <= c && c <= '~')
						{
							a = (char)(c + 0xFEE0);
						}

						break;
				}

				sb = sb.Append(a);
			}

			return sb.ToString();
		}

		// Shift-JISをJISへ変換する
		internal static int ConvertSJIStoJIS(int target)
		{
			int hi = target >> 8;
			int lo = target & 0xFF;

			// Only codes with lead byte 0x81 to 0xFC and trail byte 0x40 to 0xFC except 0x7F are
			// converted; all other input returns 0, as does lead byte 0xF0 with a trail byte up to
			// 0x7E.
			if (0x81 <= hi && hi <= 0xFC && 0x40 <= lo && lo <= 0xFC && lo != 0x7F)
			{
				if (hi == 0xF0 && 0x40 <= lo && lo <= 0x7E)
				{
					return 0;
				}

				// Example: 0x889F has hi = 0x88 and lo = 0x9F, so hi becomes 0x110 − 0xE0 = 0x30
				// and lo becomes 0x9F − 0x7E = 0x21, giving 0x3021.
				if (hi <= 0x9F)
				{
					if (lo < 0x9F)
					{
						hi = (hi << 1) - 0xE1;
					}
					else
					{
						hi = (hi << 1) - 0xE0;
					}
				}
				else
				{
					if (lo < 0x9F)
					{
						hi = (hi << 1) - 0x161;
					}
					else
					{
						hi = (hi << 1) - 0x160;
					}
				}

				if (lo < 0x7F)
				{
					lo -= 0x1F;
				}
				else if (lo < 0x9F)
				{
					lo -= 0x20;
				}
				else
				{
					lo -= 0x7E;
				}

				return (hi << 8) | lo;
			}
			return 0;
		}

		// システム時刻と番号から名称を作成する
		public static string CreateNameFromSystemTime(int num)
		{
			System.DateTime dt;
			dt = System.DateTime.Now;
			// The number is padded to four digits after the timestamp, so num 7 ends the name with
			// '_TrueType_0007'.
			string name = dt.ToString("yyMMddHHmmss") + "_TrueType_" + num.ToString("0000");

			return name;
		}

		public static bool CompareOrdinal(this string strA, string strB)
		{
			// Two null strings compare equal here, and null never equals a non-null string.
			return string.Compare(strA, strB, StringComparison.Ordinal) == 0;
		}

		public static bool CompareOrdinalIgnoreCase(this string strA, string strB)
		{
			return string.Compare(strA, strB, StringComparison.OrdinalIgnoreCase) == 0;
		}


		public static string FindStringResource(this string key, bool searchSysRsv)
		{
			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}

			var str = LmData.Properties.Resources.ResourceManager.GetString(key);
			if (str == null)
			{
				// The system-reserved table is read only when the main table lacks the key and
				// searchSysRsv is true; a key missing from both gives an empty string.
				if (searchSysRsv)
				{
					// システム予約資源を探ってみる
					str = LmData.Properties.SystemReserveResource.ResourceManager.GetString(key);
				}

				if (str == null)
				{
					// それでもダメなら、空文字を返す
					str = string.Empty;
				}
			}

			return str;
		}

		/// <summary>
		/// エラーの情報を書式化された文字列に変換する
		/// </summary>
		/// <param name="ex">エラー情報を保持しているException</param>
		/// <returns>変換された情報</returns>
		/// <exception cref="ArgumentNullException">引数がnullの場合</exception>
		public static string BuildErrorMessage(LaserMarkerException ex)
		{
			ThrowIf.Null(ex, nameof(ex));

			var errMsg = new System.Text.StringBuilder();
			errMsg = errMsg.Append(GetDisplayErrorCode(ex.Code, ex.SubErrorCode));
			// An empty code text adds no blank first line; the message and the optional release
			// text follow on separate lines.
			if (0 < errMsg.Length)
			{
				errMsg = errMsg.AppendLine();
			}

			errMsg = errMsg.Append(ex.Message);

			if (!string.IsNullOrEmpty(ex.ReleaseMsg))
			{
				errMsg = errMsg.AppendLine().Append(ex.ReleaseMsg);
			}

			return errMsg.ToString();
		}

		public static string Truncate(
			this string text,
			int maxLength = 20,
			string ellipsis = "...")
		{
			if (string.IsNullOrEmpty(text) || (text.Length <= maxLength))
			{
				return text;
			}
			// The ellipsis comes after maxLength characters, so the result is longer than
			// maxLength: 'abcdefghij'.Truncate(4) gives 'abcd...'. Null and empty text come back
			// unchanged.
			return $"{text.Substring(0, maxLength)}{ellipsis}";
		}

		public static IEnumerable<uint> SplitAsUInt(
			this string text,
			string separator,
			int maxLength)
		{
			// Text without the separator, even a single number such as '5', gives an empty
			// sequence.
			if (string.IsNullOrEmpty(text)
				|| (text.Contains(separator) == false))
			{
				return Enumerable.Empty<uint>();
			}
			var values = new List<uint>();

			var tokens = text.Split(new[] { separator }, StringSplitOptions.None);
			foreach (var token in tokens)
			{
				// One empty or non-numeric token discards the whole result, e.g. '1,,2' gives
				// nothing.
				if (string.IsNullOrEmpty(token) || (uint.TryParse(token, out var num) == false))
				{
					return Enumerable.Empty<uint>();
				}
				values.Add(num);
				// Parsing stops once maxLength values are collected, so later tokens are not
				// checked: '1,2,x' with maxLength 2 gives [1, 2]. A maxLength of 0 or less never
				// matches, so every token is parsed.
				if (maxLength == values.Count)
				{
					break;
				}
			}

			return values;
		}
	}
}
