/*
 * Validates a port in two stages: the inherited range check, then PortValidator.IsBlockedPort. The
 * isShiftableRangeInvalid field records which stage failed, so IsValid must run before
 * FormatErrorMessage for the message to match the failure.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LmCore.Utility
{
    /// <summary>
    /// IPポートを検証する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class PortValidationAttribute : ShiftableRangeAttribute
    {
        /// <summary>
        /// True selects the range message. It is reset to true after every formatted message, so a
        /// blocked-port flag never carries over to a later error.
        /// </summary>
        private bool isShiftableRangeInvalid = true;

        /// <summary>
        /// 必要な参照を初期化する
        /// </summary>
        public PortValidationAttribute(Type type, string min, string max) : base(type, min, max)
        {
            ErrorMessageResourceName = "E2018";
            ErrorMessageResourceType = typeof(LmData.Properties.Resources);
        }

        /// <summary>
        /// 検査対象となるプロパティの値が正常値であるかどうかを判定する
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>正常値であれば true</returns>
        public override bool IsValid(object value)
        {
            if (!base.IsValid(value))
            {
                this.isShiftableRangeInvalid = true;
                return false;
            }

            // Only values inside the range reach the blocked-port check.
            if (PortValidator.IsBlockedPort(value))
            {
                this.isShiftableRangeInvalid = false;

                return false;
            }

            return true;
        }

        /// <summary>
        /// エラーメッセージの文字列書式を設定する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        /// <returns>成形されたエラーメッセージ</returns>
        public override string FormatErrorMessage(string name)
        {
            // A false flag swaps in the blocked-port text, which is built without the property
            // name.
            var errorMessage = this.isShiftableRangeInvalid
                ? base.FormatErrorMessage(name)
                : PortValidator.BuildIsBlockedPortErrorMessage();

            this.isShiftableRangeInvalid = true;

            return errorMessage;
        }
    }
}
