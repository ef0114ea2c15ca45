/*
 * Runs a view model's activation command once, after the associated element is set up and whenever
 * a new ActivationObject is bound. The run is posted to the UI dispatcher at ContextIdle priority.
 * The object is marked activated only when its command could execute, so later calls do nothing
 * for it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Livet;
using Navi.ViewModels;

namespace ZenlaLix.WPF.Behaviors
{
	public class ActivateControlBehavior : BehaviorBase<FrameworkElement>
	{
		public static readonly DependencyProperty ActivationObjectProperty =
			DependencyProperty.Register("ActivationObject", typeof(ISupportContentActivation), typeof(ActivateControlBehavior),
				new PropertyMetadata(null, OnActivationObjectPropertyChanged));

		/// <summary>
		/// Stays false until OnSetup and again after OnCleanup, so property changes outside that
		/// span start no activation; a value bound before setup is picked up by OnSetup itself.
		/// </summary>
		private bool isOnSetupCalled = false;

		public ISupportContentActivation ActivationObject
		{
			get { return (ISupportContentActivation)GetValue(ActivationObjectProperty); }
			set { SetValue(ActivationObjectProperty, value); }
		}

		private static void OnActivationObjectPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			if (o is ActivateControlBehavior self && self.isOnSetupCalled)
			{
				var obj = e.NewValue as ISupportContentActivation;
				self.ExecuteActivateCommand(obj);
			}
		}

		protected override void OnSetup()
		{
			this.isOnSetupCalled = true;
			this.ExecuteActivateCommand(this.ActivationObject);
		}

		protected override void OnCleanup()
		{
			this.isOnSetupCalled = false;
		}

		private void ExecuteActivateCommand(ISupportContentActivation obj)
		{
            var _ = DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
            {
                // Checked when the posted action runs, not when it was queued. A null object, one
                // already activated, or one disposed makes a comparison true and ends the run.
                if (obj?.IsActivated != false || obj?.IsDisposed != false) { return; }
                if (obj.ActivateCommand is not ICommand command) { return; }

                // When CanExecute is false, IsActivated stays false, so a later call may still run
                // the command.
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                    obj.IsActivated = true;
                }
            }));
        }
	}
}
