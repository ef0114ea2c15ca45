/*
 * Provides the shared base for sub-window view models: change notification, a store of
 * string-tagged disposables, a lazily created messenger and cached relay commands. The
 * SetPropertyValue overloads write a backing field and raise PropertyChanged only on a real
 * change, with separate handling of null, ordinal string comparison and NaN. Children, event
 * listeners and the release actions of images or collections all live in one tagged composite, so
 * their tags must not collide. Children use the property name, host listeners use fixed keys, and
 * release actions use a "PropertyReleaseAction_" prefix. Dispose(true) disposes the whole
 * composite once and swallows any exception.
 */
namespace Navi.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Livet;
    using Livet.Messaging;
    using LmCore.Utility;
    using Navi.Commands;
    using Navi.Messaging;
    using Navi.Utilities;

    /// <summary>サブウィンドウ用のViewModelの共通処理を提供します。</summary>
    /// <remarks>
    /// Livet の <see cref="ViewModel"/> と同様の処理を行います。
    /// ※Livet から最新の ViewModelBase を取得したうえで、NAVI 用にコメント整理をしたクラスです。NAVIに不要な処理は削除等をして扱うこと。
    /// </remarks>
    [SuppressMessage("Design", "CA1063:Implement IDisposable Correctly")] // Disposeで例外を発生させない。
    public abstract class ViewModelBase :
        IDisposable,
        INotifyPropertyChanged
    {
        /// <summary>破棄されているかを示す値[protected領域]</summary>
        protected bool disposed;

        /// <summary>イベントハンドラなどのコンポジット処理を格納するプロパティ</summary>
        private LivetCompositeDisposable? disposables;

        /// <summary>メッセージ通知用のプロパティ</summary>
        private InteractionMessenger? messenger;

        /// <summary>不正なプロパティの利用を検出した場合にエラーするかを示す値を格納するフィールド</summary>
        private bool _ThrowOnInvalidPropertyName = false;

        /// <summary>VieModelBaseが使用する共通処理を提供します。</summary>
        protected ViewModelBase()
        {
        }

        /// <summary>
        /// <see cref="ViewModelBase"/> のファイナライザです(デストラクタ)です。
        /// <see cref="Dispose()"/> が呼び出されずに <see cref="ViewModelBase"/> が破棄された場合、ファイナライザが破棄されるタイミングで <see cref="Dispose(bool)"/> が呼び出されます。
        /// </summary>
        ~ViewModelBase() => Dispose(false);

        /// <summary>リソースの破棄を行います。</summary>
        [SuppressMessage("Usage", "CA1816:Dispose メソッドは、SuppressFinalize を呼び出す必要があります")]
        public void Dispose()
        {
            // Dispose(true) releases the tagged composite. Suppressing finalization afterwards
            // keeps the finalizer from calling Dispose(false) later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>リソースの破棄を行います。</summary>
        /// <param name="disposing">
        /// <c>Dispose()</c> から呼び出された場合は true、ファイナライザから呼び出された場合は false。
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // dispose状態にまだなっていない場合
            if (!this.disposed)
            {
                // Any exception while disposing is swallowed, and disposed is set in finally, so a
                // second call does nothing even if the first one failed.
                try
                {
                    // From the finalizer (disposing false) the composite is left untouched and
                    // only the flag is set.
                    if (disposing)
                    {
                        // プロパティにオブジェクト設定済み（= 何かの処理で代入されてnullでない）で、プロパティ値が変更されたときに破棄できるように格納したイベントを破棄
                        RemoveAllTaggedDisposables();
                    }
                }
                catch
                {
                    // Disposeで例外を発生させない
                }
                finally
                {
                    // 処理が終わったことを記録
                    this.disposed = true;
                }
            }
        }

        #region PropertyChanged event

        /// <summary>プロパティが変更されたときに呼び出されます。</summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>プロパティが変更されたことを通知します。</summary>
        /// <param name="propertyName">値が変更されたプロパティの名前</param>
        protected internal virtual void RaisePropertyChanged(string propertyName)
        {
            // 標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
            PropertyChanged?.Invoke(
                this,
                new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>プロパティの値を設定し変更を通知します。</summary>
        /// <typeparam name="T">プロパティの型</typeparam>
        /// <param name="value">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue<T>(T value, ref T field, [CallerMemberName] string propertyName = "")
        {
            // An empty name throws; callers supply it through CallerMemberName or nameof.
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            // 値が設定済み & 値とフィールド値が異なる || 値が未設定 & フィールドに値がある
            if ((value is not null && !value.Equals(field)) || (value is null && field is not null))
            {
                // Equality uses the new value's Equals, so value types compare by value and
                // reference types by their own Equals. Example: null over null gives no event; 3
                // over 3 gives no event; 4 over 3 is written and raised.
                field = value; // プロパティの値を保持
                RaisePropertyChanged(propertyName); // ↑で設定した値を、標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
            }
        }

        /// <summary>プロパティの値を設定し変更を通知します。</summary>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue(string? newValue, ref string? field, [CallerMemberName] string propertyName = "")
        {
            // An empty name throws here too, before any comparison.
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            // 値が無い && フィールド値が無い
            if (newValue is null && field is null)
                return; // 通知なし

            // Exactly one null side always counts as a change; for example, null to "" raises.
            var isRaiseEvent = true;

            // 値フィールド値がどれも設定されてる
            if (newValue is not null && field is not null)
                isRaiseEvent = !newValue.CompareOrdinal(field);

            // Two non-null strings are compared ordinally, so "A" and "a" count as different and
            // raise.
            if (isRaiseEvent)
            {
                field = newValue; // プロパティの値を保持
                RaisePropertyChanged(propertyName); // ↑で設定した値を、標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
            }
        }

        /// <summary>プロパティの値を設定し変更を通知します。</summary>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue(float newValue, ref float field, [CallerMemberName] string propertyName = "")
        {
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            // float.Equals treats two NaNs as equal, but here a NaN on either side always raises.
            // Writing NaN over NaN therefore notifies every time.
            if (float.IsNaN(newValue) || float.IsNaN(field) || !newValue.Equals(field))
            {
                field = newValue; // プロパティの値を保持
                RaisePropertyChanged(propertyName); // ↑で設定した値を、標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
            }
        }

        /// <summary>プロパティの値を設定し変更を通知します。</summary>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue(float? newValue, ref float? field, [CallerMemberName] string propertyName = "")
        {
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            // 値が無い && プロパティの値が無い
            if (newValue is null && field is null)
                return; // 何もしない

            // For nullable floats, null on both sides is silent and null on exactly one side
            // raises. Two values follow the NaN rule of the float overload.
            var isRaiseEvent = true;

            // 値もフィールド値も設定済み
            if (newValue is not null && field is not null)
                isRaiseEvent = float.IsNaN(newValue.Value) || float.IsNaN(field.Value) || !newValue.Value.Equals(field.Value);

            if (isRaiseEvent)
            {
                field = newValue; // プロパティの値を保持
                RaisePropertyChanged(propertyName); // ↑で設定した値を、標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
            }
        }

        /// <summary>プロパティの値を設定し変更を通知します。</summary>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue(double newValue, ref double field, [CallerMemberName] string propertyName = "")
        {
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            // Same NaN rule as the float overload, applied to double.
            if (double.IsNaN(newValue) || double.IsNaN(field) || !newValue.Equals(field))
            {
                field = newValue; // プロパティの値を保持
                RaisePropertyChanged(propertyName); // ↑で設定した値を、標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
            }
        }

        /// <summary>プロパティの値を設定し変更を通知します。</summary>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue(double? newValue, ref double? field, [CallerMemberName] string propertyName = "")
        {
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            // 値が無い && プロパティの値が無い
            if (newValue is null && field is null)
                return; // 何もしない

            // Same rules as the nullable float overload, applied to double.
            var isRaiseEvent = true;

            // 値もフィールド値も設定済み
            if (newValue is not null && field is not null)
                isRaiseEvent = double.IsNaN(newValue.Value) || double.IsNaN(field.Value) || !newValue.Value.Equals(field.Value); // どちらかが NaN または値が異なる場合に通知

            if (isRaiseEvent)
            {
                field = newValue; // プロパティの値を保持
                RaisePropertyChanged(propertyName); // ↑で設定した値を、標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
            }
        }

        /// <summary>プロパティの値を設定し変更を通知します。値の設定時にGCの対象にされた場合に、メモリリークが発生してしまいます。</summary>
        /// <param name="_1">値</param>
        /// <param name="_2">プロパティのバッキングフィールド</param>
        /// <param name="_3">プロパティ名</param>
        [Obsolete("releaseActionを指定するメソッドを使用してださい", error: true)]
        protected internal void SetPropertyValue(System.Windows.Media.ImageSource _1, ref System.Windows.Media.ImageSource _2, string _3)
        {
            // これは使わないようにしてください
        }

        /// <summary>プロパティの値を設定し変更を通知します。値の設定時にGCの対象にされた場合に、メモリリークが発生してしまいます。</summary>
        /// <typeparam name="TType">値の型</typeparam>
        /// <param name="_1">値</param>
        /// <param name="_2">プロパティのバッキングフィールド</param>
        /// <param name="_3">プロパティ名</param>
        [Obsolete("releaseActionを指定するメソッドを使用してださい", error: true)]
        protected internal void SetPropertyValue<TType>(DispatcherCollectionEx<TType> _1, ref DispatcherCollectionEx<TType> _2, string _3)
        {
            // これは使わないようにしてください
        }

        /// <summary>全ての型において、Disposeを伴うプロパティの値を設定し変更を通知します。</summary>
        /// <typeparam name="TType">値の型</typeparam>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="releaseAction">プロパティが非 null であり、 プロパティ値を破棄するために呼び出される処理を設定します。</param>
        /// <param name="isRaiseEvent">PropertyChanged イベントを発生させる場合は true。</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue<TType>(TType newValue, ref TType field, Action releaseAction, bool isRaiseEvent = true, [CallerMemberName] string propertyName = "") where TType : class
            => SetPropertyValueCore(newValue, ref field, releaseAction, isRaiseEvent, propertyName);

        /// <summary>Disposeを伴うイメージ型のプロパティの値を設定し変更を通知します。</summary>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="releaseAction">プロパティが非 null であり、 プロパティ値を破棄するために呼び出される処理を設定します。</param>
        /// <param name="isRaiseEvent">PropertyChanged イベントを発生させる場合は true。</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue(System.Windows.Media.ImageSource? newValue, ref System.Windows.Media.ImageSource? field, Action releaseAction, bool isRaiseEvent = true, [CallerMemberName] string propertyName = "")
            => SetPropertyValueCore(newValue, ref field, releaseAction, isRaiseEvent, propertyName);

        /// <summary>Disposeを伴う「DispatcherCollection」を継承しているクラスのプロパティの値を設定し変更を通知します。</summary>
        /// <typeparam name="TType">値の型</typeparam>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="releaseAction">プロパティが非 null であり、 プロパティ値を破棄するために呼び出される処理を設定します。</param>
        /// <param name="isRaiseEvent">PropertyChanged イベントを発生させる場合は true。</param>
        /// <param name="propertyName">プロパティ名</param>
        protected internal void SetPropertyValue<TType>(DispatcherCollectionEx<TType>? newValue, ref DispatcherCollectionEx<TType>? field, Action releaseAction, bool isRaiseEvent = true, [CallerMemberName] string propertyName = "")
            => SetPropertyValueCore(newValue, ref field, releaseAction, isRaiseEvent, propertyName);

        /// <summary>プロパティの値を設定し変更を通知します。</summary>
        /// <typeparam name="TType">値の型</typeparam>
        /// <param name="newValue">値</param>
        /// <param name="field">プロパティのバッキングフィールド</param>
        /// <param name="releaseAction">プロパティが非 null であり、 プロパティ値を破棄するために呼び出される処理を設定します。</param>
        /// <param name="isRaiseEvent">PropertyChanged イベントを発生させる場合は true。</param>
        /// <param name="propertyName">プロパティ名</param>
        private void SetPropertyValueCore<TType>(TType newValue, ref TType field, Action releaseAction, bool isRaiseEvent, string propertyName) where TType : class
        {
            // Unlike the other overloads, a null release action also throws.
            ThrowIf.Null(releaseAction, nameof(releaseAction));
            ThrowIf.NullOrEmpty(propertyName, nameof(propertyName));

            // 値が設定済み & 値とプロパティ値が異なる || 値未設定 & プロパティ値は設定済み（プロパティが非 null であり、 プロパティ値を破棄するために呼び出される処理を行う）
            var isChanged = (newValue is not null && !newValue.Equals(field)) || (newValue is null && field is not null);
            // Example: replacing image A with B removes the action stored under
            // PropertyReleaseAction_<name> and registers a new one for B. Writing null only
            // removes it. Writing the same instance changes neither the tags nor notifies.
            if (isChanged)
            {
                // プロパティが非null 且つ プロパティ値を破棄するために呼び出されるメソッドを、プロパティ名で検索して保持
                var tag = $"PropertyReleaseAction_{propertyName}";
                // The previous action is removed before the field is overwritten below, so if the
                // removal runs it, it still finds the old value in the field.
                RemoveTaggedDisposable(tag);
                // A new action is registered only for a non-null value, so a null field has
                // nothing left to release.
                if (newValue is not null)
                    this.AddTaggedDisposable(tag, new AnonymousDisposable(releaseAction));
            }

            // The field is written unconditionally, even when unchanged; only the event depends on
            // isChanged.
            field = newValue; // プロパティの値を保持

            if (isChanged && isRaiseEvent) // 値が変更され、イベント発生が指定されている
                RaisePropertyChanged(propertyName); // ↑で設定した値を、標準のイベント通知（WPFの場合、これを元に画面のTextboxなどに通知されて画面が変わる）
        }

        /// <summary>指定した名前のイベントに登録されているイベントマネージャを取得します。</summary>
        /// <typeparam name="T">IDisposable インタフェースを継承する型</typeparam>
        /// <param name="tag">イベントマネージャ名</param>
        /// <returns>イベントマネージャ</returns>
        internal T? GetTaggedDisposable<T>(string tag)
            where T : IDisposable
        {
            // The cast throws if the tag holds a disposable of another type.
            var disposable = CompositeDisposableHelper.GetTaggedDisposable(this.disposables, tag);
            return (T?)disposable;
        }

        /// <summary>監視イベントを追加します。監視対象は タグ と イベントマネージャ になります。</summary>
        /// <param name="tag">タグ名</param>
        /// <param name="taggedTartget">タグ名と紐づくイベントマネージャ</param>
        internal void AddTaggedDisposable(string tag, IDisposable taggedTartget)
        {
            // The composite field is passed by reference because it starts out null and is set
            // back to null by RemoveAllTaggedDisposables.
            CompositeDisposableHelper.AddTaggedDisposable(ref this.disposables, tag, taggedTartget);
        }

        /// <summary>指定したタグが付与されているイベントマネージャを外します。</summary>
        /// <param name="tag">タグ名</param>
        internal void RemoveTaggedDisposable(string tag)
        {
            // Removes one entry by tag; RemoveAllTaggedDisposables and Dispose are the paths that
            // release everything.
            CompositeDisposableHelper.RemoveTaggedDisposable(this.disposables, tag);
        }

        /// <summary>全てのタグが付与されているイベントマネージャを破棄します。</summary>
        protected void RemoveAllTaggedDisposables()
        {
            // After the composite is disposed the field is cleared, so a later AddTaggedDisposable
            // starts again from null.
            CompositeDisposableHelper.SafeDispose(this.disposables);
            this.disposables = null;
        }

        /// <summary>Disposeメソッドが呼ばれているかどうかを取得します。</summary>
        public bool IsDisposed
        {
            get { return this.disposed; }
        }
        #endregion

        #region Messenger プロパティ
        /// <summary>
        /// メッセージ通知用のプロパティ。
        /// </summary>
        [Browsable(false)] // データバインディングに表示させない
        public InteractionMessenger Messenger2 => this.messenger ??= new InteractionMessenger();

        /// <summary>Messengerのプロキシを作成する</summary>
        /// <returns>作成されたプロキシ</returns>
        internal MessengerProxy CreateMessengerProxy()
        {
            // The proxy wraps the same messenger, which Messenger2 creates on first use.
            return new MessengerProxy(this.Messenger2);
        }

        /// <summary>
        /// ViewにMessageを送信します。<br/>
        /// <see cref="ViewModelBase.CreateMessengerProxy"/> で取得したインスタンスを経由して間接的にMessageを送信した場合は、Viewからこのメソッドは呼び出されません。
        /// </summary>
        /// <param name="messageKey">MessageKeyを指定する (<see cref="Keys"/>)</param>
        /// <param name="message">Messageを指定する</param>
        internal void RaiseMessage(string messageKey, InteractionMessage message)
        {
            // Sending also creates the messenger on first use, so no setup call is needed before
            // raising.
            MessengerHelper.Raise(this.Messenger2, messageKey, message);
        }

        /// <summary>
        /// ViewにMessageを送信し、非同期で結果を返却します。<br/>
        /// <see cref="ViewModelBase.CreateMessengerProxy"/> で取得したインスタンスを経由して間接的にMessageを送信した場合は、Viewからこのメソッドは呼び出されません。
        /// </summary>
        /// <typeparam name="T">返却値の型</typeparam>
        /// <param name="messageKey">MessageKeyを指定する (<see cref="Keys"/>)</param>
        /// <param name="message">Messageを指定する</param>
        /// <returns>メッセージの返却値</returns>
        internal T GetMessageResponse<T>(string messageKey, T message)
            where T : ResponsiveInteractionMessage
        {
            // Returns the response message from the helper, typed as the message that was sent.
            return MessengerHelper.GetResponse<T>(this.Messenger2, messageKey, message);
        }

        #endregion
        #region プロパティの存在チェック処理 節

        /// <summary>プロパティが不適切な場合に終了を実施するかを指定するプロパティ（有効にしておく）</summary>
        protected bool ThrowOnInvalidPropertyName
        {
            get => this._ThrowOnInvalidPropertyName;
            // Uses the generic overload, so a real change raises PropertyChanged for this
            // protected property.
            set => this.SetPropertyValue(value, ref this._ThrowOnInvalidPropertyName, nameof(this.ThrowOnInvalidPropertyName));
        }

        /// <summary>プロパティの存在チェックを行います。</summary>
        /// <param name="propertyName">判定対象のプロパティ名</param>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        [SuppressMessage("Usage", "CA1801:使用されていないパラメーターを確認する", Justification = "Debug用処理でDebug時だけ使用すればOK")]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,
            // public, instance property on this object.
            var desc = PropertyNameHelper.GetPropertyDescriptor(this, propertyName);
            // Because of the Conditional attribute, calls to this method are compiled only in
            // DEBUG builds and vanish elsewhere.
            if (desc is null)
            {
                // プロパティが存在しないなら（名前が変わったなどなら）
                var msg = $"Invalid property name: {propertyName}";

                // The flag defaults to false, so an unknown name is ignored and the message goes
                // unused unless a subclass enables the flag.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg); // 終了
            }
        }

        #endregion
        #region ビュー単位管理イベントマネージャへアクセスする節

        /// <summary>ビューで使用しているイベントマネージャを返却します。</summary>
        /// <typeparam name="T">返却値型</typeparam>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>ビューで使用しているイベントマネージャインスタンス</returns>
        protected T? GetChildren<T>([CallerMemberName] string propertyName = "")
            where T : IDisposable
            => this.GetTaggedDisposable<T>(propertyName);

        /// <summary>ビューで使用しているイベントマネージャを格納します。</summary>
        /// <param name="child">イベント登録してあるいインスタンス</param>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="isRaiseEvents">マネージャを格納した後の通知イベントも実施するかを示す値</param>
        /// <param name="disposePrevious">以前に格納していたインスタンスを破棄するかを示す値 (false: 外すだけで破棄しない)</param>
        protected void SetChildren(IDisposable? child, [CallerMemberName] string propertyName = "", bool isRaiseEvents = true, bool disposePrevious = true)
        {
            // The previous child under the property name is removed first, and disposed unless
            // disposePrevious is false, so at most one child is stored per property. Example:
            // setting null removes the old child, adds nothing, and the getter then finds no
            // entry.
            CompositeDisposableHelper.RemoveTaggedDisposable(this.disposables, propertyName, disposePrevious);

            if (child is not null)
            {
                this.AddTaggedDisposable(propertyName, child);
            }

            if (isRaiseEvents)
            {
                // With isRaiseEvents false a caller can store a child without notifying the view.
                this.RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>ホストへの接続開始イベントのハンドラを登録します。</summary>
        /// <param name="handler">登録するイベントハンドラ</param>
        protected void SubscribeHostConnectionStarting(EventHandler<EventArgs> handler)
        {
            // Each host event uses its own fixed key, so subscribing again replaces the earlier
            // listener, and a null handler only unsubscribes.
            const string Key = "ConnectionStarting";

            this.RemoveTaggedDisposable(Key);

            if (handler is not null)
            {
                var disposable = EventListenerFactory.CreateHostConnectionStartingEventListener(handler);
                this.AddTaggedDisposable(Key, disposable);
            }
        }

        /// <summary>ホストへの接続完了イベントのハンドラを登録します。</summary>
        /// <param name="handler">登録するイベントハンドラ</param>
        protected void SubscribeHostConnectionCompleted(EventHandler<EventArgs> handler)
        {
            // Same replace-or-remove pattern as ConnectionStarting, under its own key.
            const string Key = "ConnectionCompleted";

            this.RemoveTaggedDisposable(Key);

            if (handler is not null)
            {
                var disposable = EventListenerFactory.CreateHostConnectionCompletedEventListener(handler);
                this.AddTaggedDisposable(Key, disposable);
            }
        }

        /// <summary>ホストからの切断イベントのハンドラを登録します。</summary>
        /// <param name="handler">登録するイベントハンドラ</param>
        protected void SubscribeHostDisconnected(EventHandler<EventArgs> handler)
        {
            // Same replace-or-remove pattern, under the disconnect key.
            const string Key = "HostDisconnected";

            this.RemoveTaggedDisposable(Key);

            if (handler is not null)
            {
                var disposable = EventListenerFactory.CreateHostDisconnectedEventListener(handler);
                this.AddTaggedDisposable(Key, disposable);
            }
        }

        /// <summary>ホストへの接続イベントのハンドラを登録します。</summary>
        /// <param name="handler">登録するイベントハンドラ</param>
        protected void SubscribeHostConnected(EventHandler<HostConnectedEventArgs> handler)
        {
            // Same replace-or-remove pattern; the handler receives HostConnectedEventArgs.
            const string Key = "HostConnected";

            this.RemoveTaggedDisposable(Key);

            if (handler is not null)
            {
                var disposable = EventListenerFactory.CreateHostConnectedEventListener(handler);
                this.AddTaggedDisposable(Key, disposable);
            }
        }

        #endregion
        #region コマンド作成系ビルダ

        /// <summary>リレーコマンドを提供します。</summary>
        /// <typeparam name="TParameter">パラメータ型</typeparam>
        /// <param name="field">コマンドインスタンスのキャッシュ用フィールド</param>
        /// <param name="execute">実行メソッド</param>
        /// <returns>生成または取得したリレーコマンド</returns>
        protected internal ICommand CreateRelayCommand<TParameter>(
            ref ICommand? field,
            Action<TParameter> execute)
        {
            // The command is created on the first call and cached in the field. Later calls return
            // that instance and ignore the delegates passed in.
            return field ??= new RelayCommand<TParameter>(execute);
        }

        /// <summary>リレーコマンドを提供します。</summary>
        /// <param name="field">コマンドインスタンスのキャッシュ用フィールド</param>
        /// <param name="execute">実行メソッド</param>
        /// <returns>生成または取得したリレーコマンド</returns>
        protected internal ICommand CreateRelayCommand(
            ref ICommand? field,
            Action<object?> execute)
        {
            // Untyped form: the command passes its parameter as object?.
            return field ??= new RelayCommand<object?>(execute);
        }

        /// <summary>リレーコマンドを提供します。</summary>
        /// <typeparam name="TParameter">パラメータ型</typeparam>
        /// <param name="field">コマンドインスタンスのキャッシュ用フィールド</param>
        /// <param name="execute">実行メソッド</param>
        /// <param name="canExecute">実行可否判定メソッド</param>
        /// <returns>生成または取得したリレーコマンド</returns>
        protected internal ICommand CreateRelayCommand<TParameter>(
            ref ICommand? field,
            Action<TParameter> execute,
            Predicate<TParameter> canExecute)
        {
            // canExecute, like execute, is bound only when the command is first created.
            return field ??= new RelayCommand<TParameter>(execute, canExecute);
        }

        /// <summary>リレーコマンドを提供します。</summary>
        /// <param name="field">コマンドインスタンスのキャッシュ用フィールド</param>
        /// <param name="execute">実行メソッド</param>
        /// <param name="canExecute">実行可否判定メソッド</param>
        /// <returns>生成または取得したリレーコマンド</returns>
        protected internal ICommand CreateRelayCommand(
            ref ICommand? field,
            Action<object?> execute,
            Predicate<object?> canExecute)
        {
            // Same caching as the typed overload; a command already in the field keeps its
            // original delegates.
            return field ??= new RelayCommand<object?>(execute, canExecute);
        }
        #endregion
    }
}
