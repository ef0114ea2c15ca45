/*
 * Handles a view-model message carrying a string tag by asking the shared WatchedDialogContainer
 * to close the dialog with that tag; other message types do nothing.
 */
using System.Windows;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using Navi.ViewModels;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging {
	/// <summary>モーダルダイアログを閉じる</summary>
	public class CloseDialogInteractionMessageAction : InteractionMessageAction<DependencyObject> {
		/// <summary>コンストラクタ</summary>
		public CloseDialogInteractionMessageAction()
		{
			// Cleared so a dialog can still be closed when this window is not the active one.
			InvokeActionOnlyWhenWindowIsActive = false;
		}

		protected override void InvokeAction(InteractionMessage message)
		{
			if(message is GenericInteractionMessage<string> generic) {
				ForceCloseDialog(generic.Value);
			}
		}

		private void ForceCloseDialog(string tag)
		{
			// The close reason is always FromRequest, whoever sent the message.
			WatchedDialogContainer.GetInstance().CloseDialogAsync(tag, CloseReason.FromRequest);
		}
	}
}
