/*
 * Declares the data VecLib receives: the object kind and kerning numbers, the step-and-repeat
 * adjustment record, and TVObject. TVObject is a header followed by the per-kind tsd union and a
 * fixed 4096-character string. Every struct uses sequential or explicit layout with 4-byte
 * packing, so the byte offsets worked out from field order are what VecLib reads. StructPacking
 * fills TVObject by setting type and writing only the tsd member that type selects.
 */
using System.Runtime.InteropServices;
using LmCore.MarkingData;

namespace LmVect
{
    /// <summary>
    /// VecLib に渡すオブジェクトの種別（TVObject.type）。
    /// </summary>
    internal enum VObjectType : int
    {
        /// <summary>
        /// These values are written as TVObject.type and tell which tsd member is filled. They are
        /// fixed numbers, not positions, so existing members cannot be renumbered.
        /// </summary>
        None = 0,
        Text = 1,
        Barcode = 2,
        Logo = 3,
        TrueType = 4,
        LookupText = 5,
        Line = 6,
        Bezier = 7,
        Spot = 8,
        Arc = 9,
        Ellipse = 10,
        Rect = 11,
        Polygon = 12,
        KakouSpot = 13,
        Zukei = 14,
        ObjectGroup = 15,
    }

    /// <summary>
    /// VecLib のカーニングレベル（TVObject.tsd.text.kerning）。
    /// </summary>
    internal enum VKerning : ushort
    {
        /// <summary>
        /// Levels start at 1, so a zero kerning field matches no member.
        /// </summary>
        KerningLevel1 = 1,
        KerningLevel2 = 2,
        KerningLevel3 = 3,
    }

    /// <summary>
    /// ステップ＆リピートの微調整テーブルの1要素（VecLib_SetStepRepeatAdjustTable）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TVStepAdjust
    {
        /// <summary>
        /// Layout: a ushort, two bytes and four ushorts make 12 bytes, so the ints start at offset
        /// 12 with no padding and the record is 32 bytes.
        /// </summary>
        public ushort group_id;
        public byte target_type;
        public byte adjust_type;
        public ushort target_row;
        public ushort target_col;
        public ushort end_row;
        public ushort end_col;
        public int x_adjust;
        public int y_adjust;
        public int z_adjust;
        public int angle;
        public int power_adjust;
    }

