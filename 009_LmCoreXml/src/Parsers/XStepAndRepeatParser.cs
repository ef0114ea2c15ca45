/*
 * Reads step-and-repeat settings from XML into the ObjectGroup passed through Parameter. The
 * group's values are parsed in a fixed order, with descriptor refreshes after the enabled flag and
 * after count-individually. Each fine adjustment item is then parsed into a new StepAdjustSetting
 * and appended to the group's repeat setting. Fine adjustments are refused when step and repeat is
 * not enabled, and their ids must be unique within the setting.
 */
using System.Linq;
using System.Xml.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmCore.Xml.Definitions;
using LmCore.Xml.Definitions.Core;
using LmCore.Xml.Parsers.Core;

namespace LmCore.Xml.Parsers
{
    /// <summary>
    /// ステップアンドリピートを読み込む機能を提供します。
    /// </summary>
    /// <remarks>実行の前に、<see cref="XMarkDataParser.Parameter"/>にはステップアンドリピートを保持する<see cref="ObjectGroup"/>を指定する必要があります。</remarks>
    internal class XStepAndRepeatParser : XMarkDataParser
    {
        #region 非公開メソッド
        /// <summary>
        /// XMLからデーターを読み込ます。
        /// </summary>
        /// <param name="element">XML上のステップアンドリピート微調整機能を表すノード。存在しない場合は<see langword="null"/>を指定してください。</param>
        protected override void Parse(XElement element)
        {
            // Parameter is checked before the element, so a missing or wrong Parameter throws even
            // when the element itself is null.
            if (!(Parameter is ObjectGroup targetGroup))
            {
                throw new System.NotImplementedException("読み込み対象のオブジェクトグループが指定されていません。");
            }

            // The whole group, settings and fine adjustments alike, is parsed inside this one
            // section on the target group.
            using (var sct = BeginParse(targetGroup))
            {
                Parse(element, sct);
            }
        }

        /// <summary>
        /// XML上のステップアンドリピート微調整機能を解析します。
        /// </summary>
        /// <param name="element">XML上のステップアンドリピート微調整機能を表すノード。存在しない場合は<see langword="null"/>を指定してください。</param>
        /// <param name="sct">読み込み作業を行うコンテンツ。</param>
        private void Parse(XElement element, XMarkDataParseSection sct)
        {
            // A missing element leaves the group's step-and-repeat settings as they are.
            if (element == null)
            {
                return;
            }

            var cat = XObjectSettingsDef.StepAndRepeatFineAdjustment;

            var elements = new ParsingElementLoader(element);

            elements.Load(XObjectSettingsDef.StepAndRepeat_NumberOfRows);
            elements.Load(XObjectSettingsDef.StepAndRepeat_NumberOfColumns);
            elements.Load(XObjectSettingsDef.StepAndRepeat_RowStep);
            elements.Load(XObjectSettingsDef.StepAndRepeat_ColumnStep);
            elements.Load(XObjectSettingsDef.StepAndRepeat_BasePosition);
            elements.Load(XObjectSettingsDef.StepAndRepeat_CountIndividually);
            elements.Load(XObjectSettingsDef.StepAndRepeat_CountMarkingOff);
            elements.Load(XObjectSettingsDef.StepAndRepeat_CounterStartingPosition);
            elements.Load(XObjectSettingsDef.StepAndRepeat_CountDirection);

            // Fine adjustments are loaded as a collection keyed by their id attribute.
            elements.LoadCollection(cat, XObjectSettingsDef.StepAndRepeatFineAdjustment_Id);
            elements.ValidateElements();

            var attrEnabled = XObjectSettingsDef.StepAndRepeat_Enabled;
            // The enabled flag is an attribute of the element itself, not a loaded child.
            var attr = ParsingElementResolver.FindAttribute(element, attrEnabled);
            // Enabled is set first and the descriptors are refreshed, and the same is done for
            // CountIndividually. The values parsed after them are therefore set with those two
            // already applied.
            sct.ParseAndSetValue(attr, attrEnabled);
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_CountIndividually);
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_NumberOfRows);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_NumberOfColumns);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_RowStep);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_ColumnStep);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_BasePosition);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_CountMarkingOff);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_CounterStartingPosition);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeat_CountDirection);

            // The repeat setting is fetched after all group values are set, so its Enabled
            // reflects the attribute just parsed.
            var setting = sct.GetComponent<ObjectGroup>().FindRepeatSetting();
            var items = elements.GetLoadedItems(cat);

            // Any fine adjustment item present while step and repeat is disabled makes the data
            // inconsistent. With no items, a disabled setting is accepted.
            if (items.Any() && setting.Enabled == false)
            {
                throw element.CreateException(XMarkDataParseError.InconsistentData);
            }

            foreach (var item in items)
            {
                // Each fine adjustment gets its own object and nested section, and its id is
                // parsed before its other values.
                var fine = new StepAdjustSetting();

                using (var subSct = BeginParse(fine))
                {
                    ParseFineAdjustmentId(item, setting, subSct);
                    ParseStepAndRepeatFineAdjustment(item, subSct);
                }

                // Appending here, after the id check, lets later items be checked against this
                // one.
                setting.AddDirect(fine);
            }
        }

        #region ステップアンドリピート微調整
        /// <summary>
        /// XML上のステップアンドリピート微調整のIDを解析します。
        /// </summary>
        /// <param name="element">XMLで当該のIDを格納している要素を取得するための要素。</param>
        /// <param name="setting">読み込み先のステップアンドリピートの設定オブジェクト。</param>
        /// <param name="sct">読み込み作業を行うコンテンツ。</param>
        private void ParseFineAdjustmentId(XElement element, StepRepeatSetting setting, XMarkDataParseSection sct)
        {
            var def = XObjectSettingsDef.StepAndRepeatFineAdjustment_Id;
            var attr = ParsingElementResolver.FindAttribute(element, def);
            sct.ParseAndSetValue(attr, def);

            // The adjustment just parsed is not yet in FineAdjustment, so only an earlier item
            // with the same id triggers the duplicate error.
            var fineAdjustment = sct.GetComponent<StepAdjustSetting>();

            if (setting.FineAdjustment.Any(o => o.ID == fineAdjustment.ID))
            {
                throw element.CreateException(XMarkDataParseError.DuplicateUniqueData);
            }
        }

        /// <summary>
        /// XML上のステップアンドリピート微調整を解析します。
        /// </summary>
        /// <param name="element">ステップアンドリピート微調整要素。</param>
        /// <param name="sct">読み込み作業を行うコンテンツ。</param>
        private void ParseStepAndRepeatFineAdjustment(XElement element, XMarkDataParseSection sct)
        {
            var elements = new ParsingElementLoader(element);

            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_Item);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_Element);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_StartRow);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_StartColumn);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_LastRow);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_LastColumn);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_XMovement);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_YMovement);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_ZMovement);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_RotationMovement);
            elements.Load(XObjectSettingsDef.StepAndRepeatFineAdjustment_LaserPowerCorrection);
            elements.ValidateElements();

            // Item and Element are set and the descriptors refreshed before the row, column,
            // movement and power correction values. Those values are parsed after that refresh.
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_Item);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_Element);
            sct.RefreshPropertyDescriptors();
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_StartRow);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_StartColumn);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_LastRow);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_LastColumn);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_XMovement);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_YMovement);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_ZMovement);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_RotationMovement);
            sct.ParseAndSetValue(elements, XObjectSettingsDef.StepAndRepeatFineAdjustment_LaserPowerCorrection);
        }
        #endregion
        #endregion
    }
}
