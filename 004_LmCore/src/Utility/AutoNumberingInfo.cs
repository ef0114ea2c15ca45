/*
 * Tracks how many times each integer ID has been registered, as a count per ID, and hands out free
 * IDs within a range. Regist and Release raise and lower a count and remove the entry when it
 * reaches zero, so an ID is free exactly when it has no entry. Arrange keeps a requested ID if it
 * is free and in range, or else takes the lowest free one.
 */
using System;
using System.Collections.Generic;

namespace LmCore.Utility
{
    /// <summary>
    /// 自動採番に関する情報を保持するクラス
    /// </summary>
    internal class AutoNumberingInfo
    {
        internal static int INVALID_ID { get { return -1; } }
        /// <summary>
        /// Sums every registration count, so an ID registered twice adds 2.
        /// </summary>
        internal Int32 Count
        {
            get
            {
                Int32 totalCount = 0;
                foreach (var item in this.UsedID)
                {
                    totalCount += item.Value;
                }
                return totalCount;
            }
        }

        private Dictionary<int, int> UsedID
        {
            get;
            set;
        }

        public AutoNumberingInfo()
        {
            this.UsedID = new Dictionary<int, int>();
        }

        /// <summary>
        /// Example with min 1 and max 10: desired 15 clamps to 10, which differs from 15, so the
        /// lowest free ID from 1 up is searched; desired 3 is kept unless it is registered.
        /// </summary>
        internal int Arrange(int desired, int min, int max)
        {
            int i = Math.Min(max, Math.Max(min, desired));
            if (i == desired && !(this.IsRegisted(desired)))
            {
                return desired;
            }
            return this.SearchEmptyID(min, max);
        }

        internal Boolean IsDuplicated(int id)
        {
            return (this.UsedID.ContainsKey(id) && this.UsedID[id] > 1);
        }


        internal void Regist(int id)
        {
            if (this.UsedID.ContainsKey(id))
            {
                this.UsedID[id]++;
            }
            else
            {
                this.UsedID.Add(id, 1);
            }
        }

        internal void Release(int id)
        {
            if (this.UsedID.ContainsKey(id))
            {
                this.UsedID[id]--;
                if (this.UsedID[id] == 0)
                {
                    this.UsedID.Remove(id);
                }
            }
        }

        internal void ReleaseAll()
        {
            this.UsedID.Clear();
        }

        private Boolean IsRegisted(int id)
        {
            return (this.UsedID.ContainsKey(id) && this.UsedID[id] > 0);
        }

        /// <summary>
        /// Scans upward from min and returns INVALID_ID when every ID in the range is taken or when
        /// min exceeds max.
        /// </summary>
        private int SearchEmptyID(int min, int max)
        {
            int result = AutoNumberingInfo.INVALID_ID;
            for (int i = min; i <= max; i++)
            {
                if (!this.IsRegisted(i))
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
    }
}
