/*
 * Livet interaction action that opens a dialog when a GenericInteractionMessage<object> arrives:
 * it creates an instance of the Dialog subclass named by DialogType, makes the message value its
 * DataContext, applies the optional caption and size settings, and registers it with
 * WatchedDialogContainer under Tag. The dialog is then shown, modal or modeless, on the UI
 * dispatcher. For modeless requests, an existing dialog with the same Tag is either closed first
 * or makes the new request a no-op. While Dialog windows are open, the page navigator's app menu
 * is disabled, and it is re-enabled when the last one closes.
 */
using System;
using System.Linq;
using System.Windows;

using Livet.Behaviors.Messaging;
using Livet.Messaging;

using Navi.ViewModels;

using ZenlaLix.WPF.Dialogs;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF.Messaging
{
	/// <summary>
	/// DialogMessageを受信したときに、DialogTypeで指定したDialogを表示するInteractionMessageAction
	/// </summary>
	public class ShowDialogInteractionMessageAction : InteractionMessageAction<DependencyObject>
	{
		/// <summary>
		/// DialogTypeプロパティ
		/// </summary>
		public Type DialogType
		{
			get => (Type)GetValue(DialogTypeProperty);
			set => SetValue(DialogTypeProperty, value);
		}

		/// <summary>
		/// DialogTypeプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty DialogTypeProperty =
			DependencyProperty.Register(nameof(DialogType), typeof(Type), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(null));

		/// <summary>
		/// IsModalプロパティ
		/// </summary>
		public bool IsModal
		{
			get => (bool)GetValue(IsModalProperty);
			set => SetValue(IsModalProperty, value);
		}

		/// <summary>
		/// IsModalプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty IsModalProperty =
			DependencyProperty.Register(nameof(IsModal), typeof(bool), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(true));

		/// <summary>
		/// IsReplaceModelessプロパティ
		/// </summary>
		public bool IsReplaceModeless
		{
			get => (bool)GetValue(IsReplaceModelessProperty);
			set => SetValue(IsReplaceModelessProperty, value);
		}

		/// <summary>
		/// IsReplaceModelessプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty IsReplaceModelessProperty =
			DependencyProperty.Register(nameof(IsReplaceModeless), typeof(bool), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(false));

		/// <summary>
		/// Tagプロパティ
		/// </summary>
		public string Tag
		{
			get => (string)GetValue(TagProperty);
			set => SetValue(TagProperty, value);
		}

		/// <summary>
		/// Tagプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty TagProperty =
			DependencyProperty.Register(nameof(Tag), typeof(string), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(string.Empty));

		/// <summary>
		/// IsDisposeDataContextWhenClosedプロパティ
		/// </summary>
		public bool IsDisposeDataContextWhenClosed
		{
			get => (bool)GetValue(IsDisposeDataContextWhenClosedProperty);
			set => SetValue(IsDisposeDataContextWhenClosedProperty, value);
		}

		/// <summary>
		/// IsDisposeDataContextWhenClosedプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty IsDisposeDataContextWhenClosedProperty =
			DependencyProperty.Register(nameof(IsDisposeDataContextWhenClosed), typeof(bool), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(false));

		/// <summary>
		/// Captionプロパティ
		/// </summary>
		public string Caption
		{
			get => (string)GetValue(CaptionProperty);
			set => SetValue(CaptionProperty, value);
		}

		/// <summary>
		/// Captionプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty CaptionProperty =
			DependencyProperty.Register(nameof(Caption), typeof(string), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(string.Empty));

		/// <summary>
		/// Widthプロパティ
		/// </summary>
		public double Width
		{
			get => (double)GetValue(WidthProperty);
			set => SetValue(WidthProperty, value);
		}

		/// <summary>
		/// Widthプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty WidthProperty =
			DependencyProperty.Register(nameof(Width), typeof(double), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(double.NaN));

		/// <summary>
		/// Heightプロパティ
		/// </summary>
		public double Height
		{
			get => (double)GetValue(HeightProperty);
			set => SetValue(HeightProperty, value);
		}

		/// <summary>
		/// Heightプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty HeightProperty =
			DependencyProperty.Register(nameof(Height), typeof(double), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(double.NaN));

		/// <summary>
		/// MaxWidthプロパティ
		/// </summary>
		public double MaxWidth
		{
			get => (double)GetValue(MaxWidthProperty);
			set => SetValue(MaxWidthProperty, value);
		}

		/// <summary>
		/// MaxWidthプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty MaxWidthProperty =
			DependencyProperty.Register(nameof(MaxWidth), typeof(double), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(double.NaN));

		/// <summary>
		/// MaxHeightプロパティ
		/// </summary>
		public double MaxHeight
		{
			get => (double)GetValue(MaxHeightProperty);
			set => SetValue(MaxHeightProperty, value);
		}

		/// <summary>
		/// MaxHeightプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty MaxHeightProperty =
			DependencyProperty.Register(nameof(MaxHeight), typeof(double), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(double.NaN));

		/// <summary>
		/// MinWidthプロパティ
		/// </summary>
		public double MinWidth
		{
			get => (double)GetValue(MinWidthProperty);
			set => SetValue(MinWidthProperty, value);
		}

		/// <summary>
		/// MinWidthプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty MinWidthProperty =
			DependencyProperty.Register(nameof(MinWidth), typeof(double), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(double.NaN));

		/// <summary>
		/// MinHeightプロパティ
		/// </summary>
		public double MinHeight
		{
			get => (double)GetValue(MinHeightProperty);
			set => SetValue(MinHeightProperty, value);
		}

		/// <summary>
		/// MinHeightプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty MinHeightProperty =
			DependencyProperty.Register(nameof(MinHeight), typeof(double), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(double.NaN));

		/// <summary>
		/// ShowOnSubWindowプロパティ
		/// </summary>
		public bool ShowOnSubWindow
		{
			// Casting to bool? turns a null stored value into false instead of throwing on
			// unboxing.
			get => (bool?)GetValue(ShowOnSubWindowProperty) ?? false;
			set => SetValue(ShowOnSubWindowProperty, value);
		}

		/// <summary>
		/// ShowOnSubWindowプロパティのバッキングストア
		/// </summary>
		public static readonly DependencyProperty ShowOnSubWindowProperty =
			DependencyProperty.Register(nameof(ShowOnSubWindow), typeof(bool), typeof(ShowDialogInteractionMessageAction), new PropertyMetadata(false));

		/// <summary>
		/// メッセージを受信したときに、Dialogを表示します。
		/// </summary>
		/// <param name="message">メッセージ</param>
		protected override void InvokeAction(InteractionMessage message)
		{
			// Typed版のDialogメッセージじゃなかったら処理を抜ける
			if (message is GenericInteractionMessage<object> dialogMessage)
			{
				// A null Value is accepted here and rejected in ShowDialog, so no window opens for
				// it.
				this.ShowDialog(dialogMessage.Value);
			}
		}

		private void ShowDialog(object dialogContent)
		{
			if (dialogContent == null)
				return;

			// The Tag check applies only to modeless requests; modal requests never look at
			// existing dialogs with the same Tag.
			if (IsModal == false)
			{
				// With replacement on, any dialog already watched under this Tag is asked to close
				// with reason OpenNew. Without it, a second request for a Tag that is still open
				// is dropped.
				if (IsReplaceModeless)
					WatchedDialogContainer.GetInstance().CloseDialogAsync(Tag, CloseReason.OpenNew);
				else if (WatchedDialogContainer.GetInstance().Contains(Tag))
					return;
			}

			var dialogType = this.DialogType;
			Dialog? dialog = null;
			// A detached action or a DialogType that is null or not derived from Dialog leaves
			// dialog null, so the method returns without showing anything.
			if (this.AssociatedObject != null && null != dialogType && typeof(Dialog).IsAssignableFrom(dialogType))
			{
				// Activator.CreateInstance needs a public parameterless constructor on DialogType.
				dialog = Activator.CreateInstance(dialogType) as Dialog;
			}

			if (dialog == null)
				return;

			dialog.Owner = this.GetOwnerWindow();
			dialog.DataContext = dialogContent;

			// Size and caption are applied before the window is shown, so it opens at the
			// configured size.
			this.SetOptionalSetting(dialog);
			// Registration under Tag is what later Contains and CloseDialogAsync calls for the
			// same Tag find.
			WatchedDialogContainer.GetInstance().BeginWatch(dialog, Tag, IsDisposeDataContextWhenClosed);

			// Invoke runs synchronously, so for a modal dialog this call, and InvokeAction,
			// returns only after the dialog has closed; a modeless Show returns at once.
			Livet.DispatcherHelper.UIDispatcher.Invoke(() =>
			{
				// The menu is disabled before the window appears, so it cannot be used while the
				// dialog is opening.
				this.OnDialogShowing(dialog);

				if (this.IsModal)
					dialog.ShowDialog();
				else
					dialog.Show();
			});
		}

		/// <summary>
		/// When no page navigator is found, neither the menu is disabled nor the Closing handler
		/// attached, so the two steps always happen together.
		/// </summary>
		private void OnDialogShowing(Dialog dialog)
		{
			var pageNavigator = this.GetPageNavigator();
			if (pageNavigator == null)
				return;

			dialog.Closing += this.Dialog_Closing;

			pageNavigator.IsEnabledAppMenu = false;
		}

		private void Dialog_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
		{
			if (sender is Dialog dialog)
			{
				// Detaching keeps the handler from running again for the same dialog.
				dialog.Closing -= this.Dialog_Closing;

				// Closing fires while the window is still in Application.Windows, so the count
				// includes this dialog. With two dialogs open, the first to close sees 2 and
				// leaves the menu disabled; the last sees 1 and re-enables it.
				int count = this.CountDisplayedDialog();
				if (count > 1)
					return;

				var pageNavigator = this.GetPageNavigator();
				if (pageNavigator == null)
					return;

				pageNavigator.IsEnabledAppMenu = true;
			}
		}

		private int CountDisplayedDialog()
		{
			// Every open window of type Dialog is counted, including ones not opened through this
			// action.
			var windows = Application.Current.Windows.OfType<Dialog>();
			return windows.Count();
		}

		private PageNavigationViewModel? GetPageNavigator()
		{
			var mainWindowVm = MainWindowViewModel.GetInstanceFromMainWindow();
			return mainWindowVm?.PageNavigator;
		}

		/// <summary>
		/// Without ShowOnSubWindow the main window is the owner. With it, the owner is the
		/// associated object if it is a Window, or else its nearest ancestor Window, falling back
		/// to the main window when none is found.
		/// </summary>
		private Window GetOwnerWindow()
		{
			Window? owner = null;

			if (this.ShowOnSubWindow)
			{
				// 親 Window を探す
				var viewObject = this.AssociatedObject;
				if (viewObject is Window associatedWindow)
				{
					owner = associatedWindow;
				}
				else
				{
					owner = VisualTreeHelperEx.GetAncestorFromType<Window>(viewObject);
				}

				// BusyIndicator の子 UI に ShowInSubWindow を設定しても、親 Dialog の親 Window が ShowInSubWindow を探すために、
				// BusyIndicator 内部で Dialog が表示されてしまう。
				// BusyIndicator に対しては Dialog を表示しない。場合によっては呼出元の Dialog を閉じてしまうため。
				if (owner is BusyIndicator)
					owner = Application.Current.MainWindow;     // MainWindow を親 Window にしても、BusyIndicator より前面に Dialog が表示されない
			}

			return owner ?? Application.Current.MainWindow;
		}

		/// <summary>
		/// NaN is the unset marker for every size property, so each one left at its default keeps
		/// the value from the dialog's own XAML. For example, Width 600 with MaxWidth unset changes
		/// only dialog.Width. Max and min are assigned before the size itself.
		/// </summary>
		private void SetOptionalSetting(Dialog dialog)
		{
			if (!string.IsNullOrEmpty(this.Caption))
				dialog.Title = this.Caption;

			if (!double.IsNaN(this.MaxWidth))
				dialog.MaxWidth = this.MaxWidth;
			if (!double.IsNaN(this.MinWidth))
				dialog.MinWidth = this.MinWidth;
			if (!double.IsNaN(this.Width))
				dialog.Width = this.Width;

			if (!double.IsNaN(this.MaxHeight))
				dialog.MaxHeight = this.MaxHeight;
			if (!double.IsNaN(this.MinHeight))
				dialog.MinHeight = this.MinHeight;
			if (!double.IsNaN(this.Height))
				dialog.Height = this.Height;
		}
	}
}
