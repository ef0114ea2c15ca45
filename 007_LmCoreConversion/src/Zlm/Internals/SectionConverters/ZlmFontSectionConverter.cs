/*
 * Converts the ZLM "Font" section into font resource files for the marking data. OnConvert looks
 * up each key from dictFontKeys: the ten numbered font keys and the Jis1, Jis2, User and Pattern
 * keys. It then passes the file name and its slot number to CreateFontFile. That method checks the
 * file, copies it from fontDirPath into the working directory, turns the copy into a resource with
 * FontFileGenerator, and returns it for targets.FontFiles. Each rejected entry is logged instead.
 * Finalization then pins the default text and human-readable fonts to slot 1.
 */
namespace LmCore.Conversion.Zlm.Internals.SectionConverters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using LmCore.MarkingData;
    using LmCore.Utility;
    using LmData;
    using Properties;
    using Utility;

    /// <summary>
    /// ZLMフォント情報セクション用コンバータ。
    /// </summary>
    internal class ZlmFontSectionConverter : ZlmSectionConverter
    {
        /// <summary>
        /// 旧表記の文字列フォント1を表すフォント記号。
        /// </summary>
        private const int Font1 = 1;

        /// <summary>
        /// 旧表記の文字列フォント2を表すフォント記号。
        /// </summary>
        private const int Font2 = 2;

        /// <summary>
        /// 旧表記の文字列フォント3を表すフォント記号。
        /// </summary>
        private const int Font3 = 3;

        /// <summary>
        /// 旧表記の文字列フォント4を表すフォント記号。
        /// </summary>
        private const int Font4 = 4;

        /// <summary>
        /// 旧表記の文字列フォント5を表すフォント記号。
        /// </summary>
        private const int Font5 = 5;

        /// <summary>
        /// 旧表記の文字列フォント6を表すフォント記号。
        /// </summary>
        private const int Font6 = 6;

        /// <summary>
        /// 旧表記の文字列フォント7を表すフォント記号。
        /// </summary>
        private const int Font7 = 7;

        /// <summary>
        /// 旧表記の文字列フォント8を表すフォント記号。
        /// </summary>
        private const int Font8 = 8;

        /// <summary>
        /// 旧表記の文字列フォント9を表すフォント記号。
        /// </summary>
        private const int Font9 = 9;

        /// <summary>
        /// 旧表記の文字列フォント10を表すフォント記号。
        /// </summary>
        private const int Font10 = 10;

        /// <summary>
        /// Folder that holds the ZLM font files named in the section. An empty path makes OnConvert
        /// skip the whole section.
        /// </summary>
        private readonly string fontDirPath = string.Empty;

        /// <summary>
        /// The path is stored as given; null or empty is accepted here and only checked later, in
        /// OnConvert.
        /// </summary>
        public ZlmFontSectionConverter(string fontDirPath)
        {
            this.fontDirPath = fontDirPath;
        }

        /// <summary>
        /// セクションコンバーター変換作業を初期化する処理の進行度の優先度を取得する。
        /// </summary>
        /// <value>優先度番号。小さいほど優先。</value>
        internal override int? InitializationPriority
        {
            // Returns no initialization priority, to go with the OnInitialize override below that
            // always throws.
            get { return null; }
        }

        /// <summary>
        /// セクションコンバーターが変換作業を行う処理の進行度の優先度を取得する。
        /// </summary>
        /// <value>優先度番号。小さいほど優先。</value>
        internal override int? ConversionPriority
        {
            // Priority 1 puts this converter ahead of converters with larger numbers, such as the
            // laser converter's 3.
            get { return 1; }
        }

        /// <summary>
        /// セクションコンバーター変換作業を終了する処理の進行度の優先度を取得する。
        /// </summary>
        /// <value>優先度番号。小さいほど優先。</value>
        internal override int? FinalizationPriority
        {
            get { return 1; }
        }

        /// <summary>
        /// セクションコンバーター変換作業を初期化する時に呼ばれる。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="targets">変換作業の対象。</param>
        protected override void OnInitialize(FileConversionContext context, SectionConverterTargets targets)
        {
            // This converter creates nothing during initialization; reaching this method throws
            // immediately.
            throw new InvalidOperationException("呼び出し不可");
        }

        /// <summary>
        /// セクションコンバーターによる変換作業を行う時に呼ばれる。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="targets">変換作業の対象。</param>
        protected override void OnConvert(FileConversionContext context, SectionConverterTargets targets)
        {
            // With no font folder there is no source to copy from, so no font files are produced
            // and nothing is logged.
            if (string.IsNullOrEmpty(this.fontDirPath))
            {
                return;
            }

            var section = "Font";

            // Each key is read independently, and one bad entry does not stop the others. For
            // example, "Font" key "3" with value "abc.ttf" gives fontNum 4 and copies
            // <fontDirPath>\abc.ttf.
            foreach (var kv in dictFontKeys)
            {
                var key = kv.Key;
                // A missing key reads as an empty string, which CreateFontFile treats as "no font
                // assigned" and returns null for without logging.
                var value = context.InputData.GetString(section, key, string.Empty);
                var fontNum = kv.Value.Item1;
                var oldName = kv.Value.Item2;
                var fontFile = CreateFontFile(context, value, fontNum, oldName);
                if (fontFile != null)
                {
                    // Only successfully generated resources are added; a null means either an
                    // empty slot or an entry that was logged as rejected.
                    targets.FontFiles.Add(fontFile);
                }
            }
        }

        /// <summary>
        /// セクションコンバーター変換作業を終了する時に呼ばれる。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="targets">変換作業の対象。</param>
        protected override void OnFinalizeConv(FileConversionContext context, SectionConverterTargets targets)
        {
            // The base finalization runs first; the two defaults below are then overwritten to
            // slot 1 regardless of which slots were converted.
            base.OnFinalizeConv(context, targets);
            targets.Env.Compatibility.DefaultTextFont = 1; // ZLMは終了操作せずにスロットを変更してもその場で反映されているのでデフォルト値は常に1(固定値)が使われていた。
            targets.Env.Compatibility.DefaultHumanReadableFont = 1; // ZLMは終了操作せずにスロットを変更してもその場で反映されているのでデフォルト値は常に1(固定値)が使われていた。
        }

        /// <summary>
        /// フォントファイルを作成する。
        /// </summary>
        /// <param name="context">変換作業のオペレーションコンテキスト。</param>
        /// <param name="fileName">ファイルの名前。</param>
        /// <param name="fontNum">元のファイルが割り当てられていたフォントスロット番号。</param>
        /// <param name="oldName">元のファイルが割り当てられていた文字列項目名。</param>
        /// <returns>フォントファイルのリソースファイル。</returns>
        private ResourceFile CreateFontFile(FileConversionContext context, in string fileName, int fontNum, in string oldName)
        {
            // Stays null unless every check passes and the generator succeeds; null is the only
            // failure signal returned to OnConvert.
            ResourceFile os = null;
            if (!string.IsNullOrEmpty(fileName))
            {
                // The extension is checked before anything else. A wrong extension is logged as
                // InvalidFormat with no display names, because no slot key has been derived yet on
                // this path.
                if (LmFileTypeExtention.IsValidExtension(LmFileType.FontFile, ResourceFileValidator.GetInstance().SafeGetExtension(fileName)))
                {
                    // The slot key from fontNum is passed to the generator and to the display name
                    // used in the log entries below.
                    string slotKey = FontSlot.ConvertToSlotKey(fontNum);
                    // The file name is validated against the font folder before any path is
                    // combined; a failure is logged as InvalidFileName.
                    if (ResourceFileValidator.GetInstance().IsValidFontFileName(fileName, this.fontDirPath))
                    {
                        // Tracks whether the content check and the generation both succeeded, so
                        // both failure paths share the single InvalidFormat log below.
                        bool success = false;
                        string srcPath = Path.Combine(this.fontDirPath, fileName);
                        if (ResourceFileValidator.GetInstance().IsValidFontFile(srcPath))
                        {
                            // The copy goes into the working directory and overwrites any
                            // same-named file there. The read-only and hidden attributes are
                            // cleared and the source's last-write time is kept on the copy.
                            string dstDirPath = context.WorkingDir;
                            string dstPath = Path.Combine(dstDirPath, fileName);
                            WinFileSystemHelper.Copy(srcPath, dstPath, true);
                            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(dstPath);
                            WinFileSystemHelper.SetLastWriteTime(dstPath, File.GetLastWriteTime(srcPath));
                            // Generate reports success through its return value and supplies the
                            // resource path and location hint used to build the ResourceFile.
                            if (FontFileGenerator.GetInstance().Generate(dstPath, dstDirPath, slotKey, out var resPath, out var locationHint))
                            {
                                os = new ResourceFile(resPath, null, slotKey, locationHint);
                                success = true;
                            }
                        }

                        // Covers both a font file that fails IsValidFontFile and a generator
                        // failure; both are reported as InvalidFormat under the old item name and
                        // slot display name.
                        if (!success)
                        {
                            var categoryNames = new string[] { Resources.ZLM_FontFile, oldName };
                            var displayNames = new string[] { LmData.Properties.Resources.RES_FontFile, FontSlot.ConvertToDisplayName(slotKey) };
                            context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, categoryNames, displayNames, fileName));
                        }
                    }
                    else
                    {
                        var categoryNames = new string[] { Resources.ZLM_FontFile, oldName };
                        var displayNames = new string[] { LmData.Properties.Resources.RES_FontFile, FontSlot.ConvertToDisplayName(slotKey) };
                        context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFileName, categoryNames, displayNames, fileName));
                    }
                }
                else
                {
                    var categoryNames = new string[] { Resources.ZLM_FontFile, oldName };
                    context.Logger2.Add(FileConversionLog.Create(FileConversionResults.InvalidFormat, categoryNames, null, fileName));
                }
            }

            // Null when the name was empty or any check failed, otherwise the generated resource
            // for this slot.
            return os;
        }

        /// <summary>
        /// フォント1～10、および、ZPLのJIS1フォント、JIS2フォント、ユーザフォント、と二次元コードフォントの旧名称情報。
        /// </summary>
        private static readonly Dictionary<string, Tuple<int, string>> dictFontKeys = new Dictionary<string, Tuple<int, string>>
        {
            { "0", Tuple.Create(Font1, Resources.ZLM_StringFont1) },
            { "1", Tuple.Create(Font2, Resources.ZLM_StringFont2) },
            { "2", Tuple.Create(Font3, Resources.ZLM_StringFont3) },
            { "3", Tuple.Create(Font4, Resources.ZLM_StringFont4) },
            { "4", Tuple.Create(Font5, Resources.ZLM_StringFont5) },
            { "5", Tuple.Create(Font6, Resources.ZLM_StringFont6) },
            { "6", Tuple.Create(Font7, Resources.ZLM_StringFont7) },
            { "7", Tuple.Create(Font8, Resources.ZLM_StringFont8) },
            { "8", Tuple.Create(Font9, Resources.ZLM_StringFont9) },
            { "9", Tuple.Create(Font10, Resources.ZLM_StringFont10) },
            { "Jis1", Tuple.Create(LmData.Properties.Constants.Default.FontSlotNoJIS1, Resources.ZLM_Jis1Font) },
            { "Jis2", Tuple.Create(LmData.Properties.Constants.Default.FontSlotNoJIS2, Resources.ZLM_Jis2Font) },
            { "User", Tuple.Create(LmData.Properties.Constants.Default.FontSlotNoUSER, Resources.ZLM_UserFont) },
            { "Pattern", Tuple.Create(LmData.Properties.Constants.Default.FontSlotNo2D, Resources.ZLM_2DCodeFont) },
        };
    }
}
