/*
 * Holds a session's root record: the list of file entries, slot-number/font-filename pairs, an
 * optional settings entry and a font-change timestamp. AddNewFile gives each added file a random
 * LocalIndex not used by any other file. ResetFonts rebuilds the font pairs from a RootFile, and
 * the lookup methods resolve pairs to file entries by comparing names case-insensitively.
 * CopyAndAddFile copies an FSYS resource into a sync directory and appends an entry for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.Session
{
	[Serializable]
	public class LmRootFile
	{
		/// <summary>
		/// A single static generator shared by all instances for LocalIndex values.
		/// </summary>
		private static readonly Random random = new Random();

		public LmRootFile()
		{
			Files = new List<LmFileInfo>();
			Fonts = new List<KeyValuePair<int, string>>();
			Settings = null;
			// Holds the creation time until ResetFonts copies the RootFile's timestamp.
			DateFontChanged = DateTime.Now;
		}

#pragma warning disable CA1002 // Do not expose generic lists
		public List<LmFileInfo> Files { get; private set; }
#pragma warning restore CA1002 // Do not expose generic lists

		internal LmFileInfo? Settings { get; set; }

		/// <summary>
		/// A list of pairs rather than a dictionary, so the same slot number or file name can
		/// appear more than once.
		/// </summary>
		internal IList<KeyValuePair<int, string>>? Fonts { get; set; }

		internal DateTime DateFontChanged { get; set; }

		internal void AddNewFile(LmFileInfo newFile)
		{
			// The index is chosen before the add, so the uniqueness check compares only against
			// files already in the list.
			newFile.LocalIndex = GetNewIndex();
			Files.Add(newFile);
		}

		private uint GetNewIndex()
		{
			uint index;

			do
			{
				// The unchecked cast maps negative ints into the upper half of uint; for example,
				// -1 becomes 4294967295. The loop retries until no existing file has that index.
				index = unchecked((uint)random.Next(int.MinValue, int.MaxValue));
			}
			while (Files.Exists(file => file.LocalIndex == index));

			return index;
		}

		internal void ResetFonts(RootFile rootFile)
		{
			// A null font list on the source is treated as empty.
			var resourceFiles = rootFile.Fonts ?? Enumerable.Empty<ResourceFile>();

			// When Fonts is null, both this Clear and AddToFonts do nothing, so only the timestamp
			// is updated.
			Fonts?.Clear();
			foreach (var resourceFile in resourceFiles)
			{
				var slotNumber = FontSlot.ConvertToSlotNumber(resourceFile.Key);
				// A null inner filename is stored as an empty string, and the lookups below skip
				// empty names.
				var inner = resourceFile.InnerFileInfo.Filename ?? string.Empty;
				AddToFonts(slotNumber, inner);
			}

			DateFontChanged = rootFile.DateFontChanged;
		}

		internal void AddToFonts(int slotNo, string? fileName)
		{
			Fonts?.Add(new KeyValuePair<int, string>(slotNo, fileName!));
		}

		internal void RemoveFromFonts(LmFileInfo fileInfo)
		{
			if (Fonts == null) return;

			// Removing a non-font file leaves the font pairs untouched.
			if (LmFileTypeExtention.IsFontFileType(fileInfo.FileType) == false) return;

			// ToArray captures the matches first, because removing from the list while the Where
			// query is still enumerating it would fail. Every pair with that name is removed,
			// whatever its slot.
			var deletes = Fonts.Where(f => (string.IsNullOrEmpty(f.Value) == false) && StringHelper.CompareOrdinalIgnoreCase(f.Value, fileInfo.Filename)).ToArray();
			foreach (var pair in deletes)
			{
				Fonts.Remove(pair);
			}
		}

		/// <summary>
		/// スロット番号にバインドされているフォント情報の取得です。
		/// </summary>
		/// <returns>
		/// key:スロット番号
		/// value:フォント情報
		/// </returns>
		internal IDictionary<int, LmFileInfo> GetAllFontFileInfo()
		{
			Dictionary<int, LmFileInfo> dictionary = new Dictionary<int, LmFileInfo>();
			if ((Files != null) && (Fonts != null))
			{
				// 下のループで何度も呼び出すので、ここで取得しておく
				var fontFiles = Files.FindAllFontFileInfo();

				foreach (var pair in Fonts)
				{
					string fonxName = pair.Value;
					if (string.IsNullOrEmpty(fonxName)) continue;

					// Picks the first font entry whose name matches, ignoring case.
					var fileInfo = fontFiles.FirstOrDefault(f => StringHelper.CompareOrdinalIgnoreCase(f.Filename, fonxName));
					if (fileInfo != null)
					{
						int slotNo = pair.Key;
						// A later pair for the same slot overwrites an earlier one. With pairs
						// (1,"a") and (1,"b") both resolved, slot 1 ends up mapped to the entry
						// for "b".
						dictionary[slotNo] = fileInfo;
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// 指定したスロット番号に対応するLmFileInfoを取得します
		/// </summary>
		/// <param name="slotNo"></param>
		/// <returns>FONXファイルとスロットに関連付けられたフォントファイルの組み合わせを取得。
		/// スロット番号に対応するファイルが見つからない場合、何も返されない。</returns>
		internal IEnumerable<LmFileInfo> FindAllFontFileInfoBySlotNo(int slotNo)
		{
			// This is an iterator, so this check and the font-file lookup run only when
			// enumeration starts, not at the call.
			if (Files == null || Fonts == null)
			{
				yield break; // EMPTY
			}

			var fontFiles = Files.FindAllFontFileInfo();

			foreach (var fontPair in Fonts)
			{
				// Every pair for the slot is considered, so a slot listed twice can yield two
				// entries.
				if (fontPair.Key == slotNo)
				{
					var fileInfo = fontFiles.FindByFileName(fontPair.Value);
					if (fileInfo != null)
					{
						yield return fileInfo; // FONXファイル
					}
				}
			}
		}

		/// <summary>
		/// 指定したFONXファイル名に対応するスロット番号を返します。
		/// </summary>
		/// <returns>見つかった場合は、filenameでマッチしたFonts.keyの値とファイル名。
		/// 見つからない場合は、何も返されない。</returns>
		internal IEnumerable<(int key, string fileName)> FindAllFontInfoByFonxName(string fonxName)
		{
			// As an iterator, this yields nothing when Fonts is null instead of throwing.
			if (Fonts == null) yield break; // EMPTY

			foreach (var fontPair in Fonts)
			{
				string filename = fontPair.Value;
				if ((string.IsNullOrEmpty(filename) == false) && StringHelper.CompareOrdinalIgnoreCase(filename, fonxName))
				{
					yield return (fontPair.Key, fontPair.Value);
				}
			}
		}

		internal void CopyAndAddFile(ResourceFile resourceFile, string syncDirPath)
		{
			ThrowIf.Null(resourceFile, nameof(resourceFile));

			if (resourceFile.FileType.IsFsysFileType() == false) return; //[7310] FSYS以外はしない

			string sourceFilePath = resourceFile.InnerFilepath;
			// A missing source file is skipped silently and no entry is added.
			if (File.Exists(sourceFilePath) == false) return;

			var localFileInfo = resourceFile.InnerFileInfo;
			string copiedFilePath = Path.Combine(syncDirPath, localFileInfo.Filename);

			// The timestamp is read before the copy and written back afterward, so the copy keeps
			// the source's last-write time after its attributes are cleared.
			var lastWriteTime = WinFileSystemHelper.GetLastWriteTime(sourceFilePath);

			WinFileSystemHelper.Copy(sourceFilePath, copiedFilePath, true);
			WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(copiedFilePath);
			WinFileSystemHelper.SetLastWriteTime(copiedFilePath, lastWriteTime);

			var md5 = resourceFile.InnerMD5Hash;
			// The entry is added with Files.Add directly rather than AddNewFile, so no random
			// LocalIndex is assigned here.
			LmFileInfo lmFile = new LmFileInfo(localFileInfo.Fileno, localFileInfo.FileSize, localFileInfo.FileType, localFileInfo.Filename, resourceFile.DateModified, md5, -1);
			Files.Add(lmFile);
		}
	}
}
