/*
 * Holds the three lists that make up a sync plan: conflicts, files to delete and files to
 * transfer. Create is the only way to build one, since the constructor is private.
 * WorkgroupSynchronizer.StartSync fills the lists, and Commit appends to TransferItems before
 * acting on all three.
 */
using System.Collections.Generic;

namespace LmCore.Session
{
    public class SyncOperationStatistics
    {
        private IList<ConflictedItem> _conflictedItems;
        private IList<LmFileInfo> _deleteItems;
        private IList<TransferItem> _transferItems;

        private SyncOperationStatistics()
        {
            _conflictedItems = null;
            _deleteItems = null;
            _transferItems = null;
        }

        /// <summary>
        /// DeleteItems begins as a new list holding every candidate, so StartSync can remove the
        /// entries it matches without touching the sequence passed in. For example, target files A,
        /// B and C with only B matched leave A and C to delete.
        /// </summary>
        internal static SyncOperationStatistics Create(IEnumerable<LmFileInfo> candidatesForDelete)
        {
            return new SyncOperationStatistics
            {
                ConflictedItems = new List<ConflictedItem>(),
                DeleteItems = new List<LmFileInfo>(candidatesForDelete),
                TransferItems = new List<TransferItem>(),
            };
        }

        internal IList<ConflictedItem> ConflictedItems
        {
            get
            {
                if (_conflictedItems == null)
                {
                    RaiseNonInitializedException();
                }

                return _conflictedItems;
            }
            private set { _conflictedItems = value; }
        }

        internal IList<LmFileInfo> DeleteItems
        {
            get
            {
                if (_deleteItems == null)
                {
                    RaiseNonInitializedException();
                }

                return _deleteItems;
            }
            private set { _deleteItems = value; }
        }

        internal IList<TransferItem> TransferItems
        {
            get
            {
                if (_transferItems == null)
                {
                    RaiseNonInitializedException();
                }

                return _transferItems;
            }
            private set { _transferItems = value; }
        }

        private void RaiseNonInitializedException()
        {
        }
    }
}
