/*
 * Tracks counter usage against a FileManager's limit without querying it after each change. The
 * total (max, used) pair and each file's used count are read once, then adjusted locally as
 * marking files are updated. Reset discards the cached values so the next query reads from the
 * FileManager again. With no FileManager, queries return 0 and updates do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmUtil.Core
{
    internal class LmUtilCounterManager
    {
        private readonly FileManager _fileManager;
        /// <summary>
        /// Null until first needed; TakeSummary fills it from GetCountUsed.
        /// </summary>
        private (uint max, uint used)? _summary;
        private readonly IDictionary<int, uint> _usedNumList = new Dictionary<int, uint>();

        internal LmUtilCounterManager(FileManager fileManager)
        {
            this._fileManager = fileManager;
        }

        internal uint GetAvailableCountNum()
        {
            if (null == this._fileManager)
            {
                return 0;
            }

            var (max, used) = this.TakeSummary();
            return max - used;
        }

        internal uint GetUsedCountNum(int fileNo)
        {
            if (null == this._fileManager)
            {
                return 0;
            }

            return this.TakeUsedNum(fileNo);
        }

        /// <summary>
        /// Replaces the file's previous contribution with the number of counters now in markFile.
        /// Example: max 100, used 30, and file 5 previously using 4 while now holding 6 counters.
        /// DisableAll lowers used to 26, this step raises it to 32, and GetAvailableCountNum then
        /// returns 68.
        /// </summary>
        internal void UpdateEnables(MarkingFile markFile)
        {
            if (null == this._fileManager) { return; }
            if (null == markFile) { return; }

            int fileNo = markFile.FileInfo.Fileno;

            this.DisableAll(fileNo);

            uint currUsed = (uint)markFile.FindCounters(false).Count();
            var (max, used) = this.TakeSummary();
            this._summary = (max, used + currUsed);

            this._usedNumList[fileNo] = currUsed;
        }

        internal void DisableAll(int fileNo)
        {
            if (null == this._fileManager) { return; }

            uint prevUsed = this.TakeUsedNum(fileNo);
            var (max, used) = this.TakeSummary();
            this._summary = (max, used - prevUsed);

            this._usedNumList[fileNo] = 0;
        }

        internal void Reset()
        {
            this._summary = null;
            this._usedNumList.Clear();
        }

        private (uint max, uint used) TakeSummary()
        {
            if (!this._summary.HasValue)
            {
                // GetCountUsed yields used before max; the tuple stores them in the order max,
                // used.
                this._fileManager.GetCountUsed(out uint used, out uint max);
                this._summary = (max, used);
            }
            return this._summary.Value;
        }

        private uint TakeUsedNum(int fileNo)
        {
            if (!this._usedNumList.ContainsKey(fileNo))
            {
                this._fileManager.GetInvCountUsed(fileNo, out uint use);
                this._usedNumList.Add(fileNo, use);
            }
            return this._usedNumList[fileNo];
        }
    }
}
