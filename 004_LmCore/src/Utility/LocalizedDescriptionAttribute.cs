using System;
using System.ComponentModel;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute setting the tool tip to the property in Japanese.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Initializes a new instance of the LocalizedDescriptionAttribute class.
        /// </summary>
        /// <param name="key">Key of resource file item.</param>
        public LocalizedDescriptionAttribute(string key)
            : base(key)
        { }

        ///<summary>
        /// Gets always returns empty.
        ///</summary>
        public override string Description
        {
            // Always empty whatever the key, so this attribute never supplies description text
            // through this property.
            get { return string.Empty; }
        }
    }
}
