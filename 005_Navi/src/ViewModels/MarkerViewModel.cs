/*
 * Wraps a LaserMarker for display, copying its connection type, operating mode and error state
 * into properties when constructed. The constructor prefers the instance held by the current
 * session when both serial number and connection method match, so a marker that is already
 * connected shows its latest status. Name, model and serial are read live from the wrapped marker,
 * while IsSelectedHost and HasError can be changed later from within the assembly. IsSupported
 * looks the model up in the machine parameter provider once and caches the answer.
 */
using Livet;
using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using Navi.Utilities;
using System.Collections.Generic;

namespace Navi.ViewModels
{
    public class MarkerViewModel : ViewModelBase
    {
        public MarkerViewModel(LmCore.LaserMarker marker)
        {
            //引数が殻の場合
            if (marker == null)
            {
                // With no marker, source stays null: the string properties return empty, BtAddress
                // returns 0 and OperatingStatus keeps its default value.
                return;
            }

            //保持しているHost情報にアップデートがないかを確認、（すでにマシン連携済みの機種を再度選択するとき、必要）
            var host = SelectedHostHolder.SelectedHost;
            var markerInSession = host as LmCore.LaserMarker;
            if (markerInSession != null && markerInSession.SerialNumber == marker.SerialNumber && ConnectionMethod.IsSame(markerInSession.ConnectionMethod, marker.ConnectionMethod))
            {
                // Swapping in the session instance means every later read, including the status
                // checks below and the stored source, uses that object.
                marker = markerInSession;
            }

            //接続タイプの表示
            this.ConnectionType = (marker.ConnectionMethod?.ToString()) ?? string.Empty;

            //OperatingStatus の表示
            if (marker.Status.RemoteStatus == RemoteStatus.RemoteControl)
            {
                // Remote control takes precedence over the Kado flag, so a marker that is both
                // remote and Kado shows Remote; Setting is chosen only when neither holds.
                this.OperatingStatus = OperationModeType.Remote;
            }
            else if (marker.Status.IsKadoStatus == true)
            {
                this.OperatingStatus = OperationModeType.Operating;
            }
            else
            {
                this.OperatingStatus = OperationModeType.Setting;
            }

            //エラー表示
            this.HasError = marker.Status.ErrorValue != 0 ? true : false;
            // HasError is simply ErrorValue being non-zero: an ErrorValue of 0 gives false, and 5
            // gives true.
            this.ErrorValue = marker.Status.ErrorValue;


            this.source = marker;
        }

        //マーカ名
        public string MarkerName
        {
            get
            {
                return this.source?.MarkerName ?? string.Empty;
            }
        }

        //型式
        public string ModelName
        {
            get
            {
                return this.source?.ModelName ?? string.Empty;
            }
        }

        //製造番号
        public string SerialNumber
        {
            get
            {
                return this.source?.SerialNumber ?? string.Empty;
            }
        }

        //接続タイプ
        public string ConnectionType
        {
            get
            {
                return this.connectionType;
            }
            private set
            {
                this.SetPropertyValue(value, ref this.connectionType);
            }
        }
        private string connectionType = string.Empty;

        //エラー表示
        public bool HasError
        {
            get
            {
                return this.hasError;
            }
            internal set
            {
                this.SetPropertyValue(value, ref this.hasError);
            }
        }
        private bool hasError = false;

        //ホスト表示
        public bool IsSelectedHost
        {
            get
            {
                return this.isSelectedHost;
            }
            internal set
            {
                this.SetPropertyValue(value, ref this.isSelectedHost);
            }
        }
        private bool isSelectedHost = false;

        internal LmCore.LaserMarker Marker { get { return this.source; } }
        /// <summary>
        /// Zero whenever there is no marker or its connection is not a BtConnectionMethod.
        /// </summary>
        internal long BtAddress => (this.source?.ConnectionMethod as BtConnectionMethod)?.BtAddress ?? 0;
        internal int ErrorValue { get { return this.errorValue; } private set { this.errorValue = value; } }
        /// <summary>
        /// Unlike the notifying properties above, setting this raises no property-change
        /// notification.
        /// </summary>
        internal OperationModeType OperatingStatus { get { return this.operatingStatus; } set { this.operatingStatus = value; } }

        internal bool IsSupported
        {
            get
            {
                // Computed on the first read only; after that the cached bool? answers, even if
                // the provider's data later changes.
                if (!this.isSupported.HasValue)
                {
                    var curInfo = MachineParameterProvider.GetInstance().FindByModelName(this.source?.BaseModelName);
                    if (curInfo == null) { this.isSupported = false; }
                    else
                    {
                        this.isSupported = true;

                        // Side effect: a supported model is marked selectable on the info object
                        // returned by the provider, so later readers of that object see it as
                        // selectable.
                        if (!curInfo.IsSelectableModel)
                        {
                            curInfo.IsSelectableModel = true;
                        }
                    }
                }

                return isSupported.GetValueOrDefault();
            }
        }
        private bool? isSupported = null;

        private OperationModeType operatingStatus;
        private int errorValue = 0;
        private readonly LmCore.LaserMarker source;
    }
}
