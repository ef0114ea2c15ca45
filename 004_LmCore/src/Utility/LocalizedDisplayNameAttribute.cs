using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute that displays a property name in current language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        ///<summary>
        /// Initialized LocalizedDisplayNameAttribute class.
        ///</summary>
        ///<param name="key">Key of resx item.</param>
        public LocalizedDisplayNameAttribute(string key)
        {
            this._displayNameKey = key;
            // A null prefix list takes the single-key path in DisplayName.
            this._prefixKeys = null;
        }

        ///<summary>
        /// Initialized LocalizedDisplayNameAttribute class.
        ///</summary>
        ///<param name="key">Key of resx item.</param>
        public LocalizedDisplayNameAttribute(string key, params string[] prefixKeys)
        {
            this._displayNameKey = key;
            // Calling with no prefix arguments gives an empty array, not null, and yields the same
            // text as the single-key constructor.
            this._prefixKeys = prefixKeys;
        }

        ///<summary>
        /// Gets key of resx item.
        ///</summary>
        public string ResourceKey
        {
            get { return this._displayNameKey; }
        }

        ///<summary>
        /// Gets display text of display name.
        ///</summary>
        public override string DisplayName
        {
            get
            {
                if (false == this._initializedFlag)
                {
                    if (this._prefixKeys == null)
                    {
                        this.DisplayNameValue = ConvertToDisplayName(new string[]
                        {this._displayNameKey});
                    }
                    else
                    {
                        // Prefixes come first and the key last. For example, prefixes A and B with
                        // key C give the names of A, B and C joined by Delimiter.
                        var keys = this._prefixKeys.ToList();
                        keys.Add(this._displayNameKey);
                        this.DisplayNameValue = ConvertToDisplayName(keys);
                    }

                    // Resolved once. Later changes to resources are not picked up by this
                    // instance.
                    this._initializedFlag = true;
                }

                return this.DisplayNameValue;
            }
        }

        ///<summary>
        /// Converts to display name from resource keys.
        ///</summary>
        ///<param name="resxKeys">sequence of resource keys</param>
        public static string ConvertToDisplayName(IEnumerable<string> resxKeys)
        {
            // A null or empty sequence gives an empty string without any resource lookup.
            if(null == resxKeys || 0 >= resxKeys.Count())
                return string.Empty;

            // Get display names from resource file.
            var dispNames = resxKeys.Select(k => k.FindStringResource(true)).ToArray();
            return JoinDisplayNames(dispNames);
        }

        ///<summary>
        /// Joins display names.
        ///</summary>
        ///<param name="dispNames">sequence of display names</param>
        public static string JoinDisplayNames(params string[] dispNames)
        {
            // A null array is treated as having no names.
            return LmCore.Utility.TextEditHelper.JoinIgnoreEmpty(LocalizedDisplayNameAttribute.Delimiter, dispNames ?? new string[] { });
        }

        /// <summary>
        /// Read once when the type is first used and shared by all instances.
        /// </summary>
        static readonly string Delimiter = Constants.Default.PropertyFullPathDelimiter;
        bool _initializedFlag = false;
        readonly string _displayNameKey;
        readonly string[] _prefixKeys;
    }
}
