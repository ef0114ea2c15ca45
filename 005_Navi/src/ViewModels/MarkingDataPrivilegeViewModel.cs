/*
 * Holds a named list of per-property privilege rows and writes each row's edit and watch flags
 * into an AuthFile as soon as any property of a row changes. The constructor creates the list and
 * attaches an item-property-changed listener under a tag. Initialize supplies the AuthFile, and
 * changes made before that call are ignored. When the dirty flag option is on, each successful
 * write also marks the selected archived-file editing context as dirty.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 編集可否のONOFF設定項目
    /// </summary>
    public class MarkingDataPrivilegeViewModel : ViewModelBase
    {
        /// <summary>
        /// プロパティの編集可否ON/OFF設定
        /// </summary>
        private DispatcherCollectionEx<MarkingDataPropertyPrivilegeViewModel> _propertyPrivileges;

        /// <summary>
        /// オブジェクトの名称
        /// </summary>
        private readonly string _name = string.Empty;

        /// <summary>
        /// 編集対象のｵﾌﾞｼﾞｪｸﾄ
        /// </summary>
        private AuthFile _editingAuthFile;

        /// <summary>
        /// バックアップファイルのダーティフラグを変更するか否か
        /// </summary>
        private bool _changeDirtyFlag;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">名称</param>
        public MarkingDataPrivilegeViewModel(string name)
        {
            // The name is fixed here and exposed read-only through Name.
            _name = name;
            var propertyPrivileges = new DispatcherCollectionEx<MarkingDataPropertyPrivilegeViewModel>();
            // Assigned through the property setter so the change-notifying path is used.
            PropertyPrivileges = propertyPrivileges;
            var tag = "PropertyPrivileges_ItemPropertyChanged";
            // Any listener already held under this tag is removed before adding, so repeated
            // subscription does not stack handlers.
            RemoveTaggedDisposable(tag);
            AddTaggedDisposable(
                tag, EventListenerFactory.CreateItemPropertyChangedEventListener(propertyPrivileges, PropertyPrivileges_ItemPropertyChanged));
        }

        #region 公開プロパティ

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// プロパティの編集可否ON/OFF設定
        /// </summary>
        public DispatcherCollectionEx<MarkingDataPropertyPrivilegeViewModel> PropertyPrivileges
        {
            get
            {
                return _propertyPrivileges;
            }
            private set
            {
                // The callback handles the collection being replaced: the old collection is
                // abandoned, and its field is cleared inside that step.
                this.SetPropertyValue(value, ref _propertyPrivileges, () =>
                {
                    // 置き換える場合の Dispose前処理(nullとしておく)
                    _propertyPrivileges.Abandon(() => { _propertyPrivileges = null; });
                }, true);
            }
        }
        #endregion 公開プロパティ

        #region 公開メソッド

        /// <summary>
        /// 権限対象の親オブジェクトをセットにして、権限対象のプロパティを作成する
        /// </summary>
        /// <param name="authFile">マーキングファイルの内容</param>
        /// <param name="changeDirtyFlag">ダーティフラグを変更するか否か</param>
        public void Initialize(AuthFile authFile, bool changeDirtyFlag)
        {
            // Throws for null. It may be called again later to point at another file or to change
            // the flag.
            ThrowIf.Null(authFile, nameof(authFile));
            _editingAuthFile = authFile;
            _changeDirtyFlag = changeDirtyFlag;
        }

        #endregion 公開メソッド

        #region プライベートメソッド

        /// <summary>
        /// 権限のセットでシリアライズするためのアイテム変更イベント
        /// </summary>
        /// <param name="sender">アイテム</param>
        /// <param name="e">アイテム変更イベント</param>
        private void PropertyPrivileges_ItemPropertyChanged(object sender, ItemPropertyChangedEventArgs e)
        {
            // Items that are not privilege rows are ignored.
            var priv = e.Item as MarkingDataPropertyPrivilegeViewModel;
            if (priv != null)
            {
                var authFile = _editingAuthFile;
                if (authFile != null)
                {
                    // The row's unified id is looked up in the shared definition table. An unknown
                    // id skips both the write and the dirty marking.
                    var table = AuthEditableSettingDefinitionTable.GetInstance();
                    var def = table.Find(priv.UnifiedId);
                    if (def == null)
                    {
                        return;
                    }

                    // Any property change on a row lands here, not only a change to CanEdit or
                    // CanWatch, and each time both flags are passed to Settings.Add.
                    authFile.Settings.Add(def, priv.CanEdit, priv.CanWatch);

                    // バックアップファイルのダーティフラグが指定されていれば上げる
                    UpdateBackupFileEditStatus();
                }
            }
        }

        /// <summary>
        /// バックアップファイルのEdit状態を変更する
        /// バックアップ+履歴による編集に利用する
        /// </summary>
        private void UpdateBackupFileEditStatus()
        {
            // Nothing happens when the flag is off, or when the selected host is not an
            // ArchivedFileEditingContext.
            if (_changeDirtyFlag)
            {
                var editingContext = SelectedHostHolder.SelectedHost as ArchivedFileEditingContext;
                editingContext?.SetIsArchivedFileDirty(true);
            }
        }
        #endregion プライベートメソッド
    }
}
