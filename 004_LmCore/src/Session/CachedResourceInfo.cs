/*
 * Keeps one CachedResourceKeys entry per marking file number, recording which resource files that
 * marking file links to, in a list sorted ascending by file number. Entries arrive through the
 * public Set overloads, which build keys from a MarkingFile and pass them to the internal
 * Set(CachedResourceKeys). That method replaces any entry with the same number and never stores an
 * empty one. Get, Remove and both FindReferencedFileNumbers queries scan the list linearly. CopyTo
 * rebuilds another instance's contents from copies of this one's entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Session
{
    /// <summary>
    /// <see cref="MarkingFile"/>のリソースファイルと当該リソースファイル到達キーのキャッシュ情報を保持します。
    /// </summary>
    public class CachedResourceInfo
    {
        #region フィールド(static、readonly)

        /// <summary>
        /// <see cref="_keysList"/>の容量を定義した定数です。
        /// </summary>
        private static readonly int CapacityOfKeysList;

        #endregion フィールド(static、readonly)

        #region フィールド

        /// <summary>
        /// 当該<see cref="CachedResourceKeys"/>を保持するリストです。
        /// </summary>
        private List<CachedResourceKeys> _keysList;

        #endregion フィールド

        #region コンストラクタ(static)

        /// <summary>
        /// <see cref="CachedResourceInfo"/>クラスの静的フィールドを初期化します。
        /// </summary>
        static CachedResourceInfo()
        {
            // This count is only the list's starting capacity; the list grows past it if more file
            // numbers are added.
            CapacityOfKeysList = LmData.Properties.Constants.Default.MarkingFileCountMax;
        }

        #endregion コンストラクタ(static)

        #region コンストラクタ

        /// <summary>
        /// <see cref="CachedResourceInfo"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public CachedResourceInfo()
        {
            // Every method uses _keysList without a null check, so the list has to exist from
            // construction on.
            this.Initialize();
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// 指定された<see cref="MarkingFile"/>が持つリソースファイルリンクと
        /// マーキングファイル番号のキャッシュ情報を更新します。<br />
        /// なお、当該引数<paramref name="file"/>の
        /// 「<see cref="LocalFileInfo.Fileno"/>」を元に
        /// マーキングファイル番号を取り出します。
        /// </summary>
        /// <param name="file">
        /// リソースファイルを保持するマーキングファイルを表した<see cref="MarkingFile"/>の
        /// インスタンスを指定します。
        /// </param>
        public void Set(MarkingFile file)
        {
            // The null-conditional lets a null file and a file with a null FileInfo both end in
            // the same InvalidOperationException.
            var fileInfo = file?.FileInfo;

            if (fileInfo == null)
            {
                throw new InvalidOperationException("file.FileInfo is NULL.");
            }

            var fileNo = fileInfo.Fileno;

            var newKeys = CachedResourceKeys.Create(file, fileNo);

            // Passing the keys through the internal Set replaces whatever entry already used this
            // file number instead of merging with it.
            this.Set(newKeys);
        }

        /// <summary>
        /// 指定された<see cref="MarkingFile"/>が持つリソースファイルリンクと
        /// マーキングファイル番号のキャッシュ情報を更新します。<br />
        /// </summary>
        /// <param name="file">
        /// リソースファイルを保持するマーキングファイルを表した<see cref="MarkingFile"/>の
        /// インスタンスを指定します。
        /// </param>
        /// <param name="fileNo">当該マーキングファイルの使用しているファイル番号を指定します。</param>
        public void Set(MarkingFile file, int fileNo)
        {
            // The file number comes from the caller rather than from file.FileInfo, so the keys
            // can be stored under a number that differs from Fileno.
            var newKeys = CachedResourceKeys.Create(file, fileNo);

            this.Set(newKeys);
        }

        /// <summary>
        /// マーキングファイル番号を指定して、そのマーキングファイル番号の
        /// リソースファイルリンクキャッシュ情報を取得します。
        /// </summary>
        /// <param name="fileNo">キャッシュ情報を持つマーキングファイル番号を指定します。</param>
        /// <returns>
        /// 指定されたマーキングファイル番号を持つリソースファイルリンクキャッシュ情報を
        /// 表した<see cref="CachedResourceKeys"/>を返します。
        /// <br />
        /// 指定されたマーキングファイル番号とのキャッシュ情報を持っていない場合は
        /// null を返します。
        /// </returns>
        public CachedResourceKeys Get(int fileNo)
        {
            // Set keeps at most one entry per file number, so this returns that entry or null when
            // the number has none.
            return this._keysList.FirstOrDefault(k => k.FileNo == fileNo);
        }

        /// <summary>
        /// マーキングファイル番号を指定して、そのマーキングファイル番号の
        /// リソースファイルリンクキャッシュ情報を削除します。
        /// </summary>
        /// <param name="fileNo">キャッシュ情報を削除するマーキングファイル番号を指定します。</param>
        public void Remove(int fileNo)
        {
            var keys = this.Get(fileNo);

            // An unknown number gives null from Get, which the private Remove ignores, so removing
            // a number with no entry does nothing.
            this.Remove(keys);
        }

        /// <summary>
        /// 保持しているすべてのリソースファイルリンクのキャッシュ情報を削除します。
        /// </summary>
        public void Clear()
        {
            this._keysList.Clear();
        }

        /// <summary>
        /// このリソースファイルリンクキャッシュ情報の値を
        /// 指定された<see cref="CachedResourceInfo"/>のインスタンスにコピーします。
        /// </summary>
        /// <param name="info">値のコピー先となる<see cref="CachedResourceInfo"/>のインスタンスを指定します。</param>
        public void CopyTo(CachedResourceInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // The target is emptied first so that it ends up holding exactly this instance's
            // entries, not a merge of both.
            info.Clear();

            foreach (var keys in this._keysList)
            {
                // Each entry is rebuilt through the copy constructor, so the two instances do not
                // share the same CachedResourceKeys objects.
                var newKeys = new CachedResourceKeys(keys);
                // Adding through Set applies the same replace, empty-check and sort rules as any
                // other addition.
                info.Set(newKeys);
            }
        }

        /// <summary>
        /// 指定されたリソースファイルを持つマーキングファイルのファイル番号を返します。
        /// </summary>
        /// <param name="resourceFile">リソースファイルのインスタンスを指定します。</param>
        /// <returns>
        /// 指定されたリソースファイルを持つマーキングファイルのファイル番号の一覧を返します。
        /// </returns>
        public IEnumerable<int> FindReferencedFileNumbers(ResourceFile resourceFile)
        {
            // Collects the file number of every entry that contains the given resource file; the
            // numbers come out ascending because the list is kept sorted.
            var numbers =
                from keys in this._keysList
                where keys.ContainsKey(resourceFile)
                select keys.FileNo;

            // ToArray evaluates the query now, so later Set, Remove or Clear calls do not change
            // the returned sequence.
            return numbers.ToArray();
        }

        /// <summary>
        /// 指定された特定のリソースファイルを持つマーキングファイルのファイル番号を返します。
        /// </summary>
        /// <param name="resourceType">
        /// 特定のリソースファイルを持つマーキングファイルを検索するために必要な
        /// リソースの種類を指定します。
        /// </param>
        /// <param name="resourceKey">特定のリソースファイルキーを指定します。</param>
        /// <returns>
        /// 指定された特定のリソースファイルを持つマーキングファイルのファイル番号の
        /// 一覧を返します。
        /// </returns>
        public IEnumerable<int> FindReferencedFileNumbers(ResourceType resourceType, string resourceKey)
        {
            // Same search as the overload above, but matching on a resource type and key string
            // instead of a ResourceFile instance.
            var numbers =
                from keys in this._keysList
                where keys.ContainsKey(resourceType, resourceKey)
                select keys.FileNo;

            return numbers.ToArray();
        }

        /// <summary>
        /// メンバを初期化します。
        /// </summary>
        private void Initialize()
        {
            this._keysList = new List<CachedResourceKeys>(CapacityOfKeysList);
        }

        /// <summary>
        /// マーキングファイル番号を指定して、そのマーキングファイル番号の
        /// リソースファイルリンクキャッシュ情報を更新します。
        /// </summary>
        /// <param name="keys">
        /// リソースファイルリンクキャッシュ情報を持つ <see cref="CachedResourceKeys" />
        /// のインスタンスを指定します。
        /// </param>
        internal void Set(CachedResourceKeys keys)
        {
            // A null argument is ignored, and no exception is thrown.
            if (keys != null)
            {
                // Dropping the old entry first keeps the list at one entry per file number.
                var oldKeys = this.Get(keys.FileNo);

                if (oldKeys != null)
                {
                    this._keysList.Remove(oldKeys);
                }

                // Empty keys are not stored, so setting a file that now has no resource links
                // removes its entry. For example, if file 3 had links and now has none, the old
                // entry is removed, nothing is added, and Get(3) returns null.
                if (!keys.IsEmpty)
                {
                    this._keysList.Add(keys);
                    // The list is re-sorted after every add; for numbers 5 and 2 the comparer
                    // returns 3, so 2 moves ahead of 5.
                    this._keysList.Sort((x, y) => x.FileNo - y.FileNo); // ファイル番号で昇順に並び替える
                }
            }
        }

        /// <summary>
        /// 指定されたキャッシュ情報を削除します。
        /// </summary>
        /// <param name="keys">削除するキャッシュ情報を指定します。</param>
        private void Remove(CachedResourceKeys keys)
        {
            // Null is ignored here, which is what makes Remove(int) harmless for numbers that have
            // no entry.
            if (keys != null && this._keysList.Contains(keys))
            {
                this._keysList.Remove(keys);
            }
        }

        #endregion メソッド
    }
}
