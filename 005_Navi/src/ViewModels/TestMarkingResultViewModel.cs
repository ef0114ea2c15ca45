/*
 * Holds the result of a test marking for a result window: marking energy, marking time and, when
 * the caller says it was measured, the work displacement. The constructor only copies the values.
 * Initialize must then be called with the general setting to decide whether auto-focus and
 * marking-energy details are allowed and whether the displacement lies outside the valid range.
 * Closing runs the optional "do not show again" action when that box is checked, then raises
 * WindowCloseRequest for the window to act on.
 */
using LPABRControl;
using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Utility;
using Navi.Commands;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class TestMarkingResultViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// Converts millimetres to micrometres for IsValidDisplacement, for example 1.5 mm gives
        /// 1500.
        /// </summary>
        private const int MilliToMicro = 1000;
        private readonly int? _markingEnergy;
        /// <summary>
        /// NaN is the initial value so that MarkingTime reads NaN when the constructor gets a null
        /// result.
        /// </summary>
        private readonly double _markingTime = double.NaN;
        private readonly double? _workDisplacement;
        private bool _doNotShowAgain;
        private bool _allowMarkingEnergy;
        private bool _allowAutoFocus;
        private bool _outOfWorkDisplacementRange;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TestMarkingResultViewModel(TestMarkingResult result, bool isDisplacementGiven) : base()
        {
            // On a null result the energy and displacement stay null and the time stays NaN.
            if (result is null)
            {
                return;
            }

            _markingEnergy = result.MarkingEnergy;
            _markingTime = result.MarkingTime;
            // Without a given displacement WorkDisplacement stays null, and Initialize then skips
            // the range check.
            if (isDisplacementGiven)
            {
                _workDisplacement = result.Displacement;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(GeneralSetting generalSetting)
        {
            // Any nonzero auto-focus setting counts as enabled.
            this.AllowAutoFocus = generalSetting.GetAutoFocus() != 0;
            this.AllowMarkingEnergy = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.MarkingEnergy);

            // The range flag is only computed when auto focus is on and a displacement exists;
            // otherwise it stays false.
            if (this.AllowAutoFocus)
            {
                if (_workDisplacement != null)
                {
                    // The cast truncates toward zero: 1.2345 mm becomes 1234.5 and then 1234 µm
                    // before validation.
                    this.OutOfWorkDisplacementRange = !generalSetting.IsValidDisplacement((int)(_workDisplacement.Value * MilliToMicro));
                }
            }
        }

        /// <summary>
        /// 自動でウィンドウを閉じることを示す
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>
        /// 閉じる
        /// </summary>
        public ICommand _closeCommand;

        /// <summary>
        /// 閉じる
        /// </summary>
        public ICommand CloseCommand => CreateRelayCommand(ref _closeCommand, _ => Close());

        /// <summary>
        /// 閉じる
        /// </summary>
        private void Close()
        {
            // The action is optional (null-conditional) and runs before the close request, only
            // when the box is checked.
            if (DoNotShowAgain)
            {
                ApplyDoNotShowAgainAction?.Invoke();
            }
            // Cancel starts as false; any change a handler makes to it is not read here.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// ウインドウクローズ要求通知イベント
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ウインドウクローズ要求通知
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">Cancelイベント引数</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
            => this.WindowCloseRequest?.Invoke(sender, e);

        /// <summary>
        /// マーキング時間[s]
        /// </summary>
        public double MarkingTime => _markingTime;

        /// <summary>
        /// マーキング時パワー率 * 10」×エネルギー値
        /// </summary>
        public int? MarkingEnergy => _markingEnergy;

        /// <summary>
        /// ワークのオートフォーカスをした後の高さ[mm]
        /// </summary>
        public double? WorkDisplacement => _workDisplacement;

        /// <summary>
        /// マーキングエネルギーを利用できるかを取得・設定する
        /// </summary>
        public bool AllowMarkingEnergy
        {
            get { return _allowMarkingEnergy; }
            // Set only in Initialize; the private setter keeps it read-only for the view.
            private set { SetPropertyValue(value, ref _allowMarkingEnergy); }
        }

        /// <summary>
        /// 常時オートフォーカスが有効かを取得・設定する
        /// </summary>
        public bool AllowAutoFocus
        {
            get { return _allowAutoFocus; }
            private set { SetPropertyValue(value, ref _allowAutoFocus); }
        }

        /// <summary>
        /// このメッセージを次から表示しないかを取得・設定する
        /// </summary>
        public bool DoNotShowAgain
        {
            get { return _doNotShowAgain; }
            // The only flag with a public setter; it is read only in Close.
            set { SetPropertyValue(value, ref _doNotShowAgain); }
        }

        /// <summary>
        /// 次から表示しないチェックボックスが押下された後のアクション
        /// </summary>
        internal Action ApplyDoNotShowAgainAction { private get; set; }

        /// <summary>
        /// ワーク距離が有効範囲外かを取得する
        /// </summary>
        public bool OutOfWorkDisplacementRange
        {
            get { return _outOfWorkDisplacementRange; }
            private set { SetPropertyValue(value, ref _outOfWorkDisplacementRange); }
        }
    }
}
