/*
 * Opens a USB link to the first valid device, kicks a console when the device needs it,
 * initializes the command link, and then starts background status polling. Connect starts the
 * polling and Disconnect stops it. Dispose and the finalizer both call Disconnect and swallow any
 * exception. Polling failures reach subscribers through BoardConnectionErrorThrowed, raised by the
 * nested polling subclass through a back reference to its owner.
 */
using System;
using System.Linq;
using VeltaLor;
using static VeltaLor.Datalink;
using LmData.Properties;
using LmCore.Utility;

namespace LmCore.Session
{
    public class BoardConnection : IDisposable
    {
        private readonly INaviCommands _commands;

        private readonly HostStatusPolling _statusPolling;

        internal BoardConnection(INaviCommands naviCommands)
        {
            this._commands = naviCommands;
            // The polling object receives this instance so its failure callback can raise this
            // class's event.
            this._statusPolling = new CustomHostStatusPolling(naviCommands, this);
        }

        ~BoardConnection()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool b)
        {
            try
            {
                this.Disconnect();
            }
            catch
            {
            }

        }

        public event BoardConnectionErrorEventHandler BoardConnectionErrorThrowed;

        internal HostStatus Status
        {
            get { return this._statusPolling.CurrentStatus; }
        }

		/// <summary>
		/// Returns false when there are no commands, no valid USB device, or the device fails to
		/// open. It throws when the kick or link initialization fails, and in that case closes the
		/// commands before rethrowing. Polling starts only after initialization succeeds.
		/// </summary>
		public bool Connect()
        {
            if(this._commands == null)
            {
                return false;
            }

            try
            {
                // dock test tool API計測のためUSBのみUSB固定(V1用)
                USB_DEVICE usb = LmCore.Utility.DeviceInfoCollector.GetUSBDevices().Where(p => p.valid == true).FirstOrDefault();
                if ( usb == null )
                {
                    return false;
                }
                if ( this._commands.OpenUsbByName(usb.lmpdname) == false )
                {
                    return false;
                }

                //コンソール起因でハングアップするのを防ぐため、コンソールをキックしておく。
                this.KickConsole();

                // Starts as an error value, so it still counts as a failure if the delegate never
                // assigns it.
                LinkResult linkResult = LinkResult.COMMAND_DATALINK_ERROR;
                CommandExecuter.Execute(() => linkResult = this._commands.Initialize());
                if ( linkResult != LinkResult.NoError )
                {

                    // Devices that need a console kick get a connection-failure message; other
                    // devices get the command-initialization message.
                    if(this.CheckConsoleKickNeeded())
                    {
                        throw new Exception(Resources.RES_SystemSettingFailToConnectError);
                    }
                    throw new Exception(Resources.RES_SystemSettingCommandInitError);
                }
            }
            catch
            {
				_commands.Close();
                throw;
            }

            this._statusPolling.Enter();
            return true;
        }

        public void Disconnect()
        {
            this._statusPolling.Exit();
        }

        private void KickConsole()
        {
            // コンソール起因で発生するハングアップは、ドッキングが片方のみの時に発生する可能性がある。
            // コンソール制御しないタイプのドッキングボードの場合はキックしなくて良いので、コンソールをキック対象かをチェックする。
            if(!this.CheckConsoleKickNeeded())
            {
                return;
            }
            // After the kick request, the status is queried up to 30 times with 100 ms pauses,
            // about 3 seconds in all, and a status of 0 ends the wait. A query result other than
            // 128, or no completion within the attempts, throws.
            this._commands.KickDemand();

            bool kickDone = false;
            for(int i = 0; i < 30; i++)
            {
                uint port, status;
                if(128 != (int)this._commands.KickQuary(out status, out port))
                {
					throw new Exception(Resources.RES_SystemSettingFailToConnectError);
                }
                if(status == 0)
                {
                    kickDone = true;
                    break;
                }
                System.Threading.Thread.Sleep(100/*[ms]*/);
            }
            if(kickDone == false)
            {
				throw new Exception(Resources.RES_SystemSettingFailToConnectError);
            }
        }

        /// <summary>
        /// True only when the device reports extended info and a nonzero cxlink value.
        /// </summary>
        private bool CheckConsoleKickNeeded()
        {
            DeviceInfo info;
            this._commands.LmpdInfoEx(out info);
            return (info.ex_supported) && (info.cxlink != 0);
        }

        private class CustomHostStatusPolling : HostStatusPolling
        {
            public CustomHostStatusPolling(INaviCommands commands, BoardConnection owner)
                : base(commands, null)
            {
                this._owner = owner;
                this.UnexpectedErrorMessage = Resources.RES_SystemSettingUnexpectedError;
            }

            /// <summary>
            /// A failure to create the polling worker is turned into an exception carrying the
            /// keep-alive message.
            /// </summary>
            protected override void OnFailedToCreate(System.ComponentModel.BackgroundWorker bwWorker, bool isUpdateDockedNumber)
            {
                throw new Exception(Resources.RES_SystemSettingKeepConnectionAliveError);
            }

            protected override void OnFailedToPolling(string message)
            {
                // Base handling runs first, then the owner's event subscribers get the message.
                // The sender passed is the polling object, not the BoardConnection.
                base.OnFailedToPolling(message);

                this._owner.BoardConnectionErrorThrowed?.Invoke(this, new BoardConnectionErrorEventArgs(message));
            }

            private readonly BoardConnection _owner;
        }

        public delegate void BoardConnectionErrorEventHandler(object sender, BoardConnectionErrorEventArgs e);
        public class BoardConnectionErrorEventArgs : EventArgs
        {
            public string Message;

            public BoardConnectionErrorEventArgs(string message)
            {
                this.Message = message;
            }
        }

    }
}
