/*
 * Declares the binary layouts of the marking file as structs. A root entry at the file start
 * points to a table of primary entries. Each primary entry points to a run of elements, and every
 * element starts with a TElement header. Sequential layout with Pack = 4 keeps fields in declared
 * order and aligns each to at most 4 bytes, so a struct can be overlaid on file bytes through a
 * pointer, as CommonFileWriter does with TRootEntry and TPrimEntry. Object and parameter structs
 * embed a shared prefix struct as their first field, so they share its offsets.
 */
using System.Runtime.InteropServices;

namespace LmConv.MarkFile
{
    // ----------------------------------------------------------------
    // マーキングファイル（LMF）の構造体
    //   ルートエントリ → プライマリエントリ → 要素（要素エントリ + 本体）
    //   すべてリトルエンディアン、4byte アラインメント
    // ----------------------------------------------------------------

    /// <summary>
    /// ルートエントリです（ファイル先頭）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TRootEntry
    {
        /// <summary>
        /// 12 bytes with no padding. The constructor fills signature from
        /// Common.RootEntry.Signature. It leaves prim_addr, the byte offset of the primary table,
        /// and prim_ncnt, the primary entry count, at 0 for the caller to set.
        /// </summary>
        public uint signature;
        public ushort file_type;
        public ushort file_version;
        public ushort prim_addr;
        public ushort prim_ncnt;

        public TRootEntry(ushort fileType, ushort fileVersion)
        {
            signature = Common.RootEntry.Signature;
            file_type = fileType;
            file_version = fileVersion;
            prim_addr = 0;
            prim_ncnt = 0;
        }
    }

    /// <summary>
    /// プライマリエントリです。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TPrimEntry
    {
        /// <summary>
        /// 12 bytes. elem_addr is the byte offset of the element run from the file start, and
        /// elem_ncnt is its element count. The constructor leaves both at 0; CommonFileWriter sets
        /// them after building the elements.
        /// </summary>
        public ushort prim_type;
        public ushort elem_size;
        public uint elem_addr;
        public uint elem_ncnt;

        public TPrimEntry(ushort primType, ushort elemSize)
        {
            prim_type = primType;
            elem_size = elemSize;
            elem_addr = 0;
            elem_ncnt = 0;
        }
    }

    /// <summary>
    /// 要素エントリです（すべての要素の先頭）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TElement
    {
        /// <summary>
        /// 4-byte header that every element begins with: a type code and a size.
        /// </summary>
        public ushort type;
        public ushort size;
    }

    /// <summary>
    /// 文字列要素です。直後に UTF-16 の文字列（終端 \0、4byte 境界まで詰め物）が続きます。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TStringElement
    {
        /// <summary>
        /// 8 bytes: the header, then the string element's own type and count, before the text that
        /// follows.
        /// </summary>
        public TElement element;
        public ushort type;
        public ushort count;
    }

    /// <summary>
    /// データ要素です。直後に data_size バイトのデータ（4byte 境界まで詰め物）が続きます。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TDataElement
    {
        public TElement element;
        public ushort type;
        public ushort data_size;
    }

    /// <summary>
    /// オブジェクトグループ要素です。直後に名前の文字列要素、グループのパラメータ要素、図形要素が続きます。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TGroupElement
    {
        /// <summary>
        /// 48 bytes: header at 0, group_id at 4, x through height as six ints from 8, and defocus
        /// at 44. The reserved byte at 43 fills the gap before defocus, so no implicit padding is
        /// needed.
        /// </summary>
        public TElement element;
        public ushort group_id;
        public byte enabled;
        public byte group_type;
        public int x;
        public int y;
        public int z;
        public int angle;
        public int width;
        public int height;
        public ushort overwrite_count;
        public ushort overwrite_interval;
        public ushort bold_pitch;
        public ushort barcode_pitch;
        public ushort line_width;
        public byte surface;
        public byte reserved;
        public int defocus;
    }

    #region 図形要素

    /// <summary>
    /// 図形要素の共通部です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TObjectElement
    {
        /// <summary>
        /// 32 bytes, embedded as super by every object element. The 4-byte header is followed by
        /// ids and flags up to offset 12, then x, y and angle up to 24, then power, speed and pulse
        /// up to 30, then layer_id and reserved.
        /// </summary>
        public TElement element;
        public ushort object_type;
        public ushort object_id;
        public ushort group_id;
        public byte enabled;
        public byte workimage;
        public int x;
        public int y;
        public int angle;
        public ushort power;
        public ushort speed;
        public ushort pulse;
        public byte layer_id;
        public byte reserved;
    }

