using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.Exceptions
{
    /// <summary>
    /// 弊社作成の例外クラス
    /// </summary>
    public class LaserMarkerException : System.Exception
    {
        #region Static variables

        /// <summary>サブエラーコードのデフォルト値</summary>
        internal const uint SUB_ERROR_NONE = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="type">例外タイプ</param>
        /// <param name="args">置換用引数</param>
        public LaserMarkerException(string code, ErrorType type,
            params string[] args)
            : this(code, type, null, false, SUB_ERROR_NONE, args)
        {
        }
        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="subErrorCode">サブエラーコード</param>
        /// <param name="type">例外タイプ</param>
        /// <param name="args">置換用引数</param>
        public LaserMarkerException(string code, uint subErrorCode, ErrorType type,
            params string[] args)
            : this(code, type, null, false, subErrorCode, args)
        {
        }
        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="type">例外タイプ</param>
        /// <param name="forceDisconnect">機器、ServerとのTCP/IP接続切断後、適切にクリーンアップできたらfalse</param>
        /// <param name="args">置換用引数</param>
        public LaserMarkerException(string code, ErrorType type, bool forceDisconnect,
            params string[] args)
            : this(code, type, null, forceDisconnect, SUB_ERROR_NONE, args)
        {
        }
        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="type">例外タイプ</param>
        /// <param name="e">継承もとの例外</param>
        /// <param name="args">置換用引数</param>
        public LaserMarkerException(string code, ErrorType type, System.Exception e,
            params string[] args)
            : this(code, type, e, false, SUB_ERROR_NONE, args)
        {
        }
        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="type">例外タイプ</param>
        /// <param name="e">継承もとの例外</param>
        /// <param name="forceDisconnect">機器、ServerとのTCP/IP接続切断後、適切にクリーンアップできたらfalse</param>
        /// <param name="args">置換用引数</param>
        public LaserMarkerException(string code, ErrorType type, System.Exception e, bool forceDisconnect,
            params string[] args)
            : this(code, type, e, forceDisconnect, SUB_ERROR_NONE, args)
        {
        }

        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="type">例外タイプ</param>
        /// <param name="e">継承もとの例外</param>
        /// <param name="forceDisconnect">機器、ServerとのTCP/IP接続切断後、適切にクリーンアップできたらfalse</param>
        /// <param name="subErrorCode">サブエラーコード</param>
        /// <param name="args">置換用引数</param>
        private LaserMarkerException(string code, ErrorType type, System.Exception e, bool forceDisconnect, uint subErrorCode,
            params string[] args)
            : base(StringHelper.GetErrorMessage(code, subErrorCode, args), e)
        {
            // The message is built twice, once for the base and once here. Message returns this
            // field, and both use the same code, sub-code and arguments.
            Code = code;
            Type = type;
            message = StringHelper.GetErrorMessage(code, subErrorCode, args);
            ForceDisconnect = forceDisconnect;
            // The release message is built from the code and arguments only, without the sub-code.
            releaseMsg = StringHelper.GetReleaseErrorMessage(code, args);
            SubErrorCode = subErrorCode;
        }

        /// <summary>
        /// innerExを元に例外を定義する
        /// </summary>
        /// <param name="innerException">元となる例外</param>
        public LaserMarkerException(LaserMarkerException innerException)
            : base(innerException.Message, innerException)
        {
            // Copies every field from the given exception and also keeps it as InnerException, so
            // the wrapper reports the same code, type and texts. A null argument throws
            // NullReferenceException when the base call reads Message.
            Code = innerException.Code;
            Type = innerException.Type;
            message = innerException.Message;
            ForceDisconnect = innerException.ForceDisconnect;
            releaseMsg = innerException.ReleaseMsg;
            SubErrorCode = innerException.SubErrorCode;
        }
        #endregion

        #region Enums

        /// <summary>
        /// エラータイプ
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum ErrorType
        {
            /// <summary>なし</summary>
            [LocalizedEnumDisplayName("NoneName")]
            None,
            /// <summary>致命的なエラー</summary>
            [LocalizedEnumDisplayName("FatalErrorName")]
            Fatal,
            /// <summary>重大なエラー</summary>
            [LocalizedEnumDisplayName("CriticalErrorName")]
            Critical,
            /// <summary>アラーム</summary>
            [LocalizedEnumDisplayName("AlarmErrorName")]
            Error,
            /// <summary>警告</summary>
            [LocalizedEnumDisplayName("WarningName")]
            Warning,
            /// <summary>情報</summary>
            [LocalizedEnumDisplayName("InformationName")]
            Information,
            /// <summary>Drawing error.</summary>
            Drawing,
            /// <summary>File input/output error.</summary>
            FileIO,
            /// <summary>Fayb unit message.</summary>
            FaybMSG,
            /// <summary>Alignment error.</summary>
            AlignmentError,
            /// <summary>Alignment file error.</summary>
            AlignmentFileError,
            /// <summary>Control error.</summary>
            ControlError,
            /// <summary>Emergency stop error.</summary>
            EmergencyStopError,
            /// <summary>Laser controller error.</summary>
            LaserControllerError,
            /// <summary>Repetition rate period error limit.</summary>
            RepetitionRatePeriodErrorLimit,
            /// <summary>Pump driver error.</summary>
            PumpDriverError,
        }
        #endregion

        #region Properties

        /// <summary>エラーコード</summary>
        public string Code { get; private set; }

        /// <summary>エラーの種類</summary>
        public ErrorType Type { get; private set; }

        /// <summary>接続強制切断が必要ならtrue</summary>
        public bool ForceDisconnect { get; private set; }

        /// <summary>
        /// The String.Empty initializer is always replaced, because every constructor assigns this
        /// field.
        /// </summary>
        private readonly string message = String.Empty;
        /// <summary>教示画面表示用エラー文</summary>
        public override string Message { get { return message; } }

        private readonly string releaseMsg = String.Empty;
        /// <summary>リリース版エラー文</summary>
        public string ReleaseMsg { get { return releaseMsg; } }

        /// <summary>サブエラーコード yyyy:Sub(16bit) xxxx:Main(16bit)</summary>
        public uint SubErrorCode { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// サブエラーコードを含むエラーコードを、メインエラーコード（下位16 bit）とサブエラーコード（上位16 bit）に分割する。
        /// </summary>
        /// <param name="errorValue">サブエラーコードを含むエラーコード 0xyyyyxxxx</param>
        /// <param name="mainError">メインエラーコード 0x0000xxxx</param>
        /// <param name="subError">サブエラーコード 0x0000yyyy</param>
        public static void ConvertToMainSubError(uint errorValue, out int mainError, out uint subError)
        {
            // Keeps the low 16 bits. For 0x00120345, mainError is 0x0345 and subError is 0x0012.
            // In an unchecked context the int cast keeps the bit pattern, and the mask holds the
            // result between 0 and 65535.
            mainError = ((int)errorValue) & 0xffff;
            // The shift leaves only the high 16 bits, so subError lies between 0 and 0xFFFF.
            subError = errorValue >> 16;
        }
        #endregion
    }

    /// <summary>
    /// ログイン失敗の際に投げる例外
    /// </summary>
    public class LoginIncorrectException : System.Exception
    {
        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        public LoginIncorrectException() { }
    }

    /// <summary>
    /// 上書き保存の確認ダイアログを表示するべき状態であるときに投げる例外
    /// </summary>
    public class OverwriteConfirmationException : System.Exception
    {
        /// <summary>
        /// 例外を定義するコンストラクタ
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ</param>
        public OverwriteConfirmationException(string errorMessage)
        {
            // Stored only in its own property; the base Exception message is not set from it.
            this.ErrorMessage = errorMessage;
        }

        /// <summary>エラーメッセージ</summary>
        public string ErrorMessage { get; private set; }
    }
}
