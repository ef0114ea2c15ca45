/*
 * Passes connection lifecycle notices from HostConnectionController to outside subscribers through
 * one shared instance. Each Raise method invokes its event with the notifier as sender and does
 * nothing when no handler is attached. The controller pairs ConnectionStarting with
 * ConnectionCompleted, and raises Connected or Disconnected in between when the selection changed.
 * LoginUserSelectionRequested lets a handler cancel a login.
 */
using System;
using LmCore.Utility;
using System.ComponentModel;

namespace LmCore.Utility {
	/// <summary>
	/// 加工機との接続状態を通知します。（Singleton）
	/// </summary>
	public class HostConnectionEventNotifier
	{
		#region private 変数 etc

		/// <summary>
		/// Created lazily and reused, so every subscriber attaches to the same events.
		/// </summary>
		private static HostConnectionEventNotifier _instance = null;

		/// <summary>
		/// Singleton実装
		/// </summary>
		private HostConnectionEventNotifier()
		{
		}

		/// <summary>
		/// Singleton実装
		/// </summary>
		public static HostConnectionEventNotifier GetInstance() {
			return _instance ?? (_instance = new HostConnectionEventNotifier());
		}

        #endregion

        #region public プロパティ etc

        /// <summary>
        /// 接続（の開始または終了）に対して、このイベントを処理すべき外部のクラスは、
        /// 外からハンドラを登録してください。
        /// </summary>
        public event EventHandler ConnectionStarting;

        public event EventHandler ConnectionCompleted;

        public event EventHandler Disconnected;

        /// <summary>
        /// Carries the newly selected host in HostConnectedEventArgs.
        /// </summary>
        public event HostConnectedEventHandler Connected;

        public event CancelEventHandler LoginUserSelectionRequested;
        #endregion

        #region 処理

        /// <summary>
        /// 内部のコントローラークラスからの呼び出しを期待するメソッドです。
        /// 選択された加工機がなんであれ接続が開始することを外部のクラス群に通知します。
        /// </summary>
        internal void RaiseConnectionStartingEvent()
        {
            ConnectionStarting?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 内部のコントローラークラスからの呼び出しを期待するメソッドです。
        /// 選択された加工機がなんであれ接続が終了したことを外部のクラス群に通知します。
        /// </summary>
        internal void RaiseConnectionCompletedEvent()
        {
            ConnectionCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 内部のコントローラークラスからの呼び出しを期待するメソッドです。
        /// 切断されたことを外部のクラス群に通知します。
        /// </summary>
        internal void RaiseDisconnectedEvent()
        {
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 内部のコントローラークラスからの呼び出しを期待するメソッドです。
        /// 指定された加工機への接続が成功したことを外部のクラス群に通知します。
        /// </summary>
        /// <param name="newHost"></param>
        internal void RaiseConnectedEvent(IControlHost newHost)
        {
            // A host that is not an IDestinationHost raises nothing, since the event arguments can
            // only hold an IDestinationHost.
            if (newHost is IDestinationHost dh) {
                Connected?.Invoke(this, new HostConnectedEventArgs(dh));
            }
        }

        /// <summary>
        /// Chosen when the argument's static type is IDestinationHost, as in the archived-context
        /// Connect.
        /// </summary>
        internal void RaiseConnectedEvent(IDestinationHost newHost) {
            Connected?.Invoke(this, new HostConnectedEventArgs(newHost));
        }

        /// <summary>
        /// 外部のクラス群に LoginUserSelectionRequested イベントを発生させます。
        /// </summary>
        /// <returns>
        /// 登録されているハンドラが Cancel プロパティを true としてイベントからリターンした場合は true を、
        /// 登録されているハンドラが何もしないか Cancel プロパティを false としてイベントからリターンした場合は false を返します。
        /// </returns>
        internal bool RaiseLoginUserSelectionRequestedEvent()
        {
            // Cancel starts as false. Every handler gets the same arguments, so the value left
            // after the last handler is what gets returned.
            var e = new CancelEventArgs();
            LoginUserSelectionRequested?.Invoke(this, e);
            return e.Cancel;
        }

        #endregion
    }
}
