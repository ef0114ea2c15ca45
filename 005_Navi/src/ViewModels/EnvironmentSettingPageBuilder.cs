/*
 * Builds the list of view models shown on the environment setting page and chooses which one is
 * selected after a rebuild. The password provider's manufacture, service and development modes,
 * together with the jacking-disable option flag, are captured once in the constructor. These
 * decide which restricted pages are created. Create reads the old selection before building the
 * new list, so the selected page and the system-reservation step survive a rebuild. The exception
 * is when the old list holds pages the current rules would drop. Construction is all-or-nothing:
 * any failure disposes what was already created and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Livet;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// EnvironmentSettingPageBuilderContext を用いて EnvironmentSettingPageViewModel の構成内容を設定する機能を提供します。
    /// </summary>
    internal class EnvironmentSettingPageBuilder
    {
        internal EnvironmentSettingPageBuilder(ISystemReservedPasswordProvider passwordProvider,
            SystemReserveSetting sysResSetting)
        {
            // A null provider leaves every mode false, so only the pages open to everyone are
            // built.
            _isManufacMode = passwordProvider?.IsManufactureMode ?? false;
            _isServiceMode = passwordProvider?.IsServiceMode ?? false;
            _isDevelopMode = passwordProvider?.IsDevelopmentMode ?? false;
            // The option flag is read once here; later changes to the setting are not seen by this
            // builder.
            _hasJackingDisableFlag = sysResSetting.HasInfoOptionFlag(InfoOptionFlags.jacking_disable);
        }

        /// <summary>
        /// 環境設定画面の新しい構成内容を作成します。
        /// 古い構成内容で追加済みのアイテムを削除する等の処理は呼び出し側で行って下さい。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="oldContents"></param>
        /// <param name="oldSelectedContent"></param>
        /// <param name="newSelectedContent"></param>
        /// <returns></returns>
        internal IEnumerable<ViewModelBase> Create(
                                EnvironmentSettingPageBuilderContext context,
                                IEnumerable<ViewModelBase> oldContents,
                                ViewModelBase oldSelectedContent,
                                out ViewModelBase newSelectedContent)
        {
            // Both values are read from the old contents before the new ones exist, because the
            // caller removes the old items afterwards.
            var lastSelectedContentTypeOnPrev = FindLastSelectedContentType(oldContents, oldSelectedContent);
            // Null when the old list had no SystemReservationViewModel. If there are several, only
            // the first one is consulted.
            var lastSelectedSystemReservationStep = oldContents?.OfType<SystemReservationViewModel>()?.FirstOrDefault()?.GetSelectedSysReserveStep();

            var newContents = CreateContents(context);

            newSelectedContent = FindNewSelectedContent(newContents, lastSelectedContentTypeOnPrev);

            // The step is restored only when the reservation page itself becomes the new
            // selection; otherwise SetSelectedSysReserveStep is never called.
            if (newSelectedContent is SystemReservationViewModel ms)
            {
                ms.SetSelectedSysReserveStep(lastSelectedSystemReservationStep);
            }

            return newContents;
        }

        private IEnumerable<ViewModelBase> CreateContents(EnvironmentSettingPageBuilderContext context)
        {
            var contents = new List<ViewModelBase>();

            // Factories return null for pages the current mode, function limits or context do not
            // allow, and those nulls are skipped here.
            void addContents(ViewModelBase vm)
            {
                if (vm != null)
                {
                    contents.Add(vm);
                }
            }

            try
            {
                // The call order is the order in which pages appear. The first five are always
                // present, and the rest depend on mode, function limits and context.
                addContents(new OperationSettingViewModel());
                addContents(new SystemOffsetSettingViewModel());
                addContents(new IoSettingViewModel());
                addContents(new CommunicationSettingViewModel());
                addContents(new ExternalDeviceCooperationSettingViewModel());
                addContents(this.CreateAccessAuthoritySettingVM(context));
                addContents(this.CreateSystemParameterVM(context));
                addContents(this.CreateSystemReservationVM(context));
                addContents(this.CreateJackingInfoVM(context));
                addContents(this.CreateHiddenVersionInfoVM());
                addContents(this.CreateHiddenOperationInfoVM());
            }
            catch
            {
                // Copies and clears the list before disposing, so no partly built list escapes,
                // then rethrows the original exception.
                var tmp = contents.ToArray();
                contents.Clear();

                foreach (var c in tmp)
                {
                    c?.Dispose();
                }

                throw;
            }

            return contents;
        }

        /// <summary>
        /// 構成変更前の編集内容から、選択内容を保持する為、構成変更後に選択すべき型を求めます。
        /// </summary>
        /// <param name="contents"></param>
        /// <param name="selectedContent"></param>
        /// <returns></returns>
        private Type FindLastSelectedContentType(IEnumerable<ViewModelBase> contents, ViewModelBase selectedContent)
        {
            // Null means there is no preferred type, which makes FindNewSelectedContent fall back
            // to the operation settings page.
            if (contents == null || selectedContent == null)
            {
                return null;
            }

            // Both checks run before deciding, so either kind of removable page resets the
            // selection to the fallback.
            var hasChildrenTobeRemoved = this.HasChildrenTobeRemoved(contents);
            var hasHiddenChildrenTobeRemoved = this.HasHiddenChildrenTobeRemoved(contents);
            if (hasChildrenTobeRemoved || hasHiddenChildrenTobeRemoved)
            {
                // 構成変更前の編集内容にユーザに見えない情報が含まれていた場合の対応方針
                // - セレクタでは、これまでと同様に構成変更の順位に従って最上位の項目が選択された状態であるように見せる。
                //   (ユーザに見えない情報は任意の項目でないことが前提。具体的な表示内容などは再開してから見えてくる)
                // - 現状、この対応方針は「高度設定/パスワード無し」での移動を可能にしてしまう欠点があるが、
                //   隠し項目を選択状態にした時点でセレクタが消滅する仕様故、対応しないと決めた。
                return null;
            }

            // The exact runtime type is kept, so a different subclass of the previous page does
            // not count as a match.
            return selectedContent.GetType();
        }

        private ViewModelBase FindNewSelectedContent(IEnumerable<ViewModelBase> contents, Type lastSelectedContentType)
        {
            if (contents == null)
            {
                return null;
            }

            ViewModelBase newSelectedContent = null;
            if (lastSelectedContentType != null)
            {
                // Matches on exact type. For example, a previously selected
                // SystemReservationViewModel is found again if the new list still contains one.
                newSelectedContent = contents.FirstOrDefault(c => c.GetType() == lastSelectedContentType);
            }

            if (newSelectedContent == null)
            {
                // This fallback is used when nothing matches or no type was given. Lists built by
                // CreateContents always contain an OperationSettingViewModel, so for those the
                // result is non-null.
                newSelectedContent = contents
                    .OfType<OperationSettingViewModel>()
                    .FirstOrDefault();
            }

            return newSelectedContent;
        }

        private ViewModelBase CreateAccessAuthoritySettingVM(EnvironmentSettingPageBuilderContext context)
        {
            ThrowIf.Null(context, nameof(context));

            // The page needs both the FormatAuthProject function and an auth file under edit; if
            // either is missing, the page is left out.
            var hasFormatAuthProjectFlag = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FormatAuthProject);
            var currentAuthFile = context.EditingAuthFile;
            if (!hasFormatAuthProjectFlag || currentAuthFile == null)
            {
                return null;
            }

            var authSettingVM = new AccessAuthoritySettingViewModel();
            try
            {
                // If Initialize throws, the new view model is disposed before the exception
                // propagates.
                authSettingVM.Initialize(currentAuthFile);
                return authSettingVM;
            }
            catch
            {
                authSettingVM.Dispose();
                throw;
            }
        }

        private ViewModelBase CreateSystemParameterVM(EnvironmentSettingPageBuilderContext context)
        {
            ThrowIf.Null(context, nameof(context));

            // Only service or development mode shows system parameters; manufacture mode on its
            // own does not.
            if (!_isServiceMode && !_isDevelopMode)
            {
                return null;
            }

            // Once the mode allows the page, a missing action or command throws instead of quietly
            // leaving the page out.
            if (context == null ||
                context.PostSystemRestoreAction == null ||
                context.TestMarkingCommand == null ||
                context.GuideViewCommand == null)
            {
                throw new InvalidOperationException("SystemParameterViewModelの生成に必要なデータが揃っていません。");
            }

            var systemParameterVM = new SystemParameterViewModel();
            try
            {
                systemParameterVM.PostSystemRestoreAction = context.PostSystemRestoreAction;
                systemParameterVM.ShowTestMarkingViewerCommand = context.TestMarkingCommand;
                systemParameterVM.ShowGuideViewerCommand = context.GuideViewCommand;
                return systemParameterVM;
            }
            catch
            {
                systemParameterVM.Dispose();
                throw;
            }
        }

        private ViewModelBase CreateSystemReservationVM(EnvironmentSettingPageBuilderContext context)
        {
            ThrowIf.Null(context, nameof(context));

            // Any one of the three modes allows the reservation page.
            if (!_isManufacMode && !_isServiceMode && !_isDevelopMode)
            {
                return null;
            }

            if (context == null ||
                context.PostSystemRestoreAction == null ||
                context.TestMarkingCommand == null ||
                context.GuideViewCommand == null)
            {
                throw new InvalidOperationException("SystemReservationViewModelの生成に必要なデータが揃っていません。");
            }

            var systemReservationVM = new SystemReservationViewModel();
            try
            {
                systemReservationVM.PostSystemRestoreAction = context.PostSystemRestoreAction;
                systemReservationVM.ShowTestMarkingViewerCommand = context.TestMarkingCommand;
                systemReservationVM.ShowGuideViewerCommand = context.GuideViewCommand;
                // The inner settings view model is built inside the try block, so a failure there
                // also disposes the reservation view model.
                systemReservationVM.Initialize(this.CreateSystemReservationSettingVM(context));
                return systemReservationVM;
            }
            catch
            {
                systemReservationVM.Dispose();
                throw;
            }
        }

        private SystemReservationSettingViewModelBase CreateSystemReservationSettingVM(EnvironmentSettingPageBuilderContext context)
        {
            ThrowIf.Null(context, nameof(context));

            // 現在使用を決定しているマーカ機種名
            var currentMachineModelName = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineModelNameForTools();
            // Models whose name starts with the series constant get the type 2 settings, which
            // need none of the dialog commands. Every other model gets type 1.
            if (currentMachineModelName.StartsWith(LmData.Properties.Constants.Default.SeriesNameLpRh))
            {
                return new SystemReservationSettingViewModelType2(currentMachineModelName);
            }
            else
            {
                // Type 1 needs all seven dialog commands, and a single missing one throws.
                if (context.CameraCalibCommand == null ||
                    context.AreaMappingCommand == null ||
                    context.AreaMappingForFinalCheckingCommand == null ||
                    context.LightAdjustCommand == null ||
                    context.DisplacementCalibCommand == null ||
                    context.EnergyCalibCommand == null ||
                    context.CalibratePowerMonitorCommand == null)

                {
                    throw new InvalidOperationException("SystemReservationSettingViewModelType1の生成に必要なデータが揃っていません。");
                }

                return new SystemReservationSettingViewModelType1(currentMachineModelName)
                {
                    ShowFinderCameraCalibrationDialogCommand = context.CameraCalibCommand,
                    ShowFinderMarkingAreaMappingCorrectionDialogCommand = context.AreaMappingCommand,
                    ShowFinderMarkingAreaMappingCorrectionDialogForFinalCheckingCommand = context.AreaMappingForFinalCheckingCommand,
                    ShowLightAdjustmentDialogCommand = context.LightAdjustCommand,
                    ShowDisplacementSensorCalibrationDialogCommand = context.DisplacementCalibCommand,
                    ShowMarkingEnergyCalibrationDialogCommand = context.EnergyCalibCommand,
                    CalibratePowerMonitorCommand = context.CalibratePowerMonitorCommand,
                };
            }
        }

        private ViewModelBase CreateJackingInfoVM(EnvironmentSettingPageBuilderContext context)
        {
            ThrowIf.Null(context, nameof(context));

            if (!_isManufacMode && !_isServiceMode && !_isDevelopMode)
            {
                return null;
            }

            // Any mode allows the jacking page, but the jacking-disable flag hides it in every
            // mode.
            if (_hasJackingDisableFlag)
            {
                return null;
            }

            if(context.PostSystemRestoreAction == null ||
                context.TestMarkingCommand == null ||
                context.GuideViewCommand == null)
            {
                throw new InvalidOperationException("JackingInfoViewModelの生成に必要なデータが揃っていません。");
            }

            var jackingInfoVm = new JackingInfoViewModel();
            try
            {
                jackingInfoVm.PostSystemRestoreAction = context.PostSystemRestoreAction;
                jackingInfoVm.ShowTestMarkingViewerCommand = context.TestMarkingCommand;
                jackingInfoVm.ShowGuideViewerCommand = context.GuideViewCommand;
                return jackingInfoVm;
            }
            catch
            {
                jackingInfoVm.Dispose();
                throw;
            }
        }

        private ViewModelBase CreateHiddenVersionInfoVM()
        {
            if (!_isManufacMode && !_isServiceMode && !_isDevelopMode)
            {
                return null;
            }

            // Any of the three modes shows the hidden version page, and it needs no
            // initialization.
            return new HiddenVersionInfoViewModel();
        }

        private ViewModelBase CreateHiddenOperationInfoVM()
        {
            // As with system parameters, only service or development mode shows this page.
            if (!_isServiceMode && !_isDevelopMode)
            {
                return null;
            }

            var hidOpeInfoVM = new HiddenOperationInfoViewModel();
            try
            {
                // Initialize can throw, so the view model is disposed before the exception is
                // rethrown.
                hidOpeInfoVM.Initialize();
                return hidOpeInfoVM;
            }
            catch
            {
                hidOpeInfoVM.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 引数で渡される編集内容において、構成変更で削除されるアイテムが残っているか。
        /// </summary>
        /// <param name="contents"></param>
        /// <returns></returns>
        private bool HasChildrenTobeRemoved(IEnumerable<ViewModelBase> contents)
        {
            // 編集可能アドレス数で表示できるようにするかどうかは各々のViewModelが決定している
            return contents != null &&
                FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FormatAuthProject) && //編集可能アドレス数制限が掛かっていないなら、削除されるアイテムはない
                contents.Any(c => c is AccessAuthoritySettingViewModel);
        }

        private bool HasHiddenChildrenTobeRemoved(IEnumerable<ViewModelBase> contents)
        {
            if (contents == null)
            {
                return false;
            }

            // With no mode set, all five restricted pages would be dropped, so finding any of them
            // in the old list counts as a removal.
            var hasNoParamAuth = !_isManufacMode && !_isServiceMode && !_isDevelopMode;
            if (hasNoParamAuth)
            {
                if (contents.Any(c => (c is SystemParameterViewModel) ||
                                        (c is SystemReservationViewModel) ||
                                        (c is JackingInfoViewModel) ||
                                        (c is HiddenVersionInfoViewModel) ||
                                        (c is HiddenOperationInfoViewModel)))
                {
                    return true;
                }
            }
            else
            {
                // When manufacture mode is set, an old SystemParameterViewModel or
                // HiddenOperationInfoViewModel counts as removable.
                if (_isManufacMode)
                {
                    if (contents.Any(c => (c is SystemParameterViewModel) ||
                                            (c is HiddenOperationInfoViewModel)))
                    {
                        return true;
                    }
                }

                // The jacking-disable flag makes an old JackingInfoViewModel removable in any
                // mode.
                if (_hasJackingDisableFlag)
                {
                    if (contents.Any(c => (c is JackingInfoViewModel)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fixed at construction. Every factory and every removal check reads these same four
        /// values.
        /// </summary>
        private readonly bool _isManufacMode;
        private readonly bool _isServiceMode;
        private readonly bool _isDevelopMode;
        private readonly bool _hasJackingDisableFlag;
    }
}
