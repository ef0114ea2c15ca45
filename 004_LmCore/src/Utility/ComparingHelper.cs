/*
 * Compares two objects of the same reference type property by property through reflection, and
 * returns true only when every public instance property of T, except the named ones, holds equal
 * values in both.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LmCore.Utility
{
    public static class ComparingHelper
    {
        public static bool PublicInstancePropertiesEqual<T>(T self, T to, params string[] ignore) where T : class
        {
            // Two nulls count as equal, and exactly one null returns false.
            if (self is null || to is null)
            {
                return self == to;
            }

            var ignoreList = new List<string>();
            if (ignore is object)
            {
                ignoreList.AddRange(ignore);
            }

            // Uses the static type T, so properties that exist only on a derived runtime type are
            // not compared.
            Type type = typeof(T);
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var pi in properties)
            {
                if (ignoreList.Contains(pi.Name))
                {
                    continue;
                }

                object selfValue = type.GetProperty(pi.Name).GetValue(self, null);
                object toValue = type.GetProperty(pi.Name).GetValue(to, null);

                if (selfValue != toValue)
                {
                    if (selfValue is null || !selfValue.Equals(toValue))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
