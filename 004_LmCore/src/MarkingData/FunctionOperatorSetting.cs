/*
 * Holds an operator-input function setting: a free-text Data value plus input digit, inequality
 * sign and input-limit choices, shown through its own type converter. Only Data raises a change
 * notification; the other three properties are plain field-backed values. For combination
 * validation the setting supplies just its own check list, whether its direct children or its
 * whole subtree are requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LmCore.Utility;
using LmData.Properties;
using LmData;

namespace LmCore.MarkingData
{
    /// <summary>
    /// オペレータ入力.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(OperatorInputSettingConverter))]
    public class FunctionOperatorSetting : FunctionSettingBase, IFunctionTextHandler, ICloneable, IDataErrorInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Data; the constructor sets it to an empty string, so Data never starts
        /// as null.
        /// </summary>
        private string textInfo;
        private InputLimit inputLimitType;
        private int inputDigit;
        private InequalitySign inequalityType;

        /// <summary>
        /// 変換結果.
        /// </summary>
        private string decodedData = string.Empty;

        /// <summary>
        /// プロパティの表示順序を定義するenum.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// 入力桁.
            /// </summary>
            InputDigit,

            /// <summary>
            /// 不等号.
            /// </summary>
            InequalityType,

            /// <summary>
            /// 入力時限界値.
            /// </summary>
            InputLimitType,

            /// <summary>
            /// テキスト情報.
            /// </summary>
            TextInfo,
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="scope">所属するドキュメント</param>
        public FunctionOperatorSetting(MarkingDataBase scope) : base(scope, SettingType.OperatorInputSetting)
        {
            // Every instance starts with ID 0 and the same fixed display name.
            this.ID = 0;
            this.Name = "オペレータ入力";
            this.textInfo = string.Empty;
        }

        /// <summary>
        /// テキスト情報.
        /// </summary>
        [TypeConverter(typeof(LmCore.Utility.FunctionTextConverter))]
        [PropertyOrder((int)DisplayOrder.TextInfo)]
        public string Data
        {
            get { return this.textInfo; }
            set 
            { 
                this.textInfo = value;
                // Notifies under "Data", the public property name, rather than the field name.
                this.RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// エラーの文字列を返します.
        /// </summary>
        [Browsable(false)]
        public string TextErrors
        {
            get
            {
                // Always empty, so no text error is reported for this setting.
                return string.Empty;
            }
        }

        /// <summary>
        /// 入力桁.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.InputDigit)]
        public int InputDigit
        {
            get { return this.inputDigit; }
            // Stored without a change notification, unlike Data; the same holds for InequalityType
            // and InputLimitType.
            set { this.inputDigit = value; }
        }

        /// <summary>
        /// 不等号.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.InequalityType)]
        public InequalitySign InequalityType
        {
            get { return this.inequalityType; }
            set { this.inequalityType = value; }
        }

        /// <summary>
        /// 入力時限界値.
        /// </summary>
        [PropertyOrder((int)DisplayOrder.InputLimitType)]
        public InputLimit InputLimitType
        {
            get { return this.inputLimitType; }
            set { this.inputLimitType = value; }
        }

        public bool IsAcceptsReturnForEdit()
        {
            // A fixed answer of true; no state of the instance affects it.
            return true;
        }

        #region ValidCombination
        internal override IList<MarkingDataBase.CombCheckFunctions> GetAllChildrenValidFunctions()
        {
            // Both overrides return the list from GetMyValidFunction, so the full-subtree and
            // direct-child queries agree for this setting.
            return GetMyValidFunction();
        }

        internal override IList<MarkingDataBase.CombCheckFunctions> GetChildValidFunctions()
        {
            return GetMyValidFunction();
        }
        #endregion
    }
}
