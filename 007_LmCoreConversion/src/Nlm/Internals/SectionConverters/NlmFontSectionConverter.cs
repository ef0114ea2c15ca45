/*
 * Converts the NLM [Font] section by turning each font file named there into an LM font resource
 * for a fixed slot. Conversion reads the five keys in dictFontKeys. For each non-empty file name,
 * CreateFontFile validates the extension, the name and the file under the font directory given to
 * the constructor, copies the file into the context working directory, generates the LM font there
 * and adds the result to targets.FontFiles. Every failed check adds a log entry and yields no
 * font. The finalization phase then points the default text and human-readable fonts at slot 1.
 */
namespace LmCore.Conversion.Nlm.Internals.SectionConverters {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using LmData.Properties;
    using MarkingData;
    using Utility;

    /// <summary>
    /// NLMセクションの[Font]セクションを処理するクラスです。
    /// </summary>
    /// <remarks>
    /// Fontセクションの名前とフォントスロット番号の対照は以下の通り。
    /// 0 -> StringFont1 -> [1]
    /// 1 -> StringFont2 -> [2]
    /// 2 -> JisFont -> [FontSlotNoJIS1]
    /// 3 -> UserFont -> [FontSlotNoUSER]
    /// 4 -> 2DCodeFont -> [FontSlotNo2D]
    /// </remarks>
    internal class NlmFontSectionConverter
        : NlmSectionConverter {

        /// <summary>
        /// [StringFont1]フォントスロット番号を表します。
        /// </summary>
        private const int Font1 = 1;

        /// <summary>
        /// [StringFont2]フォントスロット番号を表します。
        /// </summary>
        private const int Font2 = 2;

        /// <summary>
        /// フォントキーのリストを保持します。
        /// </summary>
        private static readonly Dictionary<string, Tuple<int, string>> dictFontKeys = new Dictionary<string, Tuple<int, string>>() {
            {
                "0",
                Tuple.Create(Font1, Properties.Resources.NLM_StringFont1)
            },
            {
                "1",
                Tuple.Create(Font2, Properties.Resources.NLM_StringFont2)
            },
            {
                "2",
                Tuple.Create(Constants.Default.FontSlotNoJIS1, Properties.Resources.NLM_JisFont)
            },
            {
                "3",
                Tuple.Create(Constants.Default.FontSlotNoUSER, Properties.Resources.NLM_UserFont)
            },
            {
                "4",
                Tuple.Create(Constants.Default.FontSlotNo2D, Properties.Resources.NLM_2DCodeFont)
            },
        };

        /// <summary>
        /// フォントファイルパス
        /// </summary>
        private readonly string fontDirPath = string.Empty;

        /// <summary>
        /// フォント情報を保持する <see cref="NlmFontSectionConverter"/> クラスの新しいインスタンスを
        /// 生成します。
        /// </summary>
        /// <param name="fontDirPath">変換先フォントパスを指定します。</param>
        public NlmFontSectionConverter(string fontDirPath) {
            // The path is kept for the converter's lifetime and used both to locate source fonts
            // and to validate their names.
            this.fontDirPath = fontDirPath;
        }

        /// <summary>
        /// 初期化フェーズの優先度を取得します
        /// </summary>
        internal override int? InitializationPriority {
            get { return null; }
        }

        /// <summary>
        /// 変換フェーズの優先度を取得します
        /// </summary>
        /// <value>変換フェーズの優先度</value>
        internal override int? ConversionPriority {
            get { return 1; }
        }

        /// <summary>
        /// 後処理フェーズの優先度を取得します
        /// </summary>
        /// <value>後処理フェーズの優先度</value>
        internal override int? FinalizationPriority {
            get { return 1; }
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="context"><see cref="FileConversionContext"/> オブジェクトを指定します。</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets) {
            throw new InvalidOperationException("呼び出し不可");
        }

        /// <summary>
        /// フォントセクションから変換します。
        /// </summary>
        /// <param name="context"><see cref="FileConversionContext"/> オブジェクトを指定します。</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets) {
            // With no font directory, the whole section is skipped without any log entry.
            if (string.IsNullOrEmpty(fontDirPath)) {
                return;
            }
            string sectionName = "Font";

            // Each entry maps an INI key to a slot number and to the legacy name used in logs. For
            // key "3", for example, the file name is read from Font/3 and targeted at
            // Constants.Default.FontSlotNoUSER. A missing or empty value makes CreateFontFile
            // return null without logging.
            foreach (var item in dictFontKeys) {
                string key = item.Key;
                string fileName = context.InputData.GetString(sectionName, key, string.Empty);
                int slotNo = item.Value.Item1;
                string oldName = item.Value.Item2;

                var font = CreateFontFile(context, fileName, slotNo, oldName);
                if (font != null) {
                    targets.FontFiles.Add(font);
                }
            }
        }

