/*
 * Runs a property's XML conversions through a type converter that a shared factory picks from the
 * context's property descriptor. Every exception becomes a null result. ConvertFrom tells
 * validation failures apart from other failures and runs a separate optional callback for each.
 * ConvertTo has only the inconvertible callback.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Linq;
using LmCore.Utility;
using LmCore.Xml.TypeConverters.Core;

namespace LmCore.Xml.ConverterProxies
{
    /// <summary>
    /// 各TypeConverter共通部分の機能の受け持ち
    /// </summary>
    internal class XTypeConverterProxy
    {
        private static readonly XTypeConverterFactory Factory = new XTypeConverterFactory();

        internal static object ConvertFrom(XTypeConverterContext context, XObject xObject,
            Action inconvertibleAction, Action validationFailedAction)
        {
            ThrowIf.Null(context, "context");
            ThrowIf.Null(xObject, "xObject");
            try
            {
                // The context is checked for null, but its PropertyDescriptor is not; a missing
                // descriptor fails inside the try and ends in the general catch.
                return Factory.Create(context.PropertyDescriptor).ConvertFrom(context, xObject);
            }
            catch (ValidationException)
            {
                // 単一の valueであるTypeConverterからのバリデーション失敗はこちら。
                if (validationFailedAction != null)
                {
                    validationFailedAction();
                }
                // ValidationException is caught before the general catch, so a validation failure
                // never triggers inconvertibleAction.
                return null;
            }
            catch
            {
                // trueLaser用変換がトリガーなので、
                // exceptionはインターセプトして処理はしない。
                if (inconvertibleAction != null)
                {
                    inconvertibleAction();
                }
                return null;
            }
        }

        internal static string ConvertTo(XTypeConverterContext context, Action inconvertibleAction)
        {
            ThrowIf.Null(context, "context");
            try
            {
                // Unlike ConvertFrom, every failure here, validation included, goes to
                // inconvertibleAction.
                return Factory.Create(context.PropertyDescriptor).ConvertTo(context);
            }
            catch
            {
                // trueLaser用変換がトリガーなので、
                // exceptionはインターセプトして処理はしない。
                if (inconvertibleAction != null)
                {
                    inconvertibleAction();
                }
                return null;
            }
        }
    }
}
