/*
 * Forwards ID checks for a piece of marking data to the validator that MarkingDataValidatorFactory
 * returns for it. When no validator is returned, there is nothing to check. Each method asks the
 * factory afresh on every call and keeps no state of its own.
 */
using System.Collections.Generic;
using LmCore.MarkingData;

namespace LmCore.Utility {
    /// <summary>
    /// マーキングデータのID割り当ての検証を行う方法を提供します。
    /// </summary>
    public static class MarkingDataIdValidationHelper {
        /// <summary>
        /// 渡されたマーキングデータ内のIDが、今回のファイルロード時、または追加・変更時に重複していないかを
        /// 検証する。
        /// </summary>
        /// <param name="numberingOwner">検証対象となるマーキングデータ。</param>
        /// <param name="errorMessage">エラーメッセージ。</param>
        public static bool IsValidIds(MarkingDataBase numberingOwner, out string errorMessage) {
            // The out parameter must be set on every path, including when no validator exists, so
            // in that case callers see true with an empty message.
            errorMessage = string.Empty;

            var validator = MarkingDataValidatorFactory.GetInstance().GetIdValidator(numberingOwner);
            // A null validator counts as valid. Otherwise the validator's own message is passed
            // straight through the out parameter when it reports false.
            if (validator != null && !validator.IsValidIds(numberingOwner, out errorMessage)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 渡されたマーキングデータ内のIDが、今回のファイルロード時、または追加・変更時に重複していないかを検証し、
        /// 問題がない場合は、自動通番用に割り当てられた値を検証対象のマーキングデータへ昇格させる。
        /// </summary>
        /// <param name="numberingOwner">検証対象となるマーキングデータ。</param>
        public static void ValidateIds(MarkingDataBase numberingOwner) {
            var validator = MarkingDataValidatorFactory.GetInstance().GetIdValidator(numberingOwner);
            // With no validator for this kind of data, the call does nothing.
            if (validator != null) {
                validator.ValidateIds(numberingOwner);
            }
        }

        /// <summary>
        /// 渡されたマーキングデータ内で指定したIDを持つデータでIDが、今回のファイルロード時、
        /// または追加・変更時に重複していないかを検証し、問題がない場合は、
        /// 自動通番用に割り当てられた値を検証対象のマーキングデータへ昇格させる。
        /// </summary>
        /// <typeparam name="T">ID検証対象データの型。</typeparam>
        /// <param name="numberingOwner">検証対象となるマーキングデータ。</param>
        /// <param name="targetId">指定ID。</param>
        public static void ValidateIds<T>(MarkingDataBase numberingOwner, int targetId)
            where T : IAutoNumberingSupported {
            var validator = MarkingDataValidatorFactory.GetInstance().GetIdValidator(numberingOwner);
            if (validator != null) {
                // The single ID is wrapped in a one-element array so the validator needs only its
                // sequence overload; for example, targetId 5 becomes { 5 }.
                validator.ValidateIds<T>(numberingOwner, new[] { targetId });
            }
        }

        /// <summary>
        /// 渡されたマーキングデータ内で指定したID列を持つデータでIDが、今回のファイルロード時、
        /// または追加・変更時に重複していないかを検証し、問題がない場合は、
        /// 自動通番用に割り当てられた値を検証対象のマーキングデータへ昇格させる。
        /// </summary>
        /// <typeparam name="T">ID検証対象データの型。</typeparam>
        /// <param name="numberingOwner">検証対象となるマーキングデータ。</param>
        /// <param name="targetIds">指定ID列。</param>
        public static void ValidateIds<T>(MarkingDataBase numberingOwner, IEnumerable<int> targetIds)
            where T : IAutoNumberingSupported {
            var validator = MarkingDataValidatorFactory.GetInstance().GetIdValidator(numberingOwner);
            if (validator != null) {
                validator.ValidateIds<T>(numberingOwner, targetIds);
            }
        }
    }
}
