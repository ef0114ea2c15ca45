/*
 * Reads the normal-mode flying settings from the device, one config address at a time, through
 * INaviCommands.SudoConfigData. Each read goes through CommandExecuter.Execute inside
 * TryGetRawValue, which reports success only for RES_OK. Read runs every getter even after an
 * earlier one fails and combines the results. It copies the values into the caller's setting only
 * when every read succeeded, so a partial failure leaves the setting untouched.
 */
using System;
using VeltaLor;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// 通常モードのフライング関連措定を外部装置から取得するクラスです。
    /// </summary>
    internal partial class CommonFlyingSettingReader
    {
        /// <summary>
        /// Command interface used for every read; the constructor stores it as given.
        /// </summary>
        private readonly INaviCommands _commands;


        #region Constructor

        internal CommonFlyingSettingReader(INaviCommands commands)
        {
            this._commands = commands;
        }

        #endregion


        #region Internal Method

        /// <summary>
        /// Precondition: setting must not be null, or ThrowIf.Null rejects it under the name
        /// "setting". Returns false if any read fails. A NotImplementedException from the command
        /// layer still escapes, as the E2048 LaserMarkerException from CommandExecuter.
        /// </summary>
        internal Boolean Read(ref CommonFlyingSetting setting)
        {
            ThrowIf.Null(setting, "setting");

            // Uses &= rather than &&, so the right side is always evaluated and every address is
            // still queried after a failure.
            Boolean isSucceeded = true;

            // フライングモード
            FlyingModeOptions mode;
            isSucceeded &= this.TryGetMode(out mode);

            // フライング方向
            FlyingDirectionOptions direction;
            isSucceeded &= this.TryGetDirection(out direction);

            // エンコーダ信号極性
            EncoderSignalOptions signal;
            isSucceeded &= this.TryGetEncoderSignal(out signal);

            // トリガ動作方法
            FlyingTriggerOptions trigger;
            isSucceeded &= this.TryGetTrigger(out trigger);

            // 遅れ距離
            Int32 distance;
            isSucceeded &= this.TryGetDelayDistance(out distance);

            // マーキングインターバル
            Int32 interval;
            isSucceeded &= this.TryGetMarkingInterval(out interval);

            // ワークの移動速度
            Int32 speed;
            isSucceeded &= this.TryGetLineSpeed(out speed);

            // エンコーダ分解能
            Int32 pulse;
            isSucceeded &= this.TryGetEncoderPulse(out pulse);

            // マーキング開始位置
            Int32 boundary;
            isSucceeded &= this.TryGetMarkingStartPosition(out boundary);

            // 自動測定時の基準距離
            Int32 aed;
            isSucceeded &= this.TryGetAutoEncoderDistance(out aed);

            // ワークの基準位置
            Int32 mp;
            isSucceeded &= this.TryGetWorkReferencePosition(out mp);

            // マルチトリガの最大無効期間
            Int32 period;
            isSucceeded &= this.TryGetMultiTriggerTimeoutPeriod(out period);

            // エンコーダ演算アルゴリズム
            Int32 algorithm;
            isSucceeded &= this.TryGetAlgorithm(out algorithm);

            // All twelve fields are assigned together or not at all. For example, if only the
            // line-speed read returns a non-OK response, isSucceeded is false and the setting
            // keeps all its previous values.
            if (isSucceeded)
            {
                setting.Mode = mode;
                setting.Direction = direction;
                setting.EncoderSignal = signal;
                setting.Trigger = trigger;
                setting.DelayDistance = distance;
                setting.MarkingInterval = interval;
                setting.LineSpeed = speed;
                setting.EncoderPulse = pulse;
                setting.MarkingStartPosition = boundary;
                setting.AutoEncoderDistance = aed;
                setting.WorkReferencePosition = mp;
                setting.MultiTriggerTimeoutPeriod = period;
            }

            return isSucceeded;
        }

        #endregion


        #region Private Method

        /// <summary>
        /// Each of these getters reads one fixed ConfigAddr through TryGetRawValue and shares its
        /// rule: true with the device value, or false with 0.
        /// </summary>
        private Boolean TryGetDelayDistance(out Int32 delayDistance)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_delay, out delayDistance);
        }

        private Boolean TryGetMarkingInterval(out Int32 interval)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_interval, out interval);
        }

        private Boolean TryGetLineSpeed(out Int32 speed)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_speed, out speed);
        }

        private Boolean TryGetEncoderPulse(out Int32 pulse)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_pulse, out pulse);
        }

        private Boolean TryGetMarkingStartPosition(out Int32 boundary)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_boundary, out boundary);
        }

        private Boolean TryGetAutoEncoderDistance(out Int32 distance)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_distance, out distance);
        }

        private Boolean TryGetWorkReferencePosition(out Int32 reference)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_reference, out reference);
        }

        /// <summary>
        /// Unlike its neighbours, this value comes from the multitrig_timeout address rather than a
        /// default_value_fly address.
        /// </summary>
        private Boolean TryGetMultiTriggerTimeoutPeriod(out Int32 period)
        {
            return this.TryGetRawValue(ConfigAddr.multitrig_timeout, out period);
        }

        private Boolean TryGetAlgorithm(out Int32 algorithm)
        {
            return this.TryGetRawValue(ConfigAddr.default_value_fly_algorithm, out algorithm);
        }

        /// <summary>
        /// Runs SudoConfigData for one address. The success flag and the raw value are captured by
        /// the delegate and read after Execute returns.
        /// </summary>
        private Boolean TryGetRawValue(ConfigAddr addr, out Int32 output)
        {
            Boolean result = false;
            Int32 raw = 0;

            // Execute invokes the delegate directly, so result and raw are set before the lines
            // below read them.
            CommandExecuter.Execute(delegate
            {
                Response response = this._commands.SudoConfigData(addr, out raw);

                result = (Response.RES_OK == response);
            });

            // A failed read yields 0 rather than whatever the command left in raw. For example, a
            // non-OK response gives output 0 and returns false.
            output = result ? raw : 0;
            return result;
        }

        #endregion
    }
}
