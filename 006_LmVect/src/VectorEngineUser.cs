/*
 * Holds the shared helpers that subclasses use to drive the vector engine for marking objects.
 * They build a VecLibParameter, check TrueType and logo inputs, turn engine return codes into
 * per-object error messages, and read engine-computed values back into objects. SetProperties is
 * the one path that works the engine in sequence. Under the static lock and a rented working
 * memory, it loads the fonts, sets the parameters and repacks the object into a TVObject struct.
 * Results such as the text open angle, barcode sizes, human-readable offsets and automatic row
 * counts are then copied back onto the object. ThumbnailObjectKey lets SetVecError name a logo
 * whose DataResourceKey is still empty.
 */
using System;
using System.Linq;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData;

namespace LmVect
{
    /// <summary>
    /// VecLibライブラリを使用するクラスの基底クラスです。<br />
    /// パラメータの生成メソッドを提供します。<br />
    /// VちっぷへのアクセスをVectorEngineクラスへ委譲します。
    /// </summary>
    public abstract class VectorEngineUser
    {
        #region Static FieldsやProperty

        /// <summary>
        /// 使用するIFunctionLimitCheckerを取得します。<br />
        /// </summary>
        protected readonly IFunctionLimitChecker workingFuncLimChecker;

        /// <summary>
        /// Static, so every instance of every subclass shares this one lock. SetProperties holds it
        /// across font loading, parameter setting and result reading, which serializes that
        /// sequence.
        /// </summary>
        protected static readonly SyncLock locker = new SyncLock();

        #endregion Static FieldsやProperty

        #region コンストラクタ, デストラクタ

        /// <summary>
        /// VectorEngineUserクラスを初期化します。
        /// </summary>
        /// <param name="funcLimChecker">使用するIFunctionLimitChecker</param>
        protected VectorEngineUser(IFunctionLimitChecker funcLimChecker)
        {
            // Stored as given, with no null check. It is later passed to the parameter factory and
            // consulted by SetVecError for the VEC_ERR_LOGO_PRESET_OFF case.
            this.workingFuncLimChecker = funcLimChecker;
        }

        #endregion コンストラクタ, デストラクタ

        #region 内部フィールドの取得・更新プロパティ

        /// <summary>
        /// ロゴの別データのフルパスを確定する前の別データのフルパスの一時キー。
        /// </summary>
        internal (MarkingDataBase logo, string aTemporaryKeyofSpecifiedDataResourceKey)? ThumbnailObjectKey { get; set; }

        #endregion

        #region プロテクテッドメソッド

        /// <summary>
        /// ルートからフォントバイト配列を取得して、そのフォントバイト配列をフォントセットに設定します。<br />
        /// </summary>
        /// <param name="rootFile">RootFile。</param>
        protected void TakeAllFontBytes(RootFile rootFile)
        {
            // Fills the shared IndexedFontBytes.Current from the root file. LoadFonts receives its
            // font set as an argument and does not read Current itself.
            IndexedFontBytes.Current.SetItems(rootFile);
        }

        /// <summary>
        /// 保持するフォントバイト配列をVch.dllに登録(外字)します
        /// </summary>
        /// <returns>リターンコード</returns>
        protected VecReturnCode LoadFonts(IndexedFontBytes fonts)
        {
            // SetProperties treats any result other than VEC_ERR_NONE as a failed font load.
            return VectorEngine.LoadFonts(fonts);
        }

        /// <summary>
        /// MarkingObjectから、VectorEngineを使用するクラスに渡せるVecLibParameterを作成します。<br />
        /// </summary>
        /// <param name="rootFile">渡されるRootFile</param>
        /// <param name="markFile">渡されるMarkingFile</param>
        /// <param name="obj">渡されるMarkingObject</param>
        /// <returns>作成したVecLibParameter</returns>
        protected VecLibParameter CreateVecLibParameter(RootFile rootFile, MarkingFile markFile, MarkingObjectBase obj)
        {
            // The factory singleton builds the parameter and also receives the checker given to
            // the constructor.
            return VecLibParameterFactory.GetInstance().Create(obj, markFile, rootFile, workingFuncLimChecker);
        }

