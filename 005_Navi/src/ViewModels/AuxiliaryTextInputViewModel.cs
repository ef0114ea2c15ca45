/*
 * Builds the text for one auxiliary function field (a limit date, counter, lot, marking condition,
 * rank or serial value) and hands it to the InsertText callback that the owner sets. Initialize
 * must run first: it creates the child settings objects, decides from the target object's type
 * which groups may be used, and offers rank or serial data only when the current marking file
 * supplies them. Complete then looks at SelectedType, encodes the matching child's settings
 * through FuncCharConverter, passes the string on, and raises WindowCloseRequest. Cancel raises
 * the same request without inserting anything.
 */
using LmCore.MarkingData;
using LmCore;
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class AuxiliaryTextInputViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region Fields

        /// <summary>
        /// Defaults to rank data, so serial data is used only after the user switches away from
        /// rank, or when the current file offers no rank data.
        /// </summary>
        private bool _isSelectedRankInfo = true;
        private bool _allowDataMarking;
        private bool _allowMarkCondition;
        private bool _allowInputFuncText;
        private ICommand _completeCommand;
        private ICommand _cancelCommand;
        #endregion

        #region Constructors

        public AuxiliaryTextInputViewModel()
        {
            // Intentionally blank.
        }
        #endregion

        #region Initializer

        /// <summary>
        /// The four general settings objects are created for every target type, including ones for
        /// which AllowInputFuncText ends up false.
        /// </summary>
        internal void Initialize(IFunctionTextHandler targetObj)
        {
            LimitDateInfo = new LimitDateAuxTextInfo();
            CounterInfo = new CounterAuxTextInfo();
            LotInfo = new LotAuxTextInfo();
            MarkConditionInfo = new MarkConditionAuxTextInfo();

            if (targetObj is TextObject || targetObj is LookupListItem)
            {
                AllowInputFuncText = true;
                AllowMarkCondition = true;
            }
            else if (targetObj is BarcodeObject)
            {
                AllowInputFuncText = true;
                AllowMarkCondition = false;
            }
            else if (targetObj is TrueTypeObject)
            {
                AllowInputFuncText = false;
                AllowMarkCondition = false;
            }
            else
            {
                AllowInputFuncText = false;
                AllowMarkCondition = false;
            }

            // Data marking is evaluated only for targets that allow function text. Otherwise
            // AllowDataMarking keeps its previous value, which is false for a fresh instance.
            if (AllowInputFuncText)
            {
                // A null current file gives a null rank setting, so only serial data can then make
                // data marking available.
                MarkingFile markingData = CommonFeatures.MarkingDataManager.GetCurrentFile();
                var rankInfo = CreateRankAuxTextInfo(markingData?.Rank);
                var serialData = CreateSerialDataTextInfo();

                // Either source alone enables data marking. For example, a file without rank data
                // but with serial data sets RankInfo to null and IsSelectedRankInfo to false, so
                // InsertDataText encodes serial text.
                if (rankInfo != null || serialData != null)
                {
                    RankInfo = rankInfo;
                    IsSelectedRankInfo = rankInfo != null;

                    SerialDataInfo = serialData;

                    AllowDataMarking = true;
                    return;
                }

                rankInfo?.Dispose();
                serialData?.Dispose();

                // Reached only when neither source is available, so the data marking group is
                // disabled.
                AllowDataMarking = false;
            }
        }

        /// <summary>
        /// Returns null when the file has no rank setting or when the new info exposes no current
        /// property descriptors; the caller treats null as rank data not being offered.
        /// </summary>
        private RankAuxTextInfo CreateRankAuxTextInfo(FunctionRankSetting rank)
        {
            if (rank == null)
                return null;

            RankAuxTextInfo vm = null;
            try
            {
                vm = new RankAuxTextInfo();
                vm.ParallelInputType = rank.ParallelInput;
                return PropertyNameHelper.GetCurrentPropertyDescriptors(vm).Any() ? vm : null;
            }
            catch
            {
                // Disposes the half-built info before rethrowing, so a failure in the setter or in
                // the descriptor lookup does not leave it undisposed.
                vm?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Applies the same availability test as for rank data, with no file-dependent input; null
        /// means no serial data is offered.
        /// </summary>
        private SerialDataTextInfo CreateSerialDataTextInfo()
        {
            SerialDataTextInfo vm = null;
            try
            {
                vm = new SerialDataTextInfo();
                return PropertyNameHelper.GetCurrentPropertyDescriptors(vm).Any() ? vm : null;
            }
            catch
            {
                vm?.Dispose();
                throw;
            }
        }
        #endregion

        #region Events

        public event CancelEventHandler WindowCloseRequest;
        #endregion

        #region Properties

        public LimitDateAuxTextInfo LimitDateInfo
        {
            get { return GetChildren<LimitDateAuxTextInfo>(); }
            private set { SetChildren(value); }
        }

        public CounterAuxTextInfo CounterInfo
        {
            get { return GetChildren<CounterAuxTextInfo>(); }
            private set { SetChildren(value); }
        }

        public LotAuxTextInfo LotInfo
        {
            get { return GetChildren<LotAuxTextInfo>(); }
            private set { SetChildren(value); }
        }

        public MarkConditionAuxTextInfo MarkConditionInfo
        {
            get { return GetChildren<MarkConditionAuxTextInfo>(); }
            private set { SetChildren(value); }
        }

        /// <summary>
        /// Chooses between RankInfo and SerialDataInfo when InsertDataText runs. Initialize
        /// overwrites the true default whenever data marking is enabled.
        /// </summary>
        public bool IsSelectedRankInfo
        {
            get { return _isSelectedRankInfo; }
            set { SetPropertyValue(value, ref _isSelectedRankInfo); }
        }

        public RankAuxTextInfo RankInfo
        {
            get { return GetChildren<RankAuxTextInfo>(); }
            private set { SetChildren(value); }
        }

        public SerialDataTextInfo SerialDataInfo
        {
            get { return GetChildren<SerialDataTextInfo>(); }
            private set { SetChildren(value); }
        }

        public bool AllowDataMarking
        {
            get { return _allowDataMarking; }
            private set { SetPropertyValue(value, ref _allowDataMarking); }
        }

        public bool AllowMarkCondition
        {
            get { return _allowMarkCondition; }
            private set { SetPropertyValue(value, ref _allowMarkCondition); }
        }

        public bool AllowInputFuncText
        {
            get { return _allowInputFuncText; }
            private set { SetPropertyValue(value, ref _allowInputFuncText); }
        }
        #endregion

        #region Internal properties

        /// <summary>
        /// Only this class reads the callback. The owner assigns it, and each Insert method does
        /// nothing while it is null.
        /// </summary>
        internal Action<string> InsertText
        {
            private get;
            set;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Can execute only after the owner has assigned InsertText.
        /// </summary>
        public ICommand CompleteCommand
        {
            get
            {
                return CreateRelayCommand(ref _completeCommand,
                    p => Complete(),
                    p => InsertText != null);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCommand,
                    p => Cancel());
            }
        }
        #endregion

        #region IWindowCloseRequester members

        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }
        #endregion

        #region Selected type

        private Type _selectedType;
        public Type SelectedType
        {
            get { return _selectedType; }
            set { SetPropertyValue(value, ref _selectedType); }
        }
        #endregion

        #region Command delegates

        /// <summary>
        /// Rank and serial data share the RankAuxTextInfo selection, and IsSelectedRankInfo decides
        /// which of the two is encoded. A SelectedType that matches no branch, including null,
        /// inserts nothing but still closes the window.
        /// </summary>
        private void Complete()
        {
            if (SelectedType == typeof(LimitDateAuxTextInfo))
            {
                InsertLimText();
            }
            else if (SelectedType == typeof(CounterAuxTextInfo))
            {
                InsertCntText();
            }
            else if (SelectedType == typeof(LotAuxTextInfo))
            {
                InsertLotText();
            }
            else if (SelectedType == typeof(MarkConditionAuxTextInfo))
            {
                InsertCondText();
            }
            else if (SelectedType == typeof(RankAuxTextInfo))
            {
                InsertDataText();
            }
            // Raised with Cancel set to true, the same arguments that Cancel uses.
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void InsertLimText()
        {
            if (InsertText != null)
            {
                int id = LimitDateInfo.SelectedId;
                int DisplayDigit = LimitDateInfo.DisplayDigit;
                var datePart = LimitDateInfo.Unit;
                FuncCharConverter.AlignmentType alignment = LimitDateInfo.Alignment;
                // The unit is passed before the digit count, which is not the order in which the
                // values are read above.
                string str = FuncCharConverter.EncodeDateText(id, datePart, DisplayDigit, alignment);

                InsertText(str);
            }
        }

        private void InsertCntText()
        {
            if (InsertText != null)
            {
                int cntr = CounterInfo.SelectedId;
                int radix = CounterInfo.Radix;
                int digit = CounterInfo.DisplayDigit;
                int offset = CounterInfo.Offset;
                FuncCharConverter.AlignmentType alignment = CounterInfo.Alignment;

                string str = FuncCharConverter.EncodeCounterText(cntr, radix, digit, offset, alignment);

                InsertText(str);
            }
        }

        private void InsertLotText()
        {
            if (InsertText != null)
            {
                int id = LotInfo.SelectedId;
                string str = FuncCharConverter.EncodeLotText(id);

                InsertText(str);
            }
        }

        private void InsertCondText()
        {
            if (InsertText != null)
            {
                FuncCharConverter.MarkingConditionType cond = MarkConditionInfo.Condition;
                string str = FuncCharConverter.EncodeMarkingConditionText(cond);

                InsertText(str);
            }
        }

        private void InsertDataText()
        {
            if (InsertText != null)
            {
                // RankInfo or SerialDataInfo is null when its source was unavailable, so this flag
                // must point at the one Initialize provided.
                if (IsSelectedRankInfo)
                {
                    int id = RankInfo.SelectedId;
                    string str = FuncCharConverter.EncodeRankText(id);

                    InsertText(str);
                }
                else
                {
                    int id = SerialDataInfo.SelectedId;
                    int digit = SerialDataInfo.DisplayDigit;
                    // EncodeSerialText takes the digit count first and the selected id second.
                    string str = FuncCharConverter.EncodeSerialText(digit, id);

                    InsertText(str);
                }
            }
        }

        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion
    }
}
