/*
 * Holds INI data in memory as section names mapped to key/value dictionaries. Instances come from
 * dictionaries or other instances and can be merged, searched by regular expression, renamed,
 * pruned and read as strings, integers or any type with a TypeDescriptor converter. Lookups on a
 * missing section or key return defaults or false rather than throwing, except TryParse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tx = System.ComponentModel;

namespace LmCore.Conversion.Utilities
{
	internal class IniFileData
	{
		private readonly IDictionary<string, IDictionary<string, string>> values;

		public IniFileData(IDictionary<string, IDictionary<string, string>> source)
		{
			// Only the outer dictionary is copied; the section dictionaries remain the same
			// objects as in source, so edits to entries show through both.
			values = (source == null) ? new Dictionary<string, IDictionary<string, string>>() : new Dictionary<string, IDictionary<string, string>>(source);
		}
		/// <summary>
		/// A null original gives an empty instance, and section dictionaries stay shared with the
		/// original.
		/// </summary>
		public IniFileData(IniFileData orig) : this(orig == null ? null : orig.values) {}

		/// <summary>
		/// Existing data wins: missing sections are added whole, and existing sections only gain
		/// keys they lack.
		/// </summary>
		public void Merge(IniFileData data)
		{
			if(data == null) return;
			foreach (var pair in data.values) {
				if(!values.ContainsKey(pair.Key)) {
					// The added section dictionary is the other instance's object, not a copy.
					values.Add(pair);
				} else {
					var item = values[pair.Key];
					foreach(var entry in pair.Value) {
						if(!item.ContainsKey(entry.Key)) item.Add(entry);
					}
				}
			}
		}
		public bool IsEmpty() { return (1 > values.Keys.Count); }

		public IEnumerable<string> FindSections(string pattern)
		{
			// The pattern is not anchored, so "Sec" also matches "MySection".
			var matcher = new Regex(pattern);
			return values.Keys.Where(k => matcher.IsMatch(k)).ToArray();
		}
		public IEnumerable<string> FindEntries(string section, string pattern)
		{
			if(!values.ContainsKey(section)) return Enumerable.Empty<string>();
			var matcher = new Regex(pattern);
			// The matches are copied to an array, so callers can remove or rename while
			// enumerating the result.
			return values[section].Keys.Where(k => matcher.IsMatch(k)).ToArray();
		}
		public void RemoveSection(string section)
		{
			if(values.ContainsKey(section)) {
				values.Remove(section);
			}
		}
		public void RenameSection(string oldSectionName, string newSectionName)
		{
			if(values.ContainsKey(oldSectionName)) {
				// The renamed section gets a fresh dictionary, detaching it from any instance that
				// shared the old one.
				var orig = new Dictionary<string, string>(values[oldSectionName]);
				values.Remove(oldSectionName);
				values.Add(newSectionName, orig);
			}
		}
		public string GetString(string section, string key, string defaultValue)
		{
			if(!TryGetString(section, key, out var value)) value = defaultValue;
			return value;
		}
		public bool TryGetString(string section, string key, out string value)
		{
			value = string.Empty;
			if(values.ContainsKey(section) && values[section].ContainsKey(key)) {
				value = values[section][key];
				return true;
			}
			return false;
		}
		public int GetInt32(string section, string key, int defaultValue)
		{
			if(!TryGetInt32(section, key, out var value)) value = defaultValue;
			return value;
		}
		public bool TryGetInt32(string section, string key, out int value)
			=> TryGetInt32(section, key, out value, 10);

		/// <summary>
		/// Convert.ToInt32 takes radix 2, 8, 10 or 16, so "1F" with radix 16 gives 31. Any
		/// conversion failure yields 0 and false.
		/// </summary>
		public bool TryGetInt32(string section, string key, out int value, int radix)
		{
			if(values.ContainsKey(section) && values[section].ContainsKey(key)) {
				var strValue = values[section][key];
				try {
					value = Convert.ToInt32(strValue, radix);
				} catch {
					value = 0;
					return false;
				}
				return true;
			}
			value = 0;
			return false;
		}

		public bool HasEntry(string sectionId, string entryId) => TryGetString(sectionId, entryId, out var _);
		/// <summary>
		/// Unlike the other Try methods, a missing entry throws, so callers check HasEntry first. A
		/// failed or unavailable conversion returns false with the default value.
		/// </summary>
		public bool TryParse<T>(string sectionId, string entryId, out T value)
		{
			if(TryGetString(sectionId, entryId, out var strValue)) {
				var ret = false;
				value = default(T);
				var tconv = Tx.TypeDescriptor.GetConverter(typeof(T));
				if(null != tconv) try {
					value = (T)tconv.ConvertFromString(strValue);
					ret = true;
				} catch { }
				return ret;
			} else throw new InvalidOperationException("HasEntryでエントリの有無を確認してください");
		}
	}
}
