/*
 * Intermediate base for system reservation dialogs. It builds its own BoardSystemSettingManager by
 * default, confirms writes with a fixed resource text and keeps the ManufactureSystemReserveInfo
 * currently shown. Refreshing disposes the objects from GetSources, stores the new info and passes
 * it to RefreshDerivedContents, which derived classes implement.
 */
using System;
using System.Linq;

using LmCore.MarkingData;
using LmCore.Session;
using LmData.Properties;

namespace Navi.ViewModels
{
    public abstract class SystemReservationSettingViewModelBase : ServiceSystemSettingViewModelBase
    {
        #region SourceItemsに相当するコントロールは画面側の処理起動に切り替える

        #region Common
        /// <summary>
        /// 表示データ基点
        /// </summary>
        public ManufactureSystemReserveInfo CurrentManufactureParameters { get; private set; }

        /// <summary>
        /// 初期化準備完了フラグ (View表示確認用)
        /// </summary>
        public bool IsPrepared { get; private set; }
        #endregion

        #region StageUnit
        /// <summary>
        /// Empty hooks; derived classes override them to act on the given vector.
        /// </summary>
        public virtual void TransferStageOrigin(System.Windows.Media.Media3D.Vector3D customCoordinate) { /* 空実装 */ }
        public virtual void TransferLowerLaser(System.Windows.Media.Media3D.Vector3D lowerLaserPosition) { /* 空実装 */ }
        #endregion
        #endregion

        #region コンストラクタ

        /// <summary>
        /// Builds a fresh BoardSystemSettingManager for each instance; the other constructor
        /// accepts an existing one.
        /// </summary>
        internal SystemReservationSettingViewModelBase()
            : this(new BoardSystemSettingManager())
        {
        }

        internal SystemReservationSettingViewModelBase(BoardSystemSettingManager boardSystemSettingManager)
            : base(boardSystemSettingManager)
        {
        }

        #endregion

        #region ServiceSystemSettingViewModelBase 実装
        protected override void InnerWriteSetting()
        {
        }

        protected override bool InnerConfirm()
        {
            var message = LmData.Properties.Resources.RES_SystemSettingConfirmWriteData;
            // The confirmation text is the same for every derived dialog; WriteSetting in the base
            // class stops if this returns false.
            return this.ConfirmApplySetting(message);
        }
        #endregion

        // SourceItemsに相当するコントロールは画面側の処理起動に切り替える
        #region System Reservation Setting Basics

        /// <summary>
        /// 現在のシステム情報を再表示
        /// </summary>
        public void RefreshContents()
        {
            // Source は初期化済みであることが期待される (Defensive)
            this.RefreshContents(this.CurrentManufactureParameters);

            // The refresh runs even with null info; IsPrepared becomes true only when parameters
            // were present.
            this.IsPrepared = this.CurrentManufactureParameters is not null;
        }

        /// <summary>
        /// システム情報から表示データを再読み込みさせます。
        /// </summary>
        /// <param name="info"></param>
        protected void RefreshContents(ManufactureSystemReserveInfo? info)
        {
            // Sources are copied to an array, then each one is disposed, before the new info is
            // stored.
            Array.ForEach(this.GetSources().ToArray(), c => c.Dispose());

            // Stored before RefreshDerivedContents runs, so derived code and later commands that
            // read CurrentManufactureParameters see the new info.
            this.CurrentManufactureParameters = info;

            this.RefreshDerivedContents(info);
        }

        /// <summary>
        /// 下位クラスの再描画処理
        /// </summary>
        /// <param name="info"></param>
        protected abstract void RefreshDerivedContents(ManufactureSystemReserveInfo? info);
        #endregion
    }
}
