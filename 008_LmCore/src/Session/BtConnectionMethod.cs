/*
 * Describes a Bluetooth connection to one board, identified by its address. It passes the
 * Bluetooth connection string to ConnectionMethod, and when it configures a Navi command set it
 * sets the address after the base configuration. Two methods count as the same only when both are
 * Bluetooth and their addresses are equal.
 */
using LmData.Properties;

namespace LmCore.Session
{
    /// <summary>
    /// BT接続の接続設定を定義します
    /// </summary>
    public class BtConnectionMethod : ConnectionMethod
    {
        #region Field

        private readonly long _btAddress;

        #endregion

        #region Property

        /// <summary>
        /// BTアドレスを取得します
        /// </summary>
        public long BtAddress { get { return _btAddress; } }

        #endregion

        #region Constructor

        /// <summary>
        /// クラスのインスタンスを初期化します
        /// </summary>
        /// <param name="btAddress">接続先とする基板のBTアドレス</param>
        public BtConnectionMethod(long btAddress)
            : base(LmData.Properties.Constants.Default.ConnectionStringBt)
        {
            _btAddress = btAddress;
        }

        #endregion

        #region Method

        /// <summary>
        /// この接続設定を使用する通信系クラスを設定します
        /// </summary>
        /// <param name="commands">Navi通信コマンドセットのインスタンス</param>
        internal override void Configure(INaviCommands commands)
        {
            // The base configuration runs first, and the address is then set on the same commands.
            base.Configure(commands);
            commands.BtAddr(_btAddress);
        }

        /// <summary>
        /// BT接続設定を判定する
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        protected override bool IsSame(ConnectionMethod m)
        {
            // A null argument or any other connection type makes the cast yield null, so the
            // result is false.
            var bt = m as BtConnectionMethod;
            if (bt != null)
            {
                return _btAddress == bt._btAddress;
            }
            return false;
        }

        /// <summary>
        /// BT接続はProbeコマンドが可能
        /// </summary>
        /// <returns></returns>
        protected override bool CanPeek()
        {
            // BT接続はProbeコマンドが可能
            return true;
        }

        /// <summary>
        /// 文字列化します
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns a localized display name rather than the address, so Bluetooth methods with
            // different addresses show the same text.
            return LmData.Properties.Resources.RES_ConnectionTypeNameBt;
        }

        #endregion
    }
}
