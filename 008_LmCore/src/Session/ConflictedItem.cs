/*
 * Pairs a source file with the newer target file it would replace, and holds the caller's
 * decision; WorkgroupSynchronizer.Commit turns only Overwrite decisions into transfers.
 */
namespace LmCore.Session
{
    public class ConflictedItem
    {
        internal ConflictedItem(LmFileInfo source, LmFileInfo target)
        {
            this.Source = source;
            this.Target = target;
            // Starts Undecided, so an item the caller never resolves is not transferred.
            this.Decision = DecisionType.Undecided;
        }

        public LmFileInfo Source
        {
            get;
            private set;
        }

        public LmFileInfo Target
        {
            get;
            private set;
        }

        public DecisionType Decision
        {
            get;
            set;
        }

        public override string ToString()
        {
            string s;

            // A null side prints as NULL, e.g. "Source : A, Target : NULL, Undecided".
            s = "Source : " + (Source != null ? Source.Filename : "NULL");
            s += ", " + "Target : " + (Target != null ? Target.Filename : "NULL");
            s += ", " + Decision;

            return s;
        }

        public enum DecisionType
        {
            Undecided,
            Overwrite,
        }
    }
}
