using System.Runtime.CompilerServices;

namespace LmCore.Utility
{
    /// <summary>
    /// Sets up what the program relies on in both of its modes, the windows and the console:
    /// application identity, temporary folders, the log, user settings, the system reserved
    /// password and the shared services of <see cref="CommonFeatures"/>. Abandon tears them down.
    /// </summary>
    public static class AppInfrastructure
    {
        /// <summary>
        /// Initializes the infrastructure.
        /// </summary>
        /// <param name="password">The system reserved password given on the command line, or null.
        /// It only selects the mode <see cref="SystemReservedPasswordManager"/> finds for it.</param>
        public static void Initialize(string password)
        {
            // The identity decides the temporary folder prefix, so it comes first.
            ApplicationIdentifier.Initialize();
            TempDirectoryHelper.Initialize();
            LogWriter.Initialize(new StandardLogger(SystemDirectory.PrepareLogDirectory()));
            WinUserSettingsHelper.Initialize();

            var passwordProvider = new SystemReservedPasswordManager();
            passwordProvider.CurrentPassword = password ?? string.Empty;
            ServiceLocator.Instance.Register<ISystemReservedPasswordProvider>(passwordProvider);

            // CommonFeatures registers the shared services (editing context, resource files,
            // environment settings) when its type is first initialized.
            RuntimeHelpers.RunClassConstructor(typeof(CommonFeatures).TypeHandle);
        }

        /// <summary>
        /// Abandons the infrastructure, in reverse order of Initialize.
        /// </summary>
        public static void Abandon()
        {
            CommonFeatures.Abandon();
            ServiceLocator.Instance.Release<ISystemReservedPasswordProvider>();
            LogWriter.Close();
            TempDirectoryHelper.DeleteAllTempDirectories();
        }
    }
}