    /// <summary>
    /// テキスト図形（ルックアップテキスト図形）要素です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TTextObjectElement
    {
        internal enum Shape
        {
            /// <summary>
            /// Explicit numbers tie each shape to its stored value; 1 has no member, so a value of
            /// 1 casts to an unnamed shape.
            /// </summary>
            Horizontal = 0,
            ArcOutward = 2,
            ArcInward = 3,
        }

        public TObjectElement super;
        /// <summary>
        /// 96 bytes: font through reserved fill offsets 32 to 39 after the 32-byte super, and
        /// reserved2 at 90 keeps space_width at 92.
        /// </summary>
        public byte font;
        public byte shape;
        public byte h_origin;
        public byte v_origin;
        public byte layout;
        public byte kerning;
        public byte arc_interval_type2;
        public byte reserved;
        public int justify_width;
        public int line_interval;
        public int oblique_angle;
        public ushort bold_width;
        public ushort bold_pitch;
        public ushort bold_lines;
        public short start_row;
        public int char_height;
        public int char_width;
        public int char_interval;
        public int char_rotate_angle;
        public int radius;
        public int justify_angle;
        public int char_interval_angle;
        public short end_row;
        public short reserved2;
        public int space_width;
    }

    /// <summary>
    /// バーコード図形要素です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TBarcodeObjectElement
    {
        internal enum BarcodeType
        {
            /// <summary>
            /// Fixed numbers 0 to 13, so reordering the members changes no stored value.
            /// </summary>
            Code39 = 0,
            ITF = 1,
            NW7 = 2,
            JAN_UPC = 3,
            Code128 = 4,
            QRCode = 5,
            MicroQRCode = 6,
            DataMatrix = 7,
            PDF417 = 8,
            GS1DataBar = 9,
            Code93 = 10,
            GS1_128 = 11,
            GS1DataMatrix = 12,
            IQRCode = 13,
        }

        /// <summary>
        /// Every barcode kind uses this one struct: common barcode fields, then one-dimensional,
        /// two-dimensional, QR/DataMatrix, PDF417, GS1 DataBar and composite-symbol groups.
        /// </summary>
        public TObjectElement super;

        // BarcodeObject
        public ushort type;
        public ushort fill_pitch;
        public byte bidirection;
        public byte invert;
        public byte use_text;
        public byte use_checkchar;

        // 1次元
        public ushort element_width;
        public ushort quiet_ratio;
        public ushort wide_ratio;
        public byte nw7_startchar;
        public byte ean_gs1128_cmp_type;
        public int height;

        // 2次元
        public int cell_pitch_x;
        public int cell_pitch_y;
        public byte cell_quiet;
        public byte cell_skip;
        public byte cell_type;
        public byte cell_direction;
        /// <summary>
        /// spot_time_old is a ushort, while cell_spot_time below is an int; cell_quiet_fill and
        /// reserved0 put cell_spot_time on a 4-byte boundary.
        /// </summary>
        public ushort spot_time_old;
        public byte cell_quiet_fill;
        public byte reserved0;
        public int cell_spot_time;
        public int cell_width;
        public int cell_height;
        public int cell_fill_lines;
        public int cell_fill_pitch;
        public int cell_diameter;
        public ushort cell_quiet_lines;
        public ushort cell_quiet_power;
        public ushort cell_quiet_speed;
        public ushort cell_quiet_pulse;

        // QR / DataMatrix
        public byte qr_standard;
        public byte qr_version;
        public byte qr_model;
        public byte qr_mode;
        public byte qr_mode2;
        public byte qr_ecc;
        public byte dmx_rows;
        public byte dmx_cols;
        public byte dmx_mode;

        // PDF417
        public byte pdf417_mode;
        public byte pdf417_ec_level;
        public byte pdf417_rows;
        public byte pdf417_cols;
        public byte pdf417_auto_row;
        public ushort pdf417_row_height_ratio;
        public ushort pdf417_hori_quiet;
        public ushort pdf417_vert_quiet;

        // GS1 DataBar
        public byte dbar_symbol_type;
        public byte dbar_segment_num;
        public ushort dbar_height_ratio;
        public ushort dbar_sep_h_ratio;
        public ushort dbar_sep_power;
        public ushort dbar_sep_speed;
        public ushort dbar_sep_pulse;
        public ushort dbar_l_guard_ratio;
        public ushort dbar_r_guard_ratio;

        // 合成シンボル（2次元部）
        public ushort cmp_sep_h_ratio;
        public ushort cmp_sep_power;
        public ushort cmp_sep_speed;
        public ushort cmp_sep_pulse;
        public ushort cmp_power;
        public ushort cmp_speed;
        public ushort cmp_pulse;
        public ushort cmp_row_h_ratio;
        public ushort cmp_h_quiet_ratio;
        public ushort cmp_v_quiet_ratio;
        public byte cmp_use_text;
        public byte cmp_rows;
        public byte cmp_auto_row;
        public byte cmp_auto_col;
        public byte cmp_cols;
        public byte cmp_ec_level;
    }

