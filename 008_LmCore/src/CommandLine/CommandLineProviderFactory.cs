namespace LmCore.CommandLine
{
    /// <summary>
    /// Creates the provider that handles the program's command line.
    /// </summary>
    public class CommandLineProviderFactory
    {
        /// <summary>
        /// Creates the command line provider.
        /// </summary>
        /// <returns>The provider of the console mode exports.</returns>
        public ICommandLineProvider Create()
        {
            return new ExportCommandLineProvider();
        }
    }
}
