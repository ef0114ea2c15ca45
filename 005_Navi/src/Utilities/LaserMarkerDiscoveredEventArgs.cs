/*
 * Event data carrying one MarkerViewModel found by a search. Cleanup disposes that marker and
 * clears the reference, so repeated Cleanup calls do nothing more.
 */
namespace Navi.Utilities
{
    using System;
    using Navi.ViewModels;

    internal class LaserMarkerDiscoveredEventArgs : EventArgs
    {
        internal LaserMarkerDiscoveredEventArgs(MarkerViewModel marker)
        {
            this.LaserMarker = marker;
        }

        internal void Cleanup()
        {
            this.LaserMarker?.Dispose();
            this.LaserMarker = null;
        }

        /// <summary>
        /// 検索で見つかったマーカーを取得します。
        /// </summary>
        internal MarkerViewModel LaserMarker { get; private set; }
    }
}