    /// <summary>
    /// ロゴ図形要素です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TLogoObjectElement
    {
        public TObjectElement super;
        /// <summary>
        /// 80 bytes: four 1-byte settings after super, six ints, two bytes and a reserved ushort,
        /// then used_layer_0 to used_layer_3 as four uints at 64 to 79.
        /// </summary>
        public byte logo_type;
        public byte origin;
        public byte aspect_ratio;
        public byte font;
        public int scale_x;
        public int scale_y;
        public int width;
        public int height;
        public int fill_pitch;
        public int fill_angle;
        public byte variable_param;
        public byte fill_type;
        public ushort reserved;
        public uint used_layer_0;
        public uint used_layer_1;
        public uint used_layer_2;
        public uint used_layer_3;
    }

    /// <summary>
    /// 直線図形要素です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TLineObjectElement
    {
        public TObjectElement super;
        /// <summary>
        /// 60 bytes: two end points as ints, a dashed flag padded to a 4-byte boundary by the two
        /// reserved fields, then the solid and blank lengths.
        /// </summary>
        public int x0;
        public int y0;
        public int x1;
        public int y1;
        public byte dashed;
        public byte reserved0;
        public ushort reserved1;
        public int solid_len;
        public int blank_len;
    }

    /// <summary>
    /// 点照射図形要素です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TSpotObjectElement
    {
        public TObjectElement super;
        /// <summary>
        /// These x and y are separate fields from super.x and super.y; 44 bytes in all.
        /// </summary>
        public int x;
        public int y;
        public uint t;
    }

    /// <summary>
    /// TrueType 図形要素です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TTrueTypeObjectElement
    {
        public TObjectElement super;
        /// <summary>
        /// 80 bytes: eight 1-byte settings at 32 to 39, eight ints up to 71, four hatching bytes,
        /// then hatching_pitch and a signed hatching_margin.
        /// </summary>
        public byte shape;
        public byte layout;
        public byte h_origin;
        public byte v_origin;
        public byte kerning;
        public byte is_bold;
        public byte is_italic;
        public byte reserved0;
        public int char_height;
        public int char_width;
        public int char_interval;
        public int line_interval;
        public int justify_width;
        public int radius;
        public int char_interval_angle;
        public int justify_angle;
        public byte is_hatched;
        public byte is_without_outline;
        public byte hatching_direction;
        public byte reserved1;
        public ushort hatching_pitch;
        public short hatching_margin;
    }

    /// <summary>
    /// 多点照射図形要素です（共通部のみ。各点はパラメータ要素）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TPointRadiationObjectElement
    {
        public TObjectElement super;
    }

    /// <summary>
    /// 図形作成図形要素です（共通部のみ。各要素はパラメータ要素）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TCustomShapeObjectElement
    {
        public TObjectElement super;
    }

    #endregion

    #region パラメータ要素

