/*
 * Drives a dialog that edits one point radiation element on a copy. Initialize wraps a clone of
 * the target in PointRadiationElementEditInfo and stores a commit callback and a precondition
 * callback. ApplyCommand is enabled only when all of these exist and the precondition returns
 * true. Apply revalidates the copy; if there is an error it shows the first one through the
 * MK_ShowMessage key and stays open, otherwise it passes the edit info to the commit callback and
 * asks the window to close with Cancel false. Cancel asks to close with Cancel true and commits
 * nothing.
 */
namespace Navi.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using LmCore.MarkingData;
    using LmCore.Utility;
    using Navi.Messaging;
    using Navi.Utilities;

    /// <summary>
    /// 点照射要素編集ダイアログのビューモデルを表します。
    /// </summary>
    /// <threadsafety instance="false"/>
    public class PointRadiationElementEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region フィールド

        /// <summary>
        /// Each command field is passed by reference to CreateRelayCommand in its property getter.
        /// </summary>
        private ICommand applyCommand;
        private ICommand cancelCommand;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// PointRadiationElementEditorViewModelクラスのインスタンスを初期化します。
        /// </summary>
        public PointRadiationElementEditorViewModel()
        {
        }

        #endregion コンストラクタ

        #region イベント

        /// <summary>
        /// ウィンドウ閉じる事を要求する際に発生するイベントです。
        /// </summary>
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        #endregion イベント

        #region プロパティ

        /// <summary>
        /// ページ遷移時にウィンドウを閉じるかどうかを示す値を取得します。
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return true;
            }
        }

        #region EditingElement

        /// <summary>
        /// 編集対象の要素を取得します。
        /// </summary>
        public PointRadiationElementEditInfo EditingElement
        {
            get
            {
                // Null until Initialize runs, which keeps CanApply false.
                return GetChildren<PointRadiationElementEditInfo>("EditingElement");
            }
            private set
            {
                SetChildren(value, "EditingElement", true);
            }
        }

        #endregion

        #region ApplyCommand
        /// <summary>
        /// 適用コマンドを取得します。
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                // Apply calls CanApply again itself, so executing while apply is not allowed does
                // nothing.
                return CreateRelayCommand(
                    ref this.applyCommand, (p) => { this.Apply(); }, (p) => { return this.CanApply(); });
            }
        }

        #endregion

        #region CancelCommand
        /// <summary>
        /// キャンセルコマンドを取得します。
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // Cancelling has no precondition, so no can-execute delegate is supplied.
                return CreateRelayCommand(
                    ref this.cancelCommand, (p) => { this.CancelEdit(); });
            }
        }
        #endregion

        #region CheckPrecondition
        /// <summary>
        /// 適用前検証を行うためのコールバックを取得または設定します。
        /// </summary>
        /// <remarks>
        /// 引数：無し
        /// 戻り値：検証に成功した場合は true、失敗した場合は false。
        /// </remarks>
        private Func<bool> CheckPrecondition { get; set; }
        #endregion

        #region CommitAction

        /// <summary>
        /// 適用時のコールバックを取得または設定します。
        /// </summary>
        /// <remarks>
        /// 引数：点照射要素編集情報
        /// 戻り値：無し
        /// </remarks>
        private Action<PointRadiationElementEditInfo> CommitAction { get; set; }

        #endregion

        #endregion

        #region メソッド

        private bool CanApply()
        {
            // All three must be set: the edit info, its cloned source item and the commit
            // callback.
            if (this.EditingElement != null && this.EditingElement.SourceItem != null && this.CommitAction != null)
            {
                // A missing precondition callback disables apply rather than skipping the check.
                return this.CheckPrecondition != null ? this.CheckPrecondition() : false;
            }
            else
            {
                return false;
            }
        }

        private void Apply()
        {
            if (!this.CanApply())
            {
                return;
            }

            // バリデーション実行
            PropertyNameHelper.ValidateAll(this.EditingElement.SourceItem);

            // エラーがあればそのまま戻る
            if (!String.IsNullOrEmpty(this.EditingElement.SourceItem.FirstError))
            {
                // Shows the first error the clone reports after ValidateAll, as an OK-only box
                // raised through the MK_ShowMessage key. The method then returns, so the dialog
                // stays open and nothing is committed.
                string message = this.EditingElement.SourceItem.FirstError;
                string title = LmData.Properties.Resources.RES_Error;
                MessageBoxImage icon = MessageIconHelper.GetMessgeIcon("ValidationAttrFormatErrorMessage");
                MessageBoxButton button = MessageBoxButton.OK;
                MessageBoxResult result = MessageBoxResult.OK;
                var applicationMessage = new ConfirmationMessage2(message, title, icon, button, result);
                MessengerHelper.Raise("MK_ShowMessage", applicationMessage);
                return;
            }

            // The callback receives the edit info that wraps the edited clone; the element passed
            // to Initialize is not modified by this class.
            this.CommitAction?.Invoke(this.EditingElement);
            // A close request after a commit carries Cancel false, which sets it apart from
            // CancelEdit, which sends true.
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        private void CancelEdit()
        {
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(true));
        }

        /// <summary>
        /// 指定した要素のクローンを初期値として、<see cref="EditingElement"/> プロパティを設定します。
        /// </summary>
        /// <param name="targetElement">編集対象の要素。</param>
        /// <param name="commitAction">適用時のコールバック。</param>
        /// <param name="checkPrecondition">適用前検証用のコールバック。</param>
        internal void Initialize(
            PointRadiationElement targetElement,
            Action<PointRadiationElementEditInfo> commitAction,
            Func<bool> checkPrecondition)
        {
            // Replacing EditingElement discards any earlier edit. The new wrapper clones
            // targetElement, so edits never write to it directly.
            this.EditingElement = new PointRadiationElementEditInfo(targetElement);
            this.CommitAction = commitAction;
            // Either callback may be null; CanApply then stays false.
            this.CheckPrecondition = checkPrecondition;
        }

        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The local copy keeps the null check and the call on the same delegate.
            var handler = this.WindowCloseRequest;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion
    }

    #region スポット要素編集情報

    /// <summary>
    /// スポット要素編集情報を表します。
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(LmCore.Utility.SortedPropertyConverter))]
    public class PointRadiationElementEditInfo : ObservableObject, System.ComponentModel.IDataErrorInfo
    {
        #region フィールド

        /// <summary>
        /// The clone made in the constructor, or null when the constructor was given null. The five
        /// edit properties read and write through it.
        /// </summary>
        private PointRadiationElement sourceItem;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// PointRadiationElementEditInfoクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="sourceItem">指定したスポット要素。</param>
        public PointRadiationElementEditInfo(PointRadiationElement sourceItem)
        {
            // With a null element SourceItem stays null; Error and the indexer then return empty
            // strings.
            if (sourceItem != null)
            {
                // Working on a clone keeps edits off the element that was passed in until a commit
                // callback uses them.
                var info = sourceItem.CreateClone<PointRadiationElement>();

                // バリデーション実行
                LmCore.Utility.PropertyNameHelper.ValidateAll(info);

                // The clone is forced to enabled whatever state the source element had.
                info.IsEnabled = true;

                this.SourceItem = info;
            }
        }

        #endregion

        #region プロパティ

        #region SourceItem

        /// <summary>
        /// 編集対象の原要素を取得または設定します。
        /// </summary>
        internal PointRadiationElement SourceItem
        {
            get
            {
                return this.sourceItem;
            }

            // Plain setter with no change notification and no validation.
            set
            {
                this.sourceItem = value;
            }
        }
        #endregion

        #region PositionX

        /// <summary>
        /// X 座標を取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PositionX)]
        [LocalizedDisplayName("ObjPositionXName")]
        [LocalizedDescription("")]
        [FixedPointAttribute(3)]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRangeAttribute("ObjPositionXMin", "ObjPositionXMax")]
        public int PositionX
        {
            get
            {
                // Getters dereference sourceItem directly, so they need the edit info to have been
                // built from a non-null element.
                return this.sourceItem.PositionX;
            }

            set
            {
                // Each edit property writes through to the clone and then raises PropertyChanged
                // under its own name; the value is kept only on the clone.
                this.sourceItem.PositionX = value;
                this.RaisePropertyChanged("PositionX");
            }
        }
        #endregion

        #region PositionY

        /// <summary>
        /// Y 座標を取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.PositionY)]
        [LocalizedDisplayName("ObjPositionYName")]
        [LocalizedDescription("")]
        [FixedPointAttribute(3)]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRangeAttribute("ObjPositionYMin", "ObjPositionYMax")]
        public int PositionY
        {
            get
            {
                return this.sourceItem.PositionY;
            }

            set
            {
                this.sourceItem.PositionY = value;
                this.RaisePropertyChanged("PositionY");
            }
        }
        #endregion

        #region RadiationTime

        /// <summary>
        /// 照射時間を取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.RadiationTime)]
        [LocalizedDisplayName("RES_RadiationTimeName")]
        [LocalizedDescription("")]
        [FixedPoint(1, FixedPointMode.Round)]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange("RadiationTimeMin", "RadiationTimeMax")]
        public int RadiationTime
        {
            get
            {
                return this.sourceItem.RadiationTime;
            }

            set
            {
                this.sourceItem.RadiationTime = value;
                this.RaisePropertyChanged("RadiationTime");
            }
        }
        #endregion

        #region TimeUnit

        /// <summary>
        /// 時間単位オプションを取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.TimeUnit)]
        [LocalizedDisplayName("RES_TimeUnitName")]
        [LocalizedDescription("")]
        public RadiationTimeUnitOptions TimeUnit
        {
            get
            {
                // TimeUnit and RadiationTime are stored separately, so changing the unit here does
                // not rescale the time value.
                return this.sourceItem.TimeUnit;
            }

            set
            {
                this.sourceItem.TimeUnit = value;
                this.RaisePropertyChanged("TimeUnit");
            }
        }
        #endregion

        #region LaserPowerOffset

        /// <summary>
        /// レーザパワーオフセット値(0～100%)を取得または設定します。
        /// </summary>
        [PropertyOrder((int)DisplayOrder.LaserPowerOffset)]
        [LocalizedDisplayName("LaserPowerOffsetName")]
        [LocalizedDescription("")]
        [FixedPoint(1)]
        [System.ComponentModel.TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange("LaserPowerOffsetMin", "LaserPowerOffsetMax")]
        public int LaserPowerOffset
        {
            get
            {
                return this.sourceItem.LaserPowerOffset;
            }

            set
            {
                // This setter does no clamping against the range attribute; an out-of-range value
                // is stored and left for validation to report when Apply runs ValidateAll.
                this.sourceItem.LaserPowerOffset = value;
                this.RaisePropertyChanged("LaserPowerOffset");
            }
        }
        #endregion
        #endregion

        #region IDataErrorInfo メンバー

        /// <summary>
        /// このオブジェクトのエラー メッセージを取得します。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string Error
        {
            get
            {
                // Returns an empty string instead of failing when there is no source item;
                // otherwise it returns the clone's overall error.
                return this.sourceItem == null ? string.Empty : this.sourceItem.Error;
            }
        }

        /// <summary>
        /// 指定したプロパティのエラー メッセージを取得します。
        /// </summary>
        /// <param name="columnName">プロパティ名。</param>
        /// <returns>
        /// 指定したプロパティのエラー メッセージ。
        /// 指定したプロパティにエラーがない場合は、戻り値は <see cref="String.Empty"/>となります。
        /// </returns>
        [System.ComponentModel.Browsable(false)]
        public string this[string columnName]
        {
            get
            {
                if (this.sourceItem != null)
                {
                    // Only the five edited property names are forwarded to the clone's indexer.
                    // Any other name, such as "IsEnabled", or a null source item gives
                    // String.Empty, so other properties of the element raise no errors in this
                    // dialog.
                    switch (columnName)
                    {
                        case "PositionX": return this.sourceItem[columnName];
                        case "PositionY": return this.sourceItem[columnName];
                        case "RadiationTime": return this.sourceItem[columnName];
                        case "TimeUnit": return this.sourceItem[columnName];
                        case "LaserPowerOffset": return this.sourceItem[columnName];
                    }
                }

                return String.Empty;
            }
        }
        #endregion

        #region 列挙型定義
        /// <summary>
        /// Cast to int in the PropertyOrder attributes, giving PositionX 0 through LaserPowerOffset
        /// 4. Reordering these members changes those order values.
        /// </summary>
        private enum DisplayOrder
        {
            PositionX,              // X 座標
            PositionY,              // Y 座標
            RadiationTime,          // 点照射時間
            TimeUnit,               // 時間単位
            LaserPowerOffset,       // レーザパワーオフセット値(0～100%)
        }
        #endregion
    }
    #endregion
}
