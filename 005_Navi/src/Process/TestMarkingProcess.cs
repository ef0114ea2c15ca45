/*
 * Runs the checks that must pass before a test marking starts, returning false at the first step
 * that fails. The target is first validated, and its TrueType objects are replaced, just as a save
 * would do. Then the laser pump status is checked, and finally the user confirms laser emission.
 */
using System.Windows;
using LmCore.MarkingData;
using LmCore.MarkerUnitInfo;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.Process
{
    /// <summary>
    /// テストマーキング実行に関する処理を提供します。
    /// </summary>
    internal class TestMarkingProcess : ProcessBase
    {
        internal TestMarkingProcess(MessengerProxy msgrProxy)
            : base(msgrProxy)
        { }

        /// <summary>
        /// テストマーキング実行の事前処理を行います。
        /// </summary>
        /// <param name="target">テストマーキング実行対象となるデータ</param>
        /// <param name="status">テストマーキング実行時の装置のステータス</param>
        /// <returns>テストマーキング開始の可否</returns>
        internal bool PreStartTestMarking(MarkingFile target, ObservableHostStatus status)
        {
            // With no target there is nothing to mark, and no dialog is shown.
            if (target == null)
            {
                return false;
            }

            //データ条件検証(保存前処理として行う)
            var saveProcess = new SaveProcess(this._msgrProxy);
            if (!saveProcess.ValidateDataCondition(target))
            {
                return false;
            }

            //TrueTypeのベクトル化置き換え実行(データ変更警告)(保存前処理として行う)
            var ttSaveProcess = new TrueTypeSaveProcess(this._msgrProxy);
            // A refusal or failure in this pre-save step stops the start, like the validation
            // above.
            if (!ttSaveProcess.ReplaceTrueTypeObjectsWithConfirm(target))
            {
                return false;
            }

            //LDが搭載されていない場合
            if (LaserPumpType.Pumped != status.LaserPumpStatus)
            {
                // Any pump status other than Pumped blocks the start with error E2211.
                this.ShowLaserPumpTypeIsNone();
                return false;
            }

            //発光確認
            if (!this.ConfirmBeforeStartTestMarking())
            {
                return false;
            }

            return true;
        }

        private void ShowLaserPumpTypeIsNone()
        {
            var message = StringHelper.GetErrorMessage("E2211");
            var caption = Resources.RES_Error;
            // No icon is used here, unlike the other dialogs, which look up their icon by key.
            var icon = MessageBoxImage.None;
            var button = MessageBoxButton.OK;
            var defaultResult = MessageBoxResult.OK;

            var msg = new ConfirmationMessage2(message, caption, icon, button, defaultResult);
            this.Raise(TestMarkingProcessToken.Confirm, msg);
        }

        private bool ConfirmBeforeStartTestMarking()
        {
            var message /*   */ = Resources.RES_ConfirmExexuteTestMarking;
            var caption /*   */ = Resources.RES_Warning;
            var icon /*      */ = MessageIconHelper.GetMessgeIcon("ConfirmBeforeLaserIrradiation");
            var button /*    */ = MessageBoxButton.YesNo;
            // Yes is the default button here, but a missing response still counts as No.
            var defaultResult = MessageBoxResult.Yes;

            var msg = new ConfirmationMessage2(message, caption, icon, button, defaultResult);
            return this.GetResponse(TestMarkingProcessToken.Confirm, msg)?.Response ?? false;
        }
    }
}
