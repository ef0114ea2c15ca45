/*
 * Returns StartProcessEventArgs for an ActionState from a static dictionary keyed by state, using
 * GetOrAdd with a factory that builds one from that state.
 */
using System.Collections.Generic;
using LmCore.MarkingEdit;

namespace LmCore.Utility
{
    internal static class EventArgsFactory
    {
        public static StartProcessEventArgs GetStartProcessEventArgs(ActionState actState)
        {
            return cachedStartProcessEventArgs.GetOrAdd(actState, s => new StartProcessEventArgs(actState));
        }

        private static readonly Dictionary<ActionState, StartProcessEventArgs> cachedStartProcessEventArgs = new Dictionary<ActionState, StartProcessEventArgs>();
    }
}
