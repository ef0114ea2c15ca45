/*
 * A list of file records in which AddOrUpdate leaves a single entry for the added record's file
 * number.
 */
using System.Collections.Generic;

namespace LmCore.Session
{
	/// <summary>
	/// Lmファイル情報リスト
	/// </summary>
	internal class LmFileInfoList : List<LmFileInfo>
	{
		#region Constructor

		internal LmFileInfoList() { }

		internal LmFileInfoList(IEnumerable<LmFileInfo> collection) 
			: base(collection)
		{
		}

		internal LmFileInfoList(LmFileInfoList orig)
		{
			if (null != orig) {
				this.AddRange(orig);
			}
		}

		#endregion Constructor

		/// <summary>
		/// Null items are ignored. Existing entries with the same number are removed, and the new
		/// item goes to the end.
		/// </summary>
		internal void AddOrUpdate(LmFileInfo item)
		{
			if (null != item) {
				this.RemoveAllByFileNo(item.Fileno);
				this.Add(item);
			}
		}

		internal LmFileInfoList RemoveAllByFileNo(int fileNo)
		{
			var removedItems = new LmFileInfoList();
			// FindAll returns a separate list, so removing from this list inside the loop is
			// allowed.
			var targets = this.FindAll((i) => (i.Fileno == fileNo) );
			foreach (var target in targets) {
				if (this.Remove(target)) {
					removedItems.Add(target);
				}
			}

			return removedItems;
		}
    }
}
