/*
 * Handles a put command for BMP and JPEG image files by turning "Name=value" option arguments into
 * conversion settings and running a vector conversion on the copied image.
 * CreateNewInterpretedArgs supplies the nested ImgInterpretedArgs, SetOptions parses each matching
 * argument into it, and ResolveOptions records which options were given before filling defaults
 * for the rest. ReadAndConvertFile then copies those values into a VecConvertParameter, validates
 * it twice, and branches on its CnvBehavior to one of two conversion routines that build the
 * ResourceFile for the output. The args object is shared state across these overrides, so
 * ResolveOptions must run before ReadAndConvertFile or the Value reads there throw.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using LmUtil.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;

namespace LmUtil.Actions
{
    /// <summary>
    /// putcmdで実行されるコマンド(画像ファイル)のクラスです。
    /// </summary>
    internal class PutImgGraphicFileCommandAction : PutGraphicFileCommandActionBase
    {
        /// <summary>
        /// Each prefix serves two roles: SetOptions uses it to match an argument, and the paired
        /// TrySet method removes exactly its length before parsing, so "Dpi=300" loses 4 characters
        /// and leaves "300". A prefix and its TrySet method must stay paired.
        /// </summary>
        private static readonly string ParamPrefix_ConvertToVec = "ConvertToVec=";
        private static readonly string ParamPrefix_SizeSpec = "SizeSpec=";
        private static readonly string ParamPrefix_Height = "Height=";
        private static readonly string ParamPrefix_Width = "Width=";
        private static readonly string ParamPrefix_Origin = "Origin=";
        private static readonly string ParamPrefix_Rendering = "Rendering=";
        private static readonly string ParamPrefix_Smoothing = "Smoothing=";
        private static readonly string ParamPrefix_HatchingDir = "HatchingDir=";
        private static readonly string ParamPrefix_HatchingPitch = "HatchingPitch=";
        private static readonly string ParamPrefix_Invert = "Invert=";
        private static readonly string ParamPrefix_Dpi = "Dpi=";
        private static readonly string ParamPrefix_Threshold = "Threshold=";

        /// <summary>
        /// オプション引数を解釈した結果を格納するためのクラスです。
        /// </summary>
        protected class ImgInterpretedArgs : InterpretedArgs
        {
            /// <summary>
            /// Names of VecConvertParameter properties whose option appeared on the command line.
            /// SetValidationTargetProperties fills it, and ValidateValues reads it when
            /// withNonEditable is true.
            /// </summary>
            private readonly IList<string> _validationTargetProperties = new List<string>();

            /// <summary>
            /// ベクタ統合するかどうかのフラグを取得します。
            /// </summary>
            public bool? ConvertToVec { get; private set; }

            /// <summary>
            /// アスペクト比を取得します。
            /// </summary>
            public AspectRatioType? SizeSpec { get; private set; }

            /// <summary>
            /// 高さ[μm]を取得します。
            /// </summary>
            public int? Height { get; private set; }

            /// <summary>
            /// 幅[μm]を取得します。
            /// </summary>
            public int? Width { get; private set; }

            /// <summary>
            /// 基準位置を取得します。
            /// </summary>
            public BasePosition? Origin { get; private set; }

            /// <summary>
            /// レンダリング方法を取得します。
            /// </summary>
            public InputModeType? Rendering { get; private set; }

            /// <summary>
            /// スムージングの有無を取得します。
            /// </summary>
            public bool? Smoothing { get; private set; }

            /// <summary>
            /// 充填線の方向を取得します。
            /// </summary>
            public FillDirectionType? HatchingDir { get; private set; }

            /// <summary>
            /// 充填線のピッチ[μm]を取得します。
            /// </summary>
            public int? HatchingPitch { get; private set; }

            /// <summary>
            /// 白黒反転有無を取得します。
            /// </summary>
            public bool? Invert { get; private set; }

            /// <summary>
            /// 解像度[dpi]を取得します。
            /// </summary>
            public int? Dpi { get; private set; }

            /// <summary>
            /// 画像変換時のしきい値を取得します。
            /// </summary>
            public int? Threshold { get; private set; }

            /// <summary>
            /// パース対象の文字列からConvertToVecを解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetConvertToVec(string parameter)
            {
                // The first occurrence wins. Once the property has a value, a later duplicate
                // option returns OK without being parsed, so "ConvertToVec=true
                // ConvertToVec=bogus" keeps true and does not fail.
                if (!ConvertToVec.HasValue)
                {
                    // Remove strips the prefix by length alone, so this relies on the caller
                    // having matched the prefix first. On a parse failure the property stays null
                    // and ParameterOutOfRange is returned.
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_ConvertToVec.Length), out bool convertToVec))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    ConvertToVec = convertToVec;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列からアスペクト比を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetSizeSpec(string parameter)
            {
                // Same first-wins rule as TrySetConvertToVec; here the text is parsed into an
                // AspectRatioType value.
                if (!SizeSpec.HasValue)
                {
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_SizeSpec.Length), out AspectRatioType sizeSpec))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    SizeSpec = sizeSpec;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から高さを解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetHeight(string parameter)
            {
                if (!Height.HasValue)
                {
                    // Uses the parser overload that takes a type, passing typeof(double) as the
                    // width and hatching-pitch setters also do, while Dpi and Threshold pass
                    // typeof(int). The result is still stored as an int.
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Height.Length), typeof(double), out int height))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Height = height;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から幅を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetWidth(string parameter)
            {
                if (!Width.HasValue)
                {
                    // Same typeof(double) overload as Height; a duplicate Width option is ignored
                    // once the first one has parsed.
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Width.Length), typeof(double), out int width))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Width = width;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から基準位置を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetOrigin(string parameter)
            {
                // Parses the text into a BasePosition; a failed parse leaves Origin null so that
                // SetDefaultValues would later use Center.
                if (!Origin.HasValue)
                {
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Origin.Length), out BasePosition origin))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Origin = origin;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列からレンダリング方法を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetRendering(string parameter)
            {
                if (!Rendering.HasValue)
                {
                    // The parsed InputModeType later decides which rendering values
                    // SetRenderingRelated copies when setAll is false.
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Rendering.Length), out InputModeType rendering))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Rendering = rendering;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列からスムージングの有無を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetSmoothing(string parameter)
            {
                if (!Smoothing.HasValue)
                {
                    // Smoothing ends up in VecConvertParameter.Antialias, which
                    // SetRenderingRelated writes only in Outline mode unless setAll is true.
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Smoothing.Length), out bool smoothing))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Smoothing = smoothing;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から充填線の方向を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetHatchingDir(string parameter)
            {
                if (!HatchingDir.HasValue)
                {
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_HatchingDir.Length), out FillDirectionType hatchingDir))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    HatchingDir = hatchingDir;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から充填線のピッチを解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetHatchingPitch(string parameter)
            {
                if (!HatchingPitch.HasValue)
                {
                    // Parsed like Height and Width; when the option is omitted, SetDefaultValues
                    // takes the pitch from the current machine parameters instead.
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_HatchingPitch.Length), typeof(double), out int hatchingPitch))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    HatchingPitch = hatchingPitch;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から白黒反転の有無を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetInvert(string parameter)
            {
                if (!Invert.HasValue)
                {
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Invert.Length), out bool invert))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Invert = invert;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から解像度を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetDpi(string parameter)
            {
                if (!Dpi.HasValue)
                {
                    // Passes typeof(int), unlike the size and pitch setters which pass
                    // typeof(double).
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Dpi.Length), typeof(int), out int dpi))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Dpi = dpi;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// パース対象の文字列から画像変換時のしきい値を解釈し、このオブジェクトにフィールドにセットします。
            /// </summary>
            /// <param name="parameter">パース対象の文字列です。</param>
            /// <returns>正常終了した場合、OKを返却します。その他は異常終了です。</returns>
            public ResultCode TrySetThreshold(string parameter)
            {
                if (!Threshold.HasValue)
                {
                    // Parsed like Dpi; when omitted, SetDefaultValues sets the threshold to 128.
                    if (!StringizedVecConvertParameterParser.TryParse(parameter.Remove(0, ParamPrefix_Threshold.Length), typeof(int), out int threshold))
                    {
                        return ResultCode.ParameterOutOfRange;
                    }
                    Threshold = threshold;
                }
                return ResultCode.OK;
            }

            /// <summary>
            /// コマンドラインオプションによってセットされたプロパティに対するバリデーション対象プロパティをセットします。
            /// </summary>
            public void SetValidationTargetProperties()
            {
                // Local helper that records a property name only when its option was supplied.
                void add(bool hasValue, string propertyName)
                {
                    if (hasValue) {
                        _validationTargetProperties.Add(propertyName);
                    }
                }

                // Clearing first means calling this again rebuilds the list instead of adding
                // duplicate names.
                _validationTargetProperties.Clear();
                // Option names map to differently named VecConvertParameter properties: SizeSpec
                // to AspectRatio, Rendering to InputMode, Smoothing to Antialias, HatchingDir to
                // FillDirection, HatchingPitch to FillPitch and Dpi to Resolution. ConvertToVec
                // has no entry here, so it is never added to the extra validation set.
                add(SizeSpec.HasValue, nameof(VecConvertParameter.AspectRatio));
                add(Height.HasValue, nameof(VecConvertParameter.Height));
                add(Width.HasValue, nameof(VecConvertParameter.Width));
                add(Origin.HasValue, nameof(VecConvertParameter.Origin));
                add(Rendering.HasValue, nameof(VecConvertParameter.InputMode));
                add(Smoothing.HasValue, nameof(VecConvertParameter.Antialias));
                add(HatchingDir.HasValue, nameof(VecConvertParameter.FillDirection));
                add(HatchingPitch.HasValue, nameof(VecConvertParameter.FillPitch));
                add(Invert.HasValue, nameof(VecConvertParameter.Invert));
                add(Dpi.HasValue, nameof(VecConvertParameter.Resolution));
                add(Threshold.HasValue, nameof(VecConvertParameter.Threshold));
            }

            /// <summary>
            /// 設定されていないプロパティに対するデフォルト値をセットします。
            /// </summary>
            public void SetDefaultValues()
            {
                // Machine parameters come from the shared editing context through the service
                // locator; only LineWidthDefault is used, as the default hatching pitch.
                var machineParams = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

                // The ?? operator keeps values that were given and fills only nulls. This must run
                // after SetValidationTargetProperties, because afterwards every HasValue is true
                // and the list of given options could no longer be told apart.
                ConvertToVec = ConvertToVec ?? false;
                SizeSpec = SizeSpec ?? AspectRatioType.Default;
                Height = Height ?? LmData.Properties.Constants.Default.LogoHeightInit;
                // Width takes the same LogoHeightInit constant as Height, so with neither option
                // given both dimensions start equal.
                Width = Width ?? LmData.Properties.Constants.Default.LogoHeightInit;
                Origin = Origin ?? BasePosition.Center;
                Rendering = Rendering ?? InputModeType.Fill;
                Smoothing = Smoothing ?? true;
                HatchingDir = HatchingDir ?? FillDirectionType.Horizontal;
                HatchingPitch = HatchingPitch ?? machineParams.LineWidthDefault;
                Invert = Invert ?? false;
                // With no Dpi or Threshold option given, the parameter gets 96 dpi and a threshold
                // of 128.
                Dpi = Dpi ?? 96;
                Threshold = Threshold ?? 128;
            }

            /// <summary>
            /// このオブジェクトのフィールドの値を<see cref="VecConvertParameter"/>にセットします。
            /// </summary>
            /// <param name="cnvParam">値をセットする変換パラメータです。</param>
            /// <param name="setAll">逆変換用のイメージサイズ等も設定するかどうか</param>
            public void SetToConvParam(VecConvertParameter cnvParam, bool setAll)
            {
                // メソッド引数で指定されたオブジェクトにフォーマット依存項目をセットする。
                if (ConvertToVec ?? false)
                {
                    // When ConvertToVec is true, saving as a vec file is both allowed and
                    // requested. Otherwise, including when it is false, the parameter is only
                    // marked as fixed and the vec-file flags are left untouched.
                    cnvParam.IsAllowedSaveAsVecFile = true;
                    cnvParam.IsSaveAsVecFile = ConvertToVec.Value;
                }
                else
                {
                    cnvParam.IsFixedVecConvertParameter = true;
                }
                // Value throws InvalidOperationException on a null property, so this method
                // depends on SetDefaultValues having already run.
                cnvParam.AspectRatio = SizeSpec.Value;
                cnvParam.Origin = Origin.Value;
                cnvParam.InputMode = Rendering.Value;
                cnvParam.Resolution = Dpi.Value;
                // The two helpers run after AspectRatio and InputMode are written, because they
                // switch on those cnvParam values rather than on this object's properties.
                SetSizeSpecRelated(cnvParam, setAll);
                SetRenderingRelated(cnvParam, setAll);
            }
            private void SetSizeSpecRelated(VecConvertParameter cnvParam, bool setAll)
            {
                // setAll forces the FREE branch so that both dimensions are written. Otherwise the
                // aspect ratio decides: WIDTH writes only Width, HEIGHT only Height, and Default
                // writes neither. For example, SizeSpec=WIDTH with Width=5000 sets Width to 5000
                // and leaves Height as created.
                switch (setAll ? AspectRatioType.FREE : cnvParam.AspectRatio)
                {
                    case AspectRatioType.FREE:
                        cnvParam.Height = Height.Value;
                        cnvParam.Width = Width.Value;
                        break;
                    case AspectRatioType.WIDTH:
                        cnvParam.Width = Width.Value;
                        break;
                    case AspectRatioType.HEIGHT:
                        cnvParam.Height = Height.Value;
                        break;
                    case AspectRatioType.Default:
                    default:
                        break;
                }
            }
            private void SetRenderingRelated(VecConvertParameter cnvParam, bool setAll)
            {
                // With setAll, all five rendering values are written whatever the mode, so that
                // the clone used for full validation carries every value.
                if (setAll)
                {
                    cnvParam.FillDirection = HatchingDir.Value;
                    cnvParam.FillPitch = HatchingPitch.Value;
                    cnvParam.Invert = Invert.Value;
                    cnvParam.Antialias = Smoothing.Value;
                    cnvParam.Threshold = Threshold.Value;
                    return;
                }
                // Without setAll, only the values that matter to the chosen mode are written. Fill
                // writes direction, pitch, invert and threshold; Outline writes antialias and
                // threshold; Dithering and Diffusion write direction, pitch and invert. Any other
                // mode writes nothing.
                switch (cnvParam.InputMode)
                {
                    case InputModeType.Fill: // 外形4角
                        cnvParam.FillDirection = HatchingDir.Value;
                        cnvParam.FillPitch = HatchingPitch.Value;
                        cnvParam.Invert = Invert.Value;
                        cnvParam.Threshold = Threshold.Value;
                        break;
                    case InputModeType.Outline: // ファイル指定
                        cnvParam.Antialias = Smoothing.Value;
                        cnvParam.Threshold = Threshold.Value;
                        break;
                    case InputModeType.Dithering: // 外形(内接楕円)
                        cnvParam.FillDirection = HatchingDir.Value;
                        cnvParam.FillPitch = HatchingPitch.Value;
                        cnvParam.Invert = Invert.Value;
                        break;
                    case InputModeType.Diffusion: // 外形(中心楕円)
                        cnvParam.FillDirection = HatchingDir.Value;
                        cnvParam.FillPitch = HatchingPitch.Value;
                        cnvParam.Invert = Invert.Value;
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// このオブジェクトにセットされている値をバリデーションします。
            /// </summary>
            /// <param name="cnvParam">値をセットする変換パラメータです。</param>
            /// <param name="withNonEditable">編集不可プロパティをも検証対象とする場合は true、編集可能なプロパティのみを検証対象とする場合は falseです。</param>
            /// <returns>セットされている値がすべて正当だった場合、trueを返却します。</returns>
            /// <exception cref="UnreachableException">PropertyDescriptorが見つかりませんでした。</exception>
            public bool ValidateValues(VecConvertParameter cnvParam, bool withNonEditable)
            {
                // The list starts with the descriptors that PropertyNameHelper reports as current
                // for this parameter.
                var descriptors = PropertyNameHelper.GetCurrentPropertyDescriptors(cnvParam).ToList();
                // With withNonEditable, descriptors for every option given on the command line are
                // added too, so a supplied value is checked even if its property is not in the
                // current set.
                if (withNonEditable)
                {
                    foreach (var name in _validationTargetProperties)
                    {
                        // A name from the list that has no descriptor throws UnreachableException
                        // instead of being skipped.
                        var descriptor = PropertyNameHelper.GetPropertyDescriptor(cnvParam, name) ?? throw new UnreachableException("PropertyDescriptorが見つかりません。");
                        // EditablePropertiesに入っているプロパティはcnvParamのDescriptorsから既に取り出してあります。
                        if (!descriptors.Any(d => StringHelper.CompareOrdinal(d.Name, descriptor.Name)))
                        {
                            // Names are compared ordinally, so a property already in the list is
                            // not added or validated twice.
                            descriptors.Add(descriptor);
                        }
                    }
                }

                foreach (var desc in descriptors)
                {
                    // 値を取得する。
                    var value = desc.GetValue(cnvParam);
                    // A null property value counts as a validation failure.
                    if (value == null) return false;
                    // バリデーションを実行する。
                    if (!desc.ValidateValue(value, this, () => { }, (attr) => { })) return false;
                }
                // An empty descriptor list also returns true.
                return true;
            }

            /// <summary>
            /// デフォルトコンストラクター。
            /// </summary>
            public ImgInterpretedArgs() { }
        }

        /// <inheritdoc/>
        protected override InterpretedArgs CreateNewInterpretedArgs()
        {
            // The other overrides cast the shared args back to this type and throw
            // UnreachableException when the cast fails.
            return new ImgInterpretedArgs();
        }

        /// <summary>
        /// このコマンドアクションの保持するファイルタイプを非遅延列挙で返却します。
        /// </summary>
        /// <returns>このコマンドアクションの保持するファイルタイプです。</returns>
        protected override IEnumerable<LmFileType> GetSupportedTypes()
        {
            // Only BMP and JPEG are reported as supported by this action.
            yield return LmFileType.BmpFile;
            yield return LmFileType.JpegFile;
        }

        /// <summary>
        /// 変動オプション引数をコマンドライン引数から解釈します。
        /// </summary>
        /// <param name="args">コマンドライン引数。</param>
        /// <param name="interpretedArgs">解釈済み引数の保持用オブジェクト。</param>
        /// <returns>コマンド処理結果。</returns>
        protected override ResultCode SetOptions(string[] args, InterpretedArgs interpretedArgs)
        {
            // The args object must be the one created by CreateNewInterpretedArgs.
            var imgInterpretedArgs = (interpretedArgs as ImgInterpretedArgs) ?? throw new UnreachableException("ImgInterpretedArgsが渡されてません。");
            // Each pair matches an argument by its prefix and passes the whole argument, prefix
            // included, to the setter, because each TrySet method strips the prefix itself.
            var optionInterpreters = new List<(OmittableCommandArgMatcher ArgMatcher, OmittableCommandArgSetter ArgSetter)>()
            {
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_ConvertToVec, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetConvertToVec(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_SizeSpec, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetSizeSpec(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Height, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetHeight(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Width, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetWidth(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Origin, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetOrigin(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Rendering, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetRendering(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Smoothing, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetSmoothing(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_HatchingDir, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetHatchingDir(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_HatchingPitch, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetHatchingPitch(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Invert, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetInvert(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Dpi, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetDpi(p); }),
                (argMatcher: (p) => { return OmittableCommandArgsInterpreter.IsMatch(p, ParamPrefix_Threshold, true); }, argSetter: (p) => { return imgInterpretedArgs.TrySetThreshold(p); }),
            };

            // The interpreter applies these pairs to the arguments, and its ResultCode is returned
            // unchanged.
            return OmittableCommandArgsInterpreter.InterpretArgs(args, optionInterpreters);
        }

        /// <summary>
        /// コマンドラインによる未セット項目の解決を行います。
        /// </summary>
        /// <param name="interpretedArgs">解釈済み引数の保持用オブジェクト。</param>
        protected override void ResolveOptions(InterpretedArgs interpretedArgs)
        {
            // If the cast fails, imgInterpretedArgs is null; the type check below throws before it
            // is used.
            var imgInterpretedArgs = (interpretedArgs as ImgInterpretedArgs);
            if (!(interpretedArgs is ImgInterpretedArgs))
            {
                throw new UnreachableException("ImgInterpretedArgsが渡されてません。");
            }

            // Recording the given options must come before applying defaults, since the defaults
            // make every property non-null.
            imgInterpretedArgs.SetValidationTargetProperties();
            imgInterpretedArgs.SetDefaultValues();
        }

        /// <summary>
        /// ファイルを読み込んで焼印データに適するファイルをデフォルトパスに出力します。
        /// </summary>
        /// <param name="interpretedArgs">解釈済み引数の保持用オブジェクト。</param>
        /// <param name="resourceFile">出力したデフォルトパスのファイルのリソースファイル情報です。失敗すると常にnullで出ます。</param>
        /// <returns>コマンド処理結果。</returns>
        protected override ResultCode ReadAndConvertFile(InterpretedArgs interpretedArgs, out ResourceFile resourceFile)
        {
            // Set up front so that every early return and failed conversion leaves resourceFile
            // null.
            resourceFile = null;
            var imgInterpretedArgs = (interpretedArgs as ImgInterpretedArgs) ?? throw new UnreachableException("ImgInterpretedArgsが渡されてません。");
            // The conversion parameter is created from the working directory that receives the
            // copied input file.
            var workDir = CopyToWorkingDir(interpretedArgs); // 作業用フォルダへのコピー後
            // No root file is supplied to the factory.
            RootFile rootFile = null;
            IFunctionLimitChecker functionLimitChecker = FunctionLimitChecker.Current;
            // The using block disposes cnvParam on every exit, including after the conversion
            // routines called inside it.
            using (var cnvParam = VecConvertParameterFactory.GetInstance().Create(workDir, rootFile, functionLimitChecker))
            {
                // 元のインスタンスから複製し、すべての項目をセットして検証する。
                var cnvParamClone = cnvParam.CreateClone<VecConvertParameter>();
                // The clone receives every value (setAll true) and is validated together with all
                // explicitly given properties, without changing cnvParam. For example,
                // Rendering=Outline with an invalid HatchingPitch is still rejected here, even
                // though Outline mode never writes FillPitch to the real parameter.
                imgInterpretedArgs.SetToConvParam(cnvParamClone, true);
                if (!imgInterpretedArgs.ValidateValues(cnvParamClone, true))
                {
                    return ResultCode.ParameterOutOfRange;
                }
                // The real parameter gets only the mode-relevant values and is validated against
                // its current descriptors alone.
                imgInterpretedArgs.SetToConvParam(cnvParam, false);
                if (!imgInterpretedArgs.ValidateValues(cnvParam, false))
                {
                    return ResultCode.ParameterOutOfRange;
                }

                // Only VecOnly and Fixed lead to a conversion; Default or any other behavior
                // throws UnreachableException.
                switch (cnvParam.CnvBehavior)
                {
                    case VecConvertBehavior.VecOnly:
                        return CreateConvertedVecLogo(cnvParam, out resourceFile);
                    case VecConvertBehavior.Fixed:
                        return CreateConvertedVecExLogo(cnvParam, out resourceFile);
                    case VecConvertBehavior.Default:
                    default:
                        throw new UnreachableException("VecConvertBehaviorの指定が間違っています。");
                }
            }
        }

        private ResultCode CreateConvertedVecLogo(VecConvertParameter cnvParam, out ResourceFile resourceFile)
        {
            resourceFile = null;
            // ベクトルへの変換
            var result = LmVect.LogoConv.VecExConversion.GetInstance().GenerateConvertedFileWithVecData(cnvParam, false);
            if (!result.IsIgnorableError && !result.IsSucceeded)
            {
                return ResultCode.FailedConvertingLogo;
            }

            // ファイルパス決定
            var baseName = PathHelper.GetFileNameWithoutExtension(cnvParam.BuildConvertedVecFileName(cnvParam.OriginalFilePath));
            var extension = LmFileType.VecFile.GetFileExtension(false);
            var registrationSpec = LogoFileRegistrationSpec.GetInstance();
            // The final path is obtained from the registration spec using the converted-file
            // location, base name, vec extension and current time.
            var convertedFilePath = registrationSpec.EnsureFilePath(cnvParam.ConvertedFilePath, baseName, extension, DateTime.Now);
            // The resource is registered with empty strings for both descriptive fields.
            resourceFile = registrationSpec.CreateNewResource(convertedFilePath, string.Empty, string.Empty);
            return ResultCode.OK;
        }
        private ResultCode CreateConvertedVecExLogo(VecConvertParameter cnvParam, out ResourceFile resourceFile)
        {
            resourceFile = null;
            // 出力先の名称を決めるための原図ファイルの最終更新時刻
            var originalFileLastUpdate = WinFileSystemHelper.GetLastWriteTime(cnvParam.OriginalFilePath);
            // ベクトルへの変換
            var result = LmVect.LogoConv.VecExConversion.GetInstance().GenerateConvertedFileWithVecData(cnvParam, false);
            // Failure is handled as in CreateConvertedVecLogo: ignorable errors still go on to
            // register the result.
            if (!result.IsIgnorableError && !result.IsSucceeded)
            {
                return ResultCode.FailedConvertingLogo;
            }

            //ファイルパス決定
            var (convertedFilePath, describeConvertedVecExFileName) = ResolveConvertedFilePaths(cnvParam, originalFileLastUpdate);
            var originalDisplayFileName = string.Empty;
            var registrationSpec = LogoFileRegistrationSpec.GetInstance();
            // Unlike the vec-only routine, this resource carries a descriptive name, while its
            // display name stays empty.
            resourceFile = registrationSpec.CreateNewResource(convertedFilePath, originalDisplayFileName, describeConvertedVecExFileName);
            return ResultCode.OK;
        }
    }
}
