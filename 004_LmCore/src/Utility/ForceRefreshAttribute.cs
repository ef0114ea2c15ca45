using System;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute that displays the control you set while refreshing it.
    /// </summary>
    public class ForceRefreshAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the ForceRefreshAttribute class.
        /// </summary>
        public ForceRefreshAttribute()
        {
        }
    }
}
