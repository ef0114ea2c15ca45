/*
 * These converters decide, for each property of an edited object, whether a property grid shows it
 * and whether it is read-only, based on the object's current values. Each class overrides
 * GetDynamicDisplayDescriptor, which gets the instance, the descriptor collection and one
 * descriptor. It returns a DynamicDisplayDescriptor with the visibility and read-only flags, or
 * null when the value is not the type the converter handles. The marking-object converters usually
 * ask the base class first and apply their own rules only when it returns null, while the settings
 * converters mostly decide alone. Properties are matched by name through nameof or string
 * literals, so a renamed property silently loses its rule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using LmCore.MarkingData;

namespace LmCore.Utility {
    /// <summary>
    /// QRCodeObject 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class QRCodeConverter : MarkingObjectBaseConveter {
        /// <summary>
        /// If the base class returns a descriptor, that answer wins and none of the rules below
        /// run. Otherwise the result starts from the descriptor's own IsBrowsable and IsReadOnly,
        /// and only the matched names are changed. Unlike TrueTypeObjectConverter, a value that is
        /// not a QRCodeObject still gets a descriptor with those defaults rather than null.
        /// </summary>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            //先に基底クラスの方に処理を賭してもらう
            DynamicDisplayDescriptor dd = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (dd != null) {
                return dd;
            }
            // These defaults are what is returned for any property name the switch below does not
            // list.
            bool visibled = item.IsBrowsable;
            bool readonlied = item.IsReadOnly;
            
            QRCodeObject qrcode;
            if ((qrcode = value as QRCodeObject) != null) {
                //QRCodeObjectの場合
                if(BarcodeConverter.IsLaserDetailPropertyNameForHumanReadable(item.Name)) {
                    visibled = qrcode.UseHumanReadable;
                }
                else {
                    switch(item.Name) {
                        case nameof(QRCodeObject.Font):
                        case nameof(QRCodeObject.BoldWeight):
                        case nameof(QRCodeObject.CharHeight):
                        case nameof(QRCodeObject.CharWidth):
                        case nameof(QRCodeObject.CharInterval):
                        case nameof(QRCodeObject.IsInsertLineFeeds):
                        case nameof(QRCodeObject.IsHumanReadableAutoAdjust):
                            visibled = qrcode.UseHumanReadable;
                            break;
                        // The text offsets are shown only with human-readable text, and they
                        // become read-only while IsHumanReadableAutoAdjust is true.
                        case nameof(QRCodeObject.TextOffsetX):
                        case nameof(QRCodeObject.TextOffsetY):
                            visibled = qrcode.UseHumanReadable;
                            readonlied = qrcode.IsHumanReadableAutoAdjust;
                            break;
                        case nameof(QRCodeObject.LineInterval):
                            // LineInterval needs both flags, for example UseHumanReadable true
                            // with IsInsertLineFeeds false hides it.
                            visibled = qrcode.UseHumanReadable && qrcode.IsInsertLineFeeds;
                            break;
                        case nameof(QRCodeObject.QRMode):
                            // QRMode applies to QR, MicroQRCode and SecurityQR; IQR uses the
                            // separate IQRMode case instead.
                            visibled = qrcode.Kind == BarcodeKind.QR || qrcode.Kind == BarcodeKind.MicroQRCode || qrcode.Kind == BarcodeKind.SecurityQR;
                            break;
                        case nameof(QRCodeObject.Model):
                            // Model is shown only for plain QR, and not when its Standard is
                            // Gbt18284.
                            visibled = qrcode.Kind == BarcodeKind.QR && qrcode.Standard != QRStandard.Gbt18284;
                            break;
                        case nameof(QRCodeObject.IQRMode):
                            visibled = qrcode.Kind == BarcodeKind.IQR;
                            break;
                        case nameof(QRCodeObject.ModuleFillLines):
                        case nameof(QRCodeObject.ModuleSizeH):
                        case nameof(QRCodeObject.ModuleSizeV):
                            // Fill lines and module sizes belong to the four line-based patterns;
                            // Dots, Circle, Font and any other pattern hide them.
                            visibled = (qrcode.PatternType == TwoDimCodePatternType.Horizontal
                                || qrcode.PatternType == TwoDimCodePatternType.Vertical
                                || qrcode.PatternType == TwoDimCodePatternType.RasterHorizontal
                                || qrcode.PatternType == TwoDimCodePatternType.RasterVertical);
                            break;
                        // ModuleFillPitch uses the same four-pattern rule as the fill lines and
                        // sizes above.
                        case nameof(QRCodeObject.ModuleFillPitch):
                            visibled = (qrcode.PatternType == TwoDimCodePatternType.Horizontal
                                || qrcode.PatternType == TwoDimCodePatternType.Vertical
                                || qrcode.PatternType == TwoDimCodePatternType.RasterHorizontal
                                || qrcode.PatternType == TwoDimCodePatternType.RasterVertical);
                            break;
                        // The fill direction splits by axis: horizontal and raster-horizontal show
                        // the horizontal direction, vertical and raster-vertical show the vertical
                        // one.
                        case nameof(QRCodeObject.ModuleFillDirectionHorizontal):
                            visibled = (qrcode.PatternType == TwoDimCodePatternType.Horizontal
                                || qrcode.PatternType == TwoDimCodePatternType.RasterHorizontal);
                            break;
                        case nameof(QRCodeObject.ModuleFillDirectionVertical):
                            visibled = (qrcode.PatternType == TwoDimCodePatternType.Vertical
                                || qrcode.PatternType == TwoDimCodePatternType.RasterVertical);
                            break;
                        // RadiationTime is shown only for the Dots pattern, and ModuleDiameter
                        // below only for Circle.
                        case nameof(QRCodeObject.RadiationTime):
                            visibled = qrcode.PatternType == TwoDimCodePatternType.Dots;
                            break;
                        case nameof(QRCodeObject.ModuleDiameter):
                            visibled = qrcode.PatternType == TwoDimCodePatternType.Circle;
                            break;
                        // The quiet zone fill choice depends only on LightModuleEnabled, not on
                        // the pattern type.
                        case nameof(QRCodeObject.QuietZoneFillType):
                            visibled = qrcode.LightModuleEnabled;
                            break;
                        case nameof(QRCodeObject.QuietZoneModuleFillLines):
                        case nameof(QRCodeObject.QuietZoneFillLaserPowerOffset):
                        case nameof(QRCodeObject.QuietZoneFillScanSpeedOffset):
                        case nameof(QRCodeObject.QuietZoneFillPulseCycleOffset):
                        case nameof(QRCodeObject.QuietZoneFillPitchHorizontal):
                        case nameof(QRCodeObject.QuietZoneFillPitchVertical):
                            // The quiet zone detail settings need both LightModuleEnabled and a
                            // fill type of Pattern1, Pattern2 or Pattern3; any other fill type
                            // hides all six.
                            visibled = qrcode.LightModuleEnabled && (
                                qrcode.QuietZoneFillType == TwoDimCodeQuietZoneFill.Pattern1
                                || qrcode.QuietZoneFillType == TwoDimCodeQuietZoneFill.Pattern2
                                || qrcode.QuietZoneFillType == TwoDimCodeQuietZoneFill.Pattern3);
                            break;
                        case nameof(QRCodeObject.Standard):
                            visibled = qrcode.Kind == BarcodeKind.QR;
                            break;
                        case nameof(QRCodeObject.SkipMarking):
                            // SkipMarking is hidden when the platform compatibility mode resolved
                            // for this object is LpMSZCompat and shown for every other mode.
                            var pm = MarkerActionSetting.GetPlatformCompatibleModeFrom(qrcode);
                            visibled = (pm != PlatformCompatibleMode.LpMSZCompat);
                            break;

                        //モジュールデザインの余白パターン設定部
                        case nameof(QRCodeObject.MarginPatternCode):
                            // Each module design group (margin, dark, light) follows the same
                            // scheme: the pattern code needs its enabled flag and the Font
                            // pattern, the repeat count needs the flag and
                            // CanBrowseRepeatPrintCount, and the three offsets need only the flag.
                            visibled = qrcode.MarginEnabled && qrcode.PatternType == TwoDimCodePatternType.Font;
                            break;
                        case nameof(QRCodeObject.MarginRepeatPrintCount):
                            // For example, MarginEnabled true with the Dots pattern hides
                            // MarginRepeatPrintCount but still shows the margin offsets.
                            visibled = qrcode.MarginEnabled && CanBrowseRepeatPrintCount(qrcode.PatternType);
                            break;
                        case nameof(QRCodeObject.MarginLaserPowerOffset):
                        case nameof(QRCodeObject.MarginScanSpeedOffset):
                        case nameof(QRCodeObject.MarginPulseCycleOffset): 
                            visibled = qrcode.MarginEnabled;
                            break;

                        //モジュールデザインの黒色パターン設定部
                        case nameof(QRCodeObject.DarkModulePatternCode):
                            visibled = qrcode.DarkModuleEnabled && qrcode.PatternType == TwoDimCodePatternType.Font;
                            break;
                        case nameof(QRCodeObject.DarkModuleRepeatPrintCount):
                            visibled = qrcode.DarkModuleEnabled && CanBrowseRepeatPrintCount(qrcode.PatternType);
                            break;
                        case nameof(QRCodeObject.DarkModuleLaserPowerOffset):
                        case nameof(QRCodeObject.DarkModuleScanSpeedOffset):
                        case nameof(QRCodeObject.DarkModulePulseCycleOffset):
                            visibled = qrcode.DarkModuleEnabled;
                            break;

                        //モジュールデザインの白色パターン設定部
                        case nameof(QRCodeObject.LightModulePatternCode):
                            visibled = qrcode.LightModuleEnabled && qrcode.PatternType == TwoDimCodePatternType.Font;
                            break;
                        case nameof(QRCodeObject.LightModuleRepeatPrintCount):
                            visibled = qrcode.LightModuleEnabled && CanBrowseRepeatPrintCount(qrcode.PatternType);
                            break;
                        case nameof(QRCodeObject.LightModuleLaserPowerOffset):
                        case nameof(QRCodeObject.LightModuleScanSpeedOffset):
                        case nameof(QRCodeObject.LightModulePulseCycleOffset):
                            visibled = qrcode.LightModuleEnabled;
                            break;

                        //モジュールデザインのアライメントパターン設定部
                        case nameof(QRCodeObject.AlignmentEnabled):
                            // The alignment switch is offered only for kind QR drawn with the Font
                            // pattern, so other kinds never see any alignment settings.
                            visibled = BarcodeKind.QR == qrcode.Kind && qrcode.PatternType == TwoDimCodePatternType.Font;
                            break;
                        case nameof(QRCodeObject.AlignmentPatternCode):
                        case nameof(QRCodeObject.AlignmentRepeatPrintCount):
                        case nameof(QRCodeObject.AlignmentLaserPowerOffset):
                        case nameof(QRCodeObject.AlignmentScanSpeedOffset):
                        case nameof(QRCodeObject.AlignmentPulseCycleOffset):
                            // The alignment details also require AlignmentEnabled, on top of the
                            // same QR and Font conditions as the switch itself.
                            visibled = BarcodeKind.QR == qrcode.Kind && TwoDimCodePatternType.Font == qrcode.PatternType && qrcode.AlignmentEnabled;
                            break;

                            //モジュールデザインのファインダパターン設定部
                        case nameof(QRCodeObject.FinderEnabled):
                            // Unlike alignment, the finder switch does not depend on the barcode
                            // kind, only on the Font pattern.
                            visibled = qrcode.PatternType == TwoDimCodePatternType.Font;
                            break;
                        case nameof(QRCodeObject.FinderPatternCode):
                        case nameof(QRCodeObject.FinderRepeatPrintCount):
                        case nameof(QRCodeObject.FinderLaserPowerOffset):
                        case nameof(QRCodeObject.FinderScanSpeedOffset):
                        case nameof(QRCodeObject.FinderPulseCycleOffset):
                            // The finder details need the Font pattern and FinderEnabled.
                            visibled = TwoDimCodePatternType.Font == qrcode.PatternType && qrcode.FinderEnabled;
                            break;

                    }
                }

            }
            // The flags may be unchanged defaults here, either for an unlisted name or for a value
            // that is not a QRCodeObject.
            return new DynamicDisplayDescriptor(item, visibled, readonlied);
        }

        /// <summary>
        /// Decides whether the margin, dark and light repeat print counts can be shown for a
        /// pattern type. Font, Horizontal, Vertical and Circle return true. Dots, both raster
        /// patterns and any other value return false through the default case.
        /// </summary>
        private static bool CanBrowseRepeatPrintCount(TwoDimCodePatternType patternType) {
            switch (patternType) {
                case TwoDimCodePatternType.Font:
                case TwoDimCodePatternType.Horizontal:
                case TwoDimCodePatternType.Vertical:
                case TwoDimCodePatternType.Circle:
                    //フォント / 横 / 縦 / 円パターンの時だけ、繰返し回数を表示
                    return true;

                case TwoDimCodePatternType.Dots:
                case TwoDimCodePatternType.RasterHorizontal:
                case TwoDimCodePatternType.RasterVertical:
                default:
                    //ドットパターン / ラスターパターンなどは 繰返し回数を非表示
                    return false;
            }
        }

    }

    /// <summary>
    /// TrueTypeObject 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class TrueTypeObjectConverter : MarkingObjectBaseConveter {

        /// <summary>
        /// プロパティに紐づく動的に変更される DynamicDisplayDescriptor を取得します。
        /// </summary>
        /// <param name="value">現在編集対象となっているプロパティが直属するインスタンスのオブジェクト</param>
        /// <param name="item">現在編集対象となっているプロパティのディスクリプタ</param>
        /// <returns>動的に変更される DynamicDisplayDescriptor</returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            //先に基底クラスの方に処理を賭してもらう
            DynamicDisplayDescriptor dd = base.GetDynamicDisplayDescriptor(value, properties, item);
            // A non-null base answer is returned as is, so the category and shape rules below
            // never override it.
            if (dd != null) {
                return dd;
            }

            TrueTypeObject trueTypeObject;
            // After the base class gives no answer, any value other than a TrueTypeObject yields
            // null and not a default descriptor.
            if ((trueTypeObject = value as TrueTypeObject) == null) {
                return null;
            }

            bool visibled = item.IsBrowsable;
            bool readonlied = item.IsReadOnly;

            //編集中でない場合
            if (!trueTypeObject.IsEditing && item.Category != null) {
                // The category is trimmed before the lookup, so surrounding whitespace in the
                // attribute does not affect the match.
                string category = item.Category.Trim();

                //ハッチング系のカテゴリか文字設定のカテゴリに属する属性は read-only property とする
                if (LmData.Properties.Resources.HatchingCat.Contains(category) || LmData.Properties.Resources.TextSettingCat.Contains(category)) {
                    // This read-only flag is not reset by any switch case below except IsEditing,
                    // so hatching and text setting properties stay locked until editing starts.
                    readonlied = true;
                }
            }

            //以下、TrueTypeObject にある プロパティのパラメータチューニング

            bool isShapeIsStraightHorizontal = trueTypeObject.Shape == TrueTypeShape.StraightHorizontal;
            // Both arc directions share one flag, so every arc-only property behaves the same for
            // ArcOutward and ArcInward.
            bool isShapeIsArc = TrueTypeShape.ArcOutward == trueTypeObject.Shape || TrueTypeShape.ArcInward == trueTypeObject.Shape;
            bool isLayoutIsJustified = TrueTypeLayout.Justified == trueTypeObject.Layout;

            switch (item.Name) {
                case nameof(TrueTypeObject.IsEditing):      //編集中 を表す属性
                    // IsEditing ignores the category rule and is read-only when the object cannot
                    // edit parameters or the descriptor itself is read-only.
                    readonlied = !trueTypeObject.CanEditParam || item.IsReadOnly;
                    break;

                // Shapes that are neither straight horizontal nor an arc hide both the
                // straight-line group here and the arc group below.
                case nameof(TrueTypeObject.PositionX):
                case nameof(TrueTypeObject.PositionY):
                case nameof(TrueTypeObject.Angle):
                case nameof(TrueTypeObject.VOrigin):
                    visibled = isShapeIsStraightHorizontal; //「直線 横方向」の時だけ表示
                    break;

                case nameof(TrueTypeObject.Radius):
                case nameof(TrueTypeObject.TextCenterX):
                case nameof(TrueTypeObject.TextCenterY):
                case nameof(TrueTypeObject.BaseAngle):
                    visibled = isShapeIsArc; //「円弧（外周）or 円弧（内周）(arc)」の時だけ表示
                    break;

                // Justified layout swaps the spacing property: a straight line shows TextWidth in
                // place of CharInterval, and an arc shows ArcOpenAngle in place of
                // CharIntervalAngle. For example, ArcInward with Justified shows ArcOpenAngle and
                // hides CharIntervalAngle, CharInterval and TextWidth.
                case nameof(TrueTypeObject.TextWidth):
                    visibled = isShapeIsStraightHorizontal && isLayoutIsJustified; //「直線 横方向」かつ文字（列）両端配置中の時だけ TextWidth を表示
                    break;
                case nameof(TrueTypeObject.CharInterval):
                    visibled = isShapeIsStraightHorizontal && !isLayoutIsJustified; //「直線 横方向」かつ文字（列）両端配置でない時だけ CharInterval を表示
                    break;
                case nameof(TrueTypeObject.CharIntervalAngle):
                    visibled = isShapeIsArc && !isLayoutIsJustified; //「円弧（外周）or 円弧（内周）(arc)」かつ文字（列）両端配置でない時だけ CharIntervalAngle を表示
                    break;
                case nameof(TrueTypeObject.ArcOpenAngle):
                    visibled = isShapeIsArc && isLayoutIsJustified; //「円弧（外周）or 円弧（内周）(arc)」かつ両端配置中の時だけ ArcOpenAngle を表示
                    break;

                case nameof(TrueTypeObject.HatchingDirection):
                case nameof(TrueTypeObject.HatchingPitch):
                case nameof(TrueTypeObject.HatchingMargin):
                case nameof(TrueTypeObject.IsWithoutOutline):
                    // IsWithoutOutline is grouped with the hatching settings, so it is hidden
                    // whenever IsHatched is false.
                    visibled = trueTypeObject.IsHatched; //ハッチング ON の時だけ Hatching* と OutlineMarking を表示
                    break;

                case nameof(TrueTypeObject.IsKerningEnabled):
                    // Kerning is offered only for the Proportional layout, whatever the shape.
                    visibled = TrueTypeLayout.Proportional == trueTypeObject.Layout;
                    break;
            }

            // Names not listed in the switch keep the descriptor's IsBrowsable together with the
            // read-only flag from the category rule.
            return new DynamicDisplayDescriptor(item, visibled, readonlied);
        }

    }

    /// <summary>
    /// StepRepeatSetting 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class StepRepeatConverter : SortedPropertyConverter {

        /// <summary>
        /// プロパティに紐づく動的に変更される DynamicDisplayDescriptor を取得します。
        /// </summary>
        /// <param name="value">現在編集対象となっているプロパティが直属するインスタンスのオブジェクト</param>
        /// <param name="item">現在編集対象となっているプロパティのディスクリプタ</param>
        /// <returns>動的に変更される DynamicDisplayDescriptor</returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            // No base call is made here, so these rules alone decide the result for a
            // StepRepeatSetting; any other value returns null.
            StepRepeatSetting stepRepeatSetting;
            if ((stepRepeatSetting = value as StepRepeatSetting) != null) {
                // While step repeat is disabled, every property except Enabled is hidden and
                // read-only, which leaves only the switch to turn it back on.
                if ((item.Name != "Enabled") && (stepRepeatSetting.Enabled == false)) {
                    return new DynamicDisplayDescriptor(item, false, true);
                }

                bool visibled = true;
                // The three counting properties are shown only when CountUpEachStep is true.
                if (item.Name == "MarkingOffCountAction" || item.Name == "CountStartPosition" || item.Name == "MarkingDirection") {
                    visibled = stepRepeatSetting.CountUpEachStep;
                }
                else if (item.Name == "StepSettings") {
                    // StepSettings is always hidden for an enabled setting.
                    visibled = false;
                }
                // The two-argument constructor gets no read-only flag from here.
                return new DynamicDisplayDescriptor(item, visibled);
            }
            return null;
        }
    }

    /// <summary>
    /// StepAdjustSetting 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class StepAdjustConverter : SortedPropertyConverter {

        /// <summary>
        /// プロパティに紐づく動的に変更される DynamicDisplayDescriptor を取得します。
        /// </summary>
        /// <param name="value">現在編集対象となっているプロパティが直属するインスタンスのオブジェクト</param>
        /// <param name="item">現在編集対象となっているプロパティのディスクリプタ</param>
        /// <returns>動的に変更される DynamicDisplayDescriptor</returns>
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            // All visibility here comes from TargetKind and AdjustKind, with string names compared
            // against the descriptor name.
            StepAdjustSetting stepScaleAdjustSetting;
            if ((stepScaleAdjustSetting = value as StepAdjustSetting) != null) {
                string strID = "ID";
                StepAdjustTargetKind targetKind = stepScaleAdjustSetting.TargetKind;
                string strTargetKind = "TargetKind";
                StepAdjustKind adjustKind = stepScaleAdjustSetting.AdjustKind;
                string strAdjustKind = "AdjustKind";
                string strTargetRow = "TargetRow";
                string strTargetCol = "TargetCol";
                string strStartRow = "StartRow";
                string strStartCol = "StartCol";
                string strEndRow = "EndRow";
                string strEndCol = "EndCol";

                bool visibled = true;

                // ID, AdjustKind and TargetKind are always visible, because they choose which of
                // the other properties apply.
                if (item.Name == strID || item.Name == strAdjustKind || item.Name == strTargetKind) {
                    visibled = true;
                }
                else if (item.Name == strTargetRow) {
                    // TargetRow and TargetCol are always hidden, whatever the target kind.
                    visibled = false;
                }
                else if (item.Name == strTargetCol) {
                    visibled = false;
                }
                else if (item.Name == strStartRow) {
                    // StartRow is shown for Single, Rows and Rect. Together with the cases below,
                    // Rows shows StartRow and EndRow, Cols shows StartCol and EndCol, Rect shows
                    // all four and Single shows only the two start values.
                    switch (targetKind) {
                        case StepAdjustTargetKind.Single:
                        case StepAdjustTargetKind.Rows:
                        case StepAdjustTargetKind.Rect:
                            break;
                        default:
                            visibled = false;
                            break;
                    }
                }
                else if (item.Name == strStartCol) {
                    switch (targetKind) {
                        case StepAdjustTargetKind.Single:
                        case StepAdjustTargetKind.Cols:
                            break;
                        default:
                            // The default branch keeps StartCol visible for Rect, so the result is
                            // Single, Cols or Rect, the same set that StartRow uses with Rows in
                            // place of Cols.
                            if (targetKind != StepAdjustTargetKind.Rect) {
                                visibled = false;
                            }
                            break;
                    }
                }
                else if (item.Name == strEndRow) {
                    switch (targetKind) {
                        case StepAdjustTargetKind.Rows:
                        case StepAdjustTargetKind.Rect:
                            break;
                        default:
                            visibled = false;
                            break;
                    }
                }
                else if (item.Name == strEndCol) {
                    // EndCol is shown only for Cols and Rect.
                    if (targetKind != StepAdjustTargetKind.Cols && targetKind != StepAdjustTargetKind.Rect) {
                        visibled = false;
                    }
                }
                else if (item.Name == "Z") {
                    // Z needs AdjustKind Adjust and is hidden again when the owning file's general
                    // setting is in 3D mode.
                    visibled = adjustKind == StepAdjustKind.Adjust;
                    if (visibled) {
                        // A missing parent file or general setting leaves is3DMode false, so Z
                        // stays visible in that case.
                        var markingFile = stepScaleAdjustSetting.GetParent<MarkingFile>();

                        //基本設定が 3Dパターン 固定にしているとzの値をいくら変更しても無駄
                        var generalSetting = markingFile?.FindGeneralSetting();
                        var is3DMode = generalSetting?.Is3DMode ?? false;
                        if (is3DMode) {
                            visibled = false;
                        }
                    }

                }
                else {
                    // Every other property, such as the adjustment values, is shown only when
                    // AdjustKind is Adjust.
                    if (adjustKind != StepAdjustKind.Adjust) {
                        visibled = false;
                    }
                }
                return new DynamicDisplayDescriptor(item, visibled);
            }
            return null;
        }
    }

    /// <summary>
    /// 機能設定のカウンター 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class CounterConverter : SortedPropertyConverter {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {

            // Only the type is checked here; visibility for a FunctionCounterSetting is left
            // entirely to the base converter.
            var smFunctionCounterSetting = value as FunctionCounterSetting;

            if (smFunctionCounterSetting == null) {
                return null;
            }
            return base.GetDynamicDisplayDescriptor(value, properties, item);
        }
    }

    /// <summary>
    /// 機能設定の解除期限 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class LimitDateConverter : SortedPropertyConverter {

        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            FunctionLimitDateSetting functionLimitDateSetting;
            if ((functionLimitDateSetting = value as FunctionLimitDateSetting) != null) {

                string strIsIncludeToday = "IsIncludeToday";
                DateType enDateUnitType = functionLimitDateSetting.DateUnitType;
                bool visibled = true;

                // IsIncludeToday is hidden when the date unit is DAY, HOUR or MIN; any other unit
                // shows it, and every other property is always visible.
                if (enDateUnitType == DateType.DAY || enDateUnitType == DateType.HOUR || enDateUnitType == DateType.MIN) {
                    if (item.Name == strIsIncludeToday) {
                        visibled = false;
                    }
                }

                return new DynamicDisplayDescriptor(item, visibled);
            }
            return null;
        }
    }

    /// <summary>
    /// ランク/入力カウンタ 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class RankSettingConverter : SortedPropertyConverter {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            FunctionRankSetting functionRankSetting;
            if ((functionRankSetting = value as FunctionRankSetting) != null) {

                string strID = "ID";
                string strRankCondition3 = "RankCondition3";
                string strRankCondition4 = "RankCondition4";
                bool visibled = true;

                // ID is always hidden for a rank setting, whatever its parallel input type.
                if (item.Name == strID) {
                    visibled = false;
                }
                else {
                    // Conditions 3 and 4 are hidden while parallel input has four bits. All other
                    // conditions stay visible.
                    if (functionRankSetting.ParallelInput == ParallelInputType.FOUR_BITS) {
                        if (item.Name == strRankCondition3 || item.Name == strRankCondition4) {
                            visibled = false;
                        }
                    }
                }

                return new DynamicDisplayDescriptor(item, visibled);
            }
            return null;
        }
    }

    /// <summary>
    /// ランク/入力カウンタの条件入力 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class RankConditionConverter : SortedPropertyConverter {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            RankNumberSetting rankNumberSetting;
            if ((rankNumberSetting = value as RankNumberSetting) != null) {
                string strID = "ID";
                bool visibled = true;
                // The rank condition entry exposes everything except ID.
                if (item.Name == strID) {
                    visibled = false;
                }

                return new DynamicDisplayDescriptor(item, visibled);
            }
            return null;
        }
    }

    /// <summary>
    /// 抜き出し文字列 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class MarkingStringConverter : SortedPropertyConverter {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            // Only a RankText value gets a descriptor here; any other type returns null even if it
            // has an ID property.
            if (value is RankText) {
                bool visibled = true;
                if (item.Name == "ID") {
                    visibled = false;
                }

                return new DynamicDisplayDescriptor(item, visibled);
            }
            return null;
        }
    }

    /// <summary>
    /// 機能設定の操作者入力 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class OperatorInputSettingConverter : SortedPropertyConverter {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {
            // For a FunctionOperatorSetting only ID is hidden; all other properties stay visible.
            if (value is FunctionOperatorSetting) {
                string strID = "ID";
                bool visibled = true;
                if (item.Name == strID) {
                    visibled = false;
                }

                return new DynamicDisplayDescriptor(item, visibled);
            }
            return null;
        }
    }

    /// <summary>
    /// LogoObject 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class LogoConverter : MarkingObjectBaseConveter {

        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor) {

            // Unlike the QR and figure converters, the type check runs before the base call, so a
            // non-logo value never reaches the base class.
            var logo = value as LogoObject;
            if (logo == null) {
                return null;
            }

            // Non-browsable descriptors skip every rule and fall through to the one-argument
            // descriptor at the end.
            if (descriptor.IsBrowsable) {
                //先に基底クラスの方に処理を賭してもらう
                var dd = base.GetDynamicDisplayDescriptor(value, descriptors, descriptor);
                if (dd != null) {
                    return dd;
                }

                // The editable check decides from the logo's current values, and a false result
                // hides the property.
                if (!IsEditableProperty(descriptor, logo)) {
                    return new DynamicDisplayDescriptor(descriptor, false);
                }
                else if ("UseVariableParameters" == descriptor.Name) {  //可変ベクトル化パラメータ
                    // With no resource found, or no provider registered, UseVariableParameters
                    // keeps its visibility but becomes read-only.
                    var provider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
                    var res = provider?.GetLogoResource(logo.DataResourceKey);
                    if (res == null) {
                        return new DynamicDisplayDescriptor(descriptor, descriptor.IsBrowsable, true);
                    }
                }
                //リソースが無い場合、DXFレイヤは非表示にする
                else if ("DxfLayers" == descriptor.Name) {
                    // The same missing-resource condition hides DxfLayers entirely instead of
                    // making it read-only.
                    var provider = ServiceLocator.Instance.GetService<IResourceFileProvider>();
                    var res = provider?.GetLogoResource(logo.DataResourceKey);
                    if (res == null) {
                        return new DynamicDisplayDescriptor(descriptor, false);
                    }
                }

            }

            // This is reached for non-browsable descriptors and for browsable ones that no rule
            // above changed.
            return new DynamicDisplayDescriptor(descriptor);
        }

        /// <summary>
        /// Gives the base editable check the logo's FileType, IsFixedVecConvertParameterResolved
        /// and AspectRatio, keyed by those names, and returns its result unchanged.
        /// </summary>
        private bool IsEditableProperty(PropertyDescriptor descriptor, LogoObject logo) {

            var dicParam = new Dictionary<string, object>() {
                {"FileType", logo.FileType },
                {"IsFixedVecConvertParameterResolved", logo.IsFixedVecConvertParameterResolved },
                {"AspectRatio", logo.AspectRatio }
            };

            if (!base.IsEditableProperty(descriptor, dicParam)) {
                return false;
            }

            return true;
        }

    }

    /// <summary>
    /// VectorParameter 用 の PropertyConverter の実装クラス
    /// </summary>
    internal sealed class VecConvertParameterConverter : SortedPropertyConverter {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection descriptors, PropertyDescriptor descriptor) {

            VecConvertParameter cnvParam;
            // A value that is not a VecConvertParameter returns null before any rule runs.
            if ((cnvParam = value as VecConvertParameter) == null) {
                return null;
            }

            // Unlike the marking-object converters, the local rules run before the base class, and
            // only for browsable descriptors.
            if (descriptor.IsBrowsable) {
                if (!IsEditableProperty(descriptor, cnvParam)) {
                    return new DynamicDisplayDescriptor(descriptor, false);
                }
                //ビットマップの場合、最適化パラメータは無効
                else if (!descriptor.IsReadOnly && "Optimize" == descriptor.Name) {
                    if (LogoFileType.BMP == cnvParam.FileType || LogoFileType.JPG == cnvParam.FileType) {
                        return new DynamicDisplayDescriptor(descriptor, descriptor.IsBrowsable, true);
                    }
                }
            }

            //先に基底クラスの方に処理を賭してもらう
            return base.GetDynamicDisplayDescriptor(value, descriptors, descriptor);
        }

        /// <summary>
        /// Gives the base editable check the parameter's FileType, CnvBehavior, AspectRatio and
        /// InputMode, keyed by those names.
        /// </summary>
        private bool IsEditableProperty(PropertyDescriptor descriptor, VecConvertParameter cnvParam) {

            var dicParam = new Dictionary<string, object>() {
                {"FileType", cnvParam.FileType },
                {"CnvBehavior", cnvParam.CnvBehavior },
                {"AspectRatio", cnvParam.AspectRatio  },
                {"InputMode", cnvParam.InputMode }
            };

            if (!base.IsEditableProperty(descriptor, dicParam)) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Figure 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class FigureConverter : MarkingObjectBaseConveter {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {

            //先に基底クラスの方に処理を賭してもらう
            DynamicDisplayDescriptor dd = base.GetDynamicDisplayDescriptor(value, properties, item);
            // A base answer takes priority, so the figure rules apply only when the base returns
            // null.
            if (dd != null) {
                return dd;
            }

            Figure figure;
            if ((figure = value as Figure) != null) {
                DynamicDisplayDescriptor descriptor = null;
                // LineLength and BrokenLength are shown only while BrokenLine is true.
                if (item.Name == "LineLength" || item.Name == "BrokenLength") {
                    descriptor = (figure.BrokenLine) ? new DynamicDisplayDescriptor(item) : new DynamicDisplayDescriptor(item, false);
                }
                else {
                    descriptor = new DynamicDisplayDescriptor(item);
                }

                //FigureのIsConnectedがTrueの時は、
                //IsMarkable と WaitingTime を非表示にする
                if (figure.IsConnected) {
                    // This check runs after the one above and replaces its result, so a connected
                    // figure hides IsMarkable and WaitingTime.
                    if (item.Name == "IsMarkable" || item.Name == "WaitingTime") {
                        descriptor = new DynamicDisplayDescriptor(item, false);
                    }
                }
                return descriptor;
            }

            // Reached only when the base returned null and the value is not a Figure.
            return null;
        }
    }

    /// <summary>
    /// Flying設定共通部分のパラメータを解決するために定義した抽象クラス
    /// </summary>
    internal abstract class FlyingSettingConverterBase : SortedPropertyConverter {

        /// <summary>
        /// These fields hold the property names of FlyingSettingBase so that derived converters can
        /// match descriptor names without string literals.
        /// </summary>
        protected static readonly string pnMode;
        protected static readonly string pnDirection;
        protected static readonly string pnDelayDistance;
        protected static readonly string pnTrigger;
        protected static readonly string pnMarkingInterval;
        protected static readonly string pnEncoderSignal;
        protected static readonly string pnLineSpeed;
        protected static readonly string pnEncoderPulse;
        protected static readonly string pnAutoEncoderDistance;
        protected static readonly string pnMarkingStartPosition;
        protected static readonly string pnWorkReferencePosition;
        protected static readonly string pnMultiTriggerTimeoutPeriod;
        protected static readonly string pnQualityAdjustment;

        /// <summary>
        /// The static constructor first sets every field to empty and then assigns the real names.
        /// Assigning a readonly static field twice is allowed inside the static constructor.
        /// </summary>
        static FlyingSettingConverterBase() {
            pnMode = string.Empty;
            pnDirection = string.Empty;
            pnDelayDistance = string.Empty;
            pnTrigger = string.Empty;
            pnMarkingInterval = string.Empty;
            pnEncoderSignal = string.Empty;
            pnLineSpeed = string.Empty;
            pnEncoderPulse = string.Empty;
            pnAutoEncoderDistance = string.Empty;
            pnMarkingStartPosition = string.Empty;
            pnWorkReferencePosition = string.Empty;
            pnMultiTriggerTimeoutPeriod = string.Empty;
            pnQualityAdjustment = string.Empty;

            // nameof is resolved at compile time, so using members of this null local never
            // dereferences it.
            FlyingSettingBase obj = null;
            pnMode = nameof(obj.Mode);
            pnDirection = nameof(obj.Direction);
            pnDelayDistance = nameof(obj.DelayDistance);
            pnTrigger = nameof(obj.Trigger);
            pnMarkingInterval = nameof(obj.MarkingInterval);
            pnEncoderSignal = nameof(obj.EncoderSignal);
            pnLineSpeed = nameof(obj.LineSpeed);
            pnEncoderPulse = nameof(obj.EncoderPulse);
            pnAutoEncoderDistance = nameof(obj.AutoEncoderDistance);
            pnWorkReferencePosition = nameof(obj.WorkReferencePosition);
            pnMarkingStartPosition = nameof(obj.MarkingStartPosition);
            pnMultiTriggerTimeoutPeriod = nameof(obj.MultiTriggerTimeoutPeriod);
            pnQualityAdjustment = nameof(obj.QualityAdjustment);
        }
    }

    /// <summary>
    /// CommonFlyingSetting 用 の PropertyConverter の実装クラス
    /// </summary>
    internal class CommonFlyingSettingConverter : FlyingSettingConverterBase {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item) {

            var commonFlyingSetting = value as CommonFlyingSetting;
            if (commonFlyingSetting == null) {
                return null;
            }

            var visibled = true;

            // Mode is always shown, because it decides whether any other flying property applies.
            if (item.Name != FlyingSettingConverterBase.pnMode) {
                var mode = commonFlyingSetting.Mode;
                // In STILL mode every property except Mode is hidden.
                if (FlyingModeOptions.STILL == mode) {
                    visibled = false;
                }
                else {
                    var offlineEdit = commonFlyingSetting.IsOfflineEdit;
                    // Offline editing shows only Mode, Direction, DelayDistance, Trigger and
                    // EncoderSignal; the encoder and trigger checks below are skipped in that
                    // case.
                    if (offlineEdit) {
                        if (item.Name != FlyingSettingConverterBase.pnMode
                            && item.Name != FlyingSettingConverterBase.pnDirection
                            && item.Name != FlyingSettingConverterBase.pnDelayDistance
                            && item.Name != FlyingSettingConverterBase.pnTrigger
                            && item.Name != FlyingSettingConverterBase.pnEncoderSignal
                            ) {
                            visibled = false;
                        }
                    }
                    else if (item.Name == FlyingSettingConverterBase.pnMarkingInterval) {
                        // MarkingInterval applies only to the EQUAL_INTERVAL trigger.
                        var trigger = commonFlyingSetting.Trigger;
                        if (FlyingTriggerOptions.EQUAL_INTERVAL != trigger) {
                            visibled = false;
                        }
                    }
                    else if (item.Name == FlyingSettingConverterBase.pnLineSpeed) {
                        // The encoder signal picks one parameter: LineSpeed for INTERNAL,
                        // EncoderPulse for EXTERNAL, and both AutoEncoderDistance and
                        // MultiTriggerTimeoutPeriod for AUTO.
                        var encoderSignal = commonFlyingSetting.EncoderSignal;
                        if (EncoderSignalOptions.INTERNAL != encoderSignal) {
                            visibled = false;
                        }
                    }
                    else if (item.Name == FlyingSettingConverterBase.pnEncoderPulse) {
                        var encoderSignal = commonFlyingSetting.EncoderSignal;
                        if (EncoderSignalOptions.EXTERNAL != encoderSignal) {
                            visibled = false;
                        }
                    }
                    else if (item.Name == FlyingSettingConverterBase.pnAutoEncoderDistance) {
                        var encoderSignal = commonFlyingSetting.EncoderSignal;
                        if (EncoderSignalOptions.AUTO != encoderSignal) {
                            visibled = false;
                        }
                    }
                    else if (item.Name == FlyingSettingConverterBase.pnMultiTriggerTimeoutPeriod) {
                        var encoderSignal = commonFlyingSetting.EncoderSignal;
                        if (EncoderSignalOptions.AUTO != encoderSignal) {
                            visibled = false;
                        }
                    }

                    // These five names are hidden in every non-STILL case after the branch above,
                    // so the trigger and encoder checks do not change the result for
                    // MarkingInterval and LineSpeed.
                    if (item.Name == FlyingSettingConverterBase.pnMarkingInterval
                        || item.Name == FlyingSettingConverterBase.pnLineSpeed
                        || item.Name == FlyingSettingConverterBase.pnWorkReferencePosition
                        || item.Name == FlyingSettingConverterBase.pnMarkingStartPosition
                        || item.Name == FlyingSettingConverterBase.pnQualityAdjustment
                        ) {
                        visibled = false;
                    }

                    //DisableTriggerDistance が真の時は DelayDistance を非表示にする
                    bool? disabledTriggerDistance = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>().GetIsDisableTriggerDistance();
                    // When the trigger distance is disabled, DelayDistance is hidden even in
                    // offline editing, where it would otherwise stay visible.
                    if (item.Name == FlyingSettingConverterBase.pnDelayDistance && (disabledTriggerDistance ?? false)) {
                        visibled = false;
                    }
                }
            }

            // The two-argument constructor is used, so this converter sets only visibility and no
            // read-only flag.
            return new DynamicDisplayDescriptor(item, visibled);
        }
    }
}
