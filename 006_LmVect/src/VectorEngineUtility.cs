/*
 * Wraps the shared vector engine for work other than building marking vectors: character vectors
 * for one text object, font character lists and trial font loading, function-character conversion,
 * text and barcode measurements, and conversion of DXF files to CAD DRA data with layer lists.
 * Every engine call runs inside VectorEngineUser.locker with a rented VecLibWorkingMemory. When a
 * call depends on fonts or marking parameters, LoadFonts and SetParameters run first inside that
 * same lock, so nothing else taking the lock can change them before the call. Objects reach the
 * engine as a TVObject filled by StructPacking.Repack with the marking area size taken from
 * CreateVecLibParameter. DXF input may first be re-encoded into a temporary file, is converted
 * into a fixed-size buffer and trimmed, and layer names come back in fixed 64-byte slots that
 * InterpretLayerList decodes.
 */
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData;
using LmData.Properties;
using LmVect.LogoConv;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LmVect
{
    /// <summary>
    /// ベクターエンジンに対してベクターの処理以外で用いる独自の拡張メソッドを提供するクラスです。
    /// </summary>
    public class VectorEngineUtility : VectorEngineUser
    {
        /// <summary>CAD DRAレイヤーリストデータの読み込み予定のバッファ長</summary>
        private const int DxfLayerListBufferLength = DxfLayerListMaxCount * DxfLayerNameMaxLength;
        /// <summary>CAD DRAレイヤーリストデータの読み込み上限の桁数</summary>
        private const int DxfLayerListMaxCount = 128;
        /// <summary>CAD DRAレイヤーリストデータ内のレイヤー名の文字数上限</summary>
        private const int DxfLayerNameMaxLength = 64;
        /// <summary>DXF->DRAコンバータによって生成される最大のDRAデータサイズ（バイト）</summary>
        private const int DRA_MAX_SIZE = 3145728;
        /// <summary>Ver3.0以前のVectorEngineUtility.GenerateDraDataメソッドにおけるサイズ制限値（バイト）</summary>
        private const int DRA_LEGACY_SIZE = 1048576;
        /// <summary>CAD DRAレイヤーリストデータ未取得状態固有値バッファ長</summary>
        private const int DxfLayerStatBufferLength = 4;
        /// <summary>
        /// 文字ベクトル作成用の作業メモリ。
        /// </summary>
        private static readonly VectorMemory vmemTemp = new VectorMemory();

        #region - Constructors -

        /// <summary>
        /// <see cref="VectorEngineUtility"/> のインスタンスを初期化します。
        /// </summary>
        public VectorEngineUtility()
            : base(FunctionLimitChecker.Current) { }

        #endregion

        #region - Public Methods -

        /// <summary>
        /// 指定されたオフセット位置に文字を打刻するためのベクトルデータを作成します。
        /// </summary>
        /// <param name="obj">打刻対象とする文字オブジェクト。</param>
        /// <param name="vector">作成されたベクトルデータを格納する配列。</param>
        /// <param name="vnum">配列 <paramref name="vector"/> のエントリー数。</param>
        internal void MakeCharCodeVector(TextObject obj, out TVVector[] vector, out uint vnum)
        {
            // These defaults are what the caller receives when fonts fail to load or the engine
            // reports an error: no vector array and a count of 0.
            vnum = 0;
            vector = null;
            // Only the text object is passed here, with no root file or marking file.
            VecLibParameter param = CreateVecLibParameter(null, null, obj);
            ClearVecErrors(obj);
            // Font loading, parameter setup and Obj2Vec2D must stay inside one lock, because the
            // static vmemTemp and the engine's loaded fonts are shared by every instance.
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                // The current global font set is loaded, and any failure is recorded on obj itself
                // rather than thrown.
                VecReturnCode formRet = base.LoadFonts(IndexedFontBytes.Current);
                if (formRet != VecReturnCode.VEC_ERR_NONE) {
                    base.SetVecError(obj, formRet);
                    return;
                }
                VectorEngine.SetParameters(param);
                // ベクトル要素作成
                var x = default(TVObject);
                // Copies obj's settings into the engine structure together with the marking area
                // size carried by param.
                StructPacking.Repack(ref x, obj, param.MarkingAreaSize);
                VecReturnCode retCode = VectorEngine.Obj2Vec2D(vmemTemp, x, out uint count);
                // The result is copied out of vmemTemp only when SetMakeVectorError returns true.
                // It is copied while the lock is still held, because the next call reuses the same
                // static buffer.
                if (base.SetMakeVectorError(obj, retCode, true)) {
                    vnum = count;
                    vector = vmemTemp.CreateCopy(count);
                }
            }
        }

        /// <summary>
        /// 指定されたフォント No. 内のすべての文字コードの一覧を返します。
        /// </summary>
        /// <param name="fontno">
        /// フォント No. を指定します。
        /// </param>
        /// <param name="retCode">
        /// 関数から返されたエラーコードを受け取る変数を指定します。
        /// </param>
        /// <returns>
        /// 指定されたフォント No. 内のすべての文字コードの一覧を返します。
        /// </returns>
        internal IList<uint> GetFontCharList(int fontno, out VecReturnCode retCode, IndexedFontBytes fontBytes)
        {
            // 排他的処理
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                // Unlike the text methods, this loads the font set passed in by the caller rather
                // than IndexedFontBytes.Current.
                retCode = base.LoadFonts(fontBytes);
                if (retCode != VecReturnCode.VEC_ERR_NONE) {
                    return null;
                }
                else {
                    retCode = VecReturnCode.VEC_ERR_NONE;
                }
                // retCode is overwritten by the engine's own result, so a null return can mean
                // either a font-load failure or a list failure, and only retCode tells them apart.
                IList<uint> ret = VectorEngine.GetFontCharList(fontno, out retCode);
                if (retCode == VecReturnCode.VEC_ERR_NONE) {
                    return ret;
                }
                return null;
            }
        }

        /// <summary>
        /// 指定された1つのフォントファイルのみを読み込み、フォントデータに反映します。
        /// </summary>
        /// <param name="resourceFile">
        /// フォント ファイルの情報を格納したオブジェクト。
        /// </param>
        /// <param name="errorCode">
        /// 読み込み処理に失敗した場合の理由を表すエラーコード。
        /// </param>
        /// <returns>
        /// 指定されたフォント ファイルを正常に読み込み、反映する事ができたかどうかを返します。
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="resourceFile"/> で指定したファイルタイプがフォント ファイルではない。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="resourceFile"/> の相対パス、ファイル名を組み合わせた無いファイル パスが null
        /// を参照している、または空の文字列である、またはファイルが存在しない。
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// <paramref name="resourceFile"/> のキーがこのオブジェクトにフォントのスロットを割り当てる前に
        /// 初期化に使用したプロジェクト内のフォントの数を上回っている。
        /// </exception>
        internal bool TryLoadFonts(ResourceFile resourceFile, out string errorCode)
        {
            // Only font resources are accepted; any other file type is rejected before any engine
            // work starts.
            if (resourceFile.FileType != LmFileType.FontFile) {
                throw new ArgumentException(
                    "Only the font file can be specified as the file type.",
                    nameof(resourceFile));
            }
            string fontPath = resourceFile.InnerFilepath;
            // A null or empty path and a path to a file that does not exist both throw the same
            // ArgumentException.
            if (string.IsNullOrEmpty(fontPath) || !File.Exists(fontPath)) {
                throw new ArgumentException("The file path of the resource file is invalid.", nameof(resourceFile));
            }
            // The currently loaded set is kept so it can be reloaded after the trial load below.
            IndexedFontBytes loaded = IndexedFontBytes.Current;
            IndexedFontBytes newfonts = new IndexedFontBytes(loaded);
            // With no font entries at all, this throws InvalidOperationException instead of trying
            // a load.
            if (!newfonts.HasItems) {
                throw new InvalidOperationException("fonts is not initialized.");
            }
            int fontNoOffset = FontSlot.ConvertToSlotNumber(resourceFile.Key);
            // The slot number must fall inside the existing set. For example, with newfonts.Count
            // of 4, offsets 0 to 3 are accepted and 4 throws.
            if (fontNoOffset >= newfonts.Count) {
                throw new ArgumentException("The key of the resource file is invalid.", nameof(resourceFile));
            }
            // Only the one slot for this resource is replaced with the file's bytes; every other
            // slot keeps what was built from loaded.
            newfonts.SetItem(fontNoOffset, IndexedFontBytes.ReadAllBytes(fontPath));

            VecReturnCode retCode = VecReturnCode.VEC_ERR_NONE;
            using (VectorEngineUser.locker.Lock()) {
                try {
                    using (VecLibWorkingMemory.Rent()) {
                        // Trial load of the modified set. Its return code is the only result this
                        // method reports.
                        retCode = VectorEngine.LoadFonts(newfonts);
                    }
                }
                finally {
                    // 元のフォントを読み込みなおして動作を継続可能にしておきます。
                    using (VecLibWorkingMemory.Rent()) {
                        // The finally block reloads the previous set whether the trial succeeded,
                        // failed or threw, so later engine calls keep using the original fonts.
                        // The reload's return code is not examined.
                        var fontsReloadRetCode = VectorEngine.LoadFonts(loaded);
                    }
                }
            }
            // EnumHelper maps the engine code to an error string. An empty or null string counts
            // as success, so the method returns true only when no error code is produced.
            errorCode = EnumHelper.GetErrorCode(retCode);
            return string.IsNullOrEmpty(errorCode);
        }

        /// <summary>
        /// 転送用文字に含まれる機能置換用文字を実機が解釈可能な機能文字へ戻します。
        /// </summary>
        /// <param name="rootFile">マークを含む文字列の上位にあるルートファイル オブジェクトを指定します。</param>
        /// <param name="markFile">マークを含む文字列の上位にあるマーキング ファイル オブジェクトを指定します。</param>
        /// <param name="str">デコード対象の文字列を指定。</param>
        /// <param name="options">変換処理モードを指定します。<see cref="ConvertOption"/> の値を指定します。</param>
        /// <param name="maxLength">取得する変換済み文字列の上限文字数を指定します。</param>
        /// <returns>複写機付加機能を実機が解釈可能な文字列を返します。</returns>
        internal string DecodeFunctionCharacter(RootFile rootFile, MarkingFile markFile, string str, uint options, int maxLength)
        {
            // Parameters come from the root and marking file only, with no object. No fonts are
            // loaded for this conversion.
            VecLibParameter param = CreateVecLibParameter(rootFile, markFile, null);
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                VectorEngine.SetParameters(param);
                string str2 = string.Empty;
                // The engine's return code is not passed on, so str2 is returned whatever the
                // outcome. TryDecodeFunctionCharacter is the variant that exposes the code.
                VecReturnCode ret = VectorEngine.DecodeFunctionCharacter(str, out str2, options, maxLength);
                return str2;
            }
        }

        /// <summary>
        /// 転送用文字に含まれる機能置換用文字を実機が解釈可能な機能文字へ戻します。
        /// </summary>
        /// <param name="rootFile">マークを含む文字列の上位にあるルートファイル オブジェクトを指定します。</param>
        /// <param name="markFile">マークを含む文字列の上位にあるマーキング ファイル オブジェクトを指定します。</param>
        /// <param name="str">デコード対象の文字列を指定。</param>
        /// <param name="str2">出力先。</param>
        /// <param name="options">変換処理モードを指定します。<see cref="ConvertOption"/> の値を指定します。</param>
        /// <param name="maxLength">取得する変換済み文字列の上限文字数を指定します。</param>
        /// <returns>関数がエラーを返さなければ、正、エラーなら負。</returns>
        internal VecReturnCode TryDecodeFunctionCharacter(RootFile rootFile, MarkingFile markFile, string str, out string str2, uint options, int maxLength)
        {
            VecLibParameter param = CreateVecLibParameter(rootFile, markFile, null);
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                VectorEngine.SetParameters(param);
                // Same steps as DecodeFunctionCharacter, but the engine's code is returned and the
                // decoded text goes out through str2.
                return VectorEngine.DecodeFunctionCharacter(str, out str2, options, maxLength);
            }
        }
        
        /// <summary>
        /// リンク先文字に含まれる機能文字列を転送用文字列に変換
        /// </summary>
        /// <param name="str">変換対象文字列(カレントフォルダの絶対パスに変換する)</param>
        /// <param name="str2">変換結果の取得先(転送用の機能文字列に変換)</param>
        /// <param name="maxLength">利用しません</param>
        /// <returns>処理を続行する場合は0、テキストブロック区切り文字で終わっている場合は1、エラー時は負の数</returns>
        public VecReturnCode TryConvertFunctionCharacter(string str, out string str2, int maxLength)
        {
            using (VectorEngineUser.locker.Lock())
            using (VecLibWorkingMemory.Rent()) {
                // Neither parameters nor fonts are set before this forward conversion. maxLength
                // is handed straight to the engine.
                return VectorEngine.ConvertFunctionCharacterForward(str, out str2, maxLength);
            }
        }

        /// <summary>
        /// 指定されたテキストオブジェクトのベクトルデータから、横方向直線配置の場合の文字幅を取得します。
        /// 文字幅の単位は mm です。テキストオブジェクトが文字配置形式<see cref="TextAlignmentType.StraightToLeft"/>
        /// 、または<see cref="TextAlignmentType.StraightToRight"/>でない場合は常に 0 を返します。
        /// </summary>
        /// <param name="text">文字幅を取得する対象のテキストオブジェクトを指定します。</param>
        /// <returns>指定されたテキストオブジェクトの横方向直線配置の場合の文字幅を、mmを単位として返します。</returns>
        /// <exception cref="System.ArgumentException">文字列オブジェクト以外のオブジェクトが指定された時。</exception>
        internal int GetStraightTextWidth(MarkingObjectBase text)
        {
            // Only TEXT and LOOKUP_TEXT objects are measured; any other type throws an
            // ArgumentException without a message.
            if (text.ObjectType != MarkingObjectType.TEXT
                && text.ObjectType != MarkingObjectType.LOOKUP_TEXT) {
                throw new ArgumentException();
            }
            // The text must sit under a MarkingFile, and that file under a RootFile, because the
            // parents are used without a null check.
            var ownerGrp = text.GetParent<MarkingFile>();
            var ownerRoot = ownerGrp.GetParent<RootFile>();
            VecLibParameter param = CreateVecLibParameter(ownerRoot, ownerGrp, text);

            // 排他的処理
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                // A font-load failure returns 0, the same value the engine gives for text that is
                // not laid out in a straight line.
                VecReturnCode formRet = base.LoadFonts(IndexedFontBytes.Current);
                if (formRet != VecReturnCode.VEC_ERR_NONE) {
                    return 0;
                }
                VectorEngine.SetParameters(param);
                TVObject tvObj = new TVObject();
                StructPacking.Repack(ref tvObj, text, param.MarkingAreaSize);
                // The engine measures the repacked object with the fonts and parameters set just
                // above.
                return VectorEngine.GetStraightTextWidth(ref tvObj);
            }
        }

        /// <summary>
        /// 円弧配置文字列の弧行ごとのオープン角度を配列で取得します。
        /// </summary>
        /// <param name="text">対象のテキストオブジェクト。</param>
        /// <returns>弧行ごとのオープン角度の配列。処理に失敗した場合は空の配列。</returns>
        internal int[] GetArcTextOpenAngleEachRow(MarkingObjectBase text)
        {
            if (text.ObjectType != MarkingObjectType.TEXT
                && text.ObjectType != MarkingObjectType.LOOKUP_TEXT) {
                throw new ArgumentException();
            }
            var ownerGrp = text.GetParent<MarkingFile>();
            var ownerRoot = ownerGrp.GetParent<RootFile>();
            VecLibParameter param = CreateVecLibParameter(ownerRoot, ownerGrp, text);

            // 排他的処理
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                // A font-load failure yields an empty array rather than null, so callers can
                // always iterate the result.
                if (LoadFonts(IndexedFontBytes.Current) != VecReturnCode.VEC_ERR_NONE) {
                    return new int[0];
                }
                VectorEngine.SetParameters(param);
                var tvObj = new TVObject();
                StructPacking.Repack(ref tvObj, text, param.MarkingAreaSize);
                // One open angle is returned for each arc row, computed from the repacked object.
                return VectorEngine.GetArcTextRowOpenAngles(ref tvObj);
            }
        }

        /// <summary>テキストオブジェクトに含まれる各行の文字数を配列で取得します。</summary>
        /// <param name="text">対象のテキストオブジェクト。</param>
        /// <returns>テキスト有効文字数が1以上ならその構成文字数が並んだint配列を返す、テキストに有効文字がない場合や処理に失敗した場合は空の配列。</returns>
        internal int[] GetTextCharCountOfEachRow(MarkingObjectBase text)
        {
            if (text.ObjectType != MarkingObjectType.TEXT
                && text.ObjectType != MarkingObjectType.LOOKUP_TEXT) {
                throw new ArgumentException();
            }
            var ownerGrp = text.GetParent<MarkingFile>();
            var ownerRoot = ownerGrp.GetParent<RootFile>();
            VecLibParameter param = CreateVecLibParameter(ownerRoot, ownerGrp, text);

            // 排他的処理
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                // As with the arc angles, a font failure gives an empty array, which cannot be
                // told apart from text with no valid characters.
                if (LoadFonts(IndexedFontBytes.Current) != VecReturnCode.VEC_ERR_NONE) {
                    return new int[0];
                }
                VectorEngine.SetParameters(param);
                var tvObj = new TVObject();
                StructPacking.Repack(ref tvObj, text, param.MarkingAreaSize);
                return VectorEngine.GetTextCharCountOfEachRow(ref tvObj);
            }
        }

        public bool TryGetReferencedFuncSettingFlags(string text, ref ReferencedFuncSettingFlags flags)
        {
            // Because flags is passed to an out parameter, the caller's value is always replaced,
            // even when the engine returns false.
            return VectorEngine.TryGetReferencedFuncSettingFlags(text, out flags);
        }

        /// <summary>
        /// バーコードオブジェクトの外枠サイズを取得する。
        /// </summary>
        /// <param name="barcode">バーコードオブジェクト</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        internal void GetBarcodeSize(BarcodeObject barcode, out int width, out int height)
        {
            var ownerGrp = barcode.GetParent<MarkingFile>();
            var ownerRoot = ownerGrp.GetParent<RootFile>();
            VecLibParameter param = CreateVecLibParameter(ownerRoot, ownerGrp, barcode);
            // Width and height stay 0 when fonts fail to load.
            width = height = 0;
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                if (LoadFonts(IndexedFontBytes.Current) != VecReturnCode.VEC_ERR_NONE) {
                    return;
                }
                VectorEngine.SetParameters(param);
                var tvObj = new TVObject();
                StructPacking.Repack(ref tvObj, barcode, param.MarkingAreaSize);
                int bitwidth, capcnt;
                // The bar width and the count that the engine also reports are discarded; only the
                // outer frame size is returned.
                VectorEngine.GetBarcodeSize(ref tvObj, out width, out height, out bitwidth, out capcnt);
            }
        }

        /// <summary>
        /// バーコードオブジェクトから隠れ文字列を取得する。
        /// </summary>
        /// <param name="barcode">バーコードオブジェクト</param>
        /// <param name="isComposite2d">コンポジットの2次元部分を対象とするか</param>
        /// <returns>隠れ文字列を返す</returns>
        internal string GetHumanReadable(BarcodeObject barcode, bool isComposite2d)
        {
            var ownerGrp = barcode.GetParent<MarkingFile>();
            var ownerRoot = ownerGrp.GetParent<RootFile>();
            VecLibParameter param = CreateVecLibParameter(ownerRoot, ownerGrp, barcode);
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                // No fonts are loaded before the human-readable text is built; only the parameters
                // are set.
                VectorEngine.SetParameters(param);
                var tvObj = new TVObject();
                StructPacking.Repack(ref tvObj, barcode, param.MarkingAreaSize);
                return VectorEngine.GetHumanReadable(ref tvObj, isComposite2d);
            }
        }

        /// <summary>
        /// スタック2次元バーコードの展開後の行数を取得
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns>１以上であればスタック2次元バーコード。それ以外の場合は標準のバーコードか2次元バーコード。</returns>
        internal int GetExpandedStackedRowCount(BarcodeObject barcode)
        {
            var ownerGrp = barcode.GetParent<MarkingFile>();
            var ownerRoot = ownerGrp.GetParent<RootFile>();
            VecLibParameter param = CreateVecLibParameter(ownerRoot, ownerGrp, barcode);
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                VectorEngine.SetParameters(param);
                var tvObj = new TVObject();
                StructPacking.Repack(ref tvObj, barcode, param.MarkingAreaSize);
                // A null row count from the engine becomes 0, which callers read as a barcode that
                // is not a stacked 2D barcode.
                return VectorEngine.GetExpandedStackedRowCount(ref tvObj) ?? 0;
            }
        }

        /// <summary>
        /// 指定された CAD DRAデータのサイズが
        /// 有効な座標指定範囲内に収まっているかを検査します。
        /// </summary>
        /// <param name="draDataBytes">CAD DRAデータを指定します。</param>
        /// <returns>CAD DRAデータのサイズが有効な範囲内に収まっているかを検査した結果を返します。</returns>
        internal VecReturnCode ValidateCoordinateRange(byte[] draDataBytes)
        {
            // Missing or empty data is treated as within range.
            if (draDataBytes == null || draDataBytes.Length == 0) {
                return VecReturnCode.VEC_ERR_NONE;
            }
            VecReturnCode retVecCode = VecReturnCode.VEC_ERR_NONE;
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                retVecCode = VectorEngine.GetDra2Size(draDataBytes);
                // Only VEC_ERR_DXF_RANGE_OVER is passed on. Every other code from GetDra2Size,
                // including other errors, is reported as VEC_ERR_NONE.
                if (VecReturnCode.VEC_ERR_DXF_RANGE_OVER == retVecCode) {
                    return retVecCode;
                }
            }
            return VecReturnCode.VEC_ERR_NONE;
        }

        /// <summary>
        /// 指定されたCAD DRAデータから、原寸サイズ<para/>
        /// DXFのHEADERの$LIMMIN、$LIMMAXからDRAの幅と高さを求めます。
        /// </summary>
        /// <param name="draDataBytes">CAD DRAデータ</param>
        /// <param name="width">原寸サイズの幅</param>
        /// <param name="height">原寸サイズの高さ</param>
        /// <returns>処理結果のエラーコード</returns>
        internal VecReturnCode GetDxfOriginalSize(byte[] draDataBytes, out int width, out int height)
        {
            // Unlike ValidateCoordinateRange, null data throws here, while empty data still goes
            // to the engine.
            if (draDataBytes == null) {
                throw new ArgumentNullException(nameof(draDataBytes));
            }

            // 排他的処理
            using (VectorEngineUser.locker.Lock())
            using (VecLibWorkingMemory.Rent()) {
                return VectorEngine.GetDra2SizeEx(draDataBytes, out width, out height);
            }
        }

        /// <summary>
        /// 指定されたCAD DRAデータからレイヤーのリストを取得します。
        /// </summary>
        /// <param name="layer">取得したレイヤーリストを格納します。</param>
        /// <returns>レイヤーリストが正常に取得できた場合は true、それ以外の場合は false。</returns>
        internal bool GetLayerList(byte[] draDataBytes, out List<DxfLayer> layer)
        {
            if (draDataBytes != null && draDataBytes.Length != 0) {
                using (VectorEngineUser.locker.Lock())
                using (VecLibWorkingMemory.Rent()) {
                    // The name buffer holds 128 slots of 64 bytes, which is 8192 bytes. The status
                    // buffer holds 4 values. InterpretLayerList rejects buffers of any other
                    // length.
                    byte[] nameBuffer = new byte[VectorEngineUtility.DxfLayerListBufferLength];
                    uint[] statBuffer = new uint[VectorEngineUtility.DxfLayerStatBufferLength];
                    VecReturnCode retVecCode = VectorEngine.GetDraLayerInfo(draDataBytes, nameBuffer, statBuffer);
                    // Any engine code other than VEC_ERR_NONE falls through to the failure path
                    // below.
                    if (VecReturnCode.VEC_ERR_NONE == retVecCode) {
                        layer = InterpretLayerList(nameBuffer, statBuffer);
                        return true;
                    }
                }
            }
            // InterpretLayerList returns null for null buffers, so on a false return layer is null
            // rather than an empty list.
            layer = InterpretLayerList(null, null);
            return false;
        }

        /// <summary>
        /// 指定されたCAD DRAファイルからレイヤーのリストを取得します。
        /// </summary>
        /// <param name="filePath">DRAファイルへのパスを指定します。</param>
        /// <param name="layer">取得したレイヤーリストを格納します。</param>
        /// <returns>レイヤーリストが正常に取得できた場合は true、それ以外の場合は false。</returns>
        internal bool GetLayerList(string filePath, out List<DxfLayer> layer)
        {
            if (!string.IsNullOrEmpty(filePath)
                && File.Exists(filePath)) {
                using (VectorEngineUser.locker.Lock())
                using (VecLibWorkingMemory.Rent()) {
                    byte[] nameBuffer = new byte[VectorEngineUtility.DxfLayerListBufferLength];
                    uint[] statBuffer = new uint[VectorEngineUtility.DxfLayerStatBufferLength];
                    VecReturnCode retVecCode = VectorEngine.GetDraLayerInfo(filePath, nameBuffer, statBuffer);
                    // Unlike the byte-array overload, this file-based overload also accepts the
                    // DRA size and logo file type codes as a successful read of the layer list.
                    if (retVecCode == VecReturnCode.VEC_ERR_NONE ||
                        retVecCode == VecReturnCode.VEC_ERR_LOGO_DRA_SIZE ||
                        retVecCode == VecReturnCode.VEC_ERR_LOGO_FILE_TYPE) {
                        layer = InterpretLayerList(nameBuffer, statBuffer);
                        return true;
                    }
                }
            }
            layer = InterpretLayerList(null, null);
            return false;
        }

        #endregion


        #region - Private Methods -

        /// <summary>
        /// CAD DRAレイヤーリストデータの読み取り結果を解析し、レイヤーの一覧を返します。
        /// </summary>
        /// <param name="nameBuffer">CAD DRAレイヤーリストデータが格納されたバッファを指定します。</param>
        /// <param name="statBuffer">CAD DRAレイヤーリストデータを取得した上限層数、最大層数、固有値リストのオフセットを格納したリストを指定します。</param>
        /// <returns>解析が終了した <see cref="DxfLayer"/> の一覧を返します。</returns>
        private static List<DxfLayer> InterpretLayerList(byte[] nameBuffer, uint[] statBuffer)
        {
            List<DxfLayer> retval = null;
            // Both buffers must have exactly the lengths this class allocates. Otherwise null is
            // returned.
            if (nameBuffer != null &&
                VectorEngineUtility.DxfLayerListBufferLength == nameBuffer.Length &&
                statBuffer != null &&
                VectorEngineUtility.DxfLayerStatBufferLength == statBuffer.Length) {
                List<string> layer = new List<string>();
                int offset = 0;
                for (int i = 0; i < VectorEngineUtility.DxfLayerListMaxCount; ++i) {
                    // Slot i starts at byte i × 64; for example, the third name is read from bytes
                    // 128 to 191. Each slot is decoded with EncodingBox.Unicode, and the NUL
                    // padding is trimmed from the end.
                    string entry = LmCore.Utility.EncodingBox.Unicode.GetString(nameBuffer, offset, VectorEngineUtility.DxfLayerNameMaxLength)?.TrimEnd('\0');
                    // The first empty slot ends the list, so names after a blank slot are never
                    // read. At most 128 names are collected.
                    if (string.IsNullOrEmpty(entry)) {
                        break;
                    }
                    layer.Add(entry);
                    offset += VectorEngineUtility.DxfLayerNameMaxLength;
                }
                // The four status values are passed in their buffer order to RebuildLayers, which
                // builds the final DxfLayer list from the names.
                var stat = new Tuple<uint, uint, uint, uint>(statBuffer[0], statBuffer[1], statBuffer[2], statBuffer[3]);
                retval = new List<DxfLayer>();
                retval = retval.RebuildLayers(layer, stat);
            }
            return retval;
        }

        /// <summary>
        /// 指定されたファイルのパスに含まれるDXFデータからCAD DRAデータを生成し、
        /// その結果を格納したバイナリデータと警告の有無を出力引数で返します。
        /// </summary>
        /// <param name="path">変換対象とするDXFファイルのパスを指定します。</param>
        /// <param name="hasSizeLimit">Ver3.0以前のサイズ制限を設けるか。</param>
        /// <param name="draData">CAD DRAデータが格納されたバイナリデータを受け取る変数を指定します。</param>
        /// <param name="warnings">非致命的なエラーが発見された場合は、
        /// CAD DRAデータのメンバ要素 <see cref="DxfWarning_Flag"/> のいずれかの値が格納されます。</param>
        /// <returns>CAD DRAデータの生成が正常に終了した場合は <see cref="VecReturnCode.VEC_ERR_NONE"/>、
        /// 処理を中断する程の致命的なエラーがあった場合は、
        /// <see cref="VecReturnCode"/> のいずれかの値が格納されます。</returns>
        internal VecReturnCode GenerateDraData(string path, bool hasSizeLimit, out byte[] draData, out uint warnings)
        {
            // On any error return, draData stays null; warnings may still be set by the engine.
            draData = null;
            warnings = 0;

            // A missing file and a wrong extension throw InvalidOperationException rather than
            // returning an error code.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                throw new InvalidOperationException("DXF file not found. path = " + (path ?? string.Empty));
            }
            string ext = PathHelper.GetExtension(path);
            if (!LmFileType.DxfFile.IsValidExtension(ext)) {
                throw new InvalidOperationException("Invalid file extension. path = " + (path ?? string.Empty));
            }

            string modifiedPath = null;
            try {
                // When an older DXF version is re-encoded, conversion reads the temporary copy
                // instead of the original file.
                if (ResolveDxfFileEncoding(path, out modifiedPath)) {
                    path = modifiedPath;
                }

                using (VectorEngineUser.locker.Lock())
                using (VecLibWorkingMemory.Rent()) {
                    // The engine writes into a fixed buffer of 3145728 bytes and reports how many
                    // bytes it actually used.
                    byte[] draDataBuffer = new byte[DRA_MAX_SIZE];
                    VecReturnCode ret = VectorEngine.GenerateDraData(path, draDataBuffer, out int draDataBufferSize, out warnings);
                    if (ret == VecReturnCode.VEC_ERR_NONE) {
                        // With the legacy limit on, a result over 1048576 bytes is rejected. For
                        // example, a 1200000-byte result returns VEC_ERR_LOGO_DRA_SIZE and leaves
                        // draData null, while without the limit the same result succeeds.
                        if (hasSizeLimit && ExceedsLegacyDraDataSizeLimit(draDataBufferSize)) {
                            return VecReturnCode.VEC_ERR_LOGO_DRA_SIZE;
                        }
                        // The buffer is trimmed to the reported size, so draData's length is the
                        // DRA data length.
                        Array.Resize(ref draDataBuffer, draDataBufferSize);
                        draData = draDataBuffer;
                    }
                    return ret;
                }
            }
            finally {
                // The temporary copy is removed on every path, including exceptions. modifiedPath
                // is null when no copy was written.
                WinFileSystemHelper.DeleteFile(modifiedPath);
            }
        }

        /// <summary>
        /// バージョン3.0以前の <see cref="VectorEngineUtility.GenerateDraData"/> メソッドで発生していたサイズ検査を超えたものかを検査します。
        /// </summary>
        /// <param name="draSize">データ サイズ</param>
        /// <returns>true でサイズ上限を超えています。</returns>
        internal static bool ExceedsLegacyDraDataSizeLimit(int draSize)
        {
            // The comparison is strict: exactly 1048576 bytes passes, and 1048577 bytes exceeds
            // the limit.
            return draSize > VectorEngineUtility.DRA_LEGACY_SIZE;
        }

        /// <summary>
        /// 解析対象のファイルの DXF仕様 <c>AcadVer</c> の値が <c>AC1021</c> 未満である場合、ファイルのエンコーディングを判定して読み込み、一時ファイルへ書き出す。
        /// </summary>
        /// <param name="path">解析対象のファイル パス。</param>
        /// <param name="outPath">書き出した一時ファイルのパス。書き出さなかった場合は null。</param>
        /// <returns>一時ファイルへ書き出した場合は true、元ファイルのままでよい場合は false を返す。</returns>
        private static bool ResolveDxfFileEncoding(string path, out string outPath)
        {
            outPath = null;
            // An ASCII read is enough to find the version header and to let DxfHelper detect the
            // real encoding.
            string fileText = File.ReadAllText(path, EncodingBox.ASCII);
            if (string.IsNullOrEmpty(fileText)) {
                return false;
            }
            // Files whose version number is 1021 or higher are used as they are. For example, 1018
            // continues to the re-encoding below, while 1021 returns false.
            if (DxfHelper.GetAcadVer(fileText) >= 1021) {
                return false; // nothing to do.
            }
            System.Text.Encoding dxfEncoding = DxfHelper.DetermineEncoding(fileText);
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader reader = new StreamReader(stream, dxfEncoding)) {
                // The file is read a second time with the detected encoding, so the text is
                // decoded correctly.
                fileText = reader.ReadToEnd();
            }
            outPath = Path.GetTempFileName();
            using (FileStream stream = new FileStream(outPath, FileMode.Create, FileAccess.Write, FileShare.None))
            using (StreamWriter writer = new StreamWriter(stream)) {
                // StreamWriter created without an encoding writes UTF-8, so the temporary copy
                // holds the same text in UTF-8.
                writer.Write(fileText);
            }
            // true tells GenerateDraData to switch to outPath and later delete it.
            return true;
        }

        #endregion
    }
}