        /// <summary>
        /// MarkingObjectのエラーをクリアする。<br />
        /// </summary>
        /// <param name="obj">MarkingObject</param>
        /// <exception cref="ArgumentNullException">objはnullです。</exception>
        protected void ClearVecErrors(MarkingObjectBase obj)
        {
            // A null obj raises ArgumentNullException before any error is touched.
            ThrowIf.Null(obj, "obj");

            // Walks every VecReturnCode value and resets the message of each code that has a
            // non-empty error key. Because SetVecError uses the same GetErrorCode keys, this
            // clears every error that method could have set.
            foreach (VecReturnCode code in Enum.GetValues(typeof(VecReturnCode)))
            {
                var errorMsgKey = code.GetErrorCode();
                if (!string.IsNullOrEmpty(errorMsgKey))
                {
                    obj.SetInstanceError(errorMsgKey, string.Empty);
                }
            }
        }

        /// <summary>
        /// パラメータチェック(テキストオブジェクト w/TrueType)
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <returns></returns>
        protected bool PrepareTtdFile(MarkingObjectBase obj)
        {
            // Only TrueType objects need TTD preparation, and the helper's result decides them.
            // Every other object type passes with true.
            if (obj is TrueTypeObject ttObj)
            {
                return TrueTypeVecHelper.PrepareTtdFile(ttObj);
            }

            return true;
        }

