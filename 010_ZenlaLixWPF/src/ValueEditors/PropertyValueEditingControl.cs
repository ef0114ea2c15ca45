/*
 * Abstract base for property-grid editing controls. It holds the target object and dependency
 * property that its binding writes to, an optional regex for checking input, and a TemplateApplied
 * event. UpdateTarget uses target and property together to refresh the bound value from its
 * source.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace ZenlaLix.WPF.ValueEditors
{
    /// <summary>
    /// 指定された型のデータ値の編集機能を提供するユーザコントロールのベースとなるクラスです。
    /// </summary>
    public abstract class PropertyValueEditingControl : Control, IPropertyValueEditingControl, IControlTemplate
    {
        protected PropertyValueEditingControl()
        {
        }

        /// <summary>
        /// When null, all text is accepted.
        /// </summary>
        public Regex ValidTextExpression { get; set; }

        /// <summary>
        /// 指定された文字列を有効な入力文字列として認めるか判定します。
        /// </summary>
        /// <param name="text">入力文字列。</param>
        /// <returns>指定した文字列が有効な場合は true。それ以外は false。</returns>
        protected virtual bool IsValidText(string text)
        {
            if (this.ValidTextExpression != null)
            {
                return this.ValidTextExpression.IsMatch(text);
            }

            return true;
        }

        /// <summary>
        /// コントロールが適用している編集される対象のオブジェクトを取得します。
        /// </summary>
        public FrameworkElement TargetObject { get; protected set; }

        /// <summary>
        /// コントロールが適用している指定される設定プロパティを取得または設定します。
        /// </summary>
        public DependencyProperty TargetProperty { get; set; }

        public event EventHandler TemplateApplied;

        /// <summary>
        /// 編集機能に結合された値を設定プロパティに更新します。
        /// </summary>
        public virtual void UpdateTarget()
        {
            // Does nothing until both TargetObject and TargetProperty are set, or when no binding
            // exists on them.
            if (this.TargetObject != null && this.TargetProperty != null)
            {
                BindingExpressionBase expBase = BindingOperations.GetBindingExpressionBase(this.TargetObject, this.TargetProperty);

                if (expBase != null)
                {
                    // Pulls the current source value into the target property.
                    expBase.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Derived controls call this to raise TemplateApplied. Nothing happens without
        /// subscribers.
        /// </summary>
        protected void NotifyTemplateApplied()
        {
            this.TemplateApplied?.Invoke(this, EventArgs.Empty);
        }
    }
}
