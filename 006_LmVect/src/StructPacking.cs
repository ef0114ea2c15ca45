/*
 * Fills TVObject structures, and a TVObject.TSurface, from the marking model. The first Repack
 * writes the fields that every marking object shares and then dispatches on the object's runtime
 * type to a RepackSpecified overload, which sets type and fills that type's member of tsd. A
 * second Repack fills an object group's area settings from the group and the general settings, and
 * a third fills a surface from a 3D shape or marks it invalid. Enum converters turn model enums
 * into the integer codes the struct stores and throw on unknown values. The struct arrives by ref,
 * so fields a call does not assign keep whatever the caller already had in them.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmVect
{
    internal static partial class StructPacking {
        /// <summary>
        /// Writes the fields common to every marking object and then hands off to exactly one
        /// type-specific overload. The struct is written in place; the caller owns it and decides
        /// where it goes afterwards. markingAreaSize is forwarded only to the logo branch.
        /// </summary>
        internal static void Repack(ref TVObject objStruct, MarkingObjectBase obj, int markingAreaSize) {
            ThrowIf.Null(obj, nameof(obj));

            // Every object packed here is marked enabled, whatever its concrete type.
            objStruct.enabled = 1;
            objStruct.offset.x = obj.PositionX;
            objStruct.offset.y = obj.PositionY;
            objStruct.offset.angle = obj.Angle;
            // The three modulation offsets are narrowed to short to fit the struct's 16-bit
            // fields.
            objStruct.mod.power = (short)obj.LaserPowerOffset;
            objStruct.mod.speed = (short)obj.ScanSpeedOffset;
            objStruct.mod.pulse = (short)obj.PulseCycleOffset;

            // The type checks run in this order and the first match returns. If one listed type
            // derives from another, the one checked earlier wins, so reordering these blocks can
            // change which overload runs.
            var text = obj as TextObject;
            if (text != null) {
                RepackSpecified(ref objStruct, text);
                return;
            }

            var lookupText = obj as LookupTextObject;
            if (lookupText != null) {
                RepackSpecified(ref objStruct, lookupText);
                return;
            }

            var barcode = obj as BarcodeObject;
            if (barcode != null) {
                RepackSpecified(ref objStruct, barcode);
                return;
            }

            var logo = obj as LogoObject;
            if (logo != null) {
                RepackSpecified(ref objStruct, logo, markingAreaSize);
                return;
            }

            var trueType = obj as TrueTypeObject;
            if (trueType != null) {
                RepackSpecified(ref objStruct, trueType);
                return;
            }

            var pointRad = obj as PointRadiationObject;
            if (pointRad != null) {
                RepackSpecified(ref objStruct, pointRad);
                return;
            }

            var customShape = obj as CustomShapeObject;
            if (customShape != null) {
                RepackSpecified(ref objStruct, customShape);
                return;
            }

            var lineFig = obj as StraightLineFigure;
            if (lineFig != null) {
                RepackSpecified(ref objStruct, lineFig);
                return;
            }

            var bezierFig = obj as BezierCurveFigure;
            if (bezierFig != null) {
                RepackSpecified(ref objStruct, bezierFig);
                return;
            }

            var pointFig = obj as PointIrradFigure;
            if (pointFig != null) {
                RepackSpecified(ref objStruct, pointFig);
                return;
            }

            var arcFig = obj as CircularArcFigure;
            if (arcFig != null) {
                RepackSpecified(ref objStruct, arcFig);
                return;
            }

            var ellipseFig = obj as EllipseFigure;
            if (ellipseFig != null) {
                RepackSpecified(ref objStruct, ellipseFig);
                return;
            }

            var rectFig = obj as RectangleFigure;
            if (rectFig != null) {
                RepackSpecified(ref objStruct, rectFig);
                return;
            }

            var polygonFig = obj as RegularPolygonFigure;
            if (polygonFig != null) {
                RepackSpecified(ref objStruct, polygonFig);
                // If obj matches none of the listed types, the method ends here. Only the common
                // fields above have been written, and type and tsd keep their previous contents.
                return;
            }
        }

        /// <summary>
        /// Numeric layout codes stored in the text layout field. The three proportional layouts of
        /// the model all map to the single TextLayoutPropotion code.
        /// </summary>
        private enum VLayout {
            TextLayoutFixed = 0,
            TextLayoutPropotion = 1,
            TextLayoutJustified = 2,
        }

        /// <summary>
        /// Packs a lookup-text object into tsd.text. Enum values are cast straight to ushort or
        /// int, so the struct receives their underlying numbers.
        /// </summary>
        private static void RepackSpecified(ref TVObject objStruct, LookupTextObject text) {
            ThrowIf.Null(text, nameof(text));

            objStruct.type = VObjectType.LookupText;
            objStruct.tsd.text.fontno = (ushort)text.Font;
            objStruct.tsd.text.shape = (ushort)text.ShapeInternal;
            objStruct.tsd.text.h_origin = (ushort)text.HOrigin;
            objStruct.tsd.text.v_origin = (ushort)text.VOrigin;
            // Layout and kerning are both derived from text.Layout. For example, Proportional2
            // gives layout code 1 and KerningLevel2, and Fixed gives code 0 and KerningLevel1.
            // CovertLayout throws for a layout it does not list, which aborts packing midway,
            // after the fields above are already written.
            objStruct.tsd.text.layout = (ushort)CovertLayout(text.Layout);
            objStruct.tsd.text.kerning = (ushort)ConvertKerning(text.Layout);
            objStruct.tsd.text.arc_int_type = (int)text.IntervalType;
            objStruct.tsd.text.text_width = text.TextWidth;
            objStruct.tsd.text.line_interval = text.LineInterval;
            // Bold type, bold pitch, bold lines and the arc base angle are always written as zero
            // here; only the bold weight comes from the object.
            objStruct.tsd.text.bold_type = 0;
            objStruct.tsd.text.bold_weight = text.BoldWeight;
            objStruct.tsd.text.bold_pitch = 0;
            objStruct.tsd.text.bold_lines = 0;
            objStruct.tsd.text.char_height = text.CharHeight;
            objStruct.tsd.text.char_width = text.CharWidth;
            objStruct.tsd.text.char_interval = text.CharInterval;
            objStruct.tsd.text.arc_base_angle = 0;
            objStruct.tsd.text.arc_radius = text.Radius;
            objStruct.tsd.text.arc_open_angle = text.TextOpenAngle;
            objStruct.tsd.text.arc_int_angle = text.CharIntervalAngle;
            objStruct.tsd.text.start_row = text.StartRowIndex;
            objStruct.tsd.text.end_row = text.EndRowIndex;
            objStruct.tsd.text.space_width = text.SpaceWidth;
        }

        /// <summary>
        /// Fills only the PDF417 part of tsd.barcode; this overload does not set type or the common
        /// fields. Boolean settings become 1 or 0.
        /// </summary>
        private static void RepackSpecified(ref TVObject obj, PDF417Object pdf417) {
            ThrowIf.Null(pdf417, nameof(pdf417));

            obj.tsd.barcode.bidirection = pdf417.Bidirection ? 1 : 0;
            obj.tsd.barcode.invert = pdf417.Invert ? 1 : 0;
            obj.tsd.barcode.element_width = pdf417.ElementWidth;
            obj.tsd.barcode.pdf417_mode = (int)pdf417.EncodeModeValue;
            obj.tsd.barcode.pdf417_ec_level = pdf417.EcLevelValue;
            obj.tsd.barcode.pdf417_row = pdf417.Rows;
            obj.tsd.barcode.pdf417_col = pdf417.Columns;
            obj.tsd.barcode.pdf417_auto_row = pdf417.AutoRowsSetting ? 1 : 0;
            obj.tsd.barcode.pdf417_row_h_ratio = pdf417.RowHeightRatio;
            // Quiet-zone ratios are stored multiplied by ten. A horizontal ratio of 2, for
            // example, is written as 20.
            obj.tsd.barcode.pdf417_h_quiet_ratio = pdf417.HorizontalQuietNarrowRatio * 10;
            obj.tsd.barcode.pdf417_v_quiet_ratio = pdf417.VerticalQuietNarrowRatio * 10;
        }

        /// <summary>
        /// Fills the QR settings of tsd.barcode; type is not set here. The five cell_pattern slots
        /// receive, in order, margin, dark module, light module, alignment and finder settings.
        /// Each slot has the same shape: an enable flag, a pattern code, a repeat count and power,
        /// speed and pulse offsets.
        /// </summary>
        private static void RepackSpecified(ref TVObject obj, QRCodeObject qr) {
            ThrowIf.Null(qr, nameof(qr));

            obj.tsd.barcode.qr_model = (int)qr.Model;
            obj.tsd.barcode.qr_version = qr.Version;
            obj.tsd.barcode.qr_mode = (int)qr.QRMode;
            obj.tsd.barcode.qr_level = (int)qr.ErrorCorrection;

            // Convert.ToInt32 on a bool gives 1 for true and 0 for false. Codes and repeat counts
            // are narrowed to ushort, and offsets to short.
            obj.tsd.barcode.cell_pattern0.enabled = Convert.ToInt32(qr.MarginEnabled);
            obj.tsd.barcode.cell_pattern0.code = (ushort)qr.MarginPatternCode;
            obj.tsd.barcode.cell_pattern0.repeat = (ushort)qr.MarginRepeatPrintCount;
            obj.tsd.barcode.cell_pattern0.mod.power = (short)qr.MarginLaserPowerOffset;
            obj.tsd.barcode.cell_pattern0.mod.speed = (short)qr.MarginScanSpeedOffset;
            obj.tsd.barcode.cell_pattern0.mod.pulse = (short)qr.MarginPulseCycleOffset;

            obj.tsd.barcode.cell_pattern1.enabled = Convert.ToInt32(qr.DarkModuleEnabled);
            obj.tsd.barcode.cell_pattern1.code = (ushort)qr.DarkModulePatternCode;
            obj.tsd.barcode.cell_pattern1.repeat = (ushort)qr.DarkModuleRepeatPrintCount;
            obj.tsd.barcode.cell_pattern1.mod.power = (short)qr.DarkModuleLaserPowerOffset;
            obj.tsd.barcode.cell_pattern1.mod.speed = (short)qr.DarkModuleScanSpeedOffset;
            obj.tsd.barcode.cell_pattern1.mod.pulse = (short)qr.DarkModulePulseCycleOffset;

            obj.tsd.barcode.cell_pattern2.enabled = Convert.ToInt32(qr.LightModuleEnabled);
            obj.tsd.barcode.cell_pattern2.code = (ushort)qr.LightModulePatternCode;
            obj.tsd.barcode.cell_pattern2.repeat = (ushort)qr.LightModuleRepeatPrintCount;
            obj.tsd.barcode.cell_pattern2.mod.power = (short)qr.LightModuleLaserPowerOffset;
            obj.tsd.barcode.cell_pattern2.mod.speed = (short)qr.LightModuleScanSpeedOffset;
            obj.tsd.barcode.cell_pattern2.mod.pulse = (short)qr.LightModulePulseCycleOffset;

            obj.tsd.barcode.cell_pattern3.enabled = Convert.ToInt32(qr.AlignmentEnabled);
            obj.tsd.barcode.cell_pattern3.code = (ushort)qr.AlignmentPatternCode;
            obj.tsd.barcode.cell_pattern3.repeat = (ushort)qr.AlignmentRepeatPrintCount;
            obj.tsd.barcode.cell_pattern3.mod.power = (short)qr.AlignmentLaserPowerOffset;
            obj.tsd.barcode.cell_pattern3.mod.speed = (short)qr.AlignmentScanSpeedOffset;
            obj.tsd.barcode.cell_pattern3.mod.pulse = (short)qr.AlignmentPulseCycleOffset;

            obj.tsd.barcode.cell_pattern4.enabled = Convert.ToInt32(qr.FinderEnabled);
            obj.tsd.barcode.cell_pattern4.code = (ushort)qr.FinderPatternCode;
            obj.tsd.barcode.cell_pattern4.repeat = (ushort)qr.FinderRepeatPrintCount;
            obj.tsd.barcode.cell_pattern4.mod.power = (short)qr.FinderLaserPowerOffset;
            obj.tsd.barcode.cell_pattern4.mod.speed = (short)qr.FinderScanSpeedOffset;
            obj.tsd.barcode.cell_pattern4.mod.pulse = (short)qr.FinderPulseCycleOffset;

            obj.tsd.barcode.qr_standard = (int)qr.Standard;
        }

        /// <summary>
        /// Fills the Data Matrix settings of tsd.barcode and does not set type. Only cell_pattern0
        /// to cell_pattern3 are used, holding quiet zone, mark module, space module and border.
        /// cell_pattern4 keeps whatever it held before.
        /// </summary>
        private static void RepackSpecified(ref TVObject obj, DataMatrixObject dmx) {
            ThrowIf.Null(dmx, nameof(dmx));

            obj.tsd.barcode.dmx_row = dmx.Row;
            obj.tsd.barcode.dmx_col = dmx.Column;
            obj.tsd.barcode.dmx_mode = (int)dmx.Mode;

            obj.tsd.barcode.cell_pattern0.enabled = Convert.ToInt32(dmx.QuietZoneEnabled);
            obj.tsd.barcode.cell_pattern0.code = (ushort)dmx.QuietZonePatternCode;
            obj.tsd.barcode.cell_pattern0.repeat = (ushort)dmx.QuietZoneRepeatPrintCount;
            obj.tsd.barcode.cell_pattern0.mod.power = (short)dmx.QuietZoneLaserPowerOffset;
            obj.tsd.barcode.cell_pattern0.mod.speed = (short)dmx.QuietZoneScanSpeedOffset;
            obj.tsd.barcode.cell_pattern0.mod.pulse = (short)dmx.QuietZonePulseCycleOffset;

            obj.tsd.barcode.cell_pattern1.enabled = Convert.ToInt32(dmx.MarkModuleEnabled);
            obj.tsd.barcode.cell_pattern1.code = (ushort)dmx.MarkModulePatternCode;
            obj.tsd.barcode.cell_pattern1.repeat = (ushort)dmx.MarkModuleRepeatPrintCount;
            obj.tsd.barcode.cell_pattern1.mod.power = (short)dmx.MarkModuleLaserPowerOffset;
            obj.tsd.barcode.cell_pattern1.mod.speed = (short)dmx.MarkModuleScanSpeedOffset;
            obj.tsd.barcode.cell_pattern1.mod.pulse = (short)dmx.MarkModulePulseCycleOffset;

            obj.tsd.barcode.cell_pattern2.enabled = Convert.ToInt32(dmx.SpaceModuleEnabled);
            obj.tsd.barcode.cell_pattern2.code = (ushort)dmx.SpaceModulePatternCode;
            obj.tsd.barcode.cell_pattern2.repeat = (ushort)dmx.SpaceModuleRepeatPrintCount;
            obj.tsd.barcode.cell_pattern2.mod.power = (short)dmx.SpaceModuleLaserPowerOffset;
            obj.tsd.barcode.cell_pattern2.mod.speed = (short)dmx.SpaceModuleScanSpeedOffset;
            obj.tsd.barcode.cell_pattern2.mod.pulse = (short)dmx.SpaceModulePulseCycleOffset;

            obj.tsd.barcode.cell_pattern3.enabled = Convert.ToInt32(dmx.BorderEnabled);
            obj.tsd.barcode.cell_pattern3.code = (ushort)dmx.BorderPatternCode;
            obj.tsd.barcode.cell_pattern3.repeat = (ushort)dmx.BorderRepeatPrintCount;
            obj.tsd.barcode.cell_pattern3.mod.power = (short)dmx.BorderLaserPowerOffset;
            obj.tsd.barcode.cell_pattern3.mod.speed = (short)dmx.BorderScanSpeedOffset;
            obj.tsd.barcode.cell_pattern3.mod.pulse = (short)dmx.BorderPulseCycleOffset;
        }

        /// <summary>
        /// Packs point-radiation elements into the fixed byte buffer tsd.kakou_spot.data. Each
        /// element goes into the slot given by its ID, so element order in the list does not
        /// matter. Slots that no element names are left untouched.
        /// </summary>
        private static unsafe void RepackSpecified(ref TVObject objStruct, PointRadiationObject pointRad) {
            ThrowIf.Null(pointRad, nameof(pointRad));

            // type is set before the null check, so a null element list still yields a KakouSpot
            // object with its buffer unchanged.
            objStruct.type = VObjectType.KakouSpot;

            var elements = pointRad.Elements;
            if (elements == null) {
                return;
            }

            // The buffer length is read from the field's FixedBufferAttribute. For a byte buffer,
            // that element count equals the size in bytes.
            var bufferLength = FixedBufferLength(objStruct.tsd.kakou_spot, "data");
            foreach (var item in elements) {
                // Rejects an ID whose slot would end past the buffer. The product is computed in
                // long so that a large ID cannot overflow int and slip past the check. For
                // example, with a 16-byte element and a 160-byte buffer, IDs 0 to 9 fit and ID 10
                // needs 176 bytes and throws. Elements already written before the throw stay
                // written.
                if (item.ID < 0 || (long)sizeof(TVObject.TVKakouSpotElement) * (item.ID + 1L) > bufferLength) {
                    throw new ArgumentOutOfRangeException(nameof(pointRad));
                }
                // Byte offset of the slot. It cannot overflow at this point, because the check
                // above already bounded it by the buffer length.
                var offset = sizeof(TVObject.TVKakouSpotElement) * item.ID;

                // The buffer is pinned only while this one element is written through a pointer.
                // The pointer is cast to the element struct so each field lands at its declared
                // offset inside the slot.
                fixed (byte* p = objStruct.tsd.kakou_spot.data) {
                    var kakouSpotElement = (TVObject.TVKakouSpotElement*)(p + offset);
                    kakouSpotElement->enabled = Convert.ToByte(item.IsEnabled);
                    kakouSpotElement->time_unit = (byte)item.TimeUnit;
                    kakouSpotElement->power = (ushort)item.LaserPowerOffset;
                    kakouSpotElement->time = (uint)item.RadiationTime;
                    kakouSpotElement->x = item.PositionX;
                    kakouSpotElement->y = item.PositionY;
                }
            }
        }

        /// <summary>
        /// Packs custom-shape elements into the fixed byte buffer tsd.zukei.data. This uses the
        /// same ID-indexed slot scheme and bounds check as the point-radiation overload. The ID is
        /// also stored inside the slot as its index.
        /// </summary>
        private static unsafe void RepackSpecified(ref TVObject objStruct, CustomShapeObject customShape) {
            ThrowIf.Null(customShape, nameof(customShape));

            objStruct.type = VObjectType.Zukei;

            var elements = customShape.Elements;
            if (elements == null) {
                return;
            }

            // A null element list leaves the buffer as it was, with type already set to Zukei.
            var bufferLength = FixedBufferLength(objStruct.tsd.zukei, "data");
            foreach (var item in elements) {
                if (item.ID < 0 || (long)sizeof(TVObject.TVZukeiElement) * (item.ID + 1L) > bufferLength) {
                    throw new ArgumentOutOfRangeException(nameof(customShape));
                }
                var offset = sizeof(TVObject.TVZukeiElement) * item.ID;

                fixed (byte* p = objStruct.tsd.zukei.data) {
                    var zukeiElement = (TVObject.TVZukeiElement*)(p + offset);
                    // The index is narrowed to byte, so it matches the ID only while the ID is
                    // below 256.
                    zukeiElement->index = (byte)item.ID;
                    zukeiElement->enabled = Convert.ToByte(item.IsEnabled);
                    zukeiElement->type = (byte)item.ShapeType;
                    zukeiElement->dashed = Convert.ToByte(item.IsDashed);
                    zukeiElement->dash_line_real = (uint)item.DashedLineLength;
                    zukeiElement->dash_line_empty = (uint)item.DashedLinePitch;

                    // ShapeType selects which union member of zukei is filled. The element's
                    // runtime type must match its ShapeType; otherwise the as-cast yields null and
                    // the member access throws NullReferenceException. Any other ShapeType writes
                    // only the common element fields above.
                    if (item.ShapeType == CustomShapeType.Line) {
                        var line = item as LineElement;
                        zukeiElement->zukei.zukei_line.start_x = line.StartPositionX;
                        zukeiElement->zukei.zukei_line.start_y = line.StartPositionY;
                        zukeiElement->zukei.zukei_line.end_x = line.EndPositionX;
                        zukeiElement->zukei.zukei_line.end_y = line.EndPositionY;
                    }
                    else if (item.ShapeType == CustomShapeType.Circle) {
                        var circle = item as CircleElement;
                        zukeiElement->zukei.zukei_circle.cent_x = circle.CenterPositionX;
                        zukeiElement->zukei.zukei_circle.cent_y = circle.CenterPositionY;
                        zukeiElement->zukei.zukei_circle.radius = (uint)circle.Radius;
                    }
                    else if (item.ShapeType == CustomShapeType.Arc) {
                        var arc = item as ArcElement;
                        zukeiElement->zukei.zukei_arc.start_x = arc.StartPositionX;
                        zukeiElement->zukei.zukei_arc.start_y = arc.StartPositionY;
                        zukeiElement->zukei.zukei_arc.end_x = arc.EndPositionX;
                        zukeiElement->zukei.zukei_arc.end_y = arc.EndPositionY;
                        zukeiElement->zukei.zukei_arc.radius = (uint)arc.Radius;
                        zukeiElement->zukei.zukei_arc.mark_direction = Convert.ToByte(arc.Direction);
                        zukeiElement->zukei.zukei_arc.open_angle = Convert.ToByte(arc.OpenAngle);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a public or non-public instance field by name on the owner's runtime type and
        /// returns the Length of its FixedBufferAttribute. owner is typed object, so a struct
        /// passed in is boxed as a copy, which is enough because only its type is inspected.
        /// fieldName must name a fixed-size buffer field.
        /// </summary>
        private static int FixedBufferLength(object owner, string fieldName) {
            var field = owner.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var attr = (FixedBufferAttribute)Attribute.GetCustomAttribute(field, typeof(FixedBufferAttribute));
            return attr.Length;
        }

        /// <summary>
        /// Packs a straight line as two endpoints. The broken-line flag becomes 1 or 0, with solid
        /// and blank lengths copied as given.
        /// </summary>
        private static void RepackSpecified(ref TVObject objStruct, StraightLineFigure lineFig) {
            ThrowIf.Null(lineFig, nameof(lineFig));

            objStruct.type = VObjectType.Line;
            objStruct.tsd.line.p0.x = lineFig.StartPointX;
            objStruct.tsd.line.p0.y = lineFig.StartPointY;
            objStruct.tsd.line.p1.x = lineFig.EndPointX;
            objStruct.tsd.line.p1.y = lineFig.EndPointY;
            objStruct.tsd.line.is_dashed = Convert.ToInt32(lineFig.BrokenLine);
            objStruct.tsd.line.solid_len = lineFig.LineLength;
            objStruct.tsd.line.blank_len = lineFig.BrokenLength;
        }

        /// <summary>
        /// Packs a cubic Bézier: p0 is the start, p1 and p2 are the two control points, and p3 is
        /// the end.
        /// </summary>
        private static void RepackSpecified(ref TVObject objStruct, BezierCurveFigure bezierFig) {
            ThrowIf.Null(bezierFig, nameof(bezierFig));

            objStruct.type = VObjectType.Bezier;
            objStruct.tsd.bezier.p0.x = bezierFig.StartPointX;
            objStruct.tsd.bezier.p0.y = bezierFig.StartPointY;
            objStruct.tsd.bezier.p1.x = bezierFig.ControlPoint1X;
            objStruct.tsd.bezier.p1.y = bezierFig.ControlPoint1Y;
            objStruct.tsd.bezier.p2.x = bezierFig.ControlPoint2X;
            objStruct.tsd.bezier.p2.y = bezierFig.ControlPoint2Y;
            objStruct.tsd.bezier.p3.x = bezierFig.EndPointX;
            objStruct.tsd.bezier.p3.y = bezierFig.EndPointY;
            objStruct.tsd.bezier.is_dashed = Convert.ToInt32(bezierFig.BrokenLine);
            objStruct.tsd.bezier.solid_len = bezierFig.LineLength;
            objStruct.tsd.bezier.blank_len = bezierFig.BrokenLength;
        }

        /// <summary>
        /// Packs a single point with its irradiation time, which is narrowed to uint.
        /// </summary>
        private static void RepackSpecified(ref TVObject objStruct, PointIrradFigure pointFig) {
            ThrowIf.Null(pointFig, nameof(pointFig));

            objStruct.type = VObjectType.Spot;
            objStruct.tsd.spot.p.x = pointFig.StartPointX;
            objStruct.tsd.spot.p.y = pointFig.StartPointY;
            objStruct.tsd.spot.time = (uint)pointFig.IrradiationTime;
        }

        /// <summary>
        /// Packs an arc from two endpoints and a radius. The print direction and the open-angle
        /// setting are stored as their underlying integer values; the latter goes into major_arc.
        /// </summary>
        private static void RepackSpecified(ref TVObject objStruct, CircularArcFigure arcFig) {
            ThrowIf.Null(arcFig, nameof(arcFig));

            objStruct.type = VObjectType.Arc;
            objStruct.tsd.arc.p0.x = arcFig.StartPointX;
            objStruct.tsd.arc.p0.y = arcFig.StartPointY;
            objStruct.tsd.arc.p1.x = arcFig.EndPointX;
            objStruct.tsd.arc.p1.y = arcFig.EndPointY;
            objStruct.tsd.arc.radius = arcFig.Radius;
            objStruct.tsd.arc.direction = (int)arcFig.PrintDirection;
            objStruct.tsd.arc.major_arc = (int)arcFig.OpenAngle;
            objStruct.tsd.arc.is_dashed = Convert.ToInt32(arcFig.BrokenLine);
            objStruct.tsd.arc.solid_len = arcFig.LineLength;
            objStruct.tsd.arc.blank_len = arcFig.BrokenLength;
        }

        /// <summary>
        /// Packs an ellipse by its two radii, together with path offset, overlap, fill settings and
        /// dashing. The fill flag becomes 1 or 0.
        /// </summary>
        private static void RepackSpecified(ref TVObject obj, EllipseFigure ellipseFig) {
            ThrowIf.Null(ellipseFig, nameof(ellipseFig));

            obj.type = VObjectType.Ellipse;
            obj.tsd.ellipse.radius_x = ellipseFig.RadiusX;
            obj.tsd.ellipse.radius_y = ellipseFig.RadiusY;
            obj.tsd.ellipse.offset = ellipseFig.PathOffset;
            obj.tsd.ellipse.overlap = ellipseFig.Overlap;
            obj.tsd.ellipse.is_filled = ellipseFig.Fill ? 1 : 0;
            obj.tsd.ellipse.direction = (int)ellipseFig.FillDirection;
            obj.tsd.ellipse.pitch = ellipseFig.FillPitch;
            obj.tsd.ellipse.margin = ellipseFig.FillMargin;
            obj.tsd.ellipse.is_dashed = Convert.ToInt32(ellipseFig.BrokenLine);
            obj.tsd.ellipse.solid_len = ellipseFig.LineLength;
            obj.tsd.ellipse.blank_len = ellipseFig.BrokenLength;
        }

        /// <summary>
        /// Packs a rectangle by width and height. The remaining fields follow the same offset, fill
        /// and dash layout as the ellipse.
        /// </summary>
        private static void RepackSpecified(ref TVObject obj, RectangleFigure rectFig) {
            ThrowIf.Null(rectFig, nameof(rectFig));

            obj.type = VObjectType.Rect;
            obj.tsd.rect.width = rectFig.Width;
            obj.tsd.rect.height = rectFig.Height;
            obj.tsd.rect.offset = rectFig.PathOffset;
            obj.tsd.rect.overlap = rectFig.Overlap;
            obj.tsd.rect.is_filled = Convert.ToInt32(rectFig.Fill);
            obj.tsd.rect.direction = (int)rectFig.FillDirection;
            obj.tsd.rect.pitch = rectFig.FillPitch;
            obj.tsd.rect.margin = rectFig.FillMargin;
            obj.tsd.rect.is_dashed = Convert.ToInt32(rectFig.BrokenLine);
            obj.tsd.rect.solid_len = rectFig.LineLength;
            obj.tsd.rect.blank_len = rectFig.BrokenLength;
        }

        /// <summary>
        /// Packs a regular polygon by vertex count and radius. is_inscribed records whether that
        /// radius is inscribed, as 1 or 0.
        /// </summary>
        private static void RepackSpecified(ref TVObject obj, RegularPolygonFigure polygonFig) {
            ThrowIf.Null(polygonFig, nameof(polygonFig));

            obj.type = VObjectType.Polygon;
            obj.tsd.polygon.vertex_count = polygonFig.Vertex;
            obj.tsd.polygon.radius = polygonFig.Radius;
            obj.tsd.polygon.is_inscribed = Convert.ToInt32(polygonFig.IsInscribed);
            obj.tsd.polygon.offset = polygonFig.PathOffset;
            obj.tsd.polygon.overlap = polygonFig.Overlap;
            obj.tsd.polygon.is_filled = Convert.ToInt32(polygonFig.Fill);
            obj.tsd.polygon.direction = (int)polygonFig.FillDirection;
            obj.tsd.polygon.pitch = polygonFig.FillPitch;
            obj.tsd.polygon.margin = polygonFig.FillMargin;
            obj.tsd.polygon.is_dashed = Convert.ToInt32(polygonFig.BrokenLine);
            obj.tsd.polygon.solid_len = polygonFig.LineLength;
            obj.tsd.polygon.blank_len = polygonFig.BrokenLength;
        }

        /// <summary>
        /// Packs an object group as an area entry. The placement comes from the group, and the
        /// compatibility offsets and mirroring come from the general settings. Both arguments must
        /// be non-null.
        /// </summary>
        internal static void Repack(ref TVObject objStruct, ObjectGroup group, GeneralSetting general) {
            ThrowIf.Null(group, nameof(group));
            ThrowIf.Null(general, nameof(general));

            // Unlike the marking-object Repack, this always sets type and also records the group
            // ID.
            objStruct.type = VObjectType.ObjectGroup;
            objStruct.group_id = group.ID;
            objStruct.enabled = 1;

            objStruct.offset.x = group.PositionX;
            objStruct.offset.y = group.PositionY;
            objStruct.offset.angle = group.AngleZ;

            // Overwrite count and interval, text-bold and barcode fill pitches, and line width are
            // all copied from the group.
            objStruct.tsd.area.overwrite_count = group.OverWritingNumOfTimes;
            objStruct.tsd.area.overwrite_interval = group.OverWritingIntervalTime;
            objStruct.tsd.area.bold_pitch = group.TextBoldFillPitch;
            objStruct.tsd.area.barcode_pitch = group.BarcodeFillPitch;
            objStruct.tsd.area.line_width = group.LineWidth;

            // Step-and-repeat settings. Enabled, count-each-step and mark-off flags become 1 or 0,
            // and the enum settings go through the Convert helpers below. Those helpers throw on
            // unlisted values, leaving the struct partly written.
            objStruct.tsd.area.steprepeat.enabled = group.Enabled ? 1 : 0;
            objStruct.tsd.area.steprepeat.rows = group.Row;
            objStruct.tsd.area.steprepeat.cols = group.Col;
            objStruct.tsd.area.steprepeat.row_step = group.RowStep;
            objStruct.tsd.area.steprepeat.col_step = group.ColStep;
            // Origin uses corner codes 0 to 3; count_start_pos uses the same codes plus -1 for the
            // base position.
            objStruct.tsd.area.steprepeat.origin = ConvertBasePosition(group.BasePosition);
            objStruct.tsd.area.steprepeat.count_each_step = group.CountUpEachStep ? 1 : 0;
            objStruct.tsd.area.steprepeat.count_mark_off = group.MarkingOffCountAction ? 1 : 0;
            objStruct.tsd.area.steprepeat.count_direction = ConvertMarkingDirection(group.MarkingDirection);
            objStruct.tsd.area.steprepeat.count_start_pos = ConvertCountStartPosition(group.CountStartPosition);

            // is_compat keeps the exact code: 0 for Basic, 1 for Compatible_1 and 2 for
            // Compatible_2. enable_compat_offset collapses that code to a flag, so both compatible
            // types give 1.
            var isFormerCompat = ConvertFormerCompatType(group.FormerCompatType);
            objStruct.tsd.area.is_compat = isFormerCompat;
            objStruct.tsd.area.enable_compat_offset = isFormerCompat == 0 ? 0 : 1;
            // The compatibility offsets and mirror flags are copied from the general settings
            // whether or not enable_compat_offset is set.
            objStruct.tsd.area.compat_offset.x = general.XOffset;
            objStruct.tsd.area.compat_offset.y = general.YOffset;
            objStruct.tsd.area.compat_offset.z = general.ZOffset;
            objStruct.tsd.area.compat_offset.angle = general.RotateOffset;
            objStruct.tsd.area.compat_mirror_x = general.FlipHorizontal ? 1 : 0;
            objStruct.tsd.area.compat_mirror_y = general.FlipVertical ? 1 : 0;
            // Trigger and target counter fields are always reset to zero for a group.
            objStruct.tsd.area.trig_counters = 0U;
            objStruct.tsd.area.target_counters = 0U;

            // surface stores the ID of the related three-dimensional shape, not the shape itself;
            // the shape is packed separately into a TSurface.
            objStruct.tsd.area.surface = group.RelatedThreeDimensionalShapeId;
            objStruct.tsd.area.defocus = group.WorkDefocus;
        }

        /// <summary>
        /// Fills a surface from a 3D shape. A null shape is allowed and produces an invalid surface
        /// instead of throwing.
        /// </summary>
        internal static void Repack(ref TVObject.TSurface surface, ThreeDimensionalShape shape) {
            if (shape != null) {
                surface.is_valid = 1;
                surface.type = (uint)shape.ShapeType;
                surface.projection = (int)shape.ProjectionType;
                surface.offset_x = shape.PositionX;
                surface.offset_y = shape.PositionY;
                surface.offset_z = shape.PositionZ;
                surface.angle_x = shape.AngleX;
                surface.angle_y = shape.AngleY;
                surface.angle_z = shape.AngleZ;
                // Only Convex yields 0; every other ConcaveConvexType value is stored as concave,
                // 1.
                surface.is_concave = (shape.ConcaveConvexType == ConcaveConvexType.Convex) ? 0 : 1;
                surface.width = shape.Width;
                // The shape's Length is stored in the surface's height field.
                surface.height = shape.Length;
                surface.diameter = shape.Diameter;
                surface.diameter2 = shape.Diameter2;
            }
            else {
                // With no shape, the surface is flagged invalid and given a 1000 by 1000 size. All
                // other surface fields keep their previous values.
                surface.is_valid = 0;
                surface.width = 1000;
                surface.height = 1000;
            }
        }

        /// <summary>
        /// Maps the model's text layout to VLayout. Proportional1, Proportional2 and Proportional3
        /// all map to the same code, so the proportional level has to be carried separately by
        /// ConvertKerning(TextLayout). Unlisted values throw.
        /// </summary>
        private static VLayout CovertLayout(TextLayout layout) {
            switch (layout) {
                case TextLayout.Fixed:
                    return VLayout.TextLayoutFixed;
                case TextLayout.Proportional1:
                case TextLayout.Proportional2:
                case TextLayout.Proportional3:
                    return VLayout.TextLayoutPropotion;
                case TextLayout.Justified:
                    return VLayout.TextLayoutJustified;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static VKerning ConvertKerning(TextKerning kerning) {
            switch (kerning) {
                case TextKerning.Level1:
                    return VKerning.KerningLevel1;
                case TextKerning.Level2:
                    return VKerning.KerningLevel2;
                case TextKerning.Level3:
                    return VKerning.KerningLevel3;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Recovers a kerning level from the proportional layout level: Proportional1 to Level1,
        /// and so on. Layouts that are not proportional, such as Fixed or Justified, fall to the
        /// default and also get KerningLevel1 instead of throwing.
        /// </summary>
        private static VKerning ConvertKerning(TextLayout layout) {
            switch (layout) {
                case TextLayout.Proportional1:
                    return VKerning.KerningLevel1;
                case TextLayout.Proportional2:
                    return VKerning.KerningLevel2;
                case TextLayout.Proportional3:
                    return VKerning.KerningLevel3;
                default:
                    return VKerning.KerningLevel1;
            }
        }

        /// <summary>
        /// Maps the step-and-repeat anchor corner to codes 0 to 3: left-bottom, left-top,
        /// right-bottom, right-top. Unlisted values throw.
        /// </summary>
        private static int ConvertBasePosition(StepRepeatAnchor anchor) {
            switch (anchor) {
                case StepRepeatAnchor.LeftBottom:
                    return 0;
                case StepRepeatAnchor.LeftTop:
                    return 1;
                case StepRepeatAnchor.RightBottom:
                    return 2;
                case StepRepeatAnchor.RightTop:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(anchor));
            }
        }

        /// <summary>
        /// Horizontal marking direction gives 0 and vertical gives 1; any other value throws.
        /// </summary>
        private static int ConvertMarkingDirection(StepRepeatMarkDirection direction) {
            switch (direction) {
                case StepRepeatMarkDirection.Horizontal:
                    return 0;
                case StepRepeatMarkDirection.Vertical:
                    return 1;
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction));
            }
        }

        /// <summary>
        /// Uses the same corner codes as ConvertBasePosition. BasePosition maps to -1 so that it
        /// stays distinct from the four explicit corners.
        /// </summary>
        private static int ConvertCountStartPosition(StepRepeatCountAnchorOption option) {
            switch (option) {
                case StepRepeatCountAnchorOption.BasePosition:
                    return -1;
                case StepRepeatCountAnchorOption.LeftBottom:
                    return 0;
                case StepRepeatCountAnchorOption.LeftTop:
                    return 1;
                case StepRepeatCountAnchorOption.RightBottom:
                    return 2;
                case StepRepeatCountAnchorOption.RightTop:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(option));
            }
        }

        /// <summary>
        /// Gives the group compatibility code: 0 for Basic, 1 and 2 for the two compatible types.
        /// Repack stores this code and also derives the compat-offset flag from whether it is
        /// non-zero.
        /// </summary>
        private static int ConvertFormerCompatType(ObjectGroupType type) {
            switch (type) {
                case ObjectGroupType.Basic:
                    return 0;
                case ObjectGroupType.Compatible_1:
                    return 1;
                case ObjectGroupType.Compatible_2:
                    return 2;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
