/*
 * Routes change and error events for the marking data manager and reacts to marker host status
 * updates. It attaches to the current marking file's events and forwards each one. Along the way
 * the handlers set the `_isNeedRevalidateGroups` and `_isNeedRevalidateShapes` flags, and
 * `OnEndProcess` validates and clears them, so revalidation runs once per process rather than per
 * event. A host status refresh updates serial, parallel and counter values and reloads on a switch
 * from remote to local control. Other status refreshes are either applied or deferred, and
 * deferred ones keep their earliest old values in the `_skipped*` fields until the next applied
 * refresh.
 */
namespace LmCore.MarkingEdit;
using LmCore.DataInvalidation;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

public partial class MarkingDataManager : IDisposable,
										  IResourceFileProvider,
										  IEnvironmentSettingProvider,
										  IEditModeProvider,
										  IMakeVectorCompletedEventPublisher,
										  IVolatileMemoryDataProvider
{
	/// <summary>
	/// Attaches the five handlers to a file, and a null file is ignored. `OnCurrentFileChanged`
	/// calls this only when the file really changes, so the handlers are not attached twice to the
	/// same file.
	/// </summary>
	private void SubscribeCurrentFileRelatedEvents(MarkingFile target)
	{
		if (target is not null)
		{
			target.CollectionChanged += OnCurrentFileCollectionChanged;
			target.PropertyChanged += OnCurrentFilePropertyChanged;
			target.HasErrorChanged += OnCurrentFileHasErrorChanged;
			target.PropertyErrorsChanged += OnCurrentFilePropertyErrorsChanged;
			target.InstanceErrorChanged += OnCurrentFileInstanceErrorChanged;
		}
	}
	/// <summary>
	/// Detaches exactly the handlers that `SubscribeCurrentFileRelatedEvents` attached, and a null
	/// file is ignored.
	/// </summary>
	private void UnsubscribeCurrentFileRelatedEvents(MarkingFile target)
	{
		if (target is not null)
		{
			target.CollectionChanged -= OnCurrentFileCollectionChanged;
			target.PropertyChanged -= OnCurrentFilePropertyChanged;
			target.HasErrorChanged -= OnCurrentFileHasErrorChanged;
			target.PropertyErrorsChanged -= OnCurrentFilePropertyErrorsChanged;
			target.InstanceErrorChanged -= OnCurrentFileInstanceErrorChanged;
		}
	}

	/// <summary>
	/// ギャップ等を適用した環境設定に変更する
	/// </summary>
	/// <param name="envSetting">環境設定</param>
	public async Task<IList<EnvironmentSettingFailedMessage>> ApplyEnvironmentSettingAsync(EnvironmentSetting envSetting)
	{
		LogWriter.Write(TraceEventType.Information);
		// Runs the synchronous apply on a task started by `Task.Factory.StartNew` and awaits its
		// result, so the caller's thread is not blocked while the marker applies the setting.
		var lmCoreResult = await Task<IList<EnvironmentSettingFailedMessage>>.Factory.StartNew(() =>
		{
			return this.ApplyEnvironmentSetting(envSetting);
		});
		return lmCoreResult;
	}

	/// <summary>
	/// ギャップ等を適用した環境設定に変更する
	/// </summary>
	/// <param name="envSetting">環境設定</param>
	private IList<EnvironmentSettingFailedMessage> ApplyEnvironmentSetting(EnvironmentSetting environment)
	{
		// The auth file is saved before the marker applies the setting, so it is written even if
		// the apply step throws.
		this.SaveAuthFile(environment);
		IList<EnvironmentSettingFailedMessage> validationResults = null;
		try
		{
			// The result is null when there is no marker, and callers must allow for a null list.
			validationResults = this.MyMarker?.ApplyEnvironmentSetting(environment);
		}
		finally
		{
			// This runs even when the apply throws, so the root always mirrors the marker's
			// current calendar week and marker action setting. Both become null when the marker or
			// its user environment is missing.
			var root = this.MyRoot;
			root.Week                   = this.MyMarker?.UserEnvironment?.Calendar?.Week;
			root.MarkerActionSetting    = this.MyMarker?.UserEnvironment?.MarkerActionSetting;
		}
		return validationResults;
	}
	private void OnCurrentEnvPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Any property change of the environment marks the archived file dirty, but only while an
		// archived file is being edited and it has an environment setting.
		if (this._archivedFileEditingContext != null)
		{
			var envSetting = this._archivedFileEditingContext.GetEnvironmentSetting();
			if (envSetting is not null)
			{
				this._archivedFileEditingContext.SetIsArchivedFileDirty(true);
			}
		}
	}
	private void OnCurrentRootCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// Added items are checked first, and removed items are checked only if no resource file
		// was added. The current file is resynchronised only when a `ResourceFile` entered or left
		// the root.
		bool hasResourceFileChange = false;
		if (e.NewItems is not null)
		{
			hasResourceFileChange = e.NewItems.OfType<ResourceFile>().Any();
		}
		if (! hasResourceFileChange)
		{
			if (e.OldItems is not null)
			{
				hasResourceFileChange = e.OldItems.OfType<ResourceFile>().Any();
			}
		}
		if (hasResourceFileChange)
		{
			var file = this.GetCurrentFile();
			if (file is not null)
			{
				LogoObjectHelper.GetInstance().CorrectDataResourceKey(file);
				file.SetCurrentRoot(MyRoot);
				LogoObjectHelper.GetInstance().PrepareEditingObject(file, true, false);
				LmVect.TrueTypeVecHelper.LoadFromTtdFile(file);
			}
		}
		// The event is forwarded in every case, and after the resync, so listeners see the file
		// with corrected resource keys.
		RaiseCurrentRootCollectionChangedEvent(sender, e);
	}
	private void OnCurrentRootPropertyErrorsChanged(object sender, PropertyChangedEventArgs e)
	{
		RaiseCurrentRootPropertyErrorsChangedEvent(sender, e);
	}
	private void OnCurrentRootInstanceErrorChanged(object sender, EventArgs e)
	{
		RaiseCurrentRootInstanceErrorChangedEvent(sender, e);
	}
	private void OnCurrentFilePropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Each sender test below runs independently, so one sender can match more than one branch.
		if (sender is IResourceEdit target)
		{
			if (StringHelper.CompareOrdinal(e.PropertyName, "ResourceUpdated"))
			{
				// リソースに変化があったならば、編集中のフォントをコンパイルして、連動先のデータにも反映させる
				this.UpdateRelatedData(target);
			}
		}
		if (sender is TrueTypeObject truetypeObj)
		{
			if (StringHelper.CompareOrdinal(e.PropertyName, "IsEditing"))
			{
				// A backup is taken on every change of `IsEditing`, whichever way it changes.
				this.BackupTtdFile(truetypeObj);
			}
		}
		// The 3D-mode check is skipped when both flags are already set. Otherwise an `Is3DMode`
		// change on `GeneralSetting` requests revalidation of both groups and shapes.
		if (this._isNeedRevalidateGroups && this._isNeedRevalidateShapes)
		{ }
		else
		{
			if (sender is GeneralSetting)
			{
				if (StringHelper.CompareOrdinal(e.PropertyName, "Is3DMode"))
				{
					this._isNeedRevalidateGroups = true;
					this._isNeedRevalidateShapes = true;
				}
			}
		}
		// A `SpotAveMode` change requests revalidation of groups only, not of shapes.
		if (sender is LaserBaseSetting)
		{
			if (StringHelper.CompareOrdinal(e.PropertyName, "SpotAveMode"))
			{
				if (!this._isNeedRevalidateGroups)
				{
					this._isNeedRevalidateGroups = true;
				}
			}
		}
		if (sender is ThreeDimensionalShape shape)
		{
			// A shape ID change requests group revalidation. It also sets
			// `_isNeedClearSelectShapeId`, but only when a filtering shape ID is currently
			// selected.
			if (StringHelper.CompareOrdinal(e.PropertyName, "ID"))
			{
				if (!this._isNeedRevalidateGroups)
				{
					this._isNeedRevalidateGroups = true;
				}
				if (!this._isNeedClearSelectShapeId)
				{
					if (this.SelectionInfo.SelectedFilteringShapeId.HasValue)
					{
						this._isNeedClearSelectShapeId = true;
					}
				}
			}
		}

		RaiseCurrentFilePropertyChangedEvent(sender, e);
	}
	private void OnCurrentFileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// Only Add and Remove actions that carry a `ThreeDimensionalShape` set the group flag.
		// Replace, Move and Reset leave it unchanged, and nothing is checked once the flag is
		// already set.
		if (this._isNeedRevalidateGroups)
		{ }
		else
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					if (e.NewItems is not null)
					{
						var shapes = e.NewItems.OfType<ThreeDimensionalShape>();
						if (!shapes.IsNullOrEmpty())
						{
							this._isNeedRevalidateGroups = true;
						}
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					if (e.OldItems is not null)
					{
						var shapes = e.OldItems.OfType<ThreeDimensionalShape>();
						if (!shapes.IsNullOrEmpty())
						{
							this._isNeedRevalidateGroups = true;
						}
					}
					break;
			}
		}
		RaiseCurrentFileCollectionChangedEvent(sender, e);
	}
	private void OnCurrentFileHasErrorChanged(object sender, EventArgs e)
	{
		RaiseCurrentFileHasErrorChangedEvent(sender, e);
	}
	private void OnCurrentFilePropertyErrorsChanged(object sender, PropertyChangedEventArgs e)
	{
		RaiseCurrentFilePropertyErrorsChangedEvent(sender, e);
	}
	/// <summary>
	/// When a TrueType object reports instance error E2073, the other TrueType objects in the
	/// current file with the same `DataResourceKey` are regenerated. The key is compared ignoring
	/// case, and the sender is excluded by ID. Each of them copies the sender's conversion
	/// parameters before its vector is made again.
	/// </summary>
	private void OnCurrentFileInstanceErrorChanged(object sender, EventArgs e)
	{
		// 関連オブジェクトが見つかっていた場合は、まずそちらを更新する -------------------------------------
		var file = this.GetCurrentFile();
		if (file is not null)
		{
			if (sender is TrueTypeObject truetypeObj && ! truetypeObj.IsGenerateError)
			{
				if (truetypeObj.HasInstanceError("E2073"))
				{
					var resourceKey = truetypeObj.DataResourceKey;
					var siblings = file.FindObjects<TrueTypeObject>(
						o => o.ID != truetypeObj.ID && StringHelper.CompareOrdinalIgnoreCase(o.DataResourceKey, resourceKey)
					).ToArray();
					if (siblings.Length > 0)
					{
						// One `MakeVectorContext` wraps all the regenerations and is disposed
						// after the loop.
						using (var context = new MakeVectorContext(this))
						{
							foreach (var othertruetypeObj in siblings)
							{
								// While a sibling is regenerated its `IsGenerateError` is true, so
								// any instance-error event it raises is skipped by the check above
								// and does not start this loop again. The `finally` resets the
								// flag even if `MakeVector` throws.
								othertruetypeObj.IsGenerateError = true;
								try
								{
									othertruetypeObj.CopyConvertParam(truetypeObj);
									VectorHelper.MakeVector(othertruetypeObj);
								}
								finally
								{
									othertruetypeObj.IsGenerateError = false;
								}
							}
						}
					}
				}
			}
		}

		// The event is forwarded after any sibling regeneration, whether or not one happened.
		RaiseCurrentFileInstanceErrorChangedEvent(sender, e);
	}
	private void OnStartProcess(ActionState actState)
	{
		this.RaiseStartProcessEvent(this, EventArgsFactory.GetStartProcessEventArgs(actState));
	}
	/// <summary>
	/// Decides on target revalidation from the action. ADD and REMOVE always revalidate. UPDATE
	/// revalidates only when the first target has a `RootFile` ancestor.
	/// </summary>
	private void OnEndProcess(List<MarkingDataBase> targets, ActionState actState, bool doUpdateSelectedItems = true)
	{
		var endProcessEvArgs = new EndProcessEventArgs(targets, actState, this.IsExecutingUndoRedo, doUpdateSelectedItems);
		var isNeedRevalidate = false;
		switch (endProcessEvArgs.Action)
		{
			case ActionState.ADD:
			case ActionState.REMOVE:
				isNeedRevalidate = true;
				break;
			case ActionState.UPDATE:
				if (endProcessEvArgs.Targets is not null)
				{
					var target = endProcessEvArgs.Targets.FirstOrDefault();
					if (target is not null)
					{
						var parentRoot = target.GetParent<RootFile>();
						if (parentRoot is not null)
						{
							isNeedRevalidate = true;
						}
					}
				}
				break;
		}
		if (isNeedRevalidate)
		{
			var file = this.GetCurrentFile();
			if (file is not null)
			{
				// Null `Targets` are treated as an empty sequence. Only the `LogoObject` targets
				// get the `UseVariableParameters` validation, but the combination and
				// seamless-loop checks cover the whole file.
				var Objects = from t in endProcessEvArgs.Targets?.OfType<LogoObject>() ?? Enumerable.Empty<LogoObject>() select t;
				foreach (var target in Objects)
				{
					target.ValidateInstance("UseVariableParameters");
				}
				FunctionCombinationChecker.SetCombinationError(file, SelectedHostHolder.SelectedHost.UserEnvironment);

				// DD注入文字列入力用バリデーション実行
				SeamlessLoopValidator.Validate(file);
			}
		}
		if (this._isNeedRevalidateGroups)
		{
			// Each flag is reset before its validation runs. A request that arrives while there is
			// no current file is therefore dropped.
			this._isNeedRevalidateGroups = false;
			var file = this.GetCurrentFile();
			if (file is not null)
			{
				var groups = file.FindGroups(null);
				foreach (var group in groups)
				{
					group.ValidateInstance(null);
				}
			}
		}
		if (this._isNeedRevalidateShapes)
		{
			this._isNeedRevalidateShapes = false;
			var file = this.GetCurrentFile();
			if (file is not null)
			{
				var shapes = file.ThreeDimensionalShapes;
				foreach (var shape in shapes)
				{
					shape.ValidateInstance(null);
				}
			}
		}
		// Selected items are updated before the end event is raised, so listeners see the new
		// selection.
		if (doUpdateSelectedItems)
		{
			UpdateSelectedItems(endProcessEvArgs);
		}
		this.RaiseEndProcessEvent(this, endProcessEvArgs);
	}
	/// <summary>
	/// The old file is detached and its collections cleaned up only when it differs from the new
	/// one. The changed event is raised even when both are the same.
	/// </summary>
	private void OnCurrentFileChanged(MarkingFile oldValue, MarkingFile newValue)
	{
		if (oldValue is not null)
		{
			if (newValue != oldValue)
			{
				this.UnsubscribeCurrentFileRelatedEvents(oldValue);
				oldValue.CleanupCollections();
			}
		}
		if (newValue is not null)
		{
			if (newValue != oldValue)
			{
				this.SubscribeCurrentFileRelatedEvents(newValue);
			}
		}
		RaiseCurrentFileChangedEvent(this,  new FileChangedEventArgs(newValue));
	}
	private void OnDataLoaded()
	{
		this.RaiseDataLoadedEvent(this, EventArgs.Empty);
	}
	private void OnDataSaved()
	{
		this.RaiseDataSavedEvent(this, EventArgs.Empty);
	}
	private void OnLoadNotificationRequested(string convertedMsg, string validatedMsg,
		ClockConfigNotificationType clockNotice, bool isValidUnitComb)
	{
		// The notification is raised only when there is something to report. For example, two
		// empty messages, `None` and a valid unit combination raise nothing.
		// `IsLoadNotificationWaiting` is set before raising, and the unit flag is passed inverted
		// as an error flag.
		if (!string.IsNullOrEmpty(convertedMsg) || !string.IsNullOrEmpty(validatedMsg)
			|| ClockConfigNotificationType.None != clockNotice || !isValidUnitComb)
		{
			IsLoadNotificationWaiting = true;
			var eventArgs = new LoadNotificationRequestedEventArgs(convertedMsg, validatedMsg, clockNotice, !isValidUnitComb);
			this.RaiseLoadNotificationRequestedEvent(this, eventArgs);
		}
	}
	private void OnLoadNotificationClosed()
	{
		this.RaiseLoadNotificationClosedEvent(this, EventArgs.Empty);
	}

	/// <summary>
	/// Returns null when `lmFileInfo` or `Host` is null. `needRoot` decides whether `MyRoot` is
	/// passed on to the host.
	/// </summary>
	public MarkingFile ConvertToMarkingFile(LmFileInfo lmFileInfo, bool needRoot)
	{
		MarkingFile file = null;
		if (lmFileInfo is not null)
		{
			var rootFile = needRoot ? this.MyRoot : null;
			file = this.Host?.ConvertToMarkingFile(lmFileInfo, rootFile);
		}
		return file;
	}
	/// <summary>
	/// Same as the overload above, with an explicit file path passed to the host.
	/// </summary>
	public MarkingFile ConvertToMarkingFile(LmFileInfo lmFileInfo, string filePath, bool needRoot)
	{
		MarkingFile file = null;
		if (lmFileInfo is not null)
		{
			var rootFile = needRoot ? this.MyRoot : null;
			file = this.Host?.ConvertToMarkingFile(lmFileInfo, filePath, rootFile);
		}
		return file;
	}

	public void SyncCounterCurrentValues(CounterCurrentValueSyncMode syncMode,
		RootFile rootFile, MarkingFile markingFile, bool useDisabledValue)
	{
		this.Host?.SyncCounterCurrentValues(syncMode, rootFile, markingFile, useDisabledValue);
	}

	/// <summary>
	/// `OnEndProcess` runs in `finally`, so a start event is always paired with an end event even
	/// if `SetCurrentFile` throws. With UPDATE, targets are revalidated only when the file has a
	/// `RootFile` ancestor.
	/// </summary>
	public void ForceUpdateCurrentFile(MarkingFile file)
	{
		try
		{
			this.OnStartProcess(ActionState.UPDATE);
			this.SetCurrentFile(file);
		}
		finally
		{
			this.OnEndProcess(new List<MarkingDataBase>() { file }, ActionState.UPDATE);
		}
	}

	/// <summary>
	/// Joins the target's error with the error of each ancestor up to the level-1 one, separated by
	/// newlines. For example, a level-3 target with "A", a parent with "B" and a level-1
	/// grandparent with "C" give "A", "B" and "C" on three lines. Walking up relies on every chain
	/// reaching level 1.
	/// </summary>
	private string Validate(MarkingDataBase target)
	{
		var error = target.Error;
		if (!string.IsNullOrEmpty(error))
		{
			error += Environment.NewLine;
		}

		StringBuilder sb = new();
		var candidate = target;
		while (candidate.Level != 1)
		{
			candidate = candidate.Parent;
			if (0 < sb.Length)
			{
				sb = sb.AppendLine();
			}
			sb = sb.Append(candidate.Error);
		}
		var parentError = sb.ToString();
		return error + parentError;
	}

	/// <summary>
	/// Statuses from a dead connection are ignored entirely. Serial and counter values are taken
	/// from every live status.
	/// </summary>
	private void MyMarker_HostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
	{
		if (!e.NewStatus.IsConnectionAlive()) { return; }
		this._serialData                 = e.NewStatus.SerialData;
		this._serialOffsetData           = e.NewStatus.SerialOffsetData;
		// The parallel value is replaced only when the stored or the new value is negative. The
		// mask keeps the low 16 bits, so -1 becomes 65535.
		if (this._parallelValue < 0 || e.NewStatus.CurrentUsingParallelValue < 0)
		{
			this._parallelValue          = e.NewStatus.CurrentUsingParallelValue & 0xffff;
		}
		this._counterCurrentValues       = new CounterCurrentValueList(e.NewStatus.CurrentCounterValue);
		// A switch from remote to local control leaves file update and any running load. It then
		// refreshes the environment, filters it by function limits and starts a reload. Any other
		// status is applied only when the manager is not busy.
		if (e.OldStatus.RemoteStatus == RemoteStatus.RemoteControl &&
			e.NewStatus.RemoteStatus == RemoteStatus.LocalControl)
		{
			this.ExitFileUpdate();
			if (this.IsBusy)
			{
				this.ExitLoad();
			}
			this._isReloading    = true;
			this.MyMarker?.RefreshEnvironmentSetting(); // ローカル独自の内部状態をリフレッシュ
			var envSetting       = this.MyMarker?.UserEnvironment;
			MarkingDataFilter filter = new(FunctionLimitChecker.Current);
			var filterResults    = filter.FilterEnvironment(envSetting);
			this.EnterLoad(this.CurrentSessionId, filterResults);
		}
		else
		{
			if (this.IsBusy)
			{ }
			else
			{
				this.RefreshHostStatusRelatedData(e.OldStatus, e.NewStatus);
			}
		}
	}

	/// <summary>
	/// Returns false whenever `_isNeedRefreshControl` is not set. Without auto refresh, the manual
	/// `IsRefreshMonitor` flag decides.
	/// </summary>
	private bool DetermineRefreshFlag(MonitorRefreshSettings refreshSettings)
	{
		bool result = false;
		if (this._isNeedRefreshControl)
		{
			if (refreshSettings is not null && refreshSettings.IsAutoRefresh)
			{
				var frequency           = refreshSettings.RefreshFrequency;
				// Reports are thinned by RefreshFrequency / 500, at least 1. A frequency of 2000 gives 4, so
				// only every 4th counted status refreshes.
				var denominatorFreq     = Math.Max(1UL, (ulong)(frequency / 500));
				result = this._hostStatusRefreshedCount % denominatorFreq == 0;
			}
			else
			{
				result = this.IsRefreshMonitor;
			}
		}
		return result;
	}

	/// <summary>
	/// Compares against the saved `_skipped*` values when present, then clears them, so a change
	/// that happened during deferred statuses is still seen. For example, if `FileModified` was
	/// false when the first deferral began and is true now, a change is reported even if the
	/// previous status was already true.
	/// </summary>
	private void DetermineModificationFlags(HostStatus oldStatus, HostStatus newStatus,
		out bool isHoldDateTimeChanged, out bool isCommonFileChanged, out bool isFileChanged,
		out bool isEnvironmentChanged, out bool isCounterValueChanged)
	{
		var oldHoldDateTime = this._skippedHoldDateTime ?? oldStatus.HoldDateTime;
		isHoldDateTimeChanged = oldHoldDateTime != newStatus.HoldDateTime;
		this._skippedHoldDateTime = null;

		var oldCommonFileModificationState = this._skippedCommonFileModified ?? oldStatus.CommonFileModified;
		isCommonFileChanged = oldCommonFileModificationState != newStatus.CommonFileModified;
		this._skippedCommonFileModified = null;

		var oldFileModificationState = this._skippedFileModified ?? oldStatus.FileModified;
		isFileChanged = oldFileModificationState != newStatus.FileModified;
		this._skippedFileModified = null;

		var oldEnvironmentModificationState = this._skippedEnvironmentModified ?? oldStatus.EnvironmentModified;
		isEnvironmentChanged = oldEnvironmentModificationState != newStatus.EnvironmentModified;
		this._skippedEnvironmentModified = null;

		var oldCounterValues = this._skippedCounterValues ?? oldStatus.CurrentCounterValue;
		isCounterValueChanged = this.DetermineCounterValueChanged(oldCounterValues, newStatus.CurrentCounterValue);
		this._skippedCounterValues = null;
	}

	/// <summary>
	/// Only the first deferral records old values, because later ones leave existing entries alone.
	/// This keeps the comparison baseline at the last applied refresh. Counter values are copied
	/// into a list.
	/// </summary>
	private void OnWaitNextHostStatus(HostStatus oldStatus, HostStatus newStatus)
	{
		if (!this._skippedHoldDateTime.HasValue)
		{
			this._skippedHoldDateTime = oldStatus.HoldDateTime;
		}
		if (!this._skippedCommonFileModified.HasValue)
		{
			this._skippedCommonFileModified = oldStatus.CommonFileModified;
		}
		if (!this._skippedFileModified.HasValue)
		{
			this._skippedFileModified = oldStatus.FileModified;
		}
		if (!this._skippedEnvironmentModified.HasValue)
		{
			this._skippedEnvironmentModified = oldStatus.EnvironmentModified;
		}
		if (this._skippedCounterValues is null)
		{
			this._skippedCounterValues = oldStatus.CurrentCounterValue?.ToList();
		}
		if (newStatus.IsTestFile)
		{ }
		else
		{
			// テスト印字フラグではない場合は、次回のテスト印字の実行を停止させておく
			this._isMonitorFileLoaded = false;
		}
	}

	/// <summary>
	/// Counts how many of the two sequences are null. With none null the elements are compared in
	/// order. Exactly one null counts as a change, and both null count as unchanged.
	/// </summary>
	private bool DetermineCounterValueChanged(IEnumerable<int> oldValues, IEnumerable<int> newValues)
	{
		int notNull = 0;
		if (oldValues is null)
		{
			++notNull;
		}
		if (newValues is null)
		{
			++notNull;
		}
		switch (notNull)
		{
			case 0:
				return !oldValues.SequenceEqual(newValues);
			case 1:
				// マーカー異動直後はマーカー側のカウンタ値の情報採取が追い付かないため、DummyObjectが混入してくることにより
				// 発生することが経験則上明らかになっている。リモートステータスの切り替わりを見れば解決に向かうので無視しておく
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// The status is either applied or deferred, depending on `DetermineRefreshFlag`.
	/// </summary>
	private void RefreshHostStatusRelatedData(HostStatus oldStatus, HostStatus newStatus)
	{
		MonitorRefreshSettings refreshSettings = CommonFeatures.MonitorRefreshSettings;
		try
		{
			bool doRefresh = this.DetermineRefreshFlag(refreshSettings);

			if (doRefresh)
			{
				this.IsRefreshMonitor = false;   // 自動更新フラグが立っていたら切って再度フラグを立てる必要がある
				this.RefreshHostStatusRelatedDataCore(oldStatus, newStatus);
			}
			else
			{
				this.OnWaitNextHostStatus(oldStatus, newStatus);
			}
		}
		finally
		{
			// The counter advances after the decision and only under auto refresh. With a divisor
			// of 4, the first status (count 0) refreshes, and then every 4th one after it.
			if (refreshSettings?.IsAutoRefresh == true)
			{
				this._hostStatusRefreshedCount++;
			}
		}
	}
}
