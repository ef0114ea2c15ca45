using System;

namespace LmCore.Utility {
    /// <summary>
    /// 加工機との接続が完了した際の情報を格納するクラス定義です。
    /// </summary>
    /// <remarks>
    /// 現時点では、接続先の加工機情報を取得するだけのクラスです。
    /// </remarks>
    public class HostConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="newHost">
        /// 新しいホストの情報。
        /// </param>
        public HostConnectedEventArgs(IDestinationHost newHost)
        {
            // Stored as given. No null check is made.
            NewHost = newHost;
        }

        /// <summary>
        /// 新しい接続先の情報を取得します。
        /// </summary>
        public IDestinationHost NewHost { get; private set; }
    }
}
