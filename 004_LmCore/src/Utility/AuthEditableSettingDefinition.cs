/*
 * Holds one entry of the authorization-editable settings table: an ID, a display order, browse and
 * edit flags, a target type, a property name, and resource keys that become display names when
 * requested. The target type is resolved once, in the internal constructor, from a short class
 * name.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace LmCore.Utility
{
    /// <summary>
    /// 認証設定対象定義クラス
    /// </summary>
    public class AuthEditableSettingDefinition
    {
        #region static 変数

        /// <summary>キャッシュ済みクラスタイプ</summary>
        private static readonly Dictionary<string, Type> CachedClassTypes = new Dictionary<string, Type>(StringComparer.Ordinal);
        #endregion // static 変数


        #region 変数
        /// <summary>カテゴリのリソースキー</summary>
        private readonly string _categoryResourceKey;

        /// <summary>プロパティのリソースキー</summary>
        private readonly string[] _propertyResourceKeys;
        #endregion // 変数


        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal AuthEditableSettingDefinition(uint unifiedId, int displayOrder, bool hasBrowsability, bool hasEditability,
                                               string className, string propertyName,
                                               string categoryResourceKey, string[] propertyResourceKeys)
        {
            this.UnifiedId = unifiedId;
            this.DisplayOrder = displayOrder;
            this.HasBrowsability = hasBrowsability;
            this.HasEditability = hasEditability;
            // The short name gets the LmCore.MarkingData prefix and is resolved with Type.GetType
            // in non-throwing mode, so an unknown name gives a null ClassType instead of an
            // exception; CachedClassTypes is keyed by that full name.
            this.ClassType = CachedClassTypes.GetOrAdd(@"LmCore.MarkingData." + className, k => Type.GetType(k, false));
            this.PropertyName = propertyName;
            this._categoryResourceKey = categoryResourceKey;
            // A null array becomes empty and null or empty keys are dropped, e.g. {"A", "", null,
            // "B"} becomes {"A", "B"}, so GetPropertyDisplayName receives only usable keys.
            this._propertyResourceKeys = (propertyResourceKeys ?? new string[] { }).Where(k => !string.IsNullOrEmpty(k)).ToArray() ?? new string[] { };
        }
        #endregion // コンストラクタ


        #region プロパティ

        /// <summary>統一ID</summary>
        public uint UnifiedId { get; private set; }

        /// <summary>表示順</summary>
        public int DisplayOrder { get; private set; }

        /// <summary>ブラウズ可能かどうか</summary>
        public bool HasBrowsability { get; private set; }

        /// <summary>編集できるかどうか</summary>
        public bool HasEditability { get; private set; }

        /// <summary>クラス名</summary>
        public string ClassName
        {
            get
            {
                // When the type could not be resolved this returns an empty string rather than
                // null.
                return null != this.ClassType ? this.ClassType.Name : string.Empty;
            }
        }

        /// <summary>クラスタイプ</summary>
        public Type ClassType { get; private set; }

        /// <summary>プロパティ名</summary>
        public string PropertyName { get; private set; }
        #endregion // プロパティ


        #region 関数

        /// <summary>
        /// カテゴリの表示名取得
        /// </summary>
        public string GetCategoryDisplayName()
        {
            // The category has a single resource key, whereas the property name may be built from
            // several keys.
            return LocalizedCategoryNameAttribute.ConvertToDisplayName(this._categoryResourceKey, false);
        }

        /// <summary>
        /// プロパティの表示名取得
        /// </summary>
        public string GetPropertyDisplayName()
        {
            return LocalizedDisplayNameAttribute.ConvertToDisplayName(this._propertyResourceKeys);
        }
        #endregion // 関数
    }
}
