/*
 * A tree node view model for one marking data object, held as Source. It mirrors Source's display
 * texts, expansion, error and markable state, and holds a collection of child nodes. The node
 * lives through a fixed sequence: the constructor stores Source; BeginInit creates Children and
 * fills the display fields; the caller adds children; EndInit syncs expansion, computes the
 * markable and error state, and subscribes to events. Every event handler returns early while
 * initialization is in progress. Change events from the marking data manager affect a node only
 * when the sender is the same object as its Source. The 3D columns are filled from a shape related
 * to a group when the file is in 3D mode.
 */
using System;
using System.ComponentModel;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーキング情報のノードを表すViewModelです。
    /// </summary>
    public class MarkingDataTreeNode : MarkingDataTreeNodeBase, ISupportInitialize
    {
        #region コンストラクタ／デストラクタ

        /// <summary>
        /// <see cref="MarkingDataTreeNode" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="source">元になったマーキング情報</param>
        public MarkingDataTreeNode(MarkingDataBase source)
        {
            // Only stores the data. Children and the display fields stay unset until BeginInit
            // runs.
            Source = source;
        }

        /// <summary>
        /// このインスタンスの消去処理を行います。
        /// </summary>
        /// <param name="disposing">マネージ リソースを解放する場合は true、アンマネージ リソースのみを解放する場合は false</param>
        protected override void Dispose(bool disposing)
        {
            // Once disposed is set, later calls do nothing.
            if (!disposed)
            {
                // Any exception in here is swallowed, including one thrown by base.Dispose.
                try
                {
                    // The tagged listeners added in SubscribeEvents are released first, then the
                    // "Children" tag, and the base disposes afterwards.
                    if (disposing)
                    {
                        // マネージリソースの解放…
                        RemoveTaggedDisposable("Children_CollectionChanged");
                        RemoveTaggedDisposable("Children_ItemPropertyChanged");
                        RemoveTaggedDisposable("Children");
                    }
                    base.Dispose(disposing);
                }
#pragma warning disable CS0168, CS1058
                catch
#pragma warning restore CS0168, CS1058
                {
                    // 絶対にスローしてはいけない Dispose内のため
                }
            }
        }
        #endregion コンストラクタ／デストラクタ

        #region 公開プロパティ

        /// <summary>
        /// 子を取得または設定します。
        /// </summary>
        public MarkingDataTreeNodeCollection Children
        {
            get
            {
                return _children;
            }
            private set
            {
                // Replacing the collection abandons the old one through the callback and clears
                // the field.
                SetPropertyValue(value, ref _children, () =>
                {
                    // 置き換える場合の Dispose前処理(nullとしておく)
                    _children.Abandon(() => { _children = null; });
                }, true);
            }
        }

        /// <summary>
        /// マーキング情報の種類（インポートできるかどうか）を表すアイコンを表すリソースのキーを取得します。
        /// </summary>
        public object IconKey3D
        {
            get
            {
                return _iconKey3D;
            }
            private set
            {
                // Holds the related shape's ShapeType, or null when no shape is related.
                SetPropertyValue(value, ref _iconKey3D, "IconKey3D");
            }
        }

        /// <summary>
        /// 3次元データ上でのマーキング情報のID表示を取得します。
        /// </summary>
        public string DisplayIndex3D
        {
            get
            {
                return _displayIndex3D;
            }
            private set
            {
                SetPropertyValue(value, ref _displayIndex3D, "DisplayIndex3D");
            }
        }

        /// <summary>
        /// 3次元データ上でのマーキング情報の型名を取得します。
        /// </summary>
        public string DisplayTypeName3D
        {
            get
            {
                return _displayTypeName3D;
            }
            private set
            {
                SetPropertyValue(value, ref _displayTypeName3D, "DisplayTypeName3D");
            }
        }

        /// <summary>
        /// 3次元データ上でのマーキング情報のアイテム名を取得します。
        /// </summary>
        public string DisplayItemName3D
        {
            get
            {
                return _displayItemName3D;
            }
            private set
            {
                SetPropertyValue(value, ref _displayItemName3D, "DisplayItemName3D");
            }
        }
        #endregion 公開プロパティ

        #region プライベートフィールド

        private Type _dataType;

        private bool _isMarkable;

        private MarkingDataTreeNodeCollection _children;

        private MarkingDataTreeNode _parent;

        private MarkingDataBase _source;

        /// <summary>
        /// Null before the first BeginInit, true between BeginInit and EndInit, and false
        /// afterwards. Every check treats null the same as false.
        /// </summary>
        private bool? _isInitializing;

        /// <summary>
        /// Re-entry guard for UpdateIsMarkable on this node only.
        /// </summary>
        private bool _isUpdatingChildren = false;

        private object _iconKey3D;
        #endregion プライベートフィールド

        #region プロパティ

        /// <summary>
        /// マーキングデータの型を取得します。
        /// </summary>
        public Type DataType
        {
            get
            {
                return _dataType;
            }
            private set
            {
                SetPropertyValue(value, ref _dataType, "DataType");
            }
        }

        /// <summary>
        /// マーキング可能フラグを取得します。
        /// </summary>
        public bool IsMarkable
        {
            get
            {
                return _isMarkable;
            }
            private set
            {
                SetPropertyValue(value, ref _isMarkable, "IsMarkable");
            }
        }

        /// <summary>
        /// 親ノードを取得または設定します。
        /// </summary>
        internal MarkingDataTreeNode Parent
        {
            get
            {
                return _parent;
            }
            private set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// 元になったマーキング情報を取得します。
        /// </summary>
        internal MarkingDataBase Source
        {
            get
            {
                return _source;
            }
            private set
            {
                _source = value;
            }
        }

        /// <summary>
        /// 書込順を取得または設定します。
        /// </summary>
        internal int WritingOrder
        {
            get
            {
                return _writingOrder;
            }
            // Stays at its default of -1 until RefreshWritingOrder finds a group or a marking
            // object.
            private set
            {
                _writingOrder = value;
            }
        }

        /// <summary>
        /// 初期化を開始します。
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// すでに初期化中です。
        /// </exception>
        public void BeginInit()
        {
            // A second BeginInit before EndInit throws. After EndInit, BeginInit may be called
            // again.
            if (_isInitializing ?? false)
            {
                throw new InvalidOperationException("Calls to BeginInit can't be nested.");
            }
            _isInitializing = true;
            // With no Source the flag stays true and Children stays null, so EndInit must still be
            // called to clear the flag.
            if (Source == null)
            {
                return;
            }
            // Each BeginInit replaces Children with an empty collection, and the setter abandons
            // the previous one.
            Children = new MarkingDataTreeNodeCollection();
            DataType = Source.GetType();
            // Only auto-numbered sources set DisplayIndex. For any other source it keeps its
            // earlier value, which is empty on the first run.
            if (Source is IAutoNumberingSupported autoNump)
            {
                DisplayIndex = autoNump.ID.ToString();
            }
            DisplayTypeName = Source.ToTypeName();
            DisplayItemName = Source.ToItemName();
            ExcerptedText = Source.ToExcerptedText();
            RefreshWritingOrder();
            // Runs after the writing order is read.
            RefreshDisplayContents3D();
        }
        /// <summary>
        /// 初期化を終了します。
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// 初期化が開始されていません。
        /// </exception>
        public void EndInit()
        {
            // Calling EndInit without a prior BeginInit throws NotSupportedException.
            if (!(_isInitializing ?? false))
            {
                throw new NotSupportedException("Can't call EndInit without first calling BeginInit.");
            }
            // The finally block resets the flag to false even if a step throws, so a later
            // BeginInit is not rejected.
            try
            {
                if (Source == null)
                {
                    return;
                }
                // The assignment goes through SetIsExpanded. For example, if Source.IsExpanded is
                // true and no children were added, the node becomes collapsed and
                // Source.IsExpanded is written back as false.
                IsExpanded = Source.IsExpanded;
                // Runs after the children have been added, so the recursive update reaches them
                // too.
                UpdateIsMarkable();
                UpdateHasError();
                // Subscribing happens last, and the handlers still see the initializing flag until
                // the finally block clears it.
                SubscribeEvents();
            }
            finally
            {
                _isInitializing = false;
            }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 指定した子ノードの集合を子に末尾に追加します。
        /// </summary>
        /// <param name="childNodes">子ノードの集合。</param>
        internal void AddChildren(System.Collections.Generic.IEnumerable<MarkingDataTreeNode> childNodes)
        {
            var children = Children;
            // Nothing happens before BeginInit (Children is null) or when there is nothing to add.
            if (children == null || childNodes.IsNullOrEmpty())
            {
                return;
            }
            children.Update(target =>
            {
                foreach (var node in childNodes)
                {
                    // Parent and Level are set before each node is added. The root's default level
                    // is 1, so its children get 2.
                    node.Parent = this;
                    node.Level = this.Level + 1;
                    target.Add(node);
                }
            });
        }

        /// <summary>
        /// 指定した子ノードの集合を子に指定したインデックスの位置に挿入します。
        /// </summary>
        /// <param name="childNodes">子ノードの集合。</param>
        internal void InsertChildren(System.Collections.Generic.IEnumerable<MarkingDataTreeNode> childNodes)
        {
            var children = Children;
            if (children == null || childNodes.IsNullOrEmpty())
            {
                return;
            }
            children.Update(target =>
            {
                foreach (var node in childNodes)
                {
                    node.Parent = this;
                    node.Level = this.Level + 1;
                    // Each node's WritingOrder is used as its insertion index, so the value must
                    // be a valid position in the collection at that moment. The order of the input
                    // matters, because each insertion shifts the items after it.
                    target.Insert(node.WritingOrder, node);
                }
            });
        }

        /// <summary>
        /// 指定した子ノードの集合を子から削除します。
        /// </summary>
        /// <param name="childNodes">子ノードの集合。</param>
        internal void RemoveChildren(System.Collections.Generic.IEnumerable<MarkingDataTreeNode> childNodes)
        {
            var children = Children;
            if (children == null || childNodes.IsNullOrEmpty())
            {
                return;
            }
            children.Update(target =>
            {
                foreach (var node in childNodes)
                {
                    children.RemoveWithDispose(node);
                }
            });
        }

        /// <summary>
        /// <see cref="Source" />から<see cref="WritingOrder"/>を再度取得する
        /// </summary>
        internal void RefreshWritingOrder()
        {
            // Groups are checked first. For any other source type WritingOrder is left unchanged.
            if (Source is ObjectGroup group)
            {
                WritingOrder = group.Order;
            }
            else if (Source is MarkingObjectBase obj)
            {
                WritingOrder = obj.Order;
            }
        }

        #endregion メソッド

        #region プライベートメソッド

        /// <summary>
        /// 必要なイベントを購読を開始します。
        /// </summary>
        private void SubscribeEvents()
        {
            // The manager subscriptions need a Source. The child listeners are attached whenever
            // Children exists.
            if (Source != null)
            {
                var mgr = CommonFeatures.MarkingDataManager;
                SubscribeCurrentFilePropertyChanged(mgr);
                SubscribeCurrentFileHasErrorChanged(mgr);
            }
            var children = Children;
            if (children != null)
            {
                var tag = "Children_CollectionChanged";
                // Removing each tag before adding it means repeated calls replace the listeners
                // instead of stacking them.
                RemoveTaggedDisposable(tag);
                AddTaggedDisposable(
                    tag, EventListenerFactory.CreateCollectionChangedEventListener(
                        children, Children_CollectionChanged, true));
                var tag2 = "Children_ItemPropertyChanged";
                RemoveTaggedDisposable(tag2);
                AddTaggedDisposable(
                    tag2, EventListenerFactory.CreateItemPropertyChangedEventListener(children, Children_ItemPropertyChanged));
            }
        }

        /// <summary>
        /// 編集中マーキングファイルの <see cref="MarkingFile.HasError"/> の変更を購読を開始します。
        /// </summary>
        /// <param name="mgr">動的設定情報を保守するオブジェクト</param>
        private void SubscribeCurrentFileHasErrorChanged(MarkingDataManager mgr)
        {
            var tag0 = "DataManagerCurrentFileHasErrorChanged";
            // The old listener is removed even when the manager is null, which leaves the node
            // unsubscribed.
            RemoveTaggedDisposable(tag0);
            if (mgr != null)
            {
                AddTaggedDisposable(
                    tag0, EventListenerFactory.CreateCurrentFileHasErrorChangedEventListener(mgr, OnDataManagerCurrentFileHasErrorChanged));
            }
        }

        /// <summary>
        /// 編集中マーキングファイルの <see cref="MarkingFile.PropertyChanged"/> の変更を購読を開始します。
        /// </summary>
        /// <param name="mgr">動的設定情報を保守するオブジェクト</param>
        private void SubscribeCurrentFilePropertyChanged(MarkingDataManager mgr)
        {
            var tag0 = "DataManagerCurrentFilePropertyChanged";
            RemoveTaggedDisposable(tag0);
            if (mgr != null)
            {
                AddTaggedDisposable(
                    tag0, EventListenerFactory.CreateCurrentFilePropertyChangedEventListener(mgr, OnDataManagerCurrentFilePropertyChanged));
            }
        }

        /// <summary>
        /// 編集中のマーキングファイルの <see cref="MarkingFile.HasError"/> の値が変更された場合に発生します。
        /// </summary>
        /// <param name="sender">つねに編集中の <see cref="MarkingFile"/> オブジェクト</param>
        /// <param name="e"><see cref="EventArgs.Empty"/></param>
        private void OnDataManagerCurrentFileHasErrorChanged(object sender, EventArgs e)
        {
            // 初期化途中なら抜ける
            if (_isInitializing ?? false)
            {
                return;
            }

            // 変更されたオブジェクトが自身が保持するオブジェクトかをチェック
            // 編集中 MarkingFile はつねに破棄および置き換えされるオブジェクトのため参照比較を行う
            var file = sender as MarkingDataBase;
            // The comparison is by reference, so only the node whose Source is the current file's
            // object reacts.
            if (Source == null || file != Source)
            {
                return;
            }

            UpdateHasError();
        }

        /// <summary>
        /// 編集中のマーキングファイルのプロパティが変更された場合に発生します。
        /// </summary>
        /// <param name="sender">つねに編集中の <see cref="MarkingFile"/> オブジェクト</param>
        /// <param name="e">プロパティ情報</param>
        private void OnDataManagerCurrentFilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 初期化途中なら抜ける
            if (_isInitializing ?? false)
            {
                return;
            }

            // 変更されたオブジェクトが自身が保持するオブジェクトかをチェック
            // 編集中 MarkingFile はつねに破棄および置き換えされるオブジェクトのため参照比較を行う
            var file = sender as MarkingDataBase;
            if (Source == null || file != Source)
            {
                return;
            }

            // The checks run in order, and the first match wins. For example, "Name" on an
            // auto-numbered source refreshes the item name and excerpt but not the ID. A group
            // reacts only to "IsMarkable". A marking object reacts to "IsMarkable" or
            // "IsWorkImage".
            if (IsExcerptedTextRelatedPropertyChanged(Source, e.PropertyName))
            {
                DisplayItemName = Source.ToItemName();
                ExcerptedText = Source.ToExcerptedText();
            }
            else if (Source is IAutoNumberingSupported autoNump && e.PropertyName.CompareOrdinal("ID"))
            {
                DisplayIndex = autoNump.ID.ToString();
            }
            else if (Source is ObjectGroup)
            {
                if (e.PropertyName.CompareOrdinal("IsMarkable"))
                {
                    UpdateIsMarkable();
                }
            }
            else if (Source is MarkingObjectBase &&
                        (e.PropertyName.CompareOrdinal("IsMarkable") ||
                        e.PropertyName.CompareOrdinal("IsWorkImage")))
            {
                UpdateIsMarkable();
            }
        }

        /// <summary>
        /// Returns true for "Name" on any non-null data. It also returns true for the per-type
        /// property that feeds the excerpt: Data on TextObject and TrueTypeObject, RowIndexes on
        /// LookupTextObject, and DataResourceKey on LogoObject. Null data gives false, and so does
        /// "Data" on a LogoObject.
        /// </summary>
        internal static bool IsExcerptedTextRelatedPropertyChanged(MarkingDataBase data, string propertyName)
        {
            var isChanged = false;
            if (data != null)
            {
                if (propertyName.CompareOrdinal("Name"))
                {
                    isChanged = true;
                }
                else if (data is TextObject)
                {
                    if (propertyName.CompareOrdinal("Data"))
                    {
                        isChanged = true;
                    }
                }
                else if (data is LookupTextObject)
                {
                    if (propertyName.CompareOrdinal("RowIndexes"))
                    {
                        isChanged = true;
                    }
                }
                else if (data is TrueTypeObject)
                {
                    if (propertyName.CompareOrdinal("Data"))
                    {
                        isChanged = true;
                    }
                }
                else if (data is LogoObject)
                {
                    if (propertyName.CompareOrdinal("DataResourceKey"))
                    {
                        isChanged = true;
                    }
                }
            }
            return isChanged;
        }

        /// <summary>
        /// 子コレクションの <see cref="ObservableCollection&lt;T&gt;.CollectionChanged"/> が
        /// 発生した場合に発生します。
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベント引数</param>
        private void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // 初期化途中なら抜ける
            if (_isInitializing ?? false)
            {
                return;
            }

            // 要素に変化があった場合は常に展開する
            IsExpanded = true;

            // The expansion request just before this line passes through SetIsExpanded, which
            // drops it to false when the change left the collection empty. The error state is then
            // recomputed, because an added or removed child can change it.
            UpdateHasError();
        }

        /// <summary>
        /// 子コレクションの要素の
        /// <see cref="INotifyPropertyChanged.PropertyChanged"/>
        /// が発生した場合に発生します。
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベント引数</param>
        private void Children_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            // 初期化途中なら抜ける
            if (_isInitializing ?? false)
            {
                return;
            }

            // 指定の子要素の状態が刷新された場合
            if (e.PropertyName.CompareOrdinal("HasError"))
            {
                // Only HasError changes on children are passed on. Because the recomputed HasError
                // on this node notifies its own parent the same way, error state bubbles up the
                // tree one level at a time.
                UpdateHasError();
                return;
            }
        }

        /// <summary>
        /// <see cref="IsExpanded"/> プロパティの変更時に
        /// 発生します。
        /// </summary>
        /// <param name="oldValue">旧値</param>
        /// <param name="newValue">新値</param>
        protected override void SetIsExpanded(bool oldValue, bool newValue)
        {
            // 展開を求められた場合
            if (newValue)
            {
                // An expansion request stands as given when Children is null; otherwise it holds
                // only if at least one child exists.
                var children = Children;
                if (children != null)
                {
                    // 子が存在しない場合は展開不可能なため、展開を無効にする
                    newValue = 0 < children.Count;
                }
            }

            // 展開状態を変更する
            if ((Source != null) && (newValue != Source.IsExpanded))
            {
                // The adjusted value is written back to Source only when it differs. The base
                // class then stores it and notifies only if the node's own value changes.
                Source.IsExpanded = newValue;
            }
            base.SetIsExpanded(oldValue, newValue);
        }

        /// <summary>
        /// <see cref="HasError" /> プロパティの値を更新します。
        /// </summary>
        private void UpdateHasError()
        {
            if (Source == null)
            {
                return;
            }

            // The result is tri-state: true means Source itself has an error, false means the node
            // and all its children are clean, and null means Source is clean but a child has an
            // error or is itself null. For example, a clean Source with one child whose HasError
            // is true gives null.
            var hasError = Source.HasError;

            HasError = hasError;

            if (!hasError)
            {
                var children = Children;
                if (children != null && 0 < children.Count)
                {
                    if (children.Any(n => !n.HasError.HasValue || n.HasError.Value))
                    {
                        HasError = null;
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="IsMarkable" /> プロパティの値を更新します。
        /// </summary>
        private void UpdateIsMarkable()
        {
            if (Source == null)
            {
                return;
            }

            // IsMarkable サブツリー変更中に再び本メソッドを呼んだら死なないように再入防止
            if (_isUpdatingChildren)
            {
                // Only this node's flag is checked. Children run their own update, but a
                // re-entrant call back into this node while its children are being updated returns
                // immediately.
                return;
            }

            var isMarkable = false;

            // Groups use their own flag, and marking objects use the resolved value. Any other
            // source type counts as not markable.
            if (Source is ObjectGroup group)
            {
                isMarkable = group.IsMarkable;
            }
            else if (Source is MarkingObjectBase mo)
            {
                isMarkable = MarkingObjectPropertyResolver.GetIsMarkableResolved(mo);
            }

            IsMarkable = isMarkable;

            var children = Children;
            if (children != null && 0 < children.Count)
            {
                try
                {
                    _isUpdatingChildren = true;
                    // Each child recomputes its own value, depth-first through the subtree.
                    foreach (var node in children)
                    {
                        node.UpdateIsMarkable();
                    }
                }
                finally
                {
                    _isUpdatingChildren = false;
                }
            }
        }

        /// <summary>
        /// <see cref="DisplayIndex3D"/> プロパティの値を更新します。
        /// </summary>
        internal void RefreshDisplayContents3D()
        {
            ThreeDimensionalShape relatedShape = null;

            // A shape is looked up only for groups whose MarkingFile ancestor has a general
            // setting in 3D mode. In every other case relatedShape stays null, which gives a null
            // icon and an empty index.
            if (Source is ObjectGroup group)
            {
                var parent = group.GetParent<MarkingFile>();
                if (parent != null)
                {
                    var setting = parent.FindGeneralSetting();
                    var is3d = setting?.Is3DMode ?? false;
                    if (is3d)
                    {
                        relatedShape = parent.FindShapeByShapeId(group.RelatedThreeDimensionalShapeId);
                    }
                }
            }

            IconKey3D = DetermineIconKey(relatedShape);

            DisplayIndex3D = BuildDisplayIndexText(relatedShape);
            DisplayTypeName3D = relatedShape.ToTypeName();
            // A null item name becomes an empty string.
            DisplayItemName3D = relatedShape.ToItemName() ?? string.Empty;
        }

        private static object DetermineIconKey(ThreeDimensionalShape relatedShape)
        {
            // 3次元データ作成用
            object icon = null;

            if (relatedShape != null)
            {
                icon = relatedShape.ShapeType;
            }

            return icon;
        }

        private static string BuildDisplayIndexText(ThreeDimensionalShape relatedShape)
        {
            // 3次元データ作成用
            var text = string.Empty;

            if (relatedShape != null)
            {
                text = relatedShape.ID.ToString();
            }

            return text;
        }

        #endregion プライベートメソッド

        /// <summary>
        /// 書込順
        /// </summary>
        private int _writingOrder = -1;

        /// <summary>
        /// 3次元データ上でのIDフィールド文字列
        /// </summary>
        private string _displayIndex3D = String.Empty;

        /// <summary>
        /// 3次元データ上での型名フィールド文字列
        /// </summary>
        private string _displayTypeName3D = String.Empty;

        /// <summary>
        /// 3次元データ上でのアイテム名フィールド文字列
        /// </summary>
        private string _displayItemName3D = String.Empty;
    }
}
