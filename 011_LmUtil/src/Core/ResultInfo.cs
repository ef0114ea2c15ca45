using System;

namespace LmUtil.Core
{
    /// <summary>
    /// コマンド実行の結果情報を保持するコンテナクラスです。
    /// </summary>
    internal class ResultInfo
    {
        /// <summary>
        /// 結果情報の出力先を指定するモードを取得または設定します。
        /// </summary>
        internal ResultOutputMode OutputMode { get; set; } = ResultOutputMode.Both;
        /// <summary>
        /// コンソール出力用テキストを取得または設定します。
        /// </summary>
        internal string ConsoleOutputText { get; set; } = string.Empty;
        /// <summary>
        /// ログ出力用テキストを取得または設定します。
        /// </summary>
        internal string LogOutputText { get; set; } = string.Empty;
        /// <summary>
        /// 詳細なログ出力用テキストを取得または設定します。
        /// </summary>
        internal string DetailedLogText { get; set; } = string.Empty;

        /// <summary>
        /// <see cref="ResultInfo"/>のインスタンスを生成します。
        /// </summary>
        /// <param name="code">LmUtilのコマンドにおける終了コード</param>
        internal ResultInfo(ResultCode code = ResultCode.OK)
        {
            // LogOutputResult starts at 0, so ToExitCode gives the plain code until a log write
            // fails. With code 12, "012" gets "1" in front, giving 1012.
            Code = code;
        }

        /// <summary>
        /// LmUtilのコマンドにおける終了コードを取得または設定します。
        /// </summary>
        internal ResultCode Code { get; set; }

        /// <summary>
        /// ログ書き出しの直前の処理結果を取得または設定します。
        /// </summary>
        /// <remarks>値は<c>0</c>または<c>1</c>です。</remarks>
        internal int LogOutputResult { get; set; }

        /// <summary>
        /// 終了コードを整数に変換します。
        /// </summary>
        /// <returns>終了コードおよびログ書き出しで正常に記録されなかった事を示す値を２桁目に加えた整数</returns>
        internal int ToExitCode() =>
            Convert.ToInt32(LogOutputResult + Convert.ToInt32(Code).ToString().PadLeft(3, '0'));
    }
}
