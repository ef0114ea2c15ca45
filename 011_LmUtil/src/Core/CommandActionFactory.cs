/*
 * Maps each CommandCode to the ICommandAction that carries it out, through a singleton created on
 * first use. CommandActionExecutor looks up the action here for each command it runs and throws
 * when the lookup returns null.
 */
using System;
using LmCore.Utility;
using LmUtil.Actions;
using LmUtil.Commands;

namespace LmUtil.Core
{
    internal class CommandActionFactory
    {
        #region シングルトン

        /// <summary>
        /// Created on the first GetInstance call and kept from then on.
        /// </summary>
        private static CommandActionFactory Instance = null;

        private CommandActionFactory()
        {
        }

        internal static CommandActionFactory GetInstance()
        {
            return Instance ?? (Instance = new CommandActionFactory());
        }

        #endregion

        /// <summary>
        /// Returns a new action object on every call, unlike CommandSpecFactory, which hands out
        /// cached specs. The cases cover the same 24 codes as HelpFileReader.ReadCommandHelp and
        /// CommandSpecFactory.Create. A new CommandCode therefore needs a case here, a spec there
        /// and a help resource.
        /// </summary>
        internal ICommandAction Create(CommandCode code)
        {
            switch (code)
            {
                case CommandCode.Target:
                    return new TargetCommandAction();
                case CommandCode.Config:
                    return new ConfigCommandAction();
                case CommandCode.Help:
                    return new HelpCommandAction();
                case CommandCode.PutMarkingFile:
                    return new PutMarkingFileCommandAction();
                case CommandCode.GetMarkingFile:
                    return new GetMarkingFileCommandAction();
                case CommandCode.DeleteMarkingFile:
                    return new DeleteMarkingFileCommandAction();
                case CommandCode.PutLegacyMarkingFile:
                    return new PutLegacyMarkingFileCommandAction();
                case CommandCode.PutVecGraphicFile:
                    return new PutVecGraphicFileCommandAction();
                case CommandCode.PutDxfGraphicFile:
                    return new PutDxfGraphicFileCommandAction();
                case CommandCode.PutImgGraphicFile:
                    return new PutImgGraphicFileCommandAction();
                case CommandCode.GetGraphicFile:
                    return new GetGraphicFileCommandAction();
                case CommandCode.DeleteGraphicFile:
                    return new DeleteGraphicFileCommandAction();
                case CommandCode.PutFontFile:
                    return new PutFontFileCommandAction();
                case CommandCode.GetFontFile:
                    return new GetFontFileCommandAction();
                case CommandCode.DeleteFontFile:
                    return new DeleteFontFileCommandAction();
                case CommandCode.Execute:
                    return new ExecuteCommandAction();
                case CommandCode.ListMarkingFile:
                    return new ListMarkingFileCommandAction();
                case CommandCode.ListGraphicFile:
                    return new ListGraphicFileCommandAction();
                case CommandCode.ListFontFile:
                    return new ListFontFileCommandAction();
                case CommandCode.Version:
                    return new VersionCommandAction();
                case CommandCode.Backup:
                    return new BackupCommandAction();
                case CommandCode.Restore:
                    return new RestoreCommandAction();
                case CommandCode.VerifyMarkingFile:
                    return new VerifyMarkingFileCommandAction();
                case CommandCode.VerifyLegacyMarkingFile:
                    return new VerifyLegacyMarkingFileCommandAction();
                // Unknown and any code without a case give null, which CommandActionExecutor turns
                // into an UnreachableException.
                case CommandCode.Unknown:
                default:
                    return null;
            }
        }
    }
}
