/*
 * Lookup and filter helpers for any sequence of file records. Each helper accepts a null sequence:
 * single lookups then return null, and filters return an empty sequence. A single lookup returns
 * the first match in sequence order. Filters are lazy LINQ queries, so they see the source as it
 * is when enumerated. The Sorted variants order their results by file number. Name comparisons use
 * StringHelper's ordinal ignore-case check.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// Lmファイル情報リスト拡張メソッド
    /// </summary>
	public static class LmFileInfoListExtensionMethods
	{
		/// <summary>
		/// ファイル番号で指定したファイルの存在確認
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileNo">ファイル番号</param>
		public static bool HasFile(this IEnumerable<LmFileInfo> list, int fileNo)
		{
			if (null == list) { return false; }
			return list.Any((i) => (i.Fileno == fileNo));
		}

		/// <summary>
		/// ファイル番号で指定したファイル情報を取得
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileNo">ファイル番号</param>
		/// <returns></returns>
		public static LmFileInfo FindByFileNo(this IEnumerable<LmFileInfo> list, int fileNo)
		{
			if (null == list) { return null; }
			// If several records share the number, the earliest one in the sequence wins.
			return list.FirstOrDefault((i) => (i.Fileno == fileNo));
		}

		internal static LmFileInfo FindByFileNo(this IEnumerable<LmFileInfo> list, LmFileType fileType, int fileNo)
		{
			if (null == list) { return null; }
			// Records of other types that have the same number are skipped.
			return list.FirstOrDefault((i) => (i.Fileno == fileNo && i.FileType == fileType));
		}

		/// <summary>
		/// ファイル名で指定したファイル情報を取得
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileName">ファイル名</param>
		/// <returns></returns>
		internal static LmFileInfo FindByFileName(this IEnumerable<LmFileInfo> list, string fileName)
		{
			if (null == list) { return null; }
			return list.FirstOrDefault((i) => (StringHelper.CompareOrdinalIgnoreCase(i.Filename, fileName)));
		}

		/// <summary>
		/// ファイル名拡張子を除く一致判定
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileName"></param>
		/// <returns></returns>
		internal static LmFileInfo FindByFileNameIgnoreExtension(this IEnumerable<LmFileInfo> list, string fileName)
		{
			// The wanted type comes from the given name's extension. A candidate must have that
			// type and the same name once extensions are dropped, so "Mark.x" matches "MARK.y"
			// only if both extensions map to the same file type.
			var lmTypes = LmFileTypeExtention.GetFileType(fileName);
			var logoName = PathHelper.GetFileNameWithoutExtension(fileName);
			if (null == list) { return null; }
			return list.FirstOrDefault((i) => {
				if (lmTypes != i.FileType) {
					return false;
				}
				var iLogoName = PathHelper.GetFileNameWithoutExtension(i.Filename);
				return StringHelper.CompareOrdinalIgnoreCase(logoName, iLogoName);

			});
		}
		
		/// <summary>
		/// ファイル番号で指定したファイル情報を取得。マーキングファイル範囲限定
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileNo">ファイル番号</param>
		/// <returns></returns>
		internal static LmFileInfo FindByMarkFileNo(this IEnumerable<LmFileInfo> list, int fileNo)
		{
			if (null == list) { return null; }
			// Being of type MarkingFile is not enough; the number must also lie in LmFileSpec's
			// marking-file range.
			return list.FirstOrDefault((i) => (i.Fileno == fileNo && IsMarkFileInfo(i)));
		}

		/// <summary>
		/// ファイル名からファイル情報群を取得
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileType">ファイル種別</param>
		/// <param name="fileName">ファイル名</param>
		/// <returns></returns>
		internal static IEnumerable<LmFileInfo> FindAll(this IEnumerable<LmFileInfo> list, LmFileType fileType, string fileName)
		{
			// A null or empty name returns no records, rather than matching records whose names
			// are empty.
			if ( (null == list) || string.IsNullOrEmpty(fileName)) { return Enumerable.Empty<LmFileInfo>(); }
			return list.Where((i) => (i.FileType == fileType 
				    && StringHelper.CompareOrdinalIgnoreCase(fileName, i.Filename)));
		}

		/// <summary>
		/// ファイル名からファイル情報群を取得（ファイル番号順で並べる）
		/// </summary>
		/// <param name="list"></param>
		/// <param name="fileType">ファイル種別</param>
		/// <param name="fileName">ファイル名</param>
		/// <returns></returns>
		internal static IEnumerable<LmFileInfo> FindAllSorted(this IEnumerable<LmFileInfo> list, LmFileType fileType, string fileName)
		{
			if ( (null == list) || string.IsNullOrEmpty(fileName)) { return Enumerable.Empty<LmFileInfo>(); }
			// OrderBy is stable, so records with equal numbers keep their source order.
			return list.Where((i) => (i.FileType == fileType 
				    && StringHelper.CompareOrdinalIgnoreCase(fileName, i.Filename)))
				    .OrderBy((i) => i.Fileno);
		}

		/// <summary>
		/// すべてのマーキングファイルのファイル情報を返す
		/// </summary>
		/// <param name="list"></param>
		public static IEnumerable<LmFileInfo> FindAllMarkFileInfo(this IEnumerable<LmFileInfo> list)
		{
			if ( (null == list)) { return Enumerable.Empty<LmFileInfo>(); }
			return list.Where((i) => (IsMarkFileInfo(i)));
		}

		/// <summary>
		/// すべてのマーキングファイルのファイル情報を返す（ファイル番号順で並べる）
		/// </summary>
		/// <param name="list"></param>
		internal static IEnumerable<LmFileInfo> FindAllSortedMarkFileInfo(this IEnumerable<LmFileInfo> list)
		{
			if ( (null == list) ) { return Enumerable.Empty<LmFileInfo>(); }
			return list.Where((i) => (IsMarkFileInfo(i))).OrderBy((i) => i.Fileno);
		}

		/// <summary>
		/// フォントファイルのファイル情報を返す
		/// </summary>
		/// <param name="list"></param>
		public static IEnumerable<LmFileInfo> FindAllFontFileInfo(this IEnumerable<LmFileInfo> list)
		{
			if ( (null == list) ) { return Enumerable.Empty<LmFileInfo>(); }
			return list.Where((i) => (IsFontFileInfo(i)));
		}

		/// <summary>
		/// フォントファイルのファイル情報を返す（ファイル番号順で並べる）
		/// </summary>
		/// <param name="list"></param>
		internal static IEnumerable<LmFileInfo> FindAllSortedFontFileInfo(this IEnumerable<LmFileInfo> list)
		{
			if ( (null == list) ) { return Enumerable.Empty<LmFileInfo>(); }
			return list.Where((i) => (IsFontFileInfo(i))).OrderBy((i) => i.Fileno);
		}

		/// <summary>
		/// ロゴファイルのファイル情報を返す
		/// </summary>
		/// <param name="list"></param>
		public static IEnumerable<LmFileInfo> FindAllLogoFileInfo(this IEnumerable<LmFileInfo> list)
		{
			if ( (null == list) ) { return Enumerable.Empty<LmFileInfo>(); }
			return list.Where((i) => (IsLogoFileInfo(i)));
		}

		/// <summary>
		/// ロゴファイルのファイル情報を返す（ファイル番号順で並べる）
		/// </summary>
		/// <param name="list"></param>
		internal static IEnumerable<LmFileInfo> FindAllSortedLogoFileInfo(this IEnumerable<LmFileInfo> list)
		{
			if ( (null == list) ) { return Enumerable.Empty<LmFileInfo>(); }
			return list.Where((i) => (IsLogoFileInfo(i))).OrderBy((i) => i.Fileno);
		}

		#region private

		static private bool IsMarkFileInfo(LmFileInfo info)
		{
			// Null entries are filtered out rather than throwing, so lists that hold null items
			// can still be searched.
			return (null != info)
				&& (LmFileType.MarkingFile == info.FileType)
				&& (LmFileSpec.IsInRangeMarkingFileNo(info.Fileno));
		}

		static private bool IsFontFileInfo(LmFileInfo info)
		{
			return (null != info)
				&& (LmFileType.FontFile == info.FileType);
		}

		static private bool IsLogoFileInfo(LmFileInfo info)
		{
			return (null != info)
				&& ( info.FileType.IsGraphicFileType(true) );
		}
		#endregion private
	}
}
