/*
 * Provides null-tolerant lookup, bulk copy and lazy insertion helpers for any IDictionary.
 */
using System;
using System.Collections.Generic;

namespace LmCore.Utility
{
    public static class DictionaryExtensionMethods
    {
        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default(TValue))
        {
            // A null dictionary behaves like a dictionary without the key.
            if (dict == null) { return defaultValue; }

            TValue value;
            if (!dict.TryGetValue(key, out value))
            {
                return defaultValue;
            }

            return value;
        }

        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dict, IDictionary<TKey, TValue> source)
        {
            if ((dict == null) || (source == null)) { return; }

            foreach (KeyValuePair<TKey, TValue> item in source)
            {
                // Add throws on a key that is already present, and the pairs copied before that
                // key stay in dict.
                dict.Add(item.Key, item.Value);
            }
        }

        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TKey, TValue> valueFactory)
        {
            ThrowIf.Null(dict, nameof(dict));
            ThrowIf.Null(valueFactory, nameof(valueFactory));

            // valueFactory runs only on a miss, and the stored value is then read back through the
            // indexer.
            if (dict.TryGetValue(key, out TValue value)) { return value; }

            dict.Add(key, valueFactory(key));
            return dict[key];
        }
    }
}
