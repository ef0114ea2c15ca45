using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData;
using LPABRControl;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;
using Livet.EventListeners;
using Livet.EventListeners.WeakEvents;

namespace Navi.Utilities
{
	/// <summary>
	/// Internal library EventListenerFactory
	/// </summary>
	public static class EventListenerFactory
	{
		/// <summary>
		/// Create IDisposable event listener for PropertyChanged
		/// </summary>
		/// <param name="obj">PropertyChanged event handler</param>
		/// <param name="handler">Event handler</param>
		/// <param name="throwIfMarkingData">When this is MarkingDataBase and listener created and throw exception if this value is true</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreatePropertyChangedEventListener(
				this INotifyPropertyChanged obj,
				EventHandler<PropertyChangedEventArgs> handler,
				bool throwIfMarkingData = true)
		{
			// This check runs before the null test, so a null source never throws: a null
			// reference is not a MarkingDataBase. Passing false is the only way to subscribe a
			// MarkingDataBase directly. Otherwise the exception message points callers to the
			// CreateCurrent… listeners on MarkingDataManager.
			if (throwIfMarkingData && obj is MarkingDataBase)
			{
				throw new InvalidOperationException("MarkingDataBaseに対してはCreateCurrent…PropertyChangedEventListenerを使用してください。");
			}

			IDisposable listener = null;

			if (obj != null)
			{
				// The source holds only a static handler that reaches this listener through a weak
				// reference. The caller must therefore keep the returned object referenced for as
				// long as events are wanted; once it is collected, the handler stops being called
				// with no error. The add and remove lambdas capture obj, so the listener keeps the
				// source alive, not the other way round. Dispose runs the remove lambda to detach.
				listener = new LivetWeakEventListener<PropertyChangedEventHandler, PropertyChangedEventArgs>(
					h => h.Invoke,
					h => obj.PropertyChanged += h,
					h => obj.PropertyChanged -= h,
					handler);
			}

			// This is null when obj is null, so callers must allow for a null result before
			// calling Dispose. Every Create method in this class follows the same null rule for
			// its source.
			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for ItemPropertyChanged
		/// </summary>
		/// <param name="obj">ItemPropertyChanged event handler</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateItemPropertyChangedEventListener(
				this INotifyItemPropertyChanged obj,
				EventHandler<ItemPropertyChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (obj != null)
			{
				// The source event is already EventHandler<ItemPropertyChangedEventArgs>, so
				// h.Invoke converts between identical signatures.
				listener = new LivetWeakEventListener<EventHandler<ItemPropertyChangedEventArgs>, ItemPropertyChangedEventArgs>(
					h => h.Invoke,
					h => obj.ItemPropertyChanged += h,
					h => obj.ItemPropertyChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CollectionChanged
		/// </summary>
		/// <param name="obj">CollectionChanged event handler</param>
		/// <param name="handler">Event handler</param>
		/// <param name="throwIfMarkingData">When this is MarkingDataBase and listener created and throw exception if this value is true</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCollectionChangedEventListener(
				this INotifyCollectionChanged obj,
				EventHandler<NotifyCollectionChangedEventArgs> handler,
				bool throwIfMarkingData = true)
		{
			// As in CreatePropertyChangedEventListener, this check runs first and lets a null
			// source through. A MarkingDataBase is rejected unless throwIfMarkingData is false,
			// and the message names the CreateCurrent… collection listeners instead.
			if (throwIfMarkingData && obj is MarkingDataBase)
			{
				throw new InvalidOperationException("MarkingDataBaseに対してはCreateCurrent…CollectionChangedEventListenerを使用してください。");
			}

			IDisposable listener = null;

			if (obj != null)
			{
				// h => h.Invoke converts the EventHandler<NotifyCollectionChangedEventArgs>
				// wrapper into the source's own NotifyCollectionChangedEventHandler. This only
				// compiles while both delegates take (object, NotifyCollectionChangedEventArgs),
				// and the same rule holds for every conversion lambda in this class.
				listener = new LivetWeakEventListener<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
					h => h.Invoke,
					h => obj.CollectionChanged += h,
					h => obj.CollectionChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for ModeChanged of CredentialManager
		/// </summary>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCredentialManagerModeChangedEventListener(EventHandler<EventArgs> handler)
		{
			// The provider is resolved once, at creation time. If no
			// ISystemReservedPasswordProvider is registered yet, the result is null, and a later
			// registration is not picked up by this listener.
			var passwordProvider = ServiceLocator.Instance.GetService<ISystemReservedPasswordProvider>();

			IDisposable listener = null;

			if (passwordProvider != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => passwordProvider.ModeChanged += h,
					h => passwordProvider.ModeChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for ConnectionStarting
		/// </summary>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateHostConnectionStartingEventListener(EventHandler<EventArgs> handler)
		{
			// This check runs before the notifier lookup, so it applies even when GetInstance
			// yields null. The Connected and LoginUserSelectionRequested factories below make no
			// such check on their handler.
			ThrowIf.Null(handler, nameof(handler));

			IDisposable listener = null;

			// A null instance yields a null listener rather than an exception, so callers must not
			// assume a subscription exists.
			HostConnectionEventNotifier notifier = HostConnectionEventNotifier.GetInstance();
			if (notifier != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => notifier.ConnectionStarting += h,
					h => notifier.ConnectionStarting -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for ConnectionCompleted
		/// </summary>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateHostConnectionCompletedEventListener(EventHandler<EventArgs> handler)
		{
			ThrowIf.Null(handler, nameof(handler));

			IDisposable listener = null;

			// This uses the same notifier instance as ConnectionStarting. Each call creates a
			// separate listener that must be kept and disposed on its own.
			HostConnectionEventNotifier notifier = HostConnectionEventNotifier.GetInstance();
			if (notifier != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => notifier.ConnectionCompleted += h,
					h => notifier.ConnectionCompleted -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for Disconnected
		/// </summary>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateHostDisconnectedEventListener(EventHandler<EventArgs> handler)
		{
			ThrowIf.Null(handler, nameof(handler));

			IDisposable listener = null;

			// A null notifier leaves the handler unsubscribed and returns null, as with the other
			// host connection listeners.
			HostConnectionEventNotifier notifier = HostConnectionEventNotifier.GetInstance();
			if (notifier != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => notifier.Disconnected += h,
					h => notifier.Disconnected -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for HostConnected
		/// </summary>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateHostConnectedEventListener(EventHandler<HostConnectedEventArgs> handler)
		{
			IDisposable listener = null;

			// Unlike the three factories above, this one does not check the handler before
			// subscribing.
			var notifier = HostConnectionEventNotifier.GetInstance();
			if (notifier != null)
			{
				listener = new LivetWeakEventListener<HostConnectedEventHandler, HostConnectedEventArgs>(
					h => h.Invoke,
					h => notifier.Connected += h,
					h => notifier.Connected -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for LoginUserSelectionRequested
		/// </summary>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateLoginUserSelectionRequestedEventListener(EventHandler<System.ComponentModel.CancelEventArgs> handler)
		{
			IDisposable listener = null;

			var notifier = HostConnectionEventNotifier.GetInstance();

			if (notifier != null)
			{
				// The CancelEventArgs instance raised by the notifier is passed straight to the
				// handler. A handler that sets Cancel therefore writes to the very object the
				// notifier raised.
				listener = new LivetWeakEventListener<CancelEventHandler, System.ComponentModel.CancelEventArgs>(
					h => h.Invoke,
					h => notifier.LoginUserSelectionRequested += h,
					h => notifier.LoginUserSelectionRequested -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for HostErrorChanged
		/// </summary>
		/// <param name="ctrlHost">HostErrorChanged event handler</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateErrorChangedEventListener(
				this IControlHost ctrlHost,
				EventHandler<ErrorChangedEventArgs> handler)
		{
			IDisposable listener = null;

			// The listener accepts any IControlHost implementation. A null host returns null
			// instead of throwing.
			if (ctrlHost != null)
			{
				listener = new LivetWeakEventListener<ErrorChangedEventHandler, ErrorChangedEventArgs>(
					h => h.Invoke,
					h => ctrlHost.HostErrorChanged += h,
					h => ctrlHost.HostErrorChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for HostStatusRefreshed
		/// </summary>
		/// <param name="ctrlHost">HostStatusRefreshed event handler</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateHostStatusRefreshedEventListener(
				this IControlHost ctrlHost,
				EventHandler<HostStatusRefreshedEventArgs> handler)
		{
			IDisposable listener = null;

			if (ctrlHost != null)
			{
				listener = new LivetWeakEventListener<HostStatusRefreshedEventHandler, HostStatusRefreshedEventArgs>(
					h => h.Invoke,
					h => ctrlHost.HostStatusRefreshed += h,
					h => ctrlHost.HostStatusRefreshed -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for InnerClockChanged
		/// </summary>
		/// <param name="ctrlHost">InnerClockChanged event handler</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateInnerClockChangedEventListener(
				this IControlHost ctrlHost,
				EventHandler<InnerClockChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (ctrlHost != null)
			{
				listener = new LivetWeakEventListener<InnerClockChangedEventHandler, InnerClockChangedEventArgs>(
					h => h.Invoke,
					h => ctrlHost.InnerClockChanged += h,
					h => ctrlHost.InnerClockChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for InnerMarkerNameChanged
		/// </summary>
		/// <param name="ctrlHost">Control host</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateInnerMarkerNameChangedEventListener(
				this IControlHost ctrlHost,
				EventHandler<InnerMarkerNameChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (ctrlHost != null)
			{
				listener = new LivetWeakEventListener<InnerMarkerNameChangedEventHandler, InnerMarkerNameChangedEventArgs>(
					h => h.Invoke,
					h => ctrlHost.InnerMarkerNameChanged += h,
					h => ctrlHost.InnerMarkerNameChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for FileDataChanged
		/// </summary>
		/// <param name="mgr">MarkingDataMAnager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateFileDataChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<FileDataChangedEventArgs> handler)
		{
			IDisposable listener = null;

			// Each MarkingDataManager event gets its own listener. A screen watching several of
			// them must hold one IDisposable per event and dispose each one.
			if (mgr != null)
			{
				listener = new LivetWeakEventListener<FileDataChangedEventHandler, FileDataChangedEventArgs>(
					h => h.Invoke,
					h => mgr.FileDataChanged += h,
					h => mgr.FileDataChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for DataLoaded
		/// </summary>
		/// <param name="mgr">MarkingDataMAnager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateDataLoadedEventListener(
				this MarkingDataManager mgr,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => mgr.DataLoaded += h,
					h => mgr.DataLoaded -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for DataSaved
		/// </summary>
		/// <param name="mgr">MarkingDataMAnager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateDataSavedEventListener(
				this MarkingDataManager mgr,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => mgr.DataSaved += h,
					h => mgr.DataSaved -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for StartProcess
		/// </summary>
		/// <param name="mgr">MarkingDataMAnager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateStartProcessEventListener(
				this MarkingDataManager mgr,
				EventHandler<StartProcessEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<StartProcessEventHandler, StartProcessEventArgs>(
					h => h.Invoke,
					h => mgr.StartProcess += h,
					h => mgr.StartProcess -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for EndProcess
		/// </summary>
		/// <param name="mgr">MarkingDataMAnager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateEndProcessEventListener(
				this MarkingDataManager mgr,
				EventHandler<EndProcessEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EndProcessEventHandler, EndProcessEventArgs>(
					h => h.Invoke,
					h => mgr.EndProcess += h,
					h => mgr.EndProcess -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listner of MarkingDataManager.SelectionInfo.SelectedItemsChangedEvent
		/// </summary>
		/// <param name="mgr">Target MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>event listener</returns>
		public static IDisposable CreateSelectedItemsChangedEventListener(this MarkingDataManager mgr, EventHandler<EventArgs> handler)
		{
			IDisposable listner = null;
			// SelectionInfo is read once here and captured by both lambdas. If the manager later
			// exposes a different SelectionInfo, this listener stays attached to, and detaches
			// from, the instance read now. The result is null when either mgr or its SelectionInfo
			// is null.
			var info = mgr?.SelectionInfo;
			if (info != null)
			{
				listner = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => info.SelectedItemsChanged += h,
					h => info.SelectedItemsChanged -= h,
					handler);
			}
			return listner;
		}

		/// <summary>
		/// Create IDisposable event listner of MarkingDataManager.SelectionInfo.SelectedPointRadiationElement
		/// </summary>
		/// <param name="mgr">Target MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>event listener</returns>
		public static IDisposable CreateSelectedPointRadiationElementsChangedEventListener(this MarkingDataManager mgr, EventHandler<EventArgs> handler)
		{
			IDisposable listner = null;
			// This follows the same capture rule as CreateSelectedItemsChangedEventListener: the
			// listener is bound to the SelectionInfo present at this call.
			var info = mgr?.SelectionInfo;
			if (info != null)
			{
				listner = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => info.SelectedPointRadElementsChanged += h,
					h => info.SelectedPointRadElementsChanged -= h,
					handler);
			}
			return listner;
		}

		/// <summary>
		/// Create IDisposable event listner of MarkingDataManager.SelectionInfo.SelectedCustomShapeElementsChangedEvent
		/// </summary>
		/// <param name="mgr">Target MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>event listener</returns>
		public static IDisposable CreateSelectedCustomShapeElementsChangedEventListener(this MarkingDataManager mgr, EventHandler<EventArgs> handler)
		{
			IDisposable listner = null;
			// The SelectionInfo read here is the one subscribed and later unsubscribed; a
			// replacement on the manager is not followed.
			var info = mgr?.SelectionInfo;
			if (info != null)
			{
				listner = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => info.SelectedCustomShapeElementsChanged += h,
					h => info.SelectedCustomShapeElementsChanged -= h,
					handler);
			}
			return listner;
		}

		/// <summary>
		/// Create IDisposable event listner of MarkingDataManager.SelectionInfo.SelectedFilteringShapeIdChangedEvent
		/// </summary>
		/// <param name="mgr">Target MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>event listener</returns>
		public static IDisposable CreateSelectedFilteringShapeIdChangedEventListener(this MarkingDataManager mgr, EventHandler<EventArgs> handler)
		{
			IDisposable listner = null;
			// The SelectionInfo is captured once, as in the other selection listeners, so the
			// result is null if the manager has none at this moment.
			var info = mgr?.SelectionInfo;
			if (info != null)
			{
				listner = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => info.SelectedFilteringShapeIdChanged += h,
					h => info.SelectedFilteringShapeIdChanged -= h,
					handler);
			}
			return listner;
		}

		/// <summary>
		/// Create IDisposable event listner of MarkingDataManager.SelectionInfo.SelectedMonitoringShapeIdChangedEvent
		/// </summary>
		/// <param name="mgr">Target MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>event listener</returns>
		public static IDisposable CreateSelectedMonitoringShapeIdChangedEventListener(this MarkingDataManager mgr, EventHandler<EventArgs> handler)
		{
			IDisposable listner = null;
			// This listener is bound to the SelectionInfo instance read here, not to whatever the
			// manager exposes later.
			var info = mgr?.SelectionInfo;
			if (info != null)
			{
				listner = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => info.SelectedMonitoringShapeIdChanged += h,
					h => info.SelectedMonitoringShapeIdChanged -= h,
					handler);
			}
			return listner;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentFileChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentFileChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<FileChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<FileChangedEventHandler, FileChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CurrentFileChanged += h,
					h => mgr.CurrentFileChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentFilePropertyChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentFilePropertyChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<PropertyChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				// This subscribes on the manager rather than on a MarkingDataBase, which is the
				// route the exception in CreatePropertyChangedEventListener points to. The
				// listener's link is to mgr alone, not to any data object.
				listener = new LivetWeakEventListener<PropertyChangedEventHandler, PropertyChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CurrentFilePropertyChanged += h,
					h => mgr.CurrentFilePropertyChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentRootCollectionChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentRootCollectionChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<NotifyCollectionChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				// This is the manager-level counterpart to CreateCollectionChangedEventListener
				// for marking data. It does not pass through the MarkingDataBase check.
				listener = new LivetWeakEventListener<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CurrentRootCollectionChanged += h,
					h => mgr.CurrentRootCollectionChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentFileCollectionChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentFileCollectionChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<NotifyCollectionChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CurrentFileCollectionChanged += h,
					h => mgr.CurrentFileCollectionChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentFileHasErrorChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentFileHasErrorChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => mgr.CurrentFileHasErrorChanged += h,
					h => mgr.CurrentFileHasErrorChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentRootPropertyErrorsChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentRootPropertyErrorsChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<PropertyChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<PropertyChangedEventHandler, PropertyChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CurrentRootPropertyErrorsChanged += h,
					h => mgr.CurrentRootPropertyErrorsChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentFilePropertyErrorsChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentFilePropertyErrorsChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<PropertyChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<PropertyChangedEventHandler, PropertyChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CurrentFilePropertyErrorsChanged += h,
					h => mgr.CurrentFilePropertyErrorsChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentRootInstanceErrorChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentRootInstanceErrorChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => mgr.CurrentRootInstanceErrorChanged += h,
					h => mgr.CurrentRootInstanceErrorChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentFileInstanceErrorChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentFileInstanceErrorChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => mgr.CurrentFileInstanceErrorChanged += h,
					h => mgr.CurrentFileInstanceErrorChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for LoadNotificationRequested
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateLoadNotificationRequestedEventListener(
				this MarkingDataManager mgr,
				EventHandler<LoadNotificationRequestedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				// The source event is declared as
				// EventHandler<LoadNotificationRequestedEventArgs>, so the conversion lambda wraps
				// a delegate of the same type.
				listener = new LivetWeakEventListener<EventHandler<LoadNotificationRequestedEventArgs>, LoadNotificationRequestedEventArgs>(
					h => h.Invoke,
					h => mgr.LoadNotificationRequested += h,
					h => mgr.LoadNotificationRequested -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for LoadNotificationClosed
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateLoadNotificationClosedEventListener(
				this MarkingDataManager mgr,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => mgr.LoadNotificationClosed += h,
					h => mgr.LoadNotificationClosed -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for CurrentAccessModeChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateCurrentAccessModeChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => mgr.CurrentAccessModeChanged += h,
					h => mgr.CurrentAccessModeChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listener for MarkingObjectNumberChanged
		/// </summary>
		/// <param name="mgr">MarkingDataManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Event listener</returns>
		public static IDisposable CreateMarkingObjectNumberChangedEventListener(
				this MarkingDataManager mgr,
				EventHandler<MarkingObjectNumberChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<EventHandler<MarkingObjectNumberChangedEventArgs>, MarkingObjectNumberChangedEventArgs>(
					h => h.Invoke,
					h => mgr.MarkingObjectNumberChanged += h,
					h => mgr.MarkingObjectNumberChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Creat listener for changing 3D selection for this
		/// </summary>
		/// <param name="info">Marking data selecdion info</param>
		/// <param name="handler">Handler fo event</param>
		/// <returns>Disposable instance for event listener.</returns>
		public static IDisposable CreateMarkingDataSelectionChangedEventListener(this MarkingDataSelectionInfo3D info, EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (info != null)
			{
				// Here the 3D selection info is subscribed directly rather than read from a
				// manager. It is captured as passed, and a null info returns null.
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => info.SelectionChanged += h,
					h => info.SelectionChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment LmCore.Session.CameraManager.CameraImageGot
		/// </summary>
		/// <param name="mgr">Target LmCore.Session.CameraManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateCameraImageGotEventLisener(
				this CameraManager mgr,
				EventHandler<CameraImageGotEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				// The listener does not marshal to the UI thread. The handler runs on whichever
				// thread raises CameraImageGot, and the same applies to the other camera events
				// below.
				listener = new LivetWeakEventListener<CameraImageGotEventHandler, CameraImageGotEventArgs>(
					h => h.Invoke,
					h => mgr.CameraImageGot += h,
					h => mgr.CameraImageGot -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LmCore.Session.CameraManager.CameraConnectionStatusChanged
		/// </summary>
		/// <param name="mgr">Target LmCore.Session.CameraManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateCameraConnectionStatusChangedEventLisener(
				this CameraManager mgr,
				EventHandler<CameraConnectionStatusChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<CameraConnectionStatusChangedEventHandler, CameraConnectionStatusChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CameraConnectionStatusChanged += h,
					h => mgr.CameraConnectionStatusChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LmCore.Session.CameraManager.CameraUndistortedImageGot
		/// </summary>
		/// <param name="mgr">Target LmCore.Session.CameraManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateCameraUndistortedImageGotEventLisener(
				this CameraManager mgr,
				EventHandler<CameraUndistortedImageGotEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<CameraUndistortedImageGotEventHandler, CameraUndistortedImageGotEventArgs>(
					h => h.Invoke,
					h => mgr.CameraUndistortedImageGot += h,
					h => mgr.CameraUndistortedImageGot -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LmCore.Session.CameraManager.CameraRawImageCaptured
		/// </summary>
		/// <param name="mgr">Target LmCore.Session.CameraManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateCameraRawImageCapturedEventLisener(
				this CameraManager mgr,
				EventHandler<CameraUndistortedImageGotEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				// The raw-capture event carries CameraUndistortedImageGotEventArgs, so its handler
				// takes the same argument type as CreateCameraUndistortedImageGotEventLisener.
				listener = new LivetWeakEventListener<CameraRawImageCapturedEventHandler, CameraUndistortedImageGotEventArgs>(
					h => h.Invoke,
					h => mgr.CameraRawImageCaptured += h,
					h => mgr.CameraRawImageCaptured -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LmCore.Session.CameraManager.CameraCapturedImageTransformed
		/// </summary>
		/// <param name="mgr">Target LmCore.Session.CameraManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		internal static IDisposable CreateCameraCapturedImageTransformedEventLisener(
				this CameraManager mgr,
				EventHandler<CameraCapturedImageTransformedEventArgs> handler)
		{
			// This method is internal, unlike its neighbours, so it can only be called from within
			// this assembly.
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<CameraCapturedImageTransformedEventHandler, CameraCapturedImageTransformedEventArgs>(
					h => h.Invoke,
					h => mgr.CameraCapturedImageTransformed += h,
					h => mgr.CameraCapturedImageTransformed -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LmCore.Session.CameraManager.CameraImageGettingStatusChanged
		/// </summary>
		/// <param name="mgr">Target LmCore.Session.CameraManager</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateCameraImageGettingStatusChangedEventLisener(
				this CameraManager mgr,
				EventHandler<CameraImageGettingStatusChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (mgr != null)
			{
				listener = new LivetWeakEventListener<CameraImageGettingStatusChangedEventHandler, CameraImageGettingStatusChangedEventArgs>(
					h => h.Invoke,
					h => mgr.CameraImageGettingStatusChanged += h,
					h => mgr.CameraImageGettingStatusChanged -= h,
					handler);
			}

			return listener;
		}

		#region LPABSR30

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.ImageDataGot
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30ImageDataGotEventLisener(
				this LPABRControl.LPABR30Control lpabr30,
				EventHandler<ImageDataGotEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				// Each LPABR30Control event needs its own listener. A null control returns null
				// for every one of them.
				listener = new LivetWeakEventListener<ImageDataGotEventHandler, ImageDataGotEventArgs>(
					h => h.Invoke,
					h => lpabr30.ImageDataGot += h,
					h => lpabr30.ImageDataGot -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.ReadTestProgressChanged
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30ReadTestProgressChangedEventListener(
				this LPABR30Control lpabr30,
				EventHandler<ReadTestChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				// Progress and completion are separate events, so watching a whole read test takes
				// both this listener and CreateLpabr30ReadTestCompletedEventListener.
				listener = new LivetWeakEventListener<ReadTestChangedEventHandler, ReadTestChangedEventArgs>(
					h => h.Invoke,
					h => lpabr30.ReadTestProgressChanged += h,
					h => lpabr30.ReadTestProgressChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.ReadTestCompleted
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30ReadTestCompletedEventListener(
				this LPABR30Control lpabr30,
				EventHandler<ReadTestCompletedEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				listener = new LivetWeakEventListener<ReadTestCompletedEventHandler, ReadTestCompletedEventArgs>(
					h => h.Invoke,
					h => lpabr30.ReadTestCompleted += h,
					h => lpabr30.ReadTestCompleted -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.FocusTuningProgressChanged
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30FocusTuningProgressChangedEventListener(
				this LPABR30Control lpabr30,
				EventHandler<FocusTuningChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				// The progress listener does not cover completion;
				// CreateLpabr30FocusTuningCompletedEventListener must be created for that
				// separately.
				listener = new LivetWeakEventListener<FocusTuningChangedEventHandler, FocusTuningChangedEventArgs>(
					h => h.Invoke,
					h => lpabr30.FocusTuningProgressChanged += h,
					h => lpabr30.FocusTuningProgressChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.FocusTuningCompleted
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30FocusTuningCompletedEventListener(
				this LPABR30Control lpabr30,
				EventHandler<FocusTuningCompletedEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				listener = new LivetWeakEventListener<FocusTuningCompletedEventHandler, FocusTuningCompletedEventArgs>(
					h => h.Invoke,
					h => lpabr30.FocusTuningCompleted += h,
					h => lpabr30.FocusTuningCompleted -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.ReadingDone
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30ReadingDoneEventListener(
				this LPABR30Control lpabr30,
				EventHandler<LPABRControl.ReadDoneEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				// The delegate and argument types are qualified with LPABRControl so that these
				// exact types are bound.
				listener = new LivetWeakEventListener<LPABRControl.ReadDoneEventHandler, LPABRControl.ReadDoneEventArgs>(
					h => h.Invoke,
					h => lpabr30.ReadingDone += h,
					h => lpabr30.ReadingDone -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.AutoTuningProgressChanged
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30AutoTuningProgressChangedEventListener(
				this LPABR30Control lpabr30,
				EventHandler<AutoTuningChangedEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				// Progress and completion of auto tuning arrive on separate events, each needing
				// its own listener.
				listener = new LivetWeakEventListener<AutoTuningChangedEventHandler, AutoTuningChangedEventArgs>(
					h => h.Invoke,
					h => lpabr30.AutoTuningProgressChanged += h,
					h => lpabr30.AutoTuningProgressChanged -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.AutoTuningCompleted
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLpabr30AutoTuningCompletedEventListener(
				this LPABR30Control lpabr30,
				EventHandler<AutoTuningCompletedEventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				listener = new LivetWeakEventListener<AutoTuningCompletedEventHandler, AutoTuningCompletedEventArgs>(
					h => h.Invoke,
					h => lpabr30.AutoTuningCompleted += h,
					h => lpabr30.AutoTuningCompleted -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for DispatcheTimer.Tick
		/// </summary>
		/// <param name="timer">Target instance of DispatcheTimer</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLPABR30TimerTickEventListener(
				this DispatcherTimer timer,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (timer != null)
			{
				// Dispose only removes the Tick handler; it neither starts nor stops the timer,
				// which keeps ticking until stopped elsewhere. DispatcherTimer raises Tick on the
				// thread of its Dispatcher.
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => timer.Tick += h,
					h => timer.Tick -= h,
					handler);
			}

			return listener;
		}

		/// <summary>
		/// Create IDisposable event listment for LPABRControl.LPABR30Control.ConnectionLost
		/// </summary>
		/// <param name="lpabr30">Target LPABR30Control</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateLPABR30ConnectionLostEventListener(
				this LPABR30Control lpabr30,
				EventHandler<EventArgs> handler)
		{
			IDisposable listener = null;

			if (lpabr30 != null)
			{
				// ConnectionLost uses the plain EventHandler delegate, so EventArgs carries no
				// detail about the loss.
				listener = new LivetWeakEventListener<EventHandler, EventArgs>(
					h => h.Invoke,
					h => lpabr30.ConnectionLost += h,
					h => lpabr30.ConnectionLost -= h,
					handler);
			}

			return listener;
		}

		#endregion

		#region BoardConnection

		/// <summary>
		/// Create IDisposable event listment for LmCore.Session.BoardConnection.BoardConnectionErrorThrowed
		/// </summary>
		/// <param name="bardConn">Target LmCore.Session.BoardConnection</param>
		/// <param name="handler">Event handler</param>
		/// <returns>Listener</returns>
		public static IDisposable CreateBoardConnectionErrorEventLisener(
				this BoardConnection bardConn,
				EventHandler<BoardConnection.BoardConnectionErrorEventArgs> handler)
		{
			IDisposable listener = null;

			if (bardConn != null)
			{
				// The delegate and argument types are nested inside BoardConnection. A null
				// connection returns null instead of subscribing.
				listener = new LivetWeakEventListener<BoardConnection.BoardConnectionErrorEventHandler, BoardConnection.BoardConnectionErrorEventArgs>(
					h => h.Invoke,
					h => bardConn.BoardConnectionErrorThrowed += h,
					h => bardConn.BoardConnectionErrorThrowed -= h,
					handler);
			}

			return listener;
		}

		#endregion
	}
}
