/*
 * Models serial-port settings: baud rate, a fixed 8-bit data length, parity, stop bits, port
 * purpose, delimiter and checksum. Most setters raise change notifications. Each notification that
 * passes through InternalRaisePropertyChanged is recorded by name while canResist is true.
 * canResist is false after construction and becomes true after deserialization or when a caller
 * sets it. Overrided and ChangedProperty expose that record. IsRebooted compares the port purpose
 * with a separately held comparison value. Choosing the code-reader purpose forces the checksum
 * off and the delimiter to CR.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// RS232C通信設定のModelをあらわすクラスです.
    /// </summary>
    [TypeConverter(typeof(RS232CSettingConverter))]
    [LocalizedDisplayName("RS232CSettingName")]
    [Serializable]
    public class RS232CSetting : SettingBase, IChagedProperty
    {
        /// <summary>
        /// 表示順序を表す列挙値です.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>通信ポート使用先の表示順序</summary>
            UsePurpose,

            /// <summary>ボーレートの表示順序</summary>
            BaudRate,

            /// <summary>データ長の表示順序</summary>
            DataLength,

            /// <summary>パリティの表示順序</summary>
            Parity,

            /// <summary>ストップビットの表示順序</summary>
            StopBits,

            /// <summary>チェックサムの表示順序</summary>
            CheckSum,

            /// <summary>デリミタの表示順序</summary>
            Delimiter,
        }

        /// <summary>
        /// ボーレートを表す値です.
        /// </summary>
        private BaudRateType baudRate;

        /// <summary>
        /// データ長（ビット）を表す値です.
        /// </summary>
        private int dataLength;

        /// <summary>
        /// パリティを表す値です.
        /// </summary>
        private ParityType parity;

        /// <summary>
        /// ストップビットを表す値です.
        /// </summary>
        private StopBitsType stopBits;

        /// <summary>
        /// 設定された変更を保持したリスト
        /// </summary>
        [NonSerialized]
        private List<string> changedProperty = new List<string>();

        /// <summary>
        /// 設定された項目の保持が可能か
        /// </summary>
        [NonSerialized]
        private bool canResist;

        /// <summary>
        /// 通信ポート使用目的.
        /// </summary>
        private RS232CPortUsePurpsoe usePurpose;

        /// <summary>
        /// 通信ポート使用目的  上書き比較用.
        /// </summary>
        private RS232CPortUsePurpsoe usePurposeForCompair;

        /// <summary>
        /// デリミタ.
        /// </summary>
        private DelimiterType delimiter;

        /// <summary>
        /// チェックサムの有無を表す値です.
        /// </summary>
        private bool checkSum;

        /// <summary>
        /// Initializes a new instance of the <see cref="RS232CSetting" /> class.
        /// 新しいインスタンスを初期化します.
        /// </summary>
        /// <param name="scope">スコープ</param>
        internal RS232CSetting(MarkingDataBase scope)
            : base(scope, SettingType.RS232CSetting)
        {
            // Defaults are 9600 baud, 8 data bits, no parity, one stop bit, command-control
            // purpose, CR delimiter and no checksum.
            this.baudRate = BaudRateType.Rate9600;
            this.dataLength = 8;
            this.parity = ParityType.None;
            this.stopBits = StopBitsType.Stop1;
            this.usePurpose = RS232CPortUsePurpsoe.FOR_COMMAND_CONTROL;
            // The comparison copy starts equal to the purpose, so IsRebooted returns false until
            // UsePurpose changes.
            this.usePurposeForCompair = this.usePurpose;
            this.delimiter = DelimiterType.CR;
            this.checkSum = false;
        }

        /// <summary>
        /// プロパティが書き換えられたか
        /// </summary>
        [Browsable(false)]
        public bool Overrided
        {
            get
            {
                // Becomes true once any name has been recorded. Recording needs canResist, so a
                // newly constructed object reports false until tracking is switched on and a
                // notification follows.
                return this.changedProperty.Count != 0;
            }
        }

        /// <summary>
        /// 設定されたプロパティを取得します
        /// </summary>
        [Browsable(false)]
        public List<string> ChangedProperty
        {
            get
            {
                // Returns the live list, not a copy, so a caller that clears or edits it also
                // changes what Overrided reports.
                return this.changedProperty;
            }
        }

        /// <summary>
        /// 設定された項目の保持が可能か
        /// </summary>
        [Browsable(false)]
        public bool CanResist
        {
            get
            {
                return this.canResist;
            }

            set
            {
                // Affects only names recorded afterwards; switching it off does not clear names
                // already held.
                this.canResist = value;
            }
        }

        /// <summary>
        /// Gets or sets ボーレート.
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.BaudRate)]
        [LocalizedDisplayName("ConstBaudRateName")]
        [LocalizedDescription("")]
        public BaudRateType BaudRate
        {
            get { return this.baudRate; }
            // There is no equality check, so setting the same rate again still raises a
            // notification and, with tracking on, records BaudRate.
            set { this.baudRate = value; this.RaisePropertyChanged("BaudRate"); }
        }

        /// <summary>
        /// Gets データ長（ビット）.
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.DataLength)]
        [LocalizedDisplayName("ConstDataLengthName")]
        [LocalizedDescription("")]
        public int DataLength
        {
            get { return this.dataLength; }
            // The setter is private and the property is marked ReadOnly; nothing in this class
            // changes the value after the constructor sets 8.
            private set { this.dataLength = value; this.RaisePropertyChanged("DataLength"); }
        }

        /// <summary>
        /// Gets or sets パリティ.
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.Parity)]
        [LocalizedDisplayName("ConstParityName")]
        [LocalizedDescription("")]
        public ParityType Parity
        {
            get { return this.parity; }
            set { this.parity = value; this.RaisePropertyChanged("Parity"); }
        }

        /// <summary>
        /// Gets or sets ストップビット.
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.StopBits)]
        [LocalizedDisplayName("ConstStopBitsName")]
        [LocalizedDescription("")]
        public StopBitsType StopBits
        {
            get { return this.stopBits; }
            set { this.stopBits = value; this.RaisePropertyChanged("StopBits"); }
        }

        /// <summary>
        /// Gets or sets 通信ポート使用目的.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.UsePurpose)]
        [LocalizedDisplayName("RS232CPortUsePurpsoe")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_CODEREADER)]
        public RS232CPortUsePurpsoe UsePurpose
        {
            get { return this.usePurpose; }
            set
            {
                this.usePurpose = value;
                // The purpose notification is raised before the code-reader adjustments, so
                // listeners see UsePurpose change first and then the checksum and delimiter
                // changes.
                this.RaisePropertyChanged("UsePurpose");

                if (this.usePurpose == RS232CPortUsePurpsoe.FOR_CODE_READER)
                {
                    // Code-reader use turns the checksum off through DisplayedCheckSum, which also
                    // sets CheckSum, and resets the delimiter to CR. Each of these raises its own
                    // notification, so with tracking on these names can be recorded alongside
                    // UsePurpose.
                    this.DisplayedCheckSum = DisplayedCheckSum.Disable;
                    this.Delimiter = DelimiterType.CR;
                }
            }
        }

        /// <summary>
        /// Gets or sets 通信ポート使用目的  上書き比較用.
        /// </summary>
        [Browsable(false)]
        public RS232CPortUsePurpsoe UsePurposeForCompair
        {
            get { return this.usePurposeForCompair; }
            // A plain write with no notification. Assigning the current purpose here makes
            // IsRebooted return false again.
            set { this.usePurposeForCompair = value; }
        }

        /// <summary>
        /// Gets or sets デリミタ.
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.Delimiter)]
        [LocalizedDisplayName("DelimiterName")]
        [LocalizedDescription("")]
        public DelimiterType Delimiter
        {
            get { return this.delimiter; }
            set { this.delimiter = value; this.RaisePropertyChanged("Delimiter"); }
        }

        /// <summary>
        /// Gets チェックサム.
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.CheckSum)]
        [LocalizedDisplayName("CheckSumName")]
        [LocalizedDescription("")]
        [Browsable(false)]
        public bool CheckSum
        {
            get { return this.checkSum; }
            // Hidden from display and privately set; in this class it is changed only through
            // DisplayedCheckSum.
            private set { this.checkSum = value; this.RaisePropertyChanged("CheckSum"); }
        }

        /// <summary>
        /// Gets or sets 表示用チェックサム.
        /// </summary>
        [LocalizedCategoryName("CommunicationCat")]
        [PropertyOrder((int)DisplayOrder.CheckSum)]
        [LocalizedDisplayName("CheckSumName")]
        [LocalizedDescription("")]
        public DisplayedCheckSum DisplayedCheckSum
        {
            // Maps the bool onto the display enum: true gives Enable and false gives Disable.
            get { return this.checkSum ? DisplayedCheckSum.Enable : DisplayedCheckSum.Disable; }
            // Any value other than Enable turns the checksum off. The CheckSum notification is
            // raised first, then DisplayedCheckSum.
            set { this.CheckSum = (value == DisplayedCheckSum.Enable) ? true : false; this.RaisePropertyChanged("DisplayedCheckSum"); }
        }

        /// <summary>文字列で表します.</summary>
        /// <returns>空の文字列を表す<see cref="System.String"/>.</returns>
        public override string ToString()
        {
            // Because the result is empty, anything that labels the object through ToString shows
            // no text for it.
            return string.Empty;
        }

        /// <summary>
        /// プロパティ変更通知の発火を行います（操作系によらず常に発火）.
        /// </summary>
        /// <param name="sender">イベントの発信元</param>
        /// <param name="e">プロパティのイベント状態を格納しているイベントデータ</param>
        protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is recorded before the base call, so the list already contains it when
            // listeners receive the event.
            this.ResistName(e.PropertyName);
            base.InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// 変更された項目をリストへ保持する
        /// </summary>
        /// <param name="name">変更された項目の名前</param>
        private void ResistName(string name)
        {
            // Each name is kept once, in the order of its first change. Repeats, and any change
            // made while canResist is false, are ignored.
            if (this.canResist && !this.changedProperty.Contains(name))
            {
                this.changedProperty.Add(name);
            }
        }

        /// <summary>
        /// 再起動が必要か
        /// </summary>
        /// <returns>再起動が必要ならTrue</returns>
        public bool IsRebooted()
        {
            // True when the purpose differs from the comparison copy. For example, a copy of
            // FOR_COMMAND_CONTROL with a current value of FOR_CODE_READER gives true.
            return !(this.usePurpose == this.usePurposeForCompair);
        }

        /// <summary>
        /// 逆シリアル化した後の処理.
        /// </summary>
        /// <param name="context">ストリーミングコンテキスト構造体</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // changedProperty is NonSerialized, and deserialization runs neither the constructor
            // nor field initializers, so the list must be created again here. Tracking is then
            // switched on so that later edits to a loaded setting are recorded.
            this.changedProperty = new List<string>();
            this.canResist = true;
        }
    }
}
