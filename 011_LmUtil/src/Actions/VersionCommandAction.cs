/*
 * Handles the version command by printing the formatted application version followed by a license
 * text read from an embedded assembly resource. The output goes to the console only, with result
 * code OK.
 */
using LmCore.Utility;
using LmUtil.Core;
using System.Text;

namespace LmUtil.Actions {
    internal class VersionCommandAction : ICommandAction {
        public ResultInfo Execute(CommandActionParameter actionParameter) {
            return new ResultInfo(ResultCode.OK) {
                OutputMode = ResultOutputMode.ConsoleOnly,
                ConsoleOutputText = GetVersionText()
            };
        }

        /// <summary>
        /// When AppVersion.Create returns null, the license is not read and an empty string is
        /// returned. Otherwise the version line and the license text are each followed by a line
        /// break.
        /// </summary>
        private string GetVersionText() {
            AppVersion appVersion = AppVersion.Create();
            if (appVersion == null) {
                return string.Empty;
            }
            string textLicense;
            {
                const string TEXT_FILE_LICENSE = "LmUtil.Assets.SystemFiles.LicenseForVersionCommand.txt";
                var assembly = AssemblyHelper.GetAppAssembly();
                textLicense = EmbeddedTextFileReader.ReadTextFile(assembly, TEXT_FILE_LICENSE);
            }
            return new StringBuilder().AppendLine(LmUtilTextFormatter.FormatAppVersion(appVersion))
                .AppendLine(textLicense).ToString();
        }
    }
}
