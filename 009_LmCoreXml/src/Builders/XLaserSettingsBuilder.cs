/*
 * Builds the LaserSettings XML element from the mark file's LaserBaseSetting. One build section is
 * opened over that setting and shared by four group builders: laser and speed, fine adjustment,
 * barcode customizations and marking energy. Each group creates its container element and appends
 * its property elements in a fixed order. The section is disposed only when Build returns, so
 * every group reads from it while it is open.
 */
using LmCore.Xml.Builders.Core;
using LmCore.Xml.Utilities;
using System.Xml.Linq;
using XMark = LmCore.Xml.Definitions.XLaserSettingsDef;

namespace LmCore.Xml.Builders
{
    internal class XLaserSettingsBuilder : XMarkDataBuilder
    {
        protected override XElement Build()
        {
            // Only this method opens a section; the group builders take it as a parameter, so
            // calling them from elsewhere needs an open section over a LaserBaseSetting.
            using var sct = BeginBuild(Context.MarkFile.LaserBaseSetting);

            XElement result = Build(XMark.LaserSettings);
            // Groups are appended in this order, which sets their order under LaserSettings.
            result.AddIfNotNullOrEmpty(BuildLaserAndSpeed(sct));
            result.AddIfNotNullOrEmpty(BuildFineAdjustment(sct));
            result.AddIfNotNullOrEmpty(BuildBarcodeCustomizations(sct));
            result.AddIfNotNullOrEmpty(BuildMarkingEnergy(sct));

            return result;
        }

        private XElement BuildLaserAndSpeed(XMarkDataBuildSection sct)
        {
            XElement result = Build(XMark.LaserAndSpeed);
            // Every property in these groups is built with the true argument; none is built
            // without it, unlike the Id entries in the other builders.
            result.AddIfNotNull(sct.Build(XMark.LaserAndSpeed_LaserPower, true));
            result.AddIfNotNull(sct.Build(XMark.LaserAndSpeed_ScanSpeed, true));
            result.AddIfNotNull(sct.Build(XMark.LaserAndSpeed_PulseDuration, true));
            result.AddIfNotNull(sct.Build(XMark.LaserAndSpeed_PulseCycle, true));
            result.AddIfNotNull(sct.Build(XMark.LaserAndSpeed_LaserFrequency, true));

            return result;
        }

        private XElement BuildFineAdjustment(XMarkDataBuildSection sct)
        {
            XElement result = Build(XMark.FineAdjustment);
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_SeamlessLoop, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_StartingPoint, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_EndingPoint, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_WaitingTime, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_Corners, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_Curve, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_Jump, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_PreScanTime, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_AlignTheFirstShotPosition, true));
            result.AddIfNotNull(sct.Build(XMark.FineAdjustment_UniformSpotMode, true));

            return result;
        }

        private XElement BuildBarcodeCustomizations(XMarkDataBuildSection sct)
        {
            XElement result = Build(XMark.BarcodeCustomizations);
            result.AddIfNotNull(sct.Build(XMark.BarcodeCustomizations_CustomizeToBarcode2DCode, true));
            result.AddIfNotNull(sct.Build(XMark.BarcodeCustomizations_StartingPointForBarcode2DCode, true));
            result.AddIfNotNull(sct.Build(XMark.BarcodeCustomizations_EndingPointForBarcode2DCode, true));

            return result;
        }

        private XElement BuildMarkingEnergy(XMarkDataBuildSection sct)
        {
            XElement result = Build(XMark.MarkingEnergy);
            // LimitValues is written before UpperLimit and LowerLimit.
            result.AddIfNotNull(sct.Build(XMark.MarkingEnergy_LimitValues, true));
            result.AddIfNotNull(sct.Build(XMark.MarkingEnergy_UpperLimit, true));
            result.AddIfNotNull(sct.Build(XMark.MarkingEnergy_LowerLimit, true));

            return result;
        }
    }
}
