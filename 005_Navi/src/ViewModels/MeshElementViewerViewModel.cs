/*
 * Backs a 3D mesh viewer control whose commands turn toolbar actions into
 * TrackballOperationMessage messages sent under the "MK_TrackballOperation" key. Those commands
 * are gated by the shared TrackballOperationInfo, so none of them runs while an operation is in
 * progress. Initialize must run first: it creates that info object, sets the floor length from the
 * machine's marking area and subscribes to the data manager's EndProcess notifications. Grid and
 * ruler visibility are remembered in static fields across instances until InitializeToolBarInfo
 * clears them. Activation reloads head direction and flying-mode values and fits the camera, while
 * an EndProcess that touches the root file or flying settings reloads only the flying-mode values.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Livet.Commands;
using Livet.EventListeners.WeakEvents;
using Livet.Messaging;
using Navi.Media3D;
using Navi.Messaging;
using Navi.Utilities;
using LmCore;
using LmCore.Utility;
using LmData.Properties;
using System.Diagnostics.CodeAnalysis;
using LmCore.MarkingData;
using System.Linq;
using LmCore.MarkingEdit;

namespace Navi.ViewModels
{
	/// <summary>
	/// メッシュ生成ユーザーコントロールのViewModel。
	/// </summary>
	public class MeshElementViewerViewModel : ViewModelBase, IMeshElementSource, ISupportContentActivation
	{
		#region static定数

		/// <summary>
		/// Used when no earlier viewer has stored a choice in LastIsShowGrid or LastIsShowRuler.
		/// </summary>
		private const bool DefaultIsShowGrid = true;
		private const bool DefaultIsShowRuler = false;
		/// <summary>
		/// Floor length used until Initialize finds a marking area size.
		/// </summary>
		private const double DefaultFloorLength = 330;

		/// <summary>
		/// Static, so a toggle made in one viewer carries over to viewers created later; null means
		/// no choice has been stored yet.
		/// </summary>
		private static bool? LastIsShowGrid;
		private static bool? LastIsShowRuler;
		
		#endregion

		#region IsActivated

		ICommand _activateCommand = null;
		bool _isActivated = false;

		#endregion
		#region Commands

		ICommand	_zoomInCommand;
		ICommand	_zoomOutCommand;
		ICommand	_enableRotationCommand;
		ICommand	_disableRotationCommand;
		ICommand	_fitToAllCommand;
		ICommand	_fitToWorksCommand;
		ICommand	_rotateToXyPlaneCommand;
		ICommand	_rotateToYzPlaneCommand;
		ICommand	_rotateToXzPlaneCommand;
		ICommand _showOrHideGridCommand;
		ICommand _showOrHideRulerCommand;

		#endregion

		bool _isShowGrid = DefaultIsShowGrid;
		bool _isShowRuler = DefaultIsShowRuler;
		double _floorLength = DefaultFloorLength;
		AxisTransformType _headDirection;
		bool _isShowHeadDirection;
		bool _isFlyingMode;
		int _workReferencePosition;
		int _flyingDirection;

		public MeshElementViewerViewModel()
            : base()
        {
            // Takes the remembered toggle if there is one, else the default; for example, once the
            // grid was hidden in an earlier viewer, LastIsShowGrid is false and the new viewer
            // starts with the grid hidden.
            _isShowGrid = LastIsShowGrid ?? DefaultIsShowGrid;
            _isShowRuler = LastIsShowRuler ?? DefaultIsShowRuler;
        }

        internal static void InitializeToolBarInfo()
        {
            // Clearing to null makes the next constructed viewer fall back to the defaults.
            LastIsShowGrid = null;
            LastIsShowRuler = null;
        }

        #region クライアント側でも参照している公開プロパティ

        /// <summary>
        /// トラックボール操作に関する状態を取得、または設定する。
        /// </summary>
        /// <threadsafety>
        /// Thread safe.
        /// </threadsafety>
        public TrackballOperationInfo CurrentTrackballOperationInfo
        {
            // Stored as a child entry rather than a field; until Initialize sets it, it is null
            // and every trackball command is disabled.
            get { return GetChildren<TrackballOperationInfo>("CurrentTrackballOperationInfo"); }
            private set { SetChildren(value, "CurrentTrackballOperationInfo", true); }
        }

        #endregion

        #region Command

        /// <summary>
        /// ズームインコマンドを取得する。クライアント側でも参照している。
        /// </summary>
        public ICommand ZoomInCommand
        {
            get
            {
                // Besides the in-progress check, zooming in is refused at maximum scale.
                return CreateRelayCommand(ref _zoomInCommand, p => RaiseTrackballOperationMessage(TrackballOperationType.ZoomIn), p => CanZoomIn());
            }
        }

		/// <summary>
		/// ズームアウトコマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand ZoomOutCommand
		{
			get
			{
				return CreateRelayCommand(ref _zoomOutCommand, p => RaiseTrackballOperationMessage(TrackballOperationType.ZoomOut), p => CanZoomOut());
			}
		}

		/// <summary>
		/// 回転可能にするコマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand EnableRotationCommand
		{
			get
			{
				// Passed by ref so CreateRelayCommand can keep the command in the field; the other
				// commands follow the same pattern.
				return CreateRelayCommand(ref _enableRotationCommand, p => SetIsRotationEnabled(true), p => CanHandleTrackballOperation());
			}
		}

		/// <summary>
		/// 回転を無効にするコマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand DisableRotationCommand
		{
			get
			{
				return CreateRelayCommand(ref _disableRotationCommand, p => SetIsRotationEnabled(false), p => CanHandleTrackballOperation());
			}
		}

		/// <summary>
		/// 全体表示コマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand FitToAllCommand
		{
			get
			{
				return CreateRelayCommand(ref _fitToAllCommand, p => RaiseTrackballOperationMessage(TrackballOperationType.FitToAll), p => CanHandleTrackballOperation());
			}
		}

		/// <summary>
		/// ワークにフィットコマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand FitToWorksCommand
		{
			get
			{
				return CreateRelayCommand(ref _fitToWorksCommand, p => RaiseTrackballOperationMessage(TrackballOperationType.FitToWorks), p => CanHandleTrackballOperation());
			}
		}

		/// <summary>
		/// XY平面に回転コマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand RotateToXyPlaneCommand
		{
			get
			{
				return CreateRelayCommand(ref _rotateToXyPlaneCommand, p => RaiseTrackballOperationMessage(TrackballOperationType.RotateToXyPlane), p => CanHandleTrackballOperation());
			}
		}

		/// <summary>
		/// YZ平面に回転コマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand RotateToYzPlaneCommand
		{
			get
			{
				return CreateRelayCommand(ref _rotateToYzPlaneCommand, p => RaiseTrackballOperationMessage(TrackballOperationType.RotateToYzPlane), p => CanHandleTrackballOperation());
			}
		}

		/// <summary>
		/// XZ平面に回転コマンドを取得する。クライアント側でも参照している。
		/// </summary>
		public ICommand RotateToXzPlaneCommand
		{
			get
			{
				return CreateRelayCommand(ref _rotateToXzPlaneCommand, p => RaiseTrackballOperationMessage(TrackballOperationType.RotateToXzPlane), p => CanHandleTrackballOperation());
			}
		}

		/// <summary>
		/// ShowOrHideGridコマンド。クライアント側でも参照している。
		/// </summary>
		public ICommand ShowOrHideGridCommand
		{
			get
			{
				// The toggle commands have no CanExecute, so they work even while a trackball
				// operation runs.
				return CreateRelayCommand(ref _showOrHideGridCommand, p => ShowOrHideGrid());
			}
		}

		/// <summary>
		/// ShowOrHidRulerコマンド。クライアント側でも参照している。
		/// </summary>
		public ICommand ShowOrHideRulerCommand
		{
			get
			{
				return CreateRelayCommand(ref _showOrHideRulerCommand, p => ShowOrHideRuler());
			}
		}

		#endregion
		
		#region "グリット表示切り替えフォーム描画用の各種プロパティ"

		/// <summary>
		/// 「1mm角グリット床を表示する/しない」
		/// 切り替えフォーム描画用データプロバイダを作るために使用している。
		/// </summary>
		public bool IsShowGrid
		{
			get { return _isShowGrid; }
			private set
			{
				// Also written to the static copy, so viewers created later start with this
				// choice.
				LastIsShowGrid = value;
				SetPropertyValue(value, ref _isShowGrid, "IsShowGrid");
			}
		}

		/// <summary>
		/// 「距離を計測する指定する」
		/// 切り替えフォーム描画用データプロバイダを作るために使用している。
		/// </summary>
		public bool IsShowRuler
		{
			get { return _isShowRuler; }
			private set
			{
				LastIsShowRuler = value;
				SetPropertyValue(value, ref _isShowRuler, "IsShowRuler");
			}
		}

		/// <summary>
		/// ステージサイズ。ruler画像の切り替えフォーム描画用。
		/// </summary>
		/// <threadsafety>
		/// Thread safe.
		/// </threadsafety>
		public double FloorLength
		{
			get
			{
				return _floorLength;
			}
			private set
			{
				this.SetPropertyValue(value, ref _floorLength, "FloorLength");
			}
		}

        #endregion

        #region その他のプロパティ

        public EditingErrorViewModel EditingError
        {
            get { return GetChildren<EditingErrorViewModel>("EditingError"); }
            private set { SetChildren(value, "EditingError", true); }
        }

		/// <summary>
		/// ヘッド接続向き。。
		/// </summary>
		public AxisTransformType HeadDirection
		{
			get
			{
				return _headDirection;
			}
			private set
			{
				this.SetPropertyValue(value, ref _headDirection, "HeadDirection");
			}
		}

		/// <summary>
		/// ヘッド接続向きを表示するか。
		/// </summary>
		public bool IsShowHeadDirection
		{
			get
			{
				return _isShowHeadDirection;
			}
			private set
			{
				this.SetPropertyValue(value, ref _isShowHeadDirection, "IsShowHeadDirection");
			}
		}

		/// <summary>
		/// 飛圧モードか。
		/// </summary>
		public bool IsFlyingMode
		{
			get
			{
				return _isFlyingMode;
			}
			private set
			{
				this.SetPropertyValue(value, ref _isFlyingMode, "IsFlyingMode");
			}
		}

		/// <summary>
		/// ワーク基準位置。
		/// </summary>
		public int WorkReferencePosition
		{
			get
			{
				return _workReferencePosition;
			}
			private set
			{
				this.SetPropertyValue(value, ref _workReferencePosition, "WorkReferencePosition");
			}
		}

		/// <summary>
		/// 鏡面移動方向。
		/// </summary>
		public int FlyingDirection
		{
			get
			{
				return _flyingDirection;
			}
			private set
			{
				this.SetPropertyValue(value, ref _flyingDirection, "FlyingDirection");
			}
		}

		#endregion

        #region メソッド

		/// <summary>
		/// 現在編集中のマーキングファイルを返します（あれば）。
		/// </summary>
		public MarkingFile GetMarkFile()
		{
			// Callers here treat a null result as no file being open.
			var markingDatas = CommonFeatures.MarkingDataManager;
			return markingDatas.GetCurrentFile();
		}

		#endregion

		#region IsActivated Property
		/// <summary>
		/// アクティベートします。
		/// </summary>
		public ICommand ActivateCommand
		{
			get
			{
				return CreateRelayCommand(ref _activateCommand, p => Activate());
			}
		}

		/// <summary>
		/// ビューのアクティベーションプロパティ。
		/// </summary>
		public bool IsActivated
		{
			get
			{
				return _isActivated;
			}

			set
			{
				_isActivated = value;
			}
		}
        #endregion

		private void Activate()
		{
			// Head direction and flying-mode values are refreshed on every activation, before the
			// early return for a missing file.
			ShowOrHideHeadDirection(LmCore.SelectedHostHolder.SelectedHost);
			ShowOrHideFlyingModeContents(LmCore.CommonFeatures.MarkingDataManager);

			MarkingFile file = GetMarkFile();
			if (file == null) {
				return;
			}

			// With 3D shapes present, a selected filtering shape id narrows the fit to that one
			// shape, and otherwise the camera fits all works; without shapes it fits everything.
			if (file.ThreeDimensionalShapes?.Any() == true)
			{
				var selectedTargetShapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
				if (!selectedTargetShapeId.HasValue) {
					RaiseTrackballOperationMessage(Navi.Media3D.TrackballOperationType.FitToWorks);
					return;
				}

				int shapeId = selectedTargetShapeId.Value;
				RaiseFitToWorkOperationMessage(shapeId);
			}
			else
			{
				RaiseTrackballOperationMessage(Navi.Media3D.TrackballOperationType.FitToAll);
			}
		}
		
		/// <summary>
		/// 初期化を実行する。
		/// </summary>
		internal void Initialize()
		{
			// Converted with MicroToMilli before use as FloorLength; when no size is available,
			// the default of 330 stays.
			var stageSize = FunctionLimitChecker.Current?.MachineParams?.MarkingAreaSize;
			if (stageSize != null)
			{
				FloorLength = Navi.Media3D.UnitConverter.MicroToMilli(stageSize.Value);
			}

			// Must exist before any trackball command can execute, since
			// CanHandleTrackballOperation returns false while this is null.
			CurrentTrackballOperationInfo = new TrackballOperationInfo();

			EditingError = CreateEditingErrorVM();

			var dataManager = LmCore.CommonFeatures.MarkingDataManager;
			SubscribeEndProcessEvent(dataManager);
		}

		private EditingErrorViewModel CreateEditingErrorVM()
		{
			var ret = new EditingErrorViewModel();

			// If the child's Initialize throws, the child is disposed before the exception
			// propagates, so no partly initialized child is kept.
			try
			{
				ret.Initialize();
				return ret;
			}
			catch
			{
				ret.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Media3D操作関連コマンド実行前チェック。
		/// </summary>
		/// <returns></returns>
		private bool CanHandleTrackballOperation()
		{
			// The lifted ! keeps null as null, and ?? false turns null into false. So no info
			// gives false, IsInProgress true gives false, and IsInProgress false gives true.
			return !this.CurrentTrackballOperationInfo?.IsInProgress ?? false;
		}

		/// <summary>
		/// ZoomInCommandの実行状態を取得する。
		/// </summary>
		/// <returns>ZoomInCommandの実行状態</returns>
		private bool CanZoomIn()
		{
			if (CanHandleTrackballOperation())
			{
				// A null info counts as being at maximum scale, so zoom-in stays disabled.
				return !(this.CurrentTrackballOperationInfo?.IsMaximumScale ?? true);
			}
			return false;
		}

		/// <summary>
		/// ZoomOutCommandの実行状態を取得する。
		/// </summary>
		/// <returns>ZoomOutCommandの実行状態</returns>
		private bool CanZoomOut()
		{
			if (CanHandleTrackballOperation())
			{
				// A null info counts as being at minimum scale, so zoom-out stays disabled.
				return !(this.CurrentTrackballOperationInfo?.IsMinimumScale ?? true);
			}
			return false;
		}

		/// <summary>
		/// 回転実行可能状態をセットする。
		/// </summary>
		/// <param name="isEnabled">回転実行可能状態</param>
		private void SetIsRotationEnabled(bool isEnabled)
		{
			if (CanHandleTrackballOperation())
			{
				if (this.CurrentTrackballOperationInfo != null)
				{
					// When the value would not change, the changed event is raised directly, so a
					// repeated request still notifies listeners.
					if (this.CurrentTrackballOperationInfo.IsRotationEnabled != isEnabled)
					{
						this.CurrentTrackballOperationInfo.IsRotationEnabled = isEnabled;
					}
					else
					{
						this.CurrentTrackballOperationInfo.RaiseIsRotationEnabledChangedEvent();
					}
				}
			}
		}

		/// <summary>
		/// トラックボール操作に関するメッセージを発行する。
		/// </summary>
		/// <param name="type">実行するトラックボール操作</param>
		private void RaiseTrackballOperationMessage(TrackballOperationType type)
		{
			if (CanHandleTrackballOperation())
			{
				TrackballOperationMessage message = new TrackballOperationMessage(type);
				// The key must match the one the view listens for, or the message has no receiver.
				this.RaiseMessage("MK_TrackballOperation", message);
			}
		}

		/// <summary>
		/// 指定したワークにフィットするカメラ位置に設定する。
		/// </summary>
		/// <param name="shapeId">設定するワークのid</param>
		private void RaiseFitToWorkOperationMessage(int shapeId)
		{
			// Without the info object there is nowhere to store the filter, so no message is sent.
			if (this.CurrentTrackballOperationInfo == null)
			{
				return;
			}

			if (CanHandleTrackballOperation())
			{
				// Captures shapeId and matches only ThreeDimensionalShape objects with that ID;
				// with shapeId 3, a shape with ID 3 is accepted and any other object is rejected.
				var filter = new Predicate<object>(o =>
				{
					if (o is ThreeDimensionalShape model && model.ID == shapeId)
					{
						return true;
					}
					return false;
				});

				// The filter is stored before the FitToWork message is raised, so the receiver of
				// the message can read it from the shared info.
				this.CurrentTrackballOperationInfo.FitToWorkFilter = filter;

				TrackballOperationMessage message = new TrackballOperationMessage(TrackballOperationType.FitToWork);
				this.RaiseMessage("MK_TrackballOperation", message);
			}
		}

		/// <summary>
		/// グリッドの表示/非表示を入れ替えます。
		/// </summary>
		private void ShowOrHideGrid()
		{
			bool isShow = this.IsShowGrid;
			this.IsShowGrid = !isShow;
		}

		/// <summary>
		/// ルーラーの表示/非表示を入れ替えます。
		/// </summary>
		private void ShowOrHideRuler()
		{
			bool isShow = this.IsShowRuler;
			this.IsShowRuler = !isShow;
		}
		/// <summary>
		/// ヘッド接続向き情報を読み込み、値を保持。
		/// </summary>
		/// <param name="host">ハンドルホスト</param>
		private void ShowOrHideHeadDirection(IDestinationHost host)
		{
			var axisTransformSetting = host?.UserEnvironment?.AxisTransformSetting;

			// With no host, user environment or setting, the enum's default value is used and the
			// direction is hidden.
			this.HeadDirection = axisTransformSetting?.AxisTransformType ?? default(AxisTransformType);

			// Shown only when a setting exists, the host is in backup edit or online, and the
			// CorrectionSoft_MachineInfo function is supported.
			this.IsShowHeadDirection = axisTransformSetting != null
				&& (SelectedHostHolder.IsBackupEdit || SelectedHostHolder.IsOnline)
				&& FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.CorrectionSoft_MachineInfo);
		}

		/// <summary>
		/// DataManagerのEndProcess通知を処理するEventListenerを生成して登録する。
		/// </summary>
		/// <param name="mgr">対象のデータマネージャ</param>
		private void SubscribeEndProcessEvent(MarkingDataManager mgr)
		{
			const string KEY = "DataManager_EndProcess";
			// Removing by key first keeps a single EndProcess subscription even if Initialize runs
			// again.
			this.RemoveTaggedDisposable(KEY);
			var subscription = EventListenerFactory.CreateEndProcessEventListener(mgr, OnDataManagerEndProcess);
			this.AddTaggedDisposable(KEY, subscription);
		}

		/// <summary>
		/// DataManagerのEndProcess通知を処理する。
		/// </summary>
		/// <param name="sender">通知送信元インスタンス</param>
		/// <param name="e">イベント引数</param>
		private void OnDataManagerEndProcess(object sender, EndProcessEventArgs e)
		{
			var targets = e.Targets;
			// Notifications without targets are ignored.
			if ((targets == null) || (targets.Count == 0))
			{
				return;
			}

			bool isUpdateShowFlyingModeContents = false;

			// MarkingDataManager-EndProcess通知内のOKアクション中でのRootFile-FlyingModeプロパティ
			// 変更への対応。
			if (e.Action == ActionState.UPDATE)
			{
				if (e.Targets.Any(t => t is RootFile))
				{
					isUpdateShowFlyingModeContents = true;
				}
			}

			// Any target whose type is FlyingSettingBase or derives from it also triggers a
			// refresh, whatever the action.
			if (targets.Any(t => typeof(FlyingSettingBase).IsAssignableFrom(t.GetType())))
			{
				isUpdateShowFlyingModeContents = true;
			}

			if (isUpdateShowFlyingModeContents)
			{
				// If the sender is not a MarkingDataManager, null is passed and the flying-mode
				// values reset to off.
				ShowOrHideFlyingModeContents(sender as MarkingDataManager);
			}
		}

		/// <summary>
		/// 飛圧モード表示情報を読み込み、値を保持
		/// 飛圧モード表示がONの場合は以下の表示を行う。
		/// ・ワーク基準位置の表示ON
		/// ・鏡面移動方向の表示ON
		/// </summary>
		/// <param name="mgr">対象のデータマネージャ</param>
		private void ShowOrHideFlyingModeContents(MarkingDataManager mgr)
		{
			FlyingModeOptions mode = FlyingModeOptions.None;
			FlyingDirectionOptions direction = FlyingDirectionOptions.None;
			int workReferencePosition = 0;

			// Root-level common settings are combined with the current file's settings by
			// OverridingFlyingSetting; without root settings the values stay None and 0.
			CommonFlyingSetting flyingSetting = mgr?.MyRoot?.FlyingSetting;
			FlyingSetting targetFlyingSetting = this.GetMarkFile()?.FlyingSetting;

			if (flyingSetting != null)
			{
				mode = OverridingFlyingSetting.GetMode(flyingSetting, targetFlyingSetting);
				direction = OverridingFlyingSetting.GetDirection(flyingSetting, targetFlyingSetting);
				workReferencePosition = OverridingFlyingSetting.GetWorkReferencePosition(flyingSetting, targetFlyingSetting);
			}

			// Only FLYING mode shows the extra values; every other mode clears them to false and
			// 0.
			if (mode != FlyingModeOptions.None &&
				mode == FlyingModeOptions.FLYING)
			{
				this.IsFlyingMode = true;
				// The direction enum is exposed as its int value.
				this.FlyingDirection = (int)direction;
				this.WorkReferencePosition = workReferencePosition;
			}
			else
			{
				this.IsFlyingMode = false;
				this.FlyingDirection = 0;
				this.WorkReferencePosition = 0;
			}
		}

    }
}
