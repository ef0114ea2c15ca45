/*
 * Carries the outcome of one logo conversion: the MultiCnv vector error, the DRA generation error,
 * the converted size and a dictionary of localized error messages. Instances come only from the
 * static Succeeded value or from the Create factories. Each factory sets both error codes and then
 * stores at most one message, with the vector error taking precedence over the DRA error. The
 * public properties check the DRA error first and the vector error only after it.
 */
namespace LmVect.LogoConv
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using LmCore.Utility;
    using LmVect.LogoConv.Internals;
    using LmCore.MarkingData;

    /// <summary>ロゴ変換処理の結果を表します。</summary>
    public class MultiCnvResult
    {
        /// <summary>
        /// Shared instance with both codes successful, an empty error dictionary and Size.Empty.
        /// Because the setters are private, it cannot change after creation.
        /// </summary>
        internal static readonly MultiCnvResult Succeeded;

        static MultiCnvResult()
        {
            Succeeded = new MultiCnvResult
            {
                VecConvertError = MultiCnvError.MC_ERRCD_SUCCESS,
                DraGenerateError = VecReturnCode.VEC_ERR_NONE
            };
        }

        /// <summary>
        /// Keyed by error code with ordinal comparison; the value is the formatted message text.
        /// </summary>
        private readonly Dictionary<string,string> errors;

        private MultiCnvResult()
        {
            this.errors = new Dictionary<string, string>(StringComparer.Ordinal);
            // Size.Empty remains for results built without a size, such as Succeeded and the
            // three-argument Create.
            this.ConvertedSize = Size.Empty;
        }

        /// <summary>
        /// ベクトル変換のエラーから変換結果を生成します。
        /// </summary>
        internal static MultiCnvResult Create(MultiCnvError vecConvertError, VecConvertParameter cnvParam)
        {
            // No size is known here, so ConvertedSize stays empty and the DRA code is set to
            // success.
            var instance = new MultiCnvResult
            {
                VecConvertError = vecConvertError,
                DraGenerateError = VecReturnCode.VEC_ERR_NONE,
            };
            instance.SetErrorMessage(vecConvertError, VecReturnCode.VEC_ERR_NONE, cnvParam);
            return instance;
        }

        /// <summary>
        /// ベクトル変換・DRA生成のエラーと変換後サイズから変換結果を生成します。
        /// </summary>
        internal static MultiCnvResult Create(MultiCnvError vecConvertError, VecReturnCode draGenerateError,
            VecConvertParameter cnvParam, int convertedSizeX, int convertedSizeY)
        {
            var instance = new MultiCnvResult
            {
                VecConvertError = vecConvertError,
                DraGenerateError = draGenerateError,
            };
            instance.ConvertedSize = new System.Drawing.Size(convertedSizeX, convertedSizeY);
            instance.SetErrorMessage(vecConvertError, draGenerateError, cnvParam);
            return instance;
        }

        /// <summary>アプリと結果の受け渡しのためだけに利用してます</summary>
        internal MultiCnvError VecConvertError { get; private set; }

        /// <summary>アプリと結果の受け渡しのためだけに利用してます</summary>
        internal VecReturnCode DraGenerateError { get; private set; }

        /// <summary>アプリと結果の受け渡しのためだけに利用してます</summary>
        internal System.Drawing.Size ConvertedSize { get; private set; }

        /// <summary>変換処理が成功したか取得します。</summary>
        public bool IsSucceeded
        {
            // Any DRA code other than VEC_ERR_NONE means failure, whatever the vector result.
            // Otherwise success means the vector error is not judged an error by IsError.
            get
            {
                var draResult = this.DraGenerateError;
                switch (draResult)
                {
                    case VecReturnCode.VEC_ERR_NONE:
                    {
                        return !this.VecConvertError.IsError();
                    }
                    default:
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>警告扱いのエラーかを取得します </summary>
        public bool IsIgnorableError
        {
            // A DRA error is never treated as ignorable; only a vector error can be, and only when
            // the DRA step succeeded.
            get
            {
                var draResult = this.DraGenerateError;
                switch (draResult)
                {
                    case VecReturnCode.VEC_ERR_NONE:
                    {
                        return this.VecConvertError.IsIgnorableError();
                    }
                    default:
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>変換処理のエラーが存在する場合はエラーメッセージを、存在しない場合は空文字を取得します。</summary>
        /// <value>変換処理のエラーが存在する場合はエラーメッセージ、存在しない場合は空文字。</value>
        public string FirstError
        {
            get
            {
                // SetErrorMessage stores at most one message per instance, so the first entry is
                // the only one. With no entry, an empty string is returned.
                return this.errors.Count == 0
                    ? string.Empty
                    : this.errors.First().Value;
            }
        }

        /// <summary>エラー情報を生成する。</summary>
        /// <returns>エラー情報。</returns>
        private Tuple<string, string> BuildErrorMessage(MultiCnvError errorType, VecConvertParameter cnvParam)
        {
            // Returning null tells the caller that the vector step has no message to add, so the
            // DRA code is checked next.
            if (errorType.IsError() == false)
            {
                return null;
            }
            var resourceKey = string.Empty;

            switch (errorType)
            {
                case MultiCnvError.MC_ERRCD_DXF_FONT_ACCESS_ERR:                // 1501: DXF フォントデータにアクセスできないエラー
                {
                    // For this error the message placeholder names the font file without its
                    // extension, for example a path ending in abc.shx gives abc. Without a font
                    // path, the data's resource key is used.
                    resourceKey = !string.IsNullOrEmpty(cnvParam.OriginalFontFilePath)
                        ? PathHelper.GetFileNameWithoutExtension(cnvParam.OriginalFontFilePath) : cnvParam.DataResourceKey;
                } break;
                case MultiCnvError.MC_ERRCD_NOTFOUND_FILE:                  // 1101: 原版ファイルが見つからないエラー
                case MultiCnvError.MC_ERRCD_FILE_ACCESS_ERR:                // 1102: 原版ファイルにアクセスできないエラー
                case MultiCnvError.MC_ERRCD_INVALID_FILE:                   // 1103: 無効な原版ファイルエラー
                case MultiCnvError.MC_ERRCD_POINT_OVER:                     // 1104: XYキー数がオーバーしているエラー
                case MultiCnvError.MC_ERRCD_NOTHING_DATA:                   // 1108: ベクターデータが無いエラー
                case MultiCnvError.MC_ERRCD_RANGE_OVER:                     // 1301: キー座標がレンジオーバーしているエラー
                case MultiCnvError.MC_ERRCD_EXCEPTION:                      // 9999: 例外発生エラー
                case MultiCnvError.MC_ERRCD_TTF_FONT_ACCESS_ERR:            // 1389: TTF フォントデータにアクセスできないエラー
                case MultiCnvError.MC_ERRCD_TTF_CACHE_DRIVE_ACCESS_ERR:     // 1390: TTF 変換キャッシュ用ドライブへアクセスできないエラー
                case MultiCnvError.MC_ERRCD_DXF_FORMAT_ERR:                 // 1500: DXF フォーマットエラー
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_LAYER:              // 1503: DXF レイヤーが指定されていない
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_LTYPE:              // 1504: DXF 線種が指定されていない
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_STYLE:              // 1506: DXF スタイルが指定されていない
                case MultiCnvError.MC_ERRCD_DXF_NOTHING_BLOCK:              // 1507: DXF ブロック名が指定されていない
                case MultiCnvError.MC_ERRCD_DXF_INVALID_LTYPE:              // 1510: DXF 線種が無い
                case MultiCnvError.MC_ERRCD_DXF_INVALID_ENTITY:             // 1520: DXF 非表示図形
                case MultiCnvError.MC_ERRCD_DXF_FONT_FREE_ERR:              // 1531: DXF 外部参照フォント選択エラー
                case MultiCnvError.MC_ERRCD_DXF_FONT_NOTHING_ERR:           // 1532: DXF ベクトルデータNULLエラー
                {
                    // All of these codes fill the placeholder with the data's resource key.
                    resourceKey = cnvParam.DataResourceKey;
                } break;
                // Any other error code formats its message with an empty placeholder.
                default:
                {
                    // （なし）
                } break;
            }

            // Every error value that reaches this point must map to a code; one without a code
            // throws ArgumentException, which escapes from Create.
            var errorCode = EnumHelper.GetErrorCode(errorType);
            if (string.IsNullOrEmpty(errorCode) == false)
            {
                return Tuple.Create(errorCode,
                    StringHelper.GetErrorMessage(errorCode, new[] { resourceKey }));
            }
            throw new ArgumentException("Error code isn't defined for MultiCnvError.",
                "errorType");
        }

        /// <summary>変換結果のエラーメッセージを設定します。</summary>
        private void SetErrorMessage(MultiCnvError vecConvertError, VecReturnCode draGenerateError, VecConvertParameter cnvParam)
        {
            // The vector error wins: when it produces a message, that message is stored and the
            // DRA code is not examined.
            var vecErrDic = this.BuildErrorMessage(vecConvertError, cnvParam);
            if (vecErrDic != null)
            {
                this.SetErrorMessage(vecErrDic.Item1, vecErrDic.Item2);
                return;
            }

            string draErrCode;
            // The resource key is passed as a delegate rather than a value. An empty code returned
            // through draErrCode means there is no DRA error, and nothing is stored.
            var draErrMes = draGenerateError.BuildDraGenerationErrorMessage(() => cnvParam.DataResourceKey,
                out draErrCode);
            if (string.IsNullOrEmpty(draErrCode) == false)
            {
                this.SetErrorMessage(draErrCode, draErrMes);
                return;
            }
            return;
        }

        private void SetErrorMessage(string key, string errorMessage)
        {
            // Empty keys are rejected because every stored message is keyed by its error code.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("key is null or empty.", "key");
            }
            
            // For an existing key, an empty message deletes the entry and a non-empty one replaces
            // it. A new key with an empty message is ignored, so the dictionary never holds empty
            // messages.
            if (this.errors.ContainsKey(key))
            {
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // 空のエラーメッセージは追加しない（既存のエラーは削除する）
                    this.errors.Remove(key);
                }
                else
                {
                    this.errors[key] = errorMessage;
                }
                return;
            }

            if (string.IsNullOrEmpty(errorMessage) == false)
            {
                this.errors.Add(key, errorMessage);
            }
        }
    }
}
