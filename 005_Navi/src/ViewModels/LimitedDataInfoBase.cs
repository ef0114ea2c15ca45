/*
 * Builds the display values for one row of limited data: an index, a type name and an excerpt of
 * the data the row wraps. Initialize stores the wrapper and reads the data it references. For
 * marking data it fills the type name and excerpt, then subscribes to property changes of the
 * marking data manager's current file. The handler accepts only notifications about that same data
 * instance, and it refreshes either the excerpt or the index so the row follows later edits. Until
 * Initialize runs, the three strings stay empty.
 */
namespace Navi.ViewModels
{
    using System.ComponentModel;
    using System.Windows.Controls;

    using LmCore;
    using LmCore.MarkingData;
    using LmCore.MarkingEdit;
    using LmCore.Utility;
    using LmData;
    using Navi.Utilities;

    /// <summary>
    /// リミテッド機能を拡張項目として扱うデータの情報を表します。
    /// </summary>
    public abstract class LimitedDataInfoBase : ViewModelBase
    {
        #region フィールド

        /// <summary>
        /// These start empty rather than null, so a row whose data never passes the type checks in
        /// Initialize shows empty strings.
        /// </summary>
        private string displayIndex = string.Empty;
        private string displayTypeName = string.Empty;
        private string excerptedText = string.Empty;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="LimitedDataInfoBase"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected LimitedDataInfoBase()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 表示用のオブジェクトを取得します。
        /// </summary>
        public NameFilteredObject DisplayObject
        {
            // The display object is kept through the base class's GetChildren/SetChildren rather
            // than a field of its own, and only Initialize sets it.
            get { return this.GetChildren<NameFilteredObject>(); }
            private set { SetChildren(value); }
        }

        /// <summary>
        /// 対象データのインデックスを取得します。
        /// </summary>
        public string DisplayIndex
        {
            get { return this.displayIndex; }
            private set { SetPropertyValue(value, ref this.displayIndex); }
        }

        /// <summary>
        /// 対象データの種類として適した名前を取得します。
        /// </summary>
        public string DisplayTypeName
        {
            get { return this.displayTypeName; }
            private set { SetPropertyValue(value, ref this.displayTypeName); }
        }

        /// <summary>
        /// 対象データの抜粋文字列を取得します。
        /// </summary>
        public string ExcerptedText
        {
            get { return this.excerptedText; }
            private set { SetPropertyValue(value, ref this.excerptedText); }
        }

        #endregion

        #region Internalメソッド

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="obj">初期化に使用するオブジェクト。</param>
        internal void Initialize(NameFilteredObject obj)
        {
            this.DisplayObject = obj;

            // obj may be null; refObj is then null, so neither type test below matches and only
            // DisplayObject is set.
            var refObj = obj?.ReferencedObject;

            // The index is shown only when the data both supports auto numbering and is an
            // ItemBase; data with an ID that is not an ItemBase keeps an empty index.
            if (refObj is IAutoNumberingSupported markingSetting && refObj is ItemBase)
            {
                this.DisplayIndex = markingSetting.ID.ToString();
            }

            if (refObj is MarkingDataBase markingData)
            {
                this.DisplayTypeName = MarkingDataNameHelper.ToTypeName(markingData);
                this.ExcerptedText = MarkingDataNameHelper.ToExcerptedText(markingData);

                // Only marking data is subscribed, since the handler matches notifications against
                // a MarkingDataBase instance.
                var mgr = CommonFeatures.MarkingDataManager;
                this.SubscribeCurrentFilePropertyChanged(mgr);
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// データマネージャーのカレントファイルのプロパティ値が変更された際のイベントを購読します。
        /// </summary>
        private void SubscribeCurrentFilePropertyChanged(MarkingDataManager mgr)
        {
            // The fixed tag lets a repeated Initialize remove the earlier listener before adding a
            // new one, so listeners do not pile up; a null manager leaves the row with no listener
            // at all.
            var dIndex = "DataManagerCurrentFilePropertyChanged";
            this.RemoveTaggedDisposable(dIndex);
            if (mgr != null)
            {
                var listner = EventListenerFactory.CreateCurrentFilePropertyChangedEventListener(
                    mgr, this.OnDataManagerCurrentFilePropertyChanged);
                this.AddTaggedDisposable(dIndex, listner);
            }
        }

        /// <summary>
        /// データマネージャーのカレントファイルのプロパティ値が変更された際に発生します。
        /// </summary>
        private void OnDataManagerCurrentFilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var disp = this.DisplayObject;
            if (disp is null)
            {
                return;
            }

            // The sender may be the marking data itself or a NameFilteredObject that wraps it;
            // both forms are reduced to the underlying data so the reference test below works for
            // either.
            MarkingDataBase mask = null;
            if (sender is MarkingDataBase md)
            {
                mask = md;
            }
            else if (sender is NameFilteredObject filtered && filtered.ReferencedObject is MarkingDataBase refData)
            {
                mask = refData;
            }

            // Only notifications whose data is the same instance as this row's referenced object
            // get past this point.
            if (!ReferenceEquals(disp.ReferencedObject, mask))
            {
                return; // 異なる情報
            }

            // When the changed property affects the excerpt, only the excerpt is refreshed and the
            // method returns, so one notification never updates both the excerpt and the index.
            var isParameterChanged = MarkingDataTreeNode.IsExcerptedTextRelatedPropertyChanged(mask, e.PropertyName);
            if (isParameterChanged)
            {
                this.ExcerptedText = MarkingDataNameHelper.ToExcerptedText(mask);
                return;
            }

            // For any other property the index is read again, which picks up a changed ID.
            if (mask is IAutoNumberingSupported markingSetting && mask is ItemBase)
            {
                this.DisplayIndex = markingSetting.ID.ToString();
            }
        }

        #endregion
    }
}
