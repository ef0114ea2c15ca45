using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Session;

namespace LmCore.Utility
{
    /// <summary>
    /// Copies counter values received from the device into the given counter settings.
    /// </summary>
    public class CounterCurrentValueSynchronizer
    {
        private readonly FunctionCounterSetting[] _targets;

        public CounterCurrentValueSynchronizer(IEnumerable<FunctionCounterSetting> targets)
        {
            // Null entries are dropped. A null sequence leaves no targets, and HasTargets then
            // returns false.
            this._targets = targets?.Where(c => c != null)?.ToArray();
        }

        /// <summary>
        /// Determines whether the synchronizer has enable targets.
        /// </summary>
        public bool HasTargets() => 0 < this._targets?.Count();

        /// <summary>
        /// Synchronizes current values with received LM counters.
        /// </summary>
        /// <param name="currentValues">The current values.</param>
        /// <param name="useDisabledValue">When false, skip the disabled current values. Otherwise, use the disabled.</param>
        internal void Synchronize(CounterCurrentValueTable currentValues, bool useDisabledValue)
        {
            if(this._targets == null || currentValues == null)
            {
                return;
            }

            foreach(var counter in this._targets)
            {
                // Counters with no entry in the table keep their current value.
                if(currentValues.TryGetValue(counter.ID, out var enabled, out var value))
                {
                    // monitors and syncrnizes an enabled counter and usesDisabledValue is false.
                    if( useDisabledValue || enabled != 0)
                    {
                        // prevents to meddle in UI message box.
                        var nowValue = counter.CurrentValue;
                        if(nowValue != value)
                        {
                            counter.CurrentValue = value;
                        }
                    }
                }
            }
        }

        public void Synchronize(IDictionary<int, int?> currentValues)
        {
            if (this._targets == null || currentValues == null)
            {
                return;
            }

            foreach (var counter in this._targets)
            {
                if (currentValues.ContainsKey(counter.ID))
                {
                    var nowValue = counter.CurrentValue;
                    // A null value is written as 0. IDs missing from the dictionary are left
                    // unchanged.
                    var newValue = currentValues[counter.ID] ?? 0;
                    if(nowValue != newValue)
                    {
                        counter.CurrentValue = newValue;
                    }
                }
            }
        }
    }
}
