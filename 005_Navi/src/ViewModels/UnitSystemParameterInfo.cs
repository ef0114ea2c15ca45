/*
 * Holds one parameter for display: its name and its main, oscillator and head values, all as
 * strings. Each of the four internal setters first passes the value through ResolveDisplayValue,
 * so null or empty input is stored as the UnInputDataDispText placeholder resource. Before any
 * setter runs, every property still returns the empty string its field starts with.
 */
using System;
using LmData.Properties;

namespace Navi.ViewModels
{
    public class UnitSystemParameterInfo : ViewModelBase
    {
        // name.
        private string _name = string.Empty;

        // Main value.
        private string _mainValue = string.Empty;

        // Oscillator value.
        private string _oscillatorValue = string.Empty;

        // Head value.
        private string _headValue = string.Empty;

        /// <summary>
        /// Construct.  (internal)
        /// </summary>
        internal UnitSystemParameterInfo()
        {
        }

        #region Properties

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get => this._name;
            internal set
            {
                // The placeholder is swapped in before SetPropertyValue, so the stored value and
                // the change notification both use the display text.
                var dispValue = this.ResolveDisplayValue(value);
                this.SetPropertyValue(dispValue, ref this._name);
            }
        }

        /// <summary>
        /// 本体値。
        /// </summary>
        public string MainValue
        {
            get => this._mainValue;
            internal set
            {
                // The main, oscillator and head values follow the same rule as Name, so an empty
                // cell shows the same placeholder in every column.
                var dispValue = this.ResolveDisplayValue(value);
                this.SetPropertyValue(dispValue, ref this._mainValue);
            }
        }

        /// <summary>
        /// オシレータ値。
        /// </summary>
        public string OscillatorValue
        {
            get => this._oscillatorValue;
            internal set
            {
                var dispValue = this.ResolveDisplayValue(value);
                this.SetPropertyValue(dispValue, ref this._oscillatorValue);
            }
        }

        /// <summary>
        /// ヘッド値。
        /// </summary>
        public string HeadValue
        {
            get => this._headValue;
            internal set
            {
                var dispValue = this.ResolveDisplayValue(value);
                this.SetPropertyValue(dispValue, ref this._headValue);
            }
        }


        #endregion // Properties

        #region Method

        /// <summary>
        /// Resolve display value.
        /// </summary>
        private string ResolveDisplayValue(string text)
        {
            // Any other text, including whitespace, is returned unchanged. For example, "  " is
            // stored as it is, while "" becomes the placeholder.
            if (String.IsNullOrEmpty(text))
            {
                return Resources.UnInputDataDispText;
            }
            return text;
        }
        #endregion // Method
    }
}