        /// <summary>
        /// 独自の後処理を実装します。
        /// </summary>
        /// <param name="context">入力ファイルのファイル情報</param>
        /// <param name="targets">変換先の <see cref="SectionConverterTargets"/> オブジェクトを指定します。</param>
        protected override void OnFinalizeConv(FileConversionContext context, SectionConverterTargets targets) {
            // The base finalization runs first. Both defaults are then set to slot 1 whether or
            // not a StringFont1 file was converted.
            base.OnFinalizeConv(context, targets);

            targets.Env.Compatibility.DefaultTextFont = Font1;
            targets.Env.Compatibility.DefaultHumanReadableFont = Font1;
        }

        /// <summary>
        /// フォントファイルを作成します。
        /// </summary>
        /// <param name="context">入力ファイルのファイル情報</param>
        /// <param name="fileName">フォントファイル名</param>
        /// <param name="fontNum">フォントスロット番号</param>
        /// <param name="oldName">旧フォント名</param>
        /// <returns>フォントファイル</returns>
        private ResourceFile CreateFontFile(FileConversionContext context, string fileName, int fontNum, string oldName) {
            ResourceFile font = null;
            if (!string.IsNullOrEmpty(fileName)) {
                // First check: the extension must be one accepted for LmFileType.FontFile.
                // Otherwise an InvalidFormat entry is logged with no item names, before any slot
                // key is computed.
                if (LmFileTypeExtention.IsValidExtension(LmFileType.FontFile, ResourceFileValidator.GetInstance().SafeGetExtension(fileName))) {
                    // フォントスロット番号から展開先パス
                    string slotKey = FontSlot.ConvertToSlotKey(fontNum);
                    // 入力されたファイル名が正しいフォントファイルを形にしているかチェック
                    if (ResourceFileValidator.GetInstance().IsValidFontFileName(fileName, fontDirPath)) {
                        // Set only after both the file check and generation succeed; either one
                        // failing leads to the InvalidFormat entry below.
                        bool blnSuccessfullyReadFont = false;
                        string tmpSrcFontFilepath = Path.Combine(fontDirPath, fileName);
                        // This check reads the file in the font directory, while generation works
                        // on the copy placed in the working directory.
                        if (ResourceFileValidator.GetInstance().IsValidFontFile(tmpSrcFontFilepath)) {
                            string wkFontFolder = context.WorkingDir;
                            string srcFontFilepath = Path.Combine(wkFontFolder, fileName);
                            // フォントファイルのコピー
                            WinFileSystemHelper.Copy(tmpSrcFontFilepath, srcFontFilepath, true);
                            // The copy loses read-only and hidden attributes and is given the
                            // source's last write time rather than the time of copying.
                            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(srcFontFilepath);
                            WinFileSystemHelper.SetLastWriteTime(srcFontFilepath, File.GetLastWriteTime(tmpSrcFontFilepath));
                            // コピーしたフォントをLMファイルへ変換
                            string outFontFilename;
                            string rescodename;
                            // Generate writes the LM font into the working directory for the slot
                            // key and returns its file name and resource code, which become the
                            // ResourceFile. A false return leaves font null.
                            if (FontFileGenerator.GetInstance().Generate(srcFontFilepath, wkFontFolder, slotKey, out outFontFilename, out rescodename)) {
                                font = new ResourceFile(outFontFilename, null, slotKey, rescodename);
                                blnSuccessfullyReadFont = true;
                            }
                        }

                        if (!blnSuccessfullyReadFont) {
                            var subSectionNames = new string[] {
                                Properties.Resources.NLM_FontFile,
                                oldName,
                            };

                            var items = new string[] {
                                LmData.Properties.Resources.RES_FontFile,
                                FontSlot.ConvertToDisplayName(slotKey),
                            };

                            // The log names the legacy font and the slot's display name, with the
                            // file name as the rejected value.
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, subSectionNames, items, fileName));
                        }
                    } else {
                        var subSectionNames = new string[] {
                            Properties.Resources.NLM_FontFile,
                            oldName,
                        };

                        var items = new string[] {
                            LmData.Properties.Resources.RES_FontFile,
                            FontSlot.ConvertToDisplayName(slotKey),
                        };

                        // Reached when the name fails IsValidFontFileName for the font directory;
                        // the content check, copy and generation are all skipped.
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFileName, subSectionNames, items, fileName));
                    }
                } else {
                    var subSectionNames = new string[] {
                        Properties.Resources.NLM_FontFile,
                        oldName,
                    };

                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, subSectionNames, null, fileName));
                }
            }

            // Null on every failure path and for an empty file name; the caller adds only non-null
            // results.
            return font;
        }
    }
}
