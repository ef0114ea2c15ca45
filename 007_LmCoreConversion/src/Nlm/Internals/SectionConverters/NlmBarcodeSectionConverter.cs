/*
 * Reads the NLM [Barcode] section during the conversion phase only. It fills a fresh Gs1GuardInfo
 * on the shared conversion context with the GS1 limit mode and the left and right guard widths.
 * Each value is checked: a bad Gs1Ltd is logged and left unassigned, while out-of-range guards are
 * logged yet still stored. A throwaway GS1DataBar object supplies the property descriptors and
 * display names that the range checks and log entries use. A BCSOption key that reads as an
 * integer is only reported as not converted.
 */
namespace LmCore.Conversion.Nlm.Internals.SectionConverters {
    using System;
    using System.Linq;
    using LmCore.Utility;
    using Gs1DataBarType = LmCore.MarkingData.GS1DataBarObject.GS1DataBarType;

    /// <summary>
    /// NLMファイルの[Barcode]セクションを変換するクラスです。
    /// </summary>
    internal class NlmBarcodeSectionConverter
        : NlmSectionConverter {

        /// <summary>
        /// 初期化フェーズの優先度を取得します。
        /// </summary>
        internal override int? InitializationPriority {
            // Null goes with OnInitialize below, which throws InvalidOperationException if it is
            // ever called.
            get { return null; }
        }

        /// <summary>
        /// 変換フェーズの優先度を取得します。
        /// </summary>
        /// <value>変換フェーズの優先度</value>
        internal override int? ConversionPriority {
            get { return 1; }
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="context"><see cref="FileConversionContext"/> オブジェクトを指定します。</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets) {
            throw new InvalidOperationException("呼び出し不可");
        }

        /// <summary>
        /// 棒線、バーコード、GS1 Databarセクションから変換します。
        /// </summary>
        /// <param name="context"><see cref="FileConversionContext"/> オブジェクトを指定します。</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets) {
            string sectionName = "Barcode";

            // Built only as a source of property metadata for validation and log text; it is never
            // stored in the targets.
            var dummyGs1db = new LmCore.MarkingData.GS1DataBarObject(MarkingData.BarcodeKind.GS1DataBar, Gs1DataBarType.OmnidirectionalAndTruncated, null);

            // GS1Guard情報を作る
            context.Gs1Guards = new Gs1GuardInfo();
            const int Min = 0;
            const int Max = 2;
            int gs1Ltd = context.InputData.GetInt32(sectionName, "Gs1Ltd", 0);
            // Enumerable.Range takes a start and a count, so Range(0, 3) accepts 0, 1 and 2, and a
            // missing key reads as 0. A value such as 5 leaves Gs1Ltd unassigned and adds an
            // InvalidValue log entry naming the GS1 DataBar type and the LeftGuard category.
            if (Enumerable.Range(Min, Max + 1).Contains(gs1Ltd)) {
                context.Gs1Guards.Gs1Ltd = EnumHelper.ConvertToEnum<Gs1GuardInfo.Gs1LtdTypes>(gs1Ltd, Gs1GuardInfo.Gs1LtdTypes.Std2006);
            } else {
                var subSectionNames = new string[] {
                    Properties.Resources.NLM_TriggerAndVariousSettings,
                    Properties.Resources.NLM_BarcodeSettings,
                    Properties.Resources.NLM_GS1Databar,
                    Properties.Resources.NLM_Iec_Iso_24724,
                };

                var gs1LeftGuardName = PropertyNameHelper.GetCategoryName(() => dummyGs1db.LeftGuard);
                var items = new string[] {
                    PropertyNameHelper.ToDisplayName(dummyGs1db.GetType()),
                    gs1LeftGuardName,
                };

                context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, subSectionNames, items, gs1Ltd));
            }
            // A missing key reads as 30. The range comes from the declared limits of the
            // GS1DataBar LeftGuard property; failing it only logs, and the value is still assigned
            // below.
            int leftGuard = context.InputData.GetInt32(sectionName, "LeftGuard", 30);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dummyGs1db, "LeftGuard"), leftGuard)) {
                context.Logger2.LogOutOfRange(new string[] {
                    Properties.Resources.NLM_TriggerAndVariousSettings,
                    Properties.Resources.NLM_BarcodeSettings,
                    Properties.Resources.NLM_GS1Databar,
                    Properties.Resources.NLM_GS1DatabarLeftGuard,
                });
            }
            context.Gs1Guards.LeftGuard = leftGuard;

            // Same handling as LeftGuard, except that a missing key reads as 60.
            int rightGuard = context.InputData.GetInt32(sectionName, "RightGuard", 60);
            if (!context.Validator.IsInRange(PropertyNameHelper.GetPropertyDescriptor(dummyGs1db, "RightGuard"), rightGuard)) {
                context.Logger2.LogOutOfRange(new string[] {
                    Properties.Resources.NLM_TriggerAndVariousSettings,
                    Properties.Resources.NLM_BarcodeSettings,
                    Properties.Resources.NLM_GS1Databar,
                    Properties.Resources.NLM_GS1DatabarRightGuard,
                });
            }
            context.Gs1Guards.RightGuard = rightGuard;

            int dummmy;
            // The parsed value is discarded; a successful read alone triggers the
            // not-conversion-target log.
            if (context.InputData.TryGetInt32(sectionName, "BCSOption", out dummmy)) {
                context.Logger2.LogNotConversionTarget(new string[] {
                    Properties.Resources.NLM_EnvironmentSettings,
                    Properties.Resources.NLM_Communication_IOSettings,
                    string.Format("{0}/{1}", Properties.Resources.NLM_Rs232c, Properties.Resources.NLM_Ethernet),
                    Properties.Resources.NLM_BscCommand,
                });
            }
        }
    }
}
