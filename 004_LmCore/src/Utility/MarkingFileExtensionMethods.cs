/*
 * Extension methods that read modes and flags from a marking file and enumerate its groups,
 * objects, shapes, settings and lookup list items. Every method accepts a null file and returns a
 * default mode, false, null or an empty sequence. Most finders are iterators, so their checks run
 * only when the result is enumerated, and most skip null entries. The seamless-loop checks combine
 * trigger mode with the flying mode resolved against the root file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility {
    public static class MarkingFileExtensionMethods {

        #region Information related to the marking file
        /// <summary>
        /// Falls back to Single when the file or its General section is missing.
        /// </summary>
        public static TriggerModeOptions GetTriggerMode(this MarkingFile file) {
            if (file?.General != null) {
                return file.General.TriggerMode;
            }
            return TriggerModeOptions.Single;
        }

        /// <summary>
        /// Get flying mode in marking file.
        /// </summary>
        /// <param name="file">Marking file. If null, it return STILL.</param>
        /// <param name="rootFile">Root file. If null, it returns the root file of the marking file.</param>
        /// <returns>Flying mode.</returns>
        /// <remarks>
        /// If the setting of the marking file is "LINK", Root file is required to calculate it actual flying mode value.
        /// </remarks>
        public static FlyingModeOptions GetFlyingMode(this MarkingFile file, RootFile rootFile = null) {
            // OverridingFlyingSetting.GetMode combines the file's own FlyingSetting with the root
            // file's common setting. The root file is either the one passed in or the file's
            // RootFile parent. If neither supplies a FlyingSetting, the result is STILL.
            if (file != null) {
                if (rootFile == null) {
                    rootFile = file.GetParent<RootFile>();
                }
                var commonSetting = rootFile?.FlyingSetting;
                if (commonSetting != null) {
                    return OverridingFlyingSetting.GetMode(commonSetting, file.FlyingSetting);
                }
            }
            return FlyingModeOptions.STILL;
        }

        /// <summary>
        /// True only when the file has a LaserBaseSetting, AllowSeamlessLoop passes, and the
        /// setting's IsSeamlessLoop flag is on.
        /// </summary>
        internal static bool GetIsSeamlessLoop(this MarkingFile file) {
            return (file != null)
                && (file.LaserBaseSetting != null)
                && file.AllowSeamlessLoop()
                && file.LaserBaseSetting.IsSeamlessLoop;
        }

        /// <summary>
        /// Requires Continuous trigger mode and a STILL flying mode. Example: a Continuous file
        /// whose flying setting resolves to anything other than STILL is rejected. A file without a
        /// General section counts as Single and is rejected as well.
        /// </summary>
        public static bool AllowSeamlessLoop(this MarkingFile file) {
            return (file != null) &&
                (TriggerModeOptions.Continuous == file.GetTriggerMode()) &&
                (file.GetFlyingMode() == FlyingModeOptions.STILL);
        }
        #endregion

        #region Manage marking objects
        /// <summary>
        /// Assigns refRootFile as the parent even when it is null. Only a non-null root then has
        /// each object found in the file call SetRootFileData.
        /// </summary>
        internal static void SetCurrentRoot(this MarkingFile markFile, RootFile refRootFile) {
            if (markFile == null) { return; }

            // Set the root file value of the parent.
            markFile.SetParent(refRootFile);

            if (refRootFile == null) { return; }

            // Set the root file data to all menber objects.
            foreach (var child in markFile.FindObjects()) {
                child.SetRootFileData();
            }
        }

        /// <summary>
        /// With useCache, the precomputed Counters collection is read; otherwise the Settings list
        /// is filtered by type. In either case, null entries are skipped.
        /// </summary>
        public static IEnumerable<FunctionCounterSetting> FindCounters(this MarkingFile markingFile, bool useCache) {
            if (markingFile == null) { yield break; }
            IEnumerable<FunctionCounterSetting> settings = useCache
                ? markingFile.Counters
                : markingFile.Settings.OfType<FunctionCounterSetting>();
            if (settings == null) { yield break; }
            foreach (var counter in settings) {
                if (counter == null) { continue; }
                yield return counter;
            }
        }

        /// <summary>
        /// Same pattern as FindCounters, reading FunctionLimitDates or filtering Settings.
        /// </summary>
        public static IEnumerable<FunctionLimitDateSetting> FindLimitDates(this MarkingFile markingFile, bool useCache) {
            if (markingFile == null) { yield break; }
            IEnumerable<FunctionLimitDateSetting> settings = useCache
                ? markingFile.FunctionLimitDates
                : markingFile.Settings.OfType<FunctionLimitDateSetting>();
            if (settings == null) { yield break; }
            foreach (var limitDate in settings) {
                if (limitDate == null) { continue; }
                yield return limitDate;
            }
        }

        /// <summary>
        /// Same pattern as FindCounters, reading LotSettings or filtering Settings.
        /// </summary>
        public static IEnumerable<FunctionLotSetting> FindLots(this MarkingFile markingFile, bool useCache) {
            if (markingFile == null) { yield break; }
            IEnumerable<FunctionLotSetting> settings = useCache
                ? markingFile.LotSettings
                : markingFile.Settings.OfType<FunctionLotSetting>();
            if (settings == null) { yield break; }
            foreach (var lot in settings) {
                if (lot == null) { continue; }
                yield return lot;
            }
        }

        /// <summary>
        /// Builds the list eagerly in the order of GetAllShapeIds(false). It keeps IDs no existing
        /// shape uses, plus ownId even when a shape holds it. Example: if the IDs are 1, 2 and 3, a
        /// shape has ID 2, and ownId is 2, the result is 1, 2, 3; without ownId it is 1, 3.
        /// </summary>
        public static IEnumerable<int> GetRegistrableThreeDimensionalShapeIds(this MarkingFile markFile, int? ownId = null) {
            var registrableIdList = new List<int>();

            if (markFile != null) {
                var shapes = markFile.ThreeDimensionalShapes;
                foreach (var id in ThreeDimensionalShape.GetAllShapeIds(false)) {
                    var existsShape = shapes.FirstOrDefault(s => s.ID == id);
                    if (existsShape == null) {
                        registrableIdList.Add(id);
                        continue;
                    }
                    if (ownId.HasValue && (ownId.Value == id)) {
                        registrableIdList.Add(id);
                        continue;
                    }
                }
            }

            return registrableIdList;
        }

        /// <summary>
        /// A null predicate keeps every non-null group.
        /// </summary>
        public static IEnumerable<ObjectGroup> FindGroups(
            this MarkingFile markFile, Func<ObjectGroup, bool> predicate = null) {
            var groups = markFile?.ObjectGroups;
            if (groups == null) { yield break; }
            foreach (var group in groups) {
                if (group == null) { continue; }
                if (predicate != null) {
                    if (!predicate(group)) { continue; }
                }
                yield return group;
            }
        }

        public static IEnumerable<ObjectGroup> FindGroupsByShapeId(this MarkingFile markFile, int shapeId) {
            var groups = markFile?.ObjectGroups;
            if (groups == null) { yield break; }
            foreach (var g in groups) {
                if (g == null) { continue; }
                if (g.RelatedThreeDimensionalShapeId != shapeId) { continue; }
                yield return g;
            }
        }

        /// <summary>
        /// Yields groups whose related shape ID comes from GetAllShapeIds(true) and has no shape in
        /// the file. FindShapeByShapeId returns null for UnassignableId, so if that ID is listed,
        /// groups tied to it are yielded too.
        /// </summary>
        public static IEnumerable<ObjectGroup> FindUnassignedGroups(this MarkingFile markFile) {
            if (markFile == null) { yield break; }
            var groups = markFile.ObjectGroups;
            if (groups == null) { yield break; }
            var unregisteredIds = new List<int>();
            foreach (var sid in ThreeDimensionalShape.GetAllShapeIds(true)) {
                var shape = markFile.FindShapeByShapeId(sid);
                if (shape == null) {
                    unregisteredIds.Add(sid);
                }
            }
            foreach (var g in groups) {
                if (g == null) { continue; }
                if (!unregisteredIds.Contains(g.RelatedThreeDimensionalShapeId)) { continue; }
                yield return g;
            }
        }

        public static IEnumerable<ThreeDimensionalShape> FindShapes(this MarkingFile markFile) {
            if (markFile != null) {
                var shapes = markFile.ThreeDimensionalShapes;
                if (shapes == null) { yield break; }
                foreach (var s in shapes) {
                    if (s == null) { continue; }
                    yield return s;
                }
            }
        }

        public static ThreeDimensionalShape FindShapeByShapeId(this MarkingFile markFile, int shapeId) {
            // UnassignableId never matches, even if some shape carries that ID; otherwise the
            // first non-null shape with a matching ID is returned.
            if (ThreeDimensionalShape.UnassignableId == shapeId) { return null; }
            if (markFile != null) {
                var shapes = markFile.ThreeDimensionalShapes;
                if (shapes == null) { return null; }
                foreach (var s in shapes) {
                    if (s == null) { continue; }
                    if (s.ID == shapeId) { return s; }
                }
            }
            return null;
        }

        /// <summary>
        /// Visits groups in file order, passes the predicate to each group's FindObjects, and drops
        /// null results.
        /// </summary>
        public static IEnumerable<MarkingObjectBase> FindObjects(this MarkingFile markFile, Func<MarkingObjectBase, bool> predicate = null) {

            var groups = markFile?.ObjectGroups;
            if (groups == null) { yield break; }
            foreach (var g in groups) {
                foreach (var o in g.FindObjects(predicate)) {
                    if (o == null) { continue; }
                    yield return o;
                }
            }
        }

        /// <summary>
        /// Typed variant: the predicate takes TObjType, so it only ever sees objects of that type.
        /// </summary>
        public static IEnumerable<TObjType> FindObjects<TObjType>(this MarkingFile markFile, Func<TObjType, bool> predicate = null)
            where TObjType : MarkingObjectBase {

            var groups = markFile?.ObjectGroups;
            if (groups == null) { yield break; }
            foreach (var g in groups) {
                foreach (var obj in g.FindObjects(predicate)) {
                    if (obj == null) { continue; }
                    yield return obj;
                }
            }
        }

        public static IEnumerable<StepAdjustSetting> FindFineAdjustments(this MarkingFile markFile, Func<StepAdjustSetting, bool> predicate = null) {
            var groups = markFile?.ObjectGroups;
            if (groups == null) { yield break; }
            foreach (var g in groups) {
                foreach (var a in g.FindFineAdjustments(predicate)) {
                    if (a == null) { continue; }
                    yield return a;
                }
            }
        }

        /// <summary>
        /// Unlike the other finders, items are yielded without a null check.
        /// </summary>
        internal static IEnumerable<LookupListItem> FindLookupListItems(
            this MarkingFile markFile, Func<LookupListItem, bool> predicate = null) {
            var setting = markFile?.LookupListSetting;
            if (setting == null) { yield break; }
            foreach (var item in setting.ListItems) {
                if (predicate != null) {
                    if (!predicate(item)) { continue; }
                }
                yield return item;
            }
        }
        #endregion
    }
}
