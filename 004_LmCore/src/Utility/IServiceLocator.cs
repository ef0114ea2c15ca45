namespace LmCore.Utility
{
    /// <summary>
    /// 本クラスを参照可能なクラスに対する操作サービスを提供するインターフェース。
    /// </summary>
    public interface IServiceLocator
    {
        /// <summary>
        /// 指定した種別のサービスインスタンスを返します。
        /// </summary>
        /// <typeparam name="T">サービスの種別。</typeparam>
        /// <returns>指定した種別のインスタンス。登録されていない場合はnullが返値になります。</returns>
        T GetService<T>();

        /// <summary>
        /// 指定したサービスを提供します。
        /// </summary>
        /// <typeparam name="T">サービスの型。</typeparam>
        /// <param name="service">登録するサービスのインスタンス。</param>
        void Register<T>(T service);

        /// <summary>
        /// 指定した種別のサービスの提供を終了します。
        /// </summary>
        /// <typeparam name="T">サービスの種別。</typeparam>
        void Release<T>();

        /// <summary>
        /// 指定した種別のサービスが登録されているか判定します。
        /// </summary>
        /// <typeparam name="T">サービスの種別。</typeparam>
        /// <returns>指定した種別のサービスが登録されていればtrue、していなければfalse。</returns>
        bool IsRegistered<T>();
    }
}
