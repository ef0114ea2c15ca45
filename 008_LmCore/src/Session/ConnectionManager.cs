/*
 * Opens and checks a session with the marker. The ConnectionMethod configures and opens the link,
 * any console hold is cleared, and the link is initialized. The firmware version is then read and
 * used to decide whether the minimum and recommended software versions can be fetched. The running
 * software version (NaviVersion.Current) is compared with both. Every exception raised during this
 * sequence closes the commands before it is rethrown. The class also forwards broadcast calls and
 * builds the tunneling communicator on the same INaviCommands instance.
 */
using System;
using VeltaLor;
using static VeltaLor.Datalink;
using LmCore.Exceptions;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// 外部装置との接続を管理するクラスです。
    /// </summary>
    internal class ConnectionManager
    {
        /// <summary>
        /// Shared by Connect, the broadcast forwarders and the tunneling communicator, so they all
        /// act on one session.
        /// </summary>
        private readonly INaviCommands _commands;

        #region Constructor

        internal ConnectionManager(INaviCommands commands)
        {
            this._commands = commands;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Filled only by GetCommNavi during Connect; these keep their defaults until a Connect
        /// gets that far.
        /// </summary>
        public ComponentVersion MinVersion { get; private set; }
        public ComponentVersion RecVersion { get; private set; }
        /// <summary>
        /// Set during Connect from the part of the firmware string before the first '('.
        /// </summary>
        public ComponentVersion MainVersion { get; private set; }
        public UInt32 MinFileVersion { get; private set; }
        public UInt32 FileVersion { get; private set; }
        #endregion
        #region Internal Method

        /// <summary>
        /// Returns false without throwing only when the commands or the method is null. Every later
        /// failure throws a LaserMarkerException, and success returns true. ignoreRecVersion skips
        /// only the recommended-version check; the minimum-version check always runs.
        /// </summary>
        internal Boolean Connect(ConnectionMethod connMethod, Boolean ignoreRecVersion)
        {
            if (this._commands == null || connMethod == null)
            {
                return false;
            }

            try
            {
                // Configure must come before Open, because Open uses the settings it applies.
                connMethod.Configure(this._commands);
                if (!connMethod.Open(this._commands))
                {
                    throw new LaserMarkerException("E1101", LaserMarkerException.ErrorType.Error, true);
                }

                // A console hold is cleared before Initialize. That method throws E1104 if the
                // hold cannot be released.
                this.KickConsole();

                LinkResult linkResult = LinkResult.InvalidState;

                CommandExecuter.Execute(delegate
                {
                    linkResult = this._commands.Initialize();
                });

                // On a failed Initialize the hold is checked again to choose the error: E1104 if a
                // console still holds the device, otherwise E1102.
                if (LinkResult.OK != linkResult)
                {
                    Boolean kickNeeded = this.CheckConsoleKickNeeded();

                    if (kickNeeded)
                    {
                        throw new LaserMarkerException("E1104", LaserMarkerException.ErrorType.Error, true);
                    }
                    else
                    {
                        throw new LaserMarkerException("E1102", LaserMarkerException.ErrorType.Error, true);
                    }
                }

                String mainVersion = string.Empty;
                if (!ConnectionInfoLoader.GetMainVersion(this._commands, out mainVersion))
                {
                    throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Error, true);
                }
                // Only the text before the first '(' is parsed into MainVersion. The trimmed
                // string from TrimBuildVersion drives the CommNavi decision below.
                this.MainVersion = ComponentVersion.Parse(mainVersion.Remove(mainVersion.IndexOf('(')));
                var fixedMainVersion = VersionFormatter.GetInstance().TrimBuildVersion(mainVersion);

                // A false result, including the case where CommNavi was never queried, aborts with
                // E1100.
                if (!this.GetCommNavi(fixedMainVersion))
                {
                    throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Error, true);
                }

                //
                // バージョンの互換性を確認
                // 「最小バージョンに満たない（切捨て無し）」だったら、処理を中止する。
                //

                ComponentVersion currentVersion = NaviVersion.Current.ToComponentVersion();
                // Old here means the running software is below the device's minimum. The link is
                // terminated, and the exception carries the required version under the key
                // "version".
                var minVersionResult = ComponentVersionComparer.Compare(currentVersion, this.MinVersion);
                if (VersionCompareResult.Old == minVersionResult)
                {
                    this._commands.Terminate();

                    LaserMarkerException minVersionException = new LaserMarkerException("E2087", LaserMarkerException.ErrorType.Error, true);
                    minVersionException.Data.Add("version", this.MinVersion.ToString());

                    throw minVersionException;
                }

                //
                // バージョンの互換性を確認
                // 「推奨バージョンに満たない」だったら、一度だけ警告する。
                //
                var recVersionResult = ComponentVersionComparer.Compare(currentVersion, this.RecVersion);
                // Same pattern for the recommended version, with error E2074. It is checked only
                // after the minimum-version check has passed.
                if (!ignoreRecVersion && VersionCompareResult.Old == recVersionResult)
                {
                    this._commands.Terminate();

                    LaserMarkerException recVersionException = new LaserMarkerException("E2074", LaserMarkerException.ErrorType.Error, true);
                    recVersionException.Data.Add("version", this.RecVersion.ToString());

                    throw recVersionException;
                }
            }
            catch (Exception)
            {
                // Runs for every failure above, after any Terminate, and then rethrows with throw;
                // so the original stack is kept.
                this._commands.Close();
                throw;
            }

            return true;
        }

        /// <summary>
        /// Thin forwarders to the same INaviCommands used by Connect; no checks or conversions are
        /// added.
        /// </summary>
        internal Response ExecBroadcast(UInt16 portno, Byte[] buffer, Int32 length, Int32 timeout)
        {
            Response response = this._commands.ExecBroadcast(portno, buffer, length, timeout); // アクセスを最小限にする。

            return response;
        }

        internal void ExecBroadcastResultCount(out Int32 count)
        {
            this._commands.ExecBroadcastResultCount(out count);
        }

        internal void ExecBroadcastResultData(Int32 index, out UInt32 ipaddr, out UInt16 portno, Byte[] buffer, out Int32 length)
        {
            this._commands.ExecBroadcastResultData(index, out ipaddr, out portno, buffer, out length);
        }

        #endregion


        #region Private Method

        /// <summary>
        /// If a console holds the device, this sends KickDemand and polls KickQuary until the
        /// status reads 0. A non-OK poll or no release within the poll limit throws E1104.
        /// </summary>
        private void KickConsole()
        {
            // 制御パソコンからスープレスされていたら、一発リトライ
            var kickNeeded = this.CheckConsoleKickNeeded();

            if (kickNeeded)
            {
                Boolean execResult = false;
                this._commands.KickDemand();

                // At most 30 polls with 100 ms sleeps, about 3 seconds of waiting in all.
                for (Int32 i = 0; i < 30; ++i)
                {
                    UInt32 status;
                    UInt32 session;

                    if (Response.RES_OK != this._commands.KickQuary(out status, out session))
                    {
                        throw new LaserMarkerException("E1104", LaserMarkerException.ErrorType.Error, true);
                    }

                    if (0 == status)
                    {
                        execResult = true;
                        break;
                    }

                    System.Threading.Thread.Sleep(100);
                }

                if (!execResult)
                {
                    throw new LaserMarkerException("E1104", LaserMarkerException.ErrorType.Error, true);
                }
            }
        }

        /// <summary>
        /// True only when the device reports extended info support and a nonzero cxlink. The return
        /// value of LmpdInfoEx is not checked.
        /// </summary>
        private Boolean CheckConsoleKickNeeded()
        {
            DeviceInfo info;
            this._commands.LmpdInfoEx(out info);
            return (info.ex_supported && info.cxlink != 0);
        }

        #endregion


        #region

        /// <summary>
        /// Always uses client number 2 on this session's commands.
        /// </summary>
        internal ICommunicator CreateLaserMarkerTunnelingCommunicator()
        {
            return CommunicatorFactory.Instance.GetLaserMarkerTunnelingCommunicator(this._commands, 2);
        }

        #endregion


        #region Private Method

        /// <summary>
        /// Queries CommNavi only when comparing the firmware version with 1.1.0 gives Old or Equal.
        /// Unknown or any other result returns false, which Connect turns into E1100.
        /// </summary>
        private Boolean GetCommNavi(String mainVersion)
        {
            Boolean result = false;

            switch (ComponentVersionComparer.Compare(
                ComponentVersion.Parse(mainVersion),
                new ComponentVersion(1u, 1u, 0u)))
            {
                case VersionCompareResult.Old:
                case VersionCompareResult.Equal:
                    CommandExecuter.Execute(delegate
                    {
                        Response response = this._commands.CommNavi(
                            out UInt32 minmajor, out UInt32 minminor, out UInt32 minrelease,
                            out UInt32 recmajor, out UInt32 recminor, out UInt32 recrelease,
                            out UInt32 minFileVersion, out UInt32 fileVersion);

                        // The version properties change only on RES_OK, so a failed query leaves
                        // the earlier values in place.
                        if (Response.RES_OK == response)
                        {
                            this.MinVersion = new ComponentVersion(minmajor, minminor, minrelease);
                            this.RecVersion = new ComponentVersion(recmajor, recminor, recrelease);
                            this.MinFileVersion = minFileVersion;
                            this.FileVersion = fileVersion;
                            result = true;
                        }
                    });
                    break;
                case VersionCompareResult.Unknown:
                    break;
            }

            return result;
        }
        #endregion
    }
}
