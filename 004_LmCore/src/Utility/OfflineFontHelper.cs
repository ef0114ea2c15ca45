/*
 * Maintains an offline copy of font files: an OfflineFonts directory under the system font
 * directory, holding font files and an XML list that maps slot numbers to their file names.
 * CreateOfflineFonts builds the slot-to-path map used offline. It either reads the list and prunes
 * entries whose file is gone, or, when no list exists, seeds one from the default system fonts.
 * AddToOfflineDirectory and RemoveFromOfflineDirectory edit the list and copy files in or have
 * them removed, and CleanupOfflineDirectory deletes files the list no longer names. Every change
 * goes through ReadOfflineFontList and WriteOfflineFontList, which sorts the container before
 * rewriting the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using LmCore.MarkingData;
using LmCore.Session;

namespace LmCore.Utility
{
    /// <summary>
    /// One shared instance, created on the first GetInstance call. It keeps no per-instance state,
    /// so every method rereads the list file.
    /// </summary>
    public class OfflineFontHelper
    {
        #region シングルトン インスタンス factory

        private static OfflineFontHelper instance;

        [System.Diagnostics.DebuggerStepThrough]
        private OfflineFontHelper() {}

        [System.Diagnostics.DebuggerStepThrough]
        public static OfflineFontHelper GetInstance()
        {
            return instance ?? (instance = new OfflineFontHelper());
        }

        #endregion

        #region オフライン用フォント プール

        /// <summary>
        /// オフライン用の素材アプリ フォント プール(オフライン用シミュレーションで使われるフォン ト プール)を生成する。
        /// </summary>
        /// <returns>オフライン用フォント プール。</returns>
        public Dictionary<int, string> CreateOfflineFonts()
        {
            var result = new Dictionary<int, string>();

            OfflineFontContainer offlineMetaList = this.ReadOfflineFontList();
            var offlineDirInfo = GetOfflineFontDirectoryInfo();
            var needSave = false;

            if (offlineMetaList != null)
            {
                var removes = new List<OfflineFontItem>();

                // Iterates a snapshot so the container can be edited afterwards. An item is kept
                // only if its file exists in the offline directory and its slot is not yet taken.
                // With two entries for one slot, the one met first (Fonts before Fonts2) wins and
                // the other is dropped from the list.
                foreach (var item in offlineMetaList.FontsResolved.ToArray())
                {
                    var fullpath = System.IO.Path.Combine(offlineDirInfo.FullName, item.FileName);

                    // OfflineFonts フォルダに、OfflineFonts.xml の1行1行が指しているファイル(フォント ファイル名)があるか確認。
                    if (File.Exists(fullpath) && !result.ContainsKey(item.Number))
                    {
                        // OfflineFontContainer 上のスロット番号は、0スタートになったので変換は不要
                        result.Add(item.Number, fullpath);
                    }
                    else
                    {
                        removes.Add(item);
                    }
                }

                // Stale or duplicate entries are removed from the container and the list is
                // rewritten; if nothing was removed, the file is left untouched.
                if (0 < removes.Count)
                {
                    foreach (var r in removes)
                    {
                        offlineMetaList.Remove(r);
                    }

                    needSave = true;
                }
            }
            else // OfflineFonts.xml が無い場合
            {
                // No list file yet, so this starts from the default system fonts. Their paths
                // point into the system font directory, not into the offline copy.
                result = this.CreateDefaultFonts();

                WinFileSystemHelper.CreateDirectory(offlineDirInfo.FullName);
                offlineMetaList = new OfflineFontContainer();

                // Works on a snapshot because result is modified inside the loop. A default font
                // is dropped when its file is missing or when Add rejects its slot as unsupported;
                // only the remaining ones are recorded and copied, overwriting any file of the
                // same name.
                foreach (var r in result.ToArray())
                {
                    if (!File.Exists(r.Value))
                    {
                        result.Remove(r.Key);
                        continue;
                    }

                    var filename = Path.GetFileName(r.Value);
                    var  added = offlineMetaList.Add(r.Key, filename);
                    if (!added)
                    {
                        result.Remove(r.Key);
                        continue;
                    }

                    var copyDest = Path.Combine(offlineDirInfo.FullName, filename);
                    WinFileSystemHelper.Copy(r.Value, copyDest, true);
                }

                // Saved even when every default was dropped. That leaves an empty list file, so
                // the next call takes the branch that reads an existing list.
                needSave = true;
            }

            if (needSave)
            {
                this.WriteOfflineFontList(offlineMetaList);
            }

            return result;
        }

        #endregion

        #region OfflineFontsフォルダに素材アプリ フォント ファイルを追加、削除するユーザー操作


        /// <summary>
        /// Only targets of type FontFile count. With none of them, or with a missing or empty list,
        /// nothing changes and no cleanup runs. Each target's extension is switched to the
        /// font-file extension and the result is removed from the list by name, ignoring case. The
        /// list is rewritten only if something was removed, but CleanupOfflineDirectory runs
        /// whenever the early returns are passed.
        /// </summary>
        public void RemoveFromOfflineDirectory(IEnumerable<LmFileInfo> targets)
        {
            targets = targets ?? Enumerable.Empty<LmFileInfo>();
            targets = targets.Where((i) => LmFileType.FontFile == i.FileType).ToArray();
            if (0 >= targets.Count())
            {
                return;
            }

            var meta = ReadOfflineFontList();
            if (meta == null || 0 >= meta.FontsResolved.Count())
            {
                return;
            }

            var found = false;
            foreach (var t in targets)
            {
                // オフライン用フォントの元素材ファイルが削除される前提で、オフライン用フォント ファイル の拡張子をフォント素材ファイルの拡張子に 書き換えたファイル名で削除する。
                var filename = Path.ChangeExtension(t.Filename, LmFileTypeExtention.GetFileExtension(LmFileType.FontFile, false));
                if (meta.Remove(filename))
                {
                    found = true;
                }
            }

            if (found)
            {
                this.WriteOfflineFontList(meta);
            }

            this.CleanupOfflineDirectory();
        }

        public void AddToOfflineDirectory(ResourceFile resourceFile)
        {
            if (resourceFile == null)
            {
                return;
            }

            if (ResourceType.Font != resourceFile.Type)
            {
                return;
            }

            var meta = this.ReadOfflineFontList();
            if (meta == null)
            {
                meta = new OfflineFontContainer();
            }

            // The resource key becomes a slot number, and entries sharing that slot or file name
            // are cleared first. Because of ||, the file-name removal runs only when no entry had
            // the slot.
            var key = FontSlot.ConvertToSlotNumber(resourceFile.Key);
            var filename = resourceFile.Filename;

            var saveNeeded = false;
            if (meta.Remove(key) || meta.Remove(filename))
            {
                // 同じスロット番号または同名フォントがある場合は、データを削除しておく。
                saveNeeded = true;
            }


            // Add rejects unsupported slots, in which case nothing is copied by this step.
            // Otherwise the directory is created and the source file, if present, is copied under
            // the same file name that the list records.
            if (meta.Add(key, filename))
            {
                saveNeeded = true;

                var dir = this.GetOfflineFontDirectoryInfo();
                WinFileSystemHelper.CreateDirectory(dir.FullName);

                var filepath = resourceFile.Filepath;
                if (System.IO.File.Exists(filepath))
                {
                    var copyTo = Path.Combine(dir.FullName, resourceFile.Filename);
                    WinFileSystemHelper.Copy(filepath, copyTo, true);
                }
            }
            if (saveNeeded)
            {
                this.WriteOfflineFontList(meta);
            }
        }

        #endregion

        #region OfflineFontsフォルダ ファイルではなく、フォント リストで管理されていないフォント ファイルを削除

        /// <summary>
        /// Nothing happens without a directory, and the whole directory is deleted when there is no
        /// list file. Otherwise every file the list does not name, except the list file itself, is
        /// deleted after its read-only and hidden attributes are cleared so the delete can go
        /// ahead.
        /// </summary>
        public void CleanupOfflineDirectory()
        {
            var dir = this.GetOfflineFontDirectoryInfo();
            if (!dir.Exists)
            {
                return;
            }

            var meta = this.ReadOfflineFontList();
            if (meta == null)
            {
                WinFileSystemHelper.DeleteDirectory(dir.FullName);
                return;
            }

            var files = dir.GetFiles();
            foreach (var f in files)
            {
                if (StringHelper.CompareOrdinalIgnoreCase(f.Name, LmData.Properties.Constants.Default.SystemFileNameOfflineFont) == false && !meta.ContainsFileName(f.Name))
                {
                    WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(f.FullName);
                    WinFileSystemHelper.DeleteFile(f.FullName);
                }
            }
        }

        #endregion

        #region システムフォルダ内のデフォルトフォント列挙

        /// <summary>
        /// Builds the fixed default slot map. It holds the 2D code font, then eleven fonts on
        /// consecutive slots from FontSlotNoOrigMin (ORG1.FON on FontSlotNoOrigMin up to
        /// DINLIKE1-L1.FON on FontSlotNoOrigMin + 10), then fonts on their own constant slots.
        /// Dictionary.Add throws ArgumentException on a repeated key, so the slot constants must
        /// differ from each other and lie outside that range. File existence is not checked here.
        /// </summary>
        private Dictionary<int, string> CreateDefaultFonts()
        {
            Dictionary<int, string> result = new Dictionary<int, string>();

            var defaultFontDir = SystemDirectory.GetDefaultFontDirectoryPath();
            result.Add(LmData.Properties.Constants.Default.FontSlotNo2D, Path.Combine(defaultFontDir, "2DCODE.FON"));
            int slotnum = LmData.Properties.Constants.Default.FontSlotNoOrigMin;
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG1.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG2.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG3.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG4.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG5.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "OCR1.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG1S.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG2S.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG3S.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "ORG3-L1.FON"));
            result.Add(slotnum++, Path.Combine(defaultFontDir, "DINLIKE1-L1.FON"));
            result.Add(LmData.Properties.Constants.Default.FontSlotNoJIS1, Path.Combine(defaultFontDir, "JIS1.FON"));
            result.Add(LmData.Properties.Constants.Default.FontSlotNoJIS2, Path.Combine(defaultFontDir, "JIS2.FON"));
            result.Add(LmData.Properties.Constants.Default.FontSlotNoUSER, Path.Combine(defaultFontDir, "USER1.FON"));
            result.Add(LmData.Properties.Constants.Default.FontSlotNoGB1, Path.Combine(defaultFontDir, "GB2312-1.FON"));
            result.Add(LmData.Properties.Constants.Default.FontSlotNoGB2, Path.Combine(defaultFontDir, "GB2312-2.FON"));

            return result;
        }

        #endregion

        #region OfflineFonts フォルダ、ファイル操作(read, write)

        private DirectoryInfo GetOfflineFontDirectoryInfo()
        {
            string offlineFontDir = Path.Combine(SystemDirectory.PrepareFontDirectory(), LmData.Properties.Constants.Default.SystemDirectoryNameOfflineFont);
            return new DirectoryInfo(offlineFontDir);
        }

        private FileInfo GetOfflineFontListFileInfo()
        {
            string path = Path.Combine(this.GetOfflineFontDirectoryInfo().FullName, LmData.Properties.Constants.Default.SystemFileNameOfflineFont);
            return new FileInfo(path);
        }

        /// <summary>
        /// Returns null only when the list file is missing; a file that deserializes to null
        /// becomes an empty container. A loaded list that UpgradeFonts changed is written back at
        /// once, so callers always work with the upgraded layout.
        /// </summary>
        private OfflineFontContainer ReadOfflineFontList()
        {
            FileInfo file = this.GetOfflineFontListFileInfo();
            if (file == null || !file.Exists)
            {
                return null;
            }

            // 失敗する事はありえないと思う。(XMLは自動生成＆ユーザ編集を禁止する)
            OfflineFontContainer result = XmlSerializationUtil.Deserialize<OfflineFontContainer>(file?.FullName ?? string.Empty);

            if (result == null)
            {
                result = new OfflineFontContainer();
            }
            else if (result.UpgradeFonts())
            {
                this.WriteOfflineFontList(result);
            }

            return result;
        }

        /// <summary>
        /// Deletes the old file before writing, so passing null removes the list and later reads
        /// return null. Entries are sorted by slot before serialization.
        /// </summary>
        private void WriteOfflineFontList(OfflineFontContainer list)
        {
            FileInfo file = this.GetOfflineFontListFileInfo();
            if (file.Exists)
            {
                WinFileSystemHelper.DeleteFile(file.FullName);
            }

            if (list == null)
            {
                return;
            }

            list.Sort();
            XmlSerializationUtil.Serialize(file.FullName, list);
        }

        #endregion

    }

    /// <summary>
    /// Serialized as a Fonts root holding Font and Font2 elements. Primary slots go in Fonts and
    /// other supported slots in Fonts2, as decided by FontSlot. The constructor creates both lists,
    /// so a new instance never has a null list.
    /// </summary>
    [XmlRoot("Fonts")]
    public class OfflineFontContainer
    {
        public OfflineFontContainer()
        {
            this.PrepareFonts();
        }

        [XmlElement("Font")]
        public List<OfflineFontItem> Fonts
        {
            get;
            set;
        }

        [XmlElement("Font2")]
        public List<OfflineFontItem> Fonts2
        {
            get;
            set;
        }

        #region ヘルパー プロパティ

        /// <summary>
        /// Fonts followed by Fonts2, evaluated afresh on each enumeration.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<OfflineFontItem> FontsResolved
        {
            get { return this.Fonts.Concat(this.Fonts2); }
        }

        #endregion

        internal bool ContainsNumber(int number)
        {
            return FontsResolved.Any((f) => f.Number == number);
        }

        internal bool ContainsFileName(string fileName)
        {
            return FontsResolved.Any((f) => StringHelper.CompareOrdinalIgnoreCase(f.FileName, fileName));
        }

        /// <summary>
        /// Places the item by slot kind and returns false only for an unsupported slot. Existing
        /// entries are not checked, so callers remove duplicates first.
        /// </summary>
        internal bool Add(int number, string fileName)
        {
            bool result = false;

            if (FontSlot.IsSupportedFont(number))
            {
                var item = new OfflineFontItem() { Number = number, FileName = fileName };
                if (FontSlot.IsPrimaryFont(number))
                {
                    this.Fonts.Add(item);
                    result = true;
                }
                else
                {
                    this.Fonts2.Add(item);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes every entry with the slot from both lists and returns true if any was removed.
        /// </summary>
        internal bool Remove(int number)
        {
            bool result = false;
            var containers = new List<OfflineFontItem>[2] { this.Fonts, this.Fonts2 };
            foreach (var fonts in containers)
            {
                var removes = fonts.Where((f) => f.Number == number).ToArray();
                foreach (var r in removes)
                {
                    fonts.Remove(r);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// File names are compared with StringHelper.CompareOrdinalIgnoreCase, so "ORG1.FON" and
        /// "org1.fon" match. All matches in both lists are removed.
        /// </summary>
        internal bool Remove(string fileName)
        {
            bool result = false;
            var containers = new List<OfflineFontItem>[2] { this.Fonts, this.Fonts2 };
            foreach (var fonts in containers)
            {
                var removes = fonts.Where((f) => StringHelper.CompareOrdinalIgnoreCase(f.FileName, fileName)).ToArray();
                foreach (var r in removes)
                {
                    fonts.Remove(r);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// OfflineFontItem does not override Equals, so Contains and Remove match this exact
        /// instance, not an item with equal number and name. At most one occurrence per list is
        /// removed.
        /// </summary>
        internal bool Remove(OfflineFontItem item)
        {
            bool result = false;

            var containers = new List<OfflineFontItem>[2] { this.Fonts, this.Fonts2 };
            foreach (var fonts in containers)
            {
                if (fonts.Contains(item))
                {
                    fonts.Remove(item);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when a list had to be created, which UpgradeFonts counts as a change that
        /// needs saving.
        /// </summary>
        internal bool PrepareFonts()
        {
            bool result = false;

            if (this.Fonts == null)
            {
                this.Fonts = new List<OfflineFontItem>();
                result = true;
            }

            if (this.Fonts2 == null)
            {
                this.Fonts2 = new List<OfflineFontItem>();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Moves entries with a non-primary slot out of Fonts by removing and re-adding them, which
        /// puts supported ones into Fonts2 and drops unsupported ones. It then deletes unsupported
        /// entries from Fonts2. Returns true if anything changed.
        /// </summary>
        internal bool UpgradeFonts()
        {
            bool result = false;

            result |= this.PrepareFonts();

            var widthSlot0 = this.Fonts.Where((f) => !FontSlot.IsPrimaryFont(f.Number)).ToArray();
            foreach (var f in widthSlot0)
            {
                this.Remove(f);
                this.Add(f.Number, f.FileName);

                result = true;
            }

            var doubleNarrow = this.Fonts2.Where((f) => !FontSlot.IsSupportedFont(f.Number)).ToArray();
            foreach (var f in doubleNarrow)
            {
                this.Remove(f);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Each list is sorted on its own, ascending by slot number.
        /// </summary>
        internal void Sort()
        {
            this.Fonts.Sort((x, y) => x.Number - y.Number);
            this.Fonts2.Sort((x, y) => x.Number - y.Number);
        }
    }

    /// <summary>
    /// One list row: a slot number and a font file name, stored as the no and name XML attributes.
    /// </summary>
    public class OfflineFontItem
    {
        public OfflineFontItem()
        {
        }

        [XmlAttribute("no")]
        public int Number
        {
            get;
            set;
        }

        [XmlAttribute("name")]
        public string FileName
        {
            get;
            set;
        }
    }
}
