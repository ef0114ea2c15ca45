/*
 * Round-trips the root file (its file table, settings entry, font list and font-change date)
 * through RootFileWriter and RootFileReader, and both auth files through their writers and readers
 * using UTF-8. The root tests share WriteRoot, which also returns the object it wrote so hashes
 * can be compared. The auth tests share Write, which turns any OriginalFileWriter's output into a
 * fresh stream for reading.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LmConv.AuthFile;
using LmConv.RootFile;
using LmCore;
using LmCore.MarkingData;
using LmCore.Session;
using Xunit;

namespace LmConv.Tests
{
    /// <summary>
    /// The root file and the auth files read back what their writers wrote.
    /// </summary>
    public class RootAndAuthFileTests
    {
        /// <summary>
        /// A fixed timestamp with whole seconds lets dates be compared for exact equality after
        /// reading back.
        /// </summary>
        private static readonly DateTime Date = new DateTime(2024, 5, 6, 7, 8, 9);

        private static byte[] WriteRoot(out LmRootFile root)
        {
            root = new LmRootFile { Settings = new LmFileInfo(131069, LmFileType.CommonFile, "CommonSetting", Date, 12) };
            // The marking file gets a 16-byte hash (bytes 1 to 16) and LocalIndex 77; the font
            // file has a null hash and no LocalIndex.
            root.Files.Add(new LmFileInfo(12, 4096, LmFileType.MarkingFile, "job12", Date, Enumerable.Range(1, 16).Select(i => (byte)i).ToArray(), -1) { LocalIndex = 77 });
            root.Files.Add(new LmFileInfo(40, 100, LmFileType.FontFile, "font.fonx", Date, null, -1));
            root.AddToFonts(2, "font.fonx");
            root.DateFontChanged = Date;
            using (var ms = new MemoryStream())
            {
                new RootFileWriter().Write(root, ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void RootFileReadsBackFilesSettingsAndFonts()
        {
            var bytes = WriteRoot(out var root);
            var read = new RootFileReader().Read(new MemoryStream(bytes));

            // Each file is flattened to "fileno:name:size:localIndex:type". The font file never
            // had its LocalIndex set, so it is expected to read back as 0.
            Assert.Equal(new[] { "12:job12:4096:77:MarkingFile", "40:font.fonx:100:0:FontFile" },
                read.Files.Select(f => $"{f.Fileno}:{f.Filename}:{f.FileSize}:{f.LocalIndex}:{f.FileType}"));
            Assert.Equal(root.Files[0].HashCode, read.Files[0].HashCode);
            Assert.Equal(Date, read.Files[1].DateModified);
            Assert.Equal(new object[] { 131069, "CommonSetting", 12 }, new object[] { read.Settings.Fileno, read.Settings.Filename, read.Settings.ParentFileno });
            // Fonts are compared as key/value pairs; the single entry maps 2 to the font file's
            // name.
            Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<int, string>(2, "font.fonx") }, read.Fonts);
            Assert.Equal(Date, read.DateFontChanged);
        }

        [Fact]
        public void RootFileCutInsideItsLastElementGivesEndOfStream()
        {
            // Cutting 4 bytes leaves the last entry in place but only part of its date, which must
            // raise EndOfStreamException rather than return partial data.
            var bytes = WriteRoot(out _);

            // The font-change date is the last element: its entry is there, half its date is not.
            Assert.Throws<EndOfStreamException>(() => new RootFileReader().Read(new MemoryStream(bytes.Take(bytes.Length - 4).ToArray())));
        }

        [Fact]
        public void AuthUsersReadBackGroupsAndPassword()
        {
            var users = AuthUsers.CreateDefaultUsers();
            users.SetLegacyUserPassword("s3cret");

            // The default users plus a legacy password set on them are written and read back with
            // the same encoding.
            var read = new AuthUsersReader().Read(Write(new AuthUsersWriter(users)), Encoding.UTF8);

            Assert.Equal(users.GroupInfoList.Select(g => (g.GroupId, g.FileNo, g.Name)), read.GroupInfoList.Select(g => (g.GroupId, g.FileNo, g.Name)));
            Assert.True(read.VerifyLegacyUserPassword("s3cret"));
            Assert.False(read.VerifyLegacyUserPassword("other"));
        }

        [Fact]
        public void AuthSettingsReadBackOperationsAndRanges()
        {
            // The settings come from an AuthFile built with a null argument; one operation and one
            // edit range are added before writing.
            var settings = new LmCore.MarkingData.AuthFile(null).Settings;
            settings.Add(ExecutableOperationId.SelectFile, true);
            settings.Add(EditableRangeCollectionId.MarkingObject, EditableRangeType.ForEdit, "1-20");

            var read = new AuthSettingsReader().Read(Write(new AuthSettingsWriter(settings)), Encoding.UTF8);

            Assert.True(read.Find(ExecutableOperationId.SelectFile).CanExecute);
            Assert.Equal("1-20", read.Find(EditableRangeCollectionId.MarkingObject, EditableRangeType.ForEdit).RangeText);
        }

        /// <summary>
        /// A new stream over the written bytes starts at position 0 and does not depend on the
        /// stream the writer used.
        /// </summary>
        private static MemoryStream Write(Common.OriginalFileWriter writer)
        {
            var ms = new MemoryStream();
            writer.Write(ms, Encoding.UTF8);
            return new MemoryStream(ms.ToArray());
        }
    }
}
