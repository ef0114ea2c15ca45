using LmCore.Utility;

namespace LmVect
{
    /// <summary>
    /// Return codes of the VecLib vector library. 0 is success; errors are negative numbers
    /// (the library's error number with its sign reversed). Each error carries the message key
    /// that <see cref="EnumHelper.GetErrorCode"/> reads. The other names callers use for a code
    /// point at its VEC_ERR_ member and carry the same key, since an enum value's name is not
    /// fixed among its aliases.
    /// </summary>
    public enum VecReturnCode : int
    {
        /// <summary>正常終了</summary>
        VEC_ERR_NONE = 0,
        Normal = VEC_ERR_NONE,
        OK = VEC_ERR_NONE,
        Ok = VEC_ERR_NONE,
        Success = VEC_ERR_NONE,
        SUCCESS = VEC_ERR_NONE,

        /// <summary>座標がマーキング範囲外</summary>
        [ErrorCode("E90000")] VEC_ERR_RANGE_XY = -90000,
        [ErrorCode("E90000")] E90000 = VEC_ERR_RANGE_XY,
        /// <summary>その他のエラー（図データ生成失敗を含む）</summary>
        [ErrorCode("E2059")] VEC_ERR_OTHER = -90001,
        [ErrorCode("E2059")] VsdGenerateError = VEC_ERR_OTHER,
        /// <summary>想定外のオブジェクト種別</summary>
        [ErrorCode("E90002")] VEC_ERR_UNEXPECTED_TYPE = -90002,
        /// <summary>ベクタ格納領域不足</summary>
        [ErrorCode("E90003")] VEC_ERR_VECTOR_MEMORY = -90003,
        /// <summary>フォントデータ不正</summary>
        [ErrorCode("E652")] VEC_ERR_FONT_MEMORY = -90004,
        /// <summary>DRAデータの座標が範囲外</summary>
        [ErrorCode("E90005")] VEC_ERR_DRA_RANGE_OVER = -90005,
        [ErrorCode("E90005")] E90005 = VEC_ERR_DRA_RANGE_OVER,
        /// <summary>フォントに無い文字</summary>
        [ErrorCode("E90006")] VEC_ERR_FONT_CHARACTER = -90006,
        /// <summary>DRAデータのサイズ超過</summary>
        [ErrorCode("E90007")] VEC_ERR_LOGO_DRA_SIZE = -90007,
        [ErrorCode("E90007")] E90007 = VEC_ERR_LOGO_DRA_SIZE,
        /// <summary>フォント未登録</summary>
        [ErrorCode("E2602")] VEC_ERR_FONT_NOT_REGISTERED = -90008,
        /// <summary>太字にできない文字</summary>
        [ErrorCode("E90009")] VEC_ERR_BOLD_UNABLE_CHARACTER = -90009,
        /// <summary>太字には文字が小さすぎる</summary>
        [ErrorCode("E90010")] VEC_ERR_BOLD_TOO_SMALL = -90010,
        /// <summary>太字には文字幅が狭すぎる</summary>
        [ErrorCode("E90011")] VEC_ERR_BOLD_TOO_NARROW = -90011,
        /// <summary>関数文字の誤り</summary>
        [ErrorCode("E90012")] VEC_ERR_FUNCTION_CHARACTER = -90012,
        [ErrorCode("E90012")] ERROR_INVALID_CHARDATA = VEC_ERR_FUNCTION_CHARACTER,
        /// <summary>関数文字の展開結果が上限文字数を超えた</summary>
        [ErrorCode("E658")] VEC_ERR_DECODE_LENGTH = -90013,
        [ErrorCode("E658")] ERROR_READ_STRING_OVER_FLOW = VEC_ERR_DECODE_LENGTH,
        /// <summary>シームレスループにできない</summary>
        [ErrorCode("E90014")] VEC_ERR_SEAMLESS_LOOP = -90014,
        /// <summary>DXFの座標が範囲外</summary>
        [ErrorCode("E90015")] VEC_ERR_DXF_RANGE_OVER = -90015,
        /// <summary>円弧を作れない</summary>
        [ErrorCode("E90016")] VEC_ERR_ARC = -90016,
        /// <summary>多角形を作れない</summary>
        [ErrorCode("E90017")] VEC_ERR_POLYGON = -90017,
        /// <summary>3D形状の範囲外</summary>
        [ErrorCode("E90018")] VEC_ERR_3D_SHAPE_RANGE_XY = -90018,
        /// <summary>3Dパラメータ不正</summary>
        [ErrorCode("E90019")] VEC_ERR_3D_PARAM_INVALID = -90019,
        /// <summary>3D座標が範囲外</summary>
        [ErrorCode("E90020")] VEC_ERR_3D_RANGE_XYZ = -90020,
        /// <summary>3D形状が割り当てられていないグループ</summary>
        [ErrorCode("E90021")] VEC_ERR_3D_GROUP_UNALLOCATED = -90021,
        /// <summary>ロゴファイル未指定（登録モード）</summary>
        [ErrorCode("E90022")] VEC_ERR_LOGO_PRESET_OFF = -90022,
        /// <summary>DXFデータ不正</summary>
        [ErrorCode("E90023")] VEC_ERR_LOGO_DXF_INVALID = -90023,
        /// <summary>DXFの対になるデータが無い</summary>
        [ErrorCode("E90024")] VEC_ERR_LOGO_DXF_PAIR = -90024,
        /// <summary>ロゴファイルの文字列が不正</summary>
        [ErrorCode("E90025")] VEC_ERR_LOGO_FILE_STRING = -90025,
        /// <summary>ロゴファイルの範囲が不正</summary>
        [ErrorCode("E90026")] VEC_ERR_LOGO_FILE_RANGE = -90026,
        /// <summary>ロゴファイルの形式が不正</summary>
        [ErrorCode("E90028")] VEC_ERR_LOGO_FILE_TYPE = -90028,
        [ErrorCode("E90028")] E90028 = VEC_ERR_LOGO_FILE_TYPE,
    }
}
