/*
 * Checks IDs inside a MarkingFile under error code E2003: object groups, the objects and fine
 * adjustments within them, and the counter, limit-date and lot settings in the file's Settings.
 * Each kind is tested against its own numbering info on the file, such as ObjectGroupNumberingInfo
 * for groups and LotNumberingInfo for lots. The result is written onto the item as an instance
 * error. ValidateIds walks either every item or only the items of one type with the given IDs, and
 * IsValidIds scans for the first item carrying an E2003 error and turns its kind into the message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LmCore.MarkingData;
using LmData.Properties;

namespace LmCore.Utility {
    /// <summary>
    /// マーキングファイルが持つIDの割り振り方法に関する共通インターフェイスを提供するクラスを表します。
    /// </summary>
    internal sealed class MarkingFileIdValidator : MarkingDataIdValidatorBase<MarkingFile> {
        /// <summary>
        /// <see cref="MarkingFileIdValidator"/>クラスの新しいインスタンスを生成する。
        /// </summary>
        internal MarkingFileIdValidator() : base("E2003") {
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の保持しているIDが重複していない事を検証する。
        /// </summary>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        /// <param name="errorMessage">重複時のエラーメッセージ。</param>
        /// <returns>IDが重複しているかどうか。</returns>
        protected override bool OnIsValidIds(MarkingDataBase numberingOwner, out string errorMessage) {
            // The base hook always returns true with an empty message, so the scan below always
            // runs.
            var iv = base.OnIsValidIds(numberingOwner, out errorMessage);
            if (iv) {
                // A null owner and an owner that is not a MarkingFile both fail the pattern match
                // and raise the exception.
                if (!(numberingOwner is MarkingFile owner)) {
                    throw new InvalidOperationException("検証対象のMarkingFileがNULL。");
                }

                // Order decides the message: for each group, the group itself is checked first,
                // then its objects, then its fine adjustments, and settings are checked only after
                // all groups. The first hit returns.
                foreach (var item in owner.FindGroups()) {
                    if (item.HasInstanceError(this.ErrorCode)) {
                        errorMessage = this.GetErrorMessage(typeof(ObjectGroup), Resources.ObjectGroupIDName);
                        return false;
                    }

                    // The loop body returns on the first element, so it acts as a test for whether
                    // any object in the group has the error.
                    foreach (var obj in item.FindObjects(o => o.HasInstanceError(this.ErrorCode))) {
                        errorMessage = this.GetErrorMessage(typeof(MarkingObjectBase), Resources.ObjIDName);
                        return false;
                    }

                    foreach (var adj in item.FindFineAdjustments(a => a.HasInstanceError(this.ErrorCode))) {
                        errorMessage = this.GetErrorMessage(typeof(StepAdjustSetting), Resources.AdjustIDName);
                        return false;
                    }
                }

                // カウンター
                var counters = owner.Settings.OfType<FunctionCounterSetting>();
                // Counters, limit dates and lots are checked in that order, so a file with errors
                // in both a counter and a lot reports the counter message.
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

            if (!(numberingOwner is MarkingFile owner)) {
                throw new InvalidOperationException("検証対象のMarkingFileがNULL。");
            }

            // In the full pass, each group is checked together with its own objects and fine
            // adjustments through the private ValidateIds below.
            foreach (var item in owner.FindGroups()) {
                this.ValidateIds(owner, item);
            }

            // Settings are matched by runtime type with OfType, so each list picks up only entries
            // of that setting type and ignores the rest of Settings.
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

            if (!(numberingOwner is MarkingFile owner)) {
                throw new InvalidOperationException("検証対象のMarkingFileがNULL。");
            }

            // T is compared by exact type, so only these six types do anything. A type derived
            // from one of them, or any other type, matches no branch and leaves every item
            // untouched.
            if (typeof(T) == typeof(ObjectGroup)) {
                // Groups, objects and adjustments are looked up across the whole file by their ID.
                // For targetIds { 3, 7 }, every group whose ID is 3 or 7 is checked, and IDs with
                // no match are skipped.
                foreach (var item in owner.FindGroups(g => targetIds.Contains(g.ID))) {
                    this.ValidateId(owner, item);
                }
            } else if (typeof(T) == typeof(MarkingObjectBase)) {
                // Unlike the full pass, objects are found on the file directly rather than group
                // by group.
                foreach (var item in owner.FindObjects(o => targetIds.Contains(o.ID))) {
                    this.ValidateId(owner, item);
                }
            } else if (typeof(T) == typeof(StepAdjustSetting)) {
                foreach (var item in owner.FindFineAdjustments(a => targetIds.Contains(a.ID))) {
                    this.ValidateId(owner, item);
                }
            } else if (typeof(T) == typeof(FunctionCounterSetting)) {
                // targetIds.Contains runs once per candidate setting, so the sequence is
                // enumerated again for each one.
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
        private void ValidateIds(MarkingFile owner, ObjectGroup target) {
            this.ValidateId(owner, target);

            foreach (var item in target.FindObjects()) {
                this.ValidateId(owner, item);
            }

            foreach (var item in target.FindFineAdjustments()) {
                this.ValidateId(owner, item);
            }
        }

        [DebuggerStepThrough]
        private void ValidateId(MarkingFile owner, ObjectGroup target) {
            // Each overload pairs one item kind with the numbering info that counts its IDs and
            // with the cached message for that kind. The pairing must match the kind checked in
            // IsValidIds, or a flagged item would report another kind's message.
            this.ValidateId(owner.ObjectGroupNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(ObjectGroup), Resources.ObjectGroupIDName));
        }

        [DebuggerStepThrough]
        private void ValidateId(MarkingFile owner, MarkingObjectBase target) {
            this.ValidateId(owner.ObjectNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(MarkingObjectBase), Resources.ObjIDName));
        }

        [DebuggerStepThrough]
        private void ValidateId(MarkingFile owner, StepAdjustSetting target) {
            this.ValidateId(owner.StepAdjustNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(StepAdjustSetting), Resources.AdjustIDName));
        }

        [DebuggerStepThrough]
        private void ValidateId(MarkingFile owner, FunctionCounterSetting target) {
            this.ValidateId(owner.CounterNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(FunctionCounterSetting), Resources.CounterNo));
        }

        [DebuggerStepThrough]
        private void ValidateId(MarkingFile owner, FunctionLimitDateSetting target) {
            this.ValidateId(owner.LimitDateNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(FunctionLimitDateSetting), Resources.ExpiryNo));
        }

        [DebuggerStepThrough]
        private void ValidateId(MarkingFile owner, FunctionLotSetting target) {
            // Lots use LotNumberingInfo and the LotNo resource name, the same pairing
            // RootFileIdValidator uses for its own lots.
            this.ValidateId(owner.LotNumberingInfo, target, target.ID, this.GetErrorMessage(typeof(FunctionLotSetting), Resources.LotNo));
        }
    }
}
