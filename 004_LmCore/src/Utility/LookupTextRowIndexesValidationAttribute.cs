/*
 * Checks a row-range text by parsing it with LookupTextObject.TryConvertToRowIndexes and requiring
 * that the start index not exceed the end. A failed check also loads the E2802 text into
 * ErrorMessage.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 行指定テキストの行インデックスの整合性を検証する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LookupTextRowIndexesValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        public LookupTextRowIndexesValidationAttribute()
        {
            // 引数なしのコンストラクタ
        }

        /// <summary>
        /// 検査対象となるプロパティの値が正常値であるかどうかを判定する
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>正常値であれば true</returns>
        public override bool IsValid(object value)
        {
            var isValid = false;

            // A non-string value, or text that fails to parse, stays invalid without reaching the
            // index comparison.
            if (value is string valueString
                && LookupTextObject.TryConvertToRowIndexes(valueString, out var startRowIndex, out var endRowIndex))
            {
                isValid = ValidateRowIndexes(startRowIndex, endRowIndex);
            }

            if (!isValid)
            {
                this.ErrorMessage = StringHelper.GetErrorMessage("E2802");
            }

            return isValid;
        }

        /// <summary>
        /// 行インデックスの整合性を検証する
        /// </summary>
        /// <param name="startRowIndex">行指定テキストの開始行インデックス</param>
        /// <param name="endRowIndex">行指定テキストの終了行インデックス</param>
        /// <returns>Trueであれば正常</returns>
        public static bool ValidateRowIndexes(int startRowIndex, int endRowIndex)
        {
            // Equal indexes pass, so a single-row range is allowed: 3..5 and 4..4 pass, while 5..3
            // fails.
            return startRowIndex <= endRowIndex;
        }
    }
}
