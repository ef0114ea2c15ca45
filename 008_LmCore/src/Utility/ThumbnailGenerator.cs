/*
 * Builds preview images for marking resources: vector files, fonts, and DXF, HPGL, BMP and JPEG
 * logos, taken from registered resource files, original source files or already converted files.
 * Three public entry points dispatch on file type to private builders, and types they do not
 * handle get ThumbnailGenResult.NoResult. Most builders check the input path, copy the input into
 * a per-task temporary directory, build a LogoObject or TextObject, generate its vector inside a
 * MakeVectorContext, and render it on the 300 by 300 canvas through VectorHelper.GetThumbnail; a
 * finally block deletes the temporary directory even on early returns. DXF and HPGL originals
 * first go through a VecEx conversion with fixed parameters, while BMP and JPEG originals are
 * decoded straight to a bitmap.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using LmCore.MarkingData;
using LmVect;
using LmVect.LogoConv;

namespace LmCore.Utility
{
	/// <summary>
	/// サムネール生成します。
	/// </summary>
	public class ThumbnailGenerator
	{
		/// <summary>
		/// Created on the first GetInstance call and reused afterwards; the class keeps no
		/// per-instance state, so every caller shares the same stateless object.
		/// </summary>
		private static ThumbnailGenerator instance = null;

		/// <summary>フォントのサンプル文字列。</summary>
		static readonly private string SAMPLE_TEXT =
			"0123456789" + "\n" +
			"ABCDEFGHIJ" + "\n" +
			"KLMNOPQRST" + "\n" +
			"UVWXYZ" + "\n" +
			"abcdefghij" + "\n" +
			"klmnopqrst" + "\n" +
			"uvwxyz";

		/// <summary>サムネール生成先のキャンバスの大きさ。</summary>
		static private readonly Size CANVAS_SIZE = new Size(300, 300);

		/// <summary>
		/// 外部からのインスタンス化防止。
		/// </summary>
		[DebuggerStepThrough]
		private ThumbnailGenerator()
		{
		}

		/// <summary>
		/// ThumbnailGeneratorオブジェクトを取得します。
		/// </summary>
		[DebuggerStepThrough]
		public static ThumbnailGenerator GetInstance()
		{
			// The null-coalescing assignment creates the instance only while the field is still
			// null.
			return instance ?? (instance = new ThumbnailGenerator());
		}

		/// <summary>
		/// リソースファイルからサムネールを生成します。
		/// </summary>
		/// <param name="resourceFile">リソースファイル。</param>
		/// <returns>サムネール生成結果。</returns>
		/// <exception cref="System.ArgumentNullException">resourceFileがnull。</exception>
		public ThumbnailGenResult GenerateThumbnail(ResourceFile resourceFile, RootFile targetParent)
		{
			if (null == resourceFile) {
				throw new System.ArgumentNullException("resourceFile");
			}

			// Only the DXF, HPGL, BMP and JPEG branch uses targetParent, which is passed on to the
			// conversion parameter factory.
			switch (resourceFile.FileType) {
				case LmFileType.VecFile:
					return GenerateVecThumbnail(resourceFile);
				case LmFileType.FontFile:
					return GenerateFontThumbnail(resourceFile);
				case LmFileType.DxfFile:
				case LmFileType.HpglFile:
				case LmFileType.BmpFile:
				case LmFileType.JpegFile:
					return GenerateVecExThumbnail(resourceFile, targetParent);
				//現HPSやPNDは、空のサムネールを返す
				default:
					// Any other file type returns the shared NoResult value without touching the
					// file system.
					return ThumbnailGenResult.NoResult;
			}
		}

		/// <summary>
		/// オリジナルファイルからサムネールを生成します。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <returns>サムネール生成結果。</returns>
		/// <exception cref="System.ArgumentNullException">cnvParamがnull。</exception>
		public ThumbnailGenResult GenerateOriginalThumbnail(VecConvertParameter cnvParam)
		{
			if (null == cnvParam) {
				throw new System.ArgumentNullException("cnvParam");
			}

			// Unlike GenerateConvertedThumbnail, this routes each original type to its own builder
			// because DXF, HPGL and images need different conversion paths.
			switch (cnvParam.FileType) {
				case LogoFileType.DXF:
					return GenerateDxfOriginalThumbnail(cnvParam);
				case LogoFileType.HPGL:
					return GenerateHpglOriginalThumbnail(cnvParam);
				case LogoFileType.BMP:
				case LogoFileType.JPG:
					// BMP and JPEG share the image path, which decodes the file directly instead
					// of converting it to vector data.
					return GenerateBmpOriginalThumbnail(cnvParam);
				default:
					return ThumbnailGenResult.NoResult;
			}
		}

		/// <summary>
		/// 変換済みファイルからサムネールを生成します。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <returns>サムネール生成結果。</returns>
		public ThumbnailGenResult GenerateConvertedThumbnail(VecConvertParameter cnvParam)
		{
			// All four supported types use the same converted-file builder, which re-runs the
			// conversion from the original file.
			ThrowIf.Null(cnvParam, "cnvParam");

			switch (cnvParam.FileType) {
				case LogoFileType.DXF:
				case LogoFileType.HPGL:
				case LogoFileType.BMP:
				case LogoFileType.JPG:
					return GenerateVecExConvertedThumbnail(cnvParam);
				default:
					return ThumbnailGenResult.NoResult;
			}
		}

		/// <summary>
		/// ファイルの存在を確認します。
		/// ファイルが存在しない場合は確認結果にエラーメッセージを設定します。
		/// </summary>
		/// <param name="path">ファイルパス。</param>
		/// <param name="errorCode">無効なエラーコード。</param>
		/// <param name="key">無効なエラーコードのキー。</param>
		/// <returns>確認結果。</returns>
		private ThumbnailGenResult ValidateFilePath(string path, string errorCode, string key)
		{
			// An empty path is rejected before File.Exists is called, and either failure produces
			// a Failed result whose message is looked up from the given error code and resource
			// key.
			if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path)) {
				string errorMessage = StringHelper.GetErrorMessage(errorCode, key);
				return new ThumbnailGenResult(ThumbnailGenStatus.Failed) {ErrorMessage = errorMessage};
			}
			// On success the shared NoResult value is returned, and callers then proceed only when
			// its status is Succeeded.
			return ThumbnailGenResult.NoResult;
		}

		/// <summary>
		/// テンポラリ用ファイルを作成します。
		/// </summary>
		/// <param name="path">作成対象のファイルパス。</param>
		/// <param name="parentDir">格納先となる親ディレクトリのパス。</param>
		/// <returns>作成したファイルパス。</returns>
		private string CreateTempFile(string path, string parentDir)
		{
			// The copy keeps the source extension, so later steps that infer the type from the
			// extension still work.
			string extension = PathHelper.GetExtension(path);
			string newFilename = CreateTempFileName(extension);
			string tempFilepath = Path.Combine(parentDir, newFilename);
			// Copying is skipped when the source already is the temp path or does not exist; in
			// the second case the returned path refers to no file.
			if (!PathHelper.PathEquals(path, tempFilepath) && File.Exists(path)) {
				WinFileSystemHelper.Copy(path, tempFilepath, true);
			}
			// Attributes are cleared so that the later directory delete and any rewriting of the
			// copy are not blocked by a read-only or hidden file.
			WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(tempFilepath);
			return tempFilepath;
		}

		/// <summary>
		/// テンポラリ用ファイルの名前を作成します。
		/// </summary>
		/// <param name="extension">拡張子。</param>
		/// <returns>ファイル名</returns>
		private string CreateTempFileName(string extension)
		{
			// The name depends only on the extension, so two temp files with the same extension in
			// one directory receive the same name.
			return LmData.Properties.Constants.Default.SystemFileNamePrefix + LmData.Properties.Constants.Default.TempFileNameThumbnail + extension;
		}

		/// <summary>
		/// VECを生成します。
		/// </summary>
		/// <param name="thumbObj">サムネールを生成するオブジェクト</param>
		/// <param name="trueDataResourceKey">アプリケーション全体で共通な、データの識別キー。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateVector(LogoObject thumbObj, string trueDataResourceKey)
		{
			// The vector is built while the MakeVectorContext is alive, and the using block
			// disposes it even if MakeVector throws.
			using (new MakeVectorContext()) {
				VectorHelper.MakeVector(thumbObj, trueDataResourceKey);
			}

			// Errors are read from the object after the context is closed; MakeVector itself
			// returns nothing here.
			return CreateGenerateVectorResult(thumbObj);
		}

		/// <summary>
		/// 文字のVECを生成します。
		/// </summary>
		/// <param name="thumbObj">サムネールを生成するオブジェクト</param>
		/// <param name="fontBytes">フォント情報。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateVector(MarkingObjectBase thumbObj, IndexedFontBytes fontBytes)
		{
			using (new MakeVectorContext()) {
				VectorHelper.MakeVector(thumbObj, fontBytes);
			}

			return CreateGenerateVectorResult(thumbObj);
		}

		/// <summary>
		/// VECの生成結果を作成します。
		/// </summary>
		/// <param name="thumbObj">サムネールを生成するオブジェクト</param>
		/// <returns>VECの生成結果。</returns>
		private ThumbnailGenResult CreateGenerateVectorResult(MarkingObjectBase thumbObj)
		{
			// An error recorded on the object is checked first; a font load failure reported by
			// VectorHelper is also treated as Failed and carries the same Error text.
			if (thumbObj.HasError) {
				return new ThumbnailGenResult(ThumbnailGenStatus.Failed) {ErrorMessage = thumbObj.Error};
			}
			else if(VectorHelper.IsFontLoadFailed(thumbObj)){
				return new ThumbnailGenResult(ThumbnailGenStatus.Failed) {ErrorMessage = thumbObj.Error};
			}

			// No error yields NoResult, which callers take as permission to continue to rendering.
			return ThumbnailGenResult.NoResult;
		}

		/// <summary>
		/// サムネールを生成します。
		/// </summary>
		/// <param name="thumbObj">サムネールを生成するオブジェクト。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateThumbnail(MarkingObjectBase thumbObj)
		{
			// Rendering always targets CANVAS_SIZE, so every vector thumbnail is drawn on the same
			// 300 by 300 canvas.
			var thumbnail = VectorHelper.GetThumbnail(thumbObj, CANVAS_SIZE);
			return new ThumbnailGenResult(ThumbnailGenStatus.Succeeded) {Thumbnail = thumbnail};
		}

		/// <summary>
		/// FNTファイルのサムネールを生成します。
		/// </summary>
		/// <param name="resourceFile">フォントファイルの情報を表すオブジェクト。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateFontThumbnail(ResourceFile resourceFile)
		{
			string resourcePath = resourceFile.InnerFilepath;

			// The font is read from InnerFilepath, not Filepath, and a missing file is reported
			// with code E2601 rather than the E2031 used for logo files.
			ThumbnailGenResult result = ValidateFilePath(resourcePath, "E2601", resourceFile.Key);
			if (ThumbnailGenStatus.Succeeded != result.Status) {
				return result;
			}

			ISharedEditingContextProvider provider = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
			// When no machine model is currently selected, the first supported machine's
			// parameters are used, so font previews can be generated without an open editing
			// context.
			MachineParameters machineParams = !string.IsNullOrEmpty(provider.GetCurrentMachineModelName()) ? provider.GetCurrentMachineParameters() : MachineParameterProvider.GetInstance().GetSupportedMachines().First();

			// Each font preview uses its own temp directory ID, separate from the one used for
			// vector previews.
			string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.FontThumbnailMake);
			try {
				string tempResourcePath = CreateTempFile(resourcePath, tempDirPath);

				// The slot number derived from the resource key drives both the text object's Font
				// and the font table entry set below.
				int slotNumber = FontSlot.ConvertToSlotNumber(resourceFile.Key);

				TextObject thumbObj = null;
				// The text object is created under the chosen machine parameters because its sizes
				// go through CoordinateConverter.ToWorldDistance.
				using (new MachineParameterContext(machineParams)) {
					thumbObj = this.CreateFontThumbnailObject(slotNumber);
				}

				// The font table is built from IndexedFontBytes.Current, and then the slot is
				// pointed at the temp copy so the preview reads the file being previewed.
				IndexedFontBytes fontBytes = new IndexedFontBytes(IndexedFontBytes.Current);
				fontBytes.SetItem(slotNumber, tempResourcePath);

				// The character list is read from that same font table, so the preview shows only
				// characters the font reports.
				IList<uint> charList = VectorHelper.GetFontCharList(slotNumber, fontBytes);
				thumbObj.Data = this.CreateFontPreviewText(slotNumber, charList);

				// Vector generation runs under the same machine parameters as object creation, so
				// sizes and coordinates agree.
				using (new MachineParameterContext(machineParams)) {
					var makeVectorResult = GenerateVector(thumbObj, fontBytes);
					if (ThumbnailGenStatus.Succeeded != makeVectorResult.Status) {
						return makeVectorResult;
					}
				}

				return GenerateThumbnail(thumbObj);

			} finally {
				// Runs on every path, including early returns and exceptions, so the temp font
				// copy never outlives the call.
				WinFileSystemHelper.DeleteDirectory(tempDirPath);
			}
		}

		/// <summary>
		/// フォントのサムネール生成用のオブジェクトを生成します。
		/// </summary>
		/// <param name="slotNumber">フォントのスロット番号。</param>
		/// <returns>フォントのサムネール生成用のオブジェクト。</returns>
		private TextObject CreateFontThumbnailObject(int slotNumber)
		{
			// One text cell is a tenth of the canvas width: 300 / 10 = 30 canvas units, converted
			// to world distance.
			int textSize = CoordinateConverter.ToWorldDistance(Convert.ToInt32(CANVAS_SIZE.Width) / 10);
			// Glyphs use 90 percent of the cell; for example a 1000 unit cell gives 900, which
			// leaves a gap between neighboring characters and lines.
			int fontSize = (int)(textSize * 0.9);

			// PositionY is set to minus one cell so the first line starts one text line below the
			// origin.
			return new TextObject() {
				CharInterval = textSize,
				LineInterval = textSize,
				CharHeight = fontSize,
				CharWidth = fontSize,
				PositionX = 0,
				PositionY = -textSize,
				Font = slotNumber,
			};
		}

		/// <summary>
		/// フォントのプレビューに使用するテキストを生成します。
		/// </summary>
		/// <param name="slotNumber">フォントのスロット番号。</param>
		/// <param name="charList">プレビューに使用する文字リスト。</param>
		/// <returns>プレビューに使用するテキスト。</returns>
		private string CreateFontPreviewText(int slotNumber, IList<uint> charList)
		{
			// A null list yields empty text, so the preview renders no characters instead of
			// throwing.
			if (null == charList) {
				return string.Empty;
			}

			// Slots that FontSlot reports as original fonts always show the fixed alphanumeric
			// SAMPLE_TEXT, whatever the list holds.
			if (FontSlot.IsOriginalFont(slotNumber)) {
				return SAMPLE_TEXT;
			}

			StringBuilder sampleText = new StringBuilder();

			int listCount = charList.Count;
			int displayLength = 100;
			// At most 100 characters are shown; a list of 25 gives lines of 10, 10 and 5
			// characters.
			for (int i = 0; i < displayLength && i < listCount; ++i) {
				sampleText = sampleText.Append((char)charList[i]);
				// A line break follows every tenth character, at i = 9, 19 and so on, which makes
				// up to ten rows of ten.
				if (0 == (i + 1) % 10) {
					sampleText = sampleText.Append(System.Environment.NewLine);
				}
			}
			return sampleText.ToString();
		}

		/// <summary>
		/// VECファイルのサムネールを生成します。
		/// </summary>
		/// <param name="resourceFile">ロゴオブジェクトに渡すファイルパス。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateVecThumbnail(ResourceFile resourceFile)
		{
			string resourcePath = resourceFile.Filepath;

			// VEC files are read from Filepath and reported with E2031 when missing.
			ThumbnailGenResult result = ValidateFilePath(resourcePath, "E2031", resourceFile.Key);
			if (ThumbnailGenStatus.Succeeded != result.Status) {
				return result;
			}

			string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.VecThumbnailMake);
			try {
				// The engine reads the temp copy, so the registered file is never opened by the
				// vector builder.
				string tempResourcePath = CreateTempFile(resourcePath, tempDirPath);

				LogoObject thumbObj = new LogoObject();
				thumbObj.SetFileType(LogoFileType.VEC);
				thumbObj.SetVecFilePath(tempResourcePath);
				// Marking the parameters as fixed means the VEC file's own conversion settings are
				// used as they are.
				thumbObj.SetIsFixedVecConvertParameter(true);
				var makeVectorResult = GenerateVector(thumbObj, resourceFile.Key);

				if (ThumbnailGenStatus.Succeeded != makeVectorResult.Status) {
					return makeVectorResult;
				}


				return GenerateThumbnail(thumbObj);

			} finally {
				WinFileSystemHelper.DeleteDirectory(tempDirPath);
			}
		}

		/// <summary>
		/// VECExファイルのサムネールを生成します。
		/// </summary>
		/// <param name="resourceFile">ロゴオブジェクトに渡すファイルパス。</param>
		/// <param name="targetParent">サムネール生成対象のルートファイル。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateVecExThumbnail(ResourceFile resourceFile, RootFile targetParent)
		{
			string resourcePath = resourceFile.Filepath;
			string intermediateResourcePath = resourceFile.InnerFilepath;

			// Both the source file and its intermediate file must exist; the first missing one
			// decides the error returned.
			ThumbnailGenResult resourceResult = ValidateFilePath(resourcePath, "E2031", resourceFile.Key);
			if (resourceResult.Status != ThumbnailGenStatus.Succeeded) {
				return resourceResult;
			}
			ThumbnailGenResult intermediateResult = ValidateFilePath(intermediateResourcePath, "E2031", resourceFile.Key);
			if (intermediateResult.Status != ThumbnailGenStatus.Succeeded) {
				return intermediateResult;
			}

			string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.VecThumbnailMake);
			try {
				// Both files go into the same temp directory, and both are removed by the finally
				// block.
				string tempResourcePath = this.CreateTempFile(resourcePath, tempDirPath);
				string tempIntermediateResourcePath = this.CreateTempFile(intermediateResourcePath, tempDirPath);

                // The factory may return null, in which case NoResult is returned; the parameter
                // object is disposed after either thumbnail call completes.
                using (VecConvertParameter cnvParam = VecConvertParameterFactory.GetInstance().Create(tempResourcePath, tempIntermediateResourcePath, resourceFile, targetParent, FunctionLimitChecker.Current)) {
                    if (null != cnvParam) {
                        // Resolved fixed parameters, or the absence of intermediate data, send the
                        // file down the preset path, which renders the converted file named by the
                        // parameter.
                        if (cnvParam.IsFixedVecConvertParameterResolved || !cnvParam.HasIntermediateData) {
                            return GeneratePresetThumbnail(cnvParam);
                        }
                        else {
                            // Otherwise the intermediate copy is rendered as DRA data using the
                            // parameter's DXF layer list and resource key.
                            return GenerateDraThumbnail(tempIntermediateResourcePath, cnvParam.DxfLayers, cnvParam.DataResourceKey);
                        }
                    }
                    return ThumbnailGenResult.NoResult;
                }
			} finally {
				WinFileSystemHelper.DeleteDirectory(tempDirPath);
			}
		}

		/// <summary>
		/// 変換済みのVECExファイルからサムネールを生成します。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateVecExConvertedThumbnail(VecConvertParameter cnvParam)
		{
			string originalResourcePath = cnvParam.OriginalFilePath;

			ThumbnailGenResult result = ValidateFilePath(originalResourcePath, "E2031", cnvParam.DataResourceKey);
			if (ThumbnailGenStatus.Succeeded != result.Status) {
				return result;
			}

			string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.VecThumbnailMake);
			try {
				string tempOriginalResourcePath = this.CreateTempFile(originalResourcePath, tempDirPath);

				// A clone is changed instead of the caller's parameter, so the caller's paths stay
				// as they were.
				using (VecConvertParameter convertParam = cnvParam.CreateClone<VecConvertParameter>()) {
					convertParam.OriginalFilePath = tempOriginalResourcePath;
					// Clearing ConvertedFilePath stops GenerateConvertedThumbnailCore from
					// deleting the caller's real converted file, which it removes whenever that
					// path is set.
					convertParam.ConvertedFilePath = string.Empty;

					// The behavior check reads the caller's parameter, and the finally block still
					// removes the temp directory when it throws.
					if (VecConvertBehavior.Default == cnvParam.CnvBehavior) {
						throw new System.InvalidOperationException("Can't call when CnvBehavior is Default.");
					}

					// needsRetry is false here, while the original-file paths pass true.
					return this.GenerateConvertedThumbnailCore(convertParam, false, cnvParam.DataResourceKey);
				}
			} finally {
				WinFileSystemHelper.DeleteDirectory(tempDirPath);
			}
		}

		/// <summary>
		/// DXFのオリジナルファイルからサムネールを生成します。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateDxfOriginalThumbnail(VecConvertParameter cnvParam)
		{
			string originalFilePath = cnvParam.OriginalFilePath;
			string convertedFilePath = cnvParam.ConvertedFilePath;

			ThumbnailGenResult result = ValidateFilePath(originalFilePath, "E2031", cnvParam.DataResourceKey);
			if (ThumbnailGenStatus.Succeeded != result.Status) {
				return result;
			}

			string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.VecThumbnailMake);
			try {

				// Existing intermediate data is preferred: the converted file is copied to temp
				// and rendered as DRA without any conversion.
				if (cnvParam.HasIntermediateData) {
					string tempConvertedFilePath = CreateTempFile(convertedFilePath, tempDirPath);
					return GenerateDraThumbnail(tempConvertedFilePath, cnvParam.DxfLayers, cnvParam.DataResourceKey);
				}
				else if (cnvParam.IsGeneratableIntermediateData) {
					// The temp target name uses the extension of the DXF file type, so the
					// composer writes a file whose extension matches the type.
					string newFilename = CreateTempFileName(LmFileTypeExtention.GetFileExtension(LogoFileTypeExtention.ToLmFileType(cnvParam.FileType), true));
					//テンポラリディレクトリに、拡張子をつけた生成先ファイルをつくる。
					string tempConvertedFilePath = Path.Combine(tempDirPath, newFilename);

					VectorEngineUtility vectorEngine = new VectorEngineUtility();

					uint warninigCode;
					byte[] draData = null;
					// DRA generation reads the original path directly, not a temp copy, and
					// honours the intermediate size limit from the parameter.
					VecReturnCode generateDraResult = vectorEngine.GenerateDraData(originalFilePath, cnvParam.HasIntermediateDataSizeLimit, out draData, out warninigCode);
					// Warnings are written back to the caller's parameter, so they remain visible
					// after the call returns.
					cnvParam.ConvertWarnings = warninigCode;
					// Failed generation throws InvalidOperationException instead of returning a
					// Failed result, so callers are expected to check beforehand that this
					// conversion can succeed.
					if (VecReturnCode.OK != generateDraResult) {
						throw new System.InvalidOperationException("CanUpgradeVecExFileを無視して呼び出した。");
					}

					// The coordinate range check is applied to the generated bytes and, on
					// failure, throws in the same way as generation.
					VecReturnCode validaionResult = vectorEngine.ValidateCoordinateRange(draData);
					if (VecReturnCode.OK != validaionResult) {
						throw new System.InvalidOperationException("CanUpgradeVecExFileを無視して呼び出した。");
					}

					using (VecConvertParameter param = cnvParam.CreateClone<VecConvertParameter>()) {
						param.ConvertedFilePath = tempConvertedFilePath;
						// The file is saved from a clone whose ConvertedFilePath points into temp;
						// the first buffer is empty with length 0, and null DRA data is saved as
						// an empty array.
						VecExFile.GetComposer().Save(param, new byte[0], 0, draData ?? new byte[0], false);
					}

					return GenerateDraThumbnail(tempConvertedFilePath, cnvParam.DxfLayers, cnvParam.DataResourceKey);
				}
				else {
					// With no intermediate data that could be generated, the original is converted
					// afresh with default parameters.
					string tempOriginalFilePath = CreateTempFile(originalFilePath, tempDirPath);

					// Default parameters keep the caller's root file, and the fixed settings below
					// then override the conversion values.
					using (VecConvertParameter param = VecConvertParameterFactory.GetInstance().CreateDefault(tempOriginalFilePath, cnvParam.RelatedRootFile, FunctionLimitChecker.Current)) {
						this.SetFixedVecConvertParameter(param);
						return this.GenerateConvertedThumbnailCore(param, true, cnvParam.DataResourceKey);
					}
				}
			} finally {
				WinFileSystemHelper.DeleteDirectory(tempDirPath);
			}
		}

		/// <summary>
		/// HPGLのオリジナルファイルからサムネールを生成します。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateHpglOriginalThumbnail(VecConvertParameter cnvParam)
		{
			string originalResourcePath = cnvParam.OriginalFilePath;

			ThumbnailGenResult result = ValidateFilePath(originalResourcePath, "E2031", cnvParam.DataResourceKey);
			if (ThumbnailGenStatus.Succeeded != result.Status) {
				return result;
			}

			string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.VecThumbnailMake);
			try {
				string tempOriginalResourcePath = CreateTempFile(originalResourcePath, tempDirPath);

				// HPGL defaults are created without a root file or limit checker, unlike the DXF
				// fallback.
				using (VecConvertParameter param = VecConvertParameterFactory.GetInstance().CreateDefault(tempOriginalResourcePath, null, null)) {
					this.SetFixedVecConvertParameter(param);
					// needsRetry is true, so the conversion may retry after a first failure.
					return this.GenerateConvertedThumbnailCore(param, true, cnvParam.DataResourceKey);
				}

			} finally {
				WinFileSystemHelper.DeleteDirectory(tempDirPath);
			}
		}

		/// <summary>
		/// BMPのオリジナルファイルからサムネールを生成します。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateBmpOriginalThumbnail(VecConvertParameter cnvParam)
		{
			string originalFilePath = cnvParam.OriginalFilePath;

			ThumbnailGenResult result = ValidateFilePath(originalFilePath, "E2031", cnvParam.DataResourceKey);
			if (ThumbnailGenStatus.Succeeded != result.Status) {
				return result;
			}

			string tempDirPath = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.VecThumbnailMake);

			try {
				string tempOriginalFilePath = CreateTempFile(originalFilePath, tempDirPath);

				// A null image means the file is empty or has no usable frame, which is reported
				// as NoResult rather than Failed.
				BitmapImage thumbnailImage = GenerateResizedBmpThumbnail(tempOriginalFilePath);
				if (null == thumbnailImage) {
					return ThumbnailGenResult.NoResult;
				}

				return new ThumbnailGenResult(ThumbnailGenStatus.Succeeded) {
					Thumbnail = thumbnailImage,
				};
			} catch {
				// Any exception while copying or decoding, including a decoder rejecting the file
				// format, is turned into NoResult; the finally block still deletes the temp
				// directory.
				return ThumbnailGenResult.NoResult;
			} finally {
				WinFileSystemHelper.DeleteDirectory(tempDirPath);
			}
		}

		/// <summary>
		/// 画像ファイルから一定サイズに縮小されたサムネールを生成します。
		/// </summary>
		/// <param name="path">画像を含むファイルパス。</param>
		/// <returns>生成されたサムネール。</returns>
		private static BitmapImage GenerateResizedBmpThumbnail(string path)
		{
			// ビットマップデコードに失敗する問題に対応するため制限を追加
			int height = 0;
			int width = 0;
			using (FileStream stream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
				// A zero-length file is rejected before the decoder is built.
				if (0 >= stream.Length) {
					return null;
				}
				// The BMP decoder is used only to read the first frame's pixel size; the image is
				// decoded again below with a size limit.
				BmpBitmapDecoder decoder = new BmpBitmapDecoder(stream, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.Default);
				BitmapFrame frame = decoder.Frames.ElementAtOrDefault(0);
				height = null != frame ? frame.PixelHeight : 0;
				width = null != frame ? frame.PixelWidth : 0;
				// A missing frame or a zero dimension gives null, so BitmapImage is never asked to
				// decode an unusable image.
				if (0 >= height || 0 >= width) {
					return null;
				}
			}

			var bmpImage = new BitmapImage();
			bmpImage.BeginInit();
			const int MAXSIZE = 400;
			// Only the longer side is limited, and setting one decode dimension makes WPF keep the
			// aspect ratio; for example 1200 by 800 decodes at 400 by about 267, and 300 by 200
			// keeps its size.
			if (height > width) {
				bmpImage.DecodePixelHeight = height > MAXSIZE ? MAXSIZE : height;
			}
			else {
				bmpImage.DecodePixelWidth = width > MAXSIZE ? MAXSIZE : width;
			}
			bmpImage.UriSource = new Uri(path);
			// OnLoad reads the whole image during EndInit, so the bitmap no longer needs the temp
			// file when the directory is deleted.
			bmpImage.CacheOption = BitmapCacheOption.OnLoad;
			bmpImage.EndInit();
			// Freezing makes the bitmap immutable, so it can be handed to other threads such as
			// the UI.
			bmpImage.Freeze();
			return bmpImage;
		}

		/// <summary>
		/// プリセットパラメータから変換したVECExファイルのサムネールを生成します。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GeneratePresetThumbnail(VecConvertParameter cnvParam)
		{
			LogoObject thumbObj = new LogoObject();
			thumbObj.SetFileType(cnvParam.FileType);
			thumbObj.SetVecFilePath(cnvParam.ConvertedFilePath);
			// Preset thumbnails render the converted file with its fixed conversion settings; the
			// file type comes from the parameter.
			thumbObj.SetIsFixedVecConvertParameter(true);
			var makeVectorResult = GenerateVector(thumbObj, cnvParam.DataResourceKey);

			if (ThumbnailGenStatus.Succeeded != makeVectorResult.Status) {
				return makeVectorResult;
			}

			return GenerateThumbnail(thumbObj);
		}

		/// <summary>
		/// DRAデータからVECExファイルのサムネールを生成します。
		/// </summary>
		/// <param name="convertedFilePath">変換済みファイルのパス。</param>
		/// <param name="refLayers">参照するレイヤー。</param>
		/// <param name="trueDataResourceKey">アプリケーション全体で共通な、データの識別キー。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateDraThumbnail(string convertedFilePath, List<DxfLayer> refLayers, string trueDataResourceKey)
		{
			LogoObject thumbObj = new LogoObject();
			thumbObj.SetFileType(LogoFileType.DXF);
			thumbObj.SetVecFilePath(convertedFilePath);
			// Zero width and height together with non-fixed parameters let the vector engine
			// choose the size; 1000 is the fill pitch used when no size can be read.
			thumbObj.Width = 0;
			thumbObj.Height = 0;
			thumbObj.FillPitch = 1000;
			thumbObj.SetIsFixedVecConvertParameter(false);

			//すべてのレイヤーを表示するようにする
			List<DxfLayer> dxfLayers = refLayers.CopyLayers().ToggleAll(true).ToList();
			// The layer list given to the object comes from CopyLayers and has every layer
			// switched on, so hidden layers also appear in the thumbnail.
			thumbObj.SetDxfLayers(dxfLayers);

			byte[] draData = VecExFile.GetDecomposer().GetDraData(convertedFilePath);
			VectorEngineUtility vectorEngine = new VectorEngineUtility();
			if (null != draData) {
				int maxPosition, minPosition;
				// When the DRA bytes give an original size, the fill pitch follows the minimum
				// position through GetFillPitch; otherwise it stays at 1000.
				if (VecReturnCode.OK == vectorEngine.GetDxfOriginalSize(draData, out maxPosition, out minPosition)) {
					thumbObj.FillPitch = GetFillPitch(minPosition);
				}
			}

			var makeVectorResult = GenerateVector(thumbObj, trueDataResourceKey);

			if (ThumbnailGenStatus.Succeeded != makeVectorResult.Status) {
				// A DRA-resolvable failure still leaves something drawable, so the thumbnail is
				// rendered despite the failed status.
				if (VectorHelper.IsDraResolvableFailed(thumbObj)) {
					return GenerateThumbnail(thumbObj);
				}
				else if (VectorHelper.IsCoordinateRangeFailed(thumbObj)) {
					var reducedVectorResult = GenerateReducedVector(thumbObj, trueDataResourceKey);
					if (ThumbnailGenStatus.Succeeded != reducedVectorResult.Status) {
						return reducedVectorResult;
					}
				}
				else {
					// Any other failure is returned as it is, with no thumbnail.
					return makeVectorResult;
				}
			}

			return GenerateThumbnail(thumbObj);
		}

		/// <summary>
		/// 縮小されたVECを生成します。
		/// </summary>
		/// <param name="thumbObj">サムネールを生成するオブジェクト。</param>
		/// <param name="trueDataResourceKey">アプリケーション全体で共通な、データの識別キー。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateReducedVector(LogoObject thumbObj, string trueDataResourceKey)
		{
			int xUpper, yUpper, xLower, yLower;
			// The bounds come from the vector built by the failed attempt, so this must run after
			// GenerateVector.
			thumbObj.Vector.GetXYMinMax(out xUpper, out yUpper, out xLower, out yLower);

			double width = (double)xUpper - (double)xLower;
			double height = (double)yUpper - (double)yLower;

			// The longer side is set to 100000 and the aspect locked to it; for example 300 by 200
			// sets AspectRatio WIDTH and Width 100000.
			if (height < width) {
				thumbObj.AspectRatio = AspectRatioType.WIDTH;
				thumbObj.Width = 100000;
			}
			else if (width < height) {
				thumbObj.AspectRatio = AspectRatioType.HEIGHT;
				thumbObj.Height = 100000;
			}
			else if (Math.Abs(width - height) < 0.1) {
				thumbObj.AspectRatio = AspectRatioType.FREE;
				thumbObj.Width = 100000;
				thumbObj.Height = 100000;
			}

			// The vector is rebuilt with the new size, and its result replaces the earlier
			// failure.
			return this.GenerateVector(thumbObj, trueDataResourceKey);
		}

		/// <summary>
		/// 変換対象オブジェクトに基づいて、サムネール画像の生成を行います。
		/// </summary>
		/// <param name="cnvParam">変換パラメータ。</param>
		/// <param name="needsRetry">失敗時にリトライする必要があるかどうか。</param>
		/// <param name="trueDataResourceKey">アプリケーション全体で共通な、データの識別キー。</param>
		/// <returns>生成結果。</returns>
		private ThumbnailGenResult GenerateConvertedThumbnailCore(VecConvertParameter cnvParam, bool needsRetry, string trueDataResourceKey)
		{
			// A converted file left by a previous run is deleted and the path cleared, so the
			// conversion writes a fresh file.
			if (!string.IsNullOrEmpty(cnvParam.ConvertedFilePath)) {
				WinFileSystemHelper.DeleteFile(cnvParam.ConvertedFilePath);
				cnvParam.ConvertedFilePath = string.Empty;
			}
			// Saving as a VEC file is forced so the conversion produces vector data that the
			// LogoObject below can load.
			cnvParam.IsAllowedSaveAsVecFile = true;
			cnvParam.IsSaveAsVecFile = true;
			// needsRetry is passed through to the conversion.
			MultiCnvResult cnvResult = VecExConversion.GetInstance().GenerateConvertedFileWithVecData(cnvParam, needsRetry);

			ThumbnailGenResult result = this.CreateResultFrom(cnvResult);
			// Warning results also get a thumbnail and keep their status and message; only Failed
			// skips rendering.
			if (ThumbnailGenStatus.Failed != result.Status) {
				LogoObject thumbObj = new LogoObject();
				thumbObj.SetFileType(cnvParam.FileType);
				thumbObj.SetVecFilePath(cnvParam.ConvertedFilePath);
				thumbObj.SetIsFixedVecConvertParameter(true);
				// SetTo copies the conversion settings onto the object before its vector is built.
				cnvParam.SetTo(thumbObj, false);
				var makeVectorResult = GenerateVector(thumbObj, trueDataResourceKey);
				if (ThumbnailGenStatus.Succeeded != makeVectorResult.Status) {
					return makeVectorResult;
				}
				var makeThumbnailResult = GenerateThumbnail(thumbObj);
				// Only the image is taken from the render, so a Warning status and its message
				// survive; a vector failure instead replaces the whole result.
				result.Thumbnail = makeThumbnailResult.Thumbnail;
			}

			return result;
		}

		/// <summary>
		/// 画像変換パメータを固定にします。
		/// VECファイルのサムネールを作るのと同じ条件で、画像変換を行います。
		/// </summary>
		/// <param name="cnvParam"></param>
		private void SetFixedVecConvertParameter(VecConvertParameter cnvParam)
		{
			// The current machine's marking area size and pixel count are used, so the conversion
			// matches the machine being edited.
			var machinePram = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();

			cnvParam.WorkAreaSize = machinePram.MarkingAreaSize;
			cnvParam.WorkAreaPixel = machinePram.MarkingPixel;
			cnvParam.Width = 0;
			cnvParam.Height = 0;
			cnvParam.OffsetX = 0;
			cnvParam.OffsetY = 0;
			cnvParam.OffsetAngle = 0;
			cnvParam.Origin = BasePosition.BottomLeft;
			cnvParam.AspectRatio = AspectRatioType.None;
			cnvParam.Optimize = OptimumOrderType.None;
			cnvParam.FillPitch = 1000;
			cnvParam.FillDirection = FillDirectionType.OneWay;
			// Clearing the layer list and fixing size, offset, origin, fill, resolution 96 and
			// threshold 128 make every original-file thumbnail convert under the same conditions.
			cnvParam.DxfLayers.Clear();
			cnvParam.InputMode = InputModeType.B256;
			cnvParam.Resolution = 96;
			cnvParam.Threshold = 128;
			cnvParam.Invert = false;
			cnvParam.Antialias = false;
		}

		/// <summary>
		/// VecExConversionの結果から、サムネール生成結果を作成します。
		/// </summary>
		/// <param name="cnvResult">VecExConversionの結果</param>
		/// <returns>サムネール生成結果。</returns>
		private ThumbnailGenResult CreateResultFrom(MultiCnvResult cnvResult)
		{
			// Success maps to Succeeded; a failure maps to Warning when the conversion reports it
			// as ignorable, and to Failed otherwise.
			ThumbnailGenStatus status = ThumbnailGenStatus.Succeeded;
			if (!cnvResult.IsSucceeded) {
				status = ThumbnailGenStatus.Failed;
				if (cnvResult.IsIgnorableError) {
					status = ThumbnailGenStatus.Warning;
				}
			}

			// FirstError is copied in every case, so a Warning result still carries its message.
			return new ThumbnailGenResult(status) { ErrorMessage = cnvResult.FirstError };
		}

		/// <summary>
		/// オリジナルファイルから生成したDRAデータのサムネール生成に使用する塗りつぶしピッチを取得します。
		/// </summary>
		/// <param name="height">DRAデータから取得した原寸の高さ。</param>
		/// <returns>塗りつぶしピッチ</returns>
		private int GetFillPitch(int height)
		{
			// Values below 100 give a pitch of 10; for example 50 gives 10 and a negative value
			// also gives 10.
			if (100 > height) {
				return 10;
			}
			else if (100 <= height && 10000 >= height) {
				// Values from 100 to 10000 give a tenth of the value, so 5000 gives 500 and 100
				// gives 10.
				return height / 10;
			}

			// Values above 10000 are capped at 1000, so 20000 gives 1000.
			return 1000;
		}

	}
}
