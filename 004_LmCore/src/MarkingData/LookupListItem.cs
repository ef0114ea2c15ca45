/*
 * Holds one entry of a string list: an integer ID, a Data string and a cached interpretation of
 * Data obtained from IFuncCharInterpretationProvider. Changes to either property pass through a
 * local SetPropertyValue that skips equal values. When a Data change reaches
 * InternalRaisePropertyChanged, the cache is rebuilt before the event goes on to the base. The
 * cache is not serialized, so GetFuncCharInterpretedResults rebuilds it on first use after
 * loading. Serialization hooks call SetInnerSettingsOwner with null before external writes and
 * with this after any read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 文字列リストのアイテムを表すクラスです。
    /// </summary>
    [Serializable]
    [TypeConverter( typeof( SortedPropertyConverter ) )]
    [LmCore.Utility.TargetFunctionLimits( FunctionLimitKeys.FLK_FEATURE_V1300_1 )]
    public class LookupListItem : SettingBase, IFunctionTextHandler, IFunctionTextInterpretable
    {
        #region fields

        /// <summary>
        /// Marked NonSerialized, so it is null after deserialization until rebuilt.
        /// </summary>
        [NonSerialized]
        private FuncCharInterpretedResults _funcCharInterpretedResults;
        #endregion

        #region constructs

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="scope">マーキングデータ</param>
        public LookupListItem( MarkingDataBase scope ) : base( scope, SettingType.LookupListItem )
        {

        }
        #endregion

        #region プロパティ

        /// <summary>
        /// IDを取得または設定します。
        /// </summary>
        [Browsable( false )]
        public int ID
        {
            get
            {
                return id;
            }

            set
            {
                this.SetPropertyValue( value, ref id, "ID" );
            }
        }
        /// <summary>
        /// -1 marks an item not yet numbered; LookupListSetting assigns IDs from its row ranges
        /// when it builds items.
        /// </summary>
        private int id = -1;

        #region ファンクションテキスト(パブリック)

        /// <summary>
        /// ファンクションテキストを取得または設定します。
        /// </summary>
        [TypeConverter( typeof( FunctionTextConverter ) )]
        [StringLengthEx( "LookupListCharMax" )]
        [TextValidation]
        public string Data
        {
            get
            {
                return this.data;
            }

            set
            {
                this.SetPropertyValue( value, ref this.data, "Data" );
            }
        }
        /// <summary>
        /// Starts as an empty string, so a new item already counts as empty in
        /// LookupListSetting.IsEmpty.
        /// </summary>
        private string data = string.Empty;

        /// <summary>
        /// ファンクションテキストのエラー文言を取得します。
        /// </summary>
        [Browsable( false )]
        public string TextErrors
        {
            get
            {
                // Every read throws; Browsable(false) keeps the grid from reading it.
                throw new InvalidOperationException( "Obsoleted." );
            }
        }

        private void SetPropertyValue<T>( T value , ref T field, string propertyName )
        {
            // EqualityComparer<T>.Default compares strings by value, so assigning the same text
            // again raises nothing and leaves the cached interpretation as it is.
            if ( EqualityComparer<T>.Default.Equals( value, field ) )
            {
                return;
            }

            field = value;
            this.RaisePropertyChanged( propertyName );
        }
        #endregion

        #endregion

        #region パブリック メソッド
        /// <summary>
        /// 文字列リストのアイテムの文字列表示を返します。
        /// </summary>
        /// <returns>文字列リストのアイテムのサマリー文字列表示</returns>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// 文字列リストのアイテムのコピーを作成して返します。
        /// </summary>
        /// <returns>文字列リストのアイテムのコピー。</returns>
        public override object Clone()
        {
            // The cast requires base.Clone to return a LookupListItem; otherwise it throws
            // InvalidCastException.
            var cloned = ( LookupListItem ) base.Clone();

            return cloned;
        }

        [OnDeserialized]
        private void OnDeserialized( StreamingContext context )
        {
            SetInnerSettingsOwner( this );
        }

        [OnSerializing]
        private void OnSerializing( StreamingContext context )
        {
            // Only external-data serialization clears the owner; other usages keep it.
            if ( SerializationUsage.ExternalData == context.ConvertToUsage() )
            {
                SetInnerSettingsOwner( null );
            }
        }

        /// <summary>
        /// 編集画面で入力される可能性のあるテキストの中で改行がキャンセルされるべきか否かを示す値を返します。
        /// </summary>
        public bool IsAcceptsReturnForEdit()
        {
            // A constant false, whatever Data holds.
            return false;
        }

        /// <summary>
        /// 変更通知を発行する。
        /// </summary>
        protected override void InternalRaisePropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // The name is compared ordinally; ID changes pass through without touching the cache.
            if ( StringHelper.CompareOrdinal( e.PropertyName, "Data" ) )
            {
                this.UpdateFuncCharInterpretedResults();
            }

            // Runs after the cache update, so code reached through the base call sees the results
            // for the new Data.
            base.InternalRaisePropertyChanged( sender, e );
        }

        /// <summary>
        /// ファンクションテキストの解析結果を取得する。
        /// </summary>
        /// <returns>ファンクションテキストの解析結果</returns>
        public FuncCharInterpretedResults GetFuncCharInterpretedResults()
        {
            // Null after construction or deserialization; the first call fills it.
            if ( null == _funcCharInterpretedResults )
            {
                this.UpdateFuncCharInterpretedResults();
            }

            return _funcCharInterpretedResults;
        }

        /// <summary>
        /// ファンクションテキストの解析結果を更新する。
        /// </summary>
        public void UpdateFuncCharInterpretedResults()
        {
            var funcCharInterpretationProvider = ServiceLocator.Instance.GetService<IFuncCharInterpretationProvider>();

            // Needs the provider registered in ServiceLocator; the result replaces the whole
            // cache.
            _funcCharInterpretedResults = funcCharInterpretationProvider.InterpretFuncChar(this.Data);
        }
        #endregion
    }
}
