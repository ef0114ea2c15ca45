/*
 * Copies text, barcode, logo and TrueType object settings into a TVObject for VecLib. Each
 * overload sets type and the matching member of the tsd union. Strings go into fixed char buffers
 * through CopyString. Because tsd is a union, only the member that matches type is meaningful. Any
 * field an overload does not write keeps whatever objStruct already held.
 */
using System;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmVect
{
    internal static partial class StructPacking {
        private static void RepackSpecified(ref TVObject objStruct, TextObject text) {
            ThrowIf.Null(text, nameof(text));

            objStruct.type = VObjectType.Text;
            // These casts to ushort keep only the low 16 bits, so the values must fit in 0–65535.
            objStruct.tsd.text.fontno = (ushort)text.Font;
            objStruct.tsd.text.shape = (ushort)text.ShapeInternal;
            objStruct.tsd.text.h_origin = (ushort)text.HOrigin;
            objStruct.tsd.text.v_origin = (ushort)text.VOrigin;
            // Layout and kerning both come from Layout, as for lookup text.
            objStruct.tsd.text.layout = (ushort)CovertLayout(text.Layout);
            objStruct.tsd.text.kerning = (ushort)ConvertKerning(text.Layout);
            objStruct.tsd.text.arc_int_type = (int)text.IntervalType;
            objStruct.tsd.text.text_width = text.TextWidth;
            objStruct.tsd.text.line_interval = text.LineInterval;
            // bold_type, bold_pitch and arc_base_angle are always sent as 0 whatever the object
            // holds, and start_row and end_row are not written here at all.
            objStruct.tsd.text.bold_type = 0;
            objStruct.tsd.text.bold_weight = text.BoldWeight;
            objStruct.tsd.text.bold_pitch = 0;
            objStruct.tsd.text.bold_lines = text.BoldLines;
            objStruct.tsd.text.char_height = text.CharHeight;
            objStruct.tsd.text.char_width = text.CharWidth;
            objStruct.tsd.text.char_interval = text.CharInterval;
            objStruct.tsd.text.char_angle = text.CharAngle;
            objStruct.tsd.text.oblique_angle = text.ObliqueAngle;
            objStruct.tsd.text.arc_base_angle = 0;
            objStruct.tsd.text.arc_radius = text.Radius;
            objStruct.tsd.text.arc_open_angle = text.TextOpenAngle;
            objStruct.tsd.text.arc_int_angle = text.CharIntervalAngle;
            objStruct.tsd.text.space_width = text.SpaceWidth;
            // Data longer than 4095 characters is cut, and null is sent as an empty string.
            SetString(ref objStruct, text.Data);
        }

        /// <summary>
        /// Fills the fields every barcode shares, then the 1D or 2D sizes, then the fields of the
        /// symbologies that have their own overload.
        /// </summary>
        private static void RepackSpecified(ref TVObject objStruct, BarcodeObject barcode) {
            ThrowIf.Null(barcode, nameof(barcode));

            objStruct.type = VObjectType.Barcode;
            objStruct.tsd.barcode.kind = (int)barcode.Kind;
            // The native field is an int, so the flag becomes 1 or 0.
            objStruct.tsd.barcode.bidirection = barcode.Bidirection ? 1 : 0;
            SetString(ref objStruct, barcode.Data);

            // Only one-dimensional and two-dimensional barcodes get size fields; a barcode that is
            // neither gets none.
            if (barcode is OneDimBarcodeObject oneDim) {
                objStruct.tsd.barcode.height = oneDim.Height;
                objStruct.tsd.barcode.narrow_width = oneDim.NarrowElementWidth;
                objStruct.tsd.barcode.quiet_ratio = oneDim.QuietNarrowRatio;
            }
            else if (barcode is TwoDimBarcodeObject twoDim) {
                objStruct.tsd.barcode.module_pitch_h = twoDim.ModulePitchH;
                objStruct.tsd.barcode.module_pitch_v = twoDim.ModulePitchV;
                objStruct.tsd.barcode.quiet_cells = twoDim.QuietCells;
            }

            // The symbology-specific overloads run after the shared and size fields are set, so
            // they work on a filled struct and can overwrite those fields.
            if (barcode is PDF417Object pdf417) {
                RepackSpecified(ref objStruct, pdf417);
            }
            else if (barcode is QRCodeObject qr) {
                RepackSpecified(ref objStruct, qr);
            }
            else if (barcode is DataMatrixObject dmx) {
                RepackSpecified(ref objStruct, dmx);
            }
        }

        private static unsafe void RepackSpecified(ref TVObject objStruct, LogoObject logo, int markingAreaSize) {
            ThrowIf.Null(logo, nameof(logo));

            objStruct.type = VObjectType.Logo;
            objStruct.tsd.logo.file_type = (int)logo.FileType;
            objStruct.tsd.logo.width = logo.Width;
            objStruct.tsd.logo.height = logo.Height;
            objStruct.tsd.logo.base_position = (int)logo.BasePosition;
            objStruct.tsd.logo.aspect_ratio = (int)logo.AspectRatio;
            objStruct.tsd.logo.fill_method = (int)logo.FillMethod;
            objStruct.tsd.logo.fill_angle = logo.FillAngle;
            objStruct.tsd.logo.fill_pitch = logo.FillPitch;
            // The marking area size comes from the caller, not from the logo.
            objStruct.tsd.logo.area_size = markingAreaSize;
            // The library opens the file from the directory set by VecLib_SetLogoDirectoryPath.
            fixed (char* p = objStruct.tsd.logo.file_name) {
                // Only the file name part is sent, cut to 259 characters; a null path is treated
                // as empty.
                CopyString(p, TVObject.PATH_MAX, PathHelper.GetFileName(logo.VECFilePath ?? string.Empty));
            }
        }

        private static unsafe void RepackSpecified(ref TVObject objStruct, TrueTypeObject trueType) {
            ThrowIf.Null(trueType, nameof(trueType));

            objStruct.type = VObjectType.TrueType;
            objStruct.tsd.truetype.char_height = trueType.CharHeight;
            objStruct.tsd.truetype.char_width = trueType.CharWidth;
            objStruct.tsd.truetype.text_width = trueType.TextWidth;
            objStruct.tsd.truetype.line_interval = trueType.LineInterval;
            // As for logos, the directory is stripped and the name is cut to 259 characters.
            fixed (char* p = objStruct.tsd.truetype.file_name) {
                CopyString(p, TVObject.PATH_MAX, PathHelper.GetFileName(trueType.VECFilePath ?? string.Empty));
            }
        }

        /// <summary>
        /// Writes the object's string into str, cut to STR_MAX - 1 characters and terminated.
        /// </summary>
        private static unsafe void SetString(ref TVObject objStruct, string data) {
            // str is a fixed buffer in a struct that may live on the heap, so it has to be pinned
            // before its address is taken.
            fixed (char* p = objStruct.str) {
                CopyString(p, TVObject.STR_MAX, data ?? string.Empty);
            }
        }

        /// <summary>
        /// capacity is the buffer size in characters, terminator included. Example: a 300-character
        /// name with capacity 260 copies 259 characters and puts '\0' at index 259.
        /// </summary>
        private static unsafe void CopyString(char* dest, int capacity, string src) {
            int n = Math.Min(src.Length, capacity - 1);
            for (int i = 0; i < n; i++) {
                dest[i] = src[i];
            }
            // Characters after the terminator are left as they were.
            dest[n] = '\0';
        }
    }
}
