/*
 * Holds a name and a state value for display as plain strings. Both internal setters replace null
 * or empty input with the UnInputDataDispText placeholder resource. Until a setter runs, both
 * properties hold an empty string, because the fields start that way.
 */
using LmData.Properties;

namespace Navi.ViewModels
{
    public class UnitSystemOptionInfo : ViewModelBase
    {
        // name.
        private string _name = string.Empty;

        // state.
        private string _stateValue = string.Empty;

        /// <summary>
        /// Construct.  (internal)
        /// </summary>
        internal UnitSystemOptionInfo()
        {
        }

        #region Properties

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get => this._name;
            // Only code in this assembly can set the value, and the placeholder is applied before
            // change notification.
            internal set
            {
                var dispValue = this.ResolveDisplayValue(value);
                this.SetPropertyValue(dispValue, ref this._name);
            }
        }

        /// <summary>
        /// State.
        /// </summary>
        public string StateValue
        {
            get => this._stateValue;
            internal set
            {
                var dispValue = this.ResolveDisplayValue(value);
                this.SetPropertyValue(dispValue, ref this._stateValue);
            }
        }

        #endregion // Properties

        #region Method

        // Resolve display value.
        private string ResolveDisplayValue(string text)
        {
            // For example, setting StateValue to null or "" stores the placeholder, while "ON" is
            // stored unchanged.
            if (string.IsNullOrEmpty(text))
            {
                return Resources.UnInputDataDispText;
            }
            return text;
        }
        #endregion // Method
    }
}
