/*
 * Serves as the base for the per-owner ID validators: the public entry points forward to protected
 * virtual hooks whose defaults report valid and do nothing, and subclasses override those hooks.
 * Subclasses record a duplicate by calling ValidateId, which writes an instance error onto the
 * checked item under the code given to the constructor. IsValidIds overrides read those errors
 * back with HasInstanceError. Messages are built once per item type and then cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LmCore.MarkingData;

namespace LmCore.Utility {
    /// <summary>
    /// データIDの割り振り方法に関する共通インターフェイスを提供するクラスの基底を表します。
    /// </summary>
    /// <typeparam name="TargetType">このインスタンスが有効化可能なオーナー型を指定。</typeparam>
    internal abstract class MarkingDataIdValidatorBase<TargetType> : IMarkingDataIdValidator {
        /// <summary>
        /// Because this field is static in a generic class, each closed type such as
        /// MarkingDataIdValidatorBase&lt;MarkingFile&gt; or
        /// MarkingDataIdValidatorBase&lt;RootFile&gt; has its own dictionary. Validators with
        /// different error codes therefore never share cached messages. GetErrorMessage creates the
        /// dictionary on first use.
        /// </summary>
        protected static IDictionary<Type, string> ErrorMessages;

        /// <summary>
        /// <see cref="MarkingDataIdValidatorBase{T}"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="errorCode">メッセージのエラーコード。</param>
        protected MarkingDataIdValidatorBase(string errorCode) {
            // Every error this instance sets or looks for uses this code, which ties the
            // ValidateId writes to the HasInstanceError checks in subclasses.
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// 使用するエラーコードを取得する。
        /// </summary>
        protected string ErrorCode {
            get;
            private set;
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の保持しているIDが重複していない事を検証する。
        /// </summary>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        /// <param name="errorMessage">重複時のエラーメッセージ。</param>
        /// <returns>IDが重複しているかどうか。</returns>
        public bool IsValidIds(MarkingDataBase numberingOwner, out string errorMessage) {
            return this.OnIsValidIds(numberingOwner, out errorMessage);
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の新たなIDを設定する。
        /// また保持している各IDが重複していない事を検証して問題がない場合はその値を昇格させる。
        /// </summary>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        public void ValidateIds(MarkingDataBase numberingOwner) {
            this.OnValidateIds(numberingOwner);
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の新たなIDを設定する。
        /// また指定したIDが重複していない事を検証して問題がない場合はその値を昇格させる。
        /// </summary>
        /// <typeparam name="T">Id検証対象の型。</typeparam>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        /// <param name="targetIds">検証対象となるIDの列挙。</param>
        public void ValidateIds<T>(MarkingDataBase numberingOwner, IEnumerable<int> targetIds)
            where T : IAutoNumberingSupported {
            this.OnValidateIds<T>(numberingOwner, targetIds);
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の保持しているIDが重複していない事を検証する。
        /// </summary>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        [DebuggerStepThrough]
        protected virtual bool OnIsValidIds(MarkingDataBase numberingOwner, out string errorMessage) {
            // The default reports valid with an empty message; overrides call this first and run
            // their own checks only when it returns true.
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の新たなIDを設定する。
        /// また保持している各IDが重複していない事を検証して問題がない場合はその値を昇格させる。
        /// </summary>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        [DebuggerStepThrough]
        protected virtual void OnValidateIds(MarkingDataBase numberingOwner) {
        }

        /// <summary>
        /// オーナーインスタンスのID制御対象の新たなIDを設定する。
        /// また指定したIDが重複していない事を検証して問題がない場合はその値を昇格させる。
        /// </summary>
        /// <typeparam name="T">Id検証対象の型。</typeparam>
        /// <param name="numberingOwner">IDを保持しているオーナーインスタンス。</param>
        /// <param name="targetIds">検証対象となるIDの列挙。</param>
        [DebuggerStepThrough]
        protected virtual void OnValidateIds<T>(MarkingDataBase numberingOwner, IEnumerable<int> targetIds)
            where T : IAutoNumberingSupported {
        }

        /// <summary>
        /// Calls SetInstanceError under ErrorCode on every check: with the message when info
        /// reports the id as duplicated, and with string.Empty otherwise.
        /// </summary>
        protected void ValidateId(AutoNumberingInfo info, MarkingDataBase target, int id, string message) {
            var m = info.IsDuplicated(id) ? message : string.Empty;
            target.SetInstanceError(this.ErrorCode, m);
        }

        [DebuggerStepThrough]
        protected string GetErrorMessage(Type key, string name) {
            // The key is only the item type, so the name passed on the first call for a type fixes
            // the message returned for that type from then on; names passed later are ignored.
            var dic = ErrorMessages ?? (ErrorMessages = new Dictionary<Type, string>());

            if (!dic.ContainsKey(key)) {
                dic.Add(key, StringHelper.GetErrorMessage(this.ErrorCode, name));
            }

            return dic[key];
        }
    }
}
