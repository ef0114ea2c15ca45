/*
 * Reads string values under HKEY_LOCAL_MACHINE and caches each result per key name and value name
 * pair, so repeated reads of a found key skip the registry.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace LmCore.Utility
{
    /// <summary>
    /// レジストリ情報読み込みクラスです。
    /// </summary>
    public static class RegistryReader
    {
        #region Constractors

        static RegistryReader()
        {
            _cachedValues = new Dictionary<Tuple<string, string>, string>();
        }

        #endregion Constractors

        #region Methods

        /// <summary>
        /// 指定したレジストリキーにある値を取得します。
        /// </summary>
        internal static string ReadValue(string keyName, string valueName)
        {
            // Tuple keys compare by their items, so equal name pairs hit the same entry; the match
            // is case-sensitive even though registry names are not.
            var cacheKey = Tuple.Create(keyName, valueName);
            if (_cachedValues.ContainsKey(cacheKey))
            {
                return _cachedValues[cacheKey];
            }

            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(keyName))
                {
                    if (key == null)
                    {
                        // A missing key returns an empty string and is not cached, so it is looked
                        // up again on the next call.
                        return string.Empty;
                    }

                    // A missing value name makes GetValue return null, and that null is cached and
                    // returned, unlike the empty string returned for a missing key.
                    var value = (string)key.GetValue(valueName);
                    _cachedValues[cacheKey] = value;

                    return value;
                }
            }
            catch (NullReferenceException)
            {
                // This path returns an empty string without caching anything.
                return string.Empty;
            }
        }

        #endregion Methods

        #region Fields

        private static readonly IDictionary<Tuple<string, string>, string> _cachedValues;

        #endregion Fields
    }
}
