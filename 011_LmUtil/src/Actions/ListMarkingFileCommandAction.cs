/*
 * Prints the laser marker's marking file list to the console. The list comes from
 * GetMarkingFileInfos and is formatted by LmUtilTextFormatter.
 */
using System;
using LmCore;
using LmCore.Session;
using LmUtil.Core;

namespace LmUtil.Actions {
 
    /// <summary>現在のプロパティダイアログの設定、互換モードを考慮した上で、
    /// マーキング実行で使用可能のマーキングファイルの一覧をコンソールに表示する
    /// コマンドアクションです。
    /// </summary>
    class ListMarkingFileCommandAction: ICommandAction 
    {
        /// <summary>
        /// No arguments are read, and the result is always OK once printing returns.
        /// </summary>
        public ResultInfo Execute( CommandActionParameter actionParameter) 
        {
            LmUtilFileManager fileManager 
                = actionParameter.TargetMarker.GetFileManager();

            PrintMarkingFileList( fileManager);

            return new ResultInfo( ResultCode.OK);
        }

        private void PrintMarkingFileList( LmUtilFileManager fileManager) {
            var markingFiles 
                = fileManager.GetMarkingFileInfos();

            string outputText = LmUtilTextFormatter.FormatMarkingFileList( markingFiles);
            Console.WriteLine( outputText);
        }

    } // end of class ListMarkingFileCommandAction

}// end of namespace LmUtil.Actions
