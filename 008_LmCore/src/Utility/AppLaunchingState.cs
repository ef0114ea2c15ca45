using System.Threading;

namespace LmCore.Utility
{
    /// <summary>
    /// Keeps the program to one running instance. The first instance owns a named mutex until it
    /// calls <see cref="Abandon"/>; a later one finds the mutex taken and is not launched.
    /// </summary>
    public static class AppLaunchingState
    {
        /// <summary>
        /// The mutex held while this instance is launched; null before Initialize and after
        /// Abandon.
        /// </summary>
        private static Mutex _mutex;

        /// <summary>
        /// Whether this instance owns the launch. False when another instance was running at
        /// Initialize.
        /// </summary>
        public static bool IsLaunched { get; private set; }

        /// <summary>
        /// How the launched instance runs: set once the command line has been read.
        /// </summary>
        public static AppLaunchedType LaunchedType { get; set; }

        /// <summary>
        /// Takes the launch for this instance. The mutex is named after the program's assembly, so
        /// each program is kept to one instance of its own. A second call does nothing.
        /// </summary>
        public static void Initialize()
        {
            if (_mutex != null)
            {
                return;
            }

            var name = AssemblyHelper.GetAppAssembly()?.GetName()?.Name ?? string.Empty;
            _mutex = new Mutex(true, "LaunchingState_" + name, out bool createdNew);
            IsLaunched = createdNew;
        }

        /// <summary>
        /// Gives the launch up. The mutex is released only by the instance that owns it.
        /// </summary>
        public static void Abandon()
        {
            if (_mutex == null)
            {
                return;
            }

            if (IsLaunched)
            {
                _mutex.ReleaseMutex();
            }
            _mutex.Dispose();
            _mutex = null;
            IsLaunched = false;
            LaunchedType = AppLaunchedType.None;
        }
    }
}
