/*
 * Edits the power drop detection level. Internally the level is kept at ten times the scale the
 * view shows. DetectionLevel converts between the two, while ApplyAction receives the internal
 * value. Apply is enabled only after the caller assigns ApplyAction. It then requests a close with
 * Cancel false, whereas CancelCommand requests a close with Cancel true.
 */
using System;
using System.Windows.Input;

using Livet.Commands;

using LmData.Properties;

namespace Navi.ViewModels
{
    public class PowerDropDetectionLevelEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        public event System.ComponentModel.CancelEventHandler WindowCloseRequest;

        public bool IsClosedByPageNavigated { get { return true; } }

        /// <summary>
        /// The configured limits are scaled down to the displayed unit with truncation; for
        /// example, 155 becomes 15.
        /// </summary>
        public static readonly int DetectLevelMin = (int)(Constants.Default.PowerDropDetectionLevelMin * 0.1);
        public static readonly int DetectLevelMax = (int)(Constants.Default.PowerDropDetectionLevelMax * 0.1);

        private int _detectionLevel = Constants.Default.DefaultPowerDropDetectLevel;
        public int DetectionLevel
        {
            // The getter truncates, so an internal 155 is shown as 15. Setting 15 stores 150, so a
            // round trip through DetectionLevel drops the last digit.
            get { return (int)(InnerDetectionLevel * 0.1); }
            set { InnerDetectionLevel = (int)(value * 10.0); }
        }
        internal int InnerDetectionLevel
        {
            get { return this._detectionLevel; }
            set
            {
                this._detectionLevel = value;
                // The notification names DetectionLevel, the property the view binds to, because
                // both properties share this backing field.
                this.RaisePropertyChanged(nameof(this.DetectionLevel));
            }
        }

        private ICommand _applyCommand;
        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCommand,
                    p => Cancel());
            }
        }

        internal Action<int> ApplyAction { private get; set; }

        private bool CanApply()
        {
            return this.ApplyAction != null;
        }

        private void Apply()
        {
            if (this.CanApply() == false)
            {
                return;
            }

            // The internal, ten-times value is passed, not the displayed one.
            this.ApplyAction?.Invoke(this.InnerDetectionLevel);

            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(false));
        }

        private void Cancel()
        {
            this.RaiseWindowCloseRequest(this, new System.ComponentModel.CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }
    }
}
