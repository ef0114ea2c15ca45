using System.Collections.Generic;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a register controller.
    /// </summary>
    public static class DataRegister
    {
        ///<summary>
        /// Registers the data
        ///</summary>
        ///<param name="dictionary">Registered ID dictionary</param>
        ///<param name="newValue">New value</param>
        public static void RegistID(Dictionary<int, int> dictionary, int newValue)
        {
            // Keeps a reference count per ID. The first registration stores 1 and each further one
            // adds 1.
            if (dictionary.ContainsKey(newValue))
            {
                dictionary[newValue]++;
            }
            else
            {
                dictionary.Add(newValue, 1);
            }
        }

        ///<summary>
        /// Releases the data
        ///</summary>
        ///<param name="dictionary">Registered ID dictionary</param>
        ///<param name="oldValue">Old value</param>
        public static void ReleaseID(Dictionary<int, int> dictionary, int oldValue)
        {
            if (dictionary.ContainsKey(oldValue))
            {
                // When the count drops to 0 the entry is removed, so ContainsKey means at least
                // one holder remains. Releasing an unknown ID does nothing. For example,
                // registering 5 twice gives {5:2}, and two releases remove it.
                dictionary[oldValue]--;
                if (0 == dictionary[oldValue])
                {
                    dictionary.Remove(oldValue);
                }
            }
        }
    }
}
