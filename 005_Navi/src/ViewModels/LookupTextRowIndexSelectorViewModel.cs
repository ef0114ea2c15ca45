/*
 * Drives a dialog that picks the start and end row indexes of a lookup text object and shows a
 * preview of the selected rows. Initialize builds the lookup-list editor for the target file and a
 * LookupTextRowIndexInfo seeded from the edited object. It also keeps a clone of that object
 * carrying the target file, which the preview reads for its file, offsets and font. The preview is
 * rebuilt whenever either row index changes and whenever the marking data manager finishes a
 * process that touched lookup-list items. Apply passes the two indexes to ApplyRowIndexesAction
 * and asks for the window to close; Cancel only asks for the close.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

using Navi.Utilities;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmData.Properties;
using Livet.Messaging.Windows;

using CommonFeatures = LmCore.CommonFeatures;
using Strings = LmData.Properties;

namespace Navi.ViewModels
{
    /// <summary>
    /// Closing is not done here; the window listens to WindowCloseRequest, and the Cancel flag in
    /// the event tells it whether the dialog was applied (false) or cancelled (true).
    /// </summary>
    public class LookupTextRowIndexSelectorViewModel
        : ViewModelBase, IWindowCloseRequester
    {
        public event CancelEventHandler WindowCloseRequest;

        private bool allowDispAnyLists;
        /// <summary>
        /// Clone of the edited object with TempFile set to the target file; GenerateThumbnail takes
        /// the file, offsets and font for the preview from it.
        /// </summary>
        private LookupTextObject thumbnailObject;
        private ImageSource thumbnail;

        public LookupTextRowIndexSelectorViewModel()
            : base()
        {
        }

        /// <summary>
        /// Always true: the dialog is closed whenever the page is navigated.
        /// </summary>
        public bool IsClosedByPageNavigated
        {
            get
            {
                return true;
            }
        }

        public bool AllowDispAnyLists
        {
            get
            {
                return allowDispAnyLists;
            }
            private set
            {
                SetPropertyValue(value, ref allowDispAnyLists);
            }
        }

        public LookupListEditorViewModel LookupLists
        {
            get
            {
                return GetChildren<LookupListEditorViewModel>();
            }
            private set
            {
                SetChildren(value);
            }
        }

        public LookupTextRowIndexInfo LookupTextRowIndexes
        {
            get
            {
                return GetChildren<LookupTextRowIndexInfo>();
            }
            private set
            {
                SetChildren(value);
            }
        }

        public ImageSource Thumbnail
        {
            get
            {
                return thumbnail;
            }
            private set
            {
                // The extra action clears the old image before a new one is stored; the trailing
                // true is passed on to SetPropertyValue.
                SetPropertyValue(value, ref thumbnail,
                    () =>
                    {
                        // メモリリーク防止のため解除
                        var thumb = thumbnail;
                        thumbnail = null;
                        thumb.Cleanup();
                    }, true);
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref applyCommand,
                                          p => Apply(),
                                          p => CanApply());
            }
        }
        private ICommand applyCommand;

        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref cancelCommand,
                                          p => Cancel());
            }
        }
        private ICommand cancelCommand;

        /// <summary>
        /// Supplied by the caller; when it is not set, CanApply returns false, so Apply stays
        /// disabled.
        /// </summary>
        internal Func<bool> CheckPrecondition { private get; set; }
        /// <summary>
        /// Receives the start and end row indexes on Apply; when it is not set, CanApply is false.
        /// </summary>
        public Action<int, int> ApplyRowIndexesAction { private get; set; }

        /// <summary>
        /// editingObj must not be null. When the target file is null, the method returns before
        /// anything is built, leaving the lists, the row indexes and the thumbnail unset and
        /// AllowDispAnyLists false.
        /// </summary>
        public void Initialize(MarkingFile taregetFile, LookupTextObject editingObj)
        {
            ThrowIf.Null(editingObj, "editingObj");

            if (taregetFile == null)
            {
                return;
            }
            var host = SelectedHostHolder.SelectedHost;
            var lookupListEditor = CreateLookupListEditorVM(host, taregetFile);

            if (taregetFile == null)
            {
                return;
            }

            LookupLists = lookupListEditor;
            // The lists area is shown when at least one of the individual or common lists was
            // built.
            AllowDispAnyLists = lookupListEditor.AllowDispIndSettings || lookupListEditor.AllowDispCmnSettings;
            {
                var info = new LookupTextRowIndexInfo();
                info.Initialize(editingObj);

                // The listener is attached before the info is published, so row index changes made
                // after this point refresh the preview.
                SubscribeLookupTextRowIndexInfoPropertyChanged(info);

                LookupTextRowIndexes = info;
            }

            {
                // The clone, not the edited object, receives the target file, so the edited object
                // itself is not changed by the preview.
                var clone = editingObj.CreateClone();
                clone.TempFile = taregetFile;
                this.thumbnailObject = clone;
            }
            // The first preview is built from the seeded row indexes; this call also starts
            // listening for the manager's end-of-process event.
            GenerateThumbnail(LookupTextRowIndexes,
                              thumb => { this.Thumbnail = thumb; });
        }

        private LookupListEditorViewModel CreateLookupListEditorVM(IDestinationHost host, MarkingFile taregetFile)
        {
            var isOperator = CommonFeatures.MarkingDataManager.IsEditAsOperator;
            // The editor is created in non-monitoring mode.
            var viewModel = new LookupListEditorViewModel(false, isOperator);   // 本番

            try
            {
                viewModel.Initialize(host, taregetFile);
                // Editability is set after Initialize; the IsEditable setter then pushes it into
                // the lists that Initialize already built.
                viewModel.IsEditable = CommonFeatures.CanEditMarkerData(true);
                return viewModel;
            }
            catch
            {
                // If either step throws, the editor is disposed and the exception is rethrown.
                viewModel.Dispose();
                throw;
            }
        }

        private void SubscribeLookupTextRowIndexInfoPropertyChanged(LookupTextRowIndexInfo info)
        {
            const string Tag = "LookupTextRowIndexInfoPropertyChanged";
            // Any earlier listener with this tag is removed first, so calling this again with a
            // new info object leaves only one subscription.
            RemoveTaggedDisposable(Tag);

            if (info != null)
            {
                var disposable = EventListenerFactory.CreatePropertyChangedEventListener(info,
                                                                    LookupTextRowIndexes_PropertyChanged, true);
                AddTaggedDisposable(Tag, disposable);
            }
        }

        /// <summary>
        /// True only when the row indexes exist, ApplyRowIndexesAction is set and CheckPrecondition
        /// is set and returns true.
        /// </summary>
        private bool CanApply()
        {
            var canApply = LookupTextRowIndexes != null && ApplyRowIndexesAction != null;
            if (canApply)
            {
                canApply = CheckPrecondition?.Invoke() ?? false;
            }

            return canApply;
        }

        private void Apply()
        {
            // The condition is checked again because the command may run after the state changed.
            if (!CanApply())
            {
                return;
            }

            var startRowIndex = LookupTextRowIndexes.StartRowIndex;
            var endRowIndex = LookupTextRowIndexes.EndRowIndex;

            ApplyRowIndexesAction?.Invoke(startRowIndex, endRowIndex);
            // Cancel is false here, meaning the dialog ends by applying.
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void Cancel()
        {
            // Cancel is true here, meaning the dialog ends without applying.
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }

        private void LookupTextRowIndexes_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is the info object that raised the event; only changes to the two row
            // index properties rebuild the preview.
            var info = sender as LookupTextRowIndexInfo;
            var prop = e.PropertyName;

            if (prop == nameof(LookupTextRowIndexInfo.StartRowIndex) ||
                prop == nameof(LookupTextRowIndexInfo.EndRowIndex))
            {
                GenerateThumbnail(info,
                                  thumb => { this.Thumbnail = thumb; });
            }
        }

        /// <summary>
        /// Rebuilds the preview only when the finished process reports at least one LookupListItem
        /// among its targets, since those items can change what the preview shows; a null or
        /// unrelated target list is ignored.
        /// </summary>
        private void OnMarkingDataManagerEndProcess(object sender, EndProcessEventArgs e)
        {
            if (e.Targets == null)
            {
                return;
            }

            var lookupListItts = e.Targets.OfType<LookupListItem>().ToArray();
            if (lookupListItts.Length == 0)
            {
                return;
            }

            GenerateThumbnail(LookupTextRowIndexes,
                              thumb => { this.Thumbnail = thumb; });
        }

        /// <summary>
        /// With null row indexes, the setter receives null. Otherwise a fresh LookupTextObject is
        /// sized for preview, vectorised and rendered, and the setter receives the image, or null
        /// if the font failed to load. Either way the end-of-process listener is removed and added
        /// again at the end, so exactly one stays attached.
        /// </summary>
        private void GenerateThumbnail(LookupTextRowIndexInfo rowIndexes, Action<ImageSource> thumbnailSetter)
        {
            const string Tag = "MarkingDataManagerEndProcess";
            RemoveTaggedDisposable(Tag);

            if (rowIndexes != null)
            {
                var thumbnailObj = new LookupTextObject();
                var charHeight = Constants.Default.TextPreviewSize;
                var charWidth = (int)(charHeight / 1.248780487804878);
                // Half the difference between the cell pitch and the glyph size; it is used as
                // PositionX.
                var centeringOffset = (charHeight - charWidth) / 2;

                // The preview uses the target file stored on the edited object's clone, or the
                // manager's current file when there is no clone. The offsets and font also come
                // from the clone.
                thumbnailObj.TempFile = thumbnailObject?.TempFile ?? CommonFeatures.MarkingDataManager.GetCurrentFile();
                thumbnailObj.StartRowIndex = rowIndexes.StartRowIndex;
                thumbnailObj.EndRowIndex = rowIndexes.EndRowIndex;
                // Character and line pitch both equal the preview size, while both glyph
                // dimensions use the smaller derived width.
                thumbnailObj.CharInterval = charHeight;
                thumbnailObj.LineInterval = charHeight;
                thumbnailObj.CharHeight = charWidth;
                thumbnailObj.CharWidth = charWidth;
                thumbnailObj.PositionX = centeringOffset;
                // PositionY is set to minus one cell pitch.
                thumbnailObj.PositionY = -charHeight;
                if (thumbnailObject != null)
                {
                    thumbnailObj.LaserPowerOffset = thumbnailObject.LaserPowerOffset;
                    thumbnailObj.ScanSpeedOffset = thumbnailObject.ScanSpeedOffset;
                    thumbnailObj.PulseCycleOffset = thumbnailObject.PulseCycleOffset;
                    thumbnailObj.Font = thumbnailObject.Font;
                }

                // The vector data is built inside this context, and the context is disposed once
                // it is done.
                using (new MakeVectorContext())
                {
                    VectorHelper.MakeVector(thumbnailObj);
                }

                ImageSource thumbImage = null;
                // When the font could not be loaded, no image is rendered and the setter receives
                // null.
                if (!VectorHelper.IsFontLoadFailed(thumbnailObj))
                {
                    // Abs keeps the count positive. Start 2 and end 4 give 3 rows.
                    var rowCount = Math.Abs(rowIndexes.EndRowIndex - rowIndexes.StartRowIndex) + 1;
                    var charCountOfEachRow = VectorHelper.GetTextCharCountOfEachRow(thumbnailObj);
                    // The widest row sets the width. Rows of 3, 5 and 4 characters give 5, so
                    // textWidth is 5 times CharInterval; an empty or null result gives 0.
                    var charCountPerRow = (charCountOfEachRow != null && charCountOfEachRow.Length > 0) ? charCountOfEachRow.Max() : 0;
                    var textWidth = thumbnailObj.CharInterval * charCountPerRow;
                    // The row count times LineInterval, plus twice the gap between LineInterval
                    // and CharHeight.
                    var textHeight = (thumbnailObj.LineInterval - thumbnailObj.CharHeight) * 2
                                        + rowCount * thumbnailObj.LineInterval;
                    // The width and height, in µm, are converted to display pixels and passed to
                    // GetThumbnail as the image size.
                    var charWidthInDot = CoordinateConverter.ConvertUmToDispPx(textWidth, 1d);
                    var charHeightInDot = CoordinateConverter.ConvertUmToDispPx(textHeight, 1d);
                    thumbImage = VectorHelper.GetThumbnail(thumbnailObj,
                                                           new System.Windows.Size(charWidthInDot, charHeightInDot));
                }

                thumbnailSetter(thumbImage);
            }
            else
            {
                thumbnailSetter(null);
            }

            {
                // The listener is removed again before it is re-added, so the method never leaves
                // two listeners under this tag.
                RemoveTaggedDisposable(Tag);
                var disposable = EventListenerFactory.CreateEndProcessEventListener(
                                                        CommonFeatures.MarkingDataManager,
                                                        OnMarkingDataManagerEndProcess);

                AddTaggedDisposable(Tag, disposable);
            }
        }
    }

    /// <summary>
    /// Holds the start and end row indexes shown in a property grid and keeps start no greater than
    /// end.
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    [LocalizedDisplayName(nameof(Resources.RES_RowIndexes))]
    public class LookupTextRowIndexInfo : ObservableObject
    {
        /// <summary>
        /// Both fields start from configured defaults until Initialize copies the object's values.
        /// </summary>
        private int startRowIndex = Constants.Default.StartRowIndexInit;
        private int endRowIndex = Constants.Default.EndRowIndexInit;

        public LookupTextRowIndexInfo()
        {
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("StartRowIndexMin", "StartRowIndexMax")]
        [LocalizedCategoryName(nameof(Strings.Resources.TextSettingCat))]
        [PropertyOrder((int)DisplayOrder.StartRowIndex)]
        [LocalizedDisplayName(nameof(Strings.Resources.RES_StartRowIndexName))]
        [LocalizedDescription("")]
        public int StartRowIndex
        {
            get
            {
                return startRowIndex;
            }
            set
            {
                SetPropertyValue(value, ref startRowIndex);

                // Raising the start above the end pulls the end up to it. With start 1 and end 3,
                // setting start to 5 makes end 5; the end setter then finds start not greater and
                // stops, so the two setters do not loop.
                if (value > this.EndRowIndex)
                {
                    this.EndRowIndex = value;
                }
            }
        }

        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(0)]
        [ShiftableRange("EndRowIndexMin", "EndRowIndexMax")]
        [LocalizedCategoryName(nameof(Strings.Resources.TextSettingCat))]
        [PropertyOrder((int)DisplayOrder.EndRowIndex)]
        [LocalizedDisplayName(nameof(Strings.Resources.RES_EndRowIndexName))]
        [LocalizedDescription("")]
        public int EndRowIndex
        {
            get
            {
                return endRowIndex;
            }
            set
            {
                SetPropertyValue(value, ref endRowIndex);

                // Lowering the end below the start pulls the start down to it; the start setter
                // then finds the value not above the end and stops.
                if (this.StartRowIndex > value)
                {
                    this.StartRowIndex = value;
                }
            }
        }

        /// <summary>
        /// Start is set before end, so out-of-order input collapses to the end value. For start 9
        /// and end 7, setting start makes end 9, then setting end to 7 lowers start, giving 7 and
        /// 7. A null object leaves the defaults unchanged.
        /// </summary>
        internal void Initialize(LookupTextObject obj)
        {
            if (obj != null)
            {
                this.StartRowIndex = obj.StartRowIndex;
                this.EndRowIndex = obj.EndRowIndex;
            }
        }

        private enum DisplayOrder : int
        {
            StartRowIndex = 0,
            EndRowIndex = 1
        }
    }
}
