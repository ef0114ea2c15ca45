using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// Logging Data 出力引数クラス
    /// </summary>
    public class MoldLoggingDataExportArgs
    {
        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        internal MoldLoggingDataExportArgs() { }

        /// <summary>
        /// 出力先のディレクトリ
        /// </summary>
        internal string TargetDir { get; set; }

        /// <summary>
        /// 保守用の型名
        /// </summary>
        internal string ModelName { get; set; }

        /// <summary>
        /// 保守用のシリアル番号
        /// </summary>
        internal string SerialNumber { get; set; }

        /// <summary>
        /// 機能制限チェック用オブジェクト
        /// </summary>
        /// <remarks>そのまま機能制限を利用する場合はこのプロパティ指定必要</remarks>
        internal IFunctionLimitChecker FuncLimChecker { get; set; }

        /// <summary>
        /// Logging Data のプロバイダー
        /// </summary>
        internal ILoggingDataProvider Provider { get; set; }
    }
}
