/*
 * Holds one font byte array per font slot, indexed by slot number, with empty slots held as null.
 * A shared Current instance is loaded from a root file's font resources, and single slots can be
 * set from a path, set from a resource, or cleared. Every write builds a new list and swaps it in
 * under a static lock, so readers see either the old list or the new one. Slot count and order
 * come from FontSlot.GetSlotNumbers, and Create and CreateDefault both build lists of that size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;

#nullable restore

namespace LmVect
{
	public class IndexedFontBytes
	{
		#region Static

		//--------------------------------------------------------------------------------
		//  定義
		//--------------------------------------------------------------------------------

		private static IList<byte[]>? DefaultBytes = null;
		/// <summary>
		/// Process-wide instance that the rest of the engine reads fonts through.
		/// </summary>
		private static readonly IndexedFontBytes current = new IndexedFontBytes();

		#endregion

		#region Property

		//--------------------------------------------------------------------------------
		//  プロパティ
		//--------------------------------------------------------------------------------

		internal static IndexedFontBytes Current
		{
			get { return current; }
		}


		#endregion

		#region Field

		//--------------------------------------------------------------------------------
		//  フィールド
		//--------------------------------------------------------------------------------

		private IList<byte[]> _items = new List<byte[]>();
		/// <summary>
		/// Root file whose fonts were last loaded, so repeated SetItems calls for the same root
		/// skip reloading.
		/// </summary>
		private RootFile? _loadedFontOwner;
		/// <summary>
		/// Static, so one lock covers the list swaps of every instance.
		/// </summary>
		private static readonly object locker = new object();

		#endregion

		#region Method

		//--------------------------------------------------------------------------------
		//  メソッド (構築；Constructor)
		//--------------------------------------------------------------------------------

		/// <summary>
		/// フォントバイト配列コレクションの既定初期値を生成する。
		/// </summary>

		internal IndexedFontBytes()
		{
			this._items = CreateDefault();
		}

		internal IndexedFontBytes(IndexedFontBytes orig)
		{
			// Copies the source list so that later swaps on either instance do not affect the
			// other; a null source gives all-empty slots.
			this._items = orig?._items?.ToList() ?? CreateDefault();
		}



		//--------------------------------------------------------------------------------
		//  メソッド (操作)
		//--------------------------------------------------------------------------------

		internal bool HasItems
			=> (0 < Count);

		internal int Count
		{
			get { lock (locker) return (this._items?.Count ?? 0); }
		}

		internal void SetItems(RootFile? rootFile)
		{
			// Reloads only when the root changes or it flags NeedFontReload, and clears that flag
			// afterwards; a null root loads nothing but still becomes the remembered owner.
			if ((rootFile != null) && ((rootFile != this._loadedFontOwner) || rootFile.NeedFontReload))
			{
				SetItems(Create(rootFile.Fonts));
				rootFile.NeedFontReload = false;
			}
			this._loadedFontOwner = rootFile;
		}

		internal void SetItems(IList<byte[]> fontBytes)
		{
			lock (locker) this._items = fontBytes;
		}

		internal byte[]? GetItem(int slotNumber)
		{
			if (!HasItems)
			{
				return null;
			}

			// Returns null for a slot number outside the list, including negative numbers.
			lock (locker) return this._items.ElementAtOrDefault(slotNumber);
		}

		internal void SetItem(int slotNumber, byte[]? bytes)
		{
			lock (locker)
			{
				var items = this._items;
				// Out-of-range slot numbers are ignored. The copy-then-swap leaves any list
				// already handed out unchanged, and the nested SetItems lock is re-entered by the
				// same thread.
				if ((0 <= slotNumber) && (slotNumber < items.Count))
				{
					var list = items.ToList();
					list[slotNumber] = bytes;

					SetItems(list);
				}
			}
		}

		internal void SetItem(int slotNumber, string? path)
		{
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
			{
				var ext = PathHelper.GetExtension(path);
				// Only files whose extension is valid for the font file type are read; anything
				// else leaves the slot as it was.
				if (LmFileType.FontFile.IsValidHiddenFileExtension(ext))
				{
					var bytes = ReadAllBytes(path);
					SetItem(slotNumber, bytes);
				}
			}
		}

		internal void SetItem(ResourceFile? resourceFile)
		{
			if ((resourceFile != null) && (ResourceType.Font == resourceFile.Type))
			{
				var path = resourceFile.InnerFilepath ?? string.Empty;
				if (!string.IsNullOrEmpty(path) && File.Exists(path))
				{
					var bytes = ReadAllBytes(path);
					// The slot comes from the resource key; an invalid key is passed on and
					// SetItem ignores it if it falls outside the list.
					var slotNumber = FontSlot.ConvertToSlotNumber(resourceFile.Key);
					SetItem(slotNumber, bytes);
				}
			}
		}

		internal void ClearItem(ResourceFile? resourceFile)
		{
			if ((resourceFile != null) && (ResourceType.Font == resourceFile.Type))
			{
				var slotNumber = FontSlot.ConvertToSlotNumber(resourceFile.Key);
				SetItem(slotNumber, (byte[]?)null);
			}
		}

		/// <summary>
		/// Builds a full slot list from resources, skipping non-font entries, empty keys, keys that
		/// map to no known slot, and missing files.
		/// </summary>
		internal static IList<byte[]> Create(IEnumerable<ResourceFile>? resourceFiles)
		{
			var dest = CreateDefault();

			if (resourceFiles != null)
			{
				var slotNumbers = FontSlot.GetSlotNumbers(false);

				foreach (var resource in resourceFiles)
				{
					if (ResourceType.Font != resource.Type)
					{
						continue;
					}

					var key = resource.Key;
					if (string.IsNullOrEmpty(key))
					{
						continue;
					}

					var slotNumber = FontSlot.ConvertToSlotNumber(key);
					if (!slotNumbers.Contains(slotNumber))
					{
						continue;
					}

					var path = resource.InnerFilepath ?? string.Empty;
					if (!(!string.IsNullOrEmpty(path) && File.Exists(path)))
					{
						continue;
					}
					// When two resources map to the same slot, the later one wins.
					dest[slotNumber] = ReadAllBytes(path);
				}
			}

			return dest;
		}

		/// <summary>
		/// Caches one all-null list of slot size and hands out a copy each time, so callers cannot
		/// change the cached list.
		/// </summary>
		private static IList<byte[]> CreateDefault()
		{
			if (DefaultBytes == null)
			{
				var slotNumbers = FontSlot.GetSlotNumbers(false);
				var list = new List<byte[]>();
				for (int i = 0; i < slotNumbers.Count; i++) { list.Add(null); }
				DefaultBytes = list;
			}
			return DefaultBytes.ToList();
		}

		internal static byte[]? ReadAllBytes(string path)
		{
			byte[]? dest = null;
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
			{
				using (var fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (var br = new BinaryReader(fs))
				{
					// Reads the whole stream in one call; a missing or empty path returns null.
					dest = br.ReadBytes((int)fs.Length);
				}
			}
			return dest;
		}

		#endregion
	}
}
