using System;
namespace LmCore.Utility
{
    /// <summary>
    /// Provides a attribute that handles the error code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ErrorCodeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the ErrorCodeAttribute.
        /// </summary>
        /// <param name="key">Error Code</param>
        public ErrorCodeAttribute(string key)
        {
            // Stored exactly as given, null included. Only the constructor sets it.
            this.ErrorCode = key;
        }


        private string errorCode;

        /// <summary>
        /// Gets error code string.
        /// </summary>
        public string ErrorCode
        {
            get { return this.errorCode; }
            private set { this.errorCode = value; }
        }
    }
}
