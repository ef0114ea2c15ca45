/*
 * Builds ZLB archives byte by byte and checks ZlbArchive.Unpack. Unpack reads a set-file archive
 * and a command-file archive, pairs their entries by number and extracts each pair into the
 * destination directory. It adds numbers without a partner to the caller's list and clears its
 * output when it fails. xUnit creates a new instance for each test, so each test gets its own
 * temporary directory, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace LmCore.Conversion.Tests
{
    public class ZlbArchiveTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "zlbtest-" + Guid.NewGuid().ToString("N"));

        public ZlbArchiveTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// One archive entry: the 48-byte header (sizes, DOS date 2020-01-01, name, compress type
        /// 1) followed by a 2-byte zlib header and the deflate data.
        /// </summary>
        private static byte[] Entry(string name, string text, byte compressType = 1)
        {
            // The body is compressed after the two header bytes written just below it, so the data
            // block carries those bytes in front of the deflate output.
            var body = Encoding.ASCII.GetBytes(text);
            var data = new MemoryStream();
            data.WriteByte(0x78);
            data.WriteByte(0x9C);
            // leaveOpen keeps the data stream usable; disposing the DeflateStream flushes its
            // final block before the length is taken.
            using (var deflate = new DeflateStream(data, CompressionMode.Compress, true))
            {
                deflate.Write(body, 0, body.Length);
            }
            var header = new byte[48];
            // Offset 0 holds the entry's total length, header included. For example, 30 bytes of
            // data give 78. Offset 4 holds the uncompressed text length.
            BitConverter.GetBytes((uint)(48 + data.Length)).CopyTo(header, 0);
            BitConverter.GetBytes((uint)body.Length).CopyTo(header, 4);
            BitConverter.GetBytes((ushort)0x5021).CopyTo(header, 8);
            // The name starts at offset 14; names longer than 33 bytes would overrun into byte 47,
            // the compress-type byte.
            Encoding.ASCII.GetBytes(name).CopyTo(header, 14);
            header[47] = compressType;
            var entry = new MemoryStream();
            entry.Write(header, 0, header.Length);
            // WriteTo copies the whole buffer no matter where the stream's position is.
            data.WriteTo(entry);
            return entry.ToArray();
        }

        private string Archive(string name, params byte[][] entries)
        {
            var path = Path.Combine(_dir, name);
            using (var fs = File.Create(path))
            {
                // The entries are concatenated with no archive-level header between or around
                // them.
                foreach (var e in entries) fs.Write(e, 0, e.Length);
            }
            return path;
        }

        [Fact]
        public void Unpack_PairsSetAndCommandFilesByNumber()
        {
            // Set numbers 1 and 2 and command numbers 1 and 3 give one pair (1). Numbers 2 and 3
            // are left without a partner.
            var context = new ZlbArchive.UnpackingContext
            {
                FilePathForNL1 = Archive("NL1_ALL.ZLB", Entry("SET001.TMP", "[Set]\r\nComment=ONE\r\n"), Entry("SET002.TMP", "[Set]\r\n")),
                FilePathForNL2 = Archive("NL2_ALL.ZLB", Entry("CMD001.TMP", "[M0]\r\nSt=0\r\n"), Entry("CMD003.TMP", "[M0]\r\n")),
                DestDirectoryPath = Path.Combine(_dir, "out"),
            };
            var unpaired = new List<int>();

            ZlbArchive.Unpack(context, unpaired);

            Assert.True(context.IsSucceeded);
            // Item1 is the pair's number, Item2 the set file's path and Item3 the command file's
            // path.
            var pair = Assert.Single(context.DestFilePaths);
            Assert.Equal(1, pair.Item1);
            Assert.Equal("[Set]\r\nComment=ONE\r\n", File.ReadAllText(pair.Item2));
            Assert.Equal("[M0]\r\nSt=0\r\n", File.ReadAllText(pair.Item3));
            // The extracted file takes its modification time from the date stored in its entry
            // header.
            Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTime(pair.Item2));
            // The unpaired numbers come back in ascending order, 2 then 3.
            Assert.Equal(new[] { 2, 3 }, unpaired);
        }

        [Fact]
        public void Unpack_FailsAndRemovesOutputOnAnUnknownCompressType()
        {
            var context = new ZlbArchive.UnpackingContext
            {
                FilePathForNL1 = Archive("NL1_ALL.ZLB", Entry("SET001.TMP", "[Set]\r\n"), Entry("SET002.TMP", "[Set]\r\n", 0)),
                FilePathForNL2 = Path.Combine(_dir, "missing.ZLB"),
                DestDirectoryPath = Path.Combine(_dir, "out"),
            };

            ZlbArchive.Unpack(context, new List<int>());

            // On failure no paths are reported and the destination directory is removed entirely.
            Assert.False(context.IsSucceeded);
            Assert.Empty(context.DestFilePaths);
            Assert.False(Directory.Exists(context.DestDirectoryPath));
        }
    }
}
