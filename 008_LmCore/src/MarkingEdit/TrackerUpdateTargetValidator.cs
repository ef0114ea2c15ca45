/*
 * Decides whether an edit made during tracking should be accepted, by comparing old and new
 * marking data property by property. A CustomShapeElement that is not a form shape is rejected at
 * once. Otherwise a property is checked only if it has a TrackerUpdateTargetAttribute with
 * IsTarget true and also a RangeAttribute. For each such property whose value changed, the new
 * value must pass the range check. One failure makes the whole result false. A single shared
 * instance is handed out by GetInstance.
 */
using LmCore.MarkingData;
using LmCore.Utility;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// トラッカイベント発生対象の可否を判定する機能を提供する
    /// </summary>
    public class TrackerUpdateTargetValidator : IUndoableCommandValidator
    {
        /// <summary>
        /// クラスのインスタンス
        /// </summary>
        private static TrackerUpdateTargetValidator instance;

        /// <summary>
        /// クラスの新しいインスタンスを生成する
        /// </summary>
        private TrackerUpdateTargetValidator()
        {
        }

        /// <summary>
        /// クラスのインスタンスを取得する
        /// </summary>
        /// <returns>クラスのインスタンス</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static TrackerUpdateTargetValidator GetInstance()
        {
            // The instance is created on the first call and reused after that.
            if (instance == null)
            {
                instance = new TrackerUpdateTargetValidator();
            }

            return instance;
        }

        /// <summary>
        /// 新旧のマーキングデータを比較して、トラック中にカスタムシェイプ編集のコマンドを登録するべきかどうかを判断する
        /// </summary>
        /// <param name="oldData">編集前のマーキングデータ</param>
        /// <param name="newData">編集後のマーキングデータ</param>
        /// <returns>トラック中にカスタムシェイプ編集のコマンドを登録するべきであれば true</returns>
        public bool IsValid(MarkingDataBase oldData, MarkingDataBase newData)
        {
            if (oldData == null || newData == null)
            {
                // Null data on either side is rejected.
                return false;
            }

            if (newData is CustomShapeElement custom)
            {
                // This rejection comes before any property is examined. Form-shape custom elements
                // and all other data types go on to the property loop.
                if (custom.IsFormShape() == false)
                {
                    return false;
                }
            }

            // The descriptors come from newData but are also used to read oldData, so both objects
            // must expose these properties.
            IEnumerable<System.ComponentModel.PropertyDescriptor> props = PropertyNameHelper.GetCurrentPropertyDescriptors(newData);
            foreach (var prop in props)
            {
                // トラック中にカスタムシェイプを作らせる対象かどうかを判定
                var trackerAttr = CustomAttributeHelper.GetAttributeFrom<TrackerUpdateTargetAttribute>(prop);
                if (trackerAttr == null || trackerAttr.IsTarget == false)
                {
                    continue;
                }

                // Range 属性で定義された範囲内かどうかを判定
                var rangeAttr = CustomAttributeHelper.GetAttributeFrom<RangeAttribute>(prop);
                if (rangeAttr == null)
                {
                    continue;
                }

                object val1 = prop.GetValue(oldData);
                object val2 = prop.GetValue(newData);

                // Equals() でトラック前・トラック中の値を比較し、値が異なる場合のみ定義値域型チェックを行う
                Type type = prop.PropertyType;
                // This looks up an Equals method that takes the property type. If GetMethod
                // returns null, the equality test is skipped and the range check runs even when
                // the value did not change.
                MethodInfo compare = type.GetMethod("Equals", new Type[] { type });
                if (compare != null)
                {
                    bool equal = true;
                    // If both values are null, they count as equal. If only the old one is null,
                    // they differ. Otherwise the typed Equals is called on the old value.
                    if (val1 != null)
                    {
                        equal = (bool)compare.Invoke(val1, new object[] { val2 });
                    }
                    else if (val1 == null && val2 != null)
                    {
                        equal = false;
                    }
                    if (equal == true)
                    {
                        // Unchanged values are never range-checked, so an old value that is
                        // already out of range does not cause a rejection.
                        continue;
                    }
                }

                // 定義値域型チェックを行う
                if (rangeAttr != null)
                {
                    // For example, with Range(1, 100), a change from 50 to 150 fails here and the
                    // method returns false. A null new value passes, because RangeAttribute treats
                    // null as valid.
                    var isValidValue = rangeAttr.IsValid(val2);
                    if (isValidValue == false)
                    {
                        return false;
                    }
                }
            }

            // True is also returned when no property is marked as a tracker target or has a range.
            return true;
        }
    }
}