    /// <summary>
    /// パラメータ要素の共通部です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TParamElement
    {
        /// <summary>
        /// 8 bytes, embedded as super by every parameter element, so param_type sits at offset 4 in
        /// each of them.
        /// </summary>
        public TElement element;
        public ushort param_type;
        public ushort reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TGeneralParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 44 bytes: mirror and compat flags at 8 to 11, four offset ints up to 27,
        /// trigger_delay_time at 28, six bytes up to 35, then the two work display limits.
        /// </summary>
        public byte mirror_x;
        public byte mirror_y;
        public byte use_compat_offset;
        public byte compat_kerning;
        public int offset_angle;
        public int offset_x;
        public int offset_y;
        public int offset_z;
        public ushort trigger_delay_time;
        public byte east_asian_font;
        public byte is_3d_mode;
        public byte fill_type;
        public byte cell_skip;
        public byte autofocus;
        public byte reserved;
        public int work_disp_lmt_hi;
        public int work_disp_lmt_lo;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TLaserParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 76 bytes: four uints, twelve 16-bit adjust and timing fields, edge_threshold at 48,
        /// three shorts, two flags, pulse_width at 60, four bytes, then the two thresholds.
        /// </summary>
        public uint power;
        public uint speed;
        public uint pulse;
        public uint line_width;
        public short init_offset;
        public short term_offset;
        public ushort init_run;
        public ushort term_run;
        public ushort init_wait;
        public ushort term_wait;
        public ushort edge_adjust;
        public ushort curve_adjust;
        public ushort curve_expand;
        public ushort jump_adjust;
        public ushort run_option;
        public ushort prep_run;
        public uint edge_threshold;
        public short init_offset_barcode;
        public short term_offset_barcode;
        public short rise_adjust;
        public byte offset_override_barcode;
        public byte seamlessLoop_enable;
        public uint pulse_width;
        public byte dot_alignment;
        public byte spot_ave_mode;
        public byte use_threshold_max;
        public byte use_threshold_min;
        public uint threshold_max;
        public uint threshold_min;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TStepRepeatParamElement
    {
        internal enum BasePosition
        {
            /// <summary>
            /// Fixed numbers 0 to 3 name the four corners.
            /// </summary>
            LeftTop = 0,
            RightTop = 1,
            LeftBottom = 2,
            RightBottom = 3,
        }

        public TParamElement super;
        /// <summary>
        /// 28 bytes; count_start_pos is the only signed byte, so it can hold negative values.
        /// </summary>
        public ushort group_id;
        public byte enabled;
        public byte base_position;
        public ushort rows;
        public ushort cols;
        public int row_step;
        public int col_step;
        public byte count_each_step;
        public byte count_mark_off;
        public byte count_direction;
        public sbyte count_start_pos;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TStepRepeatAdjustParamElement
    {
        internal enum TargetKind
        {
            Single = 0,
            Rows = 1,
            Cols = 2,
            RectArea = 3,
        }

        internal enum AdjustKind
        {
            FineAdjust = 0,
            MarkOff = 1,
        }

        public TParamElement super;
        /// <summary>
        /// 44 bytes: adjust_id, group_id, two kind bytes, four ushort row and column bounds, then
        /// five ints for the offsets and power.
        /// </summary>
        public int adjust_id;
        public ushort group_id;
        public byte target_type;
        public byte adjust_type;
        public ushort start_row;
        public ushort start_col;
        public ushort end_row;
        public ushort end_col;
        public int x;
        public int y;
        public int z;
        public int angle;
        public int power;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TExpiryParamElement
    {
        internal enum Unit
        {
            Year = 0,
            Month = 1,
            Day = 2,
            Hour = 3,
            Minute = 4,
        }

        public TParamElement super;
        /// <summary>
        /// 16 bytes; expiry_id is signed, and value is a 32-bit int at offset 12.
        /// </summary>
        public sbyte expiry_id;
        public byte unit;
        public byte includes_today;
        public byte reserved;
        public int value;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TCounterParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 24 bytes; initial, end and step are unsigned 32-bit, so none of them can be stored as
        /// negative.
        /// </summary>
        public sbyte counter_id;
        public sbyte source_id;
        public ushort reserved;
        public uint initial;
        public uint end;
        public uint step;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TCounterResetParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 16 bytes; reserved0 and reserved1 pad the five used bytes to a 4-byte multiple.
        /// </summary>
        public sbyte counter_id;
        public byte reset_type;
        public byte hour;
        public byte minute;
        public byte reset_id;
        public byte reserved0;
        public ushort reserved1;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TLotParamElement
    {
        internal enum Unit
        {
            /// <summary>
            /// Fixed numbers 0 to 9; combined units such as YearMonth and HourMinute have their own
            /// values.
            /// </summary>
            Year = 0,
            Month = 1,
            Day = 2,
            YearMonth = 3,
            MonthDay = 4,
            DayOfWeek = 5,
            Hour = 6,
            Week = 7,
            Minute = 8,
            HourMinute = 9,
        }

        public TParamElement super;
        /// <summary>
        /// 16 bytes, the last three of them reserved.
        /// </summary>
        public sbyte lot_id;
        public byte source_type;
        public sbyte source_id;
        public byte unit;
        public byte unit_option;
        public byte reserved0;
        public ushort reserved1;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal unsafe struct TLotPeriodParamElement
    {
        /// <summary>
        /// The fixed char buffer is stored inline, so the struct's size grows with
        /// MarkFileSpec.MaxLengthOfLotText; the fixed buffer is why the struct is declared unsafe.
        /// </summary>
        public TParamElement super;
        public sbyte lot_id;
        public byte source_type;
        public ushort index;
        public int start_from;
        public int end_from;
        public fixed char text[MarkFileSpec.MaxLengthOfLotText + 2];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TRankParamElement
    {
        internal enum RankMode
        {
            /// <summary>
            /// Sixteen is 0 and Eight is 1, so the stored number is not the rank count.
            /// </summary>
            Sixteen = 0,
            Eight = 1,
        }

        public TParamElement super;
        public byte rank_mode;
        public byte reserved0;
        public ushort reserved1;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal unsafe struct TRankDataParamElement
    {
        public TParamElement super;
        /// <summary>
        /// Inline UTF-16 buffer after a 4-byte index; its size follows
        /// MarkFileSpec.MaxLengthOfRankText.
        /// </summary>
        public uint index;
        public fixed char text[MarkFileSpec.MaxLengthOfRankText + 2];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TExtOffsetParamElement
    {
        internal enum Mode
        {
            /// <summary>
            /// Fixed numbers 0 to 4, with NoUsed as 0.
            /// </summary>
            NoUsed = 0,
            Low4bit = 1,
            Low8bit = 2,
            Low10bit = 3,
            Serial = 4,
        }

        public TParamElement super;
        /// <summary>
        /// 12 bytes: mode plus a reserved ushort.
        /// </summary>
        public ushort mode;
        public ushort reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TExtOffsetDataParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 32 bytes: six ints after the 8-byte prefix, value first and power last.
        /// </summary>
        public int value;
        public int x;
        public int y;
        public int z;
        public int angle;
        public int power;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TBarcodePatternParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 24 bytes: object_id, pattern and enabled fill offsets 8 to 11, then six ushorts.
        /// </summary>
        public ushort object_id;
        public byte pattern;
        public byte enabled;
        public ushort code;
        public ushort power;
        public ushort speed;
        public ushort pulse;
        public ushort repeat;
        public ushort reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TBarcodeTextParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 52 bytes: object_id, part and font, six ints, bold_type and ignore_linefeed, six
        /// ushorts, then two trailing bytes.
        /// </summary>
        public ushort object_id;
        public byte part;
        public byte font;
        public int offset_x;
        public int offset_y;
        public int char_height;
        public int char_width;
        public int char_interval;
        public int line_interval;
        public byte bold_type;
        public byte ignore_linefeed;
        public ushort bold_width;
        public ushort bold_pitch;
        public ushort bold_lines;
        public ushort power;
        public ushort speed;
        public ushort pulse;
        public byte auto_posiotion;
        public byte reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TPositionCorrectParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 20 bytes. The three verify structs below start with the same four bytes and two ints
        /// after super, so those 20 bytes sit at equal offsets in all four structs.
        /// </summary>
        public byte enabled;
        public byte timing_in_enabled;
        public byte capture_times;
        public byte target_device;
        public int product_type;
        public int connect_timeout;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TCodeVerifyParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 36 bytes: the shared 20-byte start, target_obj_num, three check counts, four bytes, then
        /// lpabr30_setup_number.
        /// </summary>
        public byte enabled;
        public byte timing_in_enabled;
        public byte capture_times;
        public byte target_device;
        public int product_type;
        public int connect_timeout;
        public int target_obj_num;
        public ushort check_num_code;
        public ushort check_num_1d;
        public ushort check_num_2d;
        public byte enabled_human_readable;
        public byte enabled_human_readable_2D;
        public byte lpabr30_load_setup;
        public byte reserved;
        public ushort lpabr30_setup_number;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TCharacterVerifyParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 28 bytes: the shared start, target_obj_num, check_num_string and a reserved ushort.
        /// </summary>
        public byte enabled;
        public byte timing_in_enabled;
        public byte capture_times;
        public byte target_device;
        public int product_type;
        public int connect_timeout;
        public int target_obj_num;
        public ushort check_num_string;
        public ushort reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TTrigerOnlyVerifyParamElement
    {
        public TParamElement super;
        /// <summary>
        /// Only the shared 20-byte start.
        /// </summary>
        public byte enabled;
        public byte timing_in_enabled;
        public byte capture_times;
        public byte target_device;
        public int product_type;
        public int connect_timeout;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TTriggerParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 20 bytes: four bytes, continuous_max and continuous_min, then a uint interval.
        /// </summary>
        public byte generate_mode;
        public byte file_continuous;
        public byte suspend_enable;
        public byte reserved;
        public ushort continuous_max;
        public ushort continuous_min;
        public uint continuous_interval;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TMachineInfoParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 28 bytes; min_z and max_z are signed, while model, workarea and laser_group are
        /// unsigned.
        /// </summary>
        public uint model;
        public uint workarea;
        public int min_z;
        public int max_z;
        public uint laser_group;
    }

    /// <summary>
    /// フライング設定要素です（ファイル版数 115 未満）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TFlyingParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 24 bytes, against 48 for TFlyingParamElement2 below; both begin with the same 8-byte
        /// prefix.
        /// </summary>
        public int line_speed;
        public int interval;
        public int boundary;
        public int reference;
    }

    /// <summary>
    /// フライング設定要素です（ファイル版数 115 以降）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TFlyingParamElement2
    {
        public TParamElement super;
        /// <summary>
        /// 48 bytes: override_flags, four 1-byte settings, seven ints from 16 to 43, then
        /// algorithm, a signed quarity and two reserved bytes.
        /// </summary>
        public uint override_flags;
        public byte mode;
        public byte direction;
        public byte encoder;
        public byte trigger;
        public int delay;
        public int interval;
        public int speed;
        public int pulse;
        public int boundary;
        public int distance;
        public int reference;
        public byte algorithm;
        public sbyte quarity;
        public byte reserved2;
        public byte reserved3;
    }

    /// <summary>
    /// ルックアップリスト要素です。直後に UTF-16 の文字列が続きます。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TLookupListParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 12 bytes before the UTF-16 text: id and count as ushorts.
        /// </summary>
        public ushort id;
        public ushort count;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TPointRadiationParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 28 bytes: index, enabled and time_unit, power, time, then x and y.
        /// </summary>
        public uint index;
        public byte enabled;
        public byte time_unit;
        public ushort power;
        public uint time;
        public int x;
        public int y;
    }

    /// <summary>
    /// 図形作成要素の共通部です。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TZukeiCommonParam
    {
        public TParamElement super;
        /// <summary>
        /// 24 bytes, embedded as the first field by the line, circle and arc elements, so each of
        /// them also begins with the TParamElement prefix.
        /// </summary>
        public uint index;
        public byte enabled;
        public byte type;
        public byte dashed;
        public byte reserved;
        public int dash_line_real;
        public int dash_line_empty;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TZukeiLineParamElement
    {
        public TZukeiCommonParam zukei_comm;
        /// <summary>
        /// 40 bytes: start and end points as ints after the 24-byte common part.
        /// </summary>
        public int start_x;
        public int start_y;
        public int end_x;
        public int end_y;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TZukeiCircleParamElement
    {
        public TZukeiCommonParam zukei_comm;
        /// <summary>
        /// 36 bytes: centre and radius as signed ints.
        /// </summary>
        public int cent_x;
        public int cent_y;
        public int radius;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TZukeiArcParamElement
    {
        public TZukeiCommonParam zukei_comm;
        /// <summary>
        /// 48 bytes: two direction bytes and a reserved ushort, the two end points, then an
        /// unsigned radius, unlike the signed radius of the circle.
        /// </summary>
        public byte mark_direction;
        public byte open_angle;
        public ushort reserved;
        public int start_x;
        public int start_y;
        public int end_x;
        public int end_y;
        public uint radius;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct T3DShapeSettingsParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 52 bytes: four 1-byte settings, three offsets, three angles, then width, height and two
        /// diameters as ints.
        /// </summary>
        public byte num;
        public byte type;
        public byte is_concave;
        public byte mapping;
        public int offset_x;
        public int offset_y;
        public int offset_z;
        public int angle_x;
        public int angle_y;
        public int angle_z;
        public int width;
        public int height;
        public int diameter;
        public int diameter2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TFinderParamElement
    {
        public TParamElement super;
        /// <summary>
        /// 12 bytes: the prefix plus one signed int.
        /// </summary>
        public int reference_z;
    }

    #endregion
}
