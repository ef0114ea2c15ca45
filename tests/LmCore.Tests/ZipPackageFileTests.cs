using System;
using System.IO;
using System.IO.Compression;
using LmCore.Packaging;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// A part whose name holds a space and Japanese letters is extracted under that name.
    /// </summary>
    public class ZipPackageFileTests
    {
        [Fact]
        public void UncompressKeepsOriginalFileNames()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ZipPackageFileTests_" + Guid.NewGuid().ToString("N"));
            var src = Directory.CreateDirectory(Path.Combine(dir, "src")).FullName;
            var dst = Directory.CreateDirectory(Path.Combine(dir, "dst")).FullName;
            try
            {
                // A package as Compress writes it: the part name is the escaped file name.
                File.WriteAllText(Path.Combine(src, "[Content_Types].xml"),
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"txt\" ContentType=\"\" /></Types>");
                File.WriteAllText(Path.Combine(src, Uri.EscapeDataString("マーク 1.txt")), "data");
                var archive = Path.Combine(dir, "a.lmz");
                ZipFile.CreateFromDirectory(src, archive);

                Assert.True(new ZipPackageFile().Uncompress(archive, dst));

                Assert.Equal("data", File.ReadAllText(Path.Combine(dst, "マーク 1.txt")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
