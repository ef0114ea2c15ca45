/*
 * Acts as a gate before a point irradiation: the laser pump must be in the Pumped state, and the
 * user must then answer Yes to a warning. If the pump check fails, an OK-only error message is
 * raised and false is returned without asking the question. Otherwise the Yes/No question is sent
 * through the messenger, and its answer decides the result. Both messages go out under the same
 * Confirm token.
 */
using System.Windows;

using LmCore.MarkerUnitInfo;
using LmCore.Utility;

using LmData.Properties;

using Navi.Messaging;
using Navi.Utilities;

namespace Navi.Process
{
    /// <summary>
    /// ポイント照射処理クラスです。
    /// </summary>
    internal class PointIrradiationProcess : ProcessBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="msgrProxy">メッセンジャー プロキシ。</param>
        public PointIrradiationProcess(MessengerProxy msgrProxy)
            : base(msgrProxy)
        {
        }

        #endregion コンストラクタ

        #region 制御処理

        /// <summary>
        /// 照射前処理を実行します。
        /// </summary>
        /// <param name="pumpStatus">ポンプスイッチ検出状態。</param>
        /// <returns>通過した場合はtrue、通過しなかった場合はfalse。</returns>
        internal bool PrePointIrradiation(LaserPumpType pumpStatus)
        {
            // Every pump state other than Pumped, including None, is treated as not pumped.
            if (LaserPumpType.Pumped != pumpStatus)
            {
                this.OnLaserNotPumped();
                return false;
            }

            return this.ConfirmBeforeOperating();
        }

        #endregion 制御処理

        #region Method

        /// <summary>
        /// レーザー未励起のエラーメッセージを表示します。
        /// </summary>
        private void OnLaserNotPumped()
        {
            // The text is looked up by error-code key through StringHelper rather than taken from
            // a resource string. The calibration gate uses the same key.
            string text = StringHelper.GetErrorMessage("E2211");
            string caption = Resources.RES_Error;
            var image = MessageBoxImage.None;
            var defaultResult = MessageBoxResult.OK;

            var message = new ConfirmationMessage2(text, caption, image, MessageBoxButton.OK, defaultResult);
            this.Raise(PointIrradiationProcessToken.Confirm, message);
        }

        /// <summary>
        /// 操作前確認メッセージを表示します。
        /// </summary>
        /// <returns>実行する場合はtrue、実行しない場合はfalse。</returns>
        private bool ConfirmBeforeOperating()
        {
            string text = Resources.RES_ConfirmExexuteTestMarking;
            string caption = Resources.RES_Warning;
            // The icon comes from a named setting that is shared with the power monitor
            // calibration confirmation.
            MessageBoxImage image = MessageIconHelper.GetMessgeIcon("ConfirmBeforeLaserIrradiation");
            var defaultResult = MessageBoxResult.Yes;

            var message = new ConfirmationMessage2(text, caption, image, MessageBoxButton.YesNo, defaultResult);
            var response = this.GetResponse(PointIrradiationProcessToken.Confirm, message);
            // A missing response object or a missing answer counts as No, so the irradiation does
            // not go ahead when nobody handles the message.
            return response?.Response ?? false;
        }

        #endregion Method
    }
}
