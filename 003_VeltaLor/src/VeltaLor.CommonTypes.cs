using System;
using System.Windows.Forms;
using System.IO.Ports;


namespace VeltaLor
{
    #region  Common

    public enum Response : byte
    {
        /* マジックの説明:
         * レスポンスコードレスポンスの最初の値は128に設定されます。
         */

        OK = 128,
        /// <summary>
        /// Codes count up from OK = 128, so NG is 129, RANGE 130 and WREN 143. Inserting or
        /// reordering a member shifts every later code and breaks matching against the device's
        /// replies.
        /// </summary>
        NG,
        RANGE,
        SIZE,
        DENIED,
        FDESC,
        NOMEM,
        LAST,
        REMOTE,
        FAILED,
        UNIMPL,
        OKIMPL,
        TMOUT,
        PROG,
        ERASE,
        WREN,

        /// <summary>
        /// Names the callers use for the codes above. Each has an explicit value, so adding one
        /// shifts nothing: the success names are all OK, the end-of-data names (the last chunk of a
        /// read, the end of a delete or of a log) are all LAST.
        /// </summary>
        Ready = OK,
        Success = OK,
        SUCCESS = OK,
        RES_OK = OK,
        COMMAND_ACCEPTED = OK,
        STS_SELF = OK,
        NormalEnd = OK,
        Acknowledge = OK,
        Ack = OK,
        LmfsEndRead = LAST,
        ALL_DATA_READ = LAST,
        ALTP_FILE_ERR = LAST,
        ERR_FAULT = LAST,
        /// <summary>
        /// The device does not know the command.
        /// </summary>
        ERR_COMMAND = UNIMPL,
        /// <summary>
        /// The file to read or delete does not exist.
        /// </summary>
        LMFS_ScratchpadIsEmpty = FDESC,
        LMFS_NotEnoughFreeCapacity = NOMEM,
        /// <summary>
        /// The request was passed on to remote units and their answers come later.
        /// </summary>
        Requiring = REMOTE,
        /// <summary>
        /// No answer has been had yet.
        /// </summary>
        COMM_ERR = FAILED,
    };

    public enum FormatType : uint
    {
        main = 0,
        head = 1,
        all = 2,
        /// <summary>
        /// The name callers use for main, the controller board.
        /// </summary>
        Controller = main,
    };

    /// <summary>
    /// The numbering differs from FormatType: head is 1 there but 2 here. Convert between the two
    /// by name, never by casting the number.
    /// </summary>
    public enum FormatTypex : uint
    {
        main = 0,
        head_and_lunit = 1,
        head = 2,
        lunit = 3,
        head_clear = 4,
        lunit_clear = 5,
        /// <summary>
        /// The names callers use for head and lunit.
        /// </summary>
        Head = head,
        Lunit = lunit,
    };

    public enum SettingApplyType : uint
    {
        zmo_setting = 1,
        /// <summary>
        /// All 32 bits set. This needs the uint base type, because the value does not fit in a
        /// non-negative int.
        /// </summary>
        all_setting = 0xFFFFFFFF,
    };

    public enum Extn232Enable : int
    {
        DISABLE = 0,
        ENABLE = 1,
    };

    /// <summary>
    /// Members hold index values, not rates: BR9600 is 3 and BR115200 is 7. Casting one to int does
    /// not give a value usable as SerialPort.BaudRate.
    /// </summary>
    public enum Extn232Baudrate : int
    {
        BR1200 = 0,
        BR2400 = 1,
        BR4800 = 2,
        BR9600 = 3,
        BR19200 = 4,
        BR38400 = 5,
        BR57600 = 6,
        BR115200 = 7,
        /// <summary>230400 bps.</summary>
        Rate230400 = 8,
        /// <summary>460800 bps.</summary>
        Rate460800 = 9,
        /// <summary>921600 bps.</summary>
        Rate921600 = 10,
    };

    public enum Extn232Parity : int
    {
        /// <summary>
        /// These numbers happen to equal System.IO.Ports.Parity None, Odd and Even.
        /// </summary>
        NONE = 0,
        ODD = 1,
        EVEN = 2,
    };

    public enum Extn232StopBit : int
    {
        /// <summary>
        /// ONE is 0, but in System.IO.Ports.StopBits 0 is None and One is 1. Map by name rather
        /// than casting.
        /// </summary>
        ONE = 0,
        TWO = 1,
    };

    public enum Extn232CheckSum : int
    {
        OFF = 0,
        ON = 1,
    };

    public enum Extn232Delimiter : int
    {
        CR = 0,
        LFCR = 1,
        /// <summary>LF.</summary>
        Lf = 2,
        /// <summary>No delimiter.</summary>
        NONE = 3,
    };

