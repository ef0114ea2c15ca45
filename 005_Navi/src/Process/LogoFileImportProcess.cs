/*
 * Imports, edits, upgrades and copies logo resources, then registers the result with the current
 * host through MarkingDataManager. Every flow works on copies in a fresh temporary directory that
 * a finally block deletes, so the source files are never modified in place. User interaction runs
 * through messenger tokens: file pickers, rename and model-selector dialogs, confirmations and
 * errors. Plain VEC files go straight to AddNewVecFile, while VECEX-family files pass through a
 * conversion parameter and the converter screen. Every path ends in AddLogoResource, which checks
 * VEC contents, host capacity and the add itself, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Livet.Messaging;
using LmData.Properties;
using LmCore;
using LmCore.Conversion;
using LmCore.ExternalCooperation;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmVect;
using LmVect.LogoConv;
using Navi.Commands;
using Navi.Messaging;
using Navi.Utilities;
using Navi.ViewModels;

namespace Navi.Process
{
    // Inside the namespace, so the CommonFeatures.MarkingDataManager property wins over the type of that name.
    using static LmCore.CommonFeatures;
    /// <summary>
    /// ロゴファイルのインポートを行います
    /// </summary>
    internal class LogoFileImportProcess : ProcessBase
    {
        #region コンストラクタ

        // コンストラクタ
        internal LogoFileImportProcess(MessengerProxy msgrProxy) : base(msgrProxy) { }

        #endregion


        #region 公開メソッド
        /// <summary>
        /// ロゴファイルのインポート処理を行います。
        /// </summary>
        public void ImportLogoFile()
        {
            // ファイル選択ダイアログを表示
            string selectedFilePath;
            // A cancelled picker or a rejected file name ends the import here; any error has
            // already been shown inside ShowOpenFileDialog.
            if (false == ShowOpenFileDialog(out selectedFilePath))
                return;

            // The type decides the flow: VecFile is registered directly, VECEX-family types go
            // through the converter, and any other type falls through both checks and does
            // nothing.
            LmFileType fileType = selectedFilePath.GetFileType();

            // 従来のロゴファイル追加
            if (LmFileType.VecFile == fileType)
            {
                // Returns regardless of AddNewVecFile's bool, because that method shows its own
                // errors and confirmations.
                AddNewVecFile(selectedFilePath);
                return;
            }

            // 新ロゴファイル追加
            if (fileType.IsVecExFileType())
            {
                // The selected file is copied here, so the conversion never touches the user's
                // original; the finally block removes this directory even when a check below
                // returns early.
                string tmpDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Resource_Logo);
                try
                {
                    // CopyFileTo returns the path of the copy, and that copy is what the
                    // conversion parameter is built from.
                    var spec = LogoFileRegistrationSpec.GetInstance();
                    var orgFilePath = spec.CopyFileTo(selectedFilePath, tmpDir);
                    var rootFile = MarkingDataManager.MyRoot;
                    // The parameter is disposed when the converter screen returns, so it must not
                    // be kept by anything that outlives this block.
                    using (var cnvParam = VecConvertParameterFactory.GetInstance().Create(orgFilePath, rootFile, FunctionLimitChecker.Current))
                    {
                        string errorMessage = string.Empty;
                        // A file that cannot be upgraded is reported and the converter is never
                        // opened; the return still runs the finally cleanup.
                        if (!spec.CanUpgradeVecExFile(cnvParam, out errorMessage))
                        {
                            ShowError(errorMessage);
                            return;
                        }
                        // Importing allows saving the result as plain VEC; EditVecExFile sets this
                        // to false for the same screen.
                        cnvParam.IsAllowedSaveAsVecFile = true;
                        // Blocks on the converter dialog, whose ApplyAction performs the actual
                        // registration through AddConvertedVecLogo or AddConvertedVecExLogo.
                        ShowVecExFileConverter(cnvParam);
                    }
                }
                finally
                {
                    WinFileSystemHelper.DeleteDirectory(tmpDir);
                }
            }
        }

        /// <summary>
        /// Imports a VEC logo that the external logo editor sent back: the name is checked from
        /// the received path, the contents come from the copy moved to the temp folder.
        /// </summary>
        public bool ImportLogoFile(string receivedFilePath, string sourceFilePath)
        {
            // The editor may have moved the file to a temporary name, so the registrable-name
            // check uses receivedFilePath while the bytes are read from sourceFilePath.
            var spec = LogoFileRegistrationSpec.GetInstance();
            string errorMessage;
            // GetSupportedTypes(false) is the same type list the open-file dialog uses, so editor
            // returns follow the same naming rules as a manual import.
            if (!spec.IsRegistrableFileName(PathHelper.GetFileName(receivedFilePath), out errorMessage, spec.GetSupportedTypes(false)))
            {
                ShowError(errorMessage);
                return false;
            }

            // A missing source returns false silently, without an error dialog, unlike the name
            // check above.
            if (string.IsNullOrEmpty(sourceFilePath) || !File.Exists(sourceFilePath))
                return false;

            // BeginAddFileFromEditor and EndAddFileFromEditor are paired through try/finally, so
            // the end call runs even if AddNewVecFile throws.
            try
            {
                BeginAddFileFromEditor();
                // This reuses the plain VEC import path, including overwrite confirmation, the
                // limit check and VEC scale conversion.
                return AddNewVecFile(sourceFilePath);
            }
            finally
            {
                EndAddFileFromEditor();
            }
        }

        /// <summary>
        /// ロゴファイルが編集可能な状態であるかどうかを判定します。
        /// </summary>
        /// <param name="targetResource">リソース情報</param>
        /// <returns> 編集可能な状態の場合は true、そうでない場合は false。</returns>
        public static bool IsEditableFileType(ResourceFile targetResource)
        {
            // Null, non-logo resources and built-in logos are all rejected; only a VecFile also
            // needs the external editor to be installed.
            if (null == targetResource)
                return false;  

            // 保存先フォルダ外、またはアプリ内蔵の場合は編集不可。
            if ((ResourceType.Logo != targetResource.Type) ||
                (LmFileType.INTERNAL_LOGO == targetResource.FileType))
            {
                // Resources of any other ResourceType, and app-internal logos, are never editable.
                return false;
            }

            // VECの場合のみ、編集ソフトのインストールされているかチェック
            if (LmFileType.VecFile == targetResource.FileType &&
                !LogoEditorManager.CheckInstall())
            {
                // Only VecFile is edited in the external editor, so only that type depends on the
                // editor being installed; VECEX types are edited in the converter screen.
                return false;
            }

            // Reached for any logo-type, non-internal resource that is not a VecFile lacking the
            // editor, including types that EditLogoFile would later reject.
            return true;
        }

        /// <summary>
        /// ロゴファイルを編集します。
        /// </summary>
        public void EditLogoFile(ResourceFile origResource)
        {
            // Unlike the Is... helpers, which return false, this method throws on null and on
            // non-editable types, so callers should check IsEditableFileType first.
            if (null == origResource) throw new ArgumentNullException("origResource");

            LmFileType fileType = origResource.FileType;
            if (LmFileType.VecFile == fileType)
            {
                // Hands the stored path to the external editor; the edited file comes back later
                // through ImportLogoFile(receivedFilePath, sourceFilePath).
                EditVecFile(origResource);
            }
            else if (fileType.IsVecExFileType())
            {
                // VECEX types reopen in the converter screen with both the original and the
                // intermediate file.
                EditVecExFile(origResource);
            }
            else
            {
                throw new ArgumentException("origResource isn't editable format.");
            }
        }

        // VECファイルを編集します。
        private void EditVecFile(ResourceFile origResource)
        {
            // Passes the registered file's own path, not a temp copy, so the external editor works
            // on that path.
            LogoEditorManager.Edit(origResource.Filepath);
        }

        // VECEXファイルを編集します。
        private void EditVecExFile(ResourceFile origResource)
        {
            // Null-conditional access makes a null resource behave like one with empty paths,
            // which returns below.
            string origResourcePath = origResource?.Filepath ?? string.Empty;
            string origInnerResourcePath = origResource?.InnerFilepath ?? string.Empty;
            // Editing needs two distinct files; when either path is empty or both name the same
            // file ignoring case, the method quietly does nothing.
            if (string.IsNullOrEmpty(origResourcePath) ||
                string.IsNullOrEmpty(origInnerResourcePath) ||
                origResourcePath.CompareOrdinalIgnoreCase(origInnerResourcePath))
            {
                return;
            }

            var spec = LogoFileRegistrationSpec.GetInstance();
            // Both files are copied to this temp directory, so the converter works on copies and
            // the registered files stay unchanged until a new resource is added.
            string tmpDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Resource_Logo);
            try
            {
                string orgFilePath = spec.CopyFileTo(origResourcePath, tmpDir);
                // The third argument true marks this copy as the intermediate file, in contrast
                // with the original-logo copy above.
                string innerFilePath = spec.CopyFileTo(origInnerResourcePath, tmpDir, true);
                var rootFile = MarkingDataManager.MyRoot;
                // This overload takes origResource in addition, unlike the import path, and may
                // return null, which is checked next.
                using (var cnvParam = VecConvertParameterFactory.GetInstance().Create(orgFilePath, innerFilePath, origResource, rootFile, FunctionLimitChecker.Current))
                {
                    if (null != cnvParam)
                    {
                        // Editing an existing VECEX logo must keep it VECEX, so saving as plain
                        // VEC is turned off here.
                        cnvParam.IsAllowedSaveAsVecFile = false;
                        ShowVecExFileConverter(cnvParam);
                    }
                }
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(tmpDir);
            }
        }

        /// <summary>
        /// VECEXファイルのバージョンアップを行います。
        /// </summary>
        public bool UpgradeVecExFile(ResourceFile origResource)
        {
            // Returns false rather than throwing, so a caller can treat null like any other
            // resource that cannot be upgraded.
            if (null == origResource) return false;

            string origResourcePath = origResource.Filepath ?? string.Empty;
            string origInnerResourcePath = origResource.InnerFilepath ?? string.Empty;
            // Upgrading needs an original and a separate intermediate file, and a type that
            // supports intermediate data.
            if (string.IsNullOrEmpty(origResourcePath) ||
                string.IsNullOrEmpty(origInnerResourcePath) ||
                !origResource.FileType.IsIntermediateDataSupportedType() ||
                origResourcePath.CompareOrdinalIgnoreCase(origInnerResourcePath))
            {
                return false;
            }

            var spec = LogoFileRegistrationSpec.GetInstance();
            string tmpDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Resource_Logo);
            try
            {
                // Upgrade runs on temp copies; the registered files are replaced only if
                // AddLogoResource succeeds later.
                string orgFilePath = spec.CopyFileTo(origResourcePath, tmpDir);
                string innerFilePath = spec.CopyFileTo(origInnerResourcePath, tmpDir, true);
                string errorMessage = string.Empty;
                // The size-limit flag is derived from the current function limits and governs how
                // large the regenerated intermediate data may be.
                var hasIntermediateDataSizeLimit = VecConvertParameter.GetHasIntermediateDataSizeLimit(FunctionLimitChecker.Current);
                // On failure the error text from the spec is shown and false is returned; the
                // finally block still deletes the temp copies.
                if (!spec.UpgradeVecExFile(orgFilePath, innerFilePath, out errorMessage, hasIntermediateDataSizeLimit))
                {
                    ShowError(errorMessage);
                    return false;
                }

                // Attributes are cleared and the original's last write time is copied onto the
                // upgraded copy, so the upgrade does not change the logo's displayed modification
                // date.
                WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(orgFilePath);
                WinFileSystemHelper.SetLastWriteTime(orgFilePath, WinFileSystemHelper.GetLastWriteTime(origResourcePath));

                var rootFile = MarkingDataManager.MyRoot;
                // The conversion parameter is rebuilt from the upgraded copies, so the
                // registration sees the new contents.
                using (var cnvParam = VecConvertParameterFactory.GetInstance().Create(orgFilePath, innerFilePath, origResource, rootFile, FunctionLimitChecker.Current))
                {
                    // AddUpgradedVecExLogo returns null on cancel and false on failure;
                    // GetValueOrDefault(false) folds both into false here.
                    var addResult = AddUpgradedVecExLogo(cnvParam);
                    if (false == addResult.GetValueOrDefault(false))
                    {
                        return false;
                    }
                }
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(tmpDir);
            }

            // Reached only when the upgraded logo was added to the host.
            return true;
        }

        /// <summary>
        /// ロゴファイルがコピー可能な種類であるかどうかを判定します。
        /// </summary>
        /// <param name="targetResource">リソース情報</param>
        /// <returns>
        /// コピー可能であれば true、コピー不可であれば false を返却します。
        /// </returns>
        public static bool IsCopyableFileType(ResourceFile targetResource)
        {
            // Same gate as IsEditableFileType but without the editor-install check, since copying
            // needs no external tool.
            if (null == targetResource)
                return false;

            // 保存先フォルダ外、またはアプリ内蔵の場合はコピー不可。
            if ((ResourceType.Logo != targetResource.Type) ||
                (LmFileType.INTERNAL_LOGO == targetResource.FileType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ロゴファイルのコピーを行います。
        /// </summary>
        public LogoFileRegistrationResult PasteLogoFile(ResourceFile origResource)
        {
            // The extension is kept from the original, so the user only edits the base name; e.g.
            // "Logo" plus its extension yields "Logo2" with that same extension after typing
            // "Logo2".
            string fileExtension = origResource.Filename.GetExtension();
            string defaultFileName = origResource.Filename.GetFileNameWithoutExtension();

            // Stays IsCancelled unless EditCommand runs with non-empty text, so closing the dialog
            // reports a cancel.
            LogoFileRegistrationResult pasteResult = LogoFileRegistrationResult.IsCancelled;

            using (SimpleTextEditorViewModel vm = new SimpleTextEditorViewModel(Resources.Filename))
            {
                vm.InputText = defaultFileName;
                // Validation rejects a name only when name plus extension already exists on the
                // host; empty text passes here and is ignored by EditCommand.
                vm.ValidateText = (result)=>
                {
                    if (!string.IsNullOrEmpty(result.InputText))
                    {
                        // 端末上に重複ファイルがあるかどうか確認
                        string registeredFileName = result.InputText + fileExtension;
                        var selector = LogoFileRegistrationSpec.GetInstance();
                        ResourceFile resource = selector.GetRegisteredFile(registeredFileName);
                        if (resource != null)
                        {
                            result.IsValid = false;
                            result.ErrorMessage = LmCore.Utility.StringHelper.GetErrorMessage("E2033", registeredFileName);
                            return;
                        }
                    }
                    
                };
                // No precondition blocks the dialog; it always returns true.
                vm.CheckPrecondition = ()=>
                {
                    return true;
                };
                // The actual copy happens inside the dialog's edit command, so a failure can be
                // shown in the dialog itself instead of as a separate error box.
                vm.EditCommand = result =>
                {
                    if (!string.IsNullOrEmpty(result.InputText))
                    {
                        string errorMessage = string.Empty;
                        // Calls the private overload, which copies both files to a temp folder
                        // under the new name and registers them.
                        pasteResult = PasteLogoFile(origResource, result.InputText, out errorMessage);
                        // Only results ordered after IsSucceeded are examined; of those, only
                        // IsFailed marks the dialog result as failed and passes the message, while
                        // pasteResult still records every outcome for the caller.
                        if (LogoFileRegistrationResult.IsSucceeded < pasteResult)
                        {
                            if (LogoFileRegistrationResult.IsFailed == pasteResult)
                            {
                                result.IsFailed = true;
                                result.ErrorMessage = errorMessage;
                            }
                        }
                    }
                };

                var message = new GenericInteractionMessage<object>(vm);
                // The value returned below is whatever EditCommand stored by the time Raise
                // returns, otherwise the initial IsCancelled.
                Raise(LogoFileImportProcessToken.Rename, message);
            }
            return pasteResult;
        }


        #endregion


        #region プライベートメソッド

        private bool ShowOpenFileDialog(out string filePath)
        {
            var spec = LogoFileRegistrationSpec.GetInstance();
            // The same supported-type list feeds the dialog filter and the name validation below,
            // so the two stay consistent.
            LmFileType[] supportedTypes = spec.GetSupportedTypes(false);

            var message = new OpeningFileSelectionMessage2
            {
                FileName = string.Empty,
                AddExtension = true,
                Filter = LmFileTypeExtention.GetFileDialogFilter(supportedTypes, true),
                Title = string.Empty,
                MultiSelect = false,
                DefaultExt = LmFileType.VecFile.GetFileExtension(false),
            };

            // A null response or an empty array both count as a cancelled dialog.
            string[] selectedFiles = this.GetResponse(LogoFileImportProcessToken.OpenFile, message)?.Response;
            if (null == selectedFiles || 0 == selectedFiles.Length)
            {
                filePath = string.Empty;
                return false;
            }

            // MultiSelect is false, so only the first entry is used.
            string selectedFilePath = selectedFiles.First();
            string fileName = PathHelper.GetFileName(selectedFilePath);
            string errorMessage;
            // The file name is validated against the registration rules before any copying; an
            // invalid name shows the spec's message.
            if (!spec.IsRegistrableFileName(fileName, out errorMessage, supportedTypes))
            {
                ShowError(errorMessage);
                filePath = string.Empty;
                return false;
            }

            // filePath is set on every return path, empty whenever false is returned.
            filePath = selectedFilePath;
            return true;
        }

        private bool AddNewVecFile(string inputFilePath)
        {
            // The VEC file is copied to this temp directory before any scale change, so
            // ChangeVecScale below rewrites only the copy.
            string tmpDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Resource_Logo);
            try
            {
                // VEC型式のみ許容するように変更となりました。
                var selector = LogoFileRegistrationSpec.GetInstance();
                var orgFilePath = selector.CopyFileTo(inputFilePath, tmpDir);
                // The name is taken from the copy's path, which is the name the spec uses for
                // registration.
                var newFileName = PathHelper.GetFileName(orgFilePath);

                // If a logo of this name is already registered, the user must confirm overwriting
                // it.
                var registeredFile = selector.GetRegisteredFile(newFileName);
                if (null != registeredFile)
                {
                    // canSelectNo is false, so the dialog offers only OK/Cancel; Cancel (null) and
                    // a false answer both abort the import.
                    if (false == ConfirmOverwrite(registeredFile, false).GetValueOrDefault(false))
                    {
                        return false;
                    }
                }

                string errorMessage;
                // When ExceedsLimit reports false, its message is shown and nothing is registered.
                if (!selector.ExceedsLimit(newFileName, out errorMessage))
                {
                    ShowError(errorMessage);
                    return false;
                }

                
                // The current machine's parameters decide whether the copied VEC file needs its
                // scale converted.
                var machineParam = ISharedEditingContextProviderExtensionMethods.GetCurrentMachineParameters(ServiceLocator.Instance.GetService<ISharedEditingContextProvider>());

                if (VecFileHelper.NeedToChangeVecScale(orgFilePath, machineParam))
                {
                    // The user picks the model the file was made for; null means the selector
                    // closed without completing, so the import stops.
                    FileConversionRequestData requestData = OpenOldFileConversionTargetModelSelector();
                    if (null == requestData)
                    {
                        return false;
                    }

                    // Only the source model name is used; the target comes from the current
                    // machine inside the selector.
                    VecFileHelper.ChangeVecScale(requestData.SourceModelName, orgFilePath);
                }

                // Both extra arguments are empty, because a plain VEC logo has no separate name
                // override or intermediate file.
                var newResource = selector.CreateNewResource(orgFilePath, string.Empty, string.Empty);
                var lrResult = this.AddLogoResource(newResource, out errorMessage);
                // Only IsFailed shows an error; IsCancelled and any other value return false
                // silently, since the user already chose to stop.
                switch (lrResult)
                {
                    case LogoFileRegistrationResult.IsSucceeded:
                        return true;

                    case LogoFileRegistrationResult.IsFailed:
                        ShowError(errorMessage);
                        return false;

                    case LogoFileRegistrationResult.IsCancelled:
                    default:
                        return false;
                }
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(tmpDir);
            }
        }

        private FileConversionRequestData OpenOldFileConversionTargetModelSelector()
        {
            // Stays null unless the selector's CompleteCommand runs, which is how the caller
            // detects a cancel.
            FileConversionRequestData requestData = null;

            var conv = ConversionUtil.GetInstance();

            // Source models are all known model names, since an old file may come from any of
            // them.
            var sourceModelList = conv.GetAllModelNames();

            var machineProvider = MachineParameterProvider.GetInstance();
            var targetModelList = machineProvider.GetSelectableMachines().ToArray();

            using (OldFileConversionTargetModelSelectorViewModel vm = new OldFileConversionTargetModelSelectorViewModel(true))
            {
                vm.Initialize(sourceModelList, targetModelList);

                // The target side is fixed to the current machine, so the user chooses only the
                // source model.
                vm.FixTargetModelByCurrentMachine(true);

                vm.CompleteCommand = new RelayCommand<Tuple<string, string>>((p) =>
                    {
                        // A null tuple yields empty model names instead of a null request, so
                        // completing always produces a request object.
                        requestData = new FileConversionRequestData
                        {
                            SourceModelName = p?.Item1 ?? string.Empty,
                            TargetModelName = p?.Item2 ?? string.Empty,
                            UseExternalSensor = false,
                        };
                    });

                // The view model is disposed after Raise returns, so requestData must already be
                // set by then.
                GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(vm);
                Raise(LogoFileImportProcessToken.CompatModel, message);
            }

            return requestData;
        }

        /// <summary>
        /// VecExファイルの変換画面を表示します。
        /// </summary>
        private void ShowVecExFileConverter(VecConvertParameter cnvParam)
        {
            using (VecExFileConverterViewModel vm = new VecExFileConverterViewModel())
            {
                vm.Initialize(cnvParam);
                // ApplyAction carries the converter's three outcomes: true for registered, false
                // for an error, null for a user cancel or no parameter.
                vm.ApplyAction = ()=>
                {
                    var param = vm.EditingParameter;
                    if (null == param) return null;

                    // ConvertToVEC saves plain VEC; every other behavior, including VecOnly, keeps
                    // the VECEX format.
                    switch (param.CnvBehavior)
                    {
                        case VecConvertBehavior.ConvertToVEC:
                            return AddConvertedVecLogo(param);

                        default:
                            return AddConvertedVecExLogo(param);
                    }
                };

                GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(vm);
                Raise(LogoFileImportProcessToken.LogoConv, message);
            }
        }

        private bool? AddConvertedVecLogo(VecConvertParameter cnvParam)
        {
            // The user must confirm saving as VEC first; declining returns null, the cancel value,
            // not false.
            if (!ConfirmSaveAsVecFile(cnvParam))
            {
                //「実行する」の Publish を待つ
                return null;
            }

            // 保存時のファイル名
            var fileName = cnvParam.BuildConvertedVecFileName(cnvParam.OriginalFilePath);

            // 既に同名ファイルが存在する場合は、ファイル名を変更するかどうかを確認する。
            string renamedFileName;
            // A name clash can be resolved by overwriting or renaming; if the user cancels, null
            // is returned and nothing is generated.
            if (!RenameIfNeeded(LmFileType.VecFile, fileName, out renamedFileName))
            {
                return null;
            }

            var spec = LogoFileRegistrationSpec.GetInstance();

            string errorMessage;
            // The limit is checked with the final, possibly renamed name; when it reports false
            // the message is shown.
            if (!spec.ExceedsLimit(renamedFileName, out errorMessage))
            {
                ShowError(errorMessage);
                return false;
            }

            // Ignorable errors count as success, so only hard conversion failures stop the
            // registration here.
            var result = VecExConversion.GetInstance().GenerateConvertedFileWithVecData(cnvParam, false);
            var isSucceeded = (result.IsIgnorableError || result.IsSucceeded);
            if (!isSucceeded)
            {
                return false;
            }

            // 生成したVEC型式の中間ファイルパスを取得
            var fileNameWithoutExtension = renamedFileName.GetFileNameWithoutExtension();
            // EnsureFilePath gets the current time, giving the generated VEC file a fresh
            // timestamp under the chosen base name.
            var intermediateDataPath = spec.EnsureFilePath(
                cnvParam.ConvertedFilePath,
                fileNameWithoutExtension,
                LmFileType.VecFile.GetFileExtension(false), // VEC型式の拡張子
                DateTime.Now);

            // Only one path is passed, since a plain VEC logo has no intermediate file.
            var newResource = spec.CreateNewResource(
                intermediateDataPath,
                string.Empty,
                string.Empty);
            string addErrorMessage;
            var lrResult = this.AddLogoResource(newResource, out addErrorMessage);
            // An add cancelled inside AddLogoResource returns null, in line with the other user
            // cancels in this method.
            switch (lrResult)
            {
                case LogoFileRegistrationResult.IsSucceeded:
                    return true;

                case LogoFileRegistrationResult.IsFailed:
                    ShowError(addErrorMessage);
                    return false;

                case LogoFileRegistrationResult.IsCancelled:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Mirrors AddConvertedVecLogo for VECEX output, but registers an original and an
        /// intermediate file as one resource.
        /// </summary>
        private bool? AddConvertedVecExLogo(VecConvertParameter cnvParam)
        {
            // 保存時のファイル名
            string registeredFileName = cnvParam.DataResourceKey;
            var spec = LogoFileRegistrationSpec.GetInstance();

            // The converter's file type decides which extension pair is used for the original and
            // the intermediate file.
            LmFileType lmFileType = cnvParam.FileType.ToLmFileType();

            string renamedFileName;
            if (!RenameIfNeeded(lmFileType, registeredFileName, out renamedFileName))
            {
                return null;
            }

            string errorMessage;
            if (!spec.ExceedsLimit(renamedFileName, out errorMessage))
            {
                ShowError(errorMessage);
                return false;
            }

            // VecOnly generates the intermediate file at the current machine's VEC scale, and its
            // result is not checked.
            if (cnvParam.CnvBehavior == VecConvertBehavior.VecOnly)
            {
                var machineProvider = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
                MachineParameters machineParam = machineProvider.GetCurrentMachineParameters();
                VecExConversion.GetInstance().GenerateConvertedFileWithoutVecData(cnvParam, machineParam.VecScale);
            }
            else
            {
                // Other behaviors convert with VEC data; ignorable errors pass, while a hard
                // failure shows the first error and returns false.
                var result = VecExConversion.GetInstance().GenerateConvertedFileWithVecData(cnvParam, false);
                var isSucceeded = (result.IsIgnorableError || result.IsSucceeded);
                if (!isSucceeded)
                {
                    ShowError(result.FirstError);
                    return false;
                }
            }

            var fileNameWithoutExtension = renamedFileName.GetFileNameWithoutExtension();
            // GetFileExtension(false) gives the original logo's extension and
            // GetFileExtension(true) the intermediate data's; both share the same base name.
            var originalLogoExtension = lmFileType.GetFileExtension(false);    // 原稿ロゴは常にVECEX型式
            var intermediateDataExtension = lmFileType.GetFileExtension(true);
            // A null time leaves an existing original file as it is, while the intermediate file
            // below is stamped with the current time because it was just regenerated.
            var originalLogoPath = spec.EnsureFilePath(
                cnvParam.OriginalFilePath,
                fileNameWithoutExtension,
                originalLogoExtension,
                null);   // 既存ファイルならそのままファイルパスを返す。
            var intermediateDataPath = spec.EnsureFilePath(
                cnvParam.ConvertedFilePath,
                fileNameWithoutExtension,
                intermediateDataExtension,
                DateTime.Now);

            // The original logo path and the intermediate data path are registered together as a
            // single resource.
            var newResource = spec.CreateNewResource(
                originalLogoPath,
                string.Empty,
                intermediateDataPath);
            string addErrorMessage;
            var lrResult = this.AddLogoResource(newResource, out addErrorMessage);
            switch (lrResult)
            {
                case LogoFileRegistrationResult.IsSucceeded:
                    return true;

                case LogoFileRegistrationResult.IsFailed:
                    ShowError(addErrorMessage);
                    return false;

                case LogoFileRegistrationResult.IsCancelled:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same registration as AddConvertedVecExLogo, but without a rename step, because an
        /// upgrade keeps the existing resource key and so overwrites in place.
        /// </summary>
        private bool? AddUpgradedVecExLogo(VecConvertParameter cnvParam)
        {
            if (null == cnvParam) return false;

            // 保存時のファイル名
            string resourceKey = cnvParam.DataResourceKey;
            LmFileType lmFileType = cnvParam.FileType.ToLmFileType();
            var spec = LogoFileRegistrationSpec.GetInstance();

            string errorMessage;
            // The limit is checked against the existing key; when it reports false the message is
            // shown and false returned.
            if (!spec.ExceedsLimit(resourceKey, out errorMessage))
            {
                ShowError(errorMessage);
                return false;
            }

            var fileNameWithoutExtension = resourceKey.GetFileNameWithoutExtension();
            var originalLogoExtension = lmFileType.GetFileExtension(false);    // 原稿ロゴは常にVECEX型式
            var intermediateDataExtension = lmFileType.GetFileExtension(true);
            // The upgrade already wrote both files, so this only resolves the final paths; the
            // original is kept unstamped and the intermediate gets the current time.
            var originalLogoPath = spec.EnsureFilePath(
                cnvParam.OriginalFilePath,
                fileNameWithoutExtension,
                originalLogoExtension,
                null);   // 既存ファイルならそのままファイルパスを返す。
            var intermediateDataPath = spec.EnsureFilePath(
                cnvParam.ConvertedFilePath,
                fileNameWithoutExtension,
                intermediateDataExtension,
                DateTime.Now);

            var newResource = spec.CreateNewResource(
                originalLogoPath,
                string.Empty,
                intermediateDataPath);
            string addErrorMessage;
            // IsCancelled and unknown results map to null, which UpgradeVecExFile treats the same
            // as a failure.
            var lrResult = this.AddLogoResource(newResource, out addErrorMessage);
            switch (lrResult)
            {
                case LogoFileRegistrationResult.IsSucceeded:
                    {
                        return true;
                    }

                case LogoFileRegistrationResult.IsFailed:
                    ShowError(addErrorMessage);
                    return false;

                case LogoFileRegistrationResult.IsCancelled:
                default:
                    return null;
            }
        }

        /// <summary>
        /// ファイルを作成する際に、既に同名ファイルが登録されているか確認し、
        /// 問題なのであれば、ファイル名を変更する旨の確認ダイアログを表示します。
        /// ファイル変更が必要ない、取りやめを選択した場合は、<paramref name="fixedFileName"/>に<paramref name="targetFileName"/>を設定する。
        /// ファイル名を変更する場合、<paramref name="fixedFileName"/>を設定する。
        /// </summary>
        /// <param name="fileType">変換先ファイル型式</param>
        /// <param name="targetFileName">変更対象のファイル名</param>
        /// <param name="fixedFileName">ファイル名を変更する場合、変更後のファイル名をもたされる。</param>
        /// <returns>処理を継続する場合　true、継続しない場合は false を返します。</returns>
        private bool RenameIfNeeded(LmFileType fileType, string targetFileName, out string fixedFileName)
        {
            // With canSelectNo true there are three outcomes: Yes keeps the name to overwrite, No
            // asks for a new name, and Cancel stops.
            var selector = LogoFileRegistrationSpec.GetInstance();
            ResourceFile resource = selector.GetRegisteredFile(targetFileName);
            if (null == resource)
            {
                // No clash, so the name is used unchanged.
                fixedFileName = targetFileName;
                return true;    // 同名ファイルが無い
            }

            // ConfirmOverwrite returns null for Cancel, false for No and true for Yes.
            var resultOverwrite = this.ConfirmOverwrite(resource, true);
            if (!resultOverwrite.HasValue)
            {
                fixedFileName = string.Empty;
                return false;     // 入力を変更せずロゴを登録する処理をキャンセルする
            }

            // A false answer means keep the existing logo and register under a new name instead.
            if (!resultOverwrite.GetValueOrDefault(false))
            {
                // 変換結果のファイル名を取得
                string defaultFileName = targetFileName.GetFileNameWithoutExtension();
                string fileExtension = targetFileName.GetExtension();

                string tempFileName;
                // Closing the rename dialog without confirming cancels the whole registration.
                if (!ShowRenameDialog(fileType, defaultFileName, fileExtension, out tempFileName))
                {
                    fixedFileName = string.Empty;
                    return false;     // 入力を変更せずロゴを登録する処理をキャンセルする
                }
                // The extension is re-appended, so the user cannot change the file type by
                // renaming.
                fixedFileName = tempFileName + fileExtension;  // ファイル名変更後のファイル名にする。
                return true;
            }

            // Yes, overwrite: the original name is returned and the existing logo is replaced on
            // registration.
            fixedFileName = targetFileName;
            return true;
        }

        private bool ShowRenameDialog(LmFileType fileType, string defaultFileName, string fileExtension, out string renamedFileName)
        {
            // Both locals are captured by the dialog callbacks and read after Raise returns;
            // isContinue stays false unless EditCommand runs.
            bool isContinue = false;
            string validName = string.Empty;

            using (SimpleTextEditorViewModel vm = new SimpleTextEditorViewModel(Resources.Filename))
            {
                vm.InputText = defaultFileName;
                // A name that already exists on the host is rejected in the dialog, so the
                // returned name never clashes at the time of entry.
                vm.ValidateText = (result)=>
                {
                    if (!string.IsNullOrEmpty(result.InputText))
                    {
                        // 端末上に重複ファイルがあるかどうか確認
                        string registeredFileName = result.InputText + fileExtension;
                        var selector = LogoFileRegistrationSpec.GetInstance();
                        ResourceFile resource = selector.GetRegisteredFile(registeredFileName);
                        if (resource != null)
                        {
                            result.IsValid = false;
                            result.ErrorMessage = LmCore.Utility.StringHelper.GetErrorMessage("E2033", registeredFileName);
                            return;
                        }
                    }
                    
                };

                
                vm.CheckPrecondition = ()=>
                {
                    return true;
                };

                vm.EditCommand = result =>
                {
                    // Null input becomes an empty string, so renamedFileName is never null.
                    validName = result.InputText ?? string.Empty;
                    isContinue = true;
                };

                GenericInteractionMessage<object> message = new GenericInteractionMessage<object>(vm);
                Raise(LogoFileImportProcessToken.Rename, message);
            }

            renamedFileName = validName;

            return isContinue;
        }

        private LogoFileRegistrationResult PasteLogoFile(ResourceFile origResource, string inputFileName, out string errorMessage)
        {
            // The paste copies both the original and the intermediate file under the new base
            // name; e.g. input "Copy" with the original's extension pair gives two file names with
            // that base.
            string origResourcePath = origResource.Filepath;
            string origInnerResourcePath = origResource.InnerFilepath;
            string originalLogoExtension = origResource.FileType.GetFileExtension(false);    // 原稿ロゴは常にVECEX型式
            string intermediateDataExtension = origResource.FileType.GetFileExtension(true);
            string originalLogoFileName = inputFileName + originalLogoExtension;
            string intermediateDataFileName = inputFileName + intermediateDataExtension;

            string tmpDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Resource_Logo);
            try
            {
                var spec = LogoFileRegistrationSpec.GetInstance();

                // The limit is checked before any copying; when it reports false, errorMessage
                // already holds the text the caller shows.
                if (!spec.ExceedsLimit(originalLogoFileName, out errorMessage))
                {
                    return LogoFileRegistrationResult.IsFailed;
                }
                string tmpOrgFile = Path.Combine(tmpDir, originalLogoFileName);
                string tmpInnerFile = Path.Combine(tmpDir, intermediateDataFileName);
                // Any stale files of the same name in the temp directory are removed before the
                // overwriting copies.
                WinFileSystemHelper.DeleteFile(tmpOrgFile);
                WinFileSystemHelper.DeleteFile(tmpInnerFile);
                WinFileSystemHelper.Copy(origResourcePath, tmpOrgFile, true);
                // The intermediate file is copied only when it is a separate file from the
                // original, compared ignoring case.
                if (!origResourcePath.CompareOrdinalIgnoreCase(origInnerResourcePath))
                {
                    WinFileSystemHelper.Copy(origInnerResourcePath, tmpInnerFile, true);
                }

                // The copies keep the source's modification dates, so a pasted logo shows the same
                // dates as the one it was copied from.
                File.SetLastWriteTime(tmpOrgFile, origResource.FileInfo.DateModified);
                File.SetLastWriteTime(tmpInnerFile, origResource.InnerFileInfo.DateModified);

                // The second argument carries the user's chosen file name, unlike the import
                // paths, which pass empty strings.
                var newResource = spec.CreateNewResource(
                    tmpOrgFile,
                    originalLogoFileName,
                    tmpInnerFile);
                var result = this.AddLogoResource(newResource, out errorMessage);

                return result;
            }
            finally
            {
                WinFileSystemHelper.DeleteDirectory(tmpDir);
            }
        }

        /// <summary>
        /// ロゴファイルをデバイスへ追加します。
        /// </summary>
        /// <param name="newResource">追加するロゴファイル</param>
        /// <param name="errorMessage">失敗時のエラーメッセージ</param>
        /// <returns></returns>
        private LogoFileRegistrationResult AddLogoResource(ResourceFile newResource, out string errorMessage)
        {
            var spec = LogoFileRegistrationSpec.GetInstance();

            // 追加/上書きしようとしているファイルが VEC または VECEX ファイルで、かつ、
            // その VEC スケールやバージョン情報が本機のものと異なる（＝マーキング精度が期待と異なる）場合には
            // 確認メッセージを出す
            if (!this.ConfirmVecFileContents(new ResourceFile[] { newResource }))
            {
                errorMessage = string.Empty;
                return LogoFileRegistrationResult.IsCancelled;
            }

            // The capacity check runs only when the selected host is a LaserMarker; other hosts
            // skip it.
            var laserMarker = SelectedHostHolder.SelectedHost as LaserMarker;
            if (laserMarker != null && !ClusterCapacityCheckerFacade.HasCapacity(laserMarker, newResource))
            {
                // A capacity failure returns IsFailed with the facade's message, which callers
                // show through ShowError.
                errorMessage = ClusterCapacityCheckerFacade.BuildCapacityErrorMessage();
                return LogoFileRegistrationResult.IsFailed;
            }

            // キャンセル時に画面遷移しないように、登録処理では、戻る処理を行わない。
            // ※リストでコンテキストメニューを表示し登録を選択した場合はリストを表示する。
            // 　ファイル編集画面でスキャンデータの＋ボタンを押下した場合は、ファイル編集画面を表示する。
            if (!MarkingDataManager.AddResourceToHost(newResource))
            {
                errorMessage = string.Empty;
                return LogoFileRegistrationResult.IsCancelled;
            }

            errorMessage = string.Empty;
            return LogoFileRegistrationResult.IsSucceeded;
        }

        public bool ConfirmVecFileContents(IEnumerable<ResourceFile> resourceFiles, Func<bool> isCancelFunc = null)
        {
            // A null result means the search was cancelled, which is reported as false.
            var unfixedVecNames = VecFileHelper.FindUnfixedVecFileNames(resourceFiles, isCancelFunc);
            if (null == unfixedVecNames) return false;

            // No mismatched VEC files means nothing to confirm, so the check passes without a
            // dialog.
            if (0 >= unfixedVecNames.Count())
            {
                return true;
            }
            else
            {
                // Cancellation is checked before and after building the text, so a cancel
                // requested meanwhile skips the dialog.
                if (null != isCancelFunc && isCancelFunc())
                {
                    return false;
                }

                // Each name goes on its own tab-indented line; e.g. "A" and "B" become a tab and
                // A, a newline, then a tab and B.
                var names = unfixedVecNames.Select((n) => string.Format("\t{0}", n)).ToList();
                var detailsText = string.Join(Environment.NewLine, names);

                if (null != isCancelFunc && isCancelFunc())
                {
                    return false;
                }

                return this.ConfirmUpdateVecScaleCore(detailsText);
            }
        }

        /// <summary>
        /// 型式不正のロゴファイルが含まれる場合、更新する前に確認ダイアログを表示します。
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        private bool ConfirmUpdateVecScaleCore(string details)
        {
            // The detail text is inserted into message E2030, whose icon also comes from that ID.
            string errorMessage = StringHelper.GetErrorMessage("E2030", details);
            string title = global::LmData.Properties.Resources.Information;
            var icon = MessageIconHelper.GetMessgeIcon("E2030");
            const MessageBoxButton msgboxBtn = MessageBoxButton.YesNo;
            // Defaulting to No means an unanswered dialog leaves the files unchanged.
            const MessageBoxResult defaultResponceMsgboxBtn = MessageBoxResult.No;

            var confirm = new ConfirmationMessage2(errorMessage, title, icon, msgboxBtn, defaultResponceMsgboxBtn);
            // A missing response counts as No.
            return this.GetResponse(LogoFileImportProcessToken.Confirm, confirm)?.Response ?? false;
        }

        /// <summary>
        /// Shows a modal OK-only error with no icon and no result read back.
        /// </summary>
        private void ShowError(string errorMessage)
        {
            string title = Resources.RES_Error;
            const MessageBoxImage icon = MessageBoxImage.None;
            const MessageBoxButton msgboxBtn = MessageBoxButton.OK;
            const MessageBoxResult defaultResponceMsgboxBtn = MessageBoxResult.OK;

            var confirm = new ConfirmationMessage2(errorMessage, title, icon, msgboxBtn, defaultResponceMsgboxBtn);
            this.Raise(LogoFileImportProcessToken.Confirm, confirm);
        }

        internal ConfirmationMessage2 CreateConfirmOverwriteMessage(ResourceFile registeredResource, bool canSelectNo)
        {
            // 登録済みのロゴファイルを使用しているリソースを列挙する
            IEnumerable<int> usingFileNos = null;
            // Referencing file numbers are gathered only when online or editing a backup;
            // otherwise usingFileNos stays null and the simpler message is used.
            if (SelectedHostHolder.IsOnline || SelectedHostHolder.IsBackupEdit)
            {
                usingFileNos = SelectedHostHolder.SelectedHost?.GetReferenceResourceList()?.FindReferencedFileNumbers(registeredResource);

                if (0 < usingFileNos?.Count())
                {
                    // The current page is looked up through the main window's data context; any
                    // null along the chain leaves page null.
                    var page = (Application.Current.MainWindow?.DataContext as MainWindowViewModel)?.PageNavigator?.CurrentPage;
                    // ファイル編集中の場合は、編集中のファイル自身を一覧から除外する。
                    if (page is FileEditorPageViewModel)
                    {
                        // If no file is being edited, editingFileNo is null and the lifted
                        // comparison keeps every number.
                        int? editingFileNo = MarkingDataManager.GetCurrentFile()?.FileInfo?.Fileno;
                        usingFileNos = usingFileNos.Where(n => n != editingFileNo);
                    }
                }
            }

            // 上書きするかどうかを確認するメッセージを作成する
            var key = registeredResource.Key;
            var errorMessageId = string.Empty;
            var details = string.Empty;

            if (0 < usingFileNos?.Count())
            {
                // Numbers are zero-padded to four digits; e.g. 7 becomes "0007" and 123 becomes
                // "0123", one per line.
                var numbers = usingFileNos.Select(n => n.ToString("D4")).ToList();
                var detailsText = string.Join(Environment.NewLine, numbers);

                // E2090 lists the referencing file numbers; E2033 is the plain message with only
                // the resource key.
                errorMessageId = "E2090";
                details = StringHelper.GetErrorMessage(errorMessageId, key, detailsText);
            }
            else
            {
                errorMessageId = "E2033";
                details = StringHelper.GetErrorMessage(errorMessageId, key);
            }

            string title = global::LmData.Properties.Resources.Information;
            var icon = MessageIconHelper.GetMessgeIcon(errorMessageId);
            var msgBtn = MessageBoxButton.YesNoCancel;
            var defaultResult = MessageBoxResult.Cancel;
            // When No cannot be chosen, OK/Cancel replaces Yes/No/Cancel; the default stays Cancel
            // either way.
            if (!canSelectNo)
            {
                msgBtn = MessageBoxButton.OKCancel; // 「いいえ」を選択できない場合は、OK/Cancelで確認する。
            }

            return new ConfirmationMessage2(details, title, icon, msgBtn, defaultResult);
        }

        /// <summary>
        /// 登録済みのロゴファイル上書きする場合、上書きして良いかを確認するダイアログを表示します。
        /// </summary>
        /// <param name="registeredResource">登録済みのロゴファイルが入ったリソース</param>
        /// <returns>上書きしてOKの場合 true、いいえの場合は false、キャンセルの場合は null を返却します。</returns>
        internal bool? ConfirmOverwrite(ResourceFile registeredResource, bool canSelectNo)
        {
            // The nullable response maps as true for Yes/OK, false for No and null for Cancel or
            // no response, which callers handle separately.
            var message = this.CreateConfirmOverwriteMessage(registeredResource, canSelectNo);

            var result = this.GetResponse(LogoFileImportProcessToken.Confirm, message)?.Response;

            return result;
        }

        private bool ConfirmSaveAsVecFile(VecConvertParameter cnvParam)
        {
            // VECファイルに変換して保存してよいかを確認する
            var inputFileName = PathHelper.GetFileName(cnvParam.OriginalFilePath);
            // Uses the same file-name builder as AddConvertedVecLogo, so the prompt shows the name
            // that will actually be saved.
            var outputFileName = cnvParam.BuildConvertedVecFileName(cnvParam.OriginalFilePath);
            var result = false;

            var details = string.Format(Resources.RES_SaveAsVecFilePromptFormat, inputFileName, outputFileName);
            string title = global::LmData.Properties.Resources.Information;
            const MessageBoxImage icon = MessageBoxImage.Asterisk;
            const MessageBoxButton msgBtn = MessageBoxButton.OKCancel;
            const MessageBoxResult defaultResult = MessageBoxResult.Cancel;
            var
            confirm = new ConfirmationMessage2(details, title, icon, msgBtn, defaultResult);

            // 「はい」の応答を待つ
            bool response = this.GetResponse(LogoFileImportProcessToken.Confirm, confirm)?.Response ?? false;
            // Only an explicit positive response allows the VEC save; a cancel or a missing
            // response leaves result false.
            if (response)
            {
                result = true;
            }

            return result;
        }
        #endregion
    }
}
