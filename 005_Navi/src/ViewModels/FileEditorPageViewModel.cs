/*
 * Drives the marking-data editing page. It decides which editor panes and viewers exist for the
 * selected host and the current file. It also exposes the commands the page binds to for saving,
 * opening and importing files, adding objects, clipboard work, alignment, and stepping text weight
 * and spacing. Host connect and disconnect, credential mode, access mode and current-file events
 * all follow one sequence: recompute the Allow flags and the 3D view mode, close the finder dialog
 * if it is no longer allowed, then rebuild the children through CreateChildren. Event listeners
 * and replaceable commands are stored as tagged disposables keyed by string, so each Subscribe or
 * SetNew helper removes the old entry before adding a new one. Edits reach CommonFeatures as
 * originals mapped to modified clones, and dialogs open by raising messenger messages that carry a
 * child view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Livet;
using Livet.Messaging;
using Navi.Commands;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using LmCore;
using LmCore.Session;
using LmCore.Utility;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmVect;
using LmResources = LmData.Properties.Resources;
using LmCore.Exceptions;

namespace Navi.ViewModels
{
    /// <summary>
    /// マーキングデータ編集画面のViewModel。
    /// </summary>
    public class FileEditorPageViewModel : PageCompositeContentViewModel, ISupportContentActivation
    {
	    #region HostingData

	    /// <summary>
	    /// Viewer for the 2D marking image. It is null in 3D mode and when there is no host. It is
	    /// replaced only through the MarkingObjectImages setter, whose callback deactivates and
	    /// disposes the previous viewer.
	    /// </summary>
	    private ImageViewerViewModel _markingObjectImages;
	    private ICommand _activateCommand;
	    private ICommand _showMarkFileSelectorCommand;
	    private ICommand _saveToMarkerCommand;
	    private ICommand _saveToMarkerWithNoCommand;
	    private ICommand _saveToLmsFileCommand;
	    private ICommand _saveAsLmsFileCommand;
	    private ICommand _saveToLmbFileWithNoCommand;
	    private ICommand _saveLmsFileFromHostCommand;
	    private ICommand _importWithLmsFileCommand;
	    private ICommand _renameFileCommand;
	    private ICommand _switchTo3dViewCommand;
	    private ICommand _switchTo2dViewCommand;
	    /// <summary>
	    /// Title text for the current file, produced by BuildCurrentFileHeader. It stays empty
	    /// until the page is initialized or a host connects.
	    /// </summary>
	    private string _currentFileHeader = string.Empty;
	    /// <summary>
	    /// Becomes true the first time ShowMarkFileSelectorIfNeeded opens the selector. Nothing in
	    /// this class sets it back to false, so the automatic opening happens at most once per
	    /// instance of this view model.
	    /// </summary>
	    private bool _isShownMarkFileSelector;
	    /// <summary>
	    /// Copied from isDefaultPage in InitializeContexts, so the selector opens on first
	    /// activation even when a file is already loaded. It is cleared at the moment the selector
	    /// is opened automatically.
	    /// </summary>
	    private bool _needsShowMarkFileSelectorAsDefaultPage;
	    /// <summary>
	    /// Plain flag written through IsActivated. Host-connect, load-notification and LOAD
	    /// handlers pass it to ShowMarkFileSelectorIfNeeded, which does nothing while it is false.
	    /// </summary>
	    private bool _isActivated;
	    private ICommand _showTestMarkingViewerCommand;
	    private ICommand _showGuideViewerCommand;
	    private bool _allowEditFlyingSettings;
	    private ICommand _showFinderDialogCommand;
	    private bool _allowCode93;
	    private bool _allowRenameFile;
	    private bool _allowAddLegacyFigure;
	    private bool _allowAlignObjects;
	    private bool _allow3dViewMode;
	    /// <summary>
	    /// Whether the 3D editor set is shown. Every assignment either forces false or goes through
	    /// GetIs3dViewModeResolved, so it can only be true while Allow3dViewMode is true, the
	    /// file's general setting is in 3D mode and editing is as admin.
	    /// </summary>
	    private bool _is3dViewMode;
	    private bool _allowLayerFiltering;
	    /// <summary>
	    /// True while OnLayerFilterSelectedChanged writes a layer choice into the shared selection
	    /// info. OnDataManagerSelectedFilteringShapeIdChanged returns early while it is set, so the
	    /// manager's change event does not echo back into the filter view model.
	    /// </summary>
	    private bool _isLayerFilteringActive;
	    /// <summary>
	    /// True while OnDataManagerSelectedFilteringShapeIdChanged pushes the manager's shape id
	    /// into the layer filter view model. OnLayerFilterSelectedChanged returns early meanwhile.
	    /// Together with the flag above, this breaks the loop between the view model and the
	    /// manager.
	    /// </summary>
	    private bool _isLayerFilterSelectionActive;
	    /// <summary>
	    /// Set when a 3D shape's ID property changes. The next non-ignorable EndProcess rebuilds
	    /// the layer filter view model and then clears this flag.
	    /// </summary>
	    private bool _isNeedsReconfigureLayerFilter;
	    /// <summary>
	    /// Set when a 3D shape's ShapeType or Name changes. The next EndProcess only refreshes the
	    /// existing layer filter, and skips even that when the same pass already rebuilt the
	    /// filter.
	    /// </summary>
	    private bool _isNeedsRefreshLayerFilterContents;
	    private bool _allowFinderSetting;
	    private ICommand _addObjectGroupCommand;
	    private ICommand _addTextObjectCommand;
	    private ICommand _addLookupTextObjectCommand;
	    private ICommand _addLogoObjectCommand;
	    private ICommand _addBarcodeObjectCommand;
	    private ICommand _addGs1DataBarObjectCommand;
		private ICommand _addGs1128ObjectCommand;
	    private ICommand _addJanUpcObjectCommand;
	    private ICommand _addTrueTypeObjectCommand;
	    private ICommand _addPointRadCommand;
	    private ICommand _addFigureCommand;
	    private ICommand _addCustomShapeCommand;
	    private ICommand _addPlaneShapeCommand;
	    private ICommand _addCylinderShapeCommand;
	    private ICommand _addHorizontalConeShapeCommand;
	    private ICommand _addVerticalConeShapeCommand;
	    private ICommand _addSphereShapeCommand;
	    private ICommand _alignObjectsCommand;
	    private ICommand _increaseBoldWeightCommand;
	    private ICommand _decreaseBoldWeightCommand;
	    private ICommand _increaseCharIntervalCommand;
	    private ICommand _decreaseCharIntervalCommand;
	    private ICommand _increaseLineIntervalCommand;
	    private ICommand _decreaseLineIntervalCommand;
	    /// <summary>
	    /// In-page clipboard mode. None means nothing can be pasted. Copy and Move decide how
	    /// _currentPasteItems are inserted by PasteSelectedItems.
	    /// </summary>
	    private PasteAction _currentPasteAction = PasteAction.None;
	    /// <summary>
	    /// Deep copies taken when items are copied or cut. ClearPasteInfo sets this to null on file
	    /// change, on host disconnect and when a paste throws a LaserMarkerException.
	    /// </summary>
	    private IList<ItemBase> _currentPasteItems = null;
	    private ICommand _showItemNameEditorCommand;
	    private ICommand _showLogoFileSelectorCommand;
	    private ICommand _showStepRepeatEditorCommand;
	    private ICommand _showFunctionTextEditorCommand;
	    private ICommand _showLookupTextRowIndexSelectorCommand;
	    private ICommand _showPatternCodeSelectorCommand;
	    private ICommand _updateDxfLayerCommand;

	    #endregion // HostingData

	    #region Constructors

	    /// <summary>
	    /// マーキングデータ編集画面ViewModelの新しいインスタンスを生成する。
	    /// </summary>
	    public FileEditorPageViewModel()
		    : base()
	    {
	    }

	    #endregion // Constructors

	    #region ISupportContentActivation

	    /// <summary>
	    /// Runs on page activation and may open the file selector, subject to every guard in
	    /// ShowMarkFileSelectorIfNeeded. Activation passes true directly instead of reading
	    /// IsActivated.
	    /// </summary>
	    public ICommand ActivateCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._activateCommand, p => this.Activate());
		    }
	    }

	    /// <summary>
	    /// Raises no change notification. Host-connect, load-notification and EndProcess LOAD
	    /// handlers read it to decide whether the selector may open.
	    /// </summary>
	    public bool IsActivated
	    {
		    get
		    {
			    return this._isActivated;
		    }
		    set
		    {
			    this._isActivated = value;
		    }
	    }

	    public ICommand ShowTestMarkingViewerCommand
	    {
		    get
		    {
			    // This command and ShowGuideViewerCommand open the same quality checker dialog.
			    // They differ only in which mode flag is set before Initialize, and both
			    // can-execute checks return true.
			    return this.CreateRelayCommand(ref this._showTestMarkingViewerCommand,
				    p => this.ShowTestMarkingViewer(), p => { return this.CanShowTestMarkingViewer(); });
		    }
	    }

	    public ICommand ShowGuideViewerCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._showGuideViewerCommand,
				    p => this.ShowGuideViewer(), p => { return this.CanShowGuideViewer(); });
		    }
	    }

	    public ICommand ShowFinderDialogCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._showFinderDialogCommand,
				    p => this.ShowFinderDialog(), p => { return this.CanShowFinderDialog(); });
		    }
	    }

	    /// <summary>
	    /// Rebuilt by SetNewShowMarkFileSelectorCommand on initialization and on host changes. It
	    /// is null without a host, and also when the host is neither online nor in backup edit, so
	    /// bindings and ShowMarkFileSelectorIfNeeded must allow for null.
	    /// </summary>
	    public ICommand ShowMarkFileSelectorCommand
	    {
		    get
		    {
			    return this._showMarkFileSelectorCommand;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._showMarkFileSelectorCommand);
		    }
	    }

	    private void Activate()
	    {
            this.ShowMarkFileSelectorIfNeeded(true);
	    }

	    /// <summary>
	    /// Replaces the selector command with one suited to the host state. Removing the tagged
	    /// disposable first runs the previous cleanup, which clears the property and abandons an
	    /// old ShowFileSelectorCommand. An online host gets a command from MarkerOperationCommands;
	    /// backup editing gets a plain RelayCommand. Any other state leaves the property null and
	    /// registers no cleanup.
	    /// </summary>
	    private void SetNewShowMarkFileSelectorCommand(IDestinationHost host)
	    {
		    var taggedDisposableKey = $"{nameof(FileEditorPageViewModel)}_ShowMarkFileSelectorCommand";

		    // Runs before the null check, so a disconnect also releases the command built for the
		    // previous host.
		    this.RemoveTaggedDisposable(taggedDisposableKey);

		    if(host == null)
		    {
                this.ShowMarkFileSelectorCommand = null;
			    return;
		    }

		    var command = (ICommand)null;
		    if(SelectedHostHolder.IsOnline)
		    {
				// The online variant is created through MarkerOperationCommands and is a
				// ShowFileSelectorCommand, which is the only kind the cleanup below abandons.
				command = MarkerOperationCommands.GetInstance()
					.CreateCommand<ShowFileSelectorCommand>(p => this.ShowMarkFileSelector(), p => { return this.CanShowMarkFileSelector(); });
		    }
		    else if(SelectedHostHolder.IsBackupEdit)
		    {
				command = new RelayCommand<object>(p => this.ShowMarkFileSelector(), p => { return this.CanShowMarkFileSelector(); });
		    }

		    if(command != null)
		    {
			    // The cleanup reads the property when it is disposed, so it releases whichever
			    // command is current at that time and leaves the property null.
			    this.AddTaggedDisposable(taggedDisposableKey, new AnonymousDisposable(() => {
				    var oldCmd = this.ShowMarkFileSelectorCommand;
				    this.ShowMarkFileSelectorCommand = null;
				    (oldCmd as ShowFileSelectorCommand)?.Abandon();
			    }));
		    }

		    this.ShowMarkFileSelectorCommand = command;
	    }

	    /// <summary>
	    /// Requires an online or backup-edit host, and a manager that currently allows the
	    /// SelectFile operation.
	    /// </summary>
	    private bool CanShowMarkFileSelector()
	    {
		    return (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit)
			    && CommonFeatures.MarkingDataManager.CanOperate(ExecutableOperationId.SelectFile);
	    }

	    /// <summary>
	    /// Offers to save the current file first. A Cancel answer stops here; any other result goes
	    /// on to the selector. The selector's callback loads the picked file through
	    /// CurrentFileSelectionProcess, which reuses the same messenger, so its prompts reach the
	    /// same view handlers as the save prompts.
	    /// </summary>
	    private void ShowMarkFileSelector()
	    {
		    if(!CanShowMarkFileSelector())
		    {
			    return;
		    }

		    // Each process token is mapped to the view-side message key that shows the matching
		    // prompt, busy indicator, rename editor or save dialog. CreateSaveProcess registers
		    // the same set.
		    var processMessenger = new MessengerProxy(MessengerHelper.RootMessenger);
		    processMessenger.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicator2");
		    processMessenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditor");
		    processMessenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

            var fileSaveProc = new CurrentFileSaveProcess(processMessenger);
		    // The SelectFile routed action tells the confirmation which action triggered it.
		    // PageTransition is used in SaveOnBeforeLeaving.
		    var saveResult = fileSaveProc.SaveWithConfirm(SaveConfirmRoutedAction.SelectFile);
		    if(SaveProcessResult.Cancel == saveResult)
		    {
			    return;
		    }

		    // The selector view model is disposed when the using block ends, right after the
		    // interaction message is raised. The load therefore has to happen inside
		    // SelectFileAction, while the dialog interaction is in progress.
		    using(var vm = new MarkFileSelectorViewModel(true))
		    {
			    vm.Initialize(true);
				vm.SelectFileAction = (result) => {
                    var selectionProc = new CurrentFileSelectionProcess(processMessenger);
                    selectionProc.SelectFile(result.FileNo, result.FileInfo);
                };
                var msg = new GenericInteractionMessage<object>(vm);
				MessengerHelper.Raise("MK_ShowMarkFileSelector", msg);
		    }
	    }

		public ICommand SaveToMarkerCommand
	    {
		    get
		    {
			    // Overwrites the current file through the save process chosen by
			    // InternalSaveProcessFactory. The null-conditional call skips the save when the
			    // factory returns null.
			    return this.CreateRelayCommand(ref this._saveToMarkerCommand,
				    p => { this.CreateSaveProcess()?.OverwriteSave(); },
				    p => { return this.CanSaveToMarker(); });
		    }
	    }

	    /// <summary>
	    /// Builds a messenger with the save-related prompt routes, then asks the factory for the
	    /// process that fits the current context. Callers must allow for a null result.
	    /// </summary>
	    private InternalSaveProcessBase CreateSaveProcess()
	    {
		    var processMessenger = new MessengerProxy(MessengerHelper.RootMessenger);
		    processMessenger.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicator2");
		    processMessenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditor");
		    processMessenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

		    var factory = InternalSaveProcessFactory.GetInstance();
		    return factory.CreateSaveProcess(processMessenger);
	    }

        /// <summary>
        /// Requires a current file, an operator permitted to save according to SaveProcessUtil, and
        /// CommonFeatures.CanSave(false, false). CanSaveMarkingFile below drops the operator check
        /// and passes true as the first argument.
        /// </summary>
        private bool CanSaveToMarker()
        {
	        if(CommonFeatures.MarkingDataManager.GetCurrentFile() == null)
	        {
		        return false;
	        }

	        if(!SaveProcessUtil.CanSaveOperator())
	        {
		        return false;
	        }

	        if(!CommonFeatures.CanSave(false, false))
	        {
		        return false;
	        }

	        return true;
        }

        private bool CanSaveMarkingFile()
        {
	        if(CommonFeatures.MarkingDataManager.GetCurrentFile() == null)
	        {
		        return false;
	        }

	        if(!CommonFeatures.CanSave(true, false))
	        {
		        return false;
	        }

	        return true;
        }

        /// <summary>
        /// Uses the same save process, but the target file number comes from SaveMarkFileToMarker.
        /// That method returns null when the user picks nothing or declines to overwrite.
        /// </summary>
        public ICommand SaveToMarkerWithNoCommand
		{
			get
			{
				return this.CreateRelayCommand(ref this._saveToMarkerWithNoCommand,
					p => { this.CreateSaveProcess()?.SaveWithSpecifiedFileNo(this.SaveMarkFileToMarker); },
					p => { return this.CanSaveToMarker(); });
			}
		}

	    /// <summary>
	    /// Unlike the marker save commands, this command and SaveAsLmsFileCommand have no
	    /// can-execute delegate.
	    /// </summary>
	    public ICommand SaveToLmsFileCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._saveToLmsFileCommand,
				    p => { this.CreateSaveProcess()?.OverwriteSave(); });
		    }
	    }

	    public ICommand SaveAsLmsFileCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._saveAsLmsFileCommand,
				    p => { this.CreateSaveProcess()?.SaveAs(); });
		    }
	    }

	    public ICommand SaveToLmbFileWithNoCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._saveToLmbFileWithNoCommand,
				    p => { this.CreateSaveProcess()?.SaveWithSpecifiedFileNo(this.SaveMarkFileToMarker); },
				    p => { return this.CanSaveMarkingFile(); });
		    }
	    }

	    public ICommand SaveLmsFileFromHostCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._saveLmsFileFromHostCommand,
				    p => { this.CreateSaveProcess()?.SaveAsLmsFromHost(); },
				    p => { return this.CanSaveMarkingFile(); });
		    }
	    }

	    /// <summary>
	    /// Replaced by SetNewCreateImportWithLmsFileCommand with the same host rules as
	    /// ShowMarkFileSelectorCommand. It is null without a suitable host.
	    /// </summary>
	    public ICommand ImportWithLmsFileCommand
	    {
		    get
		    {
			    return this._importWithLmsFileCommand;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._importWithLmsFileCommand);
		    }
	    }

	    public ICommand RenameFileCommand
	    {
		    get
		    {
			    // Both delegates read the current file at call time, so the command follows file
			    // changes without being rebuilt. AllowRenameFile is a separate flag refreshed by
			    // the page events.
			    return this.CreateRelayCommand(ref this._renameFileCommand,
				    p => { this.RenameFile(CommonFeatures.MarkingDataManager.GetCurrentFile()?.FileInfo); },
				    p => { return this.CanRenameFile(CommonFeatures.MarkingDataManager.GetCurrentFile()?.FileInfo); });
		    }
	    }

	    public ICommand SwitchTo3dViewCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._switchTo3dViewCommand,
				    p => { this.SwitchTo3dView(); }, p => { return this.CanSwitchTo3dView(); });
		    }
	    }

	    public ICommand SwitchTo2dViewCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._switchTo2dViewCommand,
				    p => { this.SwitchTo2dView(); }, p => { return this.CanSwitchTo2dView(); });
		    }
	    }

	    #endregion // ISupportContentActivation

	    #region Functions

	    /// <summary>
	    /// Shows the file selector in save mode and returns the slot the user picked. If the slot
	    /// already holds a file (FileInfo not null), the user must confirm overwriting it. OK keeps
	    /// the choice; Cancel or a missing response leaves the result null. Closing the selector
	    /// without picking also returns null.
	    /// </summary>
	    private SelectedMarkFileInfo SaveMarkFileToMarker()
	    {
		    var selectedFileInfo = (SelectedMarkFileInfo)null;
		    using(var vm = new MarkFileSelectorViewModel(true))
		    {
			    vm.Initialize(true);
			    vm.SelectFileAction = result => {
				    if(result.FileInfo != null)
				    {
					    var message = LmCore.Utility.StringHelper.GetErrorMessage("E2033", result.FileInfo.Filename);
					    var title = LmResources.Information;
					    var icon = MessageIconHelper.GetMessgeIcon("E2033");
					    var buttons = MessageBoxButton.OKCancel;
					    var dmy = MessageBoxResult.Cancel;
					    var confirm = new ConfirmationMessage2(message, title, icon, buttons, dmy);
					    // A missing response counts as Cancel through the false fallback.
					    var isOk = MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", confirm)?.Response ?? false;
					    if(!isOk)
					    {
						    return;
					    }
				    }
				    selectedFileInfo = result;
			    };

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowMarkFileSelectorForSave", msg);
		    }

		    return selectedFileInfo;
	    }

	    private bool CanShowTestMarkingViewer()
	    {
		    // 常に可。
		    return true;
	    }

	    private bool CanShowGuideViewer()
	    {
		    // 常に可。
		    return true;
	    }

	    private bool CanShowFinderDialog()
	    {
		    // 常に可。
		    return true;
	    }

	    #endregion // Function

	    #region Properties

	    /// <summary>
	    /// Assigning a new viewer runs the callback, which takes the viewer held in the field,
	    /// clears the field, deactivates that viewer and disposes it. This page therefore owns
	    /// every viewer it stores here.
	    /// </summary>
	    public ImageViewerViewModel MarkingObjectImages
	    {
		    get
		    {
			    return this._markingObjectImages;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._markingObjectImages, () => {
				    var oldVm = this._markingObjectImages;
				    this._markingObjectImages = null;
				    this.Deactivate(oldVm);
				    oldVm.Dispose();
			    });
		    }
	    }

	    /// <summary>
	    /// Held through the base class's GetChildren and SetChildren rather than a field. This is
	    /// the same storage LayerFilterItems and SelectionInfo3D use.
	    /// </summary>
	    public MeshElementViewerViewModel MarkingObjectMeshes
	    {
		    get
		    {
			    return this.GetChildren<MeshElementViewerViewModel>();
		    }
		    private set
		    {
			    this.SetChildren(value);
		    }
	    }

	    public LayerFilterViewModel LayerFilterItems
	    {
		    get
		    {
			    return this.GetChildren<LayerFilterViewModel>();
		    }
		    private set
		    {
			    this.SetChildren(value);
		    }
	    }

	    public string CurrentFileHeader
	    {
		    get
		    {
			    return this._currentFileHeader;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._currentFileHeader);
		    }
	    }

	    public bool AllowRenameFile
	    {
		    get
		    {
			    return this._allowRenameFile;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allowRenameFile);
		    }
	    }

	    public bool AllowEditFlyingSettings
	    {
		    get
		    {
			    return this._allowEditFlyingSettings;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allowEditFlyingSettings);
		    }
	    }

	    public bool AllowCode93
	    {
		    get
		    {
			    return this._allowCode93;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allowCode93);
		    }
	    }

	    public bool AllowAddLegacyFigure
	    {
		    get
		    {
			    return this._allowAddLegacyFigure;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allowAddLegacyFigure);
		    }
	    }

	    public bool AllowAlignObjects
	    {
		    get
		    {
			    return this._allowAlignObjects;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allowAlignObjects);
		    }
	    }

	    public bool Allow3dViewMode
	    {
		    get
		    {
			    return this._allow3dViewMode;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allow3dViewMode);
		    }
	    }

	    public bool Is3dViewMode
	    {
		    get
		    {
			    return this._is3dViewMode;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._is3dViewMode);
		    }
	    }

	    public bool AllowLayerFiltering
	    {
		    get
		    {
			    return this._allowLayerFiltering;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allowLayerFiltering);
		    }
	    }

	    public MarkingDataSelectionInfo3D SelectionInfo3D
	    {
		    get
		    {
			    return this.GetChildren<MarkingDataSelectionInfo3D>();
		    }
		    private set
		    {
			    // Moves the selection listener to the new value before storing it. The old
			    // listener is removed under a fixed key; for a non-null value, a new one routes to
			    // OnMarkingDataSelectionChanged. Assigning null therefore also detaches the
			    // listener.
			    var taggedDisposableKey = $"{nameof(MarkingDataSelectionInfo3D)}_{nameof(MarkingDataSelectionInfo3D.SelectionChanged)}";
			    this.RemoveTaggedDisposable(taggedDisposableKey);
			    if(value != null)
			    {
				    var d = EventListenerFactory.CreateMarkingDataSelectionChangedEventListener(
					    value, this.OnMarkingDataSelectionChanged);
				    this.AddTaggedDisposable(taggedDisposableKey, d);
			    }

			    this.SetChildren(value);
		    }
	    }

	    public bool AllowFinderSetting
	    {
		    get
		    {
			    return this._allowFinderSetting;
		    }
		    private set
		    {
			    this.SetPropertyValue(value, ref this._allowFinderSetting);
		    }
	    }

	    #endregion // Properties

	    #region PageCompositeContentViewModel

	    protected override void BeginPageSession()
	    {
		    // Turns off host-status-related data updates in the manager for the duration of the
		    // page session.
		    var mgr = CommonFeatures.MarkingDataManager;
		    mgr.IsUpdateHostStatusRelatedData = false;	// 注意点#1と同じ。
	    }

	    /// <summary>
	    /// Keeping the file unsaved is offered only when leaving can be cancelled. True keeps the
	    /// page: only a cancelled save stops leaving, and a null process lets the page go.
	    /// </summary>
	    protected override bool SaveOnBeforeLeaving(bool canCancel)
	    {
		    // With canCancel false, CanKeep is false whatever the host allows. For example, a page
		    // change that cannot be cancelled never offers to keep the file unsaved.
		    var config = new SaveConfirmOption()
		    {
			    CanKeep = canCancel && SaveProcessUtil.GetCanKeepWithSelectedHost(),
			    RoutedAction = SaveConfirmRoutedAction.PageTransition,
		    };
            var proc = this.CreateSaveProcess();
		    return (SaveProcessResult.Cancel == proc?.SaveWithConfirm(config));
	    }

	    // ページ内容を初期化する。
	    // 注意点#1：
	    //     SelectedHostが変更された場合は、ここで表示を変更してはならない。
	    //     その代わり、SelectedContentの変更を通じ、ShowPageCommandを発行して
	    //     ページを切り替えた方がよい。
	    protected override void InitializeContexts(bool isDefaultPage)
	    {
		    // Order matters here. The Allow flags and Is3dViewMode must be settled before
		    // CreateChildren, because the builders read Is3dViewMode and AllowEditFlyingSettings.
		    var host = SelectedHostHolder.SelectedHost;

		    // --- フィールド ---
		    this.RefreshLegacyFigureAllowsable();
		    this.RefreshFlyingSettingsAllowable(host);
		    this.RefreshCode93Allowable(host);
		    this.Refresh3dViewModeAllowsable(host);

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    var general = markFile?.General;
		    this.Is3dViewMode = false;	// 見た目元（Allow3dViewMode）は変更していないので新しい現在値もfalseにしておく。
		    // Layer filtering depends on the view mode and the file's general settings. A null
		    // general setting is passed through when no file is open.
		    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(this.Is3dViewMode, general);
			this.AllowAlignObjects = this.CanAlignObjectsForAll();
		    this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(host, this.Is3dViewMode);
		    // Closes an open finder dialog whenever the newly computed flag no longer allows it.
		    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);

			this.CreateChildren(host);

		    // Remembered so ShowMarkFileSelectorIfNeeded opens the selector on first activation,
		    // even if a file is already loaded.
		    this._needsShowMarkFileSelectorAsDefaultPage = isDefaultPage;
		    this.SetNewShowMarkFileSelectorCommand(host);
            this.SetNewCreateImportWithLmsFileCommand(host);
            var fileInfo = markFile?.FileInfo;
			this.CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, fileInfo);
		    this.AllowRenameFile = this.CanRenameFile(fileInfo);

		    // --- イベントリスナ ---
		    if (host != null)
		    {
			    // Manager and camera listeners are attached only when a host exists. Each helper
			    // removes its earlier listener first, so repeated initialization does not stack
			    // handlers.
			    var mgr = CommonFeatures.MarkingDataManager;
			    this.SubscribeLoadNotificationClosed(mgr);
			    this.SubscribeEndProcessEvent(mgr);
			    this.SubscribeCurrentAccessModeChanged(mgr);
			    this.SubscribeMarkingObjectNumberChanged(mgr);
			    this.SubscribeCurrentFileChanged(mgr);
			    this.SubscribeMarkingDataSelectionChanged(mgr);
			    this.SubscribeCurrentFilePropertyChanged(mgr);
			    if(host is IControlHost ctrlHost)
			    {
				    this.SubscribeHostStatusRefreshed(ctrlHost);
			    }

			    var cameraMgr = CameraHelper.GetInstance().CameraManager;
			    this.SubscribeCameraConnectionStatusChanged(cameraMgr);
		    }
		    // Connection listeners are attached even without a host, so the page can build itself
		    // once a host appears.
		    this.SubscribeHostDisconnected(this.OnHostDisconnected);
		    this.SubscribeHostConnected(this.OnHostConnected);

		    // Credential mode changes feed the admin-dependent Allow flags and the 3D mode
		    // resolution.
		    this.SubscribeModeChanged();
	    }

	    // ページ内容を破棄する。
	    protected override void AbandonContexts()
	    {
		    // 現在選択中のオブジェクトを強調表示する機能だけはHostローカル情報であり、
		    // ページDisable後に他Hostへ切り替えられてしまうと、次のページが立ち上がる
		    // 段階でHostが未接続だとその強調表示が行われなくなってしまう。回避するため、
		    // Host切り替わりなどのイベントで想定されてない場合もローカル情報の着脱を行う。
		    this.MarkingObjectImages?.HideFinderImage(true, false, false, false);
		    // Clears the filtering shape id kept in the shared selection info, which
		    // OnLayerFilterSelectedChanged sets from the layer filter.
		    CommonFeatures.MarkingDataManager.SelectionInfo.ClearFilteringShapeId();

		    // ToolBar表示用初期化
		    ImageViewerViewModel.InitializeToolBarInfo();
		    // Resets the shared toolbar state of the 2D viewer, the 3D mesh viewer and trackball
		    // operation before the base class tears the page down.
		    MeshElementViewerViewModel.InitializeToolBarInfo();
			TrackballOperationInfo.InitializeToolBarInfo();

		    base.AbandonContexts();
	    }

	    /// <summary>
	    /// Dispatches to the 2D or 3D builder according to Is3dViewMode. Without a host, every
	    /// child, the content list and the selected pane are cleared; clearing MarkingObjectImages
	    /// also disposes the old viewer through its setter.
	    /// </summary>
	    private void CreateChildren(IDestinationHost host)
	    {
		    if(host != null)
		    {
			    if (!this.Is3dViewMode)
			    {
				    this.CreateChildrenFor2D(host);
			    }
			    // 3D mode
			    //   - 特にHostが無い場合でも、最後に閲覧したデータの3D表示をできるようにしておきたい。
			    else
			    {
				    this.CreateChildrenFor3D(host);
			    }
		    }
		    else
		    {
			    // 3D mode
			    //   - 最後に閲覧したデータが無い場合は0Objectが操作画面になるのを避けたいので、
			    //     すべて未表示にする。
			    this.SelectedContent = null;
			    this.Contents = null;
			    this.MarkingObjectImages = null;
			    this.LayerFilterItems = null;
			    this.MarkingObjectMeshes = null;
			    this.SelectionInfo3D = null;
		    }

		    // Evaluated again against the viewer just built (none in 3D).
		    this.AllowAlignObjects = this.CanAlignObjectsForAll();
	    }

	    /// <summary>
	    /// Builds every child into local variables and assigns the properties only after all of
	    /// them succeed, so a failure leaves the previous children in place. Operator mode gets the
	    /// limited data editor and, when table settings exist, the lookup list editor. Other modes
	    /// get the marking object, function, general and laser editors, plus the flying editor when
	    /// AllowEditFlyingSettings is true.
	    /// </summary>
	    private void CreateChildrenFor2D(IDestinationHost host)
	    {
		    ThrowIf.Null(host, nameof(host));

		    // Regenerates vector data for the current file before the viewer is created.
		    // MakeVector2D does nothing in 3D mode or without a file.
		    this.MakeVector2D(host);

		    var isOperatorMode = CommonFeatures.MarkingDataManager.IsEditAsOperator;

		    var specLayerFilterItems = this.CreateLayerFilterItems();
		    var specImageViewer = this.CreateImageViewerVM();
		    var specContents = new DispatcherCollectionEx<ViewModelBase>();
		    try
		    {
				specContents.Update((target) =>
				{
					if(!isOperatorMode)
					{
						var marking = this.CreateMarkingObjectEditorVM();
						if(marking != null)
						{
							target.Add(marking);
						}

						var funcSetting = this.CreateFunctionSettingEditorVM();
						if(funcSetting != null)
						{
							target.Add(funcSetting);
						}

						// The general settings editor is told it runs in 2D. CreateChildrenFor3D
						// passes true.
						var genSetting = this.CreateGeneralSettingEditorVM(false);
						if(genSetting != null)
						{
							target.Add(genSetting);
						}

						var laserSetting = this.CreateLaserSettingEditorVM();
						if(laserSetting != null)
						{
							target.Add(laserSetting);
						}

						if(this.AllowEditFlyingSettings)
						{
							var flyingSetting = this.CreateFlyingSettingEditorVM();
							if(flyingSetting != null)
							{
								target.Add(flyingSetting);
							}
						}
					}
					else
					{
						var limited = this.CreateLimitedDataEditorVM();
						if(limited != null)
						{
							target.Add(limited);
						}

						var lookupList = this.CreateLookupListEditorVM(host);
						if (lookupList != null)
						{
							target.Add(lookupList);
						}
					}
				}, true);
		    }
		    catch
		    {
			    // The viewer is released here because no property owns it yet. Each Create*VM
			    // helper disposes its own view model if Initialize throws.
			    specImageViewer.Dispose();
			    throw;
		    }

		    // Single requires exactly one editor of the chosen type in the list. The selected pane
		    // is the limited editor for operators and the marking object editor otherwise.
		    var specSelectedContent = isOperatorMode
				? (ViewModelBase)specContents.OfType<LimitedDataEditorViewModel>().Single()
				: specContents.OfType<MarkingObjectEditorViewModel>().Single();

		    // Assigning MarkingObjectImages disposes the viewer it replaces. MarkingObjectMeshes
		    // and SelectionInfo3D are cleared because they belong to 3D mode, and clearing
		    // SelectionInfo3D also detaches its selection listener.
		    this.MarkingObjectImages = specImageViewer;
		    this.LayerFilterItems = specLayerFilterItems;
		    this.MarkingObjectMeshes = null;
		    this.SelectionInfo3D = null;
		    this.Contents = specContents;
		    this.SelectedContent = specSelectedContent;
	    }

	    /// <summary>
	    /// Uses the same build-then-assign pattern for 3D. One selection info object is created
	    /// first and handed to the 3D settings editor, so the editor and the page's selection
	    /// handler see the same shape selection. The 2D viewer is dropped, and the 3D settings
	    /// editor becomes the selected pane.
	    /// </summary>
	    private void CreateChildrenFor3D(IDestinationHost host)
	    {
		    ThrowIf.Null(host, nameof(host));

		    var specLayerFilterItems = this.CreateLayerFilterItems();
		    var specMeshElementViewer = this.CreateMeshElementViewerVM();
		    var specSelectionInfo3D = this.CreateSelectionInfo3D();
		    var specContents = new DispatcherCollectionEx<ViewModelBase>();
		    try
		    {
				specContents.Update((target) =>
				{
					var thd = this.CreateThreeDimensionalSettingEditorVM(specSelectionInfo3D);
					if(thd != null)
					{
						target.Add(thd);
					}

					var genSetting = this.CreateGeneralSettingEditorVM(true);
					if(genSetting != null)
					{
						target.Add(genSetting);
					}
				}, true);
		    }
		    catch
		    {
			    // Both the mesh viewer and the selection info are disposed on failure, because
			    // neither has been assigned to a property yet.
			    specMeshElementViewer.Dispose();
			    specSelectionInfo3D.Dispose();
			    throw;
		    }

		    // Assigning SelectionInfo3D attaches OnMarkingDataSelectionChanged to the new object
		    // and detaches it from the previous one.
		    this.SelectionInfo3D = specSelectionInfo3D;
		    this.MarkingObjectImages = null;
		    this.LayerFilterItems = specLayerFilterItems;
		    this.MarkingObjectMeshes = specMeshElementViewer;
		    this.Contents = specContents;
		    this.SelectedContent = specContents.OfType<ThreeDimensionalSettingEditorViewModel>().Single();
	    }

	    /// <summary>
	    /// Wires two callbacks into the viewer. A system offset change re-evaluates
	    /// AllowAlignObjects, and a double click is forwarded to OnImageViewerMouseDoubleClicked.
	    /// Initialize receives IsEditAsAdmin, so editing in the viewer follows admin mode.
	    /// </summary>
	    private ImageViewerViewModel CreateImageViewerVM()
	    {
		    var vm = new ImageViewerViewModel(ImageViewerType.Edit);
		    try
		    {
				vm.IsApplySysOffsetChangedAction = () => {
					this.AllowAlignObjects = this.CanAlignObjectsForAll();
				};
			    vm.Initialize(CommonFeatures.MarkingDataManager.IsEditAsAdmin, true, true);
			    vm.MouseDoubleClickedAction = p => { this.OnImageViewerMouseDoubleClicked(p); };
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    /// <summary>
	    /// Each Create*VM helper follows one pattern: construct, initialize and return the child
	    /// view model, disposing it if Initialize throws, so a failed build leaves nothing of its
	    /// own undisposed.
	    /// </summary>
	    private MarkingObjectEditorViewModel CreateMarkingObjectEditorVM()
	    {
		    var vm = new MarkingObjectEditorViewModel();
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private FunctionSettingEditorViewModel CreateFunctionSettingEditorVM()
	    {
		    var vm = new FunctionSettingEditorViewModel();
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private GeneralSettingEditorViewModel CreateGeneralSettingEditorVM(bool is3dViewMode)
	    {
		    var vm = new GeneralSettingEditorViewModel(is3dViewMode);
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private LaserSettingEditorViewModel CreateLaserSettingEditorVM()
	    {
		    var vm = new LaserSettingEditorViewModel();
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private FlyingSettingEditorViewModel CreateFlyingSettingEditorVM()
	    {
		    var vm = new FlyingSettingEditorViewModel();
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private LimitedDataEditorViewModel CreateLimitedDataEditorVM()
	    {
		    var vm = new LimitedDataEditorViewModel();
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    /// <summary>
	    /// Returns null, after disposing the view model, when neither individual nor common display
	    /// settings are allowed. The 2D builder then simply leaves the lookup list pane out.
	    /// </summary>
	    private LookupListEditorViewModel CreateLookupListEditorVM(IDestinationHost host)
	    {
			var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    var vm = new LookupListEditorViewModel(false, true);
		    try
		    {
			    vm.Initialize(host, markFile);

			    // WindowsFileモードなどではルックアップリスト表設定関連が未設定となる。この
			    // 場合は使えないため、表設定未設定時はnullを戻す。
			    if(vm.AllowDispIndSettings || vm.AllowDispCmnSettings)
			    {
				    return vm;
			    }

				vm.Dispose();
				return null;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private MeshElementViewerViewModel CreateMeshElementViewerVM()
	    {
		    var vm = new MeshElementViewerViewModel();
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private MarkingDataSelectionInfo3D CreateSelectionInfo3D()
	    {
		    var vm = new MarkingDataSelectionInfo3D();
		    try
		    {
				return vm;
			}
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    private ThreeDimensionalSettingEditorViewModel CreateThreeDimensionalSettingEditorVM(MarkingDataSelectionInfo3D selectionInfo)
	    {
		    var vm = new ThreeDimensionalSettingEditorViewModel(selectionInfo);
		    try
		    {
			    vm.Initialize();
			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    /// <summary>
	    /// Initializes the filter with the shape id currently selected in the shared selection
	    /// info, so a rebuilt filter keeps the earlier choice. User changes are routed to
	    /// OnLayerFilterSelectedChanged.
	    /// </summary>
	    private LayerFilterViewModel CreateLayerFilterItems()
	    {
		    var vm = new LayerFilterViewModel();
		    try
		    {
			    var shapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
			    vm.Initialize(shapeId);

			    vm.SelectedChangedAction = this.OnLayerFilterSelectedChanged;

			    return vm;
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }
	    }

	    /// <summary>
	    /// Pushes a layer choice from the filter into the shared selection info. A null id becomes
	    /// -1, and any negative id clears the filter. For example, null clears it and 3 selects
	    /// shape 3.
	    /// </summary>
	    private void OnLayerFilterSelectedChanged(int? selectedShapeId)
	    {
		    // VMからLmCoreへ行くため、この段階で重複回避する。
		    if(this._isLayerFilterSelectionActive)
		    {
			    return;
		    }

		    try
		    {
			    // Set before the write, so OnDataManagerSelectedFilteringShapeIdChanged ignores
			    // any change event raised during the call.
			    this._isLayerFilteringActive = true;

			    var selInfo = CommonFeatures.MarkingDataManager.SelectionInfo;
			    var id = selectedShapeId ?? -1;
			    if(0 > id)
			    {
				    selInfo.ClearFilteringShapeId();
			    }
			    else
			    {
				    selInfo.SetFilteringShapeId(id);
			    }

			    this._isLayerFilteringActive = false;
		    }
		    catch
		    {
			    // Reset on failure too; otherwise manager-side filter changes would be ignored
			    // from then on.
			    this._isLayerFilteringActive = false;
			    throw;
		    }
	    }

	    #endregion // PageCompositeContentViewModel

	    #region EventListeners

	    private void SubscribeModeChanged()
	    {
		    // Not tied to a host, so it is attached even when InitializeContexts runs without one.
		    // OnHostDisconnected does not remove it.
		    var taggedDisposableKey = "ModeChanged";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    var d = EventListenerFactory.CreateCredentialManagerModeChangedEventListener(this.OnCredentialManagerModeChanged);
		    this.AddTaggedDisposable(taggedDisposableKey, d);
	    }

	    private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
	    {
		    var taggedDisposableKey = "DataManagerCurrentFileChanged";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    if(mgr != null)
		    {
			    var d = EventListenerFactory.CreateCurrentFileChangedEventListener(
				    mgr, this.OnDataManagerCurrentFileChanged);
			    this.AddTaggedDisposable(taggedDisposableKey, d);
		    }
	    }

	    private void SubscribeLoadNotificationClosed(MarkingDataManager mgr)
	    {
		    // The key is built from type and event names. Reusing the same key is what lets the
		    // Remove call drop the previous listener.
		    var taggedDisposableKey = $"{nameof(MarkingDataManager)}_{nameof(MarkingDataManager.LoadNotificationClosed)}";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    var d = EventListenerFactory.CreateLoadNotificationClosedEventListener(mgr, this.OnLoadNotificationClosed);
		    this.AddTaggedDisposable(taggedDisposableKey, d);
	    }

	    private void SubscribeEndProcessEvent(MarkingDataManager mgr)
	    {
		    var taggedDisposableKey = $"{nameof(MarkingDataManager)}_{nameof(MarkingDataManager.EndProcess)}";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    var d = EventListenerFactory.CreateEndProcessEventListener(mgr, this.OnDataManagerEndProcess);
		    this.AddTaggedDisposable(taggedDisposableKey, d);
	    }

	    private void SubscribeCurrentAccessModeChanged(MarkingDataManager mgr)
	    {
		    var taggedDisposableKey = $"{nameof(MarkingDataManager)}_{nameof(MarkingDataManager.CurrentAccessModeChanged)}";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    if(mgr != null)
		    {
			    var d = EventListenerFactory.CreateCurrentAccessModeChangedEventListener(
				    mgr, this.OnCurrentAccessModeChanged);
			    this.AddTaggedDisposable(taggedDisposableKey, d);
		    }
	    }

	    private void SubscribeMarkingObjectNumberChanged(MarkingDataManager mgr)
	    {
		    var taggedDisposableKey = $"{nameof(MarkingDataManager)}_{nameof(MarkingDataManager.MarkingObjectNumberChanged)}";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    if(mgr != null)
		    {
			    var d = EventListenerFactory.CreateMarkingObjectNumberChangedEventListener(
				    mgr, this.OnMarkingObjectNumberChanged);
			    this.AddTaggedDisposable(taggedDisposableKey, d);
		    }
	    }

	    private void SubscribeHostStatusRefreshed(IControlHost ctrlHost)
	    {
		    var taggedDisposableKey = "HostStatusRefreshed";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    if(ctrlHost != null)
		    {
			    var d = EventListenerFactory.CreateHostStatusRefreshedEventListener(
				    ctrlHost, this.OnHostStatusRefreshed);
			    this.AddTaggedDisposable(taggedDisposableKey, d);
		    }
	    }

	    /// <summary>
	    /// Selected-items changes are followed only when editing as admin. The filtering shape id
	    /// listener is attached in any mode. OnCurrentAccessModeChanged calls this again, so the
	    /// admin decision tracks access mode changes.
	    /// </summary>
	    private void SubscribeMarkingDataSelectionChanged(MarkingDataManager mgr)
	    {
		    var taggedDisposableKey = "DataManagerSelectedItemsChanged";
		    var taggedDisposableKey2 = "DataManagerSelectedFilteringShapeIdChanged";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    this.RemoveTaggedDisposable(taggedDisposableKey2);
		    if(mgr != null)
		    {
			    if(mgr.IsEditAsAdmin)
			    {
				    var d = EventListenerFactory.CreateSelectedItemsChangedEventListener(mgr, this.OnDataManagerSelectedItemsChanged);
				    this.AddTaggedDisposable(taggedDisposableKey, d);
			    }
			    var d2 = EventListenerFactory.CreateSelectedFilteringShapeIdChangedEventListener(mgr, this.OnDataManagerSelectedFilteringShapeIdChanged);
			    this.AddTaggedDisposable(taggedDisposableKey2, d2);
		    }
	    }

	    private void SubscribeCurrentFilePropertyChanged(MarkingDataManager mgr)
	    {
		    var taggedDisposableKey = "DataManagerCurrentFilePropertyChanged";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    if(mgr != null)
		    {
			    var d = EventListenerFactory.CreateCurrentFilePropertyChangedEventListener(mgr, this.OnDataManagerCurrentFilePropertyChanged);
			    this.AddTaggedDisposable(taggedDisposableKey, d);
		    }
	    }

	    private void SubscribeCameraConnectionStatusChanged(CameraManager mgr)
	    {
		    var taggedDisposableKey = $"{nameof(CameraManager)}_{nameof(CameraManager.CameraConnectionStatusChanged)}";
		    this.RemoveTaggedDisposable(taggedDisposableKey);
		    if(mgr != null)
		    {
			    var d = EventListenerFactory.CreateCameraConnectionStatusChangedEventLisener(mgr,
				    this.OnCameraManagerCameraConnectionStatusChanged);
			    this.AddTaggedDisposable(taggedDisposableKey, d);
		    }
	    }

	    /// <summary>
	    /// Tears the page down to its host-less state. It drops the manager and camera listeners,
	    /// forces 3D mode, alignment and renaming off, rebuilds the children as empty and clears
	    /// the clipboard. The mode-changed and host connect or disconnect listeners stay attached.
	    /// </summary>
	    private void OnHostDisconnected(object sender, EventArgs e)
	    {
		    // Each helper removes its tagged listener first. The helpers that check for null add
		    // nothing back.
		    this.SubscribeMarkingDataSelectionChanged(null);
		    this.SubscribeCurrentFilePropertyChanged(null);
		    this.SubscribeHostStatusRefreshed(null);
		    this.SubscribeCurrentFileChanged(null);
			this.SubscribeMarkingObjectNumberChanged(null);
		    this.SubscribeCurrentAccessModeChanged(null);
		    this.SubscribeEndProcessEvent(null);
		    this.SubscribeLoadNotificationClosed(null);
		    this.SubscribeCameraConnectionStatusChanged(null);

		    this.RefreshFlyingSettingsAllowable(null);
		    this.RefreshCode93Allowable(null);
		    this.Refresh3dViewModeAllowsable(null);
		    this.Is3dViewMode = false;
		    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(this.Is3dViewMode, null);
			this.AllowAlignObjects = false;
		    this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(null, this.Is3dViewMode);
		    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);
		    // The finder overlay is hidden before CreateChildren(null) discards the viewer.
		    this.MarkingObjectImages?.HideFinderImage(true, false, true, false);
		    this.CreateChildren(null);
		    this.SetNewShowMarkFileSelectorCommand(null);
		    this.SetNewCreateImportWithLmsFileCommand(null);
		    this.CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(null, null);
		    this.AllowRenameFile = false;

		    // ペースト情報をクリアする。
		    this.ClearPasteInfo();
	    }

	    /// <summary>
	    /// Repeats the InitializeContexts sequence for the new host, leaving
	    /// _needsShowMarkFileSelectorAsDefaultPage untouched. It then opens the file selector if
	    /// the page is active.
	    /// </summary>
	    private void OnHostConnected(object sender, HostConnectedEventArgs e)
	    {
		    var host = e.NewHost;
		    this.RefreshFlyingSettingsAllowable(host);
		    this.RefreshCode93Allowable(host);
		    this.Refresh3dViewModeAllowsable(host);

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    var general = markFile?.General;
		    this.Is3dViewMode = false;	// 見た目元（Allow3dViewMode）は変更していないので新しい現在値もfalseにしておく。
		    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(this.Is3dViewMode, general);
			this.AllowAlignObjects = this.CanAlignObjectsForAll();
		    this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(host, this.Is3dViewMode);
		    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);

			this.CreateChildren(host);

		    this.SetNewShowMarkFileSelectorCommand(host);
            this.SetNewCreateImportWithLmsFileCommand(host);
            var fileInfo = markFile?.FileInfo;
			this.CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, fileInfo);
		    this.AllowRenameFile = this.CanRenameFile(fileInfo);

		    // --- イベントリスナ ---
		    if (host != null)
		    {
			    var mgr = CommonFeatures.MarkingDataManager;
			    this.SubscribeLoadNotificationClosed(mgr);
			    this.SubscribeEndProcessEvent(mgr);
			    this.SubscribeCurrentAccessModeChanged(mgr);
			    this.SubscribeMarkingObjectNumberChanged(mgr);
			    this.SubscribeCurrentFileChanged(mgr);
			    this.SubscribeMarkingDataSelectionChanged(mgr);
			    this.SubscribeCurrentFilePropertyChanged(mgr);
			    if(host is IControlHost ctrlHost)
			    {
				    this.SubscribeHostStatusRefreshed(ctrlHost);
			    }

			    var cameraMgr = CameraHelper.GetInstance().CameraManager;
			    this.SubscribeCameraConnectionStatusChanged(cameraMgr);
		    }

            // The selector opens only if the page is activated and the remaining guards pass, for
            // example online loading has finished and no load notification is pending.
            this.ShowMarkFileSelectorIfNeeded(this.IsActivated);
	    }

	    /// <summary>
	    /// Unlike a host connect, the current 3D mode is kept while still allowed.
	    /// GetIs3dViewModeResolved receives the present value, so losing admin rights or 3D support
	    /// drops the page back to 2D.
	    /// </summary>
	    private void OnCredentialManagerModeChanged(object sender, EventArgs e)
	    {
		    var host = SelectedHostHolder.SelectedHost;
		    this.RefreshFlyingSettingsAllowable(host);
		    this.RefreshCode93Allowable(host);
		    this.Refresh3dViewModeAllowsable(host);

		    var general = CommonFeatures.MarkingDataManager.GetCurrentFile()?.General;
		    this.Is3dViewMode = FileEditorPageViewModel.GetIs3dViewModeResolved(this.Allow3dViewMode, this.Is3dViewMode, general);
		    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(this.Is3dViewMode, general);
			this.AllowAlignObjects = this.CanAlignObjectsForAll();
		    this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(host, this.Is3dViewMode);
		    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);
		    this.MarkingObjectImages?.HideFinderImage(true, true, false, false);
		    this.CreateChildren(host);
	    }

	    /// <summary>
	    /// A new file invalidates the clipboard and may not carry 3D data. Paste info is therefore
	    /// cleared, and the view mode is resolved against the new file's general settings before
	    /// the children are rebuilt.
	    /// </summary>
	    private void OnDataManagerCurrentFileChanged(object sender, FileChangedEventArgs e)
	    {
		    var host = SelectedHostHolder.SelectedHost;
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();

		    // ペースト情報をクリアする。
		    this.ClearPasteInfo();

		    var general = markFile?.General;
		    this.Is3dViewMode = FileEditorPageViewModel.GetIs3dViewModeResolved(this.Allow3dViewMode, this.Is3dViewMode, general);
		    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(this.Is3dViewMode, general);
			this.AllowAlignObjects = this.CanAlignObjectsForAll();
		    this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(host, this.Is3dViewMode);
		    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);
		    this.MarkingObjectImages?.HideFinderImage(true, true, false, false);

		    this.CreateChildren(host);

		    var fileInfo = markFile?.FileInfo;
			this.CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, fileInfo);
		    this.AllowRenameFile = this.CanRenameFile(fileInfo);
	    }

	    /// <summary>
	    /// Recomputes whether the operator panes may edit. The value is false without a control
	    /// host; otherwise it is CommonFeatures.CanEditMarkerData(false). It is applied to the
	    /// limited data editor and the lookup list editor when they are present.
	    /// </summary>
	    private void OnHostStatusRefreshed(object sender, HostStatusRefreshedEventArgs e)
	    {
		    var isEditable = false;
		    var ctrlHost = SelectedHostHolder.SelectedControlHost;
		    if (ctrlHost != null)
		    {
			    // 編集権限を持たない場合は、ルックアップリストの更新はできない。
			    isEditable = CommonFeatures.CanEditMarkerData(false);
		    }

			// LimitedDataEditor
			var subject = this.Contents?.OfType<LimitedDataEditorViewModel>().SingleOrDefault();
		    if (subject != null)
		    {
			    subject.IsEditable = isEditable;
		    }

			// LookupTableEditor
			var subject2 = this.Contents?.OfType<LookupListEditorViewModel>().SingleOrDefault();
		    if(subject2 != null)
		    {
			    subject2.IsEditable = isEditable;
		    }
	    }

	    /// <summary>
	    /// Brings the marking object editor to the front when another pane is showing and the
	    /// selection contains a group or a marking object. Nothing happens when no pane is selected
	    /// or when the marking editor is already shown.
	    /// </summary>
	    private void OnDataManagerSelectedItemsChanged(object sender, EventArgs e)
	    {
		    var ignore = this.SelectedContent?.GetType();
		    if((ignore != null) && (ignore != typeof(MarkingObjectEditorViewModel)))
		    {
			    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
			    if(items.Any(i => (i is ObjectGroup) || typeof(MarkingObjectBase).IsAssignableFrom(i.GetType())))
			    {
				    var subject = this.Contents?.OfType<MarkingObjectEditorViewModel>().SingleOrDefault();
				    if(subject != null)
				    {
					    this.SelectedContent = subject;
				    }
			    }
		    }
	    }

	    private void OnMarkingDataSelectionChanged(object sender, EventArgs e)
	    {
		    // Transform用ViewModelで行っていたように手動で通知しようとすると、描画で使われるObjectに
		    // フィードバックしたくなくなりそうなので、その策を模索した結果、ここでMarkingDataを見てから
		    // Selection状態を照合してVM変更する方法をとることにしました。

		    // 現在アクティブ中のPageがThreeDimensionalSettingEditorViewModelの場合、
		    // そうなる前に操作していた3Dオブジェクトが低確率（一般条件でない特殊操作時）で
		    // 非Selectedになり、かつ、それ以降選択の切り替えがなかった場合、操作対象なしに
		    // なってしまうので、素直に無視する。
		    var isNotRequired = this.SelectedContent?.GetType();
		    if(isNotRequired == typeof(ThreeDimensionalSettingEditorViewModel))
		    {
			    return;
		    }

		    // Only changes from the selection info this page currently holds count; a stale
		    // instance or any other sender is ignored. A non-empty shape selection switches to the
		    // 3D settings editor.
		    var filter = sender as MarkingDataSelectionInfo3D;
		    var fixedSelectionInfo3d = filter;
		    if((filter != null) && (fixedSelectionInfo3d == this.SelectionInfo3D))
		    {
			    var items = fixedSelectionInfo3d.SelectedShapes ?? Enumerable.Empty<ThreeDimensionalShape>();
			    if(items.Any())
			    {
				    var subject = this.Contents?.OfType<ThreeDimensionalSettingEditorViewModel>().SingleOrDefault();
				    if(subject != null)
				    {
					    this.SelectedContent = subject;
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// Mirrors the manager's filtering shape id into the layer filter view model. It is skipped
	    /// while this page is the source of the change, or when no filter exists, such as without a
	    /// host.
	    /// </summary>
	    private void OnDataManagerSelectedFilteringShapeIdChanged(object sender, EventArgs e)
	    {
		    if(this._isLayerFilteringActive)
		    {
			    // VMからLmCoreへ移動している最中はコールバックを重複呼出するだけなので避ける。
			    return;
		    }

		    var vm = this.LayerFilterItems;
		    if(vm == null)
		    {
			    return;
		    }

		    var shapeId = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedFilteringShapeId;
		    try
		    {
			    this._isLayerFilterSelectionActive = true;

			    vm.SelectByShapeId(shapeId);

			    this._isLayerFilterSelectionActive = false;
		    }
		    catch
		    {
			    this._isLayerFilterSelectionActive = false;
			    throw;
		    }
	    }

	    /// <summary>
	    /// Updates the header when the current file's Name changes. For 3D shape changes, it
	    /// records which layer-filter work the next EndProcess must do: an ID change needs a
	    /// rebuild, while a type or name change needs only a refresh.
	    /// </summary>
	    private void OnDataManagerCurrentFilePropertyChanged(object sender, PropertyChangedEventArgs e)
	    {
		    if((sender is MarkingFile) && (e.PropertyName == nameof(MarkingFile.Name)))
		    {
			    var host = SelectedHostHolder.SelectedHost;
			    var fileInfo = CommonFeatures.MarkingDataManager.GetCurrentFile()?.FileInfo;
				this.CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, fileInfo);
		    }

		    if(sender is ThreeDimensionalShape)
		    {
			    if(e.PropertyName == nameof(ThreeDimensionalShape.ID))
			    {
				    this._isNeedsReconfigureLayerFilter = true;
			    }
			    else if((e.PropertyName == nameof(ThreeDimensionalShape.ShapeType)) ||
				    (e.PropertyName == nameof(ThreeDimensionalShape.Name)))
			    {
				    this._isNeedsRefreshLayerFilterContents = true;
			    }
		    }
	    }

	    /// <summary>
	    /// Must be called on the UI thread. The connection-lost message is posted at ContextIdle
	    /// priority, so it shows after pending UI work instead of inside the event handler.
	    /// </summary>
	    private void OnCameraManagerCameraConnectionStatusChanged(object sender, CameraConnectionStatusChangedEventArgs e)
	    {
		    if(!DispatcherHelper.UIDispatcher.CheckAccess())
		    {
			    throw new InvalidOperationException("UIスレッドであるべき");
		    }

		    if(e.Status == CameraConnectionStatus.UnexpectedDiscconnect)
		    {
			    DispatcherHelper.UIDispatcher.BeginInvoke(
				    DispatcherPriority.ContextIdle, (Action)(() => {
					    var message = CameraConnectionProcess.CreateConnectionLostMessage();
						MessengerHelper.Raise("MK_ShowMessage", message);
				    }));
		    }
	    }

	    /// <summary>
	    /// Only logo objects react to a double click. It builds the same parameter a property row
	    /// would send for DataResourceKey, and opens the logo selector when that is allowed.
	    /// </summary>
	    private void OnImageViewerMouseDoubleClicked(MarkingObjectBase source)
	    {
		    if(this.MarkingObjectImages == null || (source == null))
		    {
			    return;
		    }

		    if((source is LogoObject logoObject))
		    {
				var parameter = new EditingPropertyCommandParameter()
				{
					Instance = logoObject,
					PropertyDescriptor = PropertyNameHelper.GetPropertyDescriptor(logoObject, nameof(logoObject.DataResourceKey)),
					ParentInstance = logoObject,
				};
			    if(this.CanShowLogoFileSelector(parameter))
			    {
				    this.ShowLogoFileSelector(parameter);
			    }
		    }
	    }

	    /// <summary>
	    /// Formats the file number and name according to connection type. Online or backup: file
	    /// number 12 with name ABC gives "#0012 ABC", and a negative number gives "#???? ABC".
	    /// Offline uses "#----" in place of the number. Disconnected, an unknown type or null file
	    /// info leaves the text empty, which falls back to "#????".
	    /// </summary>
	    internal static string BuildCurrentFileHeader(IDestinationHost host, LocalFileInfo localFileInfo)
	    {
		    var headerText = string.Empty;
		    if(localFileInfo != null)
		    {
			    var fileno = localFileInfo.Fileno;
			    var filename = localFileInfo.Filename;
			    var con = ObservableHostStatus.BuildConnectionType(host);
			    switch(con)
			    {
			    case HostConnectionType.Disconnected:
				    break;
			    case HostConnectionType.Online:
			    case HostConnectionType.Backup:
				    {
					    var text = new StringBuilder();
					    // D4 pads to four digits and prints longer numbers in full. For example, 7
					    // gives #0007 and 12345 gives #12345.
					    text = (fileno < 0) ? text.Append("#????") : text.AppendFormat("#{0:D4}", fileno);
					    if(!string.IsNullOrEmpty(filename))
					    {
						    text = text.AppendFormat(" {0}", filename);
					    }
					    headerText = text.ToString();
				    }
				    break;
			    case HostConnectionType.Offline:
				    {
					    var text = new StringBuilder();
					    text = text.Append("#----");
					    if(!string.IsNullOrEmpty(filename))
					    {
						    text = text.AppendFormat(" {0}", filename);
					    }
					    headerText = text.ToString();
				    }
				    break;
			    default:
				    break;
			    }
		    }

		    if(string.IsNullOrEmpty(headerText))
		    {
			    headerText = "#????";
		    }
		    return headerText;
	    }

	    /// <summary>
	    /// Returns false without file info; otherwise NaviFileEditProcess decides from the file
	    /// number.
	    /// </summary>
	    private bool CanRenameFile(LocalFileInfo localFileInfo)
	    {
		    if(localFileInfo == null)
		    {
			    return false;
		    }
		    return NaviFileEditProcess.CanRenameFile(localFileInfo.Fileno);
	    }

	    /// <summary>
	    /// Delegates to NaviFileEditProcess with a messenger that routes its rename prompt to the
	    /// simple text editor.
	    /// </summary>
	    private void RenameFile(LocalFileInfo localFileInfo)
	    {
		    if(!this.CanRenameFile(localFileInfo))
		    {
			    return;
		    }

		    if (localFileInfo != null)
		    {
			    var fileno = localFileInfo.Fileno;
			    var filename = localFileInfo.Filename;
			    var processMessenger = new MessengerProxy(MessengerHelper.RootMessenger);
			    processMessenger.Register(NaviFileEditProcessToken.Rename, "MK_ShowSimpleTextEditor");
			    var fileEditProc = new NaviFileEditProcess(processMessenger);
			    fileEditProc.RenameFile(fileno, filename, false);
		    }
	    }

	    /// <summary>
	    /// A pending load notification blocks the automatic selector, so the attempt is repeated
	    /// once the notification closes.
	    /// </summary>
	    private void OnLoadNotificationClosed(object sender, EventArgs e)
	    {
		    this.ShowMarkFileSelectorIfNeeded(this.IsActivated);
	    }

	    /// <summary>
	    /// Reacts after each non-ignorable data operation. Adding or removing 3D shapes rebuilds
	    /// the layer filter. A general settings update either leaves 3D mode after undo or redo, or
	    /// recomputes the Allow flags. A LOAD may open the file selector. Pending layer-filter work
	    /// flagged by property changes then runs, with at most one rebuild per pass.
	    /// </summary>
	    private void OnDataManagerEndProcess(object sender, EndProcessEventArgs e)
	    {
		    if (e.IsIgnorableUpdate())
		    {
			    return;
		    }

		    var dontLayerFilterCreate = false;
		    // A null target list is treated as empty, so ADD, REMOVE and UPDATE then change
		    // nothing.
		    var targets = e.Targets ?? Enumerable.Empty<MarkingDataBase>();
		    switch(e.Action)
		    {
		    // エリアデータ追加または削除
		    case ActionState.ADD:
		    case ActionState.REMOVE:
			    {
				    if(targets.Any(d => d is ThreeDimensionalShape))
				    {
					    this.LayerFilterItems = this.CreateLayerFilterItems();
					    // Marks the rebuild as done, so the pending-flag steps below neither
					    // rebuild nor refresh a second time.
					    dontLayerFilterCreate = true;
				    }
			    }
			    break;

		    // General設定編集
		    case ActionState.UPDATE:
			    {
				    var general = targets.OfType<GeneralSetting>().FirstOrDefault();
				    if(general != null)
				    {
					    var currentMode = this.Is3dViewMode;
					    // In 3D mode with undo or redo, the data may have lost its 3D flag. If the
					    // resolved mode is false, the page switches to 2D, which also recomputes
					    // the flags. If it stays 3D, nothing is recomputed here.
					    if(currentMode && e.IsUndoRedo)
					    {
						    var newModeCand = FileEditorPageViewModel.GetIs3dViewModeResolved(
							    this.Allow3dViewMode, currentMode, general);
						    if(!newModeCand)
						    {
							    this.Switch3dViewModeCore(false, general);
						    }
					    }
					    else
					    {
						    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(currentMode, general);
							this.AllowAlignObjects = this.CanAlignObjectsForAll();
							this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(SelectedHostHolder.SelectedHost, this.Is3dViewMode);
						    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);
					    }
				    }
			    }
			    break;

		    // アクセスモード変更（開く、上書きなど）
		    case ActionState.LOAD:
			    {
				    this.ShowMarkFileSelectorIfNeeded(this.IsActivated);
			    }
			    break;
		    }

		    if(!dontLayerFilterCreate)
		    {
			    if(this._isNeedsReconfigureLayerFilter)
			    {
				    this.LayerFilterItems = this.CreateLayerFilterItems();
				    dontLayerFilterCreate = true;
			    }
		    }

		    if(!dontLayerFilterCreate)
		    {
			    if(this._isNeedsRefreshLayerFilterContents)
			    {
				    this.LayerFilterItems?.Refresh();
			    }
		    }

		    // Both pending flags are cleared on every non-ignored pass, whether or not their work
		    // ran.
		    this._isNeedsReconfigureLayerFilter = false;
		    this._isNeedsRefreshLayerFilterContents = false;
	    }

	    /// <summary>
	    /// Performs the same refresh as a file change but keeps the clipboard. The selection
	    /// listeners are re-attached because whether selected-items changes are followed depends on
	    /// IsEditAsAdmin.
	    /// </summary>
	    private void OnCurrentAccessModeChanged(object sender, EventArgs e)
	    {
		    var mgr = CommonFeatures.MarkingDataManager;
		    var host = SelectedHostHolder.SelectedHost;
		    var markFile = mgr.GetCurrentFile();

		    var general = markFile?.General;
		    this.Is3dViewMode = FileEditorPageViewModel.GetIs3dViewModeResolved(this.Allow3dViewMode, this.Is3dViewMode, general);
		    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(this.Is3dViewMode, general);
			this.AllowAlignObjects = this.CanAlignObjectsForAll();
		    this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(host, this.Is3dViewMode);
		    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);
		    this.MarkingObjectImages?.HideFinderImage(true, true, false, false);

		    this.CreateChildren(host);

		    var fileInfo = markFile?.FileInfo;
			this.CurrentFileHeader = FileEditorPageViewModel.BuildCurrentFileHeader(host, fileInfo);
		    this.AllowRenameFile = this.CanRenameFile(fileInfo);
		    this.SubscribeMarkingDataSelectionChanged(mgr);
	    }

	    /// <summary>
	    /// Shows every renumbered object in a single information message, one per line. An empty
	    /// change list shows nothing.
	    /// </summary>
	    private void OnMarkingObjectNumberChanged(object sender, MarkingObjectNumberChangedEventArgs e)
	    {
		    if(0 < e.ChangeInfo.Count())
		    {
			    var message = string.Join(Environment.NewLine, e.ChangeInfo.Select(i => i.ToString()));
			    var errorMessage = StringHelper.GetErrorMessage("E2803", message);
			    var title = LmResources.Information;
			    var icon = MessageIconHelper.GetMessgeIcon("E2803");
			    var buttons = MessageBoxButton.OK;
			    var dmy = MessageBoxResult.OK;
			    var notificationMessage = new ConfirmationMessage2(errorMessage, title, icon, buttons, dmy);
			    MessengerHelper.Raise("MK_ShowMessage", notificationMessage);
		    }
		    return;
	    }

	    /// <summary>
	    /// Opens the file selector automatically only when all of these hold: the page is active, a
	    /// host is selected, online loading has finished, no load notification is pending, the
	    /// selector has not opened automatically before, and no file is loaded or this is the
	    /// default page. The command must also exist and be executable.
	    /// </summary>
	    private void ShowMarkFileSelectorIfNeeded(bool isActivated)
	    {
		    if(!isActivated)
		    {
			    return;
		    }

		    var selectedHostStatus = SelectedHostHolder.SelectedHost;
		    if (selectedHostStatus == null)
		    {
			    return;
		    }

		    // 注意点#1：本処理を入れない場合、次のような流れになってしまう。
		    // 1) LAN Offline -> Online（オンライン読み込み開始後、読み込み完了前）で本処理
		    // 2) メッセージUIスレッド側で読み込み完了、表示される
		    // 3) 本処理が改めて行われるため、2)の表示が元に戻ってしまう
		    if(!CommonFeatures.MarkingDataManager.IsOnlineLoadCompleted)
		    {
			    return;
		    }

		    // 注意点#2：通知中にファイル選択ウィンドウを出さないように防止する。
		    if(CommonFeatures.MarkingDataManager.IsLoadNotificationWaiting)
		    {
			    return;
		    }

		    // 注意点#3：ファイル選択画面が再出現しないようにしなければならない場面を
		    //     チェック。
		    if(this._isShownMarkFileSelector)
		    {
			    return;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if((markFile == null) || this._needsShowMarkFileSelectorAsDefaultPage)
		    {
			    var cmnd = this.ShowMarkFileSelectorCommand;
			    if((cmnd != null) && cmnd.CanExecute(null))
			    {
				    // Flags are set before Execute, so a call arriving while the selector runs
				    // stops at the _isShownMarkFileSelector check.
				    this._isShownMarkFileSelector = true;
				    this._needsShowMarkFileSelectorAsDefaultPage = false;
				    cmnd.Execute(null);
			    }
		    }
	    }

	    #endregion

	    #region AllowSettings

	    /// <summary>
	    /// Flying settings need a host and FLK_FLYING support. Without a host the flag is false,
	    /// which also removes the flying editor on the next 2D build.
	    /// </summary>
	    private void RefreshFlyingSettingsAllowable(IDestinationHost host)
	    {
		    var value = false;
		    if(host != null)
		    {
			    value = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_FLYING);
		    }

		    this.AllowEditFlyingSettings = value;
	    }

	    /// <summary>
	    /// Code93 availability needs a host and the matching function limit key; it is false
	    /// without a host.
	    /// </summary>
	    private void RefreshCode93Allowable(IDestinationHost host)
	    {
		    var value = false;

		    if(host != null)
		    {
			    value = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_FEATURE_V1450_1);
		    }

		    this.AllowCode93 = value;
	    }

	    private void RefreshLegacyFigureAllowsable()
	    {
		    var value = false;
		    this.AllowAddLegacyFigure = value;
	    }

	    /// <summary>
	    /// 3D view needs a host and 3D view mode support. Once this is false,
	    /// GetIs3dViewModeResolved can only return false.
	    /// </summary>
	    private void Refresh3dViewModeAllowsable(IDestinationHost host)
	    {
		    var value = false;

		    if(host != null)
		    {
			    value = FunctionLimitChecker.Current.IsSupported(
				    FunctionLimitKeys.EditFunction_3DViewMode);
		    }

		    this.Allow3dViewMode = value;
	    }

	    /// <summary>
	    /// Returns true only with a host, camera use supported, admin editing, an online or
	    /// backup-edit host, and the 2D view. For example, an online admin in 3D view gets false.
	    /// </summary>
	    private static bool GetFinderSettingAllowable(IDestinationHost host, bool is3dViewMode)
	    {
		    var value = false;

		    if(host != null)
		    {
			    var isAdmin = CommonFeatures.MarkingDataManager.IsEditAsAdmin;
			    var cond = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.Camera_Use) && isAdmin;
			    value = (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit) && cond;
			    if(value && is3dViewMode)
			    {
				    // ファインダー機能フラグが有効な状況で3Dビューに切り替わった場合は、さらに機能フラグを下ろす。
				    value = false;
			    }
		    }

		    return value;
	    }

	    #endregion // AllowSettings

	    #region TestMarkingCommands

        /// <summary>
        /// Opens the quality checker in test marking mode. The view model is disposed here only if
        /// Initialize throws.
        /// </summary>
        private void ShowTestMarkingViewer()
	    {
		    var vm = new MarkingQualityCheckerViewModel(false);
		    try
		    {
			    vm.IsTestMarking = true;
			    vm.Initialize();
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }

		    var msg = new GenericInteractionMessage<object>(vm);
		    this.RaiseMessage("MK_ShowMarkingQualityChecker", msg);
	    }

	    /// <summary>
	    /// Chooses guide view when the guide viewer function is supported, and test marking
	    /// otherwise.
	    /// </summary>
	    private void ShowGuideViewer()
	    {
		    var vm = new MarkingQualityCheckerViewModel(false);
		    try
		    {
			    if(FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.NaviSmart_GuideViewer_Use))
			    {
					vm.IsGuideView = true;
			    }
			    else
			    {
					vm.IsTestMarking = true;
			    }
			    vm.Initialize();
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }

		    var msg = new GenericInteractionMessage<object>(vm);
		    this.RaiseMessage("MK_ShowMarkingQualityChecker", msg);
	    }

	    #endregion // TestMarkingCommands

	    #region FinderSettings

	    /// <summary>
	    /// Needs both the host's common finder setting and the file's finder setting; if either is
	    /// missing, nothing opens.
	    /// </summary>
	    private void ShowFinderDialog()
	    {
		    var commonSetting = SelectedHostHolder.SelectedHost?.UserEnvironment?.CommonFinderSetting;
		    var finderSetting = CommonFeatures.MarkingDataManager.GetCurrentFile()?.Finder;

		    if((commonSetting == null) || (finderSetting == null))
		    {
			    return;
		    }

		    // UI表示前に起動。表示後にするとVMのイベント設定時に遅延があり、隠れる場合がある。
		    var cameraHelper = CameraHelper.GetInstance();
		    if(cameraHelper.IsConnectedCamera)
		    {
				cameraHelper.StartShootingCameraImage(CameraImageProcessType.CorrectImage);
		    }

		    var vm = new FinderSettingViewModel(CameraImageProcessType.CorrectImage, true);
		    try
		    {
			    vm.Initialize(commonSetting, finderSetting, true);
		    }
		    catch
		    {
			    vm.Dispose();
			    throw;
		    }

		    var msg = new GenericInteractionMessage<object>(vm);
		    this.RaiseMessage("MK_ShowFinderSettingEditor", msg);
	    }

	    /// <summary>
	    /// Closes the modeless finder editor by name when the finder is no longer allowed. When it
	    /// is allowed, nothing is sent.
	    /// </summary>
	    private void HideFinderDialogIfNeeded(bool allowFinder)
	    {
		    if(!allowFinder)
		    {
			    var msg = new GenericInteractionMessage<string>("FinderSettingEditor");
			    this.RaiseMessage("MK_CloseModelessDialog", msg);
		    }
	    }

	    #endregion // FinderSettings

	    #region CreateSetTo3dViewMode

	    /// <summary>
	    /// Uses the same replace pattern and host rules as SetNewShowMarkFileSelectorCommand,
	    /// applied to the import command under its own tagged key.
	    /// </summary>
	    private void SetNewCreateImportWithLmsFileCommand(IDestinationHost host)
	    {
		    var taggedDisposableKey = $"{nameof(FileEditorPageViewModel)}_{nameof(this.ImportWithLmsFileCommand)}";

		    this.RemoveTaggedDisposable(taggedDisposableKey);

		    if(host == null)
		    {
                this.ImportWithLmsFileCommand = null;
			    return;
		    }

		    var command = (ICommand)null;
		    if(SelectedHostHolder.IsOnline)
		    {
				command = MarkerOperationCommands.GetInstance()
					.CreateCommand<ShowFileSelectorCommand>(p => this.ImportWithLmsFile(), p => { return this.CanImportWithLmsFile(); });
		    }
		    else if(SelectedHostHolder.IsBackupEdit)
		    {
				command = new RelayCommand<object>(p => this.ImportWithLmsFile(), p => { return this.CanImportWithLmsFile(); });
		    }

		    if(command != null)
		    {
			    this.AddTaggedDisposable(taggedDisposableKey, new AnonymousDisposable(() => {
				    var oldCmd = this.ImportWithLmsFileCommand;
				    this.ImportWithLmsFileCommand = null;
				    (oldCmd as ShowFileSelectorCommand)?.Abandon();
			    }));
		    }

		    this.ImportWithLmsFileCommand = command;
	    }

	    private bool CanImportWithLmsFile()
	    {
		    return (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit)
			    && CommonFeatures.MarkingDataManager.CanOperate(ExecutableOperationId.SelectFile);
	    }

	    /// <summary>
	    /// Routes the import process prompts to their view handlers and runs the import. The
	    /// prompts cover selection, file open, logo import, filtering and the save confirmations.
	    /// </summary>
	    private void ImportWithLmsFile()
	    {
		    if(!CanImportWithLmsFile())
		    {
			    return;
		    }

		    var processMessenger = new MessengerProxy(MessengerHelper.RootMessenger);
		    processMessenger.Register(NaviFileImportProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(NaviFileImportProcessToken.Busy, "MK_ShowBusyIndicator2");
		    processMessenger.Register(NaviFileImportProcessToken.Select, "MK_ShowMarkFileSelector");
		    processMessenger.Register(NaviFileOpenProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(NaviFileOpenProcessToken.OpenFile, "MK_ShowOpenFileDialog");
		    processMessenger.Register(LogoFileImportProcessToken.Confirm, "MK_ShowMessage");
			processMessenger.Register(MarkingDataFilteringProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(SaveProcessToken.Busy, "MK_ShowBusyIndicator2");
		    processMessenger.Register(TrueTypeSaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(TrueTypeSaveProcessToken.Rename, "MK_ShowSimpleTextEditor");
		    processMessenger.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
		    processMessenger.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

            var proc = new NaviFileImportProcess(processMessenger);
		    proc.ImportFile();
	    }

	    /// <summary>
	    /// Refuses when 3D is not allowed, there is no file or general setting, or the page is
	    /// already in 3D. It also refuses when the data is not in 3D mode while an edit is in
	    /// progress. Otherwise data not yet in 3D mode is accepted, because SwitchTo3dView converts
	    /// it after confirmation.
	    /// </summary>
	    private bool CanSwitchTo3dView()
	    {
		    if(!this.Allow3dViewMode)
		    {
			    return false;
		    }

            var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(markFile == null)
		    {
			    return false;
		    }

		    var prop = markFile.General;
		    if(prop == null)
		    {
			    return false;
		    }

		    if(!prop.Is3DMode && MarkingDataCondition.GetInstance().IsEditing)
		    {
			    return false;
		    }

		    if(this.Is3dViewMode)
		    {
			    return false;
		    }

		    return true;
	    }

	    private void SwitchTo3dView()
	    {
		    if(!this.CanSwitchTo3dView())
		    {
			    return;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    var general = markFile?.General;
		    if(general == null)
		    {
			    return;
		    }

		    // Data without the 3D flag needs confirmation. On OK, the flag is set through
		    // CommonFeatures.Update3dMode before the view switches; on Cancel nothing changes.
		    if(!general.Is3DMode)
		    {
			    var message = StringHelper.GetErrorMessage("E2089");
			    var title = LmResources.Information;
			    var icon = MessageBoxImage.None;
			    var buttons = MessageBoxButton.OKCancel;
			    var dmy = MessageBoxResult.Cancel;
			    var confirm = new ConfirmationMessage2(message, title, icon, buttons, dmy);
			    var isOk = MessengerHelper.GetResponse<ConfirmationMessage2>("MK_ShowMessage", confirm)?.Response ?? false;
			    if(!isOk)
			    {
				    return;
			    }
			    CommonFeatures.Update3dMode(general, true);
		    }

		    this.Switch3dViewModeCore(true, general);
	    }

	    private bool CanSwitchTo2dView()
	    {
		    // すでに2Dビュー中でも他UI要素を出せる条件なら気軽に押してよいので何もしない。
		    return true;
	    }

	    private void SwitchTo2dView()
	    {
		    if(!this.CanSwitchTo2dView())
		    {
			    return;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    this.Switch3dViewModeCore(false, markFile?.General);
	    }

	    /// <summary>
	    /// The requested mode goes through GetIs3dViewModeResolved, so a request for 3D may still
	    /// end in 2D. The Allow flags, finder dialog and children are then rebuilt for whichever
	    /// mode results.
	    /// </summary>
	    private void Switch3dViewModeCore(bool newMode, GeneralSetting general)
	    {
		    var host = SelectedHostHolder.SelectedHost;
		    this.Is3dViewMode = FileEditorPageViewModel.GetIs3dViewModeResolved(this.Allow3dViewMode, newMode, general);
		    this.AllowLayerFiltering = LayerFilterViewModel.GetAllowable(this.Is3dViewMode, general);
			this.AllowAlignObjects = this.CanAlignObjectsForAll();
		    this.AllowFinderSetting = FileEditorPageViewModel.GetFinderSettingAllowable(host, this.Is3dViewMode);
		    this.HideFinderDialogIfNeeded(this.AllowFinderSetting);
		    this.MarkingObjectImages?.HideFinderImage(true, false, false, false);
		    this.CreateChildren(host);
	    }

	    /// <summary>
	    /// Returns the requested mode unless something forbids 3D. If 3D is allowed, the data is in
	    /// 3D mode, editing is as admin and true is requested, the result is true. The same request
	    /// without admin gives false. A request of false always gives false.
	    /// </summary>
	    private static bool GetIs3dViewModeResolved(bool allow3dViewMode, bool currentOrNewViewMode, GeneralSetting general)
	    {
		    // 1) 表示に使うことを許可されていないか
		    if(!allow3dViewMode)
		    {
			    return false;
		    }

		    // 2) 3Dビューを構成するデータがないか
		    var dataSaved3dView = general?.Is3DMode ?? false;
		    if(currentOrNewViewMode && !dataSaved3dView)
		    {
			    return false;
		    }

		    // 3) 操作も含めた場合に3Dビュー表示を許可されていない状態か
		    var isEditable = CommonFeatures.MarkingDataManager.IsEditAsAdmin;
		    if(currentOrNewViewMode && !isEditable)
		    {
			    return false;
		    }
		    return currentOrNewViewMode;
	    }

	    #endregion // CreateSetTo3dViewMode

	    #region MakeVector

	    /// <summary>
	    /// Generates vector data for the whole current file inside a MakeVectorContext scope that
	    /// ends when the call returns. It is skipped in 3D mode, without a host or without a file.
	    /// </summary>
	    private void MakeVector2D(IDestinationHost host)
	    {
		    if((host == null) || this.Is3dViewMode)
		    {
			    return;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(markFile == null)
		    {
			    return;
		    }

		    using(new MakeVectorContext(CommonFeatures.MarkingDataManager))
		    {
			    VectorHelper.MakeVector(markFile);
		    }
	    }

	    #endregion // MakeVector

	    #region EditCommands

	    #region AddNewObject

	    public ICommand AddObjectGroupCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addObjectGroupCommand,
				    p => this.AddObjectGroup(), p => { return this.CanAddObjectGroup(); });
		    }
	    }

	    public ICommand AddTextObjectCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addTextObjectCommand,
				    p => this.AddTextObject(), p => { return this.CanAddTextObject(); });
		    }
	    }

	    public ICommand AddLookupTextObjectCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addLookupTextObjectCommand,
				    p => this.AddLookupTextObject(), p => { return this.CanAddLookupTextObject(); });
		    }
	    }

	    public ICommand AddLogoObjectCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addLogoObjectCommand,
				    p => this.AddLogoObject(), p => { return this.CanAddLogoObject(); });
		    }
	    }

	    public ICommand AddBarcodeObjectCommand
	    {
		    get
		    {
			    // Parameterized commands pass the value from the binding to both the execute and
			    // the can-execute delegates.
			    return this.CreateRelayCommand<BarcodeKind>(ref this._addBarcodeObjectCommand,
				    p => this.AddBarcodeObject(p), p => { return this.CanAddBarcodeObject(p); });
		    }
	    }

	    public ICommand AddGs1DataBarObjectCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<GS1DataBarObject.GS1DataBarType>(ref this._addGs1DataBarObjectCommand,
				    p => this.AddGs1DataBarObject(p), p => { return this.CanAddGS1DataBarObject(p); });
		    }
	    }

	    public ICommand AddGS1128ObjectCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EANCodeObject.CompositeCodeType>(ref this._addGs1128ObjectCommand,
				    p => this.AddGS1128Object(p), p => { return this.CanAddBarcodeObject(BarcodeKind.Code128); });
		    }
	    }

	    public ICommand AddJanUpcObjectCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EANCodeObject.CompositeCodeType>(ref this._addJanUpcObjectCommand,
				    p => this.AddJanUpcObject(p), p => { return this.CanAddJanUpcObject(p); });
		    }
	    }

	    public ICommand AddTrueTypeObjectCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addTrueTypeObjectCommand,
				    p => this.AddTrueTypeObject(), p => { return this.CanAddTrueTypeObject(); });
		    }
	    }

	    public ICommand AddPointRadCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addPointRadCommand,
				    p => this.AddPointRad(), p => { return this.CanAddPointRad(); });
		    }
	    }

	    // メッキマスク用リング図形、微細加工用ビットマスク図形
	    public ICommand AddFigureCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<FigureType>(ref this._addFigureCommand,
				    p => this.AddFigure(p), p => { return this.CanAddFigure(p); });
		    }
	    }

	    // 基本図形
	    public ICommand AddCustomShapeCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addCustomShapeCommand,
				    p => this.AddCustomShape(), p => { return this.CanAddCustomShape(); });
		    }
	    }

	    // 3D平面
	    public ICommand AddPlaneShapeCommand
	    {
		    get
		    {
			    // The five 3D shape commands share CanAddShape3D and differ only in the shape type
			    // passed to AddShape3D.
			    return this.CreateRelayCommand(ref this._addPlaneShapeCommand,
				    p => this.AddShape3D(ThreeDimensionalShapeType.Plane), p => { return this.CanAddShape3D(); });
		    }
	    }

	    // 3D円柱
	    public ICommand AddCylinderShapeCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addCylinderShapeCommand,
				    p => this.AddShape3D(ThreeDimensionalShapeType.Cylinder), p => { return this.CanAddShape3D(); });
		    }
	    }

	    // 3D水平円錐台
	    public ICommand AddHorizontalConeShapeCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addHorizontalConeShapeCommand,
				    p => this.AddShape3D(ThreeDimensionalShapeType.HorizontalCone), p => { return this.CanAddShape3D(); });
		    }
	    }

	    // 3D垂直円錐台
	    public ICommand AddVerticalConeShapeCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addVerticalConeShapeCommand,
				    p => this.AddShape3D(ThreeDimensionalShapeType.VerticalCone), p => { return this.CanAddShape3D(); });
		    }
	    }

	    // 3D球
	    public ICommand AddSphereShapeCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._addSphereShapeCommand,
				    p => this.AddShape3D(ThreeDimensionalShapeType.Sphere), p => { return this.CanAddShape3D(); });
		    }
	    }

	    /// <summary>
	    /// Groups are added directly under the file, so only file-level editing rights are checked
	    /// here, not whether a group exists.
	    /// </summary>
	    private bool CanAddObjectGroup()
	    {
		    var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddFileContents(specFile);
	    }

	    /// <summary>
	    /// Shows an information message with only an OK button, then creates the group under the
	    /// current file and adds it. The message cannot stop the add.
	    /// </summary>
	    private void AddObjectGroup()
	    {
		    if(!this.CanAddObjectGroup())
		    {
			    return;
		    }

		    var msg = LmResources.RES_ObjectGroupAddConfirm;
		    var notificationMessage = new ConfirmationMessage2(msg, LmResources.Information,
				    MessageBoxImage.None, MessageBoxButton.OK, MessageBoxResult.OK);
			MessengerHelper.Raise("MK_ShowMessage", notificationMessage);

		    var mgr = CommonFeatures.MarkingDataManager;
		    var parent = mgr.GetCurrentFile();
		    var item = mgr.CreateNewObjectGroup(parent);
		    CommonFeatures.AddMarkingData(item, parent, true, true);
	    }

	    private bool CanAddTextObject()
	    {
		    var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(specFile);
	    }

	    /// <summary>
	    /// Creates the text object up front but adds it only in CommitAction. The parent group is
	    /// looked up at commit time, so the selection then decides where it goes. If CommitAction
	    /// never runs, nothing is added.
	    /// </summary>
	    private void AddTextObject()
	    {
		    if(!this.CanAddTextObject())
		    {
			    return;
		    }

		    var mgr = CommonFeatures.MarkingDataManager;
		    var parentFile = mgr.GetCurrentFile();
		    var sourceTmp = mgr.CreateNewObject(MarkingObjectType.TEXT, null) as TextObject;
		    var source = sourceTmp;

		    using(var vm = new FunctionTextEditorViewModel())
		    {
				// targetにはItemBaseの派生型を指定しなければならない。MarkingObjectBaseでも機能しないため。
			    vm.Initialize(source, true, parentFile);
				// Uses the same test as the command's can-execute delegate.
				vm.CheckPrecondition = () => {
					return this.CanAddTextObject();
				};
				vm.CommitAction = () => {
					var item = source;
					var parent = this.GetParentObjectGroup(parentFile);
					CommonFeatures.AddMarkingData(item, parent, true, true);
				};

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowFunctionTextEditor", msg);
		    }
	    }

	    private bool CanAddLookupTextObject()
	    {
			if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V1300_1))
			{
			    return false;
			}
		    var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(specFile);
	    }

	    /// <summary>
	    /// The selector works on a separate destination object. Only the chosen start and end row
	    /// indexes are copied onto source, which is then added under the group resolved at apply
	    /// time.
	    /// </summary>
	    private void AddLookupTextObject()
	    {
		    if(!this.CanAddLookupTextObject())
		    {
			    return;
		    }

		    var mgr = CommonFeatures.MarkingDataManager;
		    var parentFile = mgr.GetCurrentFile();
		    var source = new LookupTextObject();

		    using(var vm = new LookupTextRowIndexSelectorViewModel())
		    {
				var destination = new LookupTextObject();
			    vm.Initialize(parentFile, destination);
				vm.CheckPrecondition = () => {
                    // モードに応じて追加を禁止する。
                    return this.CanAddLookupTextObject();
				};
			    vm.ApplyRowIndexesAction = (start, end) =>
			    {
				    source.StartRowIndex = start;
				    source.EndRowIndex = end;

				    var item = source;
				    var parent = this.GetParentObjectGroup(parentFile);
				    CommonFeatures.AddMarkingData(item, parent, true, true);
			    };

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowLookupTextRowIndexSelector", msg);
		    }
	    }

	    private bool CanAddLogoObject()
	    {
		    var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(specFile);
	    }

	    /// <summary>
	    /// The chosen resource is captured in the callback, and the logo object is built only after
	    /// the selector closes. No selection, or a null object from LogoObjectHelper, adds nothing.
	    /// </summary>
	    private void AddLogoObject()
	    {
		    if(!this.CanAddLogoObject())
		    {
			    return;
		    }

		    var dataResource = (ResourceFile)null;
		    using(var vm = new LogoFileSelectorViewModel())
		    {
			    vm.InitializeContexts(new ThumbnailViewerViewModel());
			    vm.DefaultFileName = string.Empty;
			    vm.CheckPrecondition = () => {
				    return this.CanAddLogoObject();
			    };
			    vm.SelectFileAction = f => {
				    dataResource = f;
			    };

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowLogoFileSelector", msg);
		    }

			if(dataResource != null)
			{
				var logoObject = LogoObjectHelper.GetInstance().CreateNewObject(dataResource);
				if(logoObject != null)
				{
					var mgr = CommonFeatures.MarkingDataManager;
					var parentFile = mgr.GetCurrentFile();
					var parent = this.GetParentObjectGroup(parentFile);
					CommonFeatures.AddMarkingData(logoObject, parent, true, true);
				}
			}
	    }

	    /// <summary>
	    /// Requires barcode support. GS1-128 and Code128 kinds also need the Code128/GS1-128
	    /// feature. After that, the generic CanAddObject check decides.
	    /// </summary>
	    private bool CanAddBarcodeObject(BarcodeKind kind)
	    {
		    if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_BARCODE))
		    {
			    return false;
		    }
		    if(BarcodeKind.GS1128 == kind
			    && FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_CODE128_GS1128))
		    {
			    return false;
		    }
		    if(BarcodeKind.Code128 == kind
			    && FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_CODE128_GS1128))
		    {
			    return false;
		    }
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(markFile);
	    }

	    /// <summary>
	    /// A plain JAN/UPC (None) needs no Code128/GS1-128 feature, but any composite type does.
	    /// </summary>
	    private bool CanAddJanUpcObject(EANCodeObject.CompositeCodeType type)
	    {
		    // 複合化データを作成できる機能であることと、実際に作成されているのはJAN(EAN)であったり
		    // UPC(GS1-128)であるのかは無関係なので、機能フラグを見ず直結。
		    if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_CODE128_GS1128)
			    && (type != EANCodeObject.CompositeCodeType.None))
		    {
			    return false;
		    }
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(markFile);
	    }

	    /// <summary>
	    /// Without composite GS1 support, only the stacked, stacked omnidirectional, expanded and
	    /// expanded stacked types are allowed. Any other type needs NaviSmart_CompositeCode_UseGS1.
	    /// </summary>
	    private bool CanAddGS1DataBarObject(GS1DataBarObject.GS1DataBarType type)
	    {
		    if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_GS1DATABAR_1))
		    {
			    return false;
		    }
		    if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.NaviSmart_CompositeCode_UseGS1)
			    && (  (type != GS1DataBarObject.GS1DataBarType.Stacked)
				    && (type != GS1DataBarObject.GS1DataBarType.StackedOmnidirectional)
				    && (type != GS1DataBarObject.GS1DataBarType.Expanded)
				    && (type != GS1DataBarObject.GS1DataBarType.ExpandedStacked)))
		    {
			    return false;
		    }
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(markFile);
	    }

	    private void AddBarcodeObject(BarcodeKind kind)
	    {
		    if(!this.CanAddBarcodeObject(kind))
		    {
			    return;
		    }

		    this.AddBarcodeObjectCore(kind, null);
	    }

	    private void AddGs1DataBarObject(GS1DataBarObject.GS1DataBarType type)
	    {
		    if(!this.CanAddGS1DataBarObject(type))
		    {
			    return;
		    }

		    this.AddBarcodeObjectCore(BarcodeKind.GS1DataBar, type);
	    }

	    private void AddGS1128Object(EANCodeObject.CompositeCodeType type)
	    {
		    if(!this.CanAddBarcodeObject(BarcodeKind.Code128))
		    {
			    return;
		    }

		    this.AddBarcodeObjectCore(BarcodeKind.Code128, type);
	    }

	    private void AddJanUpcObject(EANCodeObject.CompositeCodeType type)
	    {
		    if(!this.CanAddJanUpcObject(type))
		    {
			    return;
		    }

		    this.AddBarcodeObjectCore(BarcodeKind.Jan, type);
	    }

	    /// <summary>
	    /// Creates the barcode for the kind and optional subtype, opens the text editor with both
	    /// plain and 2D input enabled and focus on the plain side, and adds the barcode on commit.
	    /// The message key depends on IsComposite, so composite codes open their own editor view.
	    /// </summary>
	    private void AddBarcodeObjectCore(BarcodeKind kind, object type)
	    {
		    var mgr = CommonFeatures.MarkingDataManager;
		    var parentFile = mgr.GetCurrentFile();
		    var sourceTmp = mgr.CreateNewObject(kind, type) as BarcodeObject;
		    var source = sourceTmp;

		    using(var vm = new BarcodeTextEditorViewModel())
		    {
				// targetにはItemBaseの派生型を指定しなければならない。MarkingObjectBaseでも機能しないため。
			    vm.Initialize(source, true, parentFile);
			    vm.AllowInputEditingText = true;
			    vm.AllowInputEditingTextFor2d = true;
			    vm.IsFocusTo2dSide = false;
				vm.CheckPrecondition = () => {
					return this.CanAddBarcodeObject(kind);
				};
				vm.CommitAction = () => {
					var item = source;
					var parent = this.GetParentObjectGroup(parentFile);
					CommonFeatures.AddMarkingData(item, parent, true, true);
				};

			    var msg2 = vm.IsComposite ? "MK_ShowCompositeCodeTextEditor" : "MK_ShowBarcodeTextEditor";
			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage(msg2, msg);
		    }
	    }

		private bool CanAddTrueTypeObject()
		{
			if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_TRUETYPE))
		    {
			    return false;
		    }
		    var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(specFile);
		}

	    /// <summary>
	    /// On commit, the object is flagged IsEditing and added under the resolved group. Its TTD
	    /// file is then generated, and its vectors are made inside a MakeVectorContext.
	    /// </summary>
	    private void AddTrueTypeObject()
	    {
		    if(!this.CanAddTrueTypeObject())
		    {
			    return;
		    }

		    var mgr = CommonFeatures.MarkingDataManager;
		    var parentFile = mgr.GetCurrentFile();
		    var sourceTmp = mgr.CreateNewObject(MarkingObjectType.TRUETYPE, null) as TrueTypeObject;
		    var source = sourceTmp;

		    using(var vm = new TrueTypeTextEditorViewModel())
		    {
				// targetにはItemBaseの派生型を指定しなければならない。MarkingObjectBaseでも機能しないため。
			    vm.Initialize(source, true, parentFile);
				vm.CheckPrecondition = () => {
					return this.CanAddTrueTypeObject();
				};
				vm.CommitAction = () => {
					var item = source;
					item.IsEditing = true;
					var parent = this.GetParentObjectGroup(parentFile);
					CommonFeatures.AddMarkingData(item, parent, true, true);

					TrueTypeVecHelper.GenerateTtdFile(item);

					using(new MakeVectorContext(CommonFeatures.MarkingDataManager))
					{
						VectorHelper.MakeVector(item);
					}
				};

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowTrueTypeTextEditor", msg);
		    }
	    }

	    private bool CanAddPointRad()
	    {
			if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V1250_1))
			{
				return false;
			}

			var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
			return this.CanAddObject(specFile);
		}

	    /// <summary>
	    /// Edits the first element of a new point radiation object. On OK, the edited copy is
	    /// copied into that element and the object is added under the parent group resolved when
	    /// the command started. A null edit info adds nothing.
	    /// </summary>
	    private void AddPointRad()
	    {
		    if(!this.CanAddPointRad())
		    {
			    return;
		    }

		    var pointRad = new PointRadiationObject();
			var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
			var parent = this.GetParentObjectGroup(specFile);
			var element = pointRad.Elements[0];

		    var preDel = new Func<bool>(() => {
				return this.CanAddPointRad();
		    });
		    var okDel = new Action<PointRadiationElementEditInfo>(editInfo => {
			    if(editInfo != null)
			    {
				    var source = editInfo.SourceItem;
				    source.CopyTo(element);
					CommonFeatures.AddMarkingData(pointRad, parent, true, true);
				}
		    });
		    using(var vm = new PointRadiationElementEditorViewModel())
			{
			    vm.Initialize(element, okDel, preDel);

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowPointRadiationElementEditor", msg);
		    }
	    }

	    private bool CanAddCustomShape()
	    {
			if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_FEATURE_V2000_1))
			{
				return false;
			}

			var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
			return this.CanAddObject(specFile);
		}

	    /// <summary>
	    /// Starts from a polyline element. On OK, a new custom shape object is built from the
	    /// edited element and added under the parent group found before the dialog opened.
	    /// </summary>
	    private void AddCustomShape()
	    {
		    if(!this.CanAddCustomShape())
		    {
			    return;
		    }

			var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
			var parent = this.GetParentObjectGroup(specFile);

			var primitiveElement = CustomShapeElement.CreateElement(CustomShapeType.PolyLine, null);

			var preDel = new Func<bool>(() => {
				return this.CanAddCustomShape();
			});
			var okDel = new Action<CustomShapeElementEditInfo>(editInfo => {
				if(editInfo != null)
				{
					var destination = new CustomShapeObject(editInfo.SourceItem);
					CommonFeatures.AddMarkingData(destination, parent, true, true);
				}
			});
			using(var vm = new CustomShapeElementEditorViewModel())
			{
				vm.Initialize(primitiveElement, okDel, preDel);

				var msg = new GenericInteractionMessage<object>(vm);
				this.RaiseMessage("MK_ShowCustomShapeElementEditor", msg);
			}
	    }

	    private bool CanAddFigure(FigureType type)
	    {
		    var enabledType = false;
			if(!enabledType)
		    {
			    return false;
		    }

		    var requiredType = false;
			switch(type)
			{
			case FigureType.PlatingMaskRing:
			case FigureType.BitMask:
				requiredType = true;
				break;
			}
		    if(!requiredType)
		    {
			    return false;
		    }

		    var specFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanAddObject(specFile);
		}

	    /// <summary>
	    /// Adds the figure immediately, without a dialog, under the resolved parent group.
	    /// </summary>
	    private void AddFigure(FigureType type)
	    {
		    if(!this.CanAddFigure(type))
		    {
			    return;
		    }

		    var mgr = CommonFeatures.MarkingDataManager;
			var parentFile = mgr.GetCurrentFile();
		    var sourceTmp = mgr.CreateNewObject(type, null) as Figure;
		    var item = sourceTmp;
			var parent = this.GetParentObjectGroup(parentFile);
		    CommonFeatures.AddMarkingData(item, parent, true, true);
	    }

	    /// <summary>
	    /// The registrable ids are discarded here; only whether any exist matters.
	    /// </summary>
	    private bool CanAddShape3D()
	    {
			var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
			var fooShapes = (IEnumerable<int>)null;
		    return this.InternalCanAddShape3D(markFile, ref fooShapes);
	    }

	    /// <summary>
	    /// Needs file editing rights, 3D view support and at least one free 3D shape id. The ids
	    /// are handed back through the ref parameter for AddShape3D.
	    /// </summary>
	    private bool InternalCanAddShape3D(MarkingFile markFile, ref IEnumerable<int> registrableIds)
	    {
		    if(!this.CanAddFileContents(markFile))
		    {
			    return false;
		    }

		    if(FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.EditFunction_3DViewMode))
		    {
			    return false;
		    }

		    registrableIds = markFile.GetRegistrableThreeDimensionalShapeIds();
		    if(registrableIds.IsNullOrEmpty())
		    {
				return false;
			}

		    return true;
	    }

	    /// <summary>
	    /// Proposes the first free id for the new shape. The precondition lambda re-runs the check
	    /// and, through the captured variable, refreshes registrableIds.
	    /// </summary>
	    private void AddShape3D(ThreeDimensionalShapeType shapeType)
	    {
		    var parentFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    var registrableIds = (IEnumerable<int>)null;
		    if(!this.InternalCanAddShape3D(parentFile, ref registrableIds))
		    {
			    return;
		    }

		    using(var vm = new RegistrableThreeDimensionalShapeSelectorViewModel())
		    {
			    var shapeId = registrableIds.First();
			    var shapeTmp = new ThreeDimensionalShape(parentFile, shapeId, shapeType);
			    var shape = shapeTmp;

			    vm.Initialize(shape);
				vm.CheckPrecondition = () => {
					return this.InternalCanAddShape3D(parentFile, ref registrableIds);
				};
				vm.ApplyAction = (editedShape) =>
			    {
					// The shape passed back by the dialog is what gets added to the file.
					CommonFeatures.AddShape3D(editedShape, parentFile);
			    };

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowRegistrableThreeDimensionalShapeSelector", msg);
		    }
	    }

	    /// <summary>
	    /// Base rule for adding anything: a current file, admin editing rights and no edit in
	    /// progress.
	    /// </summary>
	    private bool CanAddFileContents(MarkingFile file)
	    {
		    return (file != null) && CommonFeatures.CanEditByAdmin
			    && !MarkingDataCondition.GetInstance().IsEditing;
	    }

		/// <summary>
		/// Objects need a group. The file must have at least one, and GetParentObjectGroup must
		/// resolve one from the selection or the file.
		/// </summary>
		private bool CanAddObject(MarkingFile file)
	    {
		    if(!this.CanAddFileContents(file))
		    {
				return false;
		    }

		    var hasGroup = false;
		    foreach(var g in file.FindGroups())
		    {
			    hasGroup = true;
			    break;
		    }

		    if(!hasGroup)
		    {
				return false;
			}

			var specGroup = this.GetParentObjectGroup(file);
			return (specGroup != null);
	    }

		/// <summary>
		/// Picks the parent for new objects in this order: the first selected group, then the group
		/// of the first selected item that has one, then the file's first group. A null selection
		/// list gives null even when the file has groups.
		/// </summary>
		private ObjectGroup GetParentObjectGroup(MarkingFile file)
		{
			var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
			if(items == null)
			{
				return null;
			}

			var firstGroup = items.OfType<ObjectGroup>().FirstOrDefault();
			if(firstGroup != null)
			{
				return firstGroup;
			}

			foreach(var i in items)
			{
				var group = i.GetParent<ObjectGroup>();
				if(group != null)
				{
					return group;
				}
			}

			foreach(var g in file.FindGroups())
			{
				return g;
			}

			return null;
		}

	    #endregion // AddNewObject

	    #region ClipboardCommands

	    /// <summary>
	    /// Undo and redo are open to operators too. In operator mode the check uses
	    /// CanEditMarkerData(true) instead of admin rights.
	    /// </summary>
	    internal bool CanUndo()
	    {
		    var mgr = CommonFeatures.MarkingDataManager;
		    var allowOperator = CommonFeatures.MarkingDataManager.IsEditAsOperator;
		    var markFile = mgr.GetCurrentFile();
		    return this.CanEditFileContents(markFile, true, allowOperator) && CommonFeatures.UndoRedoManager.CanUndo;
	    }

	    internal void Undo()
	    {
		    if(!this.CanUndo())
		    {
			    return;
		    }

		    CommonFeatures.UndoRedoManager.Undo();
	    }

	    internal bool CanRedo()
	    {
		    var mgr = CommonFeatures.MarkingDataManager;
		    var allowOperator = CommonFeatures.MarkingDataManager.IsEditAsOperator;
		    var markFile = mgr.GetCurrentFile();
		    return this.CanEditFileContents(markFile, true, allowOperator) && CommonFeatures.UndoRedoManager.CanRedo;
	    }

	    internal void Redo()
	    {
		    if(!this.CanRedo())
		    {
			    return;
		    }

		    CommonFeatures.UndoRedoManager.Redo();
	    }

	    /// <summary>
	    /// In 2D, the selection must be all groups or all objects, and compatible groups are
	    /// allowed. In 3D, at least one shape must be selected in the page's own SelectionInfo3D.
	    /// </summary>
	    internal bool CanRemoveSelectedItems()
	    {
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, true, false))
		    {
			    return false;
		    }

		    if(!this.Is3dViewMode)
		    {
			    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
			    if(!this.CanEditSelectedItems(items, false))
			    {
				    return false;
			    }
		    }
		    else
		    {
			    var shapes = this.SelectionInfo3D?.SelectedShapes;
			    if((shapes == null) || !shapes.Any())
			    {
				    return false;
			    }
		    }

		    return true;
	    }

	    /// <summary>
	    /// Both branches pass a snapshot array to DeleteMarkingData instead of the live selection
	    /// collection.
	    /// </summary>
	    internal void RemoveSelectedItems()
	    {
		    if(!this.CanRemoveSelectedItems())
		    {
			    return;
		    }

		    if(!this.Is3dViewMode)
		    {
			    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems.ToArray();
			    CommonFeatures.DeleteMarkingData(items, true, true);
			    return;
		    }

		    var shapes = (this.SelectionInfo3D?.SelectedShapes ?? Enumerable.Empty<ThreeDimensionalShape>()).ToArray();
		    if(shapes.Any())
		    {
			    CommonFeatures.DeleteMarkingData(shapes, true, true);
		    }
	    }

	    /// <summary>
	    /// Clipboard operations are 2D only and, unlike delete, refuse selections that contain a
	    /// compatible-type group.
	    /// </summary>
	    internal bool CanCutSelectedItems()
	    {
		    if(this.Is3dViewMode)
		    {
			    return false;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, true, false))
		    {
			    return false;
		    }

		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
		    if(!this.CanEditSelectedItems(items, true))
		    {
			    return false;
		    }

		    return true;
	    }

	    /// <summary>
	    /// Copies first, then switches the action to Move and deletes the originals. The deep
	    /// copies kept by CopySelectedItems are what a later paste re-inserts.
	    /// </summary>
	    internal void CutSelectedItems()
	    {
		    if(!this.CanCutSelectedItems())
		    {
			    return;
		    }

		    this.CopySelectedItems();
		    this._currentPasteAction = PasteAction.Move;
		    this.RemoveSelectedItems();
	    }

	    internal bool CanCopySelectedItems()
	    {
		    if(this.Is3dViewMode)
		    {
			    return false;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, true, false))
		    {
			    return false;
		    }

		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
		    if(!this.CanEditSelectedItems(items, true))
		    {
			    return false;
		    }

		    return true;
	    }

	    internal void CopySelectedItems()
	    {
		    if(!this.CanCopySelectedItems())
		    {
			    return;
		    }

		    this._currentPasteAction = PasteAction.Copy;
		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems.ToArray();
		    // Deep copies are stored, so later edits to the originals do not change what gets
		    // pasted.
		    this._currentPasteItems = items.Select(i => DeepCopyHelper.DeepCopy<ItemBase>(i)).ToList();
	    }

	    /// <summary>
	    /// Needs clipboard content, editing rights and a target from PickupPasteTarget. For
	    /// example, copied objects with nothing selected paste into the file's first group.
	    /// </summary>
	    internal bool CanPasteSelectedItems()
	    {
		    if(this.Is3dViewMode)
		    {
			    return false;
		    }

		    if((this._currentPasteAction == PasteAction.None) || (this._currentPasteItems == null) || (0 >= this._currentPasteItems.Count))
		    {
			    return false;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, true, false))
		    {
			    return false;
		    }

		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
		    var target = this.PickupPasteTarget(this._currentPasteItems, items, markFile);
		    if(target == null)
		    {
			    return false;
		    }

		    return true;
	    }

	    /// <summary>
	    /// Copy pastes the stored copies, with the offset taken from the app config. Move pastes
	    /// them, then turns into Copy with fresh deep copies, so a second paste adds new items
	    /// rather than reusing the same instances. A LaserMarkerException clears the clipboard
	    /// before propagating.
	    /// </summary>
	    internal void PasteSelectedItems()
	    {
		    if(!this.CanPasteSelectedItems())
		    {
			    return;
		    }

		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    var target = this.PickupPasteTarget(this._currentPasteItems, items, markFile);
		    if(target == null)
		    {
			    return;
		    }

		    switch(this._currentPasteAction)
		    {
		    case PasteAction.Copy:
			    {
				    // A missing config counts as applying the offset. The fourth argument receives
				    // the inverse of this value.
				    var applyOffset = BasicAppConfigHelper.GetInstance().GetCurrent()?.IsApplyOffsetWhenCopied ?? true;
				    try
				    {
					    CommonFeatures.CopyMarkingData(this._currentPasteItems, target, false, !applyOffset);
				    }
				    catch(LaserMarkerException)
				    {
					    this.ClearPasteInfo();
					    throw;
				    }
			    }
			    break;

		    case PasteAction.Move:
			    {
				    try
				    {
					    CommonFeatures.CopyMarkingData(this._currentPasteItems, target, true, true);
				    }
				    catch(LaserMarkerException)
				    {
					    this.ClearPasteInfo();
					    throw;
				    }

				    // 移動後の再ペーストはコピーとして扱う。
				    this._currentPasteAction = PasteAction.Copy;
				    // New deep copies are made because the previous instances were just inserted
				    // into the file.
				    this._currentPasteItems = this._currentPasteItems.Select(i => DeepCopyHelper.DeepCopy<ItemBase>(i)).ToList();
			    }
			    break;

		    default:
			    break;
		    }
	    }

	    /// <summary>
	    /// The first paste item decides the target. A group pastes into the file. An object pastes
	    /// into the first selected group, into the parent group of a selected object, or otherwise
	    /// into the file's first group. Any other first item, or an empty list, gives null.
	    /// </summary>
	    private MarkingDataBase PickupPasteTarget(IEnumerable<ItemBase> pasteItems, IEnumerable<ItemBase> selectedItems, MarkingFile parentFile)
	    {
		    var target = (MarkingDataBase)null;
		    var firstPasteItem = pasteItems.FirstOrDefault();
		    if(firstPasteItem is ObjectGroup)
		    {
			    target = parentFile;
		    }
		    else if(firstPasteItem is MarkingObjectBase)
		    {
			    var firstSelected = (selectedItems != null) ? selectedItems.FirstOrDefault() : null;
			    if(firstSelected is ObjectGroup)
			    {
				    target = firstSelected;
			    }
			    else if(firstSelected is MarkingObjectBase)
			    {
				    target = firstSelected.GetParent<ObjectGroup>();
			    }
			    else
			    {
				    foreach(var g in parentFile.FindGroups())
				    {
					    target = g;
					    break;
				    }
			    }
		    }

		    return target;
	    }

	    private void ClearPasteInfo()
	    {
		    this._currentPasteAction = PasteAction.None;
		    this._currentPasteItems = null;
	    }

	    #endregion // ClipboardCommands

	    #region AlignObjects

	    public ICommand AlignObjectsCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<MarkingObjectAlignmentType>(ref this._alignObjectsCommand,
				    p => this.AlignObjects(p), p => { return this.CanAlignObjects(p); });
		    }
	    }

	    /// <summary>
	    /// Alignment depends on the 2D viewer's transform parameter, which is null in 3D mode or
	    /// without a viewer.
	    /// </summary>
	    private bool CanAlignObjectsForAll()
	    {
		    var transParam = this.GetTransformParameterResolved();
		    return AlignmentHelper.GetInstance().CanAlignObjectsForAll(transParam);
	    }

		/// <summary>
		/// Combines file editing rights, the overall alignment check and a per-type check against
		/// the viewer's tracker.
		/// </summary>
		private bool CanAlignObjects(MarkingObjectAlignmentType type)
	    {
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, false, false))
		    {
				return false;
		    }

		    var helper = AlignmentHelper.GetInstance();
		    var transParam = this.GetTransformParameterResolved();
			if(!helper.CanAlignObjectsForAll(transParam))
			{
                return false;
			}

		    var tracker = this.GetTrackerManagerResolved();
		    return helper.CanAlignObjects(type, tracker);
	    }

	    /// <summary>
	    /// Prefers the viewer's own data and undo managers, and falls back to the shared ones when
	    /// there is no viewer.
	    /// </summary>
	    private void AlignObjects(MarkingObjectAlignmentType type)
	    {
		    var tracker = this.GetTrackerManagerResolved();
		    var transParam = this.GetTransformParameterResolved();
		    var dataManager = this.MarkingObjectImages?.MyDataManager ?? CommonFeatures.MarkingDataManager;
		    var undoManager = this.MarkingObjectImages?.MyUndoManager ?? CommonFeatures.UndoRedoManager;

		    AlignmentHelper.GetInstance().AlignObjects(type, tracker, transParam, dataManager, undoManager);
	    }

	    private LmCore.MarkingEdit.TrackerManager GetTrackerManagerResolved()
	    {
		    return this.MarkingObjectImages?.CurrentTrackerManager;
	    }

	    private LmCore.Utility.CoordinateTransformParameter GetTransformParameterResolved()
	    {
		    return this.MarkingObjectImages?.CurrentTransformParameter;
	    }

	    #endregion // AlignObjects

	    #region Weight/IntervalCommands

	    public ICommand IncreaseBoldWeightCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._increaseBoldWeightCommand,
				    p => { this.IncreaseBoldWeight(); },
				    p => { return this.CanIncreaseBoldWeight(); });
		    }
	    }

	    public ICommand DecreaseBoldWeightCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._decreaseBoldWeightCommand,
				    p => { this.DecreaseBoldWeight(); },
				    p => { return this.CanDecreaseBoldWeight(); });
		    }
	    }

	    public ICommand IncreaseCharIntervalCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._increaseCharIntervalCommand,
				    p => { this.IncreaseCharInterval(); },
				    p => { return this.CanIncreaseCharInterval(); });
		    }
	    }

	    public ICommand DecreaseCharIntervalCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._decreaseCharIntervalCommand,
				    p => { this.DecreaseCharInterval(); },
				    p => { return this.CanDecreaseCharInterval(); });
		    }
	    }

	    public ICommand IncreaseLineIntervalCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._increaseLineIntervalCommand,
				    p => { this.IncreaseLineInterval(); },
				    p => { return this.CanIncreaseLineInterval(); });
		    }
	    }

	    public ICommand DecreaseLineIntervalCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand(ref this._decreaseLineIntervalCommand,
				    p => { this.DecreaseLineInterval(); },
				    p => { return this.CanDecreaseLineInterval(); });
		    }
	    }

	    #region Weight

	    /// <summary>
	    /// The weight and interval commands stay disabled until a machine model name is available.
	    /// The assert checks that the model's minimum does not exceed its maximum.
	    /// </summary>
	    private bool CanIncreaseBoldWeight()
	    {
		    var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelName();
		    if(string.IsNullOrEmpty(modelName))
		    {
			    return false;
		    }

		    var maximum = this.GetMaximumBoldWeight();
			Debug.Assert(this.GetMinimumBoldWeight() <= maximum, "bug?");

		    IEnumerable<Tuple<ItemBase, int>> foo;
		    return this.CanUpdateBoldWeights(this.GetIncreasedBoldWeight, maximum, out foo);
	    }

	    private void IncreaseBoldWeight()
	    {
		    var maximum = this.GetMaximumBoldWeight();
			Debug.Assert(this.GetMinimumBoldWeight() <= maximum, "bug?");

		    IEnumerable<Tuple<ItemBase, int>> candidates;
		    if(this.CanUpdateBoldWeights(this.GetIncreasedBoldWeight, maximum, out candidates))
		    {
			    this.UpdateBoldWeights(candidates);
		    }
	    }

	    private bool CanDecreaseBoldWeight()
	    {
		    var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelName();
		    if(string.IsNullOrEmpty(modelName))
		    {
			    return false;
		    }

		    var minimum = this.GetMinimumBoldWeight();

		    IEnumerable<Tuple<ItemBase, int>> foo;
		    return this.CanUpdateBoldWeights(this.GetDecreasedBoldWeight, minimum, out foo);
	    }

	    private void DecreaseBoldWeight()
	    {
		    var minimum = this.GetMinimumBoldWeight();

		    IEnumerable<Tuple<ItemBase, int>> candidates;
		    if(this.CanUpdateBoldWeights(this.GetDecreasedBoldWeight, minimum, out candidates))
		    {
			    this.UpdateBoldWeights(candidates);
		    }
	    }

	    /// <summary>
	    /// Computes the new bold weight for each selected text or lookup text and keeps only those
	    /// that would change. It returns false with empty candidates when editing is blocked, the
	    /// selection is empty or contains non-text items, or nothing would change.
	    /// </summary>
	    private bool CanUpdateBoldWeights(Func<int, int, int, int, int> calculator, int extremum, out IEnumerable<Tuple<ItemBase, int>> candidates)
	    {
		    if(calculator == null)
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, false, false))
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
		    if(!this.CanEditSelectedTextItems(items))
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var contexts = new List<Tuple<ItemBase, int>>();
		    foreach(var item in items)
		    {
			    var current = 0;
			    var updated = 0;
			    if(item is TextObject textObj)
			    {
				    current = textObj.BoldWeight;
				    updated = calculator(current, textObj.TextLineWidth, textObj.BoldFillPitch, extremum);
			    }
			    else
			    {
				    if(item is LookupTextObject lookupObj)
				    {
					    current = lookupObj.BoldWeight;
					    updated = calculator(current, lookupObj.TextLineWidth, lookupObj.BoldFillPitch, extremum);
				    }
			    }

			    if(current != updated)
			    {
				    contexts.Add(Tuple.Create(item, updated));
			    }
		    }

		    if(0 >= contexts.Count)
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    candidates = contexts;
		    return true;
	    }

	    /// <summary>
	    /// Maps each original to a clone carrying the new value, then applies them all in one
	    /// UpdateMarkingData call.
	    /// </summary>
	    private void UpdateBoldWeights(IEnumerable<Tuple<ItemBase, int>> candidates)
	    {
		    var updateTargets = new Dictionary<MarkingDataBase, MarkingDataBase>();
		    foreach(var c in candidates)
		    {
			    var item = c.Item1;
			    var bold = c.Item2;
			    if(item is TextObject textObj)
			    {
				    var textUpdated = textObj.CreateClone();
				    textUpdated.BoldWeight = bold;
				    updateTargets.Add(item, textUpdated);
			    }
			    else if(item is LookupTextObject lookupObj)
			    {
				    var lookupUpdated = lookupObj.CreateClone();
				    lookupUpdated.BoldWeight = bold;
				    updateTargets.Add(item, lookupUpdated);
			    }
		    }

		    if(0 < updateTargets.Count)
		    {
				CommonFeatures.UpdateMarkingData(updateTargets, true, true, false);
		    }
	    }

	    /// <summary>
	    /// Bold weights step up from textLineWidth in units of boldFillPitch. The current step
	    /// index is derived, one is added, and the result is capped at maximum. With width 4, pitch
	    /// 2 and weight 6, the index is 2, then 3, giving 4 + 2*2 = 8. Weight 7 also gives 8
	    /// because the division floors. Pitch 0 gives textLineWidth.
	    /// </summary>
	    private int GetIncreasedBoldWeight(int boldWeight, int textLineWidth, int boldFillPitch, int maximum)
	    {
		    var specIndex = 1;
			if(0 != boldFillPitch)
			{
				specIndex = ((boldWeight - textLineWidth) / boldFillPitch) + 1;
			}

			// Indices below 1 restart at index 2. For example, weight 2 with width 4 and pitch 2
			// gives index 0, then 2, so the result is 6.
			specIndex = (1 <= specIndex) ? (specIndex + 1) : (2);

			Debug.Assert(1 <= specIndex, $"bug?{specIndex}");
			var bold = ((specIndex - 1) * boldFillPitch) + textLineWidth;
		    return Math.Min(maximum, bold);
	    }

	    /// <summary>
	    /// Steps one index down when the index is 3 or more. Otherwise the result is 0, which
	    /// Math.Max raises to minimum. With width 4 and pitch 2, weight 8 gives index 3, then 2, so
	    /// 6; weight 6 gives index 2, so the result is minimum.
	    /// </summary>
	    private int GetDecreasedBoldWeight(int boldWeight, int textLineWidth, int boldFillPitch, int minimum)
	    {
		    var specIndex = 1;
			if(0 != boldFillPitch)
			{
				specIndex = ((boldWeight - textLineWidth) / boldFillPitch) + 1;
			}

			var bold = 0;	// 負数を避ける。
			if(3 <= specIndex)
			{
				specIndex = specIndex - 1;

				Debug.Assert(1 <= specIndex, $"bug?{specIndex}");
				bold = ((specIndex - 1) * boldFillPitch) + textLineWidth;
			}
		    return Math.Max(minimum, bold);
	    }

		/// <summary>
		/// The limits come from the current machine parameters through the service locator.
		/// </summary>
		private int GetMaximumBoldWeight()
		{
			var markParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			return markParam.TextBoldWeightMax;
	    }

		private int GetMinimumBoldWeight()
		{
			var markParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			return markParam.TextBoldWeightMin;
	    }

	    #endregion // Weight

	    #region CharInterval

	    private bool CanIncreaseCharInterval()
	    {
		    var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelName();
		    if(string.IsNullOrEmpty(modelName))
		    {
			    return false;
		    }

		    var maximum = this.GetMaximumCharInterval();
			Debug.Assert(this.GetMinimumCharInterval() <= maximum, "bug?");

		    IEnumerable<Tuple<ItemBase, int>> foo;
		    return this.CanUpdateCharIntervals(this.GetIncreasedCharInterval, maximum, out foo);
	    }

	    private void IncreaseCharInterval()
	    {
		    var maximum = this.GetMaximumCharInterval();
			Debug.Assert(this.GetMinimumCharInterval() <= maximum, "bug?");

		    IEnumerable<Tuple<ItemBase, int>> candidates;
		    if(this.CanUpdateCharIntervals(this.GetIncreasedCharInterval, maximum, out candidates))
		    {
			    this.UpdateCharIntervals(candidates);
		    }
	    }

	    private bool CanDecreaseCharInterval()
	    {
		    var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelName();
		    if(string.IsNullOrEmpty(modelName))
		    {
			    return false;
		    }

		    var minimum = this.GetMinimumCharInterval();

		    IEnumerable<Tuple<ItemBase, int>> foo;
		    return this.CanUpdateCharIntervals(this.GetDecreasedCharInterval, minimum, out foo);
	    }

	    private void DecreaseCharInterval()
	    {
		    var minimum = this.GetMinimumCharInterval();

		    IEnumerable<Tuple<ItemBase, int>> candidates;
		    if(this.CanUpdateCharIntervals(this.GetDecreasedCharInterval, minimum, out candidates))
		    {
			    this.UpdateCharIntervals(candidates);
		    }
	    }

	    /// <summary>
	    /// Works like the bold weight check, with one extra rule: every selected text must pass
	    /// CanEditCharIntervals.
	    /// </summary>
	    private bool CanUpdateCharIntervals(Func<int, int, int, int> calculator, int extremum, out IEnumerable<Tuple<ItemBase, int>> candidates)
	    {
		    if(calculator == null)
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, false, false))
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
		    if(!this.CanEditSelectedTextItems(items))
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    if(!this.CanEditCharIntervals(items))
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var contexts = new List<Tuple<ItemBase, int>>();
		    foreach(var item in items)
		    {
			    var current = 0;
			    var updated = 0;
			    if(item is TextObject textObj)
			    {
				    current = textObj.CharInterval;
				    updated = calculator(current, textObj.CharWidth, extremum);
			    }
			    else
			    {
				    if(item is LookupTextObject lookupObj)
				    {
					    current = lookupObj.CharInterval;
					    updated = calculator(current, lookupObj.CharWidth, extremum);
				    }
			    }

			    if(current != updated)
			    {
				    contexts.Add(Tuple.Create(item, updated));
			    }
		    }

		    if(0 >= contexts.Count)
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    candidates = contexts;
		    return true;
	    }

	    private void UpdateCharIntervals(IEnumerable<Tuple<ItemBase, int>> candidates)
	    {
		    var updateTargets = new Dictionary<MarkingDataBase, MarkingDataBase>();
		    foreach(var c in candidates)
		    {
			    var item = c.Item1;
			    var charInterval = c.Item2;
			    if(item is TextObject textObj)
			    {
				    var textUpdated = textObj.CreateClone();
				    textUpdated.CharInterval = charInterval;
				    updateTargets.Add(item, textUpdated);
			    }
			    else if(item is LookupTextObject lookupObj)
			    {
				    var lookupUpdated = lookupObj.CreateClone();
				    lookupUpdated.CharInterval = charInterval;
				    updateTargets.Add(item, lookupUpdated);
			    }
		    }

		    if(0 < updateTargets.Count)
		    {
				CommonFeatures.UpdateMarkingData(updateTargets, true, true, false);
		    }
	    }

	    /// <summary>
	    /// The step is a tenth of the character width, rounded up: width 25 gives 3, and any width
	    /// from 1 to 10 gives 1. The result is capped at maximum. For example, interval 10, width
	    /// 25 and maximum 12 give 12.
	    /// </summary>
	    private int GetIncreasedCharInterval(int charInterval, int charWidth, int maximum)
	    {
		    // cell 1 / 10 divideの商を切り上げ、
		    // でも、(0, 1, 2, 3, 4, 5, 6, 7, 8, 9)の商はすべて0なので、
		    // "商がゼロだから加算ゼロ"となる可能性を考え(1, 1, 1, 1, 1, 1, 1, 1, 1, 1)。
		    var rate = (int)Math.Ceiling(charWidth * 0.1);
			Debug.Assert(1 <= rate, $"bug?{rate}");

			var interval = charInterval + rate;
		    return Math.Min(maximum, interval);
	    }

	    /// <summary>
	    /// Subtracts the same step as the increase and floors the result at minimum. For example,
	    /// interval 5, width 25 and minimum 0 give 2.
	    /// </summary>
	    private int GetDecreasedCharInterval(int charInterval, int charWidth, int minimum)
	    {
		    // cell 1 / 10 divideの商を切り上げ、
		    // でも、(0, 1, 2, 3, 4, 5, 6, 7, 8, 9)の商はすべて0なので、
		    // "商がゼロだから加算ゼロ"となる可能性を考え(1, 1, 1, 1, 1, 1, 1, 1, 1, 1)。
		    var rate = (int)Math.Ceiling(charWidth * 0.1);
			Debug.Assert(1 <= rate, $"bug?{rate}");

			var interval = charInterval - rate;
		    return Math.Max(minimum, interval);
	    }

		private int GetMaximumCharInterval()
		{
			var markParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			return markParam.TextCharIntervalMax;
	    }

		private int GetMinimumCharInterval()
		{
			var markParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			return markParam.TextCharIntervalMin;
	    }

	    #endregion // CharInterval

	    #region LineInterval

	    private bool CanIncreaseLineInterval()
	    {
		    var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelName();
		    if(string.IsNullOrEmpty(modelName))
		    {
			    return false;
		    }

		    var maximum = this.GetMaximumLineInterval();
			Debug.Assert(this.GetMinimumLineInterval() <= maximum, "bug?");

		    IEnumerable<Tuple<ItemBase, int>> foo;
		    return this.CanUpdateLineIntervals(this.GetIncreasedLineInterval, maximum, out foo);
	    }

	    private void IncreaseLineInterval()
	    {
		    var maximum = this.GetMaximumLineInterval();
			Debug.Assert(this.GetMinimumLineInterval() <= maximum, "bug?");

		    IEnumerable<Tuple<ItemBase, int>> candidates;
		    if(this.CanUpdateLineIntervals(this.GetIncreasedLineInterval, maximum, out candidates))
		    {
			    this.UpdateLineIntervals(candidates);
		    }
	    }

	    private bool CanDecreaseLineInterval()
	    {
		    var modelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelName();
		    if(string.IsNullOrEmpty(modelName))
		    {
			    return false;
		    }

		    var minimum = this.GetMinimumLineInterval();

		    IEnumerable<Tuple<ItemBase, int>> foo;
		    return this.CanUpdateLineIntervals(this.GetDecreasedLineInterval, minimum, out foo);
	    }

	    private void DecreaseLineInterval()
	    {
		    var minimum = this.GetMinimumLineInterval();

		    IEnumerable<Tuple<ItemBase, int>> candidates;
		    if(this.CanUpdateLineIntervals(this.GetDecreasedLineInterval, minimum, out candidates))
		    {
			    this.UpdateLineIntervals(candidates);
		    }
	    }

	    /// <summary>
	    /// Line intervals take their step from CharHeight and have no shape restriction.
	    /// </summary>
	    private bool CanUpdateLineIntervals(Func<int, int, int, int> calculator, int extremum, out IEnumerable<Tuple<ItemBase, int>> candidates)
	    {
		    if(calculator == null)
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    if(!this.CanEditFileContents(markFile, false, false))
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var items = CommonFeatures.MarkingDataManager.SelectionInfo.SelectedItems;
		    if(!this.CanEditSelectedTextItems(items))
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    var contexts = new List<Tuple<ItemBase, int>>();
		    foreach(var item in items)
		    {
			    var current = 0;
			    var updated = 0;
			    if(item is TextObject textObj)
			    {
				    current = textObj.LineInterval;
				    updated = calculator(current, textObj.CharHeight, extremum);
			    }
			    else
			    {
				    if(item is LookupTextObject lookupObj)
				    {
					    current = lookupObj.LineInterval;
					    updated = calculator(current, lookupObj.CharHeight, extremum);
				    }
			    }

			    if(current != updated)
			    {
				    contexts.Add(Tuple.Create(item, updated));
			    }
		    }

		    if(0 >= contexts.Count)
		    {
				candidates = Enumerable.Empty<Tuple<ItemBase, int>>();
			    return false;
		    }

		    candidates = contexts;
		    return true;
	    }

	    private void UpdateLineIntervals(IEnumerable<Tuple<ItemBase, int>> candidates)
	    {
		    var updateTargets = new Dictionary<MarkingDataBase, MarkingDataBase>();
		    foreach(var c in candidates)
		    {
			    var item = c.Item1;
			    var lineInterval = c.Item2;
			    if(item is TextObject textObj)
			    {
				    var textUpdated = textObj.CreateClone();
				    textUpdated.LineInterval = lineInterval;
				    updateTargets.Add(item, textUpdated);
			    }
			    else if(item is LookupTextObject lookupObj)
			    {
				    var lookupUpdated = lookupObj.CreateClone();
				    lookupUpdated.LineInterval = lineInterval;
				    updateTargets.Add(item, lookupUpdated);
			    }
		    }

		    if(0 < updateTargets.Count)
		    {
				CommonFeatures.UpdateMarkingData(updateTargets, true, true, false);
		    }
	    }

	    /// <summary>
	    /// The step is a tenth of the character height, rounded up. Height 30 gives 3, so interval
	    /// 5 becomes 8, capped at maximum.
	    /// </summary>
	    private int GetIncreasedLineInterval(int lineInterval, int charHeight, int maximum)
	    {
		    // cell 1 / 10 divideの商を切り上げ、
		    // でも、(0, 1, 2, 3, 4, 5, 6, 7, 8, 9)の商はすべて0なので、
		    // "商がゼロだから加算ゼロ"となる可能性を考え(1, 1, 1, 1, 1, 1, 1, 1, 1, 1)。
		    var rate = (int)Math.Ceiling(charHeight * 0.1);
			Debug.Assert(1 <= rate, $"bug?{rate}");

			var interval = lineInterval + rate;
		    return Math.Min(maximum, interval);
	    }

	    /// <summary>
	    /// Example: interval 2, height 30 and minimum 0 give 2 - 3 = -1, which is raised to 0.
	    /// </summary>
	    private int GetDecreasedLineInterval(int lineInterval, int charHeight, int minimum)
	    {
		    // cell 1 / 10 divideの商を切り上げ、
		    // でも、(0, 1, 2, 3, 4, 5, 6, 7, 8, 9)の商はすべて0なので、
		    // "商がゼロだから加算ゼロ"となる可能性を考え(1, 1, 1, 1, 1, 1, 1, 1, 1, 1)。
		    var rate = (int)Math.Ceiling(charHeight * 0.1);
			Debug.Assert(1 <= rate, $"bug?{rate}");

			var interval = lineInterval - rate;
		    return Math.Max(minimum, interval);
	    }

		private int GetMaximumLineInterval()
		{
			var markParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			return markParam.TextLineIntervalMax;
	    }

		private int GetMinimumLineInterval()
		{
			var markParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
			return markParam.TextLineIntervalMin;
	    }

	    #endregion // LineInterval

	    #endregion // Weight/IntervalCommands

	    /// <summary>
	    /// Shared gate for the edit commands: a file must be open and no edit may be in progress.
	    /// With allowOperator, the right comes from CanEditMarkerData(true); otherwise it comes
	    /// from admin rights. Commands that have shortcut keys are also blocked while a tracker is
	    /// being operated.
	    /// </summary>
	    private bool CanEditFileContents(MarkingFile file, bool hasShortcutKey, bool allowOperator)
	    {
		    if((file == null) || MarkingDataCondition.GetInstance().IsEditing)
		    {
			    return false;
		    }

		    if(!allowOperator)
		    {
			    if(!CommonFeatures.CanEditByAdmin)
			    {
				    return false;
			    }
		    }
			else
		    {
			    if(!CommonFeatures.CanEditMarkerData(true))
			    {
				    return false;
			    }
		    }

		    if(hasShortcutKey && CommonFeatures.IsDointOperateTracker)
		    {
			    return false;
		    }

		    return true;
	    }

		/// <summary>
		/// Rejects an empty selection and a mix of groups and objects. With rejectCompatibleGroup
		/// set, it also rejects any group whose type IsCompatible.
		/// </summary>
		private bool CanEditSelectedItems(IEnumerable<ItemBase> selectedItems, bool rejectCompatibleGroup)
		{
			if((selectedItems != null) && (0 >= selectedItems.Count()))
			{
				return false;
			}

			var allGroup = selectedItems.All(i => i is ObjectGroup);
			var allObject = selectedItems.All(i => i is MarkingObjectBase);
			var onlyGroupOrObject = allGroup || allObject;
			if(!onlyGroupOrObject)
			{
				return false;
			}

			if(rejectCompatibleGroup)
			{
				var isCompatibleGroup = selectedItems.OfType<ObjectGroup>().Any(g => g.Type.IsCompatible());
				if(isCompatibleGroup)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Accepts only selections made up solely of text and lookup text objects.
		/// </summary>
		private bool CanEditSelectedTextItems(IEnumerable<ItemBase> selectedItems)
		{
			if((selectedItems != null) && (0 >= selectedItems.Count()))
			{
				return false;
			}

			var allSelects = selectedItems.All(i => ((i is TextObject) || (i is LookupTextObject)));
			if(!allSelects)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Refuses the whole selection when any text or lookup text has the Straight or ArcOutward
		/// shape. Items of other types are passed over.
		/// </summary>
		private bool CanEditCharIntervals(IEnumerable<ItemBase> selectedItems)
		{
			if((selectedItems != null) && (0 >= selectedItems.Count()))
			{
				return false;
			}

			foreach(var item in selectedItems)
			{
				if(item is TextObject text)
				{
					if((text.Shape == TextShape.Straight) || (text.Shape == TextShape.ArcOutward))
					{
						return false;
					}

					continue;
				}

				if(item is LookupTextObject lookupText)
				{
					if((lookupText.Shape == TextShape.Straight) || (lookupText.Shape == TextShape.ArcOutward))
					{
						return false;
					}
				}
			}

			return true;
		}

	    #endregion // EditCommands

	    #region EditUpdateCommands

	    /// <summary>
	    /// These commands are invoked from property rows. Each takes an
	    /// EditingPropertyCommandParameter and resolves the edited object through the single
	    /// IPropertyEditHandler among Contents.
	    /// </summary>
	    public ICommand ShowItemNameEditorCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this._showItemNameEditorCommand,
				    p => { this.ShowItemNameEditor(p); },
				    p => { return this.CanShowItemNameEditor(p); });
		    }
	    }

	    public ICommand ShowLogoFileSelectorCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this._showLogoFileSelectorCommand,
				    p => { this.ShowLogoFileSelector(p); },
				    p => { return this.CanShowLogoFileSelector(p); });
		    }
	    }

	    public ICommand ShowStepRepeatEditorCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this._showStepRepeatEditorCommand,
				    p => { this.ShowStepRepeatEditor(p); },
				    p => { return this.CanShowStepRepeatEditor(p); });
		    }
	    }

	    public ICommand ShowFunctionTextEditorCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this._showFunctionTextEditorCommand,
				    p => { this.ShowFunctionTextEditor(p); },
				    p => { return this.CanShowFunctionTextEditor(p); });
		    }
	    }

	    public ICommand ShowLookupTextRowIndexSelectorCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this._showLookupTextRowIndexSelectorCommand,
				    p => { this.ShowLookupTextRowIndexSelector(p); },
				    p => { return this.CanShowLookupTextRowIndexSelector(p); });
		    }
	    }

	    public ICommand ShowPatternCodeSelectorCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this._showPatternCodeSelectorCommand,
				    p => { this.ShowPatternCodeSelector(p); },
				    p => { return this.CanShowPatternCodeSelector(p); });
		    }
	    }

	    public ICommand UpdateDxfLayerCommand
	    {
		    get
		    {
			    return this.CreateRelayCommand<UpdateDxfLayerCommandParameter>(ref this._updateDxfLayerCommand,
				    p => { this.UpdateDxfLayer(p); },
				    p => { return this.CanUpdateDxfLayer(p); });
		    }
	    }

	    /// <summary>
	    /// Requires a writable property descriptor, exactly one property edit handler, and a target
	    /// the handler may edit, which is either a 2D item or a 3D shape.
	    /// </summary>
	    private bool CanShowItemNameEditor(EditingPropertyCommandParameter parameter)
	    {
		    if((parameter == null) || (parameter.PropertyDescriptor == null) || parameter.PropertyDescriptor.IsReadOnly)
		    {
			    return false;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return false;
		    }

		    var instance = editorVm.GetTargetInstance(parameter.Instance);
		    if(instance == null)
		    {
			    return false;
		    }

		    if(instance is ItemBase instance2d)
		    {
			    return editorVm.CanEditProperty(instance2d);
		    }

			if(instance is ThreeDimensionalShape instance3d)
			{
				return editorVm.CanEditProperty(instance3d);
			}

		    return false;
	    }

	    /// <summary>
	    /// The label differs for groups, other 2D items and 3D shapes.
	    /// </summary>
	    private void ShowItemNameEditor(EditingPropertyCommandParameter parameter)
	    {
		    if(!this.CanShowItemNameEditor(parameter))
		    {
			    return;
		    }

		    var vm = this.Contents.OfType<IPropertyEditHandler>().SingleOrDefault();
		    var instance2d = vm.GetTargetInstance(parameter.Instance) as ItemBase;
		    var instance3d = vm.GetTargetInstance(parameter.Instance) as ThreeDimensionalShape;
		    if(instance2d != null)
		    {
			    var source = instance2d;
			    var desc = (source is ObjectGroup) ? LmResources.RES_ObjectGroupName : LmResources.RES_ObjectName;
			    this.InternalShowItemNameEditor(source, desc);
		    }
			else if(instance3d != null)
			{
				var source = instance3d;
				var desc = LmResources.RES_ThreeDimensionalShapeName;
				this.InternalShowItemNameEditor(source, desc);
			}
	    }

	    /// <summary>
	    /// Invalid names are rejected with the validator's message and rolled back to the original
	    /// name. An accepted name is applied as a clone through UpdateMarkingData. A
	    /// LaserMarkerException marks the result as failed with its message instead of propagating.
	    /// </summary>
	    private void InternalShowItemNameEditor(MarkingDataBase source, string description)
	    {
		    if(source == null)
		    {
			    return;
		    }

		    var defaultName = source.Name;
		    using(var vm = new SimpleTextEditorViewModel(description))
		    {
			    vm.InputText = defaultName;
			    vm.ValidateText = (result) =>
			    {
				    var errorMessage = string.Empty;
				    if(!StringHelper.CheckValidObjectName(result.InputText, out errorMessage))
				    {
					    result.ErrorMessage = errorMessage;
					    result.IsRollback = true;
					    result.RollbackText = defaultName;
					    result.IsValid = false;
				    }
				    else
				    {
					    result.IsValid = true;
				    }
			    };
			    vm.CheckPrecondition = () => {
				    return !MarkingDataCondition.GetInstance().IsEditing;
			    };
			    vm.EditCommand = (result) =>
			    {
					try
					{
						// A null input becomes an empty name.
						var newName = result.InputText ?? string.Empty;
						var newItem = source.CreateClone();
						newItem.Name = newName;
						var updates = new Dictionary<MarkingDataBase, MarkingDataBase>(){ { source, newItem } };
						CommonFeatures.UpdateMarkingData(updates, true, true, false);
					}
					catch(LaserMarkerException e)
					{
						result.IsFailed = true;
						result.ErrorMessage = e.Message;
					}
			    };
			    var msg = new GenericInteractionMessage<object>(vm);
			    MessengerHelper.Raise("MK_ShowSimpleTextEditor", msg);
		    }
	    }

	    private bool CanShowLogoFileSelector(EditingPropertyCommandParameter parameter)
	    {
		    if((parameter == null) || (parameter.PropertyDescriptor == null))
		    {
			    return false;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return false;
		    }

		    var instance = editorVm.GetTargetInstance(parameter.Instance) as LogoObject;
		    if(instance == null)
		    {
			    return false;
		    }

		    return editorVm.CanEditProperty(instance);
	    }

	    /// <summary>
	    /// The current resource key pre-selects the file. After the selector closes,
	    /// LogoObjectHelper turns the choice into property updates, which are committed only when
	    /// there are any.
	    /// </summary>
	    private void ShowLogoFileSelector(EditingPropertyCommandParameter parameter)
	    {
		    if(!this.CanShowLogoFileSelector(parameter))
		    {
			    return;
		    }

		    var editorVm = this.Contents.OfType<IPropertyEditHandler>().SingleOrDefault();
		    var source = editorVm.GetTargetInstance(parameter.Instance) as LogoObject;
		    if(source == null)
		    {
			    return;
		    }

		    var newResourceFile = (ResourceFile)null;
		    using(var vm = new LogoFileSelectorViewModel())
		    {
			    vm.InitializeContexts(new ThumbnailViewerViewModel());
			    vm.DefaultFileName = source.DataResourceKey;
			    vm.CheckPrecondition = () =>
			    {
				    return this.CanEditLogoObject();
			    };
			    vm.SelectFileAction = (file) =>
			    {
				    newResourceFile = file;
			    };

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowLogoFileSelector", msg);
		    }

		    if (newResourceFile != null)
		    {
				var updated = source.CreateClone();
				var updates = LogoObjectHelper.GetInstance().UpdateDataResourceKey(source, updated, newResourceFile);
				if(0 < updates.Count())
				{
					editorVm.CommitPropertyValues(source, updates, true);
				}
			}
	    }

	    private bool CanEditLogoObject()
	    {
		    var markFile = CommonFeatures.MarkingDataManager.GetCurrentFile();
		    return this.CanEditFileContents(markFile, false, false);
	    }

	    /// <summary>
	    /// Only groups that carry a step-repeat setting qualify.
	    /// </summary>
	    private bool CanShowStepRepeatEditor(EditingPropertyCommandParameter parameter)
	    {
		    if((parameter == null) || (parameter.PropertyDescriptor == null))
		    {
			    return false;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return false;
		    }

		    var instance = editorVm.GetTargetInstance(parameter.Instance) as ObjectGroup;
		    if(instance == null)
		    {
			    return false;
		    }

		    var repeatSetting = instance.FindRepeatSetting();
		    if(repeatSetting == null)
		    {
			    return false;
		    }

		    return editorVm.CanEditProperty(instance);
	    }

	    /// <summary>
	    /// The step-repeat editor receives the setting found on the group. This method commits
	    /// nothing itself.
	    /// </summary>
	    private void ShowStepRepeatEditor(EditingPropertyCommandParameter parameter)
	    {
		    if(!this.CanShowStepRepeatEditor(parameter))
		    {
			    return;
		    }

		    var editorVm = this.Contents.OfType<IPropertyEditHandler>().SingleOrDefault();
		    var instance = editorVm.GetTargetInstance(parameter.Instance) as ObjectGroup;
		    var repeatSetting = instance?.FindRepeatSetting();
		    if(repeatSetting == null)
		    {
			    return;
		    }

		    using(var vm = new StepRepeatEditorViewModel())
		    {
			    vm.Initialize(repeatSetting);

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowStepRepeatEditor", msg);
		    }
	    }

	    private bool CanShowFunctionTextEditor(EditingPropertyCommandParameter parameter)
	    {
		    if((parameter == null) || (parameter.PropertyDescriptor == null) || parameter.PropertyDescriptor.IsReadOnly)
		    {
			    return false;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return false;
		    }

		    var prop = editorVm.GetTargetInstance(parameter.Instance) as IFunctionTextHandler;
		    if(prop == null)
		    {
			    return false;
		    }

		    return editorVm.CanEditProperty(prop);
	    }

	    /// <summary>
	    /// Opens the editor that matches the object type on a clone, and commits changed properties
	    /// through the edit handler. TrueType commits data and font family; barcodes commit data,
	    /// or data plus composite data; plain text commits data and font. Any other handler commits
	    /// the edited property's value. Nothing is written unless the editor runs CommitAction.
	    /// </summary>
	    private void ShowFunctionTextEditor(EditingPropertyCommandParameter parameter)
	    {
		    if(!this.CanShowFunctionTextEditor(parameter))
		    {
			    return;
		    }

		    var editorVm = this.Contents.OfType<IPropertyEditHandler>().SingleOrDefault();
		    var source = editorVm.GetTargetInstance(parameter.Instance) as IFunctionTextHandler;
		    if(source == null)
		    {
			    return;
		    }

		    // The owning file is found through the parent chain. It is null for handlers that are
		    // not marking objects.
		    var markFile = (source as MarkingObjectBase)?.GetParent<MarkingFile>();
		    var cloned = source.CreateClone();
		    var descriptor = parameter.PropertyDescriptor;
		    if(source is TrueTypeObject sourceTrueType)
		    {
			    using(var vm = new TrueTypeTextEditorViewModel())
			    {
					vm.Initialize(cloned, false, markFile);
					vm.CheckPrecondition = () =>
					{
						return !MarkingDataCondition.GetInstance().IsEditing;
					};
					vm.CommitAction = () =>
					{
						var propData = PropertyNameHelper.GetPropertyDescriptor(sourceTrueType, nameof(sourceTrueType.Data));
						var valueData = (cloned as TrueTypeObject).Data;
						var propFontFamilyName = PropertyNameHelper.GetPropertyDescriptor(sourceTrueType, nameof(sourceTrueType.FontFamilyName));
						var valueFontFamilyName = (cloned as TrueTypeObject).FontFamilyName;
						var attributes = new List<Tuple<PropertyDescriptor, object>>(){ Tuple.Create(propData, (object)valueData), Tuple.Create(propFontFamilyName, (object)valueFontFamilyName) };
						editorVm?.CommitPropertyValues(source, attributes, false);
				    };

				    var msg = new GenericInteractionMessage<object>(vm);
				    this.RaiseMessage("MK_ShowTrueTypeTextEditor", msg);
			    }
		    }
			else if(source is BarcodeObject)
			{
				using(var vm = new BarcodeTextEditorViewModel())
				{
					vm.Initialize(cloned, false, markFile);
					vm.AllowInputEditingText = true;
					vm.AllowInputEditingTextFor2d = true;

					// When the dialog was opened from the CompositeData row, focus starts on the
					// 2D side.
					var isHookedFromComposite = false;
					if(source is IFunctionTextHandlerComposite2D)
					{
						isHookedFromComposite = (descriptor.Name == nameof(IFunctionTextHandlerComposite2D.CompositeData));
						vm.IsFocusTo2dSide = isHookedFromComposite;

						// For a name-filtered instance, an input side is disabled when its
						// property is not among the instance's current descriptors.
						if(parameter.Instance is NameFilteredObject)
						{
							var propList = PropertyNameHelper.GetCurrentPropertyDescriptors(parameter.Instance);
							var propCompositeData = propList.FirstOrDefault(dp => (dp.Name == nameof(IFunctionTextHandlerComposite2D.CompositeData)));
							if(propCompositeData == null)
							{
								vm.AllowInputEditingTextFor2d = false;
							}
							var propData = propList.FirstOrDefault(dp => (dp.Name == nameof(IFunctionTextHandlerComposite2D.Data)));
							if(propData == null)
							{
								vm.AllowInputEditingText = false;
							}
						}
					}
					vm.CheckPrecondition = () =>
					{
						return !MarkingDataCondition.GetInstance().IsEditing;
					};
					vm.CommitAction = () =>
					{
						var isComposite = (source as MarkingDataBase).IsComposite2d();
						if(isComposite)
						{
							var ownSource = source as IFunctionTextHandlerComposite2D;
							var propData = PropertyNameHelper.GetPropertyDescriptor(ownSource, nameof(ownSource.Data));
							var propCompositeData = PropertyNameHelper.GetPropertyDescriptor(ownSource, nameof(ownSource.CompositeData));
							var ownCloned = cloned as IFunctionTextHandlerComposite2D;
							var valueData = (ownCloned as IFunctionTextHandler).Data;
							var valueCompositeData = ownCloned.CompositeData;
							var attributes = new List<Tuple<PropertyDescriptor, object>>(){ Tuple.Create(propData, (object)valueData), Tuple.Create(propCompositeData, (object)valueCompositeData) };
							// Reversing puts CompositeData first in the committed list when the
							// dialog was opened from that row.
							if(isHookedFromComposite)
							{
								attributes.Reverse();
							}

							editorVm?.CommitPropertyValues(source, attributes, false);
						}
						else
						{
							editorVm?.CommitPropertyValue(source, descriptor, cloned.Data, false);
						}
					};

					var msg2 = vm.IsComposite ? "MK_ShowCompositeCodeTextEditor" : "MK_ShowBarcodeTextEditor";
					var msg = new GenericInteractionMessage<object>(vm);
					this.RaiseMessage(msg2, msg);
				}
		    }
		    else
		    {
			    if(source is TextObject sourceText)
			    {
				    using(var vm = new FunctionTextEditorViewModel())
				    {
					    vm.Initialize(cloned, false, markFile);
					    vm.CheckPrecondition = () =>
					    {
						    return !MarkingDataCondition.GetInstance().IsEditing;
					    };
					    vm.CommitAction = () =>
					    {
							var propData = PropertyNameHelper.GetPropertyDescriptor(sourceText, nameof(sourceText.Data));
							var valueData = (cloned as TextObject).Data;
							var propFont = PropertyNameHelper.GetPropertyDescriptor(sourceText, nameof(sourceText.Font));
							var valueFont = (cloned as TextObject).Font;
							var attributes = new List<Tuple<PropertyDescriptor, object>>(){ Tuple.Create(propData, (object)valueData), Tuple.Create(propFont, (object)valueFont) };
							editorVm?.CommitPropertyValues(source, attributes, false);
					    };

					    var msg = new GenericInteractionMessage<object>(vm);
					    this.RaiseMessage("MK_ShowFunctionTextEditor", msg);
				    }
			    }
			    else
			    {
				    using(var vm = new FunctionTextEditorViewModel())
				    {
					    vm.Initialize(cloned, false, markFile);
					    vm.CheckPrecondition = () =>
					    {
						    return !MarkingDataCondition.GetInstance().IsEditing;
					    };
					    vm.CommitAction = () =>
					    {
						    editorVm?.CommitPropertyValue(source, descriptor, cloned.Data, false);
					    };

					    var msg = new GenericInteractionMessage<object>(vm);
					    this.RaiseMessage("MK_ShowFunctionTextEditor", msg);
				    }
			    }
		    }
	    }

	    private bool CanShowLookupTextRowIndexSelector(EditingPropertyCommandParameter parameter)
	    {
		    if((parameter == null) || (parameter.PropertyDescriptor == null) || parameter.PropertyDescriptor.IsReadOnly)
		    {
			    return false;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return false;
		    }

		    var instance = editorVm.GetTargetInstance(parameter.Instance) as LookupTextObject;
		    if(instance == null)
		    {
			    return false;
		    }

		    return editorVm.CanEditProperty(instance);
	    }

	    /// <summary>
	    /// Row indexes are set on a clone, and only its RowIndexes value is committed to the edited
	    /// property.
	    /// </summary>
	    private void ShowLookupTextRowIndexSelector(EditingPropertyCommandParameter parameter)
	    {
		    if(!this.CanShowLookupTextRowIndexSelector(parameter))
		    {
			    return;
		    }

		    var editorVm = this.Contents.OfType<IPropertyEditHandler>().SingleOrDefault();
		    var source = editorVm.GetTargetInstance(parameter.Instance) as LookupTextObject;
		    if(source == null)
		    {
			    return;
		    }

			var cloned = source.CreateClone();
		    var descriptor = parameter.PropertyDescriptor;
		    using(var vm = new LookupTextRowIndexSelectorViewModel())
		    {
			    vm.Initialize(CommonFeatures.MarkingDataManager.GetCurrentFile(), cloned);
				vm.CheckPrecondition = () =>
				{
					return !MarkingDataCondition.GetInstance().IsEditing;
				};
				vm.ApplyRowIndexesAction = (start, end) =>
			    {
				    cloned.StartRowIndex = start;
				    cloned.EndRowIndex = end;

				    editorVm?.CommitPropertyValue(source, descriptor, cloned.RowIndexes, false);
			    };

			    var msg = new GenericInteractionMessage<object>(vm);
			    this.RaiseMessage("MK_ShowLookupTextRowIndexSelector", msg);
		    }
	    }

	    private bool CanShowPatternCodeSelector(EditingPropertyCommandParameter parameter)
	    {
		    if((parameter == null) || (parameter.PropertyDescriptor == null) || parameter.PropertyDescriptor.IsReadOnly)
		    {
			    return false;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return false;
		    }

		    if(editorVm.GetTargetInstance(parameter.Instance) is TwoDimBarcodeObject instance)
		    {
			    return editorVm.CanEditProperty(instance);
		    }

		    return false;
	    }

	    /// <summary>
	    /// If the editor reports an initialization error, the error is shown and the selector does
	    /// not open. Otherwise, a chosen code is committed as an int to the edited property.
	    /// </summary>
	    private void ShowPatternCodeSelector(EditingPropertyCommandParameter parameter)
	    {
				if(!this.CanShowPatternCodeSelector(parameter))
			    {
				    return;
			    }

			    var editorVm = this.Contents.OfType<IPropertyEditHandler>().SingleOrDefault();
			    var source = editorVm.GetTargetInstance(parameter.Instance) as TwoDimBarcodeObject;
			    if(source == null)
			    {
				    return;
			    }

			    var cloned = source.CreateClone();
				var descriptor = parameter.PropertyDescriptor;
			    using(var vm = new PatternCodeEditorViewModel())
			    {
				    vm.Initialize(cloned, descriptor);
				    vm.CheckPrecondition = () =>
				    {
					    return !MarkingDataCondition.GetInstance().IsEditing;
				    };
				    vm.ApplyCodeAction = (code) =>
				    {
					    if((code != null) && (editorVm != null))
					    {
						    editorVm.CommitPropertyValue(source, descriptor, (int)code.Code, false);
					    }
				    };
				    if(!string.IsNullOrEmpty(vm.InitErrorMessage))
				    {
						var message = vm.InitErrorMessage;
						var title = LmResources.RES_Error;
						var icon = MessageIconHelper.GetMessgeIcon("InitCharCodeSelector");
						var buttons = MessageBoxButton.OK;
						var dmy = MessageBoxResult.OK;
						var notification = new ConfirmationMessage2(message, title, icon, buttons, dmy);
						MessengerHelper.Raise("MK_ShowMessage", notification);
						return;
				    }

					var msg = new GenericInteractionMessage<object>(vm);
				    this.RaiseMessage("MK_ShowPatternCodeSelector", msg);
			    }
	    }

	    private bool CanUpdateDxfLayer(UpdateDxfLayerCommandParameter parameter)
	    {
		    if(parameter == null)
		    {
			    return false;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return false;
		    }

		    var instance = editorVm.GetTargetInstance(parameter.Instance) as LogoObject;
		    if(instance == null)
		    {
			    return false;
		    }

		    return editorVm.CanEditProperty(instance);
	    }

	    /// <summary>
	    /// Merges the new values into the result of CopyLayers on the logo's current DXF layers,
	    /// and commits the merged set. A logo without layers is left alone.
	    /// </summary>
	    private void UpdateDxfLayer(UpdateDxfLayerCommandParameter parameter)
	    {
		    if(!this.CanUpdateDxfLayer(parameter))
		    {
			    return;
		    }

		    var editorVm = this.Contents?.OfType<IPropertyEditHandler>().SingleOrDefault();
		    if(editorVm == null)
		    {
			    return;
		    }

		    var instance = editorVm.GetTargetInstance(parameter.Instance) as LogoObject;
		    if(instance == null)
		    {
			    return;
		    }

			var beforeLayers = instance?.DxfLayers;
			if(beforeLayers == null)
			{
				return;
			}

			var afterLayers = beforeLayers.CopyLayers().MergeLayers(parameter.NewValues);
			editorVm.CommitPropertyValue(instance, parameter.PropertyDescriptor, afterLayers, false);
	    }

	    #endregion // EditUpdateCommands

        #region Enums

        /// <summary>
        /// None means nothing to paste. Copy means each paste adds new copies. Move is set by cut:
        /// the first paste inserts the cut items, and PasteSelectedItems then switches to Copy.
        /// </summary>
        private enum PasteAction
        {
            None,
            Copy,
            Move,
        }

        #endregion // Enums
    }
}
