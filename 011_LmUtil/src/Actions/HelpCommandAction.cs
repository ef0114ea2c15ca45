/*
 * Prints help text to the console. With no arguments it shows the help for all commands. Otherwise
 * it shows the help for the command named by the first argument, or an unknown-option prompt when
 * nothing matches. Every result is OK and marked for console output only.
 */
using LmUtil.Commands;
using LmUtil.Core;

namespace LmUtil.Actions {

    /// <summary>コマンドラインユーティリティが用意する各コマンドが
    /// 受け付ける引数構成情報を含んだヘルプ情報を表示するコマンドアクションです。
    /// </summary>
    class HelpCommandAction: ICommandAction 
    {
        /// <returns>戻り値リソースを返します。</returns>
        public ResultInfo Execute( CommandActionParameter actionParameter) 
        {
            string[] args = actionParameter.CommandArguments;
            int argCount = args.Length;
            switch( argCount) 
            {
            case 0:
                return CreateResult( HelpFileReader.GetInstance().ReadCommandsHelp());
            // One argument and more arguments share this branch, and anything after the first
            // argument is ignored.
            case 1:
            default:
                string optionName = args[ 0];
                var matchedCommandSpec = FindCommandSpec( optionName);
                if( null != matchedCommandSpec) 
                {
                    return CreateResult( HelpFileReader.GetInstance().ReadCommandHelp( matchedCommandSpec.Code));
                }

                return CreateResult( LmUtilTextFormatter.FormatUnknownOptionPrompt( optionName));
            }
        }

        private static CommandSpec FindCommandSpec( string optionName) 
        {
            // A slash is prefixed before matching, so "abc" is tested as "/abc" against every
            // known command spec, and the first match wins.
            string composedCode = optionName.Insert( 0, "/");

            foreach( var c in CommandSpecFactory.GetInstance().CreateAllWithoutUnknown()) 
            {
                if( c.IsMatch( composedCode)) 
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// The text goes only to the console, with OK as the result.
        /// </summary>
        private static ResultInfo CreateResult( string outputText) 
        {
            return new ResultInfo( ResultCode.OK) {
                OutputMode = ResultOutputMode.ConsoleOnly,
                ConsoleOutputText = outputText
            };

        }
        
    }

}// end of namespace LmUtil.Actions
