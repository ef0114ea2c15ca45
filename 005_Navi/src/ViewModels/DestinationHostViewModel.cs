/*
 * Exposes the shared HostStatusMonitor's host status for binding; HostStatus stays null until
 * Initialize copies the reference and raises change notification.
 */
using Navi.Utilities;

namespace Navi.ViewModels
{
	public class DestinationHostViewModel : ViewModelBase
	{
		public DestinationHostViewModel()
		{

		}

		public ObservableHostStatus HostStatus
		{
			get { return hostStatus; }
			private set { SetPropertyValue(value, ref hostStatus, "HostStatus"); }
		}

		internal void Initialize()
		{
			HostStatus = HostStatusMonitor.GetInstance().HostStatus;
		}

		private ObservableHostStatus hostStatus;
	}
}
