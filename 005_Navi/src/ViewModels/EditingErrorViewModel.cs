/*
 * Keeps EditingErrorMessage in step with the first error of the marking data manager's current
 * file, falling back to the first error of that file's parent RootFile. Initialize computes the
 * message once, then subscribes to seven manager events covering file switches, collection adds
 * and removes, property error changes and instance error changes, for both the current root and
 * the current file. Each Subscribe method drops whatever disposable is stored under its tag before
 * adding a new one. Every handler calls RefreshErrorMessage, which rereads the manager's state and
 * ignores the event data.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using Navi.Utilities;

namespace Navi.ViewModels
{
	public class EditingErrorViewModel : ViewModelBase
	{
		internal EditingErrorViewModel()
		{
		}

		public string EditingErrorMessage
		{
			get { return editingErrorMessage; }
			private set { SetPropertyValue(value, ref editingErrorMessage, "EditingErrorMessage"); }
		}

		internal void Initialize()
		{
			// Computing the message before subscribing lets the view show the current state even
			// if no event ever fires.
			RefreshErrorMessage();
			var mgr = CommonFeatures.MarkingDataManager;
			this.SubscribeCurrentFileChanged(mgr);
			this.SubscribeCurrentRootCollectionChanged(mgr);
			this.SubscribeCurrentRootPropertyErrorsChanged(mgr);
			this.SubscribeCurrentRootInstanceErrorChanged(mgr);
			this.SubscribeCurrentFileCollectionChanged(mgr);
			this.SubscribeCurrentFilePropertyErrorsChanged(mgr);
			this.SubscribeCurrentFileInstanceErrorChanged(mgr);
		}

		private void SubscribeCurrentFileChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentFileChanged";
			// Clearing the tag first means a repeated Initialize does not keep an earlier listener
			// stored next to the new one.
			this.RemoveTaggedDisposable(tag);
			// With no manager, the tag stays empty and no events arrive for it.
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFileChangedEventListener(
					mgr, this.OnDataManagerCurrentFileChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		private void SubscribeCurrentRootCollectionChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentRootCollectionChanged";
			this.RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentRootCollectionChangedEventListener(
					mgr, this.OnDataManagerCurrentRootCollectionChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		private void SubscribeCurrentRootPropertyErrorsChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentRootPropertyErrorsChanged";
			this.RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentRootPropertyErrorsChangedEventListener(
					mgr, this.OnDataManagerCurrentRootPropertyErrorsChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		private void SubscribeCurrentRootInstanceErrorChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentRootInstanceErrorChanged";
			this.RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentRootInstanceErrorChangedEventListener(
					mgr, this.OnDataManagerCurrentRootInstanceErrorChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		private void SubscribeCurrentFileCollectionChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentFileCollectionChanged";
			this.RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFileCollectionChangedEventListener(
					mgr, this.OnDataManagerCurrentFileCollectionChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		private void SubscribeCurrentFilePropertyErrorsChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentFilePropertyErrorsChanged";
			this.RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFilePropertyErrorsChangedEventListener(
					mgr, this.OnDataManagerCurrentFilePropertyErrorsChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		private void SubscribeCurrentFileInstanceErrorChanged(MarkingDataManager mgr)
		{
			const string tag = "DataManagerCurrentFileInstanceErrorChanged";
			this.RemoveTaggedDisposable(tag);
			if (mgr != null)
			{
				var disposable = EventListenerFactory.CreateCurrentFileInstanceErrorChangedEventListener(
					mgr, this.OnDataManagerCurrentFileInstanceErrorChanged);
				this.AddTaggedDisposable(tag, disposable);
			}
		}

		private void OnDataManagerCurrentFileChanged(object sender, FileChangedEventArgs e)
		{
			this.RefreshErrorMessage();
		}

		private void OnDataManagerCurrentRootCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add and Remove refresh; Replace, Move and Reset do not, so a Reset does not
			// update the message by this path.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
	                this.RefreshErrorMessage();
					break;
			}
		}

		private void OnDataManagerCurrentRootPropertyErrorsChanged(object sender, PropertyChangedEventArgs e)
		{
			this.RefreshErrorMessage();
		}

		private void OnDataManagerCurrentRootInstanceErrorChanged(object sender, EventArgs e)
		{
			this.RefreshErrorMessage();
		}

		private void OnDataManagerCurrentFileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Same filter as the root collection handler: only Add and Remove trigger a refresh.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Remove:
	                this.RefreshErrorMessage();
					break;
			}
		}

		private void OnDataManagerCurrentFilePropertyErrorsChanged(object sender, PropertyChangedEventArgs e)
		{
			this.RefreshErrorMessage();
		}

		private void OnDataManagerCurrentFileInstanceErrorChanged(object sender, EventArgs e)
		{
			this.RefreshErrorMessage();
		}

		private void RefreshErrorMessage()
		{
			// The manager is dereferenced without a null check, so it must be set before
			// Initialize or any handler runs.
			var markingDataManager = CommonFeatures.MarkingDataManager;
			var markingFile = markingDataManager.GetCurrentFile();
			// With no current file the previous message is kept, not cleared.
			if (markingFile != null)
			{
				var error = markingFile.FirstError;
				// Example: the file's FirstError is empty and the parent RootFile's FirstError is
				// "X", so the message becomes "X"; if the file has its own error, the parent is
				// never consulted.
				if (string.IsNullOrEmpty(error))
				{
					var parent = markingFile.GetParent<RootFile>();
					if (parent != null)
					{
						error = parent.FirstError;
					}
				}
				// The error may still be null or empty when neither file has one, which clears the
				// shown message.
				this.EditingErrorMessage = error;
			}
		}

		/// <summary>
		/// Starts empty so bindings read an empty string before Initialize runs.
		/// </summary>
		private string editingErrorMessage = string.Empty;
	}
}
