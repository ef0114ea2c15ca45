/*
 * Wraps one terminal entry for display: a TerminalKey selects which value to read from a
 * TerminalOutput, and an optional bit index narrows that value to one bit. Every public
 * constructor chains into the private one, which fixes the ID, display name, terminal type and
 * simulatability once. If the key's function-limit attribute reports it as limited, the name
 * becomes the CounterValue display name, the type becomes Unused and simulation is disabled. After
 * that, Update reads the live value into Status, Reset puts Status back to null, and DisplayStatus
 * turns the three Status states into text, preferring the special ON/OFF wording when it was
 * supplied.
 */
using LmCore.MarkerUnitInfo;
using LmCore.Utility;
using LmData.Properties;

namespace Navi.ViewModels
{
    /// <summary>
    /// 端子画像の情報を管理するViewModel
    /// </summary>
    public class TerminalViewModel : ViewModelBase
    {
        #region Private Members

        #region Properties

        /// <summary>
        /// 端子のID
        /// </summary>
        private string _id = string.Empty;
        /// <summary>
        /// 端子の名称
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// 端子の現在値
        /// nullの場合はその他(予約端子で使用)
        /// </summary>
        private bool? _status;
        /// <summary>
        /// Status が「OFF」の時に強調表示するか
        /// </summary>
        private bool _isHighlightOffStatus;
        /// <summary>
        /// 特殊なON文言
        /// </summary>
        private string SpecialOnStatus { get; set; }
        /// <summary>
        /// 特殊なOFF文言
        /// </summary>
        private string SpecialOffStatus { get; set; }
        /// <summary>
        /// 端子データの配列インデックス
        /// 端子値配列に配された状態で割り当てられるため対象データを特定するためのIndex
        /// </summary>
        private TerminalKey _key;
        /// <summary>
        /// 端子自体の使用タイプ
        /// </summary>
        private TerminalType _terminalKeyType;
        /// <summary>
        /// 端子をシミュレーション可能か
        /// </summary>
        private bool _isSimulatable;
        /// <summary>
        /// シミュレーションのステータス
        /// </summary>
        private bool _isSimulated;
        /// <summary>
        /// 機能制限の対象か
        /// </summary>
        private bool _isAllowedHighlight = true;
        /// <summary>
        /// Only values 0 to 31 count as a bit index, both when the name is formatted and when
        /// Update masks the value; -1, the value the other constructors pass, means the whole value
        /// is used. Being readonly, it is fixed by the constructor.
        /// </summary>
        private readonly int _bitIndex = -1;

        #endregion

        #endregion Private Menbers

        #region Constructors

        /// <summary>
        /// 指定されたKeyで端子情報管理Viewモデルを初期化するコンストラクタ
        /// </summary>
        /// <param name="id">端子ID</param>
        /// <param name="key">データ配列インデックス</param>
        public TerminalViewModel(int id, TerminalKey key) : this(id.ToString(), key, -1, string.Empty, string.Empty, false, true)
        {
        }

        /// <summary>
        /// Same as the id-and-key constructor, but when bitIndex is 0 to 31 the display name is
        /// formatted with it and Update tests only that bit.
        /// </summary>
        public TerminalViewModel(int id, TerminalKey key, int bitIndex) : this(id.ToString(), key, bitIndex, string.Empty, string.Empty, false, true)
        {
        }

        /// <summary>
        /// 指定されたKeyで端子情報管理Viewモデルを初期化するコンストラクタ
        /// </summary>
        /// <param name="id">端子ID</param>
        /// <param name="key">データ配列インデックス</param>
        /// <param name="onMessage">ON時の特殊文言</param>
        /// <param name="offMessage">OFF時の特殊文言</param>
        /// <param name="isHighlightOffStatus">Status が「OFF」の時に強調表示するか</param>
        public TerminalViewModel(int id, TerminalKey key, string onMessage, string offMessage, bool isHighlightOffStatus) : this(id.ToString(), key, -1, onMessage, offMessage, isHighlightOffStatus, true)
        {
        }