    #endregion

    /// <summary>
    /// RS-232C設定
    /// </summary>
    public struct Extn232Setting
    {
        /// <summary>
        /// A default-initialised setting is all zeros: DISABLE, BR1200, NONE, ONE, OFF and CR.
        /// </summary>
        public Extn232Enable enable;
        public Extn232Baudrate baudrate;
        public Extn232Parity parity;
        public Extn232StopBit stopbit;
        public Extn232CheckSum checksum;
        public Extn232Delimiter delimiter;
    }

    //;---------------------------------------------------------
    //; Lm_GetDeviceInfo
    //;-------------------------------------------------
    /// <summary>
    /// Device infromation corresponding to LMP(ex) device type
    /// Lm_GetDeviceInfo
    /// </summary>
    public struct DeviceInfo
    {
        public uint device_type;
        public uint main_version;
        public uint system_type;
        public uint link_status;
        public string lmpdname;
        public bool ex_supported;
        public uint access_0;
        public uint access_1;
        public uint access_2;
        public uint access_3;
        public uint initialized;
        public uint fatalcode;
        public uint cxlink;
    }


    //;---------------------------------------------------------
    //; Lm_GetMemoryLog
    //;-------------------------------------------------
    /// <summary>
    /// エラーログ情報
    /// Lm_GetMemoryLog
    /// </summary>
    public struct ErrorLogEntry
    {
        public uint log_version;                            /* エラーログバージョン */
        public uint type;                                   /* エラーログのタイプ */
        public uint error;                                  /* エラーコード */
        public uint suberror;                               /* サブエラーコード */
        public uint model;                                  /* モデル */
        public int file_number;                             /* ファイル番号 */
        public uint file_valid;                             /* ファイルシステム管理データ */
        public uint file_created;                           /* ファイルシステム管理データ */
        public uint file_modified;                          /* ファイルシステム管理データ */
        public DateTime time;                               /* 日時（UTC形式） */
        public int subsec;                                  /* 日時のサブ秒部 */
        public uint exec_status;                            /* 異常の瞬間のデバイスの夕イプ（実行オーダ，全ステ・フク） */
        public uint term_in;                                /* 途中羽数 */
        public uint term_out;                               /* 外部羽数 */
        public uint io_in;                                  /* 内部との接続ライン状態 */
        public uint io_out;                                 /* 外部との接続ライン状態 */
        public uint analog_0;                               /* アナログポート1の情報 */
        public uint analog_1;                               /* アナログポート2の情報 */
        public uint analog_2;                               /* アナログポート3の情報 */
        public uint analog_3;                               /* アナログポート4の情報 */
    };

    /// <summary>
    /// ログデータ情報
    /// Lm_GetMemoryLog
    /// </summary>
    public struct DebugLogEntry
    {
        public uint version;                                /* デバックログバージョン */
        public uint mode;                                   /* ログモード */
        public uint dcnt;                                   /* ログパラメータの個数 */
        public uint type;                                   /* ログタイプ */
        public DateTime time;                               /* 日時（UTC形式） */
        public int subsec;                                  /* 日時のサブ秒部 */
        /// <summary>
        /// Arrays are reference types, so copying this struct shares the same data array between
        /// the copies.
        /// </summary>
        public uint[] data;                                 /* ログデータ */
        public string str;                                  /* 文字列形式に変換して格納（アプリケーション側で設定） */
        /// <summary>
        /// This is the same 32 bits read as signed, so a unum of 0xFFFFFFFF gives a dnum of -1.
        /// </summary>
        public int dnum;                                    /* unsigned intを符号付き整数値に変換した値を格納（アプリケーション側で設定） */
        public uint unum;                                   /* unsigned int 値を格納（アプリケーション側で設定） */
    }

    /// <summary>
    /// LER情報
    /// </summary>
    public struct LerLogEntry
    {
        public uint log_version;
        public uint dcnt;
        public uint type;
        public uint rcode; //指令応答時のエラーコード
        public DateTime time;
        public int subsec;
        public uint device_status;  /* 0デバイス状態(CX-LINK接続o/×) */
        public uint device_temp;    /* 1デバイス温度 */
        public uint digital_if;     /* 2外部I/F状態(タイミングIN,内部SIGNAL) */
        public uint extend_status;  /* 3オプション状態量(ケブルBPF) */
        public uint head_temp;      /* 4ヘッド温度 */
        public uint main_voltage;   /* 5PS電圧(Main) */
        public uint hk_voltage;     /* 6PS電圧(HK) */
        public uint reserved;        /* 9予約 */
    };

