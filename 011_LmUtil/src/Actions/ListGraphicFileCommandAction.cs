/*
 * Prints the laser marker's graphic file list to the console. The list comes from
 * GetGraphicFileInfos(true) and is formatted by LmUtilTextFormatter.
 */
using System;
using LmCore;
using LmCore.Session;
using LmUtil.Core;

namespace LmUtil.Actions {
    /// <summary>現在のプロパティダイアログの設定、互換モードを考慮した上で、
    /// 各種文章エディタ、SPOOLER印刷で使用可能のロゴ画像ファイルの一覧をコンソールに表示する
    /// コマンドアクションです。
    /// 具体的に当該コマンドの/F=オプション引数等に指定できるかどうかは、
    /// 当該各コマンドの仕様を参照してください。
    /// </summary>
    class ListGraphicFileCommandAction: ICommandAction 
    {
        /// <summary>
        /// No arguments are read, and the result is always OK once printing returns.
        /// </summary>
        public ResultInfo Execute( CommandActionParameter actionParameter) 
        {
            LmUtilFileManager fileManager = actionParameter.TargetMarker.GetFileManager();
            PrintFileList( fileManager);

            return new ResultInfo( ResultCode.OK);
        }

        private void PrintFileList( LmUtilFileManager fileManager) {
            // The true flag here differs from the false used by the graphic-file export lookup.
            var graphicFiles = fileManager.GetGraphicFileInfos( true);
            string outputText = LmUtilTextFormatter.FormatGraphicFileList( graphicFiles);

            Console.WriteLine( outputText);
        }

    } // end of class ListGraphicFileCommandAction
}
