using LmCore.Utility;

namespace LmCore.CommandLine
{
    /// <summary>
    /// Structs the options that specified with command-line.
    /// </summary>
    public class CommandLineOption
    {
        /// <summary>
        /// A null-error checked password.
        /// </summary>
        public string Password { get; internal set; }

        /// <summary>
        /// A export type.
        /// </summary>
        public CommandLineExportType ExportType { get; internal set; }

        /// <summary>
        /// An import source file path.
        /// </summary>
        public string SourceFilePath { get; internal set; }
        /// <summary>
        /// The raw value is kept, and environment variables are expanded each time this property is
        /// read, e.g. "%TEMP%\out".
        /// </summary>
        internal string SourceFilePathResolved => WinFilePath.ExpandEnvironmentVariables(SourceFilePath);

        /// <summary>
        /// An export desitination file path.
        /// </summary>
        public string OutputFilePath { get; internal set; }
        internal string OutputFilePathResolved => WinFilePath.ExpandEnvironmentVariables(OutputFilePath);
    }
}
