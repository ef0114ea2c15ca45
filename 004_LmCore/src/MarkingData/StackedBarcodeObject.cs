/*
 * Shared base for stacked barcode objects such as PDF417Object. It adds element width, row height
 * ratio, and horizontal and vertical quiet zone ratios to BarcodeObject, and each setter stores
 * the value and raises a change notification. Element width starts from the current machine
 * parameters; the other three start from fixed constants. Serialization callbacks cut and restore
 * the link from the inherited settings object back to this object when serializing for external
 * data, and restore it after deserialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using LmCore.Utility;

namespace LmCore.MarkingData
{
    [Serializable]
    public abstract class StackedBarcodeObject : BarcodeObject
    {
        /// <summary>
        /// These are fixed starting values for the three ratio properties. Unlike element width,
        /// they do not depend on the machine model.
        /// </summary>
        private const int StackedBarcodeRowHeightRatioInitial = 300;
        private const int StackedBarcodeHorizontalQuietNarrowRatioInitial = 20;
        private const int StackedBarcodeVerticalQuietNarrowRatioInitial = 20;
        private int elementWidth;
        private int rowHeightRatio;
        private int horizontalQuietNarrowRatio;
        private int verticalQuietNarrowRatio;

        /// <summary>
        /// These numbers match the PropertyOrder values written on the properties below.
        /// PDF417Object fits its own orders around them.
        /// </summary>
        private enum DisplayOrder
        {
            ElementWidth = 60,
            RowHeight = 61,
            HorizontalQuietNarrowRatio = 80,
            VerticalQuietNarrowRatio = 81
        }
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        protected StackedBarcodeObject(BarcodeKind kind, IFunctionLimitChecker funcLimChecker)
            : base(kind, funcLimChecker)
        {
            // An ISharedEditingContextProvider must be registered with ServiceLocator before any
            // stacked barcode is built. Element width starts at that machine's
            // ElementWidthInitial.
            MachineParameters par = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            this.elementWidth = par.ElementWidthInitial;
            this.rowHeightRatio = StackedBarcodeRowHeightRatioInitial;
            this.horizontalQuietNarrowRatio = StackedBarcodeHorizontalQuietNarrowRatioInitial;
            this.verticalQuietNarrowRatio = StackedBarcodeVerticalQuietNarrowRatioInitial;
        }

        #region Properties

        /// <summary>
        /// Element width.
        /// </summary>
        [ShiftableRange("BarcodeElementWidthMin", "BarcodeElementWidthMax")]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(3)]
        [LocalizedCategoryName("BarcodeSettingCat")] // "バーコード設定"
        [PropertyOrder(60)]
        [LocalizedDisplayName("RES_StackedBarcodeElementWidthName")]
        [LocalizedDescription("RES_StackedBarcodeElementWidthExp")]
        [TrackerUpdateTarget(true)]
        public int ElementWidth
        {
            get { return this.elementWidth; }
            set
            {
                // The value is stored as given. The ShiftableRange attribute names limits that
                // this setter does not enforce, and the same holds for the three ratio setters
                // below.
                this.elementWidth = value;
                this.RaisePropertyChanged(nameof(ElementWidth));
            }
        }

        /// <summary>
        /// Row height ratio.
        /// </summary>
        [ShiftableRange(nameof(MachineParameters.StackedBarcodeRowHeightRatioMin), nameof(MachineParameters.StackedBarcodeRowHeightRatioMax))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(2)]
        [LocalizedCategoryName("BarcodeSettingCat")] // "バーコード設定"
        [PropertyOrder(61)]
        [LocalizedDisplayName("RES_StackedBarcodeRowHeightRatioName")]
        [LocalizedDescription("RES_StackedBarcodeRowHeightRatioExp")]
        [TrackerUpdateTarget(true)]
        public int RowHeightRatio
        {
            get { return this.rowHeightRatio; }
            set
            {
                this.rowHeightRatio = value;
                this.RaisePropertyChanged(nameof(this.RowHeightRatio));
            }
        }

        /// <summary>
        /// Horizontal quiet narrow ratio.
        /// </summary>
        [ShiftableRange(nameof(MachineParameters.BarcodeQuietNarrowRatioMin), nameof(MachineParameters.BarcodeQuietNarrowRatioMax))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("BarcodeSettingCat")] // "バーコード設定"
        [PropertyOrder(80)]
        [LocalizedDisplayName("RES_StackedBarcodeHorizontalQuietNarrowRatioName")]
        [LocalizedDescription("RES_StackedBarcodeHorizontalQuietNarrowRatioExp")]
        public int HorizontalQuietNarrowRatio
        {
            get { return this.horizontalQuietNarrowRatio; }
            set
            {
                this.horizontalQuietNarrowRatio = value;
                this.RaisePropertyChanged(nameof(this.HorizontalQuietNarrowRatio));
            }
        }

        /// <summary>
        /// Vertical quiet narrow ratio.
        /// </summary>
        [ShiftableRange(nameof(MachineParameters.BarcodeQuietNarrowRatioMin), nameof(MachineParameters.BarcodeQuietNarrowRatioMax))]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [LocalizedCategoryName("BarcodeSettingCat")] // "バーコード設定"
        [PropertyOrder(81)]
        [LocalizedDisplayName("RES_StackedBarcodeVerticalQuietNarrowRatioName")]
        [LocalizedDescription("RES_StackedBarcodeVerticalQuietNarrowRatioExp")]
        public int VerticalQuietNarrowRatio
        {
            get { return this.verticalQuietNarrowRatio; }
            set
            {
                this.verticalQuietNarrowRatio = value;
                this.RaisePropertyChanged(nameof(this.VerticalQuietNarrowRatio));
            }
        }
        #endregion

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs whatever the serialization usage. It points the settings object back at this
            // instance once deserialization finishes.
            if(this.settings != null) { this.settings.Owner = this; }
        }

        [OnSerializing]
        protected void OnSerializing(StreamingContext context)
        {
            // Only the ExternalData usage clears Owner here. That removes the back-reference from
            // the object graph reachable through settings while it is written; other usages keep
            // the link.
            if(SerializationUsage.ExternalData == context.ConvertToUsage())
            {
                if(this.settings != null) { this.settings.Owner = null; }
            }
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // Pairs with OnSerializing: after external-data serialization it puts Owner back, so
            // the live object ends up linked as it was before.
            if(SerializationUsage.ExternalData == context.ConvertToUsage())
            {
                if(this.settings != null) { this.settings.Owner = this; }
            }
        }
    }
}
