/*
 * Holds one shared set of flags and light values, created on the first GetInstance call and reused
 * afterwards. Only LightStatus, Light1 and Light2 raise PropertyChanged, so bindings see changes
 * to those three but not to the other flags, which are plain auto-properties.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    public class DebugInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every caller of GetInstance; the private constructor keeps other code from
        /// creating a second instance.
        /// </summary>
        private static DebugInfo instance;

        private DebugInfo() { }

        public static DebugInfo GetInstance()
        {
            return instance ?? (instance = new DebugInfo());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool RemoteIn { get; set; } = false;
        public bool MaintenanceOut { get; set; } = false;

        public bool ForceNotEnoughFreeSpace { get; set; } = false;

        private bool _lightStatus = false;
        public bool LightStatus
        {
            get
            {
                return _lightStatus;
            }
            set
            {
                _lightStatus = value;
                // The event fires on every assignment, even when the new value equals the old one.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LightStatus)));
            }
        }

        private int _light1 = 0;
        public int Light1
        {
            get
            {
                return _light1;
            }
            set
            {
                _light1 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light1)));
            }
        }

        private int _light2 = 0;
        public int Light2
        {
            get
            {
                return _light2;
            }
            set
            {
                _light2 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light2)));
            }
        }

        public bool ForceDisconnecting { get; set; } = false;
    }
}
