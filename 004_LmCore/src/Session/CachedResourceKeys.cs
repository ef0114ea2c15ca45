using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

using model = LmData.Properties.Constants;

namespace LmCore.Session
{
	/// <summary>
	/// LMファイル内で使用されているリソースの一覧を保持する
	/// </summary>
	public class CachedResourceKeys
	{
		/// <summary>
		/// -1 marks a set with no storage: Initialize allocates the lists only for other numbers,
		/// and IsEmpty always reports true for it.
		/// </summary>
		private static readonly int InvalidFileNo = -1;
		private static readonly int CapacityOfLogos = model.Default.MarkingObjectCountMax;
		/// <summary>
		/// One bit per font slot number; AddFontKey and ContainsKey reject numbers outside 0 to
		/// Count-1.
		/// </summary>
		private static readonly int CapacityOfFonts = FontSlot.GetSlotNumbers(onlyOriginalFont: false).Count();

		private int _fileNo;
		private List<string> _referencedLogos;
		private BitArray _referencedFonts;
        
        #region Constructor

        /// <summary>
        /// Initializes an instance of the CachedResourceKeys class.
        /// </summary>
        public CachedResourceKeys()
            : this(InvalidFileNo)
		{
		}

        /// <summary>
        /// Initializes an instance of the CachedResourceKeys class.
        /// </summary>
		/// <param name="fileNo">ロゴファイル参照セットに関連づけるロゴファイル番号</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", 
            "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public CachedResourceKeys(int fileNo)
		{
			this.Initialize(fileNo);
		}

		/// <summary>
		/// Initializes an instance of the CachedResourceKeys class.
		/// </summary>
		/// <param name="keys">コピー先のリソースキー</param>
		public CachedResourceKeys(CachedResourceKeys keys)
			: this(InvalidFileNo)
		{
			// A null source, or one at -1, leaves this copy at -1, with both collections null.
			if (keys != null && CachedResourceKeys.InvalidFileNo != keys.FileNo) {
				// Runs again with the source number so the logo list and font bits exist before
				// they are filled from the source.
				this.Initialize(keys.FileNo);

				foreach (var logo in keys._referencedLogos) {
					this._referencedLogos.Add(logo);
				}

				// BitArray.Or needs equal lengths; both arrays were built with CapacityOfFonts
				// bits, and this one starts all false.
				this._referencedFonts.Or(keys._referencedFonts);
			}
		}
        #endregion

        #region Properties
		
		internal int FileNo {
			get {
				return this._fileNo;
			}
		}

		/// <summary>
		/// True for -1, for missing storage, or when no logo key is stored and no font bit is set.
		/// </summary>
		internal bool IsEmpty {
			get {
				if (CachedResourceKeys.InvalidFileNo == this.FileNo) {
					return true;
				}

				if (this._referencedLogos == null && this._referencedFonts == null) {
					return true;
				}

				if (this._referencedLogos != null && 0 < this._referencedLogos.Count) {
					return false;
				}

				if (this._referencedFonts != null) {
					foreach (bool isFoundFont in this._referencedFonts) {
						if (isFoundFont) {
							return false;
						}
					}
				}

				return true;
			}
		}

        #endregion

        #region Method

		/// <summary>
        /// 指定したマーキングファイルで使用されているロゴファイル一覧を参照可能な形式で生成する。
        /// </summary>
        /// <param name="file">ロゴファイル参照セットを生成するのに使用されるマーキングファイル。</param>
        /// <param name="fileNo">ロゴファイル参照セットに関連づけられるマーキングファイル番号。</param>
        /// <returns>
        /// 指定したマーキングファイルで使用されているロゴファイルを特定するのに必要なロゴファイル番号の一覧。
        /// </returns>
        internal static CachedResourceKeys Create(MarkingFile file, int fileNo)
        {
            ThrowIf.Null(file, "file");

            var keys = new CachedResourceKeys(fileNo);
            // Rules per object: logos give their data key, and DXF logos also give a font key;
            // TrueType gives only a data key; barcodes give a font key only with human-readable
            // text; all others give only a font key.
            var sources = file.FindObjects<ResourcedObjectBase>();
            foreach (var item in sources) {
				string dataKey = string.Empty;
				string fontKey = string.Empty;

				// LogoObject の RasterData/FontKeyはNameとして保持しているとは限らない。
				// コピーされて、IDとして格納されているかもしれない。
				// その場合、Idから名前にはできないため、Nameで参照せざるを得ない。
				if (item is LogoObject) {
					// LogoはDXFだと追加別名フォントが指定されるが、BMPはデータのみ。
					dataKey = item.DataResourceKey;
					// Other logo file types carry no font, so only DXF adds a font key.
					if (LogoFileType.DXF == (item as LogoObject).FileType) {
						fontKey = item.FontResourceKey;
					}
				} else if (item is TrueTypeObject) {
					dataKey = item.DataResourceKey;
				} else if (typeof(BarcodeObject).IsAssignableFrom(item.GetType())) {
					// バーコードフォントは描画には使われない。
					// Font Without Humanを使う時だけ記録する。
					if ((item as BarcodeObject)?.UseHumanReadable ?? false) {
						fontKey = item.FontResourceKey;
					}
				} else {
					fontKey = item.FontResourceKey;
				}

				// Empty keys are skipped, so they never enter the set.
				if (false == string.IsNullOrEmpty(dataKey) ) {
					keys.AddLogoKey(dataKey);
                }

                if (false == string.IsNullOrEmpty(fontKey) ) {
					// The key becomes a slot number; a number outside the bit range makes
					// AddFontKey throw InvalidOperationException.
					keys.AddFontKey(FontSlot.ConvertToSlotNumber(fontKey));
                }
            }

            return keys;
        }

