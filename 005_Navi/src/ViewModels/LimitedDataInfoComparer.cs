/*
 * Sorts limited-data rows for display. At each level (row, display object, referenced object),
 * nulls come first. Then each referenced object gets a rank from a fixed type table, and ties
 * within a rank are broken by a key specific to that type. Groups and marking objects share one
 * rank and are ordered by their group's Order and then their own Order. Function settings of the
 * same rank are ordered by ID. The rank table is built once per comparer instance.
 */
namespace Navi.ViewModels
{
    using System;
    using System.Collections.Generic;

    using LmCore.MarkingData;
    using LmCore.Utility;

    /// <summary>
    /// リミテッド機能が適用された情報のソートを行います。
    /// </summary>
    internal class LimitedDataInfoComparer : IComparer<LimitedDataInfoBase>
    {
        /// <summary>
        /// Pairs of rank and type. Ranks may repeat, and CompareByType stops at the first
        /// IsInstanceOfType match, so an entry earlier in the list wins for objects that match
        /// several types.
        /// </summary>
        private readonly IEnumerable<Tuple<int, Type>> typeOrders;

        public LimitedDataInfoComparer()
        {
            this.typeOrders = this.CreateTypeOrders();
        }

        /// <summary>
        /// ソート順位を生成します。
        /// </summary>
        private IEnumerable<Tuple<int, Type>> CreateTypeOrders()
        {
            var results = new List<Tuple<int, Type>>();

            int i = 0;
            results.Add(Tuple.Create(i++, typeof(GeneralSetting)));
            results.Add(Tuple.Create(i++, typeof(LaserBaseSetting)));

            // i is not incremented here, so ObjectGroup and MarkingObjectBase share a rank and
            // CompareByWritingOrder decides between them. The resulting ranks are: GeneralSetting
            // 0, LaserBaseSetting 1, these two types 2, FunctionCounterSetting 3,
            // FunctionLimitDateSetting 4, FunctionLotSetting 5, FunctionRankSetting 6,
            // ExternalOffsetSetting 7.
            results.Add(Tuple.Create(i, typeof(ObjectGroup))); // Groupの場合はMarkingObjectBaseと結果が同一になる
            results.Add(Tuple.Create(i++, typeof(MarkingObjectBase)));

            results.Add(Tuple.Create(i++, typeof(FunctionCounterSetting)));
            results.Add(Tuple.Create(i++, typeof(FunctionLimitDateSetting)));
            results.Add(Tuple.Create(i++, typeof(FunctionLotSetting)));
            results.Add(Tuple.Create(i++, typeof(FunctionRankSetting)));

            results.Add(Tuple.Create(i++, typeof(ExternalOffsetSetting)));

            return results;
        }

        #region IComparer<LimitedDataInfo>メンバー

        public int Compare(LimitedDataInfoBase x, LimitedDataInfoBase y)
        {
            // Each null check returns as soon as one side is null; two nulls compare equal.
            var nullResult = this.CompareByNull(x, y);
            if (nullResult != null)
            {
                return nullResult.Value;
            }

            var disp_x = x.DisplayObject;
            var disp_y = y.DisplayObject;
            nullResult = this.CompareByNull(disp_x, disp_y);
            if (nullResult != null)
            {
                return nullResult.Value;
            }

            // Both display objects are known to be non-null here.
            var settingX = x.DisplayObject.ReferencedObject;
            var settingY = y.DisplayObject.ReferencedObject;
            nullResult = this.CompareByNull(settingX, settingY);
            if (nullResult != null)
            {
                return nullResult.Value;
            }

            var typeResult = this.CompareByType(settingX, settingY);
            if (typeResult != null)
            {
                // A rank tie is broken by a per-type key; equal ranks of any other type fall
                // through and return 0.
                if (typeResult == 0)
                {
                    // Only settingX is tested, because an equal rank of 2 means settingY also
                    // matched one of these two table entries.
                    if (settingX is ObjectGroup || settingX is MarkingObjectBase)
                    {
                        return this.CompareByWritingOrder(settingX, settingY);
                    }
                    else if (settingX is FunctionSettingBase funcX && settingY is FunctionSettingBase funcY)
                    {
                        // Function settings of the same rank, for example two FunctionLotSetting
                        // rows, are ordered by ascending ID.
                        var pointX = funcX.ID;
                        var pointY = funcY.ID;
                        return Comparer<int>.Default.Compare(pointX, pointY);
                    }
                }

                return typeResult.Value;
            }

            // Reached only when neither referenced object matches any type in the table.
            return 0;
        }

