/*
 * Handles a view-model message carrying a bool by asking the shared WatchedDialogContainer to
 * close every watched dialog, using the bool as the force flag; other message types do nothing.
 */
using System.Windows;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging {
	/// <summary>すべてのモーダルダイアログを閉じる</summary>
	public class CloseAllDialogsInteractionMessageAction : InteractionMessageAction<DependencyObject> {
		/// <summary>コンストラクタ</summary>
		public CloseAllDialogsInteractionMessageAction()
		{
			// Cleared so the action also runs while the window is not active.
			InvokeActionOnlyWhenWindowIsActive = false;
		}

		protected override void InvokeAction(InteractionMessage message)
		{
			if(message is GenericInteractionMessage<bool> generic) {
				CloseAllDialogs(generic.Value);
			}
		}

		private void CloseAllDialogs(bool isForce)
		{
			WatchedDialogContainer.GetInstance().CloseAllDialogsAsync(isForce);
		}
	}
}
