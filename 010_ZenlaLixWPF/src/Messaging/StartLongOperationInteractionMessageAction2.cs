/*
 * Livet interaction action that, on a LongOperationMessage2, opens a BusyIndicator window modally
 * to run the message's StartAction with the Prompt text. The owner is the main window or, with
 * ShowOnSubWindow, the window that hosts the associated object. Because ShowDialog blocks, the
 * window's OperationResult is copied into message.Response only after the indicator closes, so the
 * sender reads the result once the action returns.
 */
using System.Windows;

using LmCore.Utility;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using Navi.Messaging;
using ZenlaLix.WPF.Dialogs;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging
{
	/// <summary>
	/// LongOperationMessage2 (Application パラメータを含まない) を受信したとき、LongOperationWindow を表示します。
	/// </summary>
	public class StartLongOperationInteractionMessageAction2 : InteractionMessageAction<DependencyObject>
	{
		/// <summary>
		/// Promptプロパティ
		/// </summary>
		public string Prompt
		{
			// A null stored value is returned as an empty string.
			get => (string)(GetValue(PromptProperty) ?? string.Empty);
			set => SetValue(PromptProperty, value);
		}

		/// <summary>
		/// Promptプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty PromptProperty =
			DependencyProperty.Register(nameof(Prompt), typeof(string), typeof(StartLongOperationInteractionMessageAction2), new PropertyMetadata(string.Empty));

		/// <summary>
		/// ShowOnSubWindowプロパティ
		/// </summary>
		public bool ShowOnSubWindow
		{
			get => (bool?)GetValue(ShowOnSubWindowProperty) ?? false;
			set => SetValue(ShowOnSubWindowProperty, value);
		}

		/// <summary>
		/// ShowOnSubWindowプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty ShowOnSubWindowProperty =
			DependencyProperty.Register(nameof(ShowOnSubWindow), typeof(bool), typeof(StartLongOperationInteractionMessageAction2), new PropertyMetadata(false));

		/// <summary>
		/// InvokeAction
		/// </summary>
		/// <param name="message">メッセージ</param>
		protected override void InvokeAction(InteractionMessage message)
		{
			if (message is LongOperationMessage2 lopMessage)
			{
				this.StartLongOperation(lopMessage);
			}
		}

		private void StartLongOperation(LongOperationMessage2 message)
		{
			ThrowIf.Null(message, nameof(message));

			var owner = this.GetOwnerWindow();

			// Hiding the window from the taskbar leaves only its owner there while the operation
			// runs.
			var window = new BusyIndicator(message.StartAction, this.Prompt)
			{
				Owner = owner,
				ShowInTaskbar = false,
			};
			window.ShowDialog();

			// Runs after ShowDialog returns, so the result is read from the closed window.
			message.Response = window.OperationResult;
		}

		/// <summary>
		/// オブジェクトを示す新しイインスタンスを作成します。
		/// </summary>
		/// <returns>新しく作成されたオブジェクト。</returns>
		protected override Freezable CreateInstanceCore() => new StartLongOperationInteractionMessageAction2();

		/// <summary>
		/// Same owner rule as the dialog action, without the BusyIndicator check: the associated
		/// Window or its nearest ancestor Window, otherwise the main window.
		/// </summary>
		private Window GetOwnerWindow()
		{
			Window? owner = null;

			if (this.ShowOnSubWindow)
			{
				var dependencyObject = this.AssociatedObject;
				if (dependencyObject is Window associatedWindow)
				{
					owner = associatedWindow;
				}
				else
				{
					owner = VisualTreeHelperEx.GetAncestorFromType<Window>(dependencyObject);
				}
			}

			return owner ?? Application.Current.MainWindow;
		}
	}
}
