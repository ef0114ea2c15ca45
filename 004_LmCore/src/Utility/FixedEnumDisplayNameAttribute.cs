using System;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a Attribute Class that displays enumeration constants to the property in Japanese (Fixed).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class FixedEnumDisplayNameAttribute : Attribute
    {
        private readonly string key = string.Empty;
        private string name = string.Empty;
        private bool isInitialized = false;

        /// <summary>
        /// Initializes a new instance of the FixedEnumDisplayNameAttribute class.
        /// </summary>
        /// <param name="keyOrName">defines key or display name of enums</param>
        /// <param name="useConstants">
        /// if true, the first argument of the constructor is .constants file key name
        /// if false, the first argument of the constructor is an enum display name
        /// </param>
        public FixedEnumDisplayNameAttribute(string keyOrName, bool useConstants = false)
        {
            // With useConstants the key is resolved lazily from Constants on the first DisplayName
            // read. Otherwise the text is the final name and counts as already initialized.
            if (useConstants)
            {
                this.key = keyOrName;
            }
            else
            {
                this.isInitialized = true;
                this.name = keyOrName;
            }
        }

        /// <summary>
        /// The Default property of Attribute overridden.
        /// </summary>
        public static readonly FixedEnumDisplayNameAttribute Default =
            new FixedEnumDisplayNameAttribute(string.Empty);

        /// <summary>
        /// Gets display name, it uses constants
        /// </summary>
        public string DisplayName
        {
            get
            {
                // An empty key skips the lookup and leaves the name empty. A constant that is not
                // found also leaves the name empty, but it is still marked initialized and never
                // looked up again.
                if (!(this.isInitialized) && !(string.IsNullOrEmpty(key)))
                {
                    object value = Constants.Default[this.key];
                    if (null != value)
                    {
                        this.name = value.ToString();
                    }

                    this.isInitialized = true;
                }

                return this.name;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            var attr = obj as FixedEnumDisplayNameAttribute;
            // isInitialized takes part in equality, so a constants-backed instance stops equaling
            // an unread twin once its name has been resolved.
            return attr != null &&
                string.Compare(attr.name, this.name, false) == 0 &&
                string.Compare(attr.key, this.key, false) == 0 &&
                attr.isInitialized == this.isInitialized;
        }

        public override int GetHashCode()
        {
            return name.GetHashCode() ^ key.GetHashCode() ^ isInitialized.GetHashCode();
        }

        public override bool IsDefaultAttribute()
        {
            // Default is the plain-name instance with an empty name. Only an attribute with an
            // empty name, an empty key and an initialized state counts as default.
            return Equals(Default);
        }
    }
}
