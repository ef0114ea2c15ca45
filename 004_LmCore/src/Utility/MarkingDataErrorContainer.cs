/*
 * Stores the validation state of one marking data object in four concurrent dictionaries: instance
 * errors keyed by error code, property errors keyed by property name, instance warnings keyed by
 * warning code, and the set of disabled property names. The Set methods add or replace a message
 * and remove the entry when the message is null or empty. Their bool results tell callers whether
 * to handle the change. Errors on disabled properties stay stored but are left out of
 * GetPropertyErrorMessages, HasError and GetFirstError, and warnings never count as errors.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキングデータのエラー情報を保持するクラスです。
    /// </summary>
    internal class MarkingDataErrorContainer : System.ICloneable
    {
        /// <summary>
        /// メモリー上のインスタンスのエラー情報を保持します。
        /// </summary>
        /// <remarks>
        /// 文字列は、エラーコードと一対一対応します。
        /// エラーコードなしでインスタンスのエラー情報を登録したい場合は、アプリの都合上、それらしいエラーコードを用意してください。
        /// </remarks>
        private ConcurrentDictionary<string, string> _instanceErrors = new();

        /// <summary>
        /// プロパティのエラー情報を保持します。
        /// </summary>
        /// <remarks>
        /// 文字列は、プロパティ名と一対一対応します。
        /// </remarks>
        private ConcurrentDictionary<string, string> _propertyErrors = new();

        /// <summary>
        /// メモリー上のインスタンスの警告情報を保持します。
        /// </summary>
        /// <remarks>
        /// 文字列は、警告コードと一対一対応します。キーにエラーコードと被らない識別しやすいコードをつけ「W」で始めて下さい。
        /// </remarks>
        private ConcurrentDictionary<string, string> _instanceWarnings = new();

        /// <summary>
        /// 不活性化されたプロパティの情報を保持します。
        /// </summary>
        private ConcurrentDictionary<string, object> _disabledProperties = new();

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        internal MarkingDataErrorContainer()
        {

        }

        /// <summary>
        /// スレッドセーフにコピーを作ります。
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone alone would leave both objects sharing the same dictionaries. Each
            // one is therefore replaced with a new dictionary filled from the original's entries,
            // so later changes on either side do not show on the other.
            var instance = this.MemberwiseClone();
            if (instance is MarkingDataErrorContainer typedInstance)
            {
                typedInstance._instanceErrors = new(this._instanceErrors);
                typedInstance._propertyErrors = new(this._propertyErrors);
                typedInstance._instanceWarnings = new(this._instanceWarnings);
                typedInstance._disabledProperties = new(this._disabledProperties);
            }
            return instance;
        }

        /// <summary>
        /// エラーの有無を返します。
        /// </summary>
        internal bool HasError()
        {
            // Only the first element is needed, so each loop returns on its first item. Disabled
            // properties are skipped inside GetPropertyErrorMessages, so an error on a disabled
            // property does not count here.
            foreach (var e in GetInstanceErrorMessages())
            {
                return true;
            }
            foreach (var e in GetPropertyErrorMessages())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 先頭のエラーメッセージを返します。
        /// </summary>
        /// <remarks>
        /// 先頭とは明確には、インスタンスエラー情報とプロパティエラー情報を取得する時間を含めて
        /// 算出とした先頭でしかなく、前後関係にほとんど意味がないです。
        /// </remarks>
        internal string GetFirstError()
        {
            // プロパティエラーを示します。
            foreach (var message in GetPropertyErrorMessages())
            {
                // Property errors are tried before instance errors. Within each dictionary the
                // enumeration order of ConcurrentDictionary is not defined, so which message comes
                // first is not fixed.
                return message;
            }
            // インスタンスエラーを示します。
            foreach (var message in GetInstanceErrorMessages())
            {
                return message;
            }
            // With no active error of either kind the result is an empty string, never null.
            return string.Empty;
        }

        #region Property

        /// <summary>
        /// 指定したプロパティ名のエラーメッセージを取得します。
        /// </summary>
        internal bool TryGetPropertyError(string propertyName, out string errorMessage)
        {
            // Unlike GetPropertyErrorMessages, this lookup ignores the disabled set and also finds
            // errors on disabled properties.
            return _propertyErrors.TryGetValue(propertyName, out errorMessage);
        }

        /// <summary>
        /// プロパティのエラーメッセージを返します。
        /// </summary>
        internal IEnumerable<string> GetPropertyErrorMessages()
        {
            foreach (var pair in _propertyErrors)
            {
                // The dictionaries are enumerated live, so entries that other threads add or
                // remove during the loop may or may not appear.
                if (!_disabledProperties.ContainsKey(pair.Key))
                {
                    yield return pair.Value;
                }
            }
        }

        /// <summary>
        /// プロパティのエラー情報を設定します。
        /// </summary>
        /// <remarks>
        /// errorMessageがnullか空文字の場合、エラーはないと判断します。
        /// </remarks>
        internal bool SetPropertyError(string propertyName, string errorMessage)
        {
            return SetMessage(_propertyErrors, propertyName, errorMessage);
        }

        /// <summary>
        /// プロパティのエラー情報をクリアします。
        /// </summary>
        internal bool ClearPropertyErrors()
        {
            return ClearMessages(_propertyErrors);
        }

        #region プロパティの活性化・非活性化

        /// <summary>
        /// プロパティが非活性化されているかどうかを返します。
        /// </summary>
        internal bool HasDisabledProperty(string propertyName)
        {
            return _disabledProperties.ContainsKey(propertyName);
        }

        /// <summary>
        /// プロパティを非活性化状態に設定します。
        /// </summary>
        /// <param name="hasRelatedError">対象のプロパティにエラーが存在するか。</param>
        internal void AddDisabledProperty(string propertyName, out bool hasRelatedError)
        {
            // hasRelatedError reports whether a stored error exists for the property, whatever its
            // disabled state, so the caller can tell whether disabling hides an error. Adding a
            // name that is already disabled changes nothing.
            hasRelatedError = _propertyErrors.ContainsKey(propertyName);
            _disabledProperties.TryAdd(propertyName, null);
        }

        /// <summary>
        /// プロパティを活性化状態に設定します。
        /// </summary>
        /// <param name="hasRelatedError">対象のプロパティにエラーが存在するか。</param>
        internal void RemoveDisabledProperty(string propertyName, out bool hasRelatedError)
        {
            hasRelatedError = _propertyErrors.ContainsKey(propertyName);
            // Removing a name that was not disabled does nothing.
            _disabledProperties.TryRemove(propertyName, out var _);
        }

        #endregion // プロパティの活性化・非活性化

        #endregion // プロパティ関係

        #region インスタンスのエラー情報
        /// <summary>
        /// インスタンスのエラー情報の有無を返します。
        /// </summary>
        internal bool HasInstanceError(string errorCode)
        {
            return _instanceErrors.ContainsKey(errorCode);
        }

        /// <summary>
        /// インスタンスのエラーメッセージを返します。
        /// </summary>
        internal IEnumerable<string> GetInstanceErrorMessages()
        {
            foreach (var pair in _instanceErrors)
            {
                // Instance errors are not filtered by the disabled set.
                yield return pair.Value;
            }
        }

        /// <summary>
        /// インスタンスのエラー情報を設定します。
        /// </summary>
        internal bool SetInstanceError(string errorCode, string errorMessage)
        {
            return SetMessage(_instanceErrors, errorCode, errorMessage);
        }

        /// <summary>
        /// インスタンスのエラー情報をクリアします。
        /// </summary>
        internal bool ClearInstanceErrors()
        {
            return ClearMessages(_instanceErrors);
        }

        #endregion // インスタンスのエラー情報

        #region インスタンスの警告情報

        /// <summary>
        /// インスタンスの警告情報を取得します。
        /// </summary>
        internal bool TryGetInstanceWarning(string errorCode, out string? errorMessage)
        {
            // Warnings are looked up directly, with no disabled filtering.
            return _instanceWarnings.TryGetValue(errorCode, out errorMessage);
        }

        /// <summary>
        /// インスタンスの警告情報を設定します。
        /// </summary>
        /// <param name="errorCode">警告コード</param>
        /// <param name="errorMessage">既定の文言</param>
        /// <returns>変更があったかどうか</returns>
        internal bool SetInstanceWarning(string errorCode, string errorMessage)
        {
            return SetMessage(_instanceWarnings, errorCode, errorMessage);
        }

        /// <summary>
        /// インスタンス警告の情報をクリアします。
        /// </summary>
        /// <returns>変更があったかどうか</returns>
        internal bool ClearInstanceWarnings()
        {
            return ClearMessages(_instanceWarnings);
        }

        #endregion // インスタンスの警告情報

        /// <summary>
        /// エラーコンテナにメッセージを登録します。
        /// </summary>
        /// <remarks>
        /// 戻り値:true => 取得したメッセージで処理をしてください。
        /// 戻り値:false =>　取得したメッセージは無関係と判断し、処理なし。
        /// </remarks>
        private bool SetMessage(ConcurrentDictionary<string, string> target, string key, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                // An empty message clears the key, and the result is true only if an entry was
                // actually removed.
                return target.TryRemove(key, out var oldMessage);
            }
            else
            {
                // Adding or replacing always returns true, even when the same message was already
                // stored.
                target.AddOrUpdate(key, message, (k, v) => message);
                return true;
            }
        }

        /// <summary>
        /// エラーメッセージのコンテナの内容を消去します。
        /// </summary>
        private bool ClearMessages(IDictionary<string, string> target)
        {
            // Returns false for an empty container, so callers can tell that nothing was cleared.
            if (target.Any())
            {
                target.Clear();
                return true;
            }
            return false;
        }
    }
}
