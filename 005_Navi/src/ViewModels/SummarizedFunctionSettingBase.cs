/*
 * Base for table rows that show their setting as a single Summary text and report validation
 * errors on that Summary column. RefreshContents, called from Initialize and from the tables'
 * EndProcess handlers, rebuilds the text through the subclass's BuildSummary. A Summary error
 * lookup walks the property names the subclass lists and returns the first error that the selected
 * setting reports. GetConvertedText gives subclasses a converter-based way to format a property
 * value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// <see cref="FunctionSettingInfoBase"/>から生成された設定値のsummaryのための情報
    /// </summary>
    public abstract class SummarizedFunctionSettingBase : IndexedFunctionSettingBase
    {
        #region Fields

        /// <summary>
        /// プロパティエラーのチェック対象プロパティとして扱う対象
        /// </summary>
        private IEnumerable<string> _cachedPropertyErrorKeys;

        #endregion

        #region Methods

        /// <summary>
        /// 表示するテキストを作成
        /// </summary>
        /// <param name="setting">編集中加工情報</param>
        /// <returns>テキスト</returns>
        protected abstract string BuildSummary(SettingBase setting);

        /// <summary>
        /// チェック対象プロパティとして扱う対象を取得
        /// </summary>
        /// <returns>チェック対象プロパティとして扱う対象</returns>
        protected abstract IEnumerable<string> GetSummarizedPropertyErrorKeys();

        #endregion

        #region Fields

        /// <summary>
        /// 機能設定情報のsummary
        /// </summary>
        private string _summary = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected SummarizedFunctionSettingBase()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// 機能設定情報のsummary
        /// </summary>
        public string Summary
        {
            get
            {
                return _summary;
            }
            protected set
            {
                SetPropertyValue(value, ref _summary);
            }
        }

        #endregion

        /// <inheritdoc/>
        internal override void RefreshContents(SettingBase setting)
        {
            // The previous text is replaced whole on each refresh.
            Summary = BuildSummary(setting);
        }

        /// <inheritdoc/>
        protected override string GetPropertyError(string columnName)
        {
            // Only the Summary column reports errors. Other columns, or a row with no selected
            // setting, give an empty string.
            if (SelectedObject != null && StringHelper.CompareOrdinal(columnName, nameof(Summary)))
            {
                // The key list is requested on the first Summary lookup and reused after that. If
                // the subclass returns null, the list is requested again on the next lookup.
                if (_cachedPropertyErrorKeys == null)
                {
                    _cachedPropertyErrorKeys = GetSummarizedPropertyErrorKeys();
                }

                //編集対象が持つプロパティを集計対象にして編集中加工情報から現在のエラーをチェックする
                if (_cachedPropertyErrorKeys != null)
                {
                    // Keys are tried in list order and the first non-null error wins. For example,
                    // if OffsetX has no error and OffsetY has one, OffsetY's message is shown even
                    // when later keys also have errors.
                    foreach (var key in _cachedPropertyErrorKeys)
                    {
                        if (!string.IsNullOrEmpty(key))
                        {
                            string propertyError;
                            if (SelectedObject.TryGetPropertyError(key, out propertyError) && propertyError != null)
                            {
                                return propertyError;
                            }
                        }
                    }
                }

                //集計対象にプロパティ名を追加し忘れたときのつもり
                return Error;
            }

            return string.Empty;
        }

        /// <summary>
        /// 表示文字列を取得する
        /// </summary>
        /// <param name="setting">設定情報</param>
        /// <param name="descriptor">プロパティ種別</param>
        /// <param name="cultureInfo">ローカリゼーション情報</param>
        /// <param name="value">変換対象プロパティ</param>
        /// <returns>表示文字列</returns>
        protected string GetConvertedText(
            SettingBase setting,
            PropertyDescriptor descriptor,
            CultureInfo cultureInfo,
            object value)
        {
            var t = typeof(string);
            var converted = string.Empty;

            // The context carries both the descriptor and the setting, so the property's converter
            // can take the owning setting into account.
            var context = new ContextInformation(descriptor, setting);
            // If the converter cannot produce a string, or returns null, the result is an empty
            // string. Callers such as ExternalOffsetSettingRowInfo then pad it like any other
            // value.
            if (descriptor.Converter.CanConvertTo(context, t))
            {
                var result = descriptor.Converter.ConvertTo(context, cultureInfo, value, t);
                if (result != null)
                {
                    converted = result.ToString();
                }
            }

            return converted;
        }
    }
}
