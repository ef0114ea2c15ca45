/*
 * Exposes three commands, and each opens a settings dialog by sending a new child view model in an
 * interaction message. Each child view model is created in a using block and disposed as soon as
 * RaiseMessage returns. Anything the dialog needs from that object must therefore happen during
 * that call.
 */
using Navi.Utilities;
using System.Windows.Input;

namespace Navi.ViewModels {
    public class PreferenceSettingViewModel : ViewModelBase {
        private ICommand _showToolOperationSettingDialogCommand;
        private ICommand _showVisualEffectsEditorCommand;
        private ICommand _showFontFileSelectorCommand;

        public PreferenceSettingViewModel() {
        }

        public ICommand ShowToolOperationSettingDialogCommand {
            get {
                // CreateRelayCommand is called with no can-execute function and caches the command
                // in the field.
                return CreateRelayCommand(ref this._showToolOperationSettingDialogCommand, p => ShowToolOperationSetting());
            }
        }

        public ICommand ShowVisualEffectsEditorCommand {
            get {
                return CreateRelayCommand(ref this._showVisualEffectsEditorCommand, p => ShowVisualEffectsEditor());
            }
        }

        public ICommand ShowFontFileSelectorCommand {
            get {
                return CreateRelayCommand(ref this._showFontFileSelectorCommand, p => ShowFontFileSelector());
            }
        }

        private void ShowToolOperationSetting() {
            // This dialog's view model is the only one of the three that is initialized before the
            // message is raised.
            using (var context = new ToolOperationSettingDialogViewModel()) {
                context.Initialize();
                var msg = new Livet.Messaging.GenericInteractionMessage<object>(context);
                RaiseMessage(InteractionMessageType.ShowToolOperationSetting, msg);
            }
        }

        private void ShowVisualEffectsEditor() {
            using (var context = new VisualEffectsViewModel()) {
                var msg = new Livet.Messaging.GenericInteractionMessage<object>(context);
                RaiseMessage(InteractionMessageType.ShowVisualEffectsEditor, msg);
            }
        }

        private void ShowFontFileSelector() {
            using (var context = new FontFileSelectorViewModel()) {
                // The thumbnail viewer is handed to the font selector through InitializeContexts,
                // and it is not disposed in this method.
                var thumbnailViewerContext = new ThumbnailViewerViewModel();
                context.InitializeContexts(thumbnailViewerContext);
                var msg = new Livet.Messaging.GenericInteractionMessage<object>(context);
                RaiseMessage(InteractionMessageType.ShowFontFileSelector, msg);
            }
        }
    }
}
