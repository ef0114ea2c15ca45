/*
 * Registers the ISettingsService implementation in a service locator once per process. In designer
 * mode, or when the Catalyst assembly is loaded, a DummySettings instance is registered. Otherwise
 * the user configuration file is first checked and deleted if it is corrupt, Settings.Default is
 * registered, and a one-time Upgrade is applied to it.
 */
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// WindowsOS向けユーザ設定をハンドリングするためのヘルパークラス
    /// </summary>
    public class WinUserSettingsHelper
    {
        #region Filed
        /// <summary>
        /// ユーザーの設定ファイルが壊れていた場合にユーザに通知するためのフラグ
        /// </summary>
        public static bool IsNeedsCorruptedNotification { get; set; }

        /// <summary>
        /// Set only at the end of Initialize, so a call that throws part-way leaves it false and a
        /// later call runs the whole setup again.
        /// </summary>
        private static bool _initialized;
        #endregion Filed

        #region Methods
        public static void Initialize()
        {
            Initialize(ServiceLocator.Instance);
        }

        /// <summary>
        /// 初期化処理
        /// 設計時に「デザイナーが初期化できない場合があります」エラーが発生するケースがある。
        /// この対応時に、ダミークラスを使用する為、設計時のみ別処理とした
        /// </summary>
        internal static void Initialize(IServiceLocator service)
        {
            if (_initialized)
                return;
            // In these modes Repair and Upgrade are skipped, and IsNeedsCorruptedNotification
            // keeps its previous value.
            if (DesignerLoadHelper.IsDesignerMode || CatalystLoadHelper.IsIncludeCatalystAssemble())
            {
                service.Register<ISettingsService>(new DummySettings());
            }
            else
            {
                // Repair runs before Settings.Default is registered or upgraded, so a corrupt file
                // is removed before those settings are used here.
                IsNeedsCorruptedNotification = Repair();
                service.Register<ISettingsService>(Settings.Default);
                Upgrade(Settings.Default);
            }
            _initialized = true;
        }

        /// <summary>
        /// ユーザー設定をアップグレードする
        /// </summary>
        /// <param name="settings"></param>
        private static void Upgrade(ISettingsService settings)
        {
            if (settings == null)
                return;

            // ユーザー定義値の更新処理
            if (settings.IsUpgraded == false)
            {
                // IsUpgraded is set only after Upgrade returns, so an Upgrade that throws leaves
                // the flag false.
                settings.Upgrade();
                settings.IsUpgraded = true;
            }
        }
        #endregion Methods

        #region Private

        /// <summary>
        /// 最新の設定ファイルが壊れていた場合の初期化
        /// </summary>
        /// <returns></returns>
        private static bool Repair()
        {
            try 
            {
                // 設定ファイルを開いて破損していないかを確認する
                System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
            } 
            catch (System.Configuration.ConfigurationErrorsException ex) 
            {
                // Only ConfigurationErrorsException is caught; any other exception from opening
                // the configuration reaches the caller.
                string fileName = FindFileName(ex);
                if (!string.IsNullOrEmpty(fileName)) 
                {
                    // Whether the delete succeeded becomes the notification flag, so a corrupt
                    // file that could not be deleted is not reported. With no file name found, the
                    // method returns false.
                    return WinFileSystemHelper.TryDeleteFile(fileName);
                }
            }
            return false;
        }

        /// <summary>
        /// Exceptionの結果から文字列を抽出
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static string FindFileName(System.Configuration.ConfigurationErrorsException ex)
        {
            string result = string.Empty;

            System.Exception throwException = ex;
            // The exception chain is walked through InnerException, and the first
            // ConfigurationErrorsException with a non-empty Filename wins. If none has one, the
            // result is an empty string.
            while (throwException != null)
            {
                if (throwException is System.Configuration.ConfigurationErrorsException x)
                {
                    if (!string.IsNullOrEmpty(x.Filename))
                    {
                        result = x.Filename;
                        break;
                    }
                }
                throwException = throwException.InnerException;
            }
            return result;
        }

        #endregion
    }
}
