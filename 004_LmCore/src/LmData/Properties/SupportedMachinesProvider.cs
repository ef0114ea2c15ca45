namespace LmData.Properties
{
    using System.Configuration;
    using System.Collections.Specialized;

    /// <summary>
    /// カスタム プロバイダを使用する設定クラス
    /// </summary>
    public class SupportedMachinesProvider : SettingsProvider
    {
        private readonly string applicationName;

        /// <summary>
        /// 既定のコンストラクタ
        /// </summary>
        public SupportedMachinesProvider()
        {
            // Falls back to an empty string when the assembly or its name is unavailable, so the
            // field is never null.
            applicationName = LmCore.Utility.AssemblyHelper.GetAppAssembly()?.GetName()?.Name ?? string.Empty;
        }

        #region 抽象クラスの実装
        /// <summary>
        /// アプリケーション名を取得、設定する
        /// </summary>
        public override string ApplicationName
        {
            get
            {
                return applicationName;
            }
            // Assignments are ignored; the name stays as set in the constructor.
            set
            {
                // 処理なし
            }
        }

        /// <summary>
        /// プロバイダを初期化する
        /// </summary>
        /// <param name="name">プロバイダの表示名</param>
        /// <param name="config">プロバイダの設定値</param>
        public override void Initialize(string name, NameValueCollection config)
        {
            // The provider is named after the application assembly rather than the given name; an
            // empty application name makes the base call throw.
            base.Initialize(ApplicationName, config);
        }

        /// <summary>
        /// プロパティの値を取得する
        /// </summary>
        /// <param name="context">状況情報を格納している SettingsContext</param>
        /// <param name="collection">取得対象のプロパティのコレクションを格納している SettingsPropertyCollection</param>
        /// <returns>取得したプロパティの値を格納している SettingsPropertyValueCollection</returns>
        public override SettingsPropertyValueCollection GetPropertyValues(
            SettingsContext context,
            SettingsPropertyCollection collection)
        {
            // Always returns an empty collection, so this provider supplies no stored values for
            // the properties it serves.
            return new SettingsPropertyValueCollection();
        }

        /// <summary>
        /// プロパティの値を設定する
        /// </summary>
        /// <param name="context">状況情報を格納している SettingsContext</param>
        /// <param name="collection">設定対象のプロパティのコレクションを格納している SettingsPropertyValueCollection</param>
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            // 処理なし
        }
        #endregion
    }
}
