using System;
using System.Linq;
using System.ComponentModel;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute that displays a property category in current language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LocalizedCategoryNameAttribute : CategoryAttribute
    {
        ///<summary>
        /// Initialized CategoryNameResourawAttribute class.
        ///</summary>
        ///<param name="key">Key of resx item.</param>
        public LocalizedCategoryNameAttribute(string key) : base(key)
        {
            // CategoryAttribute passes this key to GetLocalizedString when Category is first read.
            this._displayNameKey = key;
        }

        ///<summary>
        /// Gets key of resx item.
        ///</summary>
        public string ResourceKey
        {
            get { return this._displayNameKey; }
        }

        ///<summary>
        /// Returns localized string value from key.
        ///</summary>
        ///<param name="key">Key of resx item.</param>
        protected override string GetLocalizedString(string key)
        {
            // The result is computed once and cached. The key argument of later calls is ignored.
            if(false == this._initializedFlag)
            {
                this._displayNameValue = ConvertToDisplayName(key, true);
                this._initializedFlag = true;
            }

            return this._displayNameValue;
        }

        ///<summary>
        /// Converts to display name from resource key.
        ///</summary>
        ///<param name="resxKey">key</param>
        ///<param name="includeTabs">false if deletes tab characters at the head of display name otherwise true.</param>
        public static string ConvertToDisplayName(string resxKey, bool includeTabs)
        {
            // Regex.Unescape turns escapes such as \t into real characters and throws on an
            // invalid escape sequence.
            var unescaped = System.Text.RegularExpressions.Regex.Unescape(
                resxKey.FindStringResource(true));

            // Only leading tabs are removed. Category text keeps them because GetLocalizedString
            // passes true.
            if(false == includeTabs)
                return unescaped.TrimStart('\t');

            return unescaped;
        }

        bool _initializedFlag = false;
        readonly string _displayNameKey;
        string _displayNameValue;
    }
}
