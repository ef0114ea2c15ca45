/*
 * Builds MoldLoggingDataExportArgs, which bundles the output directory, model name, serial number,
 * function limit checker and logging data provider for a maker-facing export. One overload takes
 * the values from a live IDestinationHost, the other from backup information, and both first
 * verify that the target directory exists. The constructor is internal and both Create methods are
 * virtual, so the class can be subclassed within the assembly, while GetInstance hands out one
 * shared default instance.
 */
using LmCore.LoggingData;
using LmCore.Utility;

namespace LmCore.Packaging.LoggingData
{
    /// <summary>
    /// Logging Data 出力引数クラスのファクトリクラス
    /// </summary>
    public class MoldLoggingDataExportArgsFactory
    {
        /// <summary>
        /// クラスのインスタンス
        /// </summary>
        private static MoldLoggingDataExportArgsFactory _instance;
        /// <summary>
        /// 既定のコンストラクタを使用して、このクラスの新しいインスタンスを初期化します。
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        internal MoldLoggingDataExportArgsFactory()
        {
        }

        /// <summary>
        /// インスタンスを取得する
        /// </summary>
        /// <returns>インスタンス</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static MoldLoggingDataExportArgsFactory GetInstance()
        {
            // Created on first use; later calls return the same instance.
            return _instance ?? (_instance = new MoldLoggingDataExportArgsFactory());
        }

        /// <summary>
        /// Logging Data 出力引数クラスを生成する
        /// </summary>
        /// <param name="targetDir">出力先のディレクトリ</param>
        /// <param name="host">デストネーションホスト情報</param>
        /// <returns>生成したLogging Data 出力引数クラス</returns>
        public virtual MoldLoggingDataExportArgs Create(string targetDir, IDestinationHost host)
        {
            // Both arguments are validated before any host property is read.
            ThrowIf.DirectoryNotFound(targetDir, "targetDir");
            ThrowIf.Null(host, "host");

            // The provider comes only from ILoggingDataService, so a host without it is rejected
            // with an ArgumentException naming the host parameter.
            if (!(host is ILoggingDataService loggingDataService))
            {
                throw new System.ArgumentException("IDestinationHost must implement the ILoggingDataService interface.", "host");
            }

            // A provider is requested on each Create call, and the returned args keep it.
            var provider = loggingDataService.GetMoldLoggingDataProvider();

            // The function limit checker is FunctionLimitChecker.Current at the time of the call,
            // not a value taken from the host.
            return new MoldLoggingDataExportArgs
                   {
                       TargetDir = targetDir,
                       ModelName = host.ModelName,
                       SerialNumber = host.SerialNumber,
                       FuncLimChecker = FunctionLimitChecker.Current,
                       Provider = provider,
                   };
        }

        /// <summary>
        /// Logging Data 出力引数クラスを生成する
        /// </summary>
        /// <param name="targetDir">出力先のディレクトリ</param>
        /// <param name="backupInfo">バックアップ情報</param>
        /// <param name="funcLimitChecker">機能制限チェッカー</param>
        /// <param name="provider">Logging data プロバイダ</param>
        /// <returns>Logging Data 出力引数クラス</returns>
        internal virtual MoldLoggingDataExportArgs Create(string targetDir, BackupInfo backupInfo, IFunctionLimitChecker funcLimitChecker,
                                                          ILoggingDataProvider provider)
        {
            // Unlike the other arguments, provider is stored as given.
            ThrowIf.DirectoryNotFound(targetDir, "targetDir");
            ThrowIf.Null(backupInfo, "backupInfo");
            ThrowIf.Null(funcLimitChecker, "funcLimitChecker");

            // The model name comes from the backup info, and the serial number from its system
            // info entry under BackupInfoMainSerialKey.
            return new MoldLoggingDataExportArgs
                   {
                       TargetDir = targetDir,
                       ModelName = backupInfo.GetModelName(),
                       SerialNumber = backupInfo.GetSystemInfo(BackupFileSpec.BackupInfoMainSerialKey),
                       FuncLimChecker = funcLimitChecker,
                       Provider = provider,
                   };
        }
    }
}