        /// <summary>
        /// ロゴファイル存在チェック
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <returns></returns>
        protected bool LogoFileExists(MarkingObjectBase obj)
        {
            if (obj is LogoObject logoObj)
            {
                var path = logoObj.VECFilePath;
                // A logo fails when its VEC path is empty or names no existing file. Non-logo
                // objects always return true.
                if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// パラメータチェック (VECファイルパス取得)
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <returns></returns>
        protected string GetVecFilePath(MarkingObjectBase obj)
        {
            if (obj is TrueTypeObject ttObj)
            {
                return ttObj.VECFilePath;
            }
            if (obj is LogoObject logoObj)
            {
                return logoObj.VECFilePath;
            }

            // Objects that are neither TrueType nor logo have no VEC file, so an empty string is
            // returned rather than null.
            return string.Empty;
        }

        /// <summary>
        /// パラメータチェック (エラー設定) 
        /// </summary>
        /// <param name="obj">エラーを設定するMarkingObject</param>
        /// <param name="retCode">VchのMakeVectorの戻り値</param>
        protected void SetVecError(MarkingObjectBase obj, VecReturnCode retCode)
        {
            var errorMsgKey = retCode.GetErrorCode();
            // Return codes without an error key produce no error at all, so such results are
            // silently accepted here.
            if (string.IsNullOrEmpty(errorMsgKey))
            {
                return;
            }
            if (obj is LogoObject logoObj)
            {
                var fName = logoObj.DataResourceKey;
                // With no resource key, the temporary key stands in only when ThumbnailObjectKey
                // holds this exact instance, compared by reference. Otherwise fName stays empty or
                // null and the message is built with it anyway.
                if (string.IsNullOrEmpty(fName))
                {
                    if (ThumbnailObjectKey.HasValue)
                    {
                        if (ReferenceEquals(logoObj, ThumbnailObjectKey.Value.logo))
                        {
                            fName = ThumbnailObjectKey.Value.aTemporaryKeyofSpecifiedDataResourceKey;
                        }
                    }
                }
                switch (retCode)
                {
                    case VecReturnCode.VEC_ERR_RANGE_XY:
                        obj.SetInstanceError(errorMsgKey, StringHelper.GetErrorMessage(errorMsgKey, fName));
                        break;
                    case VecReturnCode.VEC_ERR_LOGO_PRESET_OFF:
                        // When the outside-data reference function is not supported, this code
                        // sets no error and returns early. When it is supported, the message
                        // carries both the file name and the fixed VEC conversion parameter name.
                        if (!workingFuncLimChecker.IsSupported(FunctionLimitKeys.FLK_REF_PRINT_OUTSIDED_DATA))
                        {
                            return;
                        }

                        var paramName = LmData.Properties.Resources.RES_RefFixedVecConvertParameter;
                        obj.SetInstanceError(errorMsgKey, StringHelper.GetErrorMessage(errorMsgKey, fName, paramName));
                        break;
                    case VecReturnCode.VEC_ERR_LOGO_DRA_SIZE:
                    case VecReturnCode.VEC_ERR_LOGO_FILE_TYPE:
                        obj.SetInstanceError(errorMsgKey, StringHelper.GetErrorMessage(errorMsgKey, fName));
                        break;
                    // Other logo codes get a message without the file name.
                    default:
                        obj.SetInstanceError(errorMsgKey, StringHelper.GetErrorMessage(errorMsgKey));
                        break;
                }
            }
            else
            {
                // Non-logo objects always get the plain message with no arguments.
                obj.SetInstanceError(errorMsgKey, StringHelper.GetErrorMessage(errorMsgKey));
            }
        }

        /// <summary>
        /// ベクトル生成のエラーコードを取得し、対処(ベクトル無効化、マーキングオブジェクトエラー付加等、リトライ)する
        /// </summary>
        /// <param name="obj">対象のマーキングオブジェクト</param>
        /// <param name="retCode">chv.dllのMakeVectorの戻り値</param>
        /// <param name="ignore3D">3Dの有効/無効</param>
        /// <returns>戻り値をもとにベクトル生成を行えるか</returns>
        protected bool SetMakeVectorError(MarkingObjectBase obj, VecReturnCode retCode, bool ignore3D)
        {
            // Stays true for every case except the default branch.
            bool isOk = true;

            switch (retCode)
            {
                // These three codes do not become object errors. They throw an ArgumentException
                // with no message, so the caller must handle the exception.
                case VecReturnCode.VEC_ERR_OTHER:
                case VecReturnCode.VEC_ERR_UNEXPECTED_TYPE:
                case VecReturnCode.VEC_ERR_POLYGON:
                    throw new ArgumentException();
                // These codes record an error on the object but still return true.
                case VecReturnCode.VEC_ERR_VECTOR_MEMORY:
                case VecReturnCode.VEC_ERR_FONT_CHARACTER:
                case VecReturnCode.VEC_ERR_BOLD_UNABLE_CHARACTER:
                case VecReturnCode.VEC_ERR_BOLD_TOO_SMALL:
                case VecReturnCode.VEC_ERR_BOLD_TOO_NARROW:
                case VecReturnCode.VEC_ERR_FUNCTION_CHARACTER:
                case VecReturnCode.VEC_ERR_FONT_NOT_REGISTERED:
                case VecReturnCode.VEC_ERR_SEAMLESS_LOOP:
                    SetVecError(obj, retCode);
                    break;
                //エラー設定したうえで戻り値はtrueできちんとベクトルを描画して、あとで入稿側でNGとするのでベクトル無効化チェックは不要
                case VecReturnCode.VEC_ERR_RANGE_XY:
                case VecReturnCode.VEC_ERR_DRA_RANGE_OVER:
                    SetVecError(obj, retCode);
                    break;
                case VecReturnCode.VEC_ERR_3D_SHAPE_RANGE_XY:
                case VecReturnCode.VEC_ERR_3D_PARAM_INVALID:
                case VecReturnCode.VEC_ERR_3D_RANGE_XYZ:
                case VecReturnCode.VEC_ERR_3D_GROUP_UNALLOCATED:
                    // The 3D codes record an error only when ignore3D is false. In both cases the
                    // result stays true.
                    if (ignore3D == false)
                    {
                        SetVecError(obj, retCode);
                    }

                    break;
                case VecReturnCode.VEC_ERR_LOGO_DRA_SIZE:
                case VecReturnCode.VEC_ERR_LOGO_FILE_TYPE:
                    SetVecError(obj, retCode);
                    break;
                //ベクトルを生成するかしないかのチェックで使うので、エラーメッセージはなし

                case VecReturnCode.VEC_ERR_NONE:
                    break;
                // VEC_ERR_ARC sets no error and still returns true.
                case VecReturnCode.VEC_ERR_ARC:
                    break;
                // Any code not listed above, including an enum member added later, records its
                // error and returns false. This tells the caller that vector generation cannot
                // proceed.
                default:
                    SetVecError(obj, retCode);
                    isOk = false;
                    break;
            }

            return isOk;
        }

        /// <summary>
        /// マーキングオブジェクトにプロパティを増減します。
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <param name="param">VchのMakeVectorの引数(VecLibParameter)に相当するクラスのインスタンス</param>
        /// <param name="fonts">フォントセット</param>
        protected void SetProperties(MarkingObjectBase obj, VecLibParameter param, IndexedFontBytes fonts)
        {
            // Objects that are not IFunctionTextMarkObject return at once, without taking the lock
            // or renting memory.
            if (obj is IFunctionTextMarkObject == false)
            {
                return;
            }

            // The lock is taken before the working memory is rented. The usings release them in
            // reverse order, even if an exception is thrown.
            using (locker.Lock())
            using (VecLibWorkingMemory.Rent())
            {
                // This flag stays true only when LoadFonts returns VEC_ERR_NONE. The private
                // overload receives it as isFontLoaded.
                bool fontNoFoundError = true;

                if (LoadFonts(fonts) != VecReturnCode.VEC_ERR_NONE)
                {
                    fontNoFoundError = false;
                }

                // Parameters are set even when font loading failed.
                VectorEngine.SetParameters(param);

                var objStruct = new TVObject();
                // Without loaded fonts the struct stays default, and the overload writes zero
                // fallbacks for the open angle and barcode sizes. The human-readable and row
                // queries below still run on that default struct.
                if (fontNoFoundError)
                {
                    StructPacking.Repack(ref objStruct, obj, param.MarkingAreaSize);
                }

                this.SetProperties(obj, ref objStruct, fontNoFoundError);
            }
        }

        /// <summary>
        /// マーキングオブジェクトに再計算したプロパティを増減します。
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <param name="objStruct">パック済みのオブジェクト構造体</param>
        /// <param name="isFontLoaded">フォントの登録に成功したか</param>
        private void SetProperties(MarkingObjectBase obj, ref TVObject objStruct, bool isFontLoaded)
        {
            // A null obj leaves everything unchanged.
            if (obj == null)
            {
                return;
            }

            if (obj is TextObject textObj)
            {
                //Lineタイプの場合は0固定の為セットしない。
                if (textObj.Shape.IsCurveText() && textObj.Layout != TextLayout.Justified)
                {
                    // Only curved, non-Justified text receives an angle, and it is 0 when fonts
                    // did not load.
                    textObj.TextOpenAngle = isFontLoaded ? this.GetOpenAngle(textObj, ref objStruct) : 0; ;
                }
            }
            else if (obj is LookupTextObject lookupTextObj)
            {
                //Lineタイプの場合は0固定の為セットしない。
                if (lookupTextObj.Shape.IsCurveText() && lookupTextObj.Layout != TextLayout.Justified)
                {
                    // Same rule as for TextObject, applied to lookup text.
                    lookupTextObj.TextOpenAngle = isFontLoaded ? this.GetOpenAngle(lookupTextObj, ref objStruct) : 0;
                }
            }
            else if (obj is BarcodeObject barcodeObj)
            {
                if (isFontLoaded)
                {
                    //トリムマークの計算
                    VectorEngine.GetBarcodeSize(ref objStruct, out int wholeWidth, out int wholeHeight, out int marginlessWidth, out int marginlessHeight);
                    barcodeObj.MarginlessWidth = marginlessWidth;
                    barcodeObj.MarginlessHeight = marginlessHeight;
                    barcodeObj.WholeWidth = wholeWidth;
                    barcodeObj.WholeHeight = wholeHeight;
                }
                else
                {
                    // Without fonts, all four sizes are reset to 0 instead of keeping stale
                    // values.
                    barcodeObj.MarginlessWidth = 0;
                    barcodeObj.MarginlessHeight = 0;
                    barcodeObj.WholeWidth = 0;
                    barcodeObj.WholeHeight = 0;
                }

                //人間可読部自動調整の結果取得
                if (barcodeObj.IsHumanReadableAutoAdjust)
                {
                    var retCode = VectorEngine.GetHumanReadableAutoPositionXY(ref objStruct, out int textOffsetX, out int textOffsetY);
                    // Offsets are overwritten only on VEC_ERR_NONE. Any other result keeps the
                    // object's previous offsets.
                    if (retCode == VecReturnCode.VEC_ERR_NONE)
                    {
                        barcodeObj.TextOffsetX = textOffsetX;
                        barcodeObj.TextOffsetY = textOffsetY;
                    }

                    // GS1 DataBar and EAN objects with a 2D composite part also get the composite
                    // text offsets, under the same success rule.
                    if (barcodeObj is GS1DataBarObject gs1dataBarObj && gs1dataBarObj.IsComposite2d())
                    {
                        var retCode2d = VectorEngine.GetHumanReadableAutoPositionXY2d(ref objStruct, out int compositeTextOffsetX, out int compositeTextOffsetY);
                        if (retCode2d == VecReturnCode.VEC_ERR_NONE)
                        {
                            gs1dataBarObj.CompositeTextOffsetX = compositeTextOffsetX;
                            gs1dataBarObj.CompositeTextOffsetY = compositeTextOffsetY;
                        }
                    }

                    if (barcodeObj is EANCodeObject eanObj && eanObj.IsComposite2d())
                    {
                        var retCode2d = VectorEngine.GetHumanReadableAutoPositionXY2d(ref objStruct, out int compositeTextOffsetX, out int compositeTextOffsetY);
                        if (retCode2d == VecReturnCode.VEC_ERR_NONE)
                        {
                            eanObj.CompositeTextOffsetX = compositeTextOffsetX;
                            eanObj.CompositeTextOffsetY = compositeTextOffsetY;
                        }
                    }
                }

                if (barcodeObj is PDF417Object pdf417Obj)
                {
                    if (pdf417Obj.AutoRowsSetting)
                    {
                        // Rows change only when the engine returns a value. A null keeps the
                        // user's current row count.
                        int? rows = VectorEngine.GetBarcodeAutoRowResult(ref objStruct);
                        if (rows != null)
                        {
                            pdf417Obj.Rows = (int)rows;
                        }
                    }
                }

                if (barcodeObj is EANCodeObject eanCodeObj)
                {
                    // For GS1-128 CC-C with row minimizing, the same auto-row result goes into
                    // CompositeRowsCCC, again only when it is non-null.
                    if (eanCodeObj.IsGS1_128_CC_C && eanCodeObj.CompositeMinimizeRow)
                    {
                        int? rowsCCC = VectorEngine.GetBarcodeAutoRowResult(ref objStruct);
                        if (rowsCCC != null)
                        {
                            eanCodeObj.CompositeRowsCCC = (int)rowsCCC;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// マーキングオブジェクトの開き角度の値を計算して返します。
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <returns>開き角度(mdeg)</returns>
        private int GetOpenAngle(MarkingObjectBase obj, ref TVObject objStruct)
        {
            // Only TEXT and LOOKUP_TEXT types are accepted. Any other type throws
            // ArgumentException.
            if (obj.ObjectType != MarkingObjectType.TEXT && obj.ObjectType != MarkingObjectType.LOOKUP_TEXT)
            {
                throw new ArgumentException();
            }

            var openAngle = 0;
            // Returns one open angle per text row, in millidegrees.
            var openAngles = VectorEngine.GetArcTextRowOpenAngles(ref objStruct);
            if (openAngles.Length > 0)
            {
                var max = openAngles.Max();
                var min = openAngles.Min();
                // If any row angle is negative, the smallest is taken, otherwise the largest.
                // Example: {-5000, 12000} gives -5000, while {3000, 12000} gives 12000. An empty
                // array leaves 0.
                openAngle = min < 0 ? min : max;
            }

            //-360.000～360.000の範囲に収める。
            openAngle = (openAngle < -360000) ? -360000 : ((openAngle > 360000) ? 360000 : openAngle);

            // The clamped result lies within -360000 to 360000 mdeg, so 400000 becomes 360000.
            return openAngle;
        }

        #endregion プロテクテッドメソッド
    }
}
