/*
 * Estimates whether pending saves fit on the device drive by keeping a running count of clusters
 * that files will gain or lose. Each Reflect method sizes the new content, mostly by serializing
 * it into a MemoryStream. It then converts that size and the stored file's size to clusters and
 * adds the difference to a total taken from the FileManager. Resource changes are applied to a
 * root file copy that ReflectRootFileSizeChange later serializes, so resources should be reflected
 * first. HasCapacity checks the total against free space, and disposing writes the total back to
 * the FileManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LmConv.AuthFile;
using LmConv.Common;
using LmConv.MarkFile;
using LmConv.RootFile;
using LmCore.MarkingData;
using LmCore.Packaging;
using LmCore.Session;

namespace LmCore.Utility
{
    internal class ClusterCapacityChecker : IDisposable
    {
        private bool disposed;
        private FileManager fileManager;
        /// <summary>
        /// Made on first use and kept across calls, so successive resource changes build on each
        /// other.
        /// </summary>
        private LmRootFile shadowRootFile;
        /// <summary>
        /// Net change in 4080-byte clusters, starting from the FileManager's total. It goes
        /// negative when files shrink overall.
        /// </summary>
        private int totalIncrementClusterSize;

        internal ClusterCapacityChecker(FileManager fileManager)
        {
            this.fileManager = fileManager;
            // Only the starting total is read here. The FileManager sees the changes only when
            // this object is disposed.
            this.totalIncrementClusterSize = fileManager.TotalIncrementClusterSize;
        }

        ~ClusterCapacityChecker()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Implemented explicitly, so callers need an IDisposable reference or a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);  // Since the work is done in Dispose, so suppress finalize process
        }

        private void Dispose(bool disposing)
        {
            // Runs at most once, from either Dispose or the finalizer. Failures are swallowed and
            // the object is still marked disposed.
            if (!this.disposed)
            {
                try
                {
                    // After this, fileManager is null, so HasCapacity returns true and GetFileSize
                    // returns 0.
                    this.fileManager.TotalIncrementClusterSize = this.totalIncrementClusterSize;
                    this.fileManager = null;
                }
                catch
                {
                }
                finally
                {
                    this.disposed = true;
                }
            }
        }

        internal void ReflectCalculatedFileSizeChanges(IEnumerable<uint> incrementFileSizes, IEnumerable<uint> decrementFileSizes)
        {
            // Null sequences count as no change.
            var incFileSizes = incrementFileSizes ?? Enumerable.Empty<uint>();
            var decFileSizes = decrementFileSizes ?? Enumerable.Empty<uint>();

            uint incFileClusterSize = 0;
            foreach (var size in incFileSizes)
            {
                incFileClusterSize += CalcFileClusterSize(size);
            }

            uint decFileClusterSize = 0;
            foreach (var size in decFileSizes)
            {
                decFileClusterSize += CalcFileClusterSize(size);
            }

            // The uint difference wraps when more is removed than added. The cast back to int in
            // the default unchecked context restores the negative value: 2 clusters added and 5
            // removed give -3.
            this.totalIncrementClusterSize += (int)(incFileClusterSize - decFileClusterSize);
        }

        internal void ReflectMarkingFileSizeChange(MarkingFile markingFile, int dstFileNo)
        {
            // A null marking file sizes as 0, so the stored file's clusters are subtracted in
            // full. A missing dstFileNo also sizes as 0, so the new size is added in full.
            var markFileSize = this.DetermineMarkFileSize(markingFile);
            var fileSize = this.GetFileSize(dstFileNo);
            var markFileClusterSize = CalcFileClusterSize(markFileSize);
            var fileClusterSize = CalcFileClusterSize(fileSize);
            this.totalIncrementClusterSize += (int)(markFileClusterSize - fileClusterSize);
        }

        internal void ReflectCommonFileSizeChange(RootFile ownerOfCommonSettings)
        {
            // Unlike the other sizing inputs here, a null owner is rejected instead of counted as
            // 0.
            ThrowIf.Null(ownerOfCommonSettings, nameof(ownerOfCommonSettings));

            var commFileSize = this.DetermineCommonFileSize(ownerOfCommonSettings);
            var fileSize = this.GetFileSize(131069);
            var commFileClusterSize = CalcFileClusterSize(commFileSize);
            var fileClusterSize = CalcFileClusterSize(fileSize);
            this.totalIncrementClusterSize += (int)(commFileClusterSize - fileClusterSize);
        }

        internal void ReflectResourceFileSizeChanges(IEnumerable<ResourceFile> resourceFiles)
        {
            // Without a FileManager no copy can be made, and the call changes nothing.
            this.shadowRootFile = this.shadowRootFile ?? this.fileManager?.MakeCopyRootFile();
            if (this.shadowRootFile == null)
            {
                return;
            }

            uint renewalFileClusterSize = 0;
            uint existingFileClusterSize = 0;

            // The result is a list because it is enumerated twice below. Only graphic and font
            // files pass the filter.
            resourceFiles = this.FilterResourceFiles(resourceFiles);
            foreach (var rscFile in resourceFiles)
            {
                // The new size is that of the file on disk at InnerFilepath. A null entry cannot
                // reach this point because the filter drops it.
                var fileSize = DetermineResourceFileSize(rscFile);
                renewalFileClusterSize += CalcFileClusterSize(fileSize);

                // Every entry already matching this resource counts as replaced: its stored size
                // is subtracted and it is removed from the copy.
                var fileInfos = this.FindAllFileInfo(this.shadowRootFile, rscFile);
                foreach (var fileInfo in fileInfos)
                {
                    var existFileSize = this.GetFileSize(fileInfo.Fileno);
                    existingFileClusterSize += CalcFileClusterSize(existFileSize);
                }

                this.RemoveResourceFileInfo(this.shadowRootFile, fileInfos);
            }

            // New entries are added only after all matches are removed. Otherwise a later resource
            // with the same name or slot would find and remove an entry added earlier in this
            // batch.
            foreach(var rscFile in resourceFiles)
            {
                this.AddResourceFileInfo(this.shadowRootFile, rscFile);
            }

            // A smaller replacement yields a negative delta through the same uint wrap described
            // above.
            this.totalIncrementClusterSize += (int)(renewalFileClusterSize - existingFileClusterSize);
        }

        internal void ReflectCalculatedRootFileSizeChange(uint incrementFileSize, uint decrementFileSize)
        {
            // ルートファイルは、編集データとバックアップ領域の計二つ必要なので、*2する。
            var incRootFileClusterSize = CalcFileClusterSize(incrementFileSize) * 2;
            var decRootFileClusterSize = CalcFileClusterSize(decrementFileSize) * 2;
            // For example, 5000 bytes added and 3000 removed give 2 and 1 clusters, doubled to 4
            // and 2, for a net of +2.
            this.totalIncrementClusterSize += (int)(incRootFileClusterSize - decRootFileClusterSize);
        }

        internal void ReflectRootFileSizeChange()
        {
            this.shadowRootFile = this.shadowRootFile ?? this.fileManager?.MakeCopyRootFile();
            if (this.shadowRootFile == null)
            {
                return;
            }

            // The copy is serialized including the resource edits reflected so far, then compared
            // with stored file 131068.
            var rootFileSize = DetermineRootFileSize(this.shadowRootFile);
            var fileSize = GetFileSize(131068);

            ReflectCalculatedRootFileSizeChange(incrementFileSize: rootFileSize, decrementFileSize: fileSize);
        }

        internal void ReflectAuthFileSizeChange(AccessAuthorities auth)
        {
            // A null authority object sizes as 0.
            var authFileSize = this.DetermineAuthFileSize(auth);
            var fileSize = this.GetFileSize(131070);
            var commFileClusterSize = CalcFileClusterSize(authFileSize);
            var fileClusterSize = CalcFileClusterSize(fileSize);
            this.totalIncrementClusterSize += (int)(commFileClusterSize - fileClusterSize);
        }

        internal void ReflectAuthFileSizeChange(MarkingData.AuthFile authFile)
        {
            // Users are always sized. Settings enter both sides of the comparison only when the
            // auth file has a file number.
            var authUsersWriter = new AuthUsersWriter(authFile.Users);
            var authUsersSize = this.DetermineFileSize(authUsersWriter, EncodingBox.UTF8);
            var authUsersSaveSize = this.GetFileSize(131067);

            var authUsersClusterSize = CalcFileClusterSize(authUsersSize);
            var authUsersSaveClusterSize = CalcFileClusterSize(authUsersSaveSize);

            if (authFile.FileNo != null)
            {
                var authSettingsWriter = new AuthSettingsWriter(authFile.Settings);
                var authSettingsSize = this.DetermineFileSize(authSettingsWriter, EncodingBox.UTF8);
                var authSettingsSaveSize = this.GetFileSize(authFile.FileNo.Value);

                authUsersClusterSize += CalcFileClusterSize(authSettingsSize);
                authUsersSaveClusterSize += CalcFileClusterSize(authSettingsSaveSize);
            }

            this.totalIncrementClusterSize += (int)(authUsersClusterSize - authUsersSaveClusterSize);
        }

        /// <summary>
        /// Without a FileManager, for instance after disposal, capacity is always reported.
        /// </summary>
        internal bool HasCapacity()
        {
            if (this.fileManager == null)
            {
                return true;
            }

            // 追加分があるときだけ評価する
            if (0 < this.totalIncrementClusterSize)
            {
                // Only the free cluster count is used; the second output is ignored.
                this.fileManager.GetDriveSize(out var freeClusters, out var _);

                // SECCDCは最後にセクタが必要なので、必要分を減算する
                var lastSectorCount = 1;

                // SECCDCは４セクタ単位で書き込むので、４で割る
                var ss = 4;

                // もし、空き容量がマイナスになっていたら、０にしてしまうので、キャストしてからマイナスする。
                var availableClusters = (int)(freeClusters / ss) - lastSectorCount;
                // With 100 free clusters the limit is 100 / 4 - 1 = 24, so an increment of 30
                // fails. With fewer than 4 free clusters the limit is -1, so any positive
                // increment fails.
                if (this.totalIncrementClusterSize > availableClusters)
                {
                    return false;
                }
            }
            return true;
        }

        private IEnumerable<ResourceFile> FilterResourceFiles(IEnumerable<ResourceFile> resourceFiles)
        {
            var filtedFiles = new List<ResourceFile>();
            resourceFiles = resourceFiles ?? Enumerable.Empty<ResourceFile>();

            foreach (var rscFile in resourceFiles)
            {
                var fileType = rscFile?.FileType ?? (LmFileType)ushort.MaxValue;
                switch (fileType)
                {
                    case LmFileType.BmpFile:
                    case LmFileType.FontFile:

                    case LmFileType.VecFile:
                    case LmFileType.DxfFile:
                    case LmFileType.HpglFile:
                    case LmFileType.JpegFile:
                    case LmFileType.TtdFile:
                        filtedFiles.Add(rscFile);
                        continue;

                    default:
                        continue;
                }
            }
            return filtedFiles;
        }

        /// <summary>
        /// This and the other Determine methods measure size by writing into a MemoryStream and
        /// taking its length, so the estimate is the byte count these writers produce.
        /// </summary>
        private uint DetermineAuthFileSize(AccessAuthorities auth)
        {
            uint size = 0;
            if (auth != null)
            {
                using (var file = new MemoryStream())
                {
                    var serializer = SerializationUtil.GetInstance();
                    serializer.SerializeAccessAuthorities(auth, file);
                    size = (uint)file.Length;
                }
            }
            return size;
        }

        /// <summary>
        /// Both arguments are required. The encoding is passed to the writer, so it changes the
        /// byte count.
        /// </summary>
        private uint DetermineFileSize(OriginalFileWriter writer, Encoding encoding)
        {
            ThrowIf.Null(writer, nameof(writer));
            ThrowIf.Null(encoding, nameof(encoding));

            uint size = 0;
            using (var file = new MemoryStream())
            {
                writer.Write(file, encoding);
                size = (uint)file.Length;
            }
            return size;
        }

        private uint DetermineRootFileSize(LmRootFile lmRootFile)
        {
            uint size = 0;
            if (lmRootFile != null)
            {
                using (var file = new MemoryStream())
                {
                    var writer = new RootFileWriter();
                    writer.Write(lmRootFile, file);
                    size = (uint)file.Length;
                }
            }
            return size;
        }

        private uint DetermineCommonFileSize(RootFile rootFile)
        {
            uint size = 0;
            if (rootFile != null)
            {
                using (var file = new MemoryStream())
                {
                    var writer = new CommonFileWriter();
                    writer.Write(rootFile, file);
                    size = (uint)file.Length;
                }
            }
            return size;
        }

        private uint DetermineMarkFileSize(MarkingFile markFile)
        {
            uint size = 0;
            if (markFile != null)
            {
                using (var file = new MemoryStream())
                {
                    var writer = new MarkFileWriter();
                    writer.Write(markFile, file);
                    size = (uint)file.Length;
                }
            }
            return size;
        }

        private uint DetermineResourceFileSize(ResourceFile resourceFile)
        {
            // A null resource counts as 0.
            return (uint)(resourceFile != null ? WinFileSystemHelper.GetFileSizeInBytes(resourceFile.InnerFilepath) : 0);
        }

        /// <summary>
        /// Gets the file size about specified file or 0 when the specified file does not exist.
        /// </summary>
        /// <param name="fileNo">The file no.</param>
        private uint GetFileSize(int fileNo)
        {
            uint size = 0;
            if (this.fileManager != null)
            {
                var info = this.fileManager.GetFileInfo(fileNo);
                size = info?.FileSize ?? 0;
            }
            return size;
        }

        /// <summary>
        /// Rounds up to whole 4080-byte clusters: 0 bytes gives 0, 4080 gives 1 and 4081 gives 2.
        /// </summary>
        internal static uint CalcFileClusterSize(uint fileSize)
        {
            uint size = 0;
            if (fileSize != 0)
            {
                uint clusterCount = fileSize / 4080u;
                uint remain = fileSize % 4080u;

                size = clusterCount;
                if (0 < remain)
                {
                    size++;
                }
            }

            return size;
        }

        /// <summary>
        /// The matches were copied to arrays, so removing them from lmRootFile.Files does not alter
        /// the sequence being iterated.
        /// </summary>
        private void RemoveResourceFileInfo(LmRootFile lmRootFile, IEnumerable<LmFileInfo> fileInfos)
        {
            foreach (var info in fileInfos)
            {
                lmRootFile.Files.Remove(info);

                // フォント依存ファイルの場合、不整合が発生するので、内部データから削除する
                lmRootFile.RemoveFromFonts(info);
            }
        }

        private void AddResourceFileInfo(LmRootFile lmRootFile, ResourceFile resourceFile)
        {
            var path = resourceFile.InnerFilepath;
            var fileType = resourceFile.FileType;
            var fileInfo = this.CreateDummyFileInfo(path: path, fileType: fileType);

            // The entry goes into the shadow root file, so ReflectRootFileSizeChange counts it
            // when serializing.
            lmRootFile.AddNewFile(fileInfo);

            // フォント系ファイルは、フォントとの関連付けを行う
            if (fileInfo.FileType.IsFontFileType())
            {
                // Font files are also registered under the slot number parsed from the resource
                // key.
                var slotNo = FontSlot.ConvertToSlotNumber(resourceFile.Key);
                lmRootFile.AddToFonts(slotNo: slotNo, fileName: fileInfo.Filename);
            }
        }

        /// <summary>
        /// Graphics (logos) are matched by file name within the same type. Fonts are matched by
        /// slot key. Other types and null give no entries.
        /// </summary>
        private IEnumerable<LmFileInfo> FindAllFileInfo(LmRootFile lmRootFile, ResourceFile resourceFile)
        {
            if (resourceFile != null)
            {
                switch (resourceFile.FileType)
                {
                    case LmFileType.BmpFile:
                        return this.FindAllFileInfoByFileName(lmRootFile, resourceFile.FileType, Path.GetFileName(resourceFile.InnerFilepath));

                    case LmFileType.VecFile:
                    case LmFileType.DxfFile:
                    case LmFileType.HpglFile:
                    case LmFileType.JpegFile:
                    case LmFileType.TtdFile:
                        return this.FindAllFileInfoByFileName(lmRootFile, resourceFile.FileType, Path.GetFileName(resourceFile.InnerFilepath));

                    case LmFileType.FontFile:
                        // Fonts are matched by slot, so a font stored under a different file name
                        // in the same slot is still replaced.
                        return this.FindAllFileInfoBySlotKey(lmRootFile, resourceFile.Key);

                    default:
                        break;
                }
            }

            return Enumerable.Empty<LmFileInfo>();
        }

        private IEnumerable<LmFileInfo> FindAllFileInfoByFileName(LmRootFile lmRootFile, LmFileType fileType, string fileName)
        {
            return lmRootFile.Files.FindAll(fileType, fileName).ToArray();
        }

        private IEnumerable<LmFileInfo> FindAllFileInfoBySlotKey(LmRootFile lmRootFile, string slotKey)
        {
            var slotNo = FontSlot.ConvertToSlotNumber(slotKey);
            return lmRootFile.FindAllFontFileInfoBySlotNo(slotNo).ToArray();
        }

        private LmFileInfo CreateDummyFileInfo(string path, LmFileType fileType)
        {
            var filenoDummy = 129999;    // to avoid conflict into any filenos.
            var dateTimeDummy = DateTime.Now;
            var md5ChecksumDummy = new byte[16];
            LmFileInfo result = null;

            // FileMode.Open throws when the file at path is missing, so each filtered resource
            // must exist on disk.
            using (var fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                result = new LmFileInfo(
                            fileno: filenoDummy,
                            fileSize: (uint)fs.Length,
                            fileType: fileType,
                            filename: PathHelper.GetFileName(path),
                            dateModified: dateTimeDummy,
                            hashCode: md5ChecksumDummy,
                            parentFileNo: 131071);
            }

            return result;
        }
    }
}
