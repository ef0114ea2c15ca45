/*
 * Builds what the 3D shape list shows for the current selection. Initialize turns the selected
 * objects into one display object, its type name and an editable shape ID. The display object is a
 * shape itself, a property-filtered group, or a merged object of several items. The item owns that
 * display object: replacing it disposes a previous NameFilteredObject and abandons any
 * MergedObject it wraps. EditingShapeId writes an ID change back to the displayed shape, except
 * while marking data is being edited. Compare and GetInnerObjects let callers tell whether two
 * items show the same underlying objects, whatever their wrapping or order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 3D形状リスト上の編集対象データを表すViewModelクラスです。
    /// </summary>
    public class ThreeDimensionalShapeListEditItem : ViewModelBase
    {
        private object _displayObject;
        private string _displayTypeName = string.Empty;
        /// <summary>
        /// Starts at 0 rather than null; Initialize replaces it through the property, so its setter
        /// logic runs.
        /// </summary>
        private int? _editingShapeId = 0;

        /// <summary>
        /// Names of the ObjectGroup properties that the NameFilteredObject wrappers expose for
        /// group selections; the static constructor fills it once.
        /// </summary>
        private static readonly string[] ObjectGroupPropertyNames;

        static ThreeDimensionalShapeListEditItem()
        {
            // nameof is evaluated at compile time, so og is never dereferenced and its null value
            // does no harm.
            ObjectGroup og = null;
            ObjectGroupPropertyNames = new[] { nameof(og.ID), nameof(og.Name), nameof(og.IsMarkable), nameof(og.FormerCompatType), nameof(og.PositionX), nameof(og.PositionY), nameof(og.AngleZ) };
        }

        /// <summary>
        /// 表示用オブジェクトを取得します。
        /// </summary>
        public object DisplayObject
        {
            get
            { return _displayObject; }
            private set
            {
                // The callback works on whatever _displayObject holds when it runs. It clears the
                // field, and if that object is a NameFilteredObject it abandons a MergedObject the
                // wrapper references and then disposes the wrapper. A bare MergedObject or a shape
                // is not released here.
                this.SetPropertyValue(value, ref _displayObject, () =>
                {
                    object fromObject = _displayObject;
                    _displayObject = null;

                    NameFilteredObject nameFilteredObject = fromObject as NameFilteredObject;
                    if (nameFilteredObject != null)
                    {
                        MergedObject mergedObject = nameFilteredObject.ReferencedObject as MergedObject;
                        if (mergedObject != null)
                        {
                            mergedObject.Abandon();
                        }

                        nameFilteredObject.Dispose();
                    }
                });
            }
        }

        /// <summary>
        /// 表示用オブジェクトの型名を取得します。
        /// </summary>
        public string DisplayTypeName
        {
            get
            { return _displayTypeName; }
            private set
            { SetPropertyValue(value, ref _displayTypeName); }
        }

        /// <summary>
        /// 編集中の形状IDを取得または設定します。
        /// </summary>
        public int? EditingShapeId
        {
            get
            { return _editingShapeId; }
            set
            {
                // Only a real change does anything. Example: the displayed shape has ID 3 and 5 is
                // entered; outside editing, UpdateShapeId renumbers the shape to 5 and then 5 is
                // stored. If DisplayObject is not a shape, or value is null or equals the shape's
                // ID, the value is only stored.
                if (_editingShapeId != value)
                {
                    bool isUndone = false;
                    ThreeDimensionalShape fromShape = this.DisplayObject as ThreeDimensionalShape;
                    if (fromShape != null && value.HasValue && (value.Value != fromShape.ID))
                    {
                        if (MarkingDataCondition.GetInstance().IsEditing)
                        { isUndone = true; }
                        else
                        { CommonFeatures.UpdateShapeId(fromShape, value.Value); }
                    }
                    // While marking data is being edited the new ID is not stored. Raising
                    // PropertyChanged with the old value still in place makes bindings read it
                    // back, which reverts the entered value.
                    if (isUndone)
                    { RaisePropertyChanged(nameof(EditingShapeId)); return; }
                    this.SetPropertyValue(value, ref _editingShapeId);
                }
            }
        }

        internal ThreeDimensionalShapeListEditItem()
        { }

        internal void Initialize(IEnumerable<object> objList)
        {
            object displayObj = null;
            string displayTypeName = string.Empty;
            int? editingShapeId = default(int?);

            // Zero objects give a null display object. A single object that is neither a shape nor
            // a group is displayed as it is. Both cases leave the type name empty and the shape ID
            // null.
            int objCount = objList.Count();
            if (1 == objCount)
            {
                displayObj = objList.FirstOrDefault();
                ThreeDimensionalShape singleObj = displayObj as ThreeDimensionalShape;
                if (singleObj != null)
                {
                    displayTypeName = EnumHelper.GetDisplayName(singleObj.ShapeType);
                    editingShapeId = singleObj.ID;
                }
                else if (displayObj is ObjectGroup)
                {
                    // A single group is shown through a wrapper limited to
                    // ObjectGroupPropertyNames; if its Initialize throws, the wrapper is disposed
                    // before the exception propagates.
                    NameFilteredObject filteredObj = new NameFilteredObject(displayObj, ObjectGroupPropertyNames);
                    try
                    {
                        filteredObj.Initialize();
                        displayObj = filteredObj;
                        displayTypeName = PropertyNameHelper.ToDisplayName(typeof(ObjectGroup));
                    }
                    catch
                    {
                        filteredObj.Dispose();
                        throw;
                    }
                }
            }
            else if (1 < objCount)
            {
                // In a mixed selection shapes win: any shape present means the groups are ignored
                // and only the shapes are merged. Groups are merged only when no shape is
                // selected.
                IEnumerable<ThreeDimensionalShape> targetShapes = objList.OfType<ThreeDimensionalShape>();
                if (0 < targetShapes.Count())
                {
                    object[] targetObjs = targetShapes.ToArray();
                    displayObj = new MergedObject(targetObjs);
                    displayTypeName = PropertyNameHelper.ToDisplayName(typeof(MergedObject));
                }
                else
                {
                    IEnumerable<ObjectGroup> targetGroups = objList.OfType<ObjectGroup>();
                    if (0 < targetGroups.Count())
                    {
                        object[] targetObjs = targetGroups.ToArray();
                        MergedObject mergedObj = new MergedObject(targetObjs);
                        NameFilteredObject filteredObj = new NameFilteredObject(mergedObj, ObjectGroupPropertyNames);
                        try
                        {
                            filteredObj.Initialize();
                            displayObj = filteredObj;
                            displayTypeName = PropertyNameHelper.ToDisplayName(typeof(MergedObject));
                        }
                        catch
                        {
                            filteredObj.Dispose();
                            throw;
                        }
                    }
                }
            }
            // DisplayObject must be assigned before EditingShapeId. The ID setter compares against
            // the shape now displayed, so the reverse order would renumber the previous shape to
            // the new selection's ID.
            this.DisplayObject = displayObj;
            this.DisplayTypeName = displayTypeName ?? string.Empty;
            this.EditingShapeId = editingShapeId;
        }

        /// <summary>
        /// Only a single displayed shape is refreshed, so a changed ShapeType shows up in the type
        /// name; group and merged displays keep their name.
        /// </summary>
        internal void RefreshDisplayContents()
        {
            ThreeDimensionalShape shape = this.DisplayObject as ThreeDimensionalShape;
            if (shape != null)
            {
                string typeName = EnumHelper.GetDisplayName(shape.ShapeType);
                this.DisplayTypeName = (typeName != null) ? typeName : string.Empty;
            }
        }

        internal static bool Compare(ThreeDimensionalShapeListEditItem item1, ThreeDimensionalShapeListEditItem item2)
        {
            if (item1 == null && item2 == null)
            { return true; }
            if (item1 == null && item2 != null)
            { return false; }
            if (item1 != null && item2 == null)
            { return false; }
            if (item1 == item2)
            { return true; }

            object displayObj1 = item1.DisplayObject;
            object displayObj2 = item2.DisplayObject;
            if (displayObj1 == displayObj2)
            { return true; }

            // Items holding different wrappers still match when they unwrap to the same objects.
            // Example: {A, B} and {B, A} have equal counts and a distinct union of 2, so they
            // match; {A, B} and {A, C} give a union of 3 and do not.
            IEnumerable<object> targets1 = GetInnerObjects(item1.DisplayObject);
            IEnumerable<object> targets2 = GetInnerObjects(item2.DisplayObject);
            int count1 = targets1.Count();
            int count2 = targets2.Count();
            if (count1 != count2)
            { return false; }

            IEnumerable<object> targetsAll = targets1.Concat(targets2).Distinct();
            if (count1 != targetsAll.Count())
            { return false; }

            return true;
        }

        /// <summary>
        /// Unwraps one NameFilteredObject layer and then a MergedObject, returning its Targets. Any
        /// other object is returned alone, and null yields an empty sequence.
        /// </summary>
        internal static IEnumerable<object> GetInnerObjects(object obj)
        {
            if (obj == null)
            { return Enumerable.Empty<object>(); }

            List<object> objs = new List<object>();
            NameFilteredObject filteredObj = obj as NameFilteredObject;
            if (filteredObj != null)
            {
                object innerObj = filteredObj.ReferencedObject;
                MergedObject mergedObj = innerObj as MergedObject;
                if (mergedObj != null)
                {
                    object[] targets = mergedObj.Targets;
                    if (targets != null)
                    { objs.AddRange(targets); }
                }
                else
                {
                    objs.Add(innerObj);
                }
            }
            else
            {
                MergedObject mergedObj = obj as MergedObject;
                if (mergedObj != null)
                {
                    object[] targets = mergedObj.Targets;
                    if (targets != null)
                    { objs.AddRange(targets); }
                }
                else
                {
                    objs.Add(obj);
                }
            }

            return objs;
        }
    }
}
