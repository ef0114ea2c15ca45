using System;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute that displays enumeration constants to the property in current language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class LocalizedEnumDisplayNameAttribute : Attribute
    {
        ///<summary>
        ///Initialized DisplayNameAttribute class.
        ///</summary>
        ///<param name="key">Key of resource file item.</param>
        public LocalizedEnumDisplayNameAttribute(string key)
        {
            this._displayNameKey = key;
            // A null order lets callers tell unordered members apart from ones with order 0.
            this._order = null;
        }

        ///<summary>
        ///Initialized ExtendedDisplayNameAttribute class.
        ///</summary>
        ///<param name="key">Key of resource file item.</param>
        public LocalizedEnumDisplayNameAttribute(string key, int order)
        {
            this._displayNameKey = key;
            this._order = order;
        }

        ///<summary>
        ///Gets value of display name.
        ///</summary>
        public string DisplayName
        {
            get
            {
                if (false == this._initializedFlag)
                {
                    // Resolved on the first read and cached, including a null result.
                    this._displayNameValue = _displayNameKey.FindStringResource(true);

                    this._initializedFlag = true;
                }

                return this._displayNameValue;
            }
        }

        ///<summary>
        ///Gets order number of display items
        ///</summary>
        public int? Order
        {
            get { return this._order; }
        }

        bool _initializedFlag = false;
        readonly int? _order;
        readonly string _displayNameKey;
        string _displayNameValue;
    }
}
