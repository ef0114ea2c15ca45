/*
 * Reports Online edit mode while the given marker is connecting and OfflineEdit otherwise,
 * including when no marker was given; the mode is evaluated on each read.
 */
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilEditModeProvider
    : IEditModeProvider
    {
        internal LmUtilEditModeProvider(LmUtilLaserMarker marker)
        {
            this._marker = marker;
        }

        private readonly LmUtilLaserMarker _marker;

        public EditMode Mode
        {
            get
            {
                return (this._marker?.IsConnecting ?? false) ? EditMode.Online : EditMode.OfflineEdit;
            }
        }
    }
}
