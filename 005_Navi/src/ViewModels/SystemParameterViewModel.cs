/*
 * Presents every ConfigAddr entry of the current environment's SystemReserveSetting as a
 * filterable list of SystemParameterInfo rows, and offers system backup and restore commands. On
 * each refresh the list is rebuilt from scratch, with each row reading its value from the setting.
 * A single property-changed listener on that setting is then re-registered, so later changes
 * refresh only the matching row. Filtering never touches the list itself: a predicate, or null for
 * none, is sent to the view in an MK_FilterItems message. The last predicate sent decides whether
 * clearing is possible.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Livet.EventListeners;
using Livet.Messaging;
using VeltaLor;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
  /// <summary>
  ///  システム上位設定のViewModelです。
  /// </summary>
  public class SystemParameterViewModel : EnvironmentSettingViewModelBase
  {
    #region Constructors

    /// <summary>
    /// <see cref="SystemParameterViewModel"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public SystemParameterViewModel()
    {
    }

    #endregion

    #region Commands

    /// <summary>
    /// Commands are created lazily through CreateRelayCommand and cached in their fields. Whether
    /// they can run is decided by SystemBackupProcess.
    /// </summary>
    public ICommand SystemBackupCommand
    {
      get
      {
        return this.CreateRelayCommand(
            ref this._systemBackupCommand,
            _p => this.SystemBackup(),
            _p => SystemBackupProcess.CanSystemBackup());
      }
    }

    public ICommand SystemRestoreCommand
    {
      get
      {
        return this.CreateRelayCommand(
            ref this._systemRestoreCommand,
            _p => this.SystemRestore(),
            _p => SystemBackupProcess.CanSystemRestore());
      }
    }

    /// <summary>
    /// Not created here; it is supplied from outside through the internal setter.
    /// </summary>
    public ICommand ShowTestMarkingViewerCommand
    {
      get
      {
        return this._showTestMarkingViewerCommand;
      }

      internal set
      {
        this.SetPropertyValue(value, ref this._showTestMarkingViewerCommand);
      }
    }

    public ICommand ShowGuideViewerCommand
    {
      get
      {
        return this._showGuideViewerCommand;
      }

      internal set
      {
        this.SetPropertyValue(value, ref this._showGuideViewerCommand);
      }
    }

    public ICommand FilterCommand
    {
      get
      {
        return this.CreateRelayCommand<string>(
            ref this._filterCommand,
            p =>
            {
              // A non-empty parameter replaces FilterText before filtering. A null or empty one
              // reuses the current FilterText instead.
              if (!string.IsNullOrEmpty(p))
              {
                this.FilterText = p;
              }

              this.ExecuteFilter(() => this.Filter(this.FilterText));
            },
            p => this.CanFilter());
      }
    }

    public ICommand ClearFilterCommand
    {
      get
      {
        return this.CreateRelayCommand(
            ref this._clearFilterCommand,
            _p => this.ExecuteFilter(() => this.ClearFilter()),
            _p => this.CanClearFilter());
      }
    }
    #endregion

    #region Properties

    public DispatcherCollectionEx<SystemParameterInfo> SystemParameters
    {
      get
      {
        return this._systemParameters;
      }

      private set
      {
        // The extra callback given to SetPropertyValue calls Abandon on the collection held in the
        // field and then nulls that field.
        this.SetPropertyValue(
            value,
            ref this._systemParameters,
            () =>
            {
              this._systemParameters.Abandon(() => { this._systemParameters = null; });
            });
      }
    }

    public string FilterText
    {
      get { return _filterText; }
      set { SetPropertyValue(value, ref _filterText, "FilterText"); }
    }

    public bool IsEnabled
    {
      get
      {
        return _isEnabled;
      }

      private set
      {
        this.SetPropertyValue(value, ref _isEnabled);
      }
    }
    /// <summary> NAVI-II BS Phase 4:
    /// <see cref="SystemBackupProcess.SystemRestore"/>の復元処理後に実行される動作を設定
    /// </summary>
    internal Action? PostSystemRestoreAction { private get; set; }
    #endregion

    /// <summary>
    /// 入力規制の確認と、制約を反映させます。
    /// </summary>
    internal override void UpdateLimitations()
    {
    }
    #region InternalFunctions

    /// <summary>
    /// 外部から更新タイミングが到達した際、内部表示に反映を行います。
    /// </summary>
    /// <param name="env">表示対象の <see cref="EnvironmentSetting"/> です。</param>
    protected override void InternalRefreshContents(EnvironmentSetting env)
    {
      this.RefreshSystemParameters(env);
    }
    /// <summary>
    /// <paramref name="env"/>から、<see cref="SystemReserveSetting"/>のコピーを作成し、
    /// <see cref="SystemParameters"/>を再作成する
    /// </summary>
    private void RefreshSystemParameters(EnvironmentSetting env)
    {
      // A null env or a null setting leaves the list null. The listener is still re-registered
      // below, which removes the one for any previous setting.
      SystemReserveSetting? setting = env?.SystemReserveSetting;
      if (setting is not null)
      {
        var type = setting.GetType();
        var systemParameters = new DispatcherCollectionEx<SystemParameterInfo>();
        systemParameters.Update(target =>
        {
          // One row per ConfigAddr value returned by Enum.GetValues. All rows reference the same
          // setting object obtained above.
          foreach (ConfigAddr address in Enum.GetValues(typeof(ConfigAddr)))
          {
            int overridedFlag = LmCore.Utility.SystemConfigHelper.GetOverridedFlag(setting, address);
            var info = new SystemParameterInfo(setting, address, overridedFlag);
            // The value is pulled in before the row is added. The sync flag keeps this read from
            // being written back to the setting.
            info.TakeValueFromReference();
            target.Add(info);
          }
        });
        // Assigned only after Update has filled the collection, so bound views receive the
        // finished list.
        SystemParameters = systemParameters;
      }
      else
      {
        SystemParameters = null;
      }
      this.SubscribeEvents(setting);
    }
    /// <summary>
    /// 各種イベント登録を行います。
    /// </summary>
    /// <param name="setting">登録対象の<see cref="SystemReserveSetting"/>です。</param>
    private void SubscribeEvents(SystemReserveSetting? setting)
    {
      const string tag = "SystemReserveSettingPropertyChanged";

      // Removing by tag first keeps at most one listener alive, so repeated refreshes do not stack
      // handlers on old settings.
      this.RemoveTaggedDisposable(tag);

      var settingPropertyChangedListener = EventListenerFactory.CreatePropertyChangedEventListener(
        setting, this.OnSystemReserveSettingPropertyChanged, throwIfMarkingData: false);
      // The factory is called with throwIfMarkingData false and may return null. In that case
      // nothing is registered.
      if (settingPropertyChangedListener is not null)
      {
        this.AddTaggedDisposable(tag, settingPropertyChangedListener);
      }
    }
    /// <summary>
    /// <paramref name="sender"/>の<see cref="SystemReserveSetting"/>のプロパティが変更された場合の処理。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSystemReserveSettingPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Looks up the row whose Name equals the changed property name by ordinal comparison and
      // re-reads its value. Properties with no matching row are ignored, and SingleOrDefault
      // throws if two rows match.
      SystemParameterInfo? info = this.SystemParameters?.SingleOrDefault(p => StringHelper.CompareOrdinal(p.Name, e.PropertyName));
      info?.TakeValueFromReference();
    }

    /// <summary>
    /// システムデータの退避実行
    /// </summary>
    private void SystemBackup()
    {
      // A new SystemBackupProcess is created on each call through the base class.
      SystemBackupProcess process = this.CreateSystemBackupProcess();
      process.SystemBackup();
    }
    /// <summary>
    /// システムデータの復元実行
    /// </summary>
    private void SystemRestore()
    {
      SystemBackupProcess process = this.CreateSystemBackupProcess();
      // PostSystemRestoreAction is passed on as is, including null when nothing has set it.
      process.SystemRestore(this.PostSystemRestoreAction);
    }
    #region Filter関連

    /// <summary>
    /// Filter処理を作成し、指定された条件に基づくフィルタリングを可能にします。
    /// </summary>
    /// <param name="filterText">検索テキスト</param>
    /// <returns>
    ///  指定された条件に合致する<see cref="DispatcherCollectionEx{T}"/>要素を通過させる、
    ///  <see cref="Predicate{T}"/>のインスタンスを返します。
    ///  フィルタリングを行わない場合、 <c>null</c> を返します。
    /// </returns>
    private Predicate<object?>? CreateFilter(string filterText)
    {
      if (string.IsNullOrEmpty(filterText))
      {
        // 空文字列の場合は、フィルタを作成しない(検索結果を通過させるNull条件を返す)
        return null;
      }
      // Matches rows whose Name or decimal Address contains the text, case-sensitively. For
      // example, "12" matches Address 12 and 120 as well as any name containing "12". Items of
      // other types never pass.
      var filter = new Predicate<object?>(
          x =>
          {
            return
              x is SystemParameterInfo info &&
              (
              info.Name.Contains(filterText) ||
              info.Address.ToString().Contains(filterText) ||
              false
              );
          });

      return filter;
    }
    /// <summary>
    /// 入力・表示情報に基づいて、<see cref="Filter"></see>の実行可否を判定する。
    /// </summary>
    /// <returns>
    /// <c>true</c>の場合は<see cref="Filter(string)"/>の実行を可とします。
    /// </returns>
    private bool CanFilter()
    {
      // Filtering is always allowed, so the check at the start of Filter never returns early.
      return true;
    }
    /// <summary>
    /// 指定された条件に基づくフィルタリングを行います。
    /// </summary>
    /// <param name="filterText">検索テキスト</param>
    private void Filter(string filterText)
    {
      if (!this.CanFilter())
      {
        return;
      }
      // The stored predicate is what CanClearFilter inspects, so an empty search text leaves
      // nothing to clear.
      this._activeFilter = null;
      this._activeFilter = this.CreateFilter(filterText);

      var msg = new GenericInteractionMessage<Predicate<object?>?>(this._activeFilter);
      // The view applies the predicate; a null payload means no filtering, so every item is shown.
      this.RaiseMessage("MK_FilterItems", msg);
    }

    /// <summary>
    /// IsEnabledを操作しつつ、<paramref name="filter"/>を実行する。
    /// </summary>
    /// <param name="filter">操作を行うIsEnabledの操作を行う処理です。</param>
    private void ExecuteFilter(Action filter)
    {
      // IsEnabled is false only while the action runs. It is then restored to its earlier value,
      // not forced back to true.
      bool isEnabled = this.IsEnabled;
      this.IsEnabled = false;
      filter?.Invoke();
      this.IsEnabled = isEnabled;
    }

    private bool CanClearFilter()
    {
      // Clearing is offered only after a non-empty filter has been sent.
      return this._activeFilter is not null;
    }

    private void ClearFilter()
    {
      if (!this.CanClearFilter())
      {
        return;
      }
      this._activeFilter = null;

      // Sends the same message as Filter but with a null predicate. It then empties FilterText, so
      // a later FilterCommand without a parameter also shows everything.
      Predicate<object?>? filter = null;
      var msg = new GenericInteractionMessage<Predicate<object?>?>(filter);
      this.RaiseMessage("MK_FilterItems", msg);

      this.FilterText = string.Empty;
    }

    #endregion
    #endregion

    #region Private Fields

    private DispatcherCollectionEx<SystemParameterInfo> _systemParameters;
    private ICommand? _systemBackupCommand;
    private ICommand? _systemRestoreCommand;
    private ICommand? _showTestMarkingViewerCommand;
    private ICommand? _showGuideViewerCommand;
    private string _filterText = string.Empty;
    /// <summary>
    /// Starts true; ExecuteFilter only toggles it for the duration of a filter action.
    /// </summary>
    private bool _isEnabled = true;

    private ICommand? _filterCommand;
    private ICommand? _clearFilterCommand;
    /// <summary>
    /// The last predicate sent to the view, or null when none is active.
    /// </summary>
    private Predicate<object?>? _activeFilter;
    #endregion
  }
}
