/*
 * Carries the outcome of an edit on marking items to event subscribers: the items it touched, the
 * action performed, whether undo or redo caused it, and whether the selected-item list should be
 * refreshed. Only code in this assembly can create an instance, and the values cannot be changed
 * afterwards. IsIgnorableUpdate lets a subscriber skip an update that touches a single
 * unregistered three-dimensional shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 対象アイテムを編集する処理の完了を通知するイベントに付随する情報を保持するクラスを表します。
    /// </summary>
    public class EndProcessEventArgs : EventArgs
    {
        #region コンストラクタ

        /// <summary>
        /// Omitting doUpdateSelectedItems asks subscribers to refresh the selection. The targets
        /// list is stored as given, including null.
        /// </summary>
        internal EndProcessEventArgs(List<MarkingDataBase> targets, ActionState actState,
            bool isUndoRedo, bool doUpdateSelectedItems = true)
        {
            Targets = targets;
            Action = actState;
            IsUndoRedo = isUndoRedo;
            DoUpdateSelectedItems = doUpdateSelectedItems;
        }

        #endregion


        #region 公開プロパティ

        /// <summary>
        /// 対象アイテムを取得します。
        /// </summary>
        public List<MarkingDataBase> Targets { get; private set; }

        /// <summary>
        /// アイテムに対し実行された処理を取得します。
        /// </summary>
        public ActionState Action { get; private set; }

        /// <summary>
        /// Undo/Redo操作により発生したアクションかどうかを取得します。
        /// </summary>
        public bool IsUndoRedo { get; private set; }

        /// <summary>
        /// 選択アイテムリストを更新する必要があるかどうかを取得します。
        /// </summary>
        public bool DoUpdateSelectedItems { get; private set; } = true;

        #endregion


        #region 公開メソッド

        /// <summary>
        /// 更新系アクションが、未登録の3D図形(スキャンチェック図形、照射対象図形)単一に対する
        /// 無視可能な操作か否かを取得します。
        /// </summary>
        /// <returns>
        /// <see cref="Action"/>が<see cref="ActionState.UPDATE"/>で、
        /// <see cref="Targets"/>が単一の未登録の3D図形なら<c>true</c>。それ以外は<c>false</c>。
        /// </returns>
        public bool IsIgnorableUpdate()
        {
            if (Action == ActionState.UPDATE) {
                // A null Targets counts as zero items, so the check returns false instead of
                // throwing. Two targets return false even if both are unregistered shapes.
                if (1 == (Targets?.Count ?? 0)) {
                    MarkingDataBase item;
                    ThreeDimensionalShape model;
                    // The single item must be a ThreeDimensionalShape whose IsRegistered returns
                    // false. A null entry or any other item type falls through to false.
                    if ((item = Targets?.FirstOrDefault()) != null && 
                        (model = item as ThreeDimensionalShape) != null &&
                        !model.IsRegistered()) {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
