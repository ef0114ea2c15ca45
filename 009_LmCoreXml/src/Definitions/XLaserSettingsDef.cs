/*
 * Declares the categories and property definitions for laser settings as shared static instances,
 * grouped into laser and speed, fine adjustment, barcode customization and marking energy. Each
 * property pairs two names that often differ: ScanSpeed pairs with ScanSpeed, but PulseDuration
 * pairs with PulseWidth.
 */
using LmCore.Xml.Definitions.Core;

namespace LmCore.Xml.Definitions
{
    /// <summary>
    /// Every member is static readonly, so each definition is created once when the type is
    /// initialized, and all callers see the same instance.
    /// </summary>
    public static class XLaserSettingsDef
    {
        #region Categories

        /// <summary>
        /// レーザ設定。
        /// </summary>
        public static readonly XCategoryDef LaserSettings = new("LaserSettings");

        /// <summary>
        /// レーザと速度。
        /// </summary>
        public static readonly XCategoryDef LaserAndSpeed = new("LaserAndSpeed");

        /// <summary>
        /// 微調整。
        /// </summary>
        public static readonly XCategoryDef FineAdjustment = new("FineAdjustment");

        /// <summary>
        /// バーコードカスタマイズ。
        /// </summary>
        public static readonly XCategoryDef BarcodeCustomizations = new("CustomizeStartingEndingPointByObject");

        /// <summary>
        /// マーキングエネルギー。
        /// </summary>
        public static readonly XCategoryDef MarkingEnergy = new("MarkingEnergy");

        #endregion

        #region Properties

        #region Laser and Speed

        public static readonly XPropertyDef LaserAndSpeed_LaserPower = new("LaserPower", "LaserPower");
        public static readonly XPropertyDef LaserAndSpeed_ScanSpeed = new("ScanSpeed", "ScanSpeed");
        /// <summary>
        /// The second name differs from the first here (PulseWidth, not PulseDuration), so a search
        /// by either string alone finds only one side of the pair.
        /// </summary>
        public static readonly XPropertyDef LaserAndSpeed_PulseDuration = new("PulseDuration", "PulseWidth");
        /// <summary>
        /// The second name carries a numeric suffix, PulseCycle3, that the first name does not.
        /// </summary>
        public static readonly XPropertyDef LaserAndSpeed_PulseCycle = new("PulseCycle", "PulseCycle3");
        public static readonly XPropertyDef LaserAndSpeed_LaserFrequency = new("LaserFrequency", "LaserFrequency");

        #endregion
 
        #region Fine Adjustment
        /// <summary>
        /// In fine adjustment the two names mostly differ, for example SeamlessLoop with
        /// IsSeamlessLoop and Corners with Edge, so check both strings when editing either one.
        /// </summary>
        public static readonly XPropertyDef FineAdjustment_SeamlessLoop = new("SeamlessLoop", "IsSeamlessLoop");

        public static readonly XPropertyDef FineAdjustment_StartingPoint = new("StartingPoint", "StartPoint");

        public static readonly XPropertyDef FineAdjustment_EndingPoint = new("EndingPoint", "EndPoint");

        public static readonly XPropertyDef FineAdjustment_WaitingTime = new("WaitingTime", "StartPointWait");

        public static readonly XPropertyDef FineAdjustment_Corners = new("Corners", "Edge");

        public static readonly XPropertyDef FineAdjustment_Curve = new("Curve", "Curve");

        public static readonly XPropertyDef FineAdjustment_Jump = new("Jump", "JumpAdjust");

        public static readonly XPropertyDef FineAdjustment_PreScanTime = new("PreScanTime", "PrepRun");

        public static readonly XPropertyDef FineAdjustment_AlignTheFirstShotPosition = new("AlignTheFirstShotPosition", "IsAdjustDotAlignment");

        public static readonly XPropertyDef FineAdjustment_UniformSpotMode = new("UniformSpotMode", "SpotAveMode");
        #endregion

        #region Barcode Customizations
        /// <summary>
        /// These three are declared in the region for the BarcodeCustomizations category, whose own
        /// name string is CustomizeStartingEndingPointByObject rather than the field name.
        /// </summary>
        public static readonly XPropertyDef BarcodeCustomizations_CustomizeToBarcode2DCode = new("CustomizeToBarcode2DCode", "PointDetailBarcode");

        public static readonly XPropertyDef BarcodeCustomizations_StartingPointForBarcode2DCode = new("StartingPointForBarcode2DCode", "StartPointBarcode");

        public static readonly XPropertyDef BarcodeCustomizations_EndingPointForBarcode2DCode = new("EndingPointForBarcode2DCode", "EndPointBarcode");
        #endregion

        #region Marking Energy
        /// <summary>
        /// LimitValues pairs with a name ending in Enable, while UpperLimit and LowerLimit pair
        /// with names ending in Max and Min.
        /// </summary>
        public static readonly XPropertyDef MarkingEnergy_LimitValues = new("LimitValues", "MarkingEnergyThresholdEnable");

        public static readonly XPropertyDef MarkingEnergy_UpperLimit = new("UpperLimit", "MarkingEnergyThresholdMax");

        public static readonly XPropertyDef MarkingEnergy_LowerLimit = new("LowerLimit", "MarkingEnergyThresholdMin");
        #endregion

        #endregion

    }
}
