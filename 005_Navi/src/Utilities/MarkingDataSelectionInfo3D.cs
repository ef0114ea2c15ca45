/*
 * Holds the current 3D selection as either shapes or groups and raises SelectionChanged on each
 * Select. GetSelectedShapesResolved turns the selection into distinct shapes ordered by ID,
 * mapping each group to its related shape through the parent MarkingFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.Utilities
{
	public class MarkingDataSelectionInfo3D : ObservableObject
	{
		private IEnumerable<ThreeDimensionalShape> _selectedShapes;
		private IEnumerable<ObjectGroup> _selectedGroups;

		public event EventHandler SelectionChanged;

		public IEnumerable<ThreeDimensionalShape> SelectedShapes => _selectedShapes;

		public IEnumerable<ObjectGroup> SelectedGroups => _selectedGroups;

		internal MarkingDataSelectionInfo3D()
		{ }

		public void Select(IEnumerable<ThreeDimensionalShape> shapes, IEnumerable<ObjectGroup> groups)
		{
			// Group が非選択になるための Reset は不要と判断したのでこの実装にしています。 memo 20170509
			// (新しく shapes が割り当てられる場合、group は仕様上 shapes に紐付く group のみ選択可能でしかありえないため、それは上書きで OK の判断)
			// (この shapes が空でない場合は明示的に group にも空を割り当てる)

			var selectedShapes = shapes ?? Enumerable.Empty<ThreeDimensionalShape>();

			IEnumerable<ObjectGroup> selectedGroups = null;
			// Groups are kept only when no shapes are given; for example, Select([s1], [g1])
			// stores s1 and an empty group set.
			if (!selectedShapes.Any())
			{
				selectedGroups = groups;
			}

			_selectedShapes = selectedShapes;
			_selectedGroups = selectedGroups ?? Enumerable.Empty<ObjectGroup>();

			this.SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// 選択されている Shape と Group の集合で、Group は必要に応じて Shape へと変換した集合を返却します。
		/// </summary>
		public IEnumerable<ThreeDimensionalShape> GetSelectedShapesResolved()
		{
			var shapes = this.SelectedShapes ?? Enumerable.Empty<ThreeDimensionalShape>();
			var groups = this.SelectedGroups ?? Enumerable.Empty<ObjectGroup>();

			// Keyed by shape ID, so the result is sorted ascending by ID and each shape appears
			// once.
			var resolved = new SortedDictionary<int, ThreeDimensionalShape>();
			foreach (var item in shapes)
			{
				var shapeId3D = item.ID;
				if (!resolved.ContainsKey(shapeId3D))
				{
					resolved.Add(shapeId3D, item);
				}
			}

            MarkingFile markingFile = null;
            var distinctedGroups = groups.DistinctBy(g => g.RelatedThreeDimensionalShapeId);
			foreach (var item in distinctedGroups)
			{
				var shapeId3D = item.RelatedThreeDimensionalShapeId;
				// Shapes already selected win over groups; for example, a shape with ID 5 and
				// groups related to 3 and 5 give 3 then 5, with 5 taken from the shapes.
				if (!resolved.ContainsKey(shapeId3D))
				{
					if (null == markingFile)
						markingFile = item.GetParent<MarkingFile>();

					var shapeOfGroup = markingFile.FindShapeByShapeId(item.RelatedThreeDimensionalShapeId);
					if (null != shapeOfGroup)
					{
						resolved.Add(shapeId3D, shapeOfGroup);
					}
				}
			}

			return resolved.Values;
		}
	}
}