        /// <summary>
        /// The only string-id overload, and the only public one that lets the caller clear
        /// IsAllowedHighlight; IsHighlightOffStatus is always false here.
        /// </summary>
        public TerminalViewModel(string id, TerminalKey key, string onMessage, string offMessage, bool isAllowedHighlight) : this(id, key, -1, onMessage, offMessage, false, isAllowedHighlight)
        {
        }

        /// <summary>
        /// Viewモデルを初期化
        /// </summary>
        /// <param name="id">端子ID</param>
        /// <param name="key">データ配列インデックス</param>
        /// <param name="onMessage">ON時の特殊文言</param>
        /// <param name="offMessage">OFF時の特殊文言</param>
        /// <param name="isHighlightOffStatus">Status が「OFF」の時に強調表示するか</param>
        private TerminalViewModel(string id, TerminalKey key, int bitIndex, string onMessage, string offMessage, bool isHighlightOffStatus = false, bool isAllowedHighlight = true)
        {
            ID = id.ToString();
            Key = key;
            _bitIndex = bitIndex;
            SpecialOnStatus = onMessage;
            SpecialOffStatus = offMessage;
            IsHighlightOffStatus = isHighlightOffStatus;
            IsAllowedHighlight = isAllowedHighlight;

            // The attribute is read from the enum member itself; a key without one gives null
            // here, and the null-coalescing below then treats the key as not limited.
            var attr = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(key);
            var isLimited = attr?.IsLimited(FunctionLimitChecker.Current) ?? false;

            if (isLimited)
            {
                // A limited key is shown under CounterValue's name instead of its own; the key
                // itself is still stored in Key.
                Name = EnumHelper.GetDisplayName(TerminalKey.CounterValue);
            }
            else
            {
                var enumDispNameValue = EnumHelper.GetDisplayName(key); 
                // When the bit index is in range, the display name is used as a format string, so
                // a name containing {0} with bitIndex 3 gets 3 in place of {0}; with -1 or any
                // value outside 0 to 31 the name is used unchanged.
                Name = (0 <= bitIndex && bitIndex < 32) ? string.Format(enumDispNameValue, bitIndex) : enumDispNameValue;
            }
            // Both conversions take isLimited, so a limited key ends up Unused and not simulatable
            // whatever its own switch case says.
            TerminalKeyType = ConvertToTerminalKeyType(key, isLimited);
            IsSimulatable = ConvertToIsSimulatable(key, isLimited);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// 端子のID
        /// </summary>
        [LocalizedDisplayName("TerminalNo")]
        public string ID
        {
            get => _id;
            private set => SetPropertyValue(value, ref _id);
        }

        /// <summary>
        /// 端子の名称
        /// </summary>
        [LocalizedDisplayName("TerminalName")]
        public string Name
        {
            get => _name;
            private set => SetPropertyValue(value, ref _name);
        }

        /// <summary>
        /// 端子の現在値
        /// null の場合はその他(予約端子で使用)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool? Status
        {
            get => _status;
            private set
            {
                // Comparing first means the DisplayStatus notification fires only on a real
                // change; null equals null, so calling Reset on an already reset terminal raises
                // nothing.
                if (_status != value)
                {
                    SetPropertyValue(value, ref _status);
                    RaisePropertyChanged(nameof(DisplayStatus));
                }
            }
        }

        /// <summary>
        /// 機能制限の対象か
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsAllowedHighlight { get => _isAllowedHighlight; private set => SetPropertyValue(value, ref _isAllowedHighlight); }

        /// <summary>
        /// Status が「OFF」の時に強調表示するか
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsHighlightOffStatus { get => _isHighlightOffStatus; private set => SetPropertyValue(value, ref _isHighlightOffStatus); }

        /// <summary>
        /// 表示用に置き換えたステータス
        /// </summary>
        [LocalizedDisplayName("TerminalStatus")]
        public string DisplayStatus
        {
            get
            {
                // Status starts as null and returns to null on Reset, so a terminal that Update
                // skips, such as an Unused one, keeps showing the reserved text.
                if (!Status.HasValue)
                {
                    return Resources.TerminalReserved;
                }
                else if (Status.Value)
                {
                    // A null or empty special text falls back to the resource wording; the
                    // constructors without messages pass string.Empty, so they always get the
                    // resource text.
                    if (!string.IsNullOrEmpty(SpecialOnStatus))
                    {
                        return SpecialOnStatus;
                    }
                    return Resources.TerminalOn;
                }
                else
                {
                    // Same fallback for OFF: SpecialOffStatus wins only when it is non-empty,
                    // otherwise Resources.TerminalOff is shown.
                    if (!string.IsNullOrEmpty(SpecialOffStatus))
                    {
                        return SpecialOffStatus;
                    }
                    return Resources.TerminalOff;
                }
            }
        }

        /// <summary>
        /// 端子データの配列インデックス
        /// 端子値配列に配された状態で割り当てられるため対象データを特定するためのIndex
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public TerminalKey Key { get => _key; private set => SetPropertyValue(value, ref _key); }

        /// <summary>
        /// 端子自体の使用タイプ
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public TerminalType TerminalKeyType { get => _terminalKeyType; private set => SetPropertyValue(value, ref _terminalKeyType); }

        /// <summary>
        /// 端子をシミュレーション可能か
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsSimulatable { get => _isSimulatable; private set => SetPropertyValue(value, ref _isSimulatable); }

        /// <summary>
        /// シミュレーションのステータス
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsSimulated
        {
            get => _isSimulated;
            // The only property with a public setter; nothing in this class reads it, so it only
            // carries the simulation state for whoever binds to it.
            set => SetPropertyValue(value, ref _isSimulated);
        }

        #endregion Public Propeties

        #region Public Methods

        /// <summary>
        /// 情報を元に端子情報管理Viewモデルの値を初期化する
        /// </summary>
        /// <param name="terminalOutput"></param>
        public void Update(TerminalOutput terminalOutput)
        {
            // A null output is ignored and Status keeps its previous value.
            if (terminalOutput == null)
            {
                return;
            }
            // Unused and None terminals are never read, so their Status stays as it was, null
            // unless something else set it; Input, Output and Stateless keys are all read.
            if (TerminalKeyType == TerminalType.Unused || TerminalKeyType == TerminalType.None)
            {
                return;
            }
            var value = terminalOutput.Get(_key);
            // Same 0 to 31 range the constructor used for the name, so a terminal named with a bit
            // index also tests exactly that bit.
            if (0 <= _bitIndex && _bitIndex < 32)
            {
                // The mask is built as uint so bit 31 gives 0x80000000 without a sign problem; for
                // bitIndex 2 the mask is 4, so a value of 6 gives 6 & 4 = 4 and Status true, while
                // a value of 3 gives 0 and Status false.
                var idMask = unchecked((uint)1 << _bitIndex);
                value = value & idMask;
            }
            // Without a bit index, any nonzero value counts as ON and zero counts as OFF.
            Status = (0 < value);
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Setting null makes DisplayStatus show the reserved text and, if Status was true or
            // false before, raises the change for both properties.
            Status = null;
        }

        #endregion Public Methods

        #region PrivateMethods

        /// <summary>
        /// KeyをTerminalKeyTypeに変換する
        /// </summary>
        /// <param name="key">配列インデックス</param>
        /// <param name="isLimitedKey">true: 機能制限対象</param>
        /// <returns>indexを端子値配列に配された状態で割り当てた判別Enum</returns>
        private TerminalType ConvertToTerminalKeyType(TerminalKey key, bool isLimitedKey)
        {
            //機能制限対象の場合
            if (isLimitedKey)
            {
                // A limited key skips the switch entirely, so Update never reads it.
                return TerminalType.Unused;
            }

            // Keys are sorted into Input and Output groups; any key not listed falls to Stateless,
            // so a new TerminalKey member is treated as Stateless, and still read by Update,
            // unless it is added here.
            switch (key)
            {
                case TerminalKey.CounterValue:
                case TerminalKey.NextMarkingFile:           //次のファイルが指定されているとき
                    // CounterValue and NextMarkingFile are Unused, so Update never reads them;
                    // limited keys borrow CounterValue's name and share the same Unused type.
                    return TerminalType.Unused;
                case TerminalKey.WatchModeLink1:            //信号送出中
                case TerminalKey.WatchModeLink2:            //信号送出中
                case TerminalKey.WatchModeLink3:            //信号送出中
                case TerminalKey.WatchModeLink4:            //信号送出中
                case TerminalKey.WatchModeLink5:            //信号送出中
                case TerminalKey.WatchModeLink6:            //信号送出中
                case TerminalKey.WatchModeLink7:            //信号送出中
                case TerminalKey.WatchModeMarkLink:         //信号送出中
                case TerminalKey.WatchModeMarkDelayLink:    //信号送出中
                case TerminalKey.WatchModeJumpLink:         //信号送出中
                case TerminalKey.WatchModeJumpDelayLink:    //信号送出中
                case TerminalKey.WatchModePolygonMirrorLink://信号送出中
                case TerminalKey.WatchModePixelLink:        //信号送出中
                case TerminalKey.WatchModeSpecialPowerLink: //信号送出中
                case TerminalKey.WatchModeMarkingLampLink:  //信号送出中
                case TerminalKey.OpenDoor:
                case TerminalKey.MarkTimeLogClr:
                case TerminalKey.JumpTimeLogClr:
                case TerminalKey.ExternalMarkingSelectBit0: //位相1
                case TerminalKey.ExternalMarkingSelectBit1: //位相2
                case TerminalKey.ExternalMarkingSelectBit2: //位相4
                case TerminalKey.ExternalMarkingSelectBit3: //位相8
                case TerminalKey.ExternalMarkingSelectBit4: //位相16
                case TerminalKey.OperationSelectMarkingBit0:
                    // All the cases above share the Input type; none of them is in the simulatable
                    // list below.
                    return TerminalType.Input;
                case TerminalKey.ErrorNotingMark:           //マーキング中エラー信号
                case TerminalKey.ErrorNoMarking:            //マーキング中以外エラー信号
                case TerminalKey.UnderPower:                //パワーが下がっている
                case TerminalKey.AddDelay:                  //マーキングディレイ時間”＋”動作中
                case TerminalKey.MinusDelay:                //マーキングディレイ時間”ー”動作中
                case TerminalKey.EndOfMarking:              //マーキング完了
                case TerminalKey.AutoHatch:                 //マーキング中
                case TerminalKey.MarkingOn:                 //マーキング信号受付中
                case TerminalKey.Marking:                   //マーキング中(複数)
                case TerminalKey.WorkBaseMarkingOn:         //ワークベースマーキング信号受付中
                case TerminalKey.WorkBaseMarking:           //ワークベースマーキング中
                case TerminalKey.Error:                     //エラー信号
                case TerminalKey.Warning:                   //注意信号
                case TerminalKey.Vdown:                     //エラー発生中
                case TerminalKey.RayPointOut:               //ポインティング中
                case TerminalKey.Warm:                      //フッテージ表示中
                case TerminalKey.ChillerTemperatureError:   //チラー設定温度エラー
                case TerminalKey.ChillerDuty:               //チラーDUTY比エラー
                case TerminalKey.ExecuteTurnOnProtectionDevice:  //点灯時保護装置の実行中
                case TerminalKey.OnCommand:                 //ON指令
                case TerminalKey.RayOut:                    //レーザー出力中
                case TerminalKey.ClosureErrComp:            //安全カバーの扉閉じ忘れエラー
                case TerminalKey.StartUpWarning:            //起動時ワーニング
                case TerminalKey.StartUpError:              //起動時エラー
                case TerminalKey.TreatingMarkingFileName:   //マーキングファイル名合致表示1
                case TerminalKey.TreatingMarkingFileName2:  //マーキングファイル名合致表示2
                case TerminalKey.TreatingMarkingFileName3:  //マーキングファイル名合致表示3
                case TerminalKey.TreatingMarkingFileName4:  //マーキングファイル名合致表示4
                case TerminalKey.TreatingMarkingFileName5:  //マーキングファイル名合致表示5
                case TerminalKey.FinalCheckError:           //最終カウンタ判定
                    // All the cases above share the Output type; the simulatable keys below are a
                    // subset of this group.
                    return TerminalType.Output;
                default:
                    return TerminalType.Stateless;
            }
        }

        /// <summary>
        /// KeyをIsSimulatableに変換する
        /// </summary>
        /// <param name="key">配列インデックス</param>
        /// <param name="isLimitedKey">true: 機能制限対象</param>
        /// <returns>indexからシミュレーション可能か</returns>
        private bool ConvertToIsSimulatable(TerminalKey key, bool isLimitedKey)
        {
            //機能制限対象の場合
            if (isLimitedKey)
            {
                return false;
            }

            // Every key returning true here is also an Output key above;
            // ExecuteTurnOnProtectionDevice, OnCommand, StartUpWarning, StartUpError and
            // FinalCheckError are outputs that are not simulatable.
            switch (key)
            {
                case TerminalKey.MarkingOn:                 //マーキング信号受付中
                case TerminalKey.Error:                     //エラー
                case TerminalKey.Warning:                   //エラー
                case TerminalKey.ErrorNotingMark:           //マーキング中エラー信号
                case TerminalKey.ErrorNoMarking:            //マーキング中以外エラー信号
                case TerminalKey.Warm:                      //フッテージウォーム
                case TerminalKey.Vdown:                     //V-DOWN(減速)中
                case TerminalKey.RayOut:                    //レーザー出力中
                case TerminalKey.ClosureErrComp:            //安全カバーの扉閉じ忘れエラー
                case TerminalKey.EndOfMarking:              //マーキング完了
                case TerminalKey.AutoHatch:                 //マーキング中
                case TerminalKey.Marking:                   //マーキング中(複数)
                case TerminalKey.WorkBaseMarkingOn:         //ワークベースマーキング信号受付中
                case TerminalKey.WorkBaseMarking:           //ワークベースマーキング中
                case TerminalKey.UnderPower:                //パワーが下がっている
                case TerminalKey.AddDelay:                  //マーキングディレイ時間”＋”動作中
                case TerminalKey.MinusDelay:                //マーキングディレイ時間”ー”動作中
                case TerminalKey.RayPointOut:               //ポインティング中
                case TerminalKey.ChillerTemperatureError:   //チラー設定温度エラー
                case TerminalKey.ChillerDuty:               //チラーDUTY比エラー
                case TerminalKey.TreatingMarkingFileName:   //処理中マーキングファイルの合致表示1
                case TerminalKey.TreatingMarkingFileName2:  //処理中マーキングファイルの合致表示2
                case TerminalKey.TreatingMarkingFileName3:  //処理中マーキングファイルの合致表示3
                case TerminalKey.TreatingMarkingFileName4:  //処理中マーキングファイルの合致表示4
                case TerminalKey.TreatingMarkingFileName5:  //処理中マーキングファイルの合致表示5
                    return true;
                default:
                    // Every key not listed, including all Input and Stateless keys, cannot be
                    // simulated.
                    return false;
            }
        }

        #endregion Private Methods
    }
}
