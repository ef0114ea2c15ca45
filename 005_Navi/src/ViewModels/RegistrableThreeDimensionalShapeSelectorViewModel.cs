/*
 * Lets the user edit a 3D shape through a wrapper that exposes only a fixed list of shape
 * properties, then returns the edited shape to the caller. Initialize wraps the shape and listens
 * to the wrapper's property changes; each change refreshes ErrorMessage from the shape's first
 * error. Apply requires ApplyAction, a wrapper, an empty error message and a true result from
 * CheckPrecondition. It then validates the shape again and either shows a message box or passes
 * the shape to ApplyAction and requests a non-cancelled close. Cancel only requests a cancelled
 * close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Livet;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 登録3次元形状選択画面のビューモデルクラス
    /// </summary>
    public class RegistrableThreeDimensionalShapeSelectorViewModel : ViewModelBase, IWindowCloseRequester
    {
        /// <summary>
        /// The property names handed to NameFilteredObject, which limit which shape properties the
        /// wrapper exposes.
        /// </summary>
        private static readonly string[] ShapePropertyNames =
        {
            "ID", "ShapeType", "ConcaveConvexType", "ProjectionType", "Length", "Width", "Diameter", "Diameter2",
            "AngleX", "AngleY", "AngleZ"
        };

        private ThreeDimensionalShape _rawEditingShape;
        private ICommand _applyCommand;
        private ICommand _cancelCommand;
        private string _errorMessage = string.Empty;
        
        /// <summary>
        /// 新しいインスタンスを生成する
        /// </summary>
        public RegistrableThreeDimensionalShapeSelectorViewModel()
        {
        }
        
        #region バインドプロパティ

        #region IWindowCloseRequester メンバ

        /// <summary>
        /// 画面のクローズ要求時に発生するイベント
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// 画面を閉じる時にキャンセルイベントを起こさないことを通知するためのフラグ
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }

        #endregion

        #region 共通

        /// <summary>
        /// 編集中のシェイプ
        /// </summary>
        /// <remarks>
        /// 編集する前に<see cref="Initialize"/>を呼び出しておく必要がある。
        /// </remarks>
        public NameFilteredObject EditingShape
        {
            get { return GetChildren<NameFilteredObject>(); }
            private set
            {
                // The fixed tag key means a new wrapper replaces the old listener, and assigning
                // null only removes it.
                var key = $"{nameof(EditingShape)}_PropertyChanged";
                RemoveTaggedDisposable(key);
                if (value != null)
                {
                    var d = EventListenerFactory.CreatePropertyChangedEventListener(
                        value, OnEditingShapePropertyChanged, true);
                    AddTaggedDisposable(key, d);
                }
                // The listener is attached before the value is stored as a child.
                SetChildren(value);
            }
        }

        /// <summary>
        /// フィルタリングされてない状態の編集中のシェイプ
        /// </summary>
        public ThreeDimensionalShape RawEditingShape
        {
            // Holds the same instance the wrapper references; OnEditingShapePropertyChanged checks
            // that both still match.
            get { return _rawEditingShape; }
            private set { SetPropertyValue(value, ref _rawEditingShape); }
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set { SetPropertyValue(value, ref _errorMessage); }
        }

        /// <summary>
        /// 適用ボタンのコマンド
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand, p => Apply(), p => CanApply());
            }
        }

        /// <summary>
        /// キャンセルボタンのコマンド
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCommand, p => Cancel());
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// 適用コマンドが実行可能だと評価する時に呼び出す処理
        /// </summary>
        /// <remarks>
        /// TRUEを返すと実行可能と判断される。
        /// </remarks>
        internal Func<bool> CheckPrecondition { private get; set; }

        /// <summary>
        /// 適用時に実行する処理
        /// </summary>
        internal Action<ThreeDimensionalShape> ApplyAction { private get; set; }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="editingShape">編集対象の形状</param>
        internal void Initialize(ThreeDimensionalShape editingShape)
        {
            // If the wrapper's Initialize throws, the wrapper is disposed and the exception
            // propagates, and both properties keep their earlier values.
            var editingShape2 = new NameFilteredObject(editingShape, ShapePropertyNames);
            try
            {
                editingShape2.Initialize();
            }
            catch
            {
                editingShape2.Dispose();
                throw;
            }
            // The wrapper is set first, which attaches its listener; RawEditingShape follows.
            EditingShape = editingShape2;
            RawEditingShape = editingShape;
        }

        /// <summary>
        /// 適用コマンドが実行できるかどうか
        /// </summary>
        private bool CanApply()
        {
            // When CheckPrecondition is unset, the result is false, so Apply cannot run.
            return (ApplyAction != null && EditingShape != null && string.IsNullOrEmpty(ErrorMessage)) &&
                   (CheckPrecondition?.Invoke() ?? false);
        }

        /// <summary>
        /// 適用コマンドの処理を実行する
        /// </summary>
        private void Apply()
        {
            if (!CanApply())
            {
                return;
            }

            // Returns silently if the wrapped object is not a ThreeDimensionalShape.
            var editingShape = (EditingShape.ReferencedObject as ThreeDimensionalShape);
            if (editingShape == null)
            {
                return;
            }
            // Validated again at apply time, because ErrorMessage reflects only the most recent
            // property change.
            if (!ShowErrorIfNeeded(editingShape))
            {
                return;
            }
            ApplyAction?.Invoke(editingShape);
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// 中止コマンドの処理を実行する
        /// </summary>
        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        /// <summary>
        /// WindowCloseRequestが発火可能な場合、WindowCloseRequestイベントを発火させる
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            var h = WindowCloseRequest;
            h?.Invoke(sender, e);
        }

        /// <summary>
        /// 必要ならエラー情報を表示する
        /// </summary>
        /// <param name="shape">シェイプ</param>
        /// <returns>エラーが無い場合はtrue、エラーがある場合はfalse</returns>
        private bool ShowErrorIfNeeded(ThreeDimensionalShape shape)
        {
            // Throws when the shape is null.
            ThrowIf.Null(shape, nameof(shape));
            // Error is read only after ValidateInstance has run on the shape.
            shape.ValidateInstance(null);
            var error = shape.Error;
            if (!string.IsNullOrEmpty(error))
            {
                var caption = Resources.RES_Error;
                var icon = MessageBoxImage.None;
                var button = MessageBoxButton.OK;
                var result = MessageBoxResult.OK;
                // An OK-only box with no icon, raised under this message key for the view to
                // display.
                var message = new ConfirmationMessage2(error, caption, icon, button, result);
                RaiseMessage("MK_ShowMessageOnShapeSelector", message);
                return false;
            }
            return true;
        }

        private void OnEditingShapePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores events from any wrapper that is no longer EditingShape, for example a
            // listener left over from an earlier value.
            if ((sender as NameFilteredObject) is { } editingObject
                && editingObject == EditingShape)
            {
                if ((editingObject.ReferencedObject as ThreeDimensionalShape) is { } shape
                    && shape == RawEditingShape)
                {
                    // If HasError is true and FirstError is "x", the message becomes "x". With no
                    // error, or a null FirstError, it becomes empty, which lets Apply run again.
                    ErrorMessage = (shape.HasError ? shape.FirstError : null) ?? string.Empty;
                }
            }
        }
    }
}
