/*
 * Validates a converted cell value by asking the bound source object to check it. Reflection on
 * the binding expression stored in BindingExpr yields the resolved source object and property
 * name, and the source must implement IPropertyValidationHandler. Validate turns a handler
 * rejection, or any exception raised along the way, into an invalid result that carries the
 * message.
 */
using Navi.Utilities;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZenlaLix.WPF.Utilities
{
    // データグリッドのセル編集可能な箇所のバリデーション用クラス
    public class DataGridCellValidationRule : ValidationRule
    {
        private static readonly BindingFlags BindingAttr = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance;

        internal BindingExpression BindingExpr { get; set; }

        /// <summary>
        /// Runs after the value is converted to the source type, and not when the target is
        /// updated.
        /// </summary>
        public DataGridCellValidationRule()
            : base(ValidationStep.ConvertedProposedValue, false)
        {
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var result = ValidationResult.ValidResult;
            // BindingExpr is set from outside this class; while it is null, every value passes.
            if (null != this.BindingExpr)
            {
                try
                {
                    var target = this.GetValidationTarget(this.BindingExpr);
                    // Throwing here lets the catch below report the problem as an invalid result
                    // instead of letting it escape.
                    if (null == target) throw new NullReferenceException();

                    var propertyName = target.Item1;
                    var handler = target.Item2;
                    var errmsg = string.Empty;
                    if (!handler.Validate(propertyName, value, out errmsg))
                    {
                        result = new ValidationResult(false, errmsg);
                    }
                }
                catch (Exception ex)
                {
                    result = new ValidationResult(false, ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the property name and the source handler, or throws InvalidOperationException
        /// naming the step that failed; Validate turns these throws into validation messages.
        /// </summary>
        private Tuple<string, IPropertyValidationHandler> GetValidationTarget(BindingExpression expr)
        {
            if (null == expr)
            {
                throw new ArgumentNullException("expr", "expr is null.");
            }

            // バインディングソースのプロパティ名とオブジェクトを取得
            var expressionType = expr.GetType();
            var propertyNamePI = expressionType.GetProperty("ResolvedSourcePropertyName", BindingAttr);
            if (null == propertyNamePI) throw new InvalidOperationException("PropertyInfo('ResolvedSourcePropertyName') is null.");
            var sourcePI = expressionType.GetProperty("ResolvedSource", BindingAttr);
            if (null == sourcePI) throw new InvalidOperationException("PropertyInfo('ResolvedSource') is null.");

            // A null property value becomes an empty string, so the emptiness check below catches
            // both cases.
            var propertyName = (propertyNamePI.GetValue(expr, null) ?? string.Empty).ToString();
            if (string.IsNullOrEmpty(propertyName)) throw new InvalidOperationException("ResolvedSourcePropertyName is null or empty.");

            var source = sourcePI.GetValue(expr, null);
            var handler = source as IPropertyValidationHandler;
            if (null == handler) throw new InvalidOperationException("ResolvedSource isn't 'IPropertyValidationHandler'.");

            return Tuple.Create(propertyName, handler);
        }
    }
}
