/*
 * Writes the normal-mode flying settings to the device. It uses two array writes and five
 * single-value writes in a fixed order, all inside one CommandExecuter.Execute call, and stops at
 * the first non-RES_OK response. The public Write turns any failure into a LaserMarkerException
 * E1100. After a successful write, and only when the firmware version check passes and an
 * operation manager was given, it also resets line-speed monitoring, with the same error code if
 * that reset fails.
 */
using System;
using VeltaLor;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// 通常モードのフライング関連設定を外部装置に設定するクラスです。
    /// </summary>
    internal class CommonFlyingSettingWriter
    {
        /// <summary>
        /// Command interface used for every write; the constructor stores it without checking it.
        /// </summary>
        private readonly INaviCommands _commands;

        // 加工デバイスのファームウェアバージョンから、ライン速度モニタの機能が有効化するか判定する
        private readonly MarkingOperationManager _opeManager;


        #region Constructor

        internal CommonFlyingSettingWriter(INaviCommands commands, MarkingOperationManager opeManager)
        {
            this._commands = commands;
            this._opeManager = opeManager;
        }

        #endregion


        #region Internal Method

        /// <summary>
        /// A null setting returns at once, so nothing is sent. Otherwise the settings are written
        /// first, and the monitoring reset runs only after that write succeeded.
        /// </summary>
        internal void Write(CommonFlyingSetting setting, String mainVersion)
        {
            if (null == setting)
            {
                return;
            }

            if (!this.Write(setting))
            {

                throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Error);
            }

            // The version check runs first. A null manager then silently skips the reset instead
            // of raising an error.
            if (IsEnabledLineSpeedMonitoring(mainVersion) &&
                this._opeManager != null)
            {
                if (!this._opeManager.ResetLineSpeedMonitoring())
                {
                    throw new LaserMarkerException("E1100", LaserMarkerException.ErrorType.Error);
                }
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Returns true only when all seven commands returned RES_OK. Values written before a
        /// failing step stay on the device, because nothing is undone here.
        /// </summary>
        private Boolean Write(CommonFlyingSetting setting)
        {
            // The five values go as one block starting at default_value_fly_mode, in this order.
            // Enum and Int32 values are cast to UInt32, so a negative Int32 such as -1 is sent as
            // 4294967295.
            UInt32[] data1 = { (UInt32)setting.Mode, (UInt32)setting.Direction, (UInt32)setting.EncoderSignal, (UInt32)setting.Trigger, (UInt32)setting.DelayDistance };
            // The block starting at default_value_fly_distance always carries 0 in its third slot.
            UInt32[] data2 = { (UInt32)setting.AutoEncoderDistance, (UInt32)setting.WorkReferencePosition, 0 };

            Boolean isSucceeded = false;

            // Each early return exits only the delegate and leaves isSucceeded false. The flag
            // becomes true only at the end of the delegate.
            CommandExecuter.Execute(delegate
            {
                Response response = this._commands.SudoConfigArraySet(ConfigAddr.default_value_fly_mode, data1.Length, data1);
                if (Response.RES_OK != response)
                {
                    return;
                }

                response = this._commands.SudoConfigData(ConfigAddr.default_value_fly_interval, setting.MarkingInterval);
                if (Response.RES_OK != response)
                {
                    return;
                }

                response = this._commands.SudoConfigData(ConfigAddr.default_value_fly_speed, setting.LineSpeed);
                if (Response.RES_OK != response)
                {
                    return;
                }

                response = this._commands.SudoConfigData(ConfigAddr.default_value_fly_pulse, setting.EncoderPulse);
                if (Response.RES_OK != response)
                {
                    return;
                }

                response = this._commands.SudoConfigData(ConfigAddr.default_value_fly_boundary, setting.MarkingStartPosition);
                if (Response.RES_OK != response)
                {
                    return;
                }

                response = this._commands.SudoConfigArraySet(ConfigAddr.default_value_fly_distance, data2.Length, data2);
                if (Response.RES_OK != response)
                {
                    return;
                }

                response = this._commands.SudoConfigData(ConfigAddr.multitrig_timeout, setting.MultiTriggerTimeoutPeriod);
                if (Response.RES_OK != response)
                {
                    return;
                }

                isSucceeded = true;
            });

            return isSucceeded;
        }

        /// <summary>
        /// Parses the firmware version and compares it with 1.2.0. Equal or Old gives true.
        /// Unknown, any other result, or a null or empty version gives false.
        /// </summary>
        private static Boolean IsEnabledLineSpeedMonitoring(String mainVersion)
        {
            // 加工デバイスのファームウェアのバージョンが取れなかったら自重する
            if (!String.IsNullOrEmpty(mainVersion))
            {
                switch (ComponentVersionComparer.Compare(
                    ComponentVersion.Parse(mainVersion),
                    new ComponentVersion(1, 2, 0)))
                {
                    case VersionCompareResult.Unknown: break;
                    case VersionCompareResult.Equal:
                    case VersionCompareResult.Old: return true;
                }
            }

            return false;
        }

        #endregion
    }
}
