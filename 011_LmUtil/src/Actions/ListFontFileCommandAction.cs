/*
 * Prints the laser marker's font file list to the console. The list comes from GetFontFileInfos
 * and is formatted by LmUtilTextFormatter.
 */
using System;
using LmCore;
using LmCore.Session;
using LmUtil.Core;

namespace LmUtil.Actions {
    /// <summary>現在のプロパティダイアログの設定、互換モードを考慮した上で、
    /// 実装中の各種シミュレーター、マーキング実行 で使用可能の(エフェクト付き)文字フォントファイルの
    /// 一覧をコンソールに表示するコマンドアクションです。
    /// 具体的に実装の各コマンドの/F=オプション引数等に指定できるかどうかは、
    /// 当該各コマンドの仕様を参照してください。
    /// </summary>
    class ListFontFileCommandAction: ICommandAction 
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
            var fontFiles = fileManager.GetFontFileInfos();
            string outputText = LmUtilTextFormatter.FormatFontFileList( fontFiles);
            Console.WriteLine( outputText);
        }
    }

}// end of namespace LmUtil.Actions
