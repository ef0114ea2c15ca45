using System;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute for replacing the display when the text in the edit box is incorrect.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class ReplaceDisplayAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the ReplaceDisplayAttribute class.
        /// </summary>
        /// <param name="key">Key of resource file item.</param>
        public ReplaceDisplayAttribute(string key)
        {
            // Resolved once when the attribute is constructed and kept for its lifetime.
            this.ReplaceText = key.FindStringResource(true);
        }

        /// <summary>
        /// Gets the value that replaces the display.
        /// </summary>
        public string ReplaceText
        {
            get;
            private set;
        }
    }
}
