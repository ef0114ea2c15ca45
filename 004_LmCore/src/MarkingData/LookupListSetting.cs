/*
 * Owns a fixed set of string list items, created in the constructor, one per
 * Constants.Default.NumOfLookupListItems. Their IDs come from the individual or the common range,
 * depending on whether the parent is a RootFile. The static helpers map between IDs and zero-based
 * indexes: the individual range starts at StartRowIndexMin and the common range follows directly
 * after it, each NumOfLookupListItems long. ListItems and IsEmpty read the items from Settings
 * each time. For external data, serialization moves the items into serializedListItems and
 * deserialization merges them back, sorted by ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 文字列リスト設定クラスです。
    /// </summary>
    [Serializable]
    [LocalizedDisplayName( "RES_LookupList" )]
    [TargetFunctionLimits( FunctionLimitKeys.FLK_FEATURE_V1300_1 )]
    public class LookupListSetting : SettingBase
    {
        #region  フィールド
        
        /// <summary>
        /// Holds the items during external serialization; MergeDeserializedSettings resets it
        /// afterwards.
        /// </summary>
        private ArrayList serializedListItems;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// 文字列リスト設定用インスタンスは MarkingDataBase から生成してください。
        /// </summary>
        /// <param name="scope">
        /// このインスタンスが有効な範囲となる<see cref="MarkingDataBase"/>を指定します。
        /// </param>
        public LookupListSetting(MarkingDataBase scope)
            : base(scope, SettingType.LookupListSetting)
        {
            // Runs inside the constructor, so Parent is whatever the base constructor has set by
            // then.
            BuildStrings();
        }

        #endregion

        #region プロパティ (パブリック)
        
        /// <summary>
        /// 文字列リストのアイテムの一覧を取得します。
        /// </summary>
        [Browsable( false )]
        public IList<LookupListItem> ListItems
        {
            get
            {
                // Returns a new list on each read; adding to or removing from that list leaves the
                // setting unchanged.
                return Settings.OfType<LookupListItem>().ToList();
            }
        }

        /// <summary>
        /// 全てのアイテムの文字列が空であるか否かを示す値を取得します。
        /// </summary>
        [Browsable( false )]
        public bool IsEmpty
        {
            get
            {
                // All is true for an empty sequence, so a setting with no items also reports
                // empty; null Data counts as empty too.
                return this.ListItems.All( s => string.IsNullOrEmpty( s.Data ) );
            }
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// この設定値のコピーを作成して返します。
        /// </summary>
        /// <returns>この設定値のコピー。</returns>
        public override object Clone()
        {
            return (LookupListSetting)base.Clone();
        }

        [OnDeserialized]
        private void OnDeserialized( StreamingContext context )
        {
            SetInnerSettingsOwner( this );

            // The owner reset happens on every deserialization; the merge happens only for
            // external data.
            if ( DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context) )
            {
                this.MergeDeserializedSettings();
            }
        }

        [OnSerializing]
        protected void OnSerializing( StreamingContext context )
        {
            if ( SerializationUsage.ExternalData == context.ConvertToUsage() )
            {
                // Items are moved into the buffer, and the owner link is cleared, only when
                // writing external data.
                this.serializedListItems
                    = SerializationHelper.DetachSerializingDataFrom<LookupListItem>(
                        this, this.InnerSettings, null );

                SetInnerSettingsOwner( null );
            }
        }

        private void MergeDeserializedSettings()
        {
            if ( null != this.InnerSettings )
            {
                bool hasRows = SerializationHelper.HasSerializedData( this.serializedListItems );

                if ( hasRows )
                {
                    var listItems = this.InnerSettings.OfType<LookupListItem>().ToList();
                    listItems.AddRange(
                        SerializationHelper.GetDeserializedDataFrom<LookupListItem>(
                            this.serializedListItems ) );

                    // Sorted by ascending ID; items with equal IDs are all kept, but their order
                    // among themselves is not fixed because List.Sort is not stable.
                    listItems.Sort( ( x, y ) => x.ID - y.ID );

                	// A separate list is taken because removing items while enumerating
                	// InnerSettings itself could invalidate the enumeration.
                	var innerSettings = InnerSettings.OfType<LookupListItem>().ToList();
                	foreach ( var setting in innerSettings )
                	{
                		Remove( setting );
                	}

                	// Existing and loaded items are attached as one sorted list after the old
                	// entries are removed.
                	SerializationHelper.AttachDeserializedDataTo<SettingBase>(
                        this, this.InnerSettings, listItems );
                }
            }

            // Runs on every path, including when InnerSettings is null or no rows were loaded, so
            // the buffer is reset whether or not a merge took place.
            SerializationHelper.ResetDeserializedData( ref this.serializedListItems );
        }
        #endregion

        #region 文字列リストのアイテムのIDの採番範囲定数

        /// <summary>
        /// 指定されたIDが採番対象かどうかを返します。
        /// </summary>
        /// <param name="id">判定するID。</param>
        /// <param name="isCommon">
        /// 判定するIDの採番範囲を指定します。
        /// 共通行の場合は真を指定してください。
        /// </param>
        /// <returns>
        /// 指定されたIDが採番対象である場合は真、そうでない場合は偽。
        /// </returns>
        public static bool ContainsRowIndex( int id, bool isCommon )
        {
            int min = LookupListSetting.GetFirstRowIndex( isCommon );
            int max = GetLastRowIndex( isCommon );

            // Inclusive at both ends: with StartRowIndexMin 1 and 10 items, common IDs 11 through
            // 20 pass and 21 fails.
            return ( ( min <= id ) && ( id <= max ) );
        }

        /// <summary>
        /// 文字列リストのアイテムのIDをインデックス番号に変換します。
        /// </summary>
        /// <param name="id">文字列リストのアイテムのID</param>
        /// <returns>IDに対応するインデックス番号</returns>
        public static int ConvertIdToIndex(int id)
        {
            int firstIdx1 = GetFirstRowIndex( false );
            int firstIdx2 = GetFirstRowIndex( true );

            // No range check is made: with the same numbers, ID 15 gives 15 - 11 = 4 and ID 3
            // gives 3 - 1 = 2, while an ID below StartRowIndexMin yields a negative index.
            int index = (id < firstIdx2) ? id - firstIdx1 : id - firstIdx2;

            return index;
        }

        /// <summary>
        /// 文字列リストのアイテムのインデックス番号をIDに変換します。
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <param name="isCommon">共通行ならtrue</param>
        /// <returns>インデックスに対応する文字列リストのアイテムのID</returns>
        public static int ConvertIndexToId( int index , bool isCommon )
        {
            int firstIdx1 = LookupListSetting.GetFirstRowIndex( false );
            int firstIdx2 = LookupListSetting.GetFirstRowIndex( true );

            // Inverse of ConvertIdToIndex: index 4 with isCommon true gives 4 + 11 = 15.
            int id = index + ( isCommon ? firstIdx2 : firstIdx1 );

            return id;
        }

        /// <summary>
        /// 文字列リストのアイテムのIDの最初のインデックス番号を取得します。
        /// </summary>
        /// <remarks>
        /// 個別/共通は、コントロール内で連続している番号とします。
        /// </remarks>
        /// <param name="isCommon">
        /// 判定するIDの採番範囲を指定します。
        /// 共通行の場合は真を指定してください。
        /// </param>
        /// <returns>
        /// 文字列リストのアイテムのIDの最初のインデックス番号。
        /// </returns>
        public static int GetFirstRowIndex( bool isCommon )
        {
            var startIdx1 = Constants.Default.StartRowIndexMin;
            // The common range begins right after the last individual ID, so the two ranges do not
            // overlap.
            var startIdx2 = startIdx1 + Constants.Default.NumOfLookupListItems;

            var index = isCommon ? startIdx2 : startIdx1;

            return index;
        }

        /// <summary>
        /// 文字列リストのアイテムのIDの最終のインデックス番号を取得します。
        /// </summary>
        /// <param name="isCommon">
        /// 判定するIDの採番範囲を指定します。
        /// 共通行の場合は真を指定してください。
        /// </param>
        /// <returns>
        /// 文字列リストのアイテムのIDの最終のインデックス番号。
        /// </returns>
        public static int GetLastRowIndex( bool isCommon )
        {
            int min = GetFirstRowIndex( isCommon );
            // The last ID is the first plus the count minus one: 11 + 10 - 1 = 20 for the common
            // range.
            int max = min + Constants.Default.NumOfLookupListItems - 1;

            return max;
        }
        #endregion

        #region 制御メソッド
        /// <summary>
        /// 文字列リストのアイテムの全ての文字列情報をクリアします。
        /// </summary>
        public void Clear()
        {
            foreach ( LookupListItem item in this.ListItems )
            {
                // Each assignment goes through the item's setter, so only items whose Data was not
                // already empty raise a change.
                item.Data = string.Empty;
            }
        }
        #endregion

        #region プライベート メソッド
        /// <summary>
        /// 文字列リストのアイテム情報を作成します。
        /// </summary>
        private void BuildStrings()
        {
            var isFile = ( this.Parent is RootFile );

            for ( int i = 0, maxIndex = Constants.Default.NumOfLookupListItems; maxIndex > i; ++i )
            {
                // Index i runs from 0 to NumOfLookupListItems - 1, giving consecutive IDs within
                // one range.
                var id = ConvertIndexToId( i, isFile );
                this.Add( new LookupListItem(this) { ID = id, Data = string.Empty } );
            }
        }
        #endregion
    }
}