		/// <summary>
		/// 指定したマーキングファイルで使用されているロゴファイル一覧を参照可能な形式で生成する。
		/// </summary>
		/// <param name="fno">マーキングファイル番号。</param>
		/// <param name="logoKeys">使用ロゴファイルの登録名一覧。</param>
		/// <param name="fontNumbers">Fontスロット番号一覧。</param>
		/// <returns>マーキングファイルで使用されているロゴファイルを特定するのに必要なリソースのキー一覧。
		/// </returns>
		internal static CachedResourceKeys Create(int fno, IEnumerable<string> logoKeys, IEnumerable<int> fontNumbers)
		{
			// Null sequences count as empty. A fno of -1 leaves no storage, so both sequences must
			// then be empty.
			var keys = new CachedResourceKeys(fno);

			foreach (var key in logoKeys ?? Enumerable.Empty<string>()) {
				keys.AddLogoKey(key);
			}

			foreach (var number in fontNumbers ?? Enumerable.Empty<int>()) {
				keys.AddFontKey(number);
			}

			return keys;
		}

		/// <summary>
		/// 指定したリソースキーと参照情報とが一致するか比較する。
		/// </summary>
		/// <param name="resourceFile">リソースキー</param>
		/// <returns>参照情報に存在すればtrue、存在しなければfalse。</returns>
		internal bool ContainsKey(ResourceFile resourceFile)
		{
			if (null == resourceFile) {
				throw new ArgumentNullException("resourceFile");
			}

			return this.ContainsKey(resourceFile.Type, resourceFile.Key);
		}

		/// <summary>
		/// 指定したリソースキーと参照情報とが一致するか比較する。
		/// </summary>
		/// <param name="resourceType">リソース種別</param>
		/// <param name="resourceKey">リソースキー</param>
		/// <returns>
		/// 参照情報に存在すればtrue、存在しなければfalse。
		/// </returns>
		internal bool ContainsKey(ResourceType resourceType, string resourceKey)
		{
			// An empty key throws instead of returning false.
			if(string.IsNullOrEmpty(resourceKey)) {
				throw new InvalidOperationException("resourceFile.Key is null or empty.");
			}

			var contains = false;

			// An empty set answers false for every type, without range-checking a font number.
			// Types other than Logo and Font also answer false.
			if (!this.IsEmpty) {
				if (ResourceType.Logo == resourceType) {
					// The lookup ignores case, but AddLogoKey removes duplicates with the default
					// case-sensitive comparison, so names differing only in case can both be
					// stored.
					contains = _referencedLogos.Contains(resourceKey, StringComparer.OrdinalIgnoreCase);
				} else if (ResourceType.Font == resourceType) {
					var fontNumber = FontSlot.ConvertToSlotNumber(resourceKey);
					// An out-of-range slot number throws instead of returning false.
					if (0 > fontNumber || this._referencedFonts.Count <= fontNumber) {
						throw new InvalidOperationException("fontNumber is invalid.");
					}

					contains = this._referencedFonts[fontNumber];
				}
			}

			return contains;
		}

		/// <summary>
        /// Initializes an instance of the CachedResourceKeys class.
        /// </summary>
        /// <param name="fileNo">
        /// The mark file to which the logo file reference set is associated.
        /// </param>
        private void Initialize(int fileNo)
        {
            this._fileNo = fileNo;

			if (CachedResourceKeys.InvalidFileNo != this._fileNo) {
				this._referencedLogos = new List<string>(CapacityOfLogos);
				this._referencedFonts = new BitArray(CapacityOfFonts, false);
			}
		}


		/// <summary>
		/// リソースの登録名を追加する
		/// </summary>
		/// <param name="key">登録名</param>
		private void AddLogoKey(string key)
		{
			// List.Contains uses default string equality, which is ordinal and case-sensitive.
			if (!this._referencedLogos.Contains(key)) {
				this._referencedLogos.Add(key);
			}
		}

		/// <summary>
		/// フォントスロット番号を追加する
		/// </summary>
		/// <param name="fontNumber">フォントスロット番号</param>
		private void AddFontKey(int fontNumber)
		{
			if (0 > fontNumber || this._referencedFonts.Count <= fontNumber) {
				throw new InvalidOperationException("fontNumber is invalid.");
			}

			// Setting a bit twice is harmless, so duplicate slot numbers collapse.
			this._referencedFonts[fontNumber] = true;
		}

		/// <summary>
		/// 参照中のロゴ登録名一覧を取得する
		/// </summary>
		/// <returns>登録名の一覧</returns>
		internal IEnumerable<string> GetLogoKeys()
		{
			// Returns a snapshot array without null or empty keys, so later additions do not show
			// in it.
			return this._referencedLogos.Where(k => (false == string.IsNullOrEmpty(k) )).ToArray();
		}

		/// <summary>
		/// 参照中のフォントスロット番号一覧を取得する
		/// </summary>
		/// <returns>フォントスロット番号の一覧</returns>
		internal IEnumerable<int> GetFontKeys()
		{
			var numbers = new List<int>();

			// FontSlot.GetKeysと同じ順序にしたいので、一覧順
			var rawFontNumbers = FontSlot.GetSlotNumbers(onlyOriginalFont: false);
			// Only listed slots are read, then sorted, so the result is always in ascending slot
			// order whatever order the listing uses.
			foreach (var number in rawFontNumbers) {
				if (this._referencedFonts[number]) {
					numbers.Add(number);
				}
			}

			numbers.Sort();
			return numbers;
		}

        #endregion

    }
}
