/*
 * Decides, one property at a time, how each settings or marking object shows its properties in a
 * property grid: whether a property is visible, whether it is read-only, and for some barcodes
 * which display name it uses. Each converter overrides GetDynamicDisplayDescriptor, which is
 * called with the object being edited and one PropertyDescriptor, and builds a
 * DynamicDisplayDescriptor from the object's current flags. The marking-object converters first
 * ask MarkingObjectBaseConveter and return its non-null answer unchanged, so their own rules apply
 * only to properties the base leaves alone. A value of the wrong type yields null from the
 * settings, text and closed-figure converters, while the barcode converters still return a visible
 * descriptor.
 */
using System;
using System.ComponentModel;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// Shows or hides a ClosedFigure's properties according to its BrokenLine and Fill switches.
    /// </summary>
    internal class ClosedFigureConverter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            // The base converter decides first; a non-null result wins outright, so none of the
            // rules below can override it.
            var descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (descriptor != null)
            {
                return descriptor;
            }

            // Any value that is not a ClosedFigure gets null at the end of the method, not a
            // default descriptor.
            var figure = value as ClosedFigure;

            if (figure != null)
            {
                // Both flags are read again on every call, so the grid follows the figure's
                // current switches each time descriptors are rebuilt.
                var haveNotBrokenLine = figure.BrokenLine == false;
                var haveNotFill = figure.Fill == false;

                var propName_PositionX = nameof(figure.PositionX);
                var propName_PositionY = nameof(figure.PositionY);

                // PositionX and PositionY are hidden for every closed figure, whatever its other
                // settings.
                if (item.Name == propName_PositionX ||
                    item.Name == propName_PositionY)
                {
                    return new DynamicDisplayDescriptor(item, false);
                }
                else if (item.Name == nameof(figure.LineLength) || item.Name == nameof(figure.BrokenLength))
                {
                    // Dash lengths matter only for a broken line: with BrokenLine false they are
                    // hidden, otherwise they get the one-argument descriptor that keeps the item's
                    // own settings.
                    return haveNotBrokenLine ? new DynamicDisplayDescriptor(item, false) : new DynamicDisplayDescriptor(item);
                }
                else if (item.Name == nameof(figure.FillDirection) || item.Name == nameof(figure.FillPitch) || item.Name == nameof(figure.FillMargin))
                {
                    // Visibility equals Fill itself, because haveNotFill is its negation; with
                    // Fill false, FillDirection, FillPitch and FillMargin all disappear.
                    return new DynamicDisplayDescriptor(item, !haveNotFill);
                }

                else
                {
                    // Any property not named above gets the one-argument descriptor, with no
                    // visibility rule from this class.
                    return new DynamicDisplayDescriptor(item);
                }
            }

            // Reached only when the value is not a ClosedFigure.
            return null;
        }
    }

    /// <summary>
    /// Shows the Dip1 to Dip8 properties according to how many entries setting.Enables holds.
    /// </summary>
    internal class SoftDipSettingConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var setting = value as SoftDipSetting;
            if (setting != null)
            {
                // Starts hidden, and only a DipN name can turn it on, so any other property of a
                // SoftDipSetting also comes out hidden.
                var isVisible = false;

                // Each check pairs DipN with Enables.Count >= N. For example, with 3 entries,
                // Dip1, Dip2 and Dip3 are visible and Dip4 to Dip8 are hidden; with 0 entries
                // every Dip is hidden.
                if (setting.Enables.Count >= 1 && item.Name == nameof(setting.Dip1))
                {
                    isVisible = true;
                }
                if (setting.Enables.Count >= 2 && item.Name == nameof(setting.Dip2))
                {
                    isVisible = true;
                }
                if (setting.Enables.Count >= 3 && item.Name == nameof(setting.Dip3))
                {
                    isVisible = true;
                }
                if (setting.Enables.Count >= 4 && item.Name == nameof(setting.Dip4))
                {
                    isVisible = true;
                }
                if (setting.Enables.Count >= 5 && item.Name == nameof(setting.Dip5))
                {
                    isVisible = true;
                }
                if (setting.Enables.Count >= 6 && item.Name == nameof(setting.Dip6))
                {
                    isVisible = true;
                }
                if (setting.Enables.Count >= 7 && item.Name == nameof(setting.Dip7))
                {
                    isVisible = true;
                }
                if (setting.Enables.Count >= 8 && item.Name == nameof(setting.Dip8))
                {
                    isVisible = true;
                }

                // At most one of the eight checks can match, because each compares item.Name with
                // a different property name.
                return new DynamicDisplayDescriptor(item, isVisible);
            }
            return null;
        }
    }

    /// <summary>
    /// Keeps every EthernetSetting property visible by building each descriptor with visibility
    /// true.
    /// </summary>
    internal class EthernetConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var setting = value as EthernetSetting;
            if (setting != null)
            {
                var isVisible = true;

                // No property of an EthernetSetting is hidden or changed here; only the type check
                // decides between a descriptor and null.
                return new DynamicDisplayDescriptor(item, isVisible);
            }
            return null;
        }
    }


    /// <summary>
    /// Makes DisplayedCheckSum and Delimiter read-only when the serial port is set up for a code
    /// reader.
    /// </summary>
    internal class RS232CSettingConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var setting = value as RS232CSetting;
            if (setting != null)
            {
                // Starts from the item's own browsable and read-only state, so attributes on
                // RS232CSetting still apply to every property this method does not single out.
                var isVisible = item.IsBrowsable;
                var isReadOnly = item.IsReadOnly;

                if (item.Name == nameof(RS232CSetting.DisplayedCheckSum) ||
                    item.Name == nameof(RS232CSetting.Delimiter))
                {
                    // The code-reader purpose only forces read-only; it never clears it, so a
                    // property already read-only stays that way for any purpose.
                    if (setting.UsePurpose == RS232CPortUsePurpsoe.FOR_CODE_READER)
                    {
                        isReadOnly = true;
                    }
                }

                return new DynamicDisplayDescriptor(item, isVisible, isReadOnly);
            }
            return null;
        }
    }

    /// <summary>
    /// Hides the lock and board-identity properties of EnvironmentSetting.
    /// </summary>
    internal class EnvironmentSettingConverter : SortedPropertyConverter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var setting = value as EnvironmentSetting;
            if (setting != null)
            {
                var isVisible = true;
                // Every property starts visible and editable; later steps can only hide it or make
                // it read-only.
                var isReadOnly = false;

                if (item.Name == nameof(EnvironmentSetting.IsAlreadyLocked))
                {
                    // ユーザが触るものではないので非表示にしておく
                    isVisible = false;
                }

                // BoardType, CommVersion, SerialNum and PcbLock are hidden in every state,
                // together with IsAlreadyLocked above.
                if (item.Name == nameof(EnvironmentSetting.BoardType) ||
                    item.Name == nameof(EnvironmentSetting.CommVersion) ||
                    item.Name == nameof(EnvironmentSetting.SerialNum) ||
                    item.Name == nameof(EnvironmentSetting.PcbLock))
                {
                    isVisible = false;
                }
                else
                {
                    if (item.Name == nameof(EnvironmentSetting.CommVersion))
                    {
                        isReadOnly = true;
                    }

                    if (item.Name == nameof(EnvironmentSetting.PcbLock) ||
                        item.Name == nameof(EnvironmentSetting.BoardType) ||
                        item.Name == nameof(EnvironmentSetting.SerialNum) ||
                        item.Name == nameof(EnvironmentSetting.PcbLock))
                    {
                        // ロック済みであれば、パスワードと基板ビット以外を閲覧にする
                        if (setting.IsAlreadyLocked == true)
                        {
                            isReadOnly = true;
                        }
                    }

                }

                // Whatever the checks above decided is passed in explicitly, so the item's own
                // browsable and read-only attributes are not consulted for EnvironmentSetting.
                return new DynamicDisplayDescriptor(item, isVisible, isReadOnly);
            }
            return null;
        }
    }

    /// <summary>
    /// Shows the position properties of straight text or of arc text according to the text's shape
    /// and layout.
    /// </summary>
    internal class TextConverter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (descriptor != null)
            {
                return descriptor;
            }

            var textObj = value as TextObject;
            // A value that is not a TextObject gets null rather than a default descriptor.
            if (textObj == null)
            {
                return null;
            }

            // Properties that no case below matches keep their own browsable state.
            var isVisible = item.IsBrowsable;

            var isStraightText = textObj.Shape.IsStraightText();
            var isCurveText = textObj.Shape.IsCurveText();
            // Justified layout decides which of the width and interval properties apply; most
            // cases below combine it with the shape.
            var isJustifiedMode = TextLayout.Justified == textObj.Layout;

            switch (item.Name)
            {
                // Position, angle and vertical origin apply only to straight text, so they are
                // hidden whenever IsStraightText is false.
                case nameof(textObj.PositionX):
                case nameof(textObj.PositionY):
                case nameof(textObj.Angle):
                case nameof(textObj.VOrigin):

                    isVisible = isStraightText;
                    break;
                // Radius, centre and base angle are the arc's geometry, so curved text is the only
                // case that shows them.
                case nameof(textObj.Radius):
                case nameof(textObj.TextCenterX):
                case nameof(textObj.TextCenterY):
                case nameof(textObj.BaseAngle):
                    isVisible = isCurveText;//円弧時のみ
                    break;
                // TextWidth needs both conditions; justified arc text uses TextOpenAngle instead.
                case nameof(textObj.TextWidth):
                    isVisible = isStraightText && isJustifiedMode;//直線文字列かつ均等割付の時だけ表示。
                    break;
                case nameof(textObj.CharInterval):
                    // For straight text the Length interval is shown unless the layout is
                    // justified. Otherwise it follows IntervalType: with IntervalType Length it is
                    // shown even when the text is not straight, and with Angle it is hidden and
                    // CharIntervalAngle takes its place.
                    isVisible = isStraightText ? !isJustifiedMode : CharIntervalType.Length == textObj.IntervalType;
                    break;
                case nameof(textObj.CharIntervalAngle):
                    // This is the counterpart of CharInterval for arc text: curved, not justified,
                    // and with an angle-based interval.
                    isVisible = (isCurveText && !isJustifiedMode && textObj.IntervalType == CharIntervalType.Angle);
                    break;
                case nameof(textObj.TextOpenAngle):
                    // TextOpenAngle plays the role of TextWidth for arc text.
                    isVisible = (isCurveText && isJustifiedMode);//円弧時かつ均等割付時のみ
                    break;
                case nameof(textObj.SpaceWidth):
                    {
                        // With a compatible mode set, SpaceWidth is shown for any proportional
                        // layout when kerning is Level3. With mode NotUsed, it is shown only for
                        // Proportional1, and kerning is not read.
                        var targetMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(textObj);
                        if (PlatformCompatibleMode.NotUsed != targetMode)
                        {
                            var kerning = GeneralSetting.GetKerningFrom(textObj);

                            isVisible = textObj.Layout.IsProportional() && TextKerning.Level3 == kerning;
                        }
                        else
                        {
                            isVisible = (TextLayout.Proportional1 == textObj.Layout);
                        }
                    }
                    break;
            }

            // Only visibility is set here, so the two-argument descriptor is used and no read-only
            // rule is applied to text.
            return new DynamicDisplayDescriptor(item, isVisible);
        }
    }

    internal class BarcodeConverter : MarkingObjectBaseConveter
    {
        /// <summary>
        /// Names the three human-readable laser offsets, used by this class and by the PDF417, EAN,
        /// GS1 DataBar and DataMatrix converters to tie those offsets to the human-readable
        /// switches.
        /// </summary>
        internal static bool IsLaserDetailPropertyNameForHumanReadable(string name)
        {
            return name == nameof(OneDimBarcodeObject.HumanReadableLaserPowerOffset) ||
                    name == nameof(OneDimBarcodeObject.HumanReadableScanSpeedOffset) ||
                    name == nameof(OneDimBarcodeObject.HumanReadablePulseCycleOffset);
        }

        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            // As in every marking-object converter here, a non-null answer from the base is
            // returned before any barcode rule runs.
            var descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (descriptor != null)
            {
                return descriptor;
            }

            bool visible = true;
            // Starts from the item's own read-only state, so only TextOffsetX and TextOffsetY
            // below change it.
            bool readOnly = item.IsReadOnly;

            var barcodeObj = value as OneDimBarcodeObject;
            if (barcodeObj != null)
            {
                // The three laser offsets are handled before the switch, so they never reach it
                // and depend only on UseHumanReadable.
                if (IsLaserDetailPropertyNameForHumanReadable(item.Name))
                {
                    visible = barcodeObj.UseHumanReadable;
                }
                else
                {
                    switch (item.Name)
                    {
                        case nameof(barcodeObj.Font):
                        case nameof(barcodeObj.BoldWeight):
                            {
                                // 文字列のチェック結果に依存する
                                visible = barcodeObj.UseHumanReadable;
                                break;
                            }
                        case nameof(barcodeObj.TextOffsetX):
                        case nameof(barcodeObj.TextOffsetY):
                            {
                                // 文字列のチェック結果に依存する
                                visible =
                                     barcodeObj.UseHumanReadable &&
                                     barcodeObj.Kind != BarcodeKind.Jan;   // JAN に対して機能しないので隠す
                                // With auto-adjust on, the offsets are computed rather than typed
                                // in, so they stay visible but can't be edited.
                                readOnly = barcodeObj.IsHumanReadableAutoAdjust;
                                break;
                            }
                        case nameof(barcodeObj.CharHeight):
                        case nameof(barcodeObj.CharWidth):
                        case nameof(barcodeObj.CharInterval):
                        case nameof(barcodeObj.IsHumanReadableAutoAdjust):
                            {
                                // 文字列のチェック結果に依存する
                                visible =
                                     barcodeObj.UseHumanReadable &&
                                     barcodeObj.Kind != BarcodeKind.Jan;   // JAN に対して機能しないので隠す
                                break;
                            }
                        // Shown only when the barcode kind is NW7; the property is hidden for
                        // every other kind.
                        case nameof(barcodeObj.NW7StartChar):
                            {
                                // NW7専用のプロパティ
                                visible = (BarcodeKind.NW7 == barcodeObj.Kind);
                                break;
                            }
                        case nameof(barcodeObj.Bidirection):
                            {
                                // Bidirection is hidden when the platform compatibility mode of
                                // this object is LpMSZCompat, and keeps its default visibility in
                                // any other mode.
                                var targetMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(barcodeObj);
                                if (PlatformCompatibleMode.LpMSZCompat == targetMode)
                                {
                                    // MSZ互換の場合は双方向を表示しない
                                   visible = false;
                                }
                                break;
                            }
                    }
                }
                // Properties not matched by the switch keep visible true and the item's own
                // read-only state.
                return new DynamicDisplayDescriptor(item, visible, readOnly);
            }
            // A value that is not a OneDimBarcodeObject still gets a visible descriptor here,
            // unlike TextConverter, which returns null.
            return new DynamicDisplayDescriptor(item, true);
        }
    }

    internal class PDF417Converter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (descriptor != null)
            {
                return descriptor;
            }

            bool visible = true;
            // Read-only starts false, not from item.IsReadOnly, so the item's own read-only
            // attribute is ignored unless a case below sets the flag.
            bool readOnly = false;

            var pdf417Obj = value as PDF417Object;
            if (pdf417Obj != null)
            {
                if (BarcodeConverter.IsLaserDetailPropertyNameForHumanReadable(item.Name))
                {
                    visible = pdf417Obj.UseHumanReadable;
                }
                else
                {
                    switch (item.Name)
                    {
                        case nameof(PDF417Object.Rows):
                            {
                                // With automatic row setting on, Rows is computed and shown
                                // read-only.
                                readOnly = pdf417Obj.AutoRowsSetting;
                                break;
                            }
                        case nameof(pdf417Obj.Font):
                        case nameof(pdf417Obj.BoldWeight):
                        case nameof(pdf417Obj.CharHeight):
                        case nameof(pdf417Obj.CharWidth):
                        case nameof(pdf417Obj.CharInterval):
                        case nameof(pdf417Obj.IsInsertLineFeeds):
                        case nameof(pdf417Obj.IsHumanReadableAutoAdjust):
                            {
                                // 文字列のチェック結果に依存する
                                visible = pdf417Obj.UseHumanReadable;
                                break;
                            }
                        case nameof(pdf417Obj.TextOffsetX):
                        case nameof(pdf417Obj.TextOffsetY):
                            {
                                // 文字列のチェック結果に依存する
                                visible = pdf417Obj.UseHumanReadable;
                                readOnly = pdf417Obj.IsHumanReadableAutoAdjust;
                                break;
                            }
                        case nameof(pdf417Obj.LineInterval):
                            {
                                visible = pdf417Obj.UseHumanReadable && pdf417Obj.IsInsertLineFeeds;
                                break;
                            }
                    }
                }

                // The three-argument descriptor is used only when a rule made the property
                // read-only; otherwise the two-argument form is used.
                if (readOnly)
                {
                    return new DynamicDisplayDescriptor(item, visible, readOnly);
                }
                return new DynamicDisplayDescriptor(item, visible);
            }
            // A value of another type is shown as visible with the one-flag descriptor.
            return new DynamicDisplayDescriptor(item, true);
        }
    }

    internal class EanObjectConverter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (descriptor != null)
            {
                return descriptor;
            }

            bool visible = true;
            // Starts from the item's own read-only state; the TextOffset, CompositeRowsCCC and
            // CompositeTextOffset cases change it.
            bool readOnly = item.IsReadOnly;
            // Stays null unless a case supplies a replacement display name from the resources;
            // null means the property keeps its usual name.
            string description = null;

            var eanObj = value as EANCodeObject;
            if (eanObj != null)
            {
                if (BarcodeConverter.IsLaserDetailPropertyNameForHumanReadable(item.Name))
                {
                    // The laser offsets stay visible if either human-readable line is on: the
                    // barcode's own, or the composite part's when a composite is present.
                    visible = eanObj.UseHumanReadable || (eanObj.IsComposite && eanObj.CompositeUseHumanReadable);
                }
                else
                {
                    switch (item.Name)
                    {
                        case nameof(eanObj.Type):
                            {
                                // Type is shown only for the JAN and GS1-128 kinds.
                                visible = (BarcodeKind.Jan == eanObj.Kind || BarcodeKind.GS1128 == eanObj.Kind);
                                break;
                            }
                        case nameof(eanObj.UseHumanReadable):
                            {
                                // With a composite present, UseHumanReadable is shown under the
                                // resource name RES_EANObjectUseHumanReadable1DName, so it can be
                                // told apart from CompositeUseHumanReadable. Without a composite
                                // it keeps its usual name.
                                if (eanObj.IsComposite)
                                {
                                    description = LmData.Properties.Resources.RES_EANObjectUseHumanReadable1DName;
                                    break;

                                }
                                break;
                            }
                        case nameof(eanObj.TextOffsetX):
                            {
                                // TextOffsetX and TextOffsetY share the same rule: hidden for JAN,
                                // read-only when auto-adjust is on, and renamed from the resources
                                // when a composite is present.
                                visible =
                                    eanObj.UseHumanReadable && BarcodeKind.Jan != eanObj.Kind;  // JANに対応しない
                                readOnly = eanObj.IsHumanReadableAutoAdjust;
                                if (eanObj.IsComposite)
                                {
                                    description = LmData.Properties.Resources.RES_EANCodeObjectTextOffsetX1DName;
                                    break;
                                }
                                break;
                            }
                        case nameof(eanObj.TextOffsetY):
                            {
                                visible =
                                    eanObj.UseHumanReadable && BarcodeKind.Jan != eanObj.Kind;  // JANに対応しない
                                readOnly = eanObj.IsHumanReadableAutoAdjust;
                                if (eanObj.IsComposite)
                                {
                                    description = LmData.Properties.Resources.RES_EANCodeObjectTextOffsetY1DName;
                                    break;
                                }
                                break;
                            }
                        case nameof(eanObj.Font):
                        case nameof(eanObj.BoldWeight):
                            {
                                // Font and weight apply to both the barcode's and the composite's
                                // human-readable text, so either switch keeps them visible.
                                visible = (eanObj.UseHumanReadable ||
                                            (eanObj.IsComposite && eanObj.CompositeUseHumanReadable));
                                break;
                            }
                        case nameof(eanObj.CharHeight):
                        case nameof(eanObj.CharWidth):
                        case nameof(eanObj.CharInterval):
                        case nameof(eanObj.IsHumanReadableAutoAdjust):
                            {
                                // For JAN these depend only on the composite: for example, JAN
                                // with CompositeUseHumanReadable true and Type CCA_CCB shows them,
                                // but with any other Type they are hidden even if UseHumanReadable
                                // is true. For other kinds, either human-readable switch shows
                                // them.
                                visible = (eanObj.Kind != BarcodeKind.Jan) ?
                                                    (eanObj.UseHumanReadable ||
                                                        (eanObj.IsComposite && eanObj.CompositeUseHumanReadable))
                                                     : (eanObj.CompositeUseHumanReadable && eanObj.Type == EANCodeObject.CompositeCodeType.CCA_CCB);
                                break;
                            }

                        case nameof(eanObj.CompositeData):
                        case nameof(eanObj.CompositeRowHeightRatio):
                        case nameof(eanObj.CompositeSeparationPatternHeightRatio):
                        case nameof(eanObj.CompositeHorizontalQuietNarrowRatio):
                        case nameof(eanObj.CompositeSeparationPatternLaserPowerOffset):
                        case nameof(eanObj.CompositeSeparationPatternScanSpeedOffset):
                        case nameof(eanObj.CompositeSeparationPatternPulseCycleOffset):
                        case nameof(eanObj.CompositeLaserPowerOffset):
                        case nameof(eanObj.CompositeScanSpeedOffset):
                        case nameof(eanObj.CompositePulseCycleOffset):
                        case nameof(eanObj.CompositeUseHumanReadable):
                            {
                                // Composite data, ratios, offsets and the composite human-readable
                                // switch all disappear when the object has no composite.
                                visible = eanObj.IsComposite;
                                break;
                            }
                        case nameof(eanObj.CompositeMinimizeRow):
                        case nameof(eanObj.CompositeErrorCorectionLevel):
                        case nameof(eanObj.CompositeColumns):
                        case nameof(eanObj.CompositeVerticalQuietNarrowRatio):
                            {
                                // 詳細
                                visible = eanObj.IsGS1_128_CC_C;
                                break;
                            }
                        case nameof(eanObj.CompositeRows):
                            {
                                // Given a composite, exactly one of CompositeRows and
                                // CompositeRowsCCC is visible, depending on IsGS1_128_CC_C.
                                visible = (eanObj.IsComposite && !eanObj.IsGS1_128_CC_C);
                                break;
                            }
                        case nameof(eanObj.CompositeRowsCCC):
                            {
                                visible = (eanObj.IsGS1_128_CC_C);
                                // With row minimising on, the CC-C row count is computed and shown
                                // read-only.
                                readOnly = eanObj.CompositeMinimizeRow;
                                break;
                            }
                        case nameof(eanObj.CompositeTextOffsetX):
                        case nameof(eanObj.CompositeTextOffsetY):
                            {
                                // 二次元コードの文字列表示が有効で、文字列OFFSETの高度設定が有効
                                visible = (eanObj.IsComposite && eanObj.CompositeUseHumanReadable);
                                // The composite text offsets are locked by the same auto-adjust
                                // switch as the barcode's own text offsets.
                                readOnly = eanObj.IsHumanReadableAutoAdjust;
                                break;
                            }
                        case nameof(eanObj.IsInsertLineFeeds):
                            {
                                visible = (eanObj.IsComposite && eanObj.CompositeUseHumanReadable);
                                break;
                            }
                        case nameof(eanObj.LineInterval):
                            {
                                // 改行挿入を選択していて、二次元コードの文字列表示が有効なとき
                                visible = (eanObj.IsComposite && eanObj.CompositeUseHumanReadable && eanObj.IsInsertLineFeeds);
                                break;
                            }
                        case nameof(eanObj.Bidirection):
                            {
                                var targetMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(eanObj);
                                if (PlatformCompatibleMode.LpMSZCompat == targetMode)
                                {
                                    // MSZ互換の場合は双方向を表示しない
                                    visible = false;
                                }
                                break;
                            }
                    }
                }

                // The four-argument form is used only when a replacement name was chosen;
                // otherwise the name from the item stays.
                if (description != null)
                {
                    return new DynamicDisplayDescriptor(item, visible, readOnly, description);
                }
                return new DynamicDisplayDescriptor(item, visible, readOnly);
            }
            // A value that is not an EANCodeObject is shown as visible.
            return new DynamicDisplayDescriptor(item, true);
        }
    }

    internal class GS1DataBarConverter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (descriptor != null)
            {
                return descriptor;
            }

            // Starts visible and with the item's own read-only state; description stays null
            // unless a case below renames the property.
            bool visible = true;
            bool readOnly = item.IsReadOnly;
            string description = null;

            var dataBarObj = value as GS1DataBarObject;
            if (dataBarObj != null)
            {
                // As for EAN, either the barcode's own human-readable switch or the composite's
                // keeps the laser offsets visible.
                if (BarcodeConverter.IsLaserDetailPropertyNameForHumanReadable(item.Name))
                {
                    visible = dataBarObj.UseHumanReadable || (dataBarObj.IsComposite && dataBarObj.CompositeUseHumanReadable);
                }
                else
                {
                    switch (item.Name)
                    {
                        // Segments are shown only for the Expanded Stacked variant.
                        case nameof(GS1DataBarObject.Segments):
                            {
                                visible = dataBarObj.IsExpandedStacked;
                                break;
                            }
                        case nameof(dataBarObj.TextOffsetX):
                            {
                                // 文字列のチェック結果に依存する
                                visible = dataBarObj.UseHumanReadable;
                                readOnly = dataBarObj.IsHumanReadableAutoAdjust;
                                // This is the reverse of the EAN rule: here the replacement name
                                // is used when there is no composite, and the usual name is kept
                                // when there is one.
                                if (!dataBarObj.IsComposite)
                                {
                                    description = LmData.Properties.Resources.BarcodeTextOffsetXName;
                                }
                                break;
                            }
                        case nameof(dataBarObj.TextOffsetY):
                            {
                                // 文字列のチェック結果に依存する
                                visible = dataBarObj.UseHumanReadable;
                                readOnly = dataBarObj.IsHumanReadableAutoAdjust;
                                if (!dataBarObj.IsComposite)
                                {
                                    description = LmData.Properties.Resources.BarcodeTextOffsetYName;
                                }
                                break;
                            }
                        case nameof(dataBarObj.Font):
                        case nameof(dataBarObj.CharHeight):
                        case nameof(dataBarObj.CharWidth):
                        case nameof(dataBarObj.CharInterval):
                        case nameof(dataBarObj.BoldWeight):
                        case nameof(dataBarObj.IsHumanReadableAutoAdjust):
                            {
                                // 文字列のチェック結果に依存する
                                visible = (dataBarObj.UseHumanReadable ||
                                                (dataBarObj.IsComposite && dataBarObj.CompositeUseHumanReadable));
                                break;
                            }
                        case nameof(dataBarObj.CompositeData):
                        case nameof(dataBarObj.CompositeRowHeightRatio):
                        case nameof(dataBarObj.CompositeRows):
                        case nameof(dataBarObj.CompositeHorizontalQuietNarrowRatio):
                        case nameof(dataBarObj.CompositeSeparationPatternHeight):
                        case nameof(dataBarObj.CompositeSeparationPatternLaserPowerOffset):
                        case nameof(dataBarObj.CompositeSeparationPatternScanSpeedOffset):
                        case nameof(dataBarObj.CompositeSeparationPatternPulseCycleOffset):
                        case nameof(dataBarObj.CompositeLaserPowerOffset):
                        case nameof(dataBarObj.CompositeScanSpeedOffset):
                        case nameof(dataBarObj.CompositePulseCycleOffset):
                        case nameof(dataBarObj.CompositeUseHumanReadable):
                            {
                                // Each composite-only property is hidden when IsComposite is
                                // false.
                                visible = dataBarObj.IsComposite;
                                break;
                            }
                        case nameof(dataBarObj.CompositeTextOffsetX):
                        case nameof(dataBarObj.CompositeTextOffsetY):
                            {
                                // 二次元コードの文字列表示が有効で、文字列OFFSETの高度設定が有効
                                visible = (dataBarObj.IsComposite && dataBarObj.CompositeUseHumanReadable);
                                // Locked by the same auto-adjust switch that locks the barcode's
                                // own text offsets.
                                readOnly = dataBarObj.IsHumanReadableAutoAdjust;
                                break;
                            }
                        case nameof(dataBarObj.IsInsertLineFeeds):
                            {
                                visible = (dataBarObj.IsComposite && dataBarObj.CompositeUseHumanReadable);
                                break;
                            }
                        case nameof(dataBarObj.LineInterval):
                            {
                                // 改行挿入を選択していて、二次元コードの文字列表示が有効なとき
                                visible = (dataBarObj.IsComposite && dataBarObj.CompositeUseHumanReadable && dataBarObj.IsInsertLineFeeds);
                                break;
                            }
                        case nameof(dataBarObj.SeparationPatternHeight):
                        case nameof(dataBarObj.SeparationPatternLaserPowerOffset):
                        case nameof(dataBarObj.SeparationPatternScanSpeedOffset):
                        case nameof(dataBarObj.SeparationPatternPulseCycleOffset):
                            {
                                // The separation pattern between rows is shown for the three
                                // stacked variants and hidden for any other.
                                visible = (dataBarObj.IsStacked
                                            || dataBarObj.IsStackedOmnidirectional
                                            || dataBarObj.IsExpandedStacked);
                                break;
                            }
                        case nameof(dataBarObj.UseHumanReadable):
                            {
                                // Renamed only when there is no composite, matching the TextOffset
                                // cases above.
                                if (!dataBarObj.IsComposite)
                                {
                                    description = LmData.Properties.Resources.BarcodeUseHumanReadableName;
                                }
                                break;
                            }
                        case nameof(dataBarObj.HeightRatio):
                            {
                                // Stacked has LowerHeightRatio,
                                // Stacked Omnidirectional and Expanded Stacked have RowHeightRatio
                                if (dataBarObj.IsStacked)
                                {
                                    description = LmData.Properties.Resources.RES_GS1DataBarObjectLowerHeightRatioName;
                                    break;
                                }
                                else if (dataBarObj.IsStackedOmnidirectional || dataBarObj.IsExpandedStacked)
                                {
                                    description = LmData.Properties.Resources.RES_GS1DataBarObjectRowHeightRatioName;
                                    break;
                                }
                                break;
                            }
                        case nameof(dataBarObj.Bidirection):
                            {
                                // As in the other barcode converters, Bidirection is hidden only
                                // under LpMSZCompat.
                                var targetMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(dataBarObj);
                                if (PlatformCompatibleMode.LpMSZCompat == targetMode)
                                {
                                    // MSZ互換の場合は双方向を表示しない
                                    visible = false;
                                }
                                break;
                            }
                    }
                }

                // Replacement name first, otherwise the three-argument descriptor with the item's
                // usual name.
                if (description != null)
                {
                    return new DynamicDisplayDescriptor(item, visible, readOnly, description);
                }
                return new DynamicDisplayDescriptor(item, visible, readOnly);
            }
            // A value that is not a GS1DataBarObject is shown as visible.
            return new DynamicDisplayDescriptor(item, true);
        }
    }

    internal class DataMatrixConverter : MarkingObjectBaseConveter
    {
        protected override DynamicDisplayDescriptor GetDynamicDisplayDescriptor(object value, PropertyDescriptorCollection properties, PropertyDescriptor item)
        {
            var descriptor = base.GetDynamicDisplayDescriptor(value, properties, item);
            if (descriptor != null)
            {
                return descriptor;
            }

            // isDataMatrix holds the visibility result; it starts from the item's browsable state,
            // so properties outside the switch keep their own attributes.
            var isDataMatrix = item.IsBrowsable;
            var readOnly = item.IsReadOnly;

            var matrixObj = value as DataMatrixObject;
            // A value that is not a DataMatrixObject skips every rule, and its descriptor carries
            // only the item's own browsable and read-only state.
            if (matrixObj != null)
            {
                // The three laser offsets follow UseHumanReadable alone and never reach the
                // switch.
                if (BarcodeConverter.IsLaserDetailPropertyNameForHumanReadable(item.Name))
                {
                    isDataMatrix = matrixObj.UseHumanReadable;
                }
                else
                {
                    switch (item.Name)
                    {
                        case nameof(matrixObj.Font):
                        case nameof(matrixObj.BoldWeight):
                        case nameof(matrixObj.CharHeight):
                        case nameof(matrixObj.CharWidth):
                        case nameof(matrixObj.CharInterval):
                        case nameof(matrixObj.IsInsertLineFeeds):
                        case nameof(matrixObj.IsHumanReadableAutoAdjust):
                            {
                                // 文字列のチェック結果に依存する
                                isDataMatrix = matrixObj.UseHumanReadable;
                                break;
                            }
                        case nameof(matrixObj.TextOffsetX):
                        case nameof(matrixObj.TextOffsetY):
                            {
                                // 文字列のチェック結果に依存する
                                isDataMatrix = matrixObj.UseHumanReadable;
                                readOnly = matrixObj.IsHumanReadableAutoAdjust;
                                break;
                            }
                        case nameof(matrixObj.LineInterval):
                            {
                                // 文字列のチェック結果と改行挿入チェックに依存する
                                isDataMatrix = (matrixObj.UseHumanReadable && matrixObj.IsInsertLineFeeds);
                                break;
                            }
                        case nameof(matrixObj.ModuleFillLines):
                        case nameof(matrixObj.ModuleSizeH):
                        case nameof(matrixObj.ModuleSizeV):
                            {
                                // Fill lines, module size and fill pitch share one rule: shown for
                                // the Horizontal, Vertical, RasterHorizontal and RasterVertical
                                // patterns, and hidden for Dots, Circle, Font and any other
                                // pattern.
                                isDataMatrix =
                                    matrixObj.PatternType == TwoDimCodePatternType.Horizontal ||
                                    matrixObj.PatternType == TwoDimCodePatternType.Vertical ||
                                    matrixObj.PatternType == TwoDimCodePatternType.RasterHorizontal ||
                                    matrixObj.PatternType == TwoDimCodePatternType.RasterVertical;
                                break;
                            }
                        case nameof(matrixObj.ModuleFillPitch):
                            {
                                isDataMatrix =
                                    matrixObj.PatternType == TwoDimCodePatternType.Horizontal ||
                                    matrixObj.PatternType == TwoDimCodePatternType.Vertical ||
                                    matrixObj.PatternType == TwoDimCodePatternType.RasterHorizontal ||
                                    matrixObj.PatternType == TwoDimCodePatternType.RasterVertical;
                                break;
                            }
                        case nameof(matrixObj.ModuleFillDirectionHorizontal):
                            {
                                // Each fill direction is shown only for the patterns that fill in
                                // that direction, plain or raster.
                                isDataMatrix =
                                    matrixObj.PatternType == TwoDimCodePatternType.Horizontal ||
                                    matrixObj.PatternType == TwoDimCodePatternType.RasterHorizontal;
                                break;
                            }
                        case nameof(matrixObj.ModuleFillDirectionVertical):
                            {
                                isDataMatrix =
                                    matrixObj.PatternType == TwoDimCodePatternType.Vertical ||
                                    matrixObj.PatternType == TwoDimCodePatternType.RasterVertical;
                                break;
                            }
                        case nameof(matrixObj.RadiationTime):
                            {
                                // Radiation time applies only to the Dots pattern, and module
                                // diameter, below, only to Circle.
                                isDataMatrix = matrixObj.PatternType == TwoDimCodePatternType.Dots;
                                break;
                            }
                        case nameof(matrixObj.ModuleDiameter):
                            {
                                isDataMatrix = matrixObj.PatternType == TwoDimCodePatternType.Circle;
                                break;
                            }
                        case nameof(matrixObj.Mode):
                            {
                                // Mode is hidden only for the GS1 DataMatrix kind.
                                isDataMatrix = (BarcodeKind.GS1DataMatrix != matrixObj.Kind);
                                break;
                            }
                        case nameof(matrixObj.QuietZoneFillType):
                            {
                                // The quiet-zone fill type follows SpaceModuleEnabled.
                                isDataMatrix = matrixObj.SpaceModuleEnabled;
                                break;
                            }
                        case nameof(matrixObj.QuietZoneModuleFillLines):
                        case nameof(matrixObj.QuietZoneFillLaserPowerOffset):
                        case nameof(matrixObj.QuietZoneFillScanSpeedOffset):
                        case nameof(matrixObj.QuietZoneFillPulseCycleOffset):
                        case nameof(matrixObj.QuietZoneFillPitchHorizontal):
                        case nameof(matrixObj.QuietZoneFillPitchVertical):
                            {
                                // Besides SpaceModuleEnabled, the fill type must be Pattern1,
                                // Pattern2 or Pattern3; any other fill type hides these six
                                // settings.
                                isDataMatrix = matrixObj.SpaceModuleEnabled &&
                                                (matrixObj.QuietZoneFillType == TwoDimCodeQuietZoneFill.Pattern1 ||
                                                matrixObj.QuietZoneFillType == TwoDimCodeQuietZoneFill.Pattern2 ||
                                                matrixObj.QuietZoneFillType == TwoDimCodeQuietZoneFill.Pattern3);
                                break;
                            }
                        case nameof(matrixObj.SkipMarking):
                            {
                                // 互換性をチェック 互換性はロード時にセットされる。
                                var targetMode = MarkerActionSetting.GetPlatformCompatibleModeFrom(matrixObj);
                                // SkipMarking is the reverse of the other compatibility rules: it
                                // is shown in every mode except LpMSZCompat.
                                isDataMatrix = (PlatformCompatibleMode.LpMSZCompat != targetMode);
                                break;
                            }
                        case nameof(matrixObj.QuietZonePatternCode):
                            {
                                // Each pattern code, for the quiet zone, mark modules and space
                                // modules, needs its part enabled and the Font pattern. Repeat
                                // counts need the part enabled and a pattern accepted by
                                // CanBrowseRepeatPrintCount.
                                isDataMatrix = matrixObj.QuietZoneEnabled && matrixObj.PatternType == TwoDimCodePatternType.Font;
                                break;
                            }
                        case nameof(matrixObj.QuietZoneRepeatPrintCount):
                            {
                                isDataMatrix = matrixObj.QuietZoneEnabled && CanBrowseRepeatPrintCount(matrixObj.PatternType);
                                break;
                            }
                        case nameof(matrixObj.QuietZoneLaserPowerOffset):
                        case nameof(matrixObj.QuietZoneScanSpeedOffset):
                        case nameof(matrixObj.QuietZonePulseCycleOffset):
                            {
                                // The part's laser offsets depend only on whether that part is
                                // enabled, whatever the pattern.
                                isDataMatrix = matrixObj.QuietZoneEnabled;
                                break;
                            }
                        case nameof(matrixObj.MarkModulePatternCode):
                            {
                                isDataMatrix = matrixObj.MarkModuleEnabled && matrixObj.PatternType == TwoDimCodePatternType.Font;
                                break;
                            }
                        case nameof(matrixObj.MarkModuleRepeatPrintCount):
                            {
                                isDataMatrix = matrixObj.MarkModuleEnabled && CanBrowseRepeatPrintCount(matrixObj.PatternType);
                                break;
                            }
                        case nameof(matrixObj.MarkModuleLaserPowerOffset):
                        case nameof(matrixObj.MarkModuleScanSpeedOffset):
                        case nameof(matrixObj.MarkModulePulseCycleOffset):
                            {
                                isDataMatrix = matrixObj.MarkModuleEnabled;
                                break;
                            }
                        case nameof(matrixObj.SpaceModulePatternCode):
                            {
                                isDataMatrix = matrixObj.SpaceModuleEnabled && matrixObj.PatternType == TwoDimCodePatternType.Font;
                                break;
                            }
                        case nameof(matrixObj.SpaceModuleRepeatPrintCount):
                            {
                                isDataMatrix = matrixObj.SpaceModuleEnabled && CanBrowseRepeatPrintCount(matrixObj.PatternType);
                                break;
                            }
                        case nameof(matrixObj.SpaceModuleLaserPowerOffset):
                        case nameof(matrixObj.SpaceModuleScanSpeedOffset):
                        case nameof(matrixObj.SpaceModulePulseCycleOffset):
                            {
                                isDataMatrix = matrixObj.SpaceModuleEnabled;
                                break;
                            }
                        case nameof(matrixObj.BorderEnabled):
                            {
                                // BorderEnabled is offered only with the Font pattern, and the
                                // border settings below also need it to be on.
                                isDataMatrix = matrixObj.PatternType == TwoDimCodePatternType.Font;
                                break;
                            }
                        case nameof(matrixObj.BorderPatternCode):
                        case nameof(matrixObj.BorderRepeatPrintCount):
                        case nameof(matrixObj.BorderLaserPowerOffset):
                        case nameof(matrixObj.BorderScanSpeedOffset):
                        case nameof(matrixObj.BorderPulseCycleOffset):
                            {
                                isDataMatrix =
                                    matrixObj.PatternType == TwoDimCodePatternType.Font && matrixObj.BorderEnabled;
                                break;
                            }
                    }
                }
            }
            // Read-only changes only for TextOffsetX and TextOffsetY; every other property keeps
            // the item's own read-only state.
            return new DynamicDisplayDescriptor(item, isDataMatrix, readOnly);
        }

        /// <summary>
        /// Returns true for the Font, Circle, Dots and RoundCorner patterns and false for every
        /// other value, including the line and raster patterns.
        /// </summary>
        private static bool CanBrowseRepeatPrintCount(TwoDimCodePatternType patternType)
        {
            return patternType switch
            {
                TwoDimCodePatternType.Font or
                TwoDimCodePatternType.Circle or
                TwoDimCodePatternType.Dots or
                TwoDimCodePatternType.RoundCorner => true,
                _ => false,
            };
        }
    }
}
