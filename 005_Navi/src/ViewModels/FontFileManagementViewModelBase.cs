/*
 * Builds the per-slot rows of a font management screen and decides which file operations the
 * current selection allows. RefreshFontList walks the slot numbers that may be shown and pairs
 * each slot with the file info whose key matches. For each filled row it attaches the resource
 * that the derived class supplies through GetRelatedResourceFiles. If any step throws, it disposes
 * every row it created. The Can* overrides run the base check first and then add their own
 * selection rules. Filtering uses a single factory instance with one filter type, and the last
 * filter condition lives in static state so that it outlives any one instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// フォントファイル管理画面ビューのVM基底クラスを表す。
    /// </summary>
    public abstract class FontFileManagementViewModelBase : FileManagementViewModelBase<FontFileRowInfo>
    {
        /// <summary>
        /// オフラインフォントのリソース情報のリストを取得する。
        /// </summary>
        protected abstract IEnumerable<ResourceFile> GetRelatedResourceFiles();

        /// <summary>
        /// FontFileManagementViewModelBaseクラスのインスタンスを初期化する。
        /// </summary>
        public FontFileManagementViewModelBase()
        {
        }

        // NOTE:
        // オフラインフォントの検索条件を保持するための変数。
        // ビューのライフサイクルにあわせてインスタンスも破棄されてしまうので、クラス変数にして保持する。
        private static Tuple<ValueType, string> LastFilterCondition
        {
            // Because this property is static, every instance of every derived view model shares
            // one stored condition. SetLastFilterCondition writes it, and GetLastFilterCondition
            // reads it.
            get;
            set;
        }

        /// <summary>
        /// フォントファイル表示情報を更新する。
        /// </summary>
        /// <param name="fileInfos">フォントファイルの属性情報を入れた配列。必ずしも配置位置の順に並んでいなくてよい。</param>
        /// <returns>フォントファイル表示情報を入れたリスト。</returns>
        protected List<FontFileRowInfo> RefreshFontList(IList<KeyValuePair<int, LmFileInfo>> fileInfos)
        {
            // The outer catch disposes whatever this list holds. A row is therefore added only
            // after its resource has been attached.
            List<FontFileRowInfo> resultList = new List<FontFileRowInfo>();

            try
            {
                // These slot numbers set both which rows appear and their order, so the order of
                // fileInfos does not matter.
                var slotNosEnumerable = this.GetDisplaySlotNumbers();
                IEnumerable<ResourceFile> fontResources = this.GetRelatedResourceFiles(); // Modelへのアクセスは、オフラインフォント行表示情報の調整に用いる。

                // アイテムを作成
                foreach(int slotNo in slotNosEnumerable)
                {
                    // 表示するデータ
                    KeyValuePair<int, LmFileInfo> entry = fileInfos.FirstOrDefault(delegate(KeyValuePair<int, LmFileInfo> item)
                    {
                        // When no entry matches, FirstOrDefault yields a default pair whose Value
                        // is null, and the row for that slot is built empty. This also holds for
                        // slot 0, because the test below checks Value and not Key. If two entries
                        // share a key, the first one wins.
                        return item.Key == slotNo;
                    });

                    // フォント表示行情報
                    // 指定位置にデータが無ければ空の情報を作成
                    FontFileRowInfo row = (entry.Value != null) ? new FontFileRowInfo(entry.Value, slotNo) : new FontFileRowInfo(slotNo);
                    // A row that fails here has not yet been added to resultList. It is disposed
                    // locally before the exception is rethrown, and the outer catch then disposes
                    // the rows added earlier.
                    try
                    {
                        if(row.IsEmpty == false)
                        {
                            // Only filled rows look up a resource. The lookup yields null when no
                            // resource key matches the row's slot key.
                            row.UpdateFile(this.FindRelatedResourceFile(row, fontResources), false);
                        }
                    }
                    catch
                    {
                        row.Dispose();
                        throw;
                    }

                    // アイテムを追加
                    resultList.Add(row);
                }
            }
            catch
            {
                // The list is copied to an array and then cleared before the rows are disposed, so
                // the list never holds disposed rows.
                FontFileRowInfo[] cachedRows = resultList.ToArray();
                resultList.Clear();

                // 作成済みの表示情報をリリース
                foreach(FontFileRowInfo f in cachedRows)
                {
                    f?.Dispose();
                }

                // The original exception is rethrown and no list is returned, so the caller never
                // receives half-built rows.
                throw;
            }

            return resultList;
        }

        /// <summary>
        /// Returns null when the resource sequence is null, the row is null, or the row's slot key
        /// is null or empty. Otherwise it returns the first resource whose Key matches the slot key
        /// under StringHelper.CompareOrdinalIgnoreCase, or null if none matches. RefreshFontList
        /// calls it directly, and the selector view model passes it as the lookup callback to
        /// UpdateFileInfo.
        /// </summary>
        protected ResourceFile FindRelatedResourceFile(FontFileRowInfo row, IEnumerable<ResourceFile> resourceFiles)
        {
            if((resourceFiles == null) || string.IsNullOrEmpty(row?.Slotkey))
            {
                // 絞り込みに必要な文字列が取得できなかった場合は、指定した情報が見つからない。
                return null;
            }

            ResourceFile resource = resourceFiles?.FirstOrDefault((ResourceFile f) => StringHelper.CompareOrdinalIgnoreCase(row.Slotkey, f.Key));

            return resource;
        }

        private IEnumerable<int> GetDisplaySlotNumbers()
        {
            IEnumerable<int> allSlotNos = FontSlot.GetSlotNumbers(false);
            // When the TextJis2004 function is limited, slots that FontSlot.IsGbFont flags are
            // filtered out. The Where runs lazily, each time the caller enumerates the result.
            if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.TextJis2004))
            {
                // GB18030フォントをフォント管理画面に表示しない
                return allSlotNos.Where(n => !FontSlot.IsGbFont(n));
            }
            return allSlotNos;
        }

        #region 抽象メソッドの実装

        /// <summary>
        /// アイテムのインポートが可能かどうか判定する。
        /// </summary>
        protected override bool CanImport()
        {
            if(base.CanImport() == false)
            {
                return false;
            }

            // 選択行数をチェック

            var selectedRows = this.SelectedFiles;
            // After the base check passes, import requires exactly one selected row. For example,
            // two selected rows give false even if both are filled.
            if((selectedRows == null) || (selectedRows.Count != 1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// アイテムのエクスポートが可能かどうか判定する。
        /// </summary>
        protected override bool CanExport()
        {
            if(base.CanExport() == false)
            {
                return false;
            }

            // 選択行数をチェック

            var selectedRows = this.SelectedFiles;
            // Export needs at least one selected row, but only the first one is examined. That row
            // must carry a ResourceFile of type Font, so an empty slot cannot be exported.
            if((selectedRows == null) || (selectedRows.Count == 0))
            {
                return false;
            }

            // 先頭の1行のみとみなす
            var firstRow = selectedRows.First();
            var res = firstRow.File as ResourceFile;
            if((res == null) || (res.Type != ResourceType.Font))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// アイテムの削除が可能かどうか判定する。
        /// </summary>
        protected override bool CanRemove()
        {
            // No condition is added here beyond the base check.
            if(base.CanRemove() == false)
            {
                return false;
            }

            return true;
        }

        #region コピー実装

        /// <summary>
        /// アイテムのコピーが可能かどうか判定する。
        /// </summary>
        /// <returns>可能な場合は <c>true</c>、そうでない場合は <c>false</c> 。</returns>
        protected override bool CanCopy()
        {
            if(base.CanCopy() == false)
            {
                return false;
            }

            // 以下、選択行情報フィールド値の解析
            var selectedRows = this.SelectedFiles;
            // Copy requires exactly one selected row, and the check below also rejects a null or
            // empty row, so only a filled slot can be copied.
            if((selectedRows == null) || (selectedRows.Count != 1))
            {
                return false;
            }

            // 選択した行に中身の空の行が含まれているか
            if(selectedRows.Any((FontFileRowInfo f) => (f == null) || f.IsEmpty))
            {
                // コピー対象のデータが空である場合、コピー不能とする。
                return false;
            }

            return true;
        }

        /// <summary>
        /// アイテムのコピー内部処理を実装する。
        /// </summary>
        protected override void InternalCopy()
        {
            // Does nothing unless both the selection and the copied list exist.
            var selectedRows = this.SelectedFiles;
            var cachedRows = this.CopiedFiles;
            if((null == selectedRows) || (null == cachedRows))
            {
                return;
            }

            // 選択行の情報を転写対象リストに格納
            cachedRows.Update((target) =>
            {
                // The copied list is replaced with the first selected row. That row is the same
                // object as the displayed row, so the update is told not to dispose items.
                target.Clear();
                target.Add(selectedRows.First());
            }, doDisposeItems: false);
        }
        #endregion // コピー実装

        #region 貼り付け実装

        protected override bool CanPaste()
        {
            if(base.CanPaste() == false)
            {
                return false;
            }

            // 以下、コピー先フィールド値の解析

            var copiedRows = this.CopiedFiles;
            // Paste needs exactly one copied row that carries a ResourceFile, and exactly one
            // selected row. Unlike copy, the target row may be empty.
            if((copiedRows == null) || (copiedRows.Count != 1))
            {
                return false;
            }

            // サポートする編集対象に対して貼り付け可能かどうか
            var sourceRow = copiedRows.First();
            if (!(sourceRow.File is ResourceFile))
            {
                return false;
            }


            // 以下、選択行情報フィールド値の解析

            var selectedRows = this.SelectedFiles;
            if((selectedRows == null) || (selectedRows.Count != 1))
            {
                return false;
            }

            return true;
        }
        #endregion // 貼り付け実装

        protected override bool CanEdit()
        {
            // The base check still runs, but its result is ignored and editing is reported as
            // unavailable.
            base.CanEdit();
            return false;
        }
        protected override void InternalEdit()
        {
        }

        protected override bool CanRename()
        {
            // The base check still runs, but its result is ignored and renaming is reported as
            // unavailable.
            base.CanRename();
            return false;
        }
        protected override void InternalRename()
        {
        }

        #region フィルタリング関連
        /// <summary>フィルタリング種別のリストを初期化する。</summary>
        protected override void InitializeFilterTypes()
        {
            // The list built by the base is overwritten with the factory's filter types, boxed as
            // ValueType for the base class.
            base.InitializeFilterTypes();

            // 基本フィルター以外で対象とするものは無い
            this.CachedFilterTypes = FontFileManagementViewModelBase.FontFileManagementViewFilterFactory.GetInstance()
                    .CreateFilterTypes().ToList().OfType<ValueType>().ToList();
        }

        /// <summary>フィルタリング条件タイプとフィルタリング条件テキストに基づき、フィルタリング条件を作成して返す。</summary>
        /// <param name="filterType">対象とするフィルタリング条件タイプ。</param>
        /// <param name="filterText">対象とするフィルタリング条件テキスト。</param>
        /// <returns>フィルタ条件。</returns>
        protected override Predicate<object> CreateFilterPredicate(ValueType filterType, string filterText)
        {
            // Only values of this class's private enum produce a predicate. Any other filter type
            // yields null.
            if (filterType is FontFileManagementViewFilterType type)
            {
                return FontFileManagementViewFilterFactory.GetInstance().CreateFilter(type, filterText);
            }
            return null;
        }

        /// <summary>フィルタリング条件タイプとフィルタリング条件テキストを退避する。</summary>
        /// <param name="filterType">退避するフィルタリング条件タイプ。</param>
        /// <param name="filterText">退避するフィルタリング条件テキスト。</param>
        protected override void SetLastFilterCondition(ValueType filterType, string filterText)
        {
            // The stored condition is cleared first, so a foreign filter type leaves nothing from
            // an earlier call behind.
            LastFilterCondition = null;
            if (filterType is FontFileManagementViewFilterType)
            {
                LastFilterCondition = Tuple.Create(filterType, filterText);
            }
        }

        /// <summary>退避したフィルタリング条件タイプとフィルタリング条件テキストを取得する。</summary>
        /// <returns>退避したフィルタリング条件。</returns>
        protected override Tuple<ValueType, string> GetLastFilterCondition()
        {
            if (LastFilterCondition != null)
            {
                // A new tuple is returned each time, built from the stored items.
                return Tuple.Create(LastFilterCondition.Item1, LastFilterCondition.Item2);
            }
            return null;
        }

        /// <summary>既定となるフィルタリング条件タイプを取得する。</summary>
        /// <returns>フィルタリング条件タイプ。</returns>
        protected override ValueType GetDefaultFilterType()
        {
            // FontFileName is the enum's only member, so it is also the default.
            return FontFileManagementViewFilterType.FontFileName;
        }

        /// <summary>フォントファイル管理画面のフィルタリング種別。</summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        private enum FontFileManagementViewFilterType
        {
            /// <summary>フォントファイル名フィルタ。</summary>
            [LocalizedEnumDisplayName("FilterType_FontFileName")]
            FontFileName = 0,
        }

        /// <summary>フォントファイル管理画面のフィルタファクトリクラス。
        /// シングルトンで動作し、初期化処理をする。</summary>
        private class FontFileManagementViewFilterFactory : FileManagementViewFilterFactoryBase<FontFileRowInfo, FontFileManagementViewFilterType>
        {
            /// <summary>シングルトン用のメンバー。</summary>
            private static FontFileManagementViewFilterFactory instance;

            /// <summary>フォントファイル管理画面のフィルタファクトリクラスのコンストラクタ。</summary>
            private FontFileManagementViewFilterFactory()
            {
            }

            /// <summary>フォントファイル管理画面のフィルタファクトリクラス インスタンスを返す。</summary>
            /// <returns>フォントファイル管理画面のフィルタファクトリクラス インスタンス。</returns>
            public static FontFileManagementViewFilterFactory GetInstance()
            {
                // The factory is created on the first call and reused on every later call.
                return instance ?? (instance = new FontFileManagementViewFilterFactory());
            }

            /// <summary>対象行がページ内容行情報と検索テキスト条件に一致するかを返す。</summary>
            /// <param name="row">対象行。</param>
            /// <param name="type">ページ内容行情報のフィルタタイプ。</param>
            /// <param name="filterText">フィルタ検索テキスト。</param>
            /// <returns>対象行がページ内容行情報と検索テキスト条件に一致する場合は <c>true</c>。一致しない場合は <c>false</c>。</returns>
            protected override bool IsMatch(FontFileRowInfo row, FontFileManagementViewFilterType type, string filterText)
            {
                bool isMatch = false;
                // Rows without a ResourceFile, such as empty slots, never match. For resource
                // rows, the text is compared against the resource's Filename through the base
                // IsMatch overload.
                if (row.File is ResourceFile resource)
                {
                    switch (type)
                    {
                        case FontFileManagementViewFilterType.FontFileName:
                            isMatch = IsMatch(filterText, resource.Filename);
                            break;
                    }
                }
                return isMatch;
            }
        }

        #endregion // フィルタリング関連

        #endregion // 抽象メソッドの実装
    }
}
