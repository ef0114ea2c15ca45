/*
 * Builds the table of rank marking-character rows for one RankNumberSetting. CreateRows makes one
 * row for each RankText in its MarkingCharacter collection, and Initialize composes the Title from
 * the setting's display name, ID and IO range. Opening a row edits a clone of its RankText in a
 * dialog whose commit sends the original and clone pair to CommonFeatures.UpdateMarkingData. When
 * the marking data manager finishes, rows whose RankText is among the changed targets are
 * refreshed in place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Livet.Commands;
using Livet.Messaging;


using LmCore;
using LmCore.MarkingEdit;
using LmCore.MarkingData;
using LmCore.Utility;

using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ランク別印字文字設定情報の定義を表すクラスです。
    /// </summary>
    [Localizable(false)]
    public class RankConditionSettingInfo : FunctionSettingTableBase<RankConditionSettingRowInfo>
    {
        #region Fields

        /// <summary>
        /// タイトル情報
        /// </summary>
        private string title = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="RankConditionSettingInfo"/>クラスのインスタンスを初期化します。
        /// </summary>
        public RankConditionSettingInfo()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// タイトルを取得します。
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set { this.SetPropertyValue(value, ref this.title); }
        }

        #endregion

        //FunctionSettingTableBase
        /// <summary>
        /// マーキングデータの設定情報を初期化します。
        /// </summary>
        /// <param name="setting">設定情報</param>
        /// <param name="isCommon">共通表示であるかどうかを示す値</param>
        internal override void Initialize(SettingBase setting, bool isCommon)
        {
            // Base initialization runs first. The title is set only for a RankNumberSetting, so
            // any other setting leaves Title as it was.
            base.Initialize(setting, isCommon);

            var ramSetting = setting as RankNumberSetting;
            if (ramSetting != null)
            {
                var inputSetting =
                        ramSetting.GetParent<FunctionRankSetting>().ParallelInput;
                // The IO range text depends on both the setting's ID and the parent rank setting's
                // ParallelInput value.
                var ioString = RankNumberSetting.GetIoRange(ramSetting.ID, inputSetting);
                var settingName = ramSetting.GetType().ToDisplayName();
                var id = ramSetting.ID;

                // The three parts are joined with single spaces; for ID 2 the middle part is 2,
                // between the display name and the IO range text.
                this.Title = string.Format("{0} {1} {2}", settingName, id, ioString);
            }
        }

        //FunctionSettingTableBase
        /// <summary>
        /// 行情報を生成します。
        /// </summary>
        /// <param name="setting">設定情報</param>
        /// <returns>行情報コレクションを返却します。</returns>
        protected override IEnumerable<RankConditionSettingRowInfo> CreateRows(SettingBase setting)
        {
            // Anything other than a RankNumberSetting yields no rows.
            var ramSetting = setting as RankNumberSetting;
            if (ramSetting == null)
            {
                return Enumerable.Empty<RankConditionSettingRowInfo>();
            }

            var rowInfos = new List<RankConditionSettingRowInfo>();
            var targetRankTextCollection = ramSetting.MarkingCharacter;

            //印字文字設定情報
            foreach (var rankTextSetting in targetRankTextCollection)
            {
                var rowInfo = new RankConditionSettingRowInfo();
                // Each row shares this table's IsCommon flag, and rows follow the order of the
                // MarkingCharacter collection.
                rowInfo.Initialize(rankTextSetting, this.IsCommon);
                rowInfos.Add(rowInfo);
            }

            return rowInfos;
        }

        //FunctionSettingTableBase
        /// <summary>
        /// 行情報で選択されている行の明細設定画面を表示します。
        /// </summary>
        /// <param name="row">行情報</param>
        protected override void ShowSelectedRowEditor(RankConditionSettingRowInfo row)
        {
            // A null row, or a row not bound to a RankText, opens nothing.
            var targetSetting = row?.SelectedObject as RankText;
            if (targetSetting != null)
            {
                var parent = targetSetting.GetParent<MarkingFile>();
                var source = targetSetting;

                //明細設定情報生成
                var cloned = targetSetting.CreateClone();

                //ランク印字文字設定画面起動
                using (var dialogViewModel = new SwitchableTextEditorViewModel())
                {
                    // The dialog works on the clone, so the live RankText stays unchanged until
                    // CommitAction runs.
                    dialogViewModel.Initialize(cloned, false, parent);
                    // Committing is refused while MarkingDataCondition reports an edit already in
                    // progress.
                    dialogViewModel.CheckPrecondition =
                            () => !MarkingDataCondition.GetInstance().IsEditing;
                    dialogViewModel.CommitAction = () =>
                    {
                        // The original is the key and the edited clone the value, the same
                        // before/after shape that the lot period row sends from EndEdit.
                        var pairs = new Dictionary<MarkingDataBase, MarkingDataBase>()
                        {
                            { source, cloned }
                        };
                        CommonFeatures.UpdateMarkingData(pairs);
                    };

                    var callbackMessage = new GenericInteractionMessage<object>(dialogViewModel);
                    // The view reacts to MK_ShowSwitchableTextEditor, and the dialog view model is
                    // disposed when this using block ends after RaiseMessage returns.
                    RaiseMessage("MK_ShowSwitchableTextEditor", callbackMessage);
                }
            }
        }

        //SettingDataModel
        /// <summary>
        /// マーキングデータ管理部が処理を終了したときに発生するイベントを通知を
        /// 受け取ったときの処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        [Localizable(false)]
        protected override void OnMarkingDataManagerEndProcessInternal
                (object sender, EndProcessEventArgs e)
        {
            // Without targets there is nothing to refresh.
            if (e.Targets == null)
            {
                return;
            }

            var targetSettings = e.Targets.OfType<RankText>();
            var settingRows = this.SettingRows;
            if (!targetSettings.IsNullOrEmpty() && settingRows != null)
            {
                foreach (var targetSetting in targetSettings)
                {
                    // Rows are matched by reference, so only rows bound to that exact RankText
                    // instance are refreshed; no rows are added or removed here.
                    var modifiedRows = settingRows.Where(i =>
                        ReferenceEquals(i.SelectedObject, targetSetting));

                    foreach (var row in modifiedRows)
                    {
                        row.RefreshContents(targetSetting);
                    }
                }
            }
        }
    }
}