    /// <summary>
    /// LAS情報
    /// </summary>
    public struct LasLogEntry
    {
        public uint log_version;    /* ログバージョン */
        /// <summary>
        /// These are byte counts of the device's strings. They need not match the char Length of
        /// the string fields below.
        /// </summary>
        public uint device_id_size; /* デバイスID文字列のバイト数 */
        public uint device_sn_size; /* デバイスSN文字列のバイト数 */
        public uint fw_revision_size;   /* FWリビジョンのサイズ */
        public DateTime time;              /* 日時（UTC形式） */
        public int subsec;         /* 日時のサブ秒部 */
        public string device_id;       /* デバイスID情報 */
        public string device_sn;       /* デバイスSN情報 */
        public string fw_revision;     /* FWリビジョン情報 */
        public uint br_counter;     /* カウンタ */
        public uint alarm_main;     /* alarm_status_main */
        public uint alarm_hk;       /* alarm_status_hk */
        public uint alarm_system;   /* alarm_status_system */
        public uint alarm_temp;     /* alarm_status_temp */
        public uint alarm_headtmp;  /* テンポラリ */
        public uint reserve1;       /* テンポラリ */
        /// <summary>
        /// Arrays are reference types, so copies of this struct share the reserve2 array.
        /// </summary>
        public uint[] reserve2;     /* テンポラリ */
    };

    /// <summary>
    /// PMEA情報
    /// </summary>
    public struct PmeaLogEntry
    {
        public int version;           /* PMEAデータ形式バージョン情報 */
        public int unit_id;           /* PMEAユニットID */
        public int type;              /* TYPE */
        public int valid;             /* VALID */
        /// <summary>
        /// Unlike the other entries, time here is a raw uint and not a DateTime.
        /// </summary>
        public uint time;             /* 時刻 */
        public uint ad_offset;        /* オフセット */
        public uint ad_value_nocorrect; /* ADC値（補正無し） */
        public uint ad_value_correct;   /* ADC値（補正あり） */
        public uint power_value_nocorrect;  /* 光パワー（補正無し） */
        public uint power_value_correct;    /* 光パワー（補正あり） */
        public uint reiki_time;       /* 冷機時間 */
        public uint laser_time;       /* LD照射時間 */
        public uint power_hosei;      /* パワー補正値 */
        public int lase_temperature_start;    /* LD温度センサ値（開始時） */
        public int lase_temperature_end;      /* LD温度センサ値（終了時） */
        public uint lase_current_start;       /* LD電流値（開始時） */
        public uint lase_current_end;         /* LD電流値（終了時） */
        public int lase_unit_temperature;     /* LDユニット温度 */
        public uint head_temperature;         /* ヘッド温度 */
        /// <summary>
        /// The full value is ((ulong)high &lt;&lt; 32) | low. For example, high 1 and low 2 give
        /// 4294967298.
        /// </summary>
        public uint head_transmittance_high;  /* ヘッド透過率の上位32bit */
        public uint head_transmittance_low;   /* ヘッド透過率の下位32bit */
        public uint reserve;  /* 予備要素 */
    };

    /// <summary>
    /// TERM情報
    /// </summary>
    public struct TermLogEntry
    {
        public int version;          /* ログバージョン */
        public int type;             /* ログタイプ */
        public DateTime time;                /* 時刻 */
        public int port;             /* ポート 0x0: MODBUS(0), 0x1: CXLINK(1), 0x2: RS-232C(2), 0x3: RS485(3), 0x004: USB(4), 0x005:LAN(5) 0x400: RS-485(設定コネクタ)(0x400) */
        public int direction;        /* 送受信方向 0x0: 受信直前 0x2: 送信完了後 0x10: 受信完了ログ 0x11: 送信完了ログ */
        public int encoding;         /* 受信データのENCODING */
        public int data_len;         /* データログのサイズ */
        public int head_len;         /* ヘッダからのサイズ */
        public int head_fragment;    /* ログの先頭フラグメント */
        public int tail_fragment;    /* ログの最終フラグメント */
        public int file_valid;       /* FATのvalid */
        public int file_created;     /* ファイルサイズ */
        public int file_number;      /* ファイル番号 */
        public uint term_in;          /* 内部端子 */
        public uint term_out;         /* 外部端子 */
        public uint io_in;            /* 内部I/O */
        public uint io_out;           /* 外部I/O */
        /// <summary>
        /// The byte_data and event_data arrays are shared by reference when this struct is copied.
        /// </summary>
        public byte[] byte_data;           /* バイナリデータ */
        public string data;        /* ストリングデータ */
        public uint event_type;       /* イベントパラメータタイプ */
        public uint event_dcnt;       /* イベントパラメータ個数 */
        public uint[] event_data;          /* イベントパラメータ */
    }
}
