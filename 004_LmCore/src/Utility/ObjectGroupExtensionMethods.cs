/*
 * Extension helpers that query an ObjectGroup. They test whether it is a Compatible 3D text group,
 * lazily enumerate its marking objects and fine-adjustment settings, look up its step-repeat
 * setting and build its vector placement transform through the shared VectorTransformUtil
 * instance. The enumerators are iterators, so nothing is read from the group until the result is
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// <see cref="LmCore.MarkingData.ObjectGroup"/> のメソッド拡張を定義するクラスです。
    /// </summary>
    public static class ObjectGroupExtensionMethods
    {
        /// <summary>
        /// オブジェクト グループが Compatible 3Dテキストグループかどうかを判定します。
        /// </summary>
        /// <param name="objGroup">オブジェクト グループ。</param>
        /// <returns>Compatible 3Dテキストグループなら true、それ以外は false。</returns>
        public static bool IsCompatible3D(this ObjectGroup objGroup)
        {
            // True only for type Compatible_2 with an ID between the configured start and end IDs,
            // both ends included; a null group gives false.
            if (objGroup != null
                && objGroup.Type == ObjectGroupType.Compatible_2
                && objGroup.ID >= LmData.Properties.Constants.Default.CompatibleMultiObjectGroupStartId
                && objGroup.ID <= LmData.Properties.Constants.Default.CompatibleMultiObjectGroupEndId)
            {
                return true;
            }

            return false;
        }

        #region LINQ拡張系

        public static IEnumerable<MarkingObjectBase> FindObjects(this ObjectGroup group, System.Func<MarkingObjectBase, bool> predicate = null)
        {
            // A null group or object list yields an empty sequence. OfType drops null entries and
            // anything that is not a MarkingObjectBase, and a null predicate lets every remaining
            // object through.
            var objs = group?.MarkingObjects;
            if (objs != null)
            {
                foreach (var o in objs.OfType<MarkingObjectBase>())
                {
                    if (predicate == null || predicate(o))
                    {
                        yield return o;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as the non-generic overload, but OfType narrows to TObjType first, so the
        /// predicate receives the derived type and other marking objects are skipped.
        /// </summary>
        public static IEnumerable<TObjType> FindObjects<TObjType>(this ObjectGroup group, System.Func<TObjType, bool> predicate = null) where TObjType : MarkingObjectBase
        {
            var objs = group?.MarkingObjects;
            if (objs != null)
            {
                foreach (var o in objs.OfType<TObjType>())
                {
                    if (predicate == null || predicate(o))
                    {
                        yield return o;
                    }
                }
            }
        }

        /// <summary>
        /// オブジェクト グループ中にある <see cref="StepRepeatSetting"/> 設定を探す。
        /// </summary>
        /// <param name="group">オブジェクト グループ。</param>
        /// <param name="srSetting">[OUT]オブジェクト グループ中にある <see cref="StepRepeatSetting"/>。</param>
        /// <returns>オブジェクト グループ中に <see cref="StepRepeatSetting"/> が含まれていれば true、それ以外は false。</returns>
        public static bool TryFindRepeatSetting(this ObjectGroup group, out StepRepeatSetting srSetting)
        {
            // Returns the first StepRepeatSetting in Settings order and never looks at any later
            // ones. A null group or settings list gives false with srSetting set to null.
            var settings = group?.Settings;
            if (settings != null)
            {
                foreach (var s in settings)
                {
                    if (s is StepRepeatSetting repSetting)
                    {
                        srSetting = repSetting;
                        return true;
                    }
                }
            }

            srSetting = null;
            return false;
        }

        /// <summary>
        /// オブジェクト グループ中にある <see cref="StepRepeatSetting"/> 設定を探す。
        /// </summary>
        /// <param name="group">オブジェクト グループ。</param>
        /// <returns>オブジェクト グループ中にある <see cref="StepRepeatSetting"/>。ない場合は null。</returns>
        public static StepRepeatSetting FindRepeatSetting(this ObjectGroup group)
        {
            if (!TryFindRepeatSetting(group, out var result))
            {
                return null;
            }

            return result;
        }

        #endregion

        #region 微調補正

        public static IEnumerable<StepAdjustSetting> FindFineAdjustments(this ObjectGroup group, System.Func<StepAdjustSetting, bool> predicate = null)
        {
            // Unlike FindObjects, group is used without a null check. Because this is an iterator,
            // a null group throws NullReferenceException when enumeration starts, not at the call.
            // Null entries are skipped before the predicate runs.
            var settings = group.FineAdjustment;
            if (settings != null)
            {
                foreach (var s in settings)
                {
                    if (s != null)
                    {
                        if (predicate == null || predicate(s))
                        {
                            yield return s;
                        }
                    }
                }
            }
        }

        #endregion

        #region Compatible 3Dテキストグループ用トランスフォーム

        /// <summary>
        /// Compatible 3Dテキストグループに含まれるオブジェクトを配置するための変換を構築します。
        /// </summary>
        internal static System.Windows.Media.Transform BuildVectorTransform(this ObjectGroup group, MarkingFile parentFile, bool ignoreSysOffset)
        {
            // Delegates to the singleton VectorTransformUtil, passing ignoreSysOffset through
            // unchanged.
            return VectorTransformUtil.GetInstance().BuildTransform(group, parentFile, ignoreSysOffset);
        }

        #endregion
    }
}
