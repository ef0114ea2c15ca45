/*
 * Probes each Bluetooth device saved by BtDeviceSerializer on a background worker. It raises
 * LaserMarkerDiscovered for every device that answers with marker info, then raises
 * LaserMarkerSearchCompleted. SearchLaserMarkerAsync attaches the worker handlers and
 * Worker_RunWorkerCompleted detaches them, so each search starts with exactly one set. Discoveries
 * travel from DoWork to ProgressChanged as the progress UserState, and the percentage is always 0.
 */
using System;
using System.ComponentModel;

using LmCore;
using LmCore.Session;
using LmData;
using Navi.ViewModels;

namespace Navi.Utilities
{
	class BluetoothSearchHelper
	{
		public event EventHandler<LaserMarkerDiscoveredEventArgs> LaserMarkerDiscovered;

		public event EventHandler LaserMarkerSearchCompleted;

		private readonly BtDevice[] btDeviceList;

		private readonly BackgroundWorker worker;

		private BluetoothSearchHelper(BtDevice[] btDeviceList)
		{
			this.btDeviceList = btDeviceList;

			this.worker = new BackgroundWorker
			{
				WorkerReportsProgress = true,
				WorkerSupportsCancellation = true,
			};
		}

		internal static BluetoothSearchHelper Create()
		{
			BtDevice[] btDeviceList = BtDeviceSerializer.GetInstance().LoadDevices();

			return new BluetoothSearchHelper(btDeviceList);
		}

		internal bool IsBusy
		{
			get { return this.worker.IsBusy; }
		}

		internal void SearchLaserMarkerAsync()
		{
			// Handlers are attached here rather than in the constructor and removed on completion,
			// so repeated searches on the same instance do not raise each event twice.
			worker.DoWork += Worker_DoWork;
			worker.ProgressChanged += Worker_ProgressChanged;
			worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

			worker.RunWorkerAsync();
		}

		internal void CancelSearchLaserMarker()
		{
			worker.CancelAsync();
		}

		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Reports that arrive after CancelSearchLaserMarker are dropped, even though DoWork
			// may still be finishing its current device.
			if (!worker.CancellationPending)
			{
				var detectedEventArgs = e.UserState as LaserMarkerDiscoveredEventArgs;
				if(null != detectedEventArgs)
				{
					this.OnLaserMarkerDiscovered(this, detectedEventArgs);
				}
			}
		}

		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			worker.DoWork -= Worker_DoWork;
			worker.ProgressChanged -= Worker_ProgressChanged;
			worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;

			this.OnLaserMarkerSearchCompleted(this, EventArgs.Empty);
		}

		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			// A null list ends the work at once; the search still completes and raises
			// LaserMarkerSearchCompleted with no discoveries.
			if (null == this.btDeviceList)
				return;

			for (int i = 0; i < this.btDeviceList.Length; i++)
			{
				// キャンセル要求が来ていたら Background 処理をここで終わらせる
				if (worker.CancellationPending)
					break;

				var btDevice = this.btDeviceList[i];

				var laserMarker = new LaserMarker("TEMP_NAME", string.Empty)
				{
					ConnectionMethod = new BtConnectionMethod(btDevice.BtAddr),
				};

				// 現在編集中のレーザーマーカの情報はインスタンスごと取り込む
				var selectedLaserMarker = SelectedHostHolder.SelectedHost as LaserMarker;

				var loadedLaserMarker = selectedLaserMarker;
				
				// When the marker being edited uses the same connection, that existing instance is
				// reported instead of querying the device again.
				if (null != selectedLaserMarker
					&& ConnectionMethod.IsSame(loadedLaserMarker.ConnectionMethod, laserMarker.ConnectionMethod))
				{
					var markerViewModel = new MarkerViewModel(loadedLaserMarker);

					this.worker.ReportProgress(0, new LaserMarkerDiscoveredEventArgs(markerViewModel));
				}
				else
				{
					// Marker 情報を取り込む
					laserMarker.TryTakeMarkerInfo();

					var markerViewModel = new MarkerViewModel(laserMarker);

					// Marker 情報が取れていれば追加する
					if (laserMarker.FullName != "TEMP_NAME")
					{
						this.worker.ReportProgress(0, new LaserMarkerDiscoveredEventArgs(markerViewModel));
					}
					else
					{
						markerViewModel.Dispose();
					}
				}

			}
		}

		private void OnLaserMarkerDiscovered(object sender, LaserMarkerDiscoveredEventArgs e)
		{
			LaserMarkerDiscovered?.Invoke(sender, e);
		}

		private void OnLaserMarkerSearchCompleted(object sender, EventArgs e)
		{
			LaserMarkerSearchCompleted?.Invoke(sender, e);
		}
	}
}