        /// <summary>
        /// 出力順番の並び替えの比較を行います。
        /// </summary>
        /// <param name="x">比較対象のオブジェクトその1。</param>
        /// <param name="y">比較対象のオブジェクトその2。</param>
        private int CompareByWritingOrder(object x, object y)
        {
            // どちらも親オブジェクトグループである場合
            if (x is ObjectGroup groupX && y is ObjectGroup groupY)
            {
                // Two groups are ordered by their own Order values.
                var pointX = groupX.Order;
                var pointY = groupY.Order;
                return Comparer<int>.Default.Compare(pointX, pointY);
            }

            // 文字列オブジェクトが親に所属している場合は、親と親オブジェクトでの比較を行う
            if (x is ObjectGroup parentX && y is MarkingObjectBase childY)
            {
                var pointX = parentX.Order;
                // A marking object is placed by its parent group's Order; one whose parent is not
                // an ObjectGroup counts as Order 0.
                var pointY = (childY.Parent as ObjectGroup)?.Order ?? 0;
                var cResult = Comparer<int>.Default.Compare(pointX, pointY);
                if (cResult != 0)
                {
                    return cResult;
                }
                else
                {
                    // If the group and the object's parent have the same Order, the group sorts
                    // first (-1 here, and +1 in the mirrored case below). For example, a group
                    // with Order 2 and an object whose parent has Order 2 give -1.
                    return -1;
                }
            }
            if (x is MarkingObjectBase childX && y is ObjectGroup parentY)
            {
                var pointX = (childX.Parent as ObjectGroup)?.Order ?? 0;
                var pointY = parentY.Order;
                var cResult = Comparer<int>.Default.Compare(pointX, pointY);
                if (cResult != 0)
                {
                    return cResult;
                }
                else
                {
                    return 1;
                }
            }

            // どちらも特殊文字列グループに所属している場合
            if (x is MarkingObjectBase childSpecialX && y is MarkingObjectBase childSpecialY)
            {
                // Parent Order is compared first and the object's own Order only on a tie. For
                // example, objects under parents with Order 1 and Order 3 give -1 whatever their
                // own Orders are.
                var belongX = (childSpecialX.Parent as ObjectGroup)?.Order ?? 0;
                var belongY = (childSpecialY.Parent as ObjectGroup)?.Order ?? 0;
                var bResult = Comparer<int>.Default.Compare(belongX, belongY);
                if (bResult != 0)
                {
                    return bResult;
                }

                var pointX = childSpecialX.Order;
                var pointY = childSpecialY.Order;
                return Comparer<int>.Default.Compare(pointX, pointY);
            }

            // Reached when neither pairing of group and marking object matches.
            return 0;
        }

        /// <summary>
        /// Returns null when both values are non-null, which tells the caller to go on to the next
        /// comparison.
        /// </summary>
        private int? CompareByNull(object x, object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }

            return null;
        }

        private int? CompareByType(object x, object y)
        {
            // Each object takes the rank of the first table entry whose type it is an instance of.
            int? xResult = null;
            foreach (var one in this.typeOrders)
            {
                if (one.Item2.IsInstanceOfType(x))
                {
                    xResult = one.Item1;
                    break;
                }
            }

            int? yResult = null;
            foreach (var one in this.typeOrders)
            {
                if (one.Item2.IsInstanceOfType(y))
                {
                    yResult = one.Item1;
                    break;
                }
            }

            if (xResult != null || yResult != null)
            {
                // An object that matches no entry gets int.MaxValue and so sorts after every
                // ranked object; for example, a GeneralSetting (0) against an unranked object
                // gives -1.
                var xOrder = xResult ?? int.MaxValue;
                var yOrder = yResult ?? int.MaxValue;

                return Comparer<int>.Default.Compare(xOrder, yOrder);
            }

            // Null only when neither object is ranked, which makes Compare return 0.
            return null;
        }

        #endregion
    }
}
