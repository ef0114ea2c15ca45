/*
 * Checks IDs of the counter, limit-date and lot settings held in a RootFile's Settings under error
 * code E2002. Each is tested against the root's own CounterNumberingInfo, LimitDateNumberingInfo
 * or LotNumberingInfo. It follows the same pattern as MarkingFileIdValidator but has no groups,
 * objects or fine adjustments. ValidateIds writes a per-item instance error, and IsValidIds
 * reports the first setting kind found carrying one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility {
    /// <summary>
    /// ルートファイルのマーキング設定が持つIDの割り当て方法に関する共通インターフェイスを提供するクラスを表します。
    /// </summary>
    internal sealed class RootFileIdValidator : MarkingDataIdValidatorBase<RootFile> {
        /// <summary>
        /// <see cref="RootFileIdValidator"/>クラスの新しいインスタンスを生成する。
        /// </summary>
        internal RootFileIdValidator() : base("E2002") {
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の保持しているIDが重複していない事を検証する。
        /// </summary>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        /// <param name="errorMessage">重複時のエラーメッセージ。</param>
        /// <returns>IDが重複しているかどうか。</returns>
        protected override bool OnIsValidIds(MarkingDataBase numberingOwner, out string errorMessage) {
            // The base hook always gives true and an empty message, so the checks below always
            // run.
            var iv = base.OnIsValidIds(numberingOwner, out errorMessage);
            if (iv) {
                // Null owners and owners that are not a RootFile both fail this match and throw.
                if (!(numberingOwner is RootFile owner)) {
                    throw new InvalidOperationException("検証対象のRootFileがNULL。");
                }

                // カウンター
                var counters = owner.Settings.OfType<FunctionCounterSetting>();
                // Counters are checked before limit dates and lots, so when several kinds have
                // errors, the counter message is the one returned.
                if (counters.Any(s => s.HasInstanceError(this.ErrorCode))) {
                    errorMessage = this.GetErrorMessage(typeof(FunctionCounterSetting), Resources.CounterNo);
                    return false;
                }

                // 期限
                var limDties = owner.Settings.OfType<FunctionLimitDateSetting>();
                if (limDties.Any(s => s.HasInstanceError(this.ErrorCode))) {
                    errorMessage = this.GetErrorMessage(typeof(FunctionLimitDateSetting), Resources.ExpiryNo);
                    return false;
                }

                // ロット
                var lots = owner.Settings.OfType<FunctionLotSetting>();
                if (lots.Any(s => s.HasInstanceError(this.ErrorCode))) {
                    errorMessage = this.GetErrorMessage(typeof(FunctionLotSetting), Resources.LotNo);
                    return false;
                }
            }

            return iv;
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の新たなIDを設定する。
        /// また保持している各IDが重複していない事を検証して問題がない場合はその値を昇格させる。
        /// </summary>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        protected override void OnValidateIds(MarkingDataBase numberingOwner) {
            base.OnValidateIds(numberingOwner);

            // Null and wrong-type owners throw here too, after the base hook has run.
            if (!(numberingOwner is RootFile owner)) {
                throw new InvalidOperationException("検証対象のRootFileがNULL。");
            }

            // Every counter, limit date and lot in Settings is checked, in that order, each
            // against the numbering info of its kind.
            var counters = owner.Settings.OfType<FunctionCounterSetting>();
            foreach (var item in counters) {
                this.ValidateId(owner, item);
            }

            var limdtes = owner.Settings.OfType<FunctionLimitDateSetting>();
            foreach (var item in limdtes) {
                this.ValidateId(owner, item);
            }

            var lots = owner.Settings.OfType<FunctionLotSetting>();
            foreach (var item in lots) {
                this.ValidateId(owner, item);
            }
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の新たなIDを設定する。
        /// また指定したIDが重複していない事を検証して問題がない場合はその値を昇格させる。
        /// </summary>
        /// <typeparam name="T">Id検証対象の型。</typeparam>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        /// <param name="targetIds">検証対象となるIDの列挙。</param>
        protected override void OnValidateIds<T>(MarkingDataBase numberingOwner, IEnumerable<int> targetIds) {
            base.OnValidateIds<T>(numberingOwner, targetIds);

            if (!(numberingOwner is RootFile owner)) {
                throw new InvalidOperationException("検証対象のRootFileがNULL。");
            }

            // Only counters, limit dates and lots are handled, by exact type match. Passing T as
            // ObjectGroup, MarkingObjectBase, StepAdjustSetting or a derived type does nothing for
            // a root.
            if (typeof(T) == typeof(FunctionCounterSetting)) {
                // Settings whose ID is not in targetIds are skipped, and IDs with no matching
                // setting change nothing; for example, targetIds { 2 } checks only counters with
                // ID 2.
                var counters = owner.Settings.OfType<FunctionCounterSetting>().Where(s => targetIds.Contains(s.ID));
                foreach (var item in counters) {
                    this.ValidateId(owner, item);
                }
            } else if (typeof(T) == typeof(FunctionLimitDateSetting)) {
                var limdtes = owner.Settings.OfType<FunctionLimitDateSetting>().Where(s => targetIds.Contains(s.ID));
                foreach (var item in limdtes) {
                    this.ValidateId(owner, item);
                }
            } else if (typeof(T) == typeof(FunctionLotSetting)) {
                var lots = owner.Settings.OfType<FunctionLotSetting>().Where(s => targetIds.Contains(s.ID));
                foreach (var item in lots) {
                    this.ValidateId(owner, item);
                }
            }
        }

        [DebuggerStepThrough]
        private void ValidateId(RootFile owner, FunctionCounterSetting target) {
            // Tests the counter ID against the RootFile's own CounterNumberingInfo and records the
            // result under E2002.
            this.ValidateId(owner.CounterNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(FunctionCounterSetting), Resources.CounterNo));
        }

        [DebuggerStepThrough]
        private void ValidateId(RootFile owner, FunctionLimitDateSetting target) {
            this.ValidateId(owner.LimitDateNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(FunctionLimitDateSetting), Resources.ExpiryNo));
        }

        [DebuggerStepThrough]
        private void ValidateId(RootFile owner, FunctionLotSetting target) {
            // Lots pair LotNumberingInfo with the LotNo message, matching the lot check in
            // IsValidIds so that a flagged lot reports the lot message.
            this.ValidateId(owner.LotNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(FunctionLotSetting), Resources.LotNo));
        }
    }
}
