/*
 * Fills the mark file's single LaserBaseSetting from a laser settings element and its four child
 * sections: laser and speed, fine adjustment, barcode customizations and marking energy. Each
 * level follows the same pattern: load the expected children into a ParsingElementLoader, validate
 * them, then write each value through one XMarkDataParseSection opened over the shared setting. A
 * missing section is skipped. Within a section the order of writes matters, because some values
 * are computed or refreshed from ones set just before them. The marking energy limits are checked
 * against each other after they are written.
 */
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Xml.Definitions;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// Parser for the laser settings element; Context and BeginParse come from the base class.
    /// </summary>
    internal class XLaserSettingsParser : XMarkDataParser
    {
        protected override void Parse(XElement element)
        {
            // A missing element leaves the existing LaserBaseSetting as it is, with nothing loaded
            // or written.
            if (element == null) return;
            ParsingElementLoader schema = new ParsingElementLoader(element);
            schema.Load(XLaserSettingsDef.LaserAndSpeed);
            schema.Load(XLaserSettingsDef.FineAdjustment);
            schema.Load(XLaserSettingsDef.BarcodeCustomizations);
            schema.Load(XLaserSettingsDef.MarkingEnergy);
            schema.ValidateElements();

            LaserBaseSetting setting = Context.MarkFile.LaserBaseSetting;
            // One section covers all four helpers, so every value they set lands on the same
            // LaserBaseSetting, which the helpers fetch back with GetComponent.
            using (XMarkDataParseSection sct = BeginParse(setting))
            {
                // Each helper returns at once when given null, so a section absent from the
                // element is skipped rather than rejected.
                ParseLaserAndSpeed(schema[XLaserSettingsDef.LaserAndSpeed], sct);
                ParseFineAdjustment(schema[XLaserSettingsDef.FineAdjustment], sct);
                ParseBarcodeCustomizations(schema[XLaserSettingsDef.BarcodeCustomizations], sct);
                ParseMarkingEnergy(schema[XLaserSettingsDef.MarkingEnergy], sct);
            }
        }

        private void ParseLaserAndSpeed(XElement element, XMarkDataParseSection sct)
        {
            if (element == null) return;
            ParsingElementLoader schema = new ParsingElementLoader(element);
            schema.Load(XLaserSettingsDef.LaserAndSpeed_LaserPower);
            schema.Load(XLaserSettingsDef.LaserAndSpeed_ScanSpeed);
            schema.Load(XLaserSettingsDef.LaserAndSpeed_PulseDuration);
            schema.Load(XLaserSettingsDef.LaserAndSpeed_PulseCycle);
            schema.Load(XLaserSettingsDef.LaserAndSpeed_LaserFrequency);
            schema.ValidateElements();

            sct.ParseAndSetValue(schema, XLaserSettingsDef.LaserAndSpeed_LaserPower);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.LaserAndSpeed_ScanSpeed);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.LaserAndSpeed_PulseDuration);
            // パルスサイクルの初期値を計算して適用
            var setting = sct.GetComponent<LaserBaseSetting>();
            // PulseWidth is read only after LaserPower, ScanSpeed and PulseDuration have been
            // written, and the machine parameters turn it into a starting PulseCycle3. Writing
            // that value before the PulseCycle element is parsed lets the element, when given, set
            // the final value.
            var mp = Context.FuncLimChecker.MachineParams;
            setting.PulseCycle3 = mp.GetPulseCycleInitial(setting.PulseWidth);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.LaserAndSpeed_PulseCycle);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.LaserAndSpeed_LaserFrequency);
        }

        private void ParseFineAdjustment(XElement element, XMarkDataParseSection sct)
        {
            if (element == null) return;
            ParsingElementLoader schema = new ParsingElementLoader(element);
            schema.Load(XLaserSettingsDef.FineAdjustment_SeamlessLoop);
            schema.Load(XLaserSettingsDef.FineAdjustment_StartingPoint);
            schema.Load(XLaserSettingsDef.FineAdjustment_EndingPoint);
            schema.Load(XLaserSettingsDef.FineAdjustment_WaitingTime);
            schema.Load(XLaserSettingsDef.FineAdjustment_Corners);
            schema.Load(XLaserSettingsDef.FineAdjustment_Curve);
            schema.Load(XLaserSettingsDef.FineAdjustment_Jump);
            schema.Load(XLaserSettingsDef.FineAdjustment_PreScanTime);
            schema.Load(XLaserSettingsDef.FineAdjustment_AlignTheFirstShotPosition);
            schema.Load(XLaserSettingsDef.FineAdjustment_UniformSpotMode);
            schema.ValidateElements();

            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_SeamlessLoop);
            // Refreshing right after SeamlessLoop is set means the nine values that follow are
            // parsed against descriptors that reflect the new loop setting.
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_StartingPoint);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_EndingPoint);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_PreScanTime);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_WaitingTime);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_Corners);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_Curve);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_Jump);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_AlignTheFirstShotPosition);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.FineAdjustment_UniformSpotMode);
        }

        private void ParseBarcodeCustomizations(XElement element, XMarkDataParseSection sct)
        {
            if (element == null) return;
            var schema = new ParsingElementLoader(element);
            schema.Load(XLaserSettingsDef.BarcodeCustomizations_CustomizeToBarcode2DCode);
            schema.Load(XLaserSettingsDef.BarcodeCustomizations_StartingPointForBarcode2DCode);
            schema.Load(XLaserSettingsDef.BarcodeCustomizations_EndingPointForBarcode2DCode);
            schema.ValidateElements();

            sct.ParseAndSetValue(schema, XLaserSettingsDef.BarcodeCustomizations_CustomizeToBarcode2DCode);
            // The customize switch is set first and descriptors are refreshed before the starting
            // and ending points are parsed.
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(schema, XLaserSettingsDef.BarcodeCustomizations_StartingPointForBarcode2DCode);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.BarcodeCustomizations_EndingPointForBarcode2DCode);
        }

        private void ParseMarkingEnergy(XElement element, XMarkDataParseSection sct)
        {
            if (element == null) return;
            var schema = new ParsingElementLoader(element);
            schema.Load(XLaserSettingsDef.MarkingEnergy_LimitValues);
            schema.Load(XLaserSettingsDef.MarkingEnergy_UpperLimit);
            schema.Load(XLaserSettingsDef.MarkingEnergy_LowerLimit);
            schema.ValidateElements();

            // Unlike the other sections, all three marking energy values pass true as the extra
            // argument. LimitValues is written and descriptors are refreshed before the two
            // limits.
            sct.ParseAndSetValue(schema, XLaserSettingsDef.MarkingEnergy_LimitValues, true);
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(schema, XLaserSettingsDef.MarkingEnergy_UpperLimit, true);
            sct.ParseAndSetValue(schema, XLaserSettingsDef.MarkingEnergy_LowerLimit, true);

            var componet = sct.GetComponent<LaserBaseSetting>();
            var enable = componet.MarkingEnergyThresholdEnable;
            // The limits are compared only when both are enabled. With Max 10 and Min 20 the
            // import fails with UnimportableData, while equal limits such as 20 and 20 pass. Any
            // other enable setting skips the check, so a lone limit is accepted as written.
            if (enable == MarkingEnergyThresholdEnableType.Both)
            {
                if (componet.MarkingEnergyThresholdMax < componet.MarkingEnergyThresholdMin)
                {
                    throw element.CreateException(XMarkDataParseError.UnimportableData);
                }
            }
        }
    }
}
