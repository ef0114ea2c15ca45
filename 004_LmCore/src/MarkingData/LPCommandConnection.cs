/*
 * Holds the LP-V series command settings of one scope: start-code use, response-command mode,
 * three response codes, text encoding and control-character input options. Each setter raises a
 * change notification, and the InternalRaisePropertyChanged override records each changed property
 * name once, but only while CanResist is true. Encoding and control-character options are stored
 * as int fields marked OptionalField. OnDeserializing sets their defaults before the stream is
 * read, so data written before they existed still loads with ShiftJIS and 0. OnDeserialized then
 * normalises the stored encoding, creates a fresh change list and turns tracking on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 通信設定におけるLP-Vシリーズコマンド
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SortedPropertyConverter))]
    [LocalizedDisplayName( "LPCommandName" )]
    public class LPCommandConnection : SettingBase, IChagedProperty
    {
        /// <summary>
        /// 表示順序
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// Members take values 0 to 6 and are cast to int for the PropertyOrder attributes,
            /// which sets the order of the properties below.
            /// </summary>
            StartCodeExistence,
            ResponseCommandSkipType,
            NormalResponse,
            AbnormalResponse,
            ReadingResponse,
            Encoding,
            CtrlCharsInputOptions
        }

        /// <summary>
        /// スタートコード有無
        /// </summary>
        StartCodeExistence startCodeExistence;
        /// <summary>
        /// 戻りコマンド出力（応答コマンドの返信方式）
        /// </summary>
        ResponseCommandSkipType responseCommandSkipType;
        /// <summary>
        /// 正常応答
        /// </summary>
        int normalResponse = 0x41;
        /// <summary>
        /// 異常応答
        /// </summary>
        int abnormalResponse = 0x45;
        /// <summary>
        /// 参照応答
        /// </summary>
        int readingResponse = 0x41;

        // Deserialize時、存在しなかった時 ==> 既定値で生成する
        [OptionalField]
        int encoding = Convert.ToInt32( CommandEncodingOptions.ShiftJIS );

        // Deserialize時、存在しなかった時 ==> 既定値で生成する
        [OptionalField]
        int ctrlCharsInputOptions = 0;

        /// <summary>
        /// デリミタ
        /// </summary>
        [Obsolete( "RS232CSettingを使え" , true )]
        DelimiterType delimiter;
        /// <summary>
        /// チェックサム有無
        /// </summary>
        [Obsolete( "RS232CSettingを使え" , true )]
        bool checkSum;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scope">ラベルデータ</param>
        public LPCommandConnection( MarkingDataBase scope )
            : base( scope , SettingType.LPCommandConnection )
        {
        }

        #region Properties
        /// <summary>
        /// スタートコード有無
        /// </summary>
        [LocalizedDisplayName( "StartCodeExistenceName" )]
        [PropertyOrder( (int)DisplayOrder.StartCodeExistence )]
        public StartCodeExistence StartCodeExistence
        {
            get
            {
                return startCodeExistence;
            }
            set
            {
                // Like every setter here, there is no equality check: assigning the same value
                // still raises and, while canResist is true, records the name.
                startCodeExistence = value;
                RaisePropertyChanged( "StartCodeExistence" );
            }
        }

        /// <summary>
        /// 戻りコマンド出力（応答コマンドの返信方式）
        /// </summary>
        [LocalizedDisplayName( "ResponseCommandSkipTypeName" )]
        [PropertyOrder( (int)DisplayOrder.ResponseCommandSkipType )]
        public ResponseCommandSkipType ResponseCommandSkipType
        {
            get
            {
                return responseCommandSkipType;
            }
            set
            {
                responseCommandSkipType = value;
                RaisePropertyChanged( "ResponseCommandSkipType" );
            }
        }

        /// <summary>
        /// 正常応答
        /// </summary>
        [TypeConverter( typeof( SubCommandConverter ) )]
        [ShiftableRange( "ResponseCodeMin" , "ResponseCodeMax" )]
        [LocalizedDisplayName( "NormalResponseName" )]
        [PropertyOrder( (int)DisplayOrder.NormalResponse )]
        public int NormalResponse
        {
            get
            {
                return normalResponse;
            }
            set
            {
                // The stored value itself is not checked in the setter; the value range comes from
                // the ShiftableRange attribute, which names "ResponseCodeMin" and
                // "ResponseCodeMax".
                normalResponse = value;
                RaisePropertyChanged( "NormalResponse" );
            }
        }

        /// <summary>
        /// 異常応答
        /// </summary>
        [TypeConverter( typeof( SubCommandConverter ) )]
        [ShiftableRange( "ResponseCodeMin" , "ResponseCodeMax" )]
        [LocalizedDisplayName( "AbnormalResponseName" )]
        [PropertyOrder( (int)DisplayOrder.AbnormalResponse )]
        public int AbnormalResponse
        {
            get
            {
                return abnormalResponse;
            }
            set
            {
                abnormalResponse = value;
                RaisePropertyChanged( "AbnormalResponse" );
            }
        }

        /// <summary>
        /// 参照応答
        /// </summary>
        [TypeConverter( typeof( SubCommandConverter ) )]
        [ShiftableRange( "ResponseCodeMin" , "ResponseCodeMax" )]
        [LocalizedDisplayName( "ReadingResponseName" )]
        [PropertyOrder( (int)DisplayOrder.ReadingResponse )]
        public int ReadingResponse
        {
            get
            {
                return readingResponse;
            }
            set
            {
                readingResponse = value;
                RaisePropertyChanged( "ReadingResponse" );
            }
        }

        /// <summary>
        /// 入出力コマンドのテキストエンコード方式
        /// </summary>
        [PropertyOrder( (int)DisplayOrder.Encoding )]
        [LocalizedDisplayName( "RES_CommandEncoding" )]
        [LocalizedDescription( "" )]
        [TargetFunctionLimits( FunctionLimitKeys.FLK_FEATURE_V1400_1 )]
        public CommandEncodingOptions Encoding
        {
            get
            {
                // The field holds the enum's integer value and is turned back into a
                // CommandEncodingOptions through ConvertToEnum, with ShiftJIS passed as the
                // default argument.
                return this.encoding.ConvertToEnum( CommandEncodingOptions.ShiftJIS );
            }
            set
            {
                // Convert.ToInt32 stores the enum's underlying integer, so the field keeps that
                // number instead of the enum type.
                this.encoding = Convert.ToInt32( value );
                RaisePropertyChanged( "Encoding" );
            }
        }

        /// <summary>
        /// 入出力コマンドに制御文字を入力できるかどうか
        /// </summary>                    
        [PropertyOrder( (int)DisplayOrder.CtrlCharsInputOptions )]
        [LocalizedDisplayName( "RES_ControlCodesSettingName" )]
        [LocalizedDescription( "" )]
        [TargetFunctionLimits( FunctionLimitKeys.FLK_FEATURE_V1400_1 )]
        [TypeConverter( typeof( NonExpandableTypeConverter ) )]
        public int CtrlCharsInputOptions
        {
            get
            {
                return this.ctrlCharsInputOptions;
            }
            set
            {
                // Stored as given, with no masking against DefinedCtrlCharsInputOptions in this
                // setter.
                this.ctrlCharsInputOptions = value;
                RaisePropertyChanged( "CtrlCharsInputOptions" );
            }
        }

        /// <summary>
        /// コントロール文字入力ビットが定義されている範囲
        /// </summary>
        internal static readonly int DefinedCtrlCharsInputOptions = 3;

        #endregion

        #region 変更状態の確認

        /// <summary>
        /// オーバーライドされているか
        /// </summary>
        [Browsable( false )]
        public bool Overrided
        {
            get
            {
                // True once any property name has been recorded; stays false for a newly
                // constructed object because canResist starts false.
                return this.changedProperty.Count != 0;
            }
        }

        /// <summary>
        /// オーバーライドされているか
        /// </summary>
        [Browsable( false )]
        public List<string> ChangedProperty
        {
            get
            {
                // The live list is returned, not a copy, so clearing it from outside resets
                // Overrided.
                return this.changedProperty;
            }
        }

        /// <summary>
        /// レジストセーブが必要か否か
        /// </summary>
        [NonSerialized]
        private bool canResist = false;
        /// <summary>
        /// レジストセーブが必要か否か
        /// </summary>
        [Browsable( false )]
        public bool CanResist
        {
            get
            {
                return this.canResist;
            }
            set
            {
                // Controls whether ResistName records names; OnDeserialized sets it true.
                this.canResist = value;
            }
        }

        /// <summary>
        /// 変更されたプロパティを記憶する
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();
        /// <summary>
        /// 原点変更可能なプロパティの場合は変更されたことを記憶します。
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">引数</param>
        protected override void InternalRaisePropertyChanged( object sender ,
            PropertyChangedEventArgs e )
        {
            // Recording happens before the base raises the event, so handlers already find this
            // name in ChangedProperty.
            this.ResistName( e.PropertyName );

            base.InternalRaisePropertyChanged( sender , e );
        }
        /// <summary>
        /// 上書きリストに追加する
        /// </summary>
        /// <param name="name"></param>
        private void ResistName( string name )
        {
            // Duplicate names are ignored, so changing NormalResponse three times leaves one
            // entry.
            if ( this.canResist && !this.changedProperty.Contains( name ) )
            {
                this.changedProperty.Add( name );
            }
        }
        #endregion

        #region シリアライズ, Newメソッド
        /// <summary>
        /// Field initializers do not run during deserialization, so the defaults for the two
        /// optional fields are set here. Values present in the stream overwrite them; in older data
        /// without these fields they stay ShiftJIS and 0.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing( StreamingContext context )
        {
            encoding = Convert.ToInt32( CommandEncodingOptions.ShiftJIS );
            ctrlCharsInputOptions = 0;
        }
        /// <summary>
        /// 新規生成
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized( StreamingContext context )
        {
            // The loaded int goes through ConvertToEnum and back, with ShiftJIS passed as the
            // default argument, before being stored again.
            encoding = Convert.ToInt32( encoding.ConvertToEnum( CommandEncodingOptions.ShiftJIS ) );
            // changedProperty is NonSerialized and would be null after loading, so a new empty
            // list is created before tracking starts.
            changedProperty = new List<string>();

            // Property changes made after loading are recorded from now on; freshly constructed
            // objects keep tracking off.
            this.canResist = true;
        }
        #endregion
    }
}
