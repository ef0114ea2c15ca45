/*
 * Drives a dialog that calibrates the auto-focus displacement sensor against a work distance the
 * user enters. Initialize must run first, because it sets BaseWorkDistance and the allowed range
 * of ActualWorkDistance from the machine parameters. Calibrate and TestMeasure both read the
 * sensor through SelectedHostHolder.SelectedControlHost. Each turns a reading into a work distance
 * as BaseWorkDistance * 1000 minus the displacement. Calibrate sends the gap between that and the
 * entered value to the host, while TestMeasure only displays the converted reading. Closing raises
 * WindowCloseRequest for the View to act on.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Livet.Commands;
using Livet.EventListeners;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmCore.DrawingMedia;
using LmVect;
using Navi.Utilities;
using Navi.Messaging;


namespace Navi.ViewModels
{
    public class AutoFocusCalibratorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region コンストラクタ等

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="refreshEnvContents">環境.計測・校正 VM を更新するデリゲート</param>
        public AutoFocusCalibratorViewModel(Action refreshEnvContents)
        {
            // The delegate is invoked only after a correction has been sent, so the environment
            // page can re-read its values. A null delegate is allowed, and then nothing is
            // refreshed.
            _refreshEnvContents = refreshEnvContents;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(MachineParameters machineParameters)
        {
            var machineData = machineParameters;
            ThrowIf.Null(machineData, nameof(machineParameters));

            var workDistance = machineData.WorkDistance;
            var workDistanceMin = machineData.PositionZMin;
            var workDistanceMax = machineData.PositionZMax;
            // The base distance is kept unscaled. Calibrate and TestMeasure multiply it by 1000 so
            // it is on the same scale as the sensor's displacement readings.
            BaseWorkDistance = workDistance;

            // The entered value starts at the base distance scaled by 1000, and the usable range
            // is that value plus the Z limits. For example, WorkDistance 100 with PositionZMin
            // -5000 and PositionZMax 5000 gives 100000, allowed from 95000 to 105000.
            ActualWorkDistance = workDistance * 1000;
            ActualWorkDistanceMin = workDistance * 1000 + workDistanceMin;
            ActualWorkDistanceMax = workDistance * 1000 + workDistanceMax;
        }

        #endregion

        #region IWindowCloseRequester メンバー

        /// <summary>
        /// View に対しウインドウClose要求を行います。
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ページ遷移要求によるViewのCloseを行う場合true
        /// </summary>
        public bool IsClosedByPageNavigated { get { return true; } }

        #endregion

        #region プロパティ

        /// <summary>
        /// 真値 加工距離 使用可能最小値を取得します
        /// </summary>
        public double ActualWorkDistanceMin
        {
            get { return _actualWorkDistanceMin; }
            private set { SetPropertyValue(value, ref _actualWorkDistanceMin); }
        }

        /// <summary>
        /// 真値 加工距離 使用可能最大値を取得します
        /// </summary>
        public double ActualWorkDistanceMax
        {
            get { return _actualWorkDistanceMax; }
            private set { SetPropertyValue(value, ref _actualWorkDistanceMax); }
        }

        /// <summary>
        /// 真値 加工距離を取得または設定します
        /// </summary>
        public double ActualWorkDistance
        {
            get { return _actualWorkDistance; }
            set { SetPropertyValue(value, ref _actualWorkDistance); }
        }

        /// <summary>
        /// 変位センサで測定された 加工距離を取得します
        /// </summary>
        public double MeasuredWorkDistance
        {
            get
            {
                var value = InnerMeasuredWorkDistance;
                // A null raw value, meaning no test measurement yet or a failed one, is shown as
                // NaN rather than as zero.
                if (value != null)
                {
                    // The raw integer is scaled by 1/1000, so 99700 becomes 99.7.
                    return value.Value * 1.0e-3;
                }

                return double.NaN;
            }
        }

        /// <summary>
        /// 変位センサで測定された 加工距離を nm 単位の生値で取得または設定します
        /// </summary>
        public int? InnerMeasuredWorkDistance
        {
            get { return _innerMeasuredWorkDistance; }
            set
            {
                _innerMeasuredWorkDistance = value;
                // Only MeasuredWorkDistance is notified, since that is the displayed value;
                // bindings to this raw property are not told of the change.
                RaisePropertyChanged(nameof(MeasuredWorkDistance));
            }
        }

        /// <summary>
        /// 変位センサ値校正を行うコマンドを取得します
        /// </summary>
        public ICommand CalibrateCommand
        {
            get
            {
                // The backing field is passed by reference so the helper can fill it. No
                // can-execute condition is given, unlike commands that pass one.
                return CreateRelayCommand(
                            ref _calibrateCommand,
                            p => Calibrate()
                    );
            }
        }

        /// <summary>
        /// 試し計測を行うコマンドを取得します
        /// </summary>
        public ICommand TestMeasureCommand
        {
            get
            {
                return CreateRelayCommand(
                            ref _testMeasureCommand,
                            p => TestMeasure()
                    );
            }
        }

        /// <summary>
        /// Close を行うコマンドを取得します
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return CreateRelayCommand(
                            ref _closeCommand,
                            p => Close()
                    );
            }
        }
        #endregion

        /// <summary>
        /// The work distance from MachineParameters, unscaled. It is zero until Initialize runs,
        /// and both conversions then start from 0.
        /// </summary>
        private int BaseWorkDistance { get; set; }

        #region コマンド処理

        /// <summary>
        /// 校正情報を変位センサへ出力します
        /// </summary>
        private void Calibrate()
        {
            var controlHost = SelectedHostHolder.SelectedControlHost;
            var displacement = 0;
            // A null host also makes the comparison fail. Calibration therefore stops without any
            // message when there is no host or no uncalibrated reading.
            if (controlHost?.TryGetNoCalibratedDisplacement(out _, out displacement) != true)
            {
                return;
            }

            // The cast truncates toward zero, so an entry of 100200.9 is used as 100200.
            var intInputValueActualWorkDistance = (int)ActualWorkDistance;

            // Trace: a base of 100 gives 100000, and a raw displacement of 300 gives a shift of
            // 99700. An entered 100200 then gives 500 as the correction sent to the host.
            var guideZConvertShift = BaseWorkDistance * 1000 - displacement;
            var diffActualToMeasuredWorkDistance = intInputValueActualWorkDistance - guideZConvertShift;

            controlHost?.CaribrateAutoFocus(diffActualToMeasuredWorkDistance);
            // The completion message and the page refresh happen only after the correction has
            // been handed to the host.
            ShowCompleteCalibrateMessage();

            _refreshEnvContents?.Invoke();

            return;
        }

        /// <summary>
        /// 試し計測を行います
        /// </summary>
        private void TestMeasure()
        {
            var displacement = 0;
            // This reads the Location auto-focus displacement, not the uncalibrated reading that
            // Calibrate uses.
            if (SelectedHostHolder.SelectedControlHost?.TryGetDisplacement(AutoFocusType.Location, out displacement) != true)
            {
                // Clearing to null makes MeasuredWorkDistance show NaN, so a stale value never
                // remains after a failed read.
                InnerMeasuredWorkDistance = default;
            }
            else
            {
                var guideZConvertShift = BaseWorkDistance * 1000;
                // Same conversion as in Calibrate: base 100 and displacement 300 give 99700,
                // displayed as 99.7.
                InnerMeasuredWorkDistance = guideZConvertShift - displacement;
            }
        }

        /// <summary>
        /// 環境設定 View を閉じます。
        /// </summary>
        private void Close()
        {
            // Whether the window actually closes is up to the View's handler; the event args are
            // not inspected afterwards.
            RaiseWindowCloseRequest(this, new CancelEventArgs());
        }

        #endregion

        #region イベント処理

        /// <summary>
        /// イベント WindowCloseRequest を発生させます。
        /// </summary>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>
        /// 校正完了メッセージを表示する
        /// </summary>
        void ShowCompleteCalibrateMessage()
        {
            string content = LmData.Properties.Resources.RES_CompleteAutoFocusCalibration;
            string caption = LmData.Properties.Resources.RES_Confirmation;
            MessageBoxImage image = MessageBoxImage.None;
            MessageBoxButton button = MessageBoxButton.OK;
            MessageBoxResult defaultResult = MessageBoxResult.OK;

            var messageContent = new ConfirmationMessage2(content, caption, image, button, defaultResult);
            // The View receives the dialog only through this message key, so the key must match
            // the one the View listens for.
            RaiseMessage("MK_ShowMessageOnAutoFocusCalibrator", messageContent);
        }
        #endregion

        #region 非公開メンバー定義
        private ICommand _calibrateCommand;
        private ICommand _testMeasureCommand;
        private ICommand _closeCommand;

        private double _actualWorkDistance;
        private int? _innerMeasuredWorkDistance;
        private double _actualWorkDistanceMin;
        private double _actualWorkDistanceMax;

        private readonly Action _refreshEnvContents;

        #endregion
    }
}
