/*
 * The base class for tree node view models. It holds expansion, a tri-state error flag and the
 * display texts with change notification, plus a depth level without notification. The IsExpanded
 * setter goes through the virtual SetIsExpanded, so a derived class can adjust the requested value
 * before it is stored.
 */
namespace Navi.ViewModels
{
    /// <summary>
    /// マーキング情報のノードを表すViewModelの基底クラスです。
    /// </summary>
    public abstract class MarkingDataTreeNodeBase : ViewModelBase
    {
        /// <summary>
        /// <see cref="MarkingDataTreeNodeBase" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected MarkingDataTreeNodeBase()
        {
        }

        /// <summary>
        /// <see cref="IsExpanded"/> プロパティの変更時に
        /// 発生します。
        /// </summary>
        /// <param name="oldValue">旧値</param>
        /// <param name="newValue">新値</param>
        protected virtual void SetIsExpanded(bool oldValue, bool newValue)
        {
            // The field is updated and the notification raised only on a real change. A derived
            // class may pass a newValue that differs from what was requested.
            if (oldValue != newValue)
            {
                _isExpanded = newValue;
                this.RaisePropertyChanged("IsExpanded");
            }
        }

        #region 公開プロパティ

        /// <summary>
        /// 展開しているかどうかの値を取得または設定します。
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            // The current field value is passed as the old value.
            set
            {
                // SetIsExpanded 側でイベント発行してくれている
                SetIsExpanded(this._isExpanded, value);
            }
        }

        /// <summary>
        /// エラーが発生しているかどうかの値を取得します。
        /// </summary>
        public bool? HasError
        {
            get
            {
                return _hasError;
            }
            protected set
            {
                SetPropertyValue(value, ref _hasError, "HasError");
            }
        }

        /// <summary>
        /// ID欄の表示情報を取得します。
        /// </summary>
        public string DisplayIndex
        {
            get
            {
                return _displayIndex;
            }
            protected set
            {
                SetPropertyValue(value, ref _displayIndex, "DisplayIndex");
            }
        }

        /// <summary>
        /// 型名欄の表示情報を取得します。
        /// </summary>
        public string DisplayTypeName
        {
            get
            {
                return _displayTypeName;
            }
            protected set
            {
                SetPropertyValue(value, ref _displayTypeName, nameof(DisplayTypeName));
            }
        }

        /// <summary>
        /// アイテム名欄の表示情報を取得します。
        /// </summary>
        public string DisplayItemName
        {
            get
            {
                return _displayItemName;
            }
            protected set
            {
                SetPropertyValue(value, ref _displayItemName, nameof(DisplayItemName));
            }
        }

        /// <summary>
        /// 文字音声欄の表示情報を取得します。
        /// </summary>
        public string ExcerptedText
        {
            get
            {
                return _excerptedText;
            }
            protected set
            {
                SetPropertyValue(value, ref _excerptedText, nameof(ExcerptedText));
            }
        }

        #endregion 公開プロパティ

        #region プライベートフィールド

        private bool _isExpanded;

        /// <summary>
        /// Starts as false, not null. Derived classes decide what null means.
        /// </summary>
        private bool? _hasError = false;

        /// <summary>
        /// Depth starts at 1, and the setter raises no change notification.
        /// </summary>
        private int _level = 1;

        private string _displayIndex = string.Empty;
        private string _displayTypeName = string.Empty;
        private string _displayItemName = string.Empty;
        private string _excerptedText = string.Empty;

        #endregion プライベートフィールド

        #region プロパティ

        /// <summary>
        /// 階層番号を取得または設定します。
        /// </summary>
        internal int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        #endregion プロパティ
    }
}
