/*
 * Reads INI files through the Win32 GetPrivateProfileStringA call, always against a private
 * temporary copy of the given file or stream. Raw bytes are decoded as Shift-JIS. Values are
 * gathered into IniFileData. Disposing, or finalization, deletes the temporary copy, so the reader
 * must be disposed after reading.
 */
using System.IO;
using System.Linq;

namespace LmCore.Conversion.Utilities
{
	internal class IniFileReader : System.IDisposable
	{
		private readonly string _internalPath;
		private bool _disposedValue;
	    /// <summary>
	    /// GetTempFileName creates an empty file. If the source does not exist, every read sees no
	    /// sections.
	    /// </summary>
	    public IniFileReader(string path)
		{
			try {
				// A missing file leaves the copy empty, so no other file is read in its place.
				_internalPath = System.IO.Path.GetTempFileName();
				if(LmCore.Utility.WinFileSystemHelper.FileExists(path)) {
					LmCore.Utility.WinFileSystemHelper.Copy(path, _internalPath, true);
				}
			} catch {
				// Removes the temporary file before rethrowing, so a failed construction leaves
				// nothing behind.
				LmCore.Utility.WinFileSystemHelper.DeleteFile(_internalPath);
				throw;
			}
		}
        public IniFileReader(Stream stream)
		{
			try {
				_internalPath = System.IO.Path.GetTempFileName();
				using var fs = LmCore.Utility.WinFileSystemHelper.CreateFileStream(_internalPath, FileMode.Create, FileAccess.Write, FileShare.None);

				// The stream is rewound and copied from its start, so it must be seekable, and its
				// current position is ignored.
				stream.Seek(0, SeekOrigin.Begin);
				stream.CopyTo(fs);
			} catch {
				LmCore.Utility.WinFileSystemHelper.DeleteFile(_internalPath);
				throw;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if(!_disposedValue) {
				// The disposed flag makes deletion happen at most once, whether triggered by
				// Dispose or the finalizer.
				LmCore.Utility.WinFileSystemHelper.DeleteFile(_internalPath);
				_disposedValue = true;
			}
		}
		~IniFileReader()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		public IniFileData ReadValue(string section, string key)
		{
			var data = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IDictionary<string, string>>();
			// A null or empty section or key yields empty data. A key absent from the file still
			// yields an entry with an empty string, because the lookup default is empty.
			if(!string.IsNullOrEmpty(section)) {
				var item = new System.Collections.Generic.Dictionary<string, string>();
				if(!string.IsNullOrEmpty(key)) {
					var s = GetString(section, key);
					item.Add(key, s);
				}
				if(0 < item.Count) data.Add(section, item);
			}
			return new IniFileData(data);
		}

		public IniFileData ReadAllValues()
		{
			var data = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IDictionary<string, string>>();

			var sections = GetSections();
			foreach(var section in sections) {
				// Sections and keys are added only when they contain at least one key, so empty
				// sections are dropped.
				if(string.IsNullOrEmpty(section)) continue;
				var item = new System.Collections.Generic.Dictionary<string, string>();
				var keys = GetKeys(section);
				foreach(var key in keys) {
					if(string.IsNullOrEmpty(key)) continue;
					var value = GetString(section, key);
					item.Add(key, value);
				}
				if(0 < item.Count) data.Add(section, item);
			}
			return new IniFileData(data);
		}

		private string[] GetSections()
		{
			return GetProfileStrings(null, null, string.Empty);
		}
		private string[] GetKeys(string section)
		{
			return GetProfileStrings(section, null, string.Empty);
		}

		private string GetString(string section, string key)
		{
			// Values longer than the 1024-byte buffer come back truncated by the API.
			var values = new byte[1024];
			var count = NativeMethods.GetPrivateProfileStringByByteArray(section, key, string.Empty, values, (uint)values.Length, this._internalPath);
			return LmCore.Utility.EncodingBox.SJIS.GetString(values, 0, (int)count);
		}
		private string[] GetProfileStrings(string section, string key, string defaultValue)
		{
			// With a null section the API returns every section name, and with a null key every
			// key in the section. Both come as NUL-separated bytes within 0x1000 bytes.
			var sections = new byte[0x1000];
			var count = NativeMethods.GetPrivateProfileStringByByteArray(section, key, defaultValue, sections, (uint)sections.Length, this._internalPath);
			var strSections = LmCore.Utility.EncodingBox.SJIS.GetString(sections, 0, (int)count);
			var arraySections = strSections.Split(new char[]{'\0'}, System.StringSplitOptions.RemoveEmptyEntries);
			// Duplicate names, such as a section repeated in the file, collapse to one.
			var uniqedSections = arraySections.Distinct().ToArray();

			return uniqedSections;
		}

		private static class NativeMethods
		{
			/// <summary>
			/// The ANSI entry point returns bytes, which GetString and GetProfileStrings decode as
			/// Shift-JIS.
			/// </summary>
			[System.Runtime.InteropServices.DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringA")]
			public static extern uint GetPrivateProfileStringByByteArray(string lpAppName, string lpKeyName, string lpDefault, byte[] lpReturnedString, uint nSize, string lpFileName);
		}
	}
}
