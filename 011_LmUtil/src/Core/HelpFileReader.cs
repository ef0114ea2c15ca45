/*
 * Supplies help text for the tool as a whole and for each command, read from embedded resources
 * under LmUtil.Assets.HelpFiles. The singleton constructor reads each command's text and the
 * overall Commands.txt once, and later calls return the cached strings.
 */
using System;
using System.Collections.Generic;
using LmCore.Utility;
using LmUtil.Commands;

namespace LmUtil.Core
{
    internal class HelpFileReader
    {
        #region シングルトン

        private static HelpFileReader Instance = null;

        private HelpFileReader()
        {
            this.Initialize();
        }

        internal static HelpFileReader GetInstance()
        {
            return Instance ?? (Instance = new HelpFileReader());
        }

        #endregion

        /// <summary>
        /// Filled in Initialize with one entry per CommandCode value; Unknown holds an empty
        /// string.
        /// </summary>
        private readonly IDictionary<CommandCode, string> _cachedHelps = new Dictionary<CommandCode, string>();
        /// <summary>
        /// Null until Commands.txt is first read; after a successful read the cached text is
        /// returned instead of reading again.
        /// </summary>
        private string _commandsHelp = null;

        private void Initialize()
        {
            this._cachedHelps.Clear();

            foreach (CommandCode code in Enum.GetValues(typeof(CommandCode)))
            {
                this._cachedHelps.Add(code, this.ReadCommandHelp(code));
            }

            this.ReadCommandsHelp();
        }

        internal string ReadCommandsHelp()
        {
            if (null != this._commandsHelp)
            {
                return this._commandsHelp;
            }

            this._commandsHelp = ReadFile($"Commands.txt");

            return this._commandsHelp;
        }

        /// <summary>
        /// Resource names are built from the enum name, so PutFontFile reads
        /// LmUtil.Assets.HelpFiles.PutFontFileCommand.txt. After Initialize this is a cache lookup;
        /// during Initialize the cache does not yet hold code, so the file is read.
        /// </summary>
        internal string ReadCommandHelp(CommandCode code)
        {
            if (this._cachedHelps.ContainsKey(code))
            {
                return this._cachedHelps[code];
            }

            switch (code)
            {
                case CommandCode.Target:
                case CommandCode.Config:
                case CommandCode.Help:
                case CommandCode.PutMarkingFile:
                case CommandCode.GetMarkingFile:
                case CommandCode.DeleteMarkingFile:
                case CommandCode.PutLegacyMarkingFile:
                case CommandCode.PutVecGraphicFile:
                case CommandCode.PutDxfGraphicFile:
                case CommandCode.PutImgGraphicFile:
                case CommandCode.GetGraphicFile:
                case CommandCode.DeleteGraphicFile:
                case CommandCode.PutFontFile:
                case CommandCode.GetFontFile:
                case CommandCode.DeleteFontFile:
                case CommandCode.Execute:
                case CommandCode.ListMarkingFile:
                case CommandCode.ListGraphicFile:
                case CommandCode.ListFontFile:
                case CommandCode.Version:
                case CommandCode.Backup:
                case CommandCode.Restore:
                case CommandCode.VerifyMarkingFile:
                case CommandCode.VerifyLegacyMarkingFile:
                    return ReadFile($"{Enum.GetName(typeof(CommandCode), code)}Command.txt");
                case CommandCode.Unknown:
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Resources are looked up in the assembly returned by AssemblyHelper.GetAppAssembly.
        /// </summary>
        private static string ReadFile(string fileName)
        {
            const string HelpFilesResPath = "LmUtil.Assets.HelpFiles.";

            string resName = $"{HelpFilesResPath}{fileName}";
            return AssemblyHelper.GetAppAssembly().ReadTextFile(resName);
        }
    }
}
