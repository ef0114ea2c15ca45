/*
 * Property-grid converter that shows an int ID property as a dropdown of display names. Subclasses
 * supply BuildIndexedDisplayNames. GetStandardValues, ConvertTo and ConvertFrom each first run
 * RefreshIndexedDisplayNames. It rebuilds the cached ID-to-name map when there is no map yet, when
 * the culture's IETF tag differs from the last call's, or when the current machine model number
 * has changed. The dropdown lists the map's keys, ConvertTo turns a key into its name, and
 * ConvertFrom searches the names for the matching key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using System.Linq;

using LmCore.Utility;

namespace LmCore.Utility
{
    /// <summary>
    /// 値と整列された表示名セットの基底型要素コンバータを表す
    /// </summary>
    public abstract class AuxTextIndexedOptionConverterBase
        : TypeConverter
    {
        /// <summary>
        /// 指定された言語の値と整列された表示名セットを再構築する
        /// </summary>
        /// <param name="culture">文化圏の解決要求元。nullはダミー構築要求。</param>
        /// <returns><see cref="culture"/>使用時の値と整列された表示名セット</returns>
        protected abstract Dictionary<int, string> BuildIndexedDisplayNames(CultureInfo culture);

        /// <summary>
        /// 要素値と化した文化圏のIETF言語タグを保持するフィールドを表す
        /// </summary>
        private string prevIetfLanguageTag = string.Empty;

        /// <summary>
        /// 値と整列された表示名セットを保持するフィールドを表す
        /// </summary>
        private Dictionary<int, string> indexedDisplayNames;

        #region Instanciation
        /// <summary>
        /// <see cref="AuxTextIndexedOptionConverterBase"/>型の新規インスタンスを構築する
        /// </summary>
        protected AuxTextIndexedOptionConverterBase()
            : base()
        {
            return;
        }
        #endregion

        #region Implementations for TypeConverter
        /// <inheritdoc />
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // プロパティ欄にドロップダウンリスト矢印ボタンを表示します
            return true;
        }

        /// <inheritdoc />
        // プロパティ欄にドロップダウンリスト矢印ボタンが押されたとき呼ばれます
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // 値と整列された表示名セットを更新する
            this.RefreshIndexedDisplayNames(null);

            // The field is copied to a local before the null test; a null map shows an empty list.
            var indexedDisplayNames = this.indexedDisplayNames;
            if (null == indexedDisplayNames) return new StandardValuesCollection(new int[0]);
            // Only the keys are used here, which is why the refresh above passes a null culture.
            return new StandardValuesCollection(indexedDisplayNames.Keys.ToArray()); // キーをドロップダウンリストに表示します

        }

        /// <inheritdoc />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // ドロップダウンリストに表示するデータに文字列を使用します
            return (typeof(string) == destinationType) ? true : base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // ドロップダウンリストに表示されているデータから変換します
            return (typeof(string) == sourceType) ? true : base.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc />
        // ※ドロップダウンリストに表示されたとき呼ばれます
        // valueはここではint型としています。
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // stringにコンバートしたとき
            if (typeof(string) == destinationType)
            {
                // キーをインデックスにして両方リストに追加しています
                if (value is int key)
                {
                    // 値と整列された表示名セットを更新する
                    this.RefreshIndexedDisplayNames(culture);
                    // IDs outside the map, and values that are not ints, fall through to the base
                    // converter, which for a string target gives the value's ToString text. An
                    // unknown ID therefore shows as its number.
                    if (null != this.indexedDisplayNames && this.indexedDisplayNames.ContainsKey(key))
                    {
                        return this.indexedDisplayNames[key]; // プロパティ欄に選択された文字列を表示

                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc />
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // プロパティ欄の文字列に対してキーを返却します。
            // プロパティ欄には文字列が入ってくるのでそれに一致する名称のキーを返します。
            if (value is string selectedName)
            {
                // 値と整列された表示名セットを更新する
                this.RefreshIndexedDisplayNames(culture);
                if (null != this.indexedDisplayNames)
                {
                    // A linear ordinal search where the first matching name wins. Duplicate names,
                    // such as the empty names of a null-culture build, resolve to whichever key is
                    // enumerated first. Text with no match goes to the base converter.
                    foreach (var pair in this.indexedDisplayNames)
                    {
                        if (StringHelper.CompareOrdinal(pair.Value, selectedName))
                        {
                            return pair.Key;
                        }
                    }
                }

            }
            return base.ConvertFrom(context, culture, value);
        }
        #endregion

        #region Auxiliary routines for TypeConverter
        /// <summary>
        /// 値と整列された表示名セットを更新する
        /// </summary>
        /// <param name="culture">文化圏情報</param>
        private void RefreshIndexedDisplayNames(CultureInfo culture)
        {
            // Captured before anything changes, so a missing map forces a build.
            var hasDisplayNamesCache = this.indexedDisplayNames != null;


            var isCultureDiffed = false;
            // A null culture is tracked as an empty tag. Alternating between GetStandardValues,
            // which passes null, and ConvertTo with a culture such as "ja-JP" therefore rebuilds
            // the map on each switch.
            var ietfLanguageTag = culture != null ? culture.IetfLanguageTag : string.Empty;
            if (!StringHelper.CompareOrdinal(this.prevIetfLanguageTag, ietfLanguageTag))
            {
                this.prevIetfLanguageTag = ietfLanguageTag;
                isCultureDiffed = true;
            }

            var isModelNumberDiffed = false;
            // Looked up on every refresh; a change of model number forces a rebuild.
            var machineParam = ServiceLocator.Instance.GetService<LmCore.Utility.ISharedEditingContextProvider>().GetCurrentMachineParameters();
            var modelNumber = machineParam.ModelNumber;
            // Both trackers are updated even when a rebuild is already due, so the next call
            // compares against this call's values.
            if (this.prevModelNumber != modelNumber)
            {
                this.prevModelNumber = modelNumber;
                isModelNumberDiffed = true;
            }

            if (!hasDisplayNamesCache || isCultureDiffed || isModelNumberDiffed)
            {
                this.indexedDisplayNames = this.BuildIndexedDisplayNames(culture);
            }
        }

        /// <summary>
        /// Starts at 0, so the first refresh also records the current model number.
        /// </summary>
        private uint prevModelNumber;
        #endregion
    }
}
