namespace LmCore.Utility
{
    /// <summary>
    /// Provide constans that represent an application exit code.<br/>
    /// </summary>
    public static class AppExitCode
    {
        #region Constants

        /// <summary>
        /// Indicates a normal termination of application.
        /// </summary>
        /// <remarks>If change this value, modify installer project.</remarks>
        public const int NormalTermination = 0;

        /// <summary>
        /// Indicates a abornamal termination of application.
        /// </summary>
        /// <remarks>If change this value, modify installer project.</remarks>
        public const int AbnormalTermination = 1;

        /// <summary>
        /// Indicates a abornamal termination of application by multiple launching.
        /// </summary>
        /// <remarks>If change this value, modify installer project.</remarks>
        public const int MultipleLaunch = 2;

        #endregion // Constants
    }
}
