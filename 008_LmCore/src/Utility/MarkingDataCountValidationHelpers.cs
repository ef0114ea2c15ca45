using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// Checks that a root or marking file holds no more items of each kind than allowed, through
    /// the existing-count validator that MarkingDataValidatorFactory gives for it.
    /// </summary>
    public static class MarkingDataExistingCountValidationHelper
    {
        /// <summary>
        /// Adds the display name of each kind over its limit to <paramref name="messages"/>
        /// (created when null).
        /// </summary>
        public static void Validate(MarkingFile markingFile, bool skipNaviItemCheck, ref List<string> messages)
        {
            Validate((MarkingDataBase)markingFile, skipNaviItemCheck, ref messages);
        }

        /// <summary>
        /// Adds the display name of each kind over its limit to <paramref name="messages"/>
        /// (created when null). <paramref name="usedCounterCount"/> is handed to the validator as
        /// its context.
        /// </summary>
        public static void Validate(RootFile rootFile, int usedCounterCount, ref List<string> messages)
        {
            Validate((MarkingDataBase)rootFile, usedCounterCount, ref messages);
        }

        /// <summary>
        /// The names, each once, in the form the E2020 message shows them.
        /// </summary>
        public static string Format(IEnumerable<string> messages)
        {
            return string.Join(", ", (messages ?? Enumerable.Empty<string>()).Distinct());
        }

        private static void Validate(MarkingDataBase target, object context, ref List<string> messages)
        {
            if (messages == null)
            {
                messages = new List<string>();
            }
            if (target == null)
            {
                return;
            }
            var validator = MarkingDataValidatorFactory.GetInstance().GetExistingCountValidator(target);
            var exceeded = validator?.ValidateExistingCount(target, context);
            if (exceeded != null)
            {
                messages.AddRange(exceeded);
            }
        }
    }

    /// <summary>
    /// Checks, before items are added, that the target can still take them, through the
    /// adding-count validator that MarkingDataValidatorFactory gives for the target. Throws the
    /// validator's warning when it cannot.
    /// </summary>
    public static class MarkingDataAddingCountValidationHelper
    {
        /// <summary>
        /// <paramref name="registrableCount"/> is the number of counters the marker can still
        /// register (0 when no counter is being added).
        /// </summary>
        public static void ValidateAddingCount(MarkingDataBase target, IEnumerable<MarkingDataBase> children, int registrableCount)
        {
            if (target == null)
            {
                return;
            }
            MarkingDataValidatorFactory.GetInstance().GetAddingCountValidator(target)?.ValidateAddingCount(target, children, registrableCount);
        }

        public static void ValidateAddingCount(MarkingDataBase target, MarkingDataBase child, int registrableCount)
        {
            ValidateAddingCount(target, new[] { child }, registrableCount);
        }
    }
}
