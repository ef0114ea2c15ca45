/*
 * Supplies the directory rules for this resolver variant. The working directory is the folder that
 * holds the application assembly. The logo editor lives in a subfolder of the startup directory it
 * is given, and the AL setting editor lives in a subfolder of the startup directory that
 * SystemDirectory reports. A temp directory is always required for AL settings.
 */
using System;
using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// OperationCenter_* の entry point で利用する SystemDirectory 実装(LaserMarkerNAVIsmart.exe 用)
    /// </summary>
    internal class SystemDirectoryResolverAlt : SystemDirectoryResolver
    {
        private static readonly string LogoEditorDir = @"LogoEditor";
        private static readonly string AlSettingEditorDir = @"CoordCalibSoft";

        internal override bool IsTempDirectoryRequiredForAlSetting
        {
            get { return true; }
        }

        protected override string OnGetWorkingDirectoryPath()
        {
            string filePath = AssemblyHelper.GetAppAssembly()?.Location;
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            // Building a Uri and reading LocalPath turns the assembly folder into a local file
            // system path. When the assembly or its location is unavailable, an empty string is
            // returned instead.
            var uriDirectory = new Uri(Path.GetDirectoryName(filePath));
            return uriDirectory.LocalPath ?? string.Empty;
        }

        protected override string OnGetLogoEditorStartupDirectoryPath(string startupDirectoryPath)
        {
            return Path.Combine(startupDirectoryPath, LogoEditorDir);
        }

        protected override string OnGetLogoEditorRootWorkingDirectoryPath()
        {
            return base.OnGetLogoEditorRootWorkingDirectoryPath();
        }

        protected override string OnGetAlSettingStartupDirectoryPath(string startupDirectoryPath)
        {
            return Path.Combine(SystemDirectory.GetStartupDirectoryPath(), AlSettingEditorDir);
        }

    }
}
