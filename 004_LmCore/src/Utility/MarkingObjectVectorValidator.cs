/*
 * Sets or clears two errors on a marking object. E2606 is raised when the object's geometry leaves
 * the marking area or its Z height leaves the machine's Z range. E2608 is raised when the flying
 * real-delay-distance check fails. Validate recomputes the list of error codes only while a Vector
 * is being set; otherwise it reuses the list the caller passes by ref, so that list carries the
 * last result between calls. AddErrors gathers the parent group, file and root, builds the group
 * transform and judge area, checks the Z ranges, and then asks RealDelayDistanceValidator for the
 * delay check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキングオブジェクトのベクターを検証するためのクラスです。
    /// </summary>
    internal class MarkingObjectVectorValidator
    {
        #region フィールド

        /// <summary>
        /// Each code is used both as an entry in the error list and as the key under which the
        /// object's error text is stored.
        /// </summary>
        private static readonly string E2606 = "E2606";
        private static readonly string E2608 = "E2608";
        private static MarkingObjectVectorValidator _instance = null;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// <see cref="MarkingObjectVectorValidator"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        private MarkingObjectVectorValidator()
        {
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// <see cref="MarkingObjectVectorValidator"/>の新しいインスタンスを初期化して取得します。
        /// </summary>
        /// <returns><see cref="MarkingObjectVectorValidator"/>のインスタンスを返します。</returns>
        internal static MarkingObjectVectorValidator GetInstance()
        {
            return _instance ?? (_instance = new MarkingObjectVectorValidator());
        }

        /// <summary>
        /// ベクター情報を検証し、正常な値でない場合はインスタンスにエラーを設定します。
        /// </summary>
        /// <param name="obj">ベクター情報を設定する対象となる<see cref="MarkingObjectBase"/>のインスタンスを指定します。</param>
        /// <param name="isDoingSetVectorProperty">Vectorのset処理中かを指定します。</param>
        /// <param name="vecRelatedErrors">ベクター関連エラーを指定します。</param>
        internal void Validate(
            MarkingObjectBase obj,
            bool isDoingSetVectorProperty,
            ref IList<string> vecRelatedErrors)
        {
            // Both texts start empty, so an object that fails the condition below gets both errors
            // written as empty strings.
            var errE2606 = string.Empty;
            var errE2608 = string.Empty;
            var vector = obj.Vector;

            // This is a nullable flag, and only an explicit true suppresses E2608; null or false
            // leaves it as computed.
            bool? IsDisableTriggerDistance =
                ServiceLocator.Instance
                        .GetService<IEnvironmentSettingProvider>()
                        .GetIsDisableTriggerDistance();

            // Only objects with a non-empty vector that resolve as markable or as a work image are
            // checked.
            if (vector != null && vector.Length > 0 && (MarkingObjectPropertyResolver.GetIsMarkableResolved(obj) || MarkingObjectPropertyResolver.GetIsWorkImageResolved(obj)))
            {
                // When not called from the Vector setter, the caller's existing list is reused
                // as-is, so the texts reflect the last computed result.
                if (isDoingSetVectorProperty)
                {
                    // The list is allocated when null, and because of the ref the caller keeps it
                    // for later calls.
                    vecRelatedErrors = vecRelatedErrors ?? new List<string>();
                    vecRelatedErrors.Clear();
                    this.AddErrors(vecRelatedErrors, obj);
                }
                // A null list yields empty texts, so a first call made outside the Vector setter
                // produces no errors.
                errE2606 = this.BuildErrorMessageFrom(E2606, vecRelatedErrors);
                errE2608 = this.BuildErrorMessageFrom(E2608, vecRelatedErrors);
            }

            if(IsDisableTriggerDistance == true)
            {
                errE2608 = string.Empty;
            }

            // Both codes are written on every call, so a previously raised error is overwritten
            // with an empty text once it no longer applies.
            obj.SetInstanceError(E2606, errE2606);
            obj.SetInstanceError(E2608, errE2608);
        }

        private void AddErrors(IList<string> errorList, MarkingObjectBase obj)
        {
            var og = obj.GetParent<ObjectGroup>();
            // Objects without both an ObjectGroup and a MarkingFile parent get no codes at all,
            // not even E2608.
            if (og == null) return;
            var mf = obj.GetParent<MarkingFile>();
            if (mf == null) return;

            // In 3D mode every check is skipped, including the delay-distance check.
            if (mf?.General?.Is3DMode == true) return;

            var root = mf.GetParent<RootFile>();

            var commonFlyingSetting = root?.FlyingSetting;
            var flyingSetting = mf.FlyingSetting;

            // This one transform feeds both the area check and the delay-distance check below.
            var objectGroupTransform = og.BuildVectorTransform(mf, ignoreSysOffset: true);

            var markingArea = MarkingAreaRect.CreateForJudgeArea(commonFlyingSetting, flyingSetting, is3DMode: false, invertY: true);

            // An object outside the area gets E2606, and the Z checks in the else branch are
            // skipped.
            if (!markingArea.Contains(obj, objectGroupTransform))
            {
                errorList.Add(E2606);
            }
            else
            {
                var machineParam = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

                var spotUniformityMode = mf.LaserBaseSetting?.SpotAveMode ?? SpotUniformityMode.None;
                var serialDefocus = og.WorkDefocus;

                // When spot uniformity mode is anything other than None, a positive defocus is
                // treated as 0, so only a negative defocus shifts the working Z. For example, 0.5
                // becomes 0 while -0.5 is kept.
                if (spotUniformityMode != SpotUniformityMode.None)
                {
                    if (serialDefocus > 0)
                    {
                        serialDefocus = 0;
                    }
                }
                var commonZ = mf.General?.ZOffset ?? 0;
                var externalZ = mf.ExternalOffset?.CurrentOffsetZ ?? 0;

                // For example, a file Z offset of 1, an external offset of 0 and a group Z of 1
                // give totalZ = 2.
                var totalZ = commonZ + externalZ + og.PositionZ;
                if (obj.RepeatVectors != null)
                {
                    // Each failing repeat vector adds its own E2606, so the list can hold
                    // duplicates; BuildErrorMessageFrom only tests Contains, so duplicates do not
                    // change the result.
                    foreach (var repeatVector in obj.RepeatVectors)
                    {
                        if (repeatVector != null && repeatVector.Length > 0)
                        {
                            // Continuing the example, a first point at z = 1 gives initialZ = 3,
                            // and a defocus of -0.5 gives workZ = 2.5. Both values must lie
                            // between PositionZMin and PositionZMax.
                            var initialZ = totalZ + repeatVector[0].FirstPoint().z;
                            if (initialZ < machineParam.PositionZMin || machineParam.PositionZMax < initialZ)
                            {
                                errorList.Add(E2606);
                            }
                            else
                            {
                                var workZ = initialZ + serialDefocus;
                                if (workZ < machineParam.PositionZMin || machineParam.PositionZMax < workZ)
                                {
                                    errorList.Add(E2606);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without repeat vectors, no point Z is added, so only totalZ and totalZ plus
                    // defocus are range-checked.
                    if (obj.Vector != null && obj.Vector.Length > 0)
                    {
                        if (totalZ < machineParam.PositionZMin || machineParam.PositionZMax < totalZ)
                        {
                            errorList.Add(E2606);
                        }
                        else
                        {
                            var workZ = totalZ + serialDefocus;
                            if (workZ < machineParam.PositionZMin || machineParam.PositionZMax < workZ)
                            {
                                errorList.Add(E2606);
                            }
                        }
                    }
                }
            }

            // The delay check runs even when E2606 was already added, so both codes can be set at
            // once.
            var validator = RealDelayDistanceValidator.GetInstance();
            if (!validator.IsValidRealDelayDistance(obj, commonFlyingSetting, flyingSetting, objectGroupTransform))
            {
                errorList.Add(E2608);
            }
        }

        private string BuildErrorMessageFrom(string key, IList<string> errorList)
        {
            // Only the presence of the code matters; the text itself comes from the shared message
            // table.
            if (errorList == null || !errorList.Contains(key))return string.Empty;

            return StringHelper.GetErrorMessage(key);
        }

        #endregion メソッド
    }
}