    /// <summary>
    /// VecLib に渡すオブジェクト構造体。レイアウトは VecLib 側の構造体と一致させること
    /// （全フィールドは4バイト境界、tsd は種別ごとの共用体、str はテキスト・バーコードの文字列）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal unsafe struct TVObject
    {
        /// <summary>str の文字数（終端文字を含む）</summary>
        internal const int STR_MAX = 4096;
        /// <summary>ファイル名の文字数（終端文字を含む）</summary>
        internal const int PATH_MAX = 260;
        /// <summary>ポイント照射・カスタムシェイプの要素数</summary>
        internal const int ELEMENT_MAX = 256;

        /// <summary>
        /// StructPacking sets this together with the tsd member it fills; it marks which view of
        /// the union holds real data.
        /// </summary>
        public VObjectType type;
        public int enabled;
        public int group_id;
        public TOffset offset;
        /// <summary>
        /// Starts at offset 28, after three ints and the 16-byte offset.
        /// </summary>
        public TVMod mod;
        /// <summary>
        /// Its size is that of its largest member, which is at least the 9216 bytes of TZukei.
        /// </summary>
        public TData tsd;
        /// <summary>
        /// 4096 two-byte characters make 8192 bytes; SetString writes at most 4095 characters and a
        /// terminator.
        /// </summary>
        public fixed char str[STR_MAX];

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TPoint
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TOffset
        {
            public int x;
            public int y;
            public int z;
            public int angle;
        }

        /// <summary>種別ごとのパラメータの共用体</summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct TData
        {
            /// <summary>
            /// Every member starts at offset 0, so writing one overwrites the start of all the
            /// others.
            /// </summary>
            [FieldOffset(0)] public TText text;
            [FieldOffset(0)] public TBarcode barcode;
            [FieldOffset(0)] public TLogo logo;
            [FieldOffset(0)] public TTrueType truetype;
            [FieldOffset(0)] public TSpot spot;
            [FieldOffset(0)] public TLine line;
            [FieldOffset(0)] public TBezier bezier;
            [FieldOffset(0)] public TArc arc;
            [FieldOffset(0)] public TClosed ellipse;
            [FieldOffset(0)] public TClosed rect;
            [FieldOffset(0)] public TClosed polygon;
            [FieldOffset(0)] public TArea area;
            [FieldOffset(0)] public TKakouSpot kakou_spot;
            [FieldOffset(0)] public TZukei zukei;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TText
        {
            /// <summary>
            /// Six ushorts take 12 bytes, so arc_int_type begins at offset 12, and with 19 ints the
            /// struct totals 88 bytes.
            /// </summary>
            public ushort fontno;
            public ushort shape;
            public ushort h_origin;
            public ushort v_origin;
            public ushort layout;
            public ushort kerning;
            public int arc_int_type;
            public int text_width;
            public int line_interval;
            public int bold_type;
            public int bold_weight;
            public int bold_pitch;
            public int bold_lines;
            public int char_height;
            public int char_width;
            public int char_interval;
            public int char_angle;
            public int oblique_angle;
            public int arc_base_angle;
            public int arc_radius;
            public int arc_open_angle;
            public int arc_int_angle;
            public int start_row;
            public int end_row;
            public int space_width;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TCellPattern
        {
            /// <summary>
            /// The int enabled and the two ushorts code and repeat take 8 bytes, so mod starts at
            /// offset 8.
            /// </summary>
            public int enabled;
            public ushort code;
            public ushort repeat;
            public TVMod mod;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TBarcode
        {
            /// <summary>BarcodeKind の値</summary>
            public int kind;
            /// <summary>1次元: バー高さ</summary>
            public int height;
            /// <summary>1次元: 細エレメント幅</summary>
            public int narrow_width;
            /// <summary>1次元: クワイエットゾーン（細エレメント幅比）</summary>
            public int quiet_ratio;
            /// <summary>2次元: モジュールピッチ</summary>
            public int module_pitch_h;
            public int module_pitch_v;
            /// <summary>2次元: クワイエットゾーンのセル数</summary>
            public int quiet_cells;
            /// <summary>
            /// StructPacking writes 1 or 0 here from the object's bool.
            /// </summary>
            public int bidirection;
            public int invert;
            public int element_width;
            public int pdf417_mode;
            public int pdf417_ec_level;
            public int pdf417_row;
            public int pdf417_col;
            public int pdf417_auto_row;
            public int pdf417_row_h_ratio;
            public int pdf417_h_quiet_ratio;
            public int pdf417_v_quiet_ratio;
            public int qr_model;
            public int qr_version;
            public int qr_mode;
            public int qr_level;
            public int qr_standard;
            public int dmx_row;
            public int dmx_col;
            public int dmx_mode;
            /// <summary>
            /// The 26 ints before this take 104 bytes, so the first cell pattern starts at offset
            /// 104 and the other four follow back to back.
            /// </summary>
            public TCellPattern cell_pattern0;
            public TCellPattern cell_pattern1;
            public TCellPattern cell_pattern2;
            public TCellPattern cell_pattern3;
            public TCellPattern cell_pattern4;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TLogo
        {
            /// <summary>
            /// Nine ints take 36 bytes, so file_name starts at offset 36 and holds 520 bytes.
            /// </summary>
            public int file_type;
            public int width;
            public int height;
            public int base_position;
            public int aspect_ratio;
            public int fill_method;
            public int fill_angle;
            public int fill_pitch;
            /// <summary>
            /// Filled from the caller's marking area size, not from the logo object.
            /// </summary>
            public int area_size;
            /// <summary>ロゴディレクトリ内のファイル名</summary>
            public fixed char file_name[PATH_MAX];
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TTrueType
        {
            /// <summary>
            /// Four ints take 16 bytes, so file_name starts at offset 16.
            /// </summary>
            public int char_height;
            public int char_width;
            public int text_width;
            public int line_interval;
            /// <summary>ロゴディレクトリ内のファイル名</summary>
            public fixed char file_name[PATH_MAX];
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TSpot
        {
            public uint time;
            public TPoint p;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TLine
        {
            /// <summary>
            /// Two 8-byte points and three ints make 28 bytes.
            /// </summary>
            public TPoint p0;
            public TPoint p1;
            public int is_dashed;
            public int solid_len;
            public int blank_len;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TBezier
        {
            /// <summary>
            /// Four points take 32 bytes and the dash ints follow at offset 32, 44 bytes in all.
            /// </summary>
            public TPoint p0;
            public TPoint p1;
            public TPoint p2;
            public TPoint p3;
            public int is_dashed;
            public int solid_len;
            public int blank_len;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TArc
        {
            /// <summary>
            /// Two points and six ints make 40 bytes.
            /// </summary>
            public TPoint p0;
            public TPoint p1;
            public int radius;
            public int direction;
            public int major_arc;
            public int is_dashed;
            public int solid_len;
            public int blank_len;
        }

        /// <summary>楕円・矩形・正多角形（使わない項目は0のまま）</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TClosed
        {
            /// <summary>
            /// Ellipse, rect and polygon all alias this 64-byte struct at offset 0; which of its 16
            /// ints apply depends on type.
            /// </summary>
            public int radius_x;
            public int radius_y;
            public int width;
            public int height;
            public int vertex_count;
            public int radius;
            public int is_inscribed;
            public int offset;
            public int overlap;
            public int is_filled;
            public int direction;
            public int pitch;
            public int margin;
            public int is_dashed;
            public int solid_len;
            public int blank_len;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TStepRepeat
        {
            /// <summary>
            /// Ten ints, 40 bytes, embedded in TArea at offset 20.
            /// </summary>
            public int enabled;
            public int rows;
            public int cols;
            public int row_step;
            public int col_step;
            public int origin;
            public int count_each_step;
            public int count_mark_off;
            public int count_direction;
            public int count_start_pos;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TArea
        {
            /// <summary>
            /// Five ints come first, then the 40-byte TStepRepeat at offset 20, is_compat at 60 and
            /// compat_offset at 68; the struct totals 108 bytes.
            /// </summary>
            public int overwrite_count;
            public int overwrite_interval;
            public int bold_pitch;
            public int barcode_pitch;
            public int line_width;
            public TStepRepeat steprepeat;
            public int is_compat;
            public int enable_compat_offset;
            public TOffset compat_offset;
            public int compat_mirror_x;
            public int compat_mirror_y;
            public uint trig_counters;
            public uint target_counters;
            public int surface;
            public int defocus;
        }

        /// <summary>
        /// Element i starts at byte 16 × i, so the last of 256 starts at 4080 in the 4096-byte
        /// buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TKakouSpot
        {
            /// <summary>TVKakouSpotElement × ELEMENT_MAX</summary>
            public fixed byte data[16 * ELEMENT_MAX];
        }

        /// <summary>
        /// Element i starts at byte 36 × i, giving 9216 bytes, the largest fixed size in the union.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TZukei
        {
            /// <summary>TVZukeiElement × ELEMENT_MAX</summary>
            public fixed byte data[36 * ELEMENT_MAX];
        }

        /// <summary>ポイント照射の1要素（16バイト）</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TVKakouSpotElement
        {
            /// <summary>
            /// Two bytes and a ushort take 4 bytes, then the uint time and two ints bring the total
            /// to 16, the element size TKakouSpot uses.
            /// </summary>
            public byte enabled;
            public byte time_unit;
            public ushort power;
            public uint time;
            public int x;
            public int y;
        }

        /// <summary>カスタムシェイプの1要素（36バイト）</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TVZukeiElement
        {
            /// <summary>
            /// Four bytes and two uints take 12 bytes; with the 24-byte TZukeiShape the element is
            /// 36, the size TZukei uses.
            /// </summary>
            public byte index;
            public byte enabled;
            public byte type;
            public byte dashed;
            public uint dash_line_real;
            public uint dash_line_empty;
            public TZukeiShape zukei;
        }

        [StructLayout(LayoutKind.Explicit)]
        internal struct TZukeiShape
        {
            /// <summary>
            /// The largest member is TZukeiArc: four ints, a uint and two bytes give 22, padded to
            /// 24 by 4-byte packing, so the union is 24 bytes.
            /// </summary>
            [FieldOffset(0)] public TZukeiLine zukei_line;
            [FieldOffset(0)] public TZukeiCircle zukei_circle;
            [FieldOffset(0)] public TZukeiArc zukei_arc;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TZukeiLine
        {
            /// <summary>
            /// Four ints, 16 bytes.
            /// </summary>
            public int start_x;
            public int start_y;
            public int end_x;
            public int end_y;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TZukeiCircle
        {
            /// <summary>
            /// Two ints and a uint, 12 bytes.
            /// </summary>
            public int cent_x;
            public int cent_y;
            public uint radius;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TZukeiArc
        {
            public int start_x;
            public int start_y;
            public int end_x;
            public int end_y;
            public uint radius;
            /// <summary>
            /// Single bytes, so open_angle ranges from 0 to 255.
            /// </summary>
            public byte mark_direction;
            public byte open_angle;
        }

        /// <summary>3D形状の面情報（VecLib_Set_Surfaces、32面）</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct TSurface
        {
            /// <summary>
            /// Fourteen 4-byte fields make 56 bytes per surface.
            /// </summary>
            public int is_valid;
            public uint type;
            public int projection;
            public int offset_x;
            public int offset_y;
            public int offset_z;
            public int angle_x;
            public int angle_y;
            public int angle_z;
            public int is_concave;
            public int width;
            public int height;
            public int diameter;
            public int diameter2;
        }
    }
}
