/*
 * Stand-in for VecLib.dll: structure layouts shared with the C# side
 * (006_LmVect/src/TVObject.cs, 004 MarkingData/Factor.cs TVVector, VectorEngine.TDateTime).
 * Strings are UTF-16 (LPWStr), bools are 32-bit.
 */
#ifndef VECLIB_TYPES_H
#define VECLIB_TYPES_H
#include <stdint.h>

typedef uint16_t wch;

#pragma pack(push, 4)
typedef struct { int16_t power, speed, pulse, timing; } TVMod;
typedef struct { int32_t x, y, z; } TVPoint;
typedef struct { uint32_t time; TVPoint p; } TVSpot;
typedef struct { TVPoint p0, p1; } TVLine;
typedef struct { TVPoint p0, p1, p2, p3; } TVBezier;
typedef struct {
    uint32_t type;
    TVMod mod;
    union { TVSpot spot; TVLine line; TVBezier bezier; TVBezier spline; } data;
    uint32_t segmentNo;
} TVVector;
enum { VV_NONE = 0, VV_SPOT, VV_LINE, VV_BEZIER, VV_SPLINE_START, VV_SPLINE_MIDDLE, VV_SPLINE_END };

typedef struct { int16_t year, month, day, hour, minute, second; } TDateTime;

typedef struct { int32_t x, y; } TPoint2;
typedef struct { int32_t x, y, z, angle; } TOffset;

typedef struct {
    uint16_t fontno, shape, h_origin, v_origin, layout, kerning;
    int32_t arc_int_type, text_width, line_interval, bold_type, bold_weight, bold_pitch, bold_lines,
        char_height, char_width, char_interval, char_angle, oblique_angle, arc_base_angle, arc_radius,
        arc_open_angle, arc_int_angle, start_row, end_row, space_width;
} TText;
typedef struct { int32_t enabled; uint16_t code, repeat; TVMod mod; } TCellPattern;
typedef struct {
    int32_t kind, height, narrow_width, quiet_ratio, module_pitch_h, module_pitch_v, quiet_cells,
        bidirection, invert, element_width, pdf417_mode, pdf417_ec_level, pdf417_row, pdf417_col,
        pdf417_auto_row, pdf417_row_h_ratio, pdf417_h_quiet_ratio, pdf417_v_quiet_ratio,
        qr_model, qr_version, qr_mode, qr_level, qr_standard, dmx_row, dmx_col, dmx_mode;
    TCellPattern cell_pattern[5];
} TBarcode;
#define STR_MAX 4096
#define PATH_MAX_W 260
#define ELEMENT_MAX 256
typedef struct {
    int32_t file_type, width, height, base_position, aspect_ratio, fill_method, fill_angle, fill_pitch, area_size;
    wch file_name[PATH_MAX_W];
} TLogo;
typedef struct { int32_t char_height, char_width, text_width, line_interval; wch file_name[PATH_MAX_W]; } TTrueType;
typedef struct { uint32_t time; TPoint2 p; } TSpotObj;
typedef struct { TPoint2 p0, p1; int32_t is_dashed, solid_len, blank_len; } TLineObj;
typedef struct { TPoint2 p0, p1, p2, p3; int32_t is_dashed, solid_len, blank_len; } TBezierObj;
typedef struct { TPoint2 p0, p1; int32_t radius, direction, major_arc, is_dashed, solid_len, blank_len; } TArcObj;
typedef struct {
    int32_t radius_x, radius_y, width, height, vertex_count, radius, is_inscribed, offset, overlap,
        is_filled, direction, pitch, margin, is_dashed, solid_len, blank_len;
} TClosed;
typedef struct { uint8_t enabled, time_unit; uint16_t power; uint32_t time; int32_t x, y; } TKakouSpotElement;
typedef struct {
    uint8_t index, enabled, type, dashed;
    uint32_t dash_line_real, dash_line_empty;
    union {
        struct { int32_t start_x, start_y, end_x, end_y; } line;
        struct { int32_t cent_x, cent_y; uint32_t radius; } circle;
        struct { int32_t start_x, start_y, end_x, end_y; uint32_t radius; uint8_t mark_direction, open_angle; } arc;
    } zukei;
} TZukeiElement;
typedef struct {
    int32_t is_valid; uint32_t type; int32_t projection, offset_x, offset_y, offset_z, angle_x, angle_y, angle_z,
        is_concave, width, height, diameter, diameter2;
} TSurface;
typedef struct {
    uint16_t group_id; uint8_t target_type, adjust_type; uint16_t target_row, target_col, end_row, end_col;
    int32_t x_adjust, y_adjust, z_adjust, angle, power_adjust;
} TVStepAdjust;

typedef struct {
    int32_t type, enabled, group_id;
    TOffset offset;
    TVMod mod;
    union {
        TText text; TBarcode barcode; TLogo logo; TTrueType truetype; TSpotObj spot; TLineObj line;
        TBezierObj bezier; TArcObj arc; TClosed closed; int32_t area[27];
        TKakouSpotElement kakou_spot[ELEMENT_MAX]; TZukeiElement zukei[ELEMENT_MAX];
    } tsd;
    wch str[STR_MAX];
} TVObject;
#pragma pack(pop)

_Static_assert(sizeof(TVPoint) == 12 && sizeof(TVMod) == 8, "TVPoint, TVMod layout");
_Static_assert(sizeof(TVVector) == 64, "TVVector layout");
_Static_assert(sizeof(TZukeiElement) == 36, "TVZukeiElement layout");
_Static_assert(sizeof(TVStepAdjust) == 32, "TVStepAdjust layout");
_Static_assert(sizeof(TSurface) == 56, "TSurface layout");
_Static_assert(sizeof(TText) == 88 && sizeof(TBarcode) == 184 && sizeof(TLogo) == 556, "TVObject members");
_Static_assert(sizeof(TVObject) == 17444, "TVObject layout");

enum {
    OBJ_NONE = 0, OBJ_TEXT, OBJ_BARCODE, OBJ_LOGO, OBJ_TRUETYPE, OBJ_LOOKUPTEXT, OBJ_LINE, OBJ_BEZIER,
    OBJ_SPOT, OBJ_ARC, OBJ_ELLIPSE, OBJ_RECT, OBJ_POLYGON, OBJ_KAKOUSPOT, OBJ_ZUKEI, OBJ_GROUP
};

/* VecReturnCode (006_LmVect/src/VecReturnCode.cs) */
enum {
    VEC_ERR_NONE = 0,
    VEC_ERR_RANGE_XY = -90000, VEC_ERR_OTHER = -90001, VEC_ERR_UNEXPECTED_TYPE = -90002,
    VEC_ERR_VECTOR_MEMORY = -90003, VEC_ERR_FONT_MEMORY = -90004, VEC_ERR_DRA_RANGE_OVER = -90005,
    VEC_ERR_FONT_CHARACTER = -90006, VEC_ERR_LOGO_DRA_SIZE = -90007, VEC_ERR_FONT_NOT_REGISTERED = -90008,
    VEC_ERR_FUNCTION_CHARACTER = -90012, VEC_ERR_DECODE_LENGTH = -90013, VEC_ERR_DXF_RANGE_OVER = -90015,
    VEC_ERR_ARC = -90016, VEC_ERR_POLYGON = -90017, VEC_ERR_LOGO_DXF_INVALID = -90023,
    VEC_ERR_LOGO_FILE_TYPE = -90028
};
#endif
