using System;
using System.IO;
using System.Linq;
using VeltaLor;
using Xunit;

namespace VeltaLor.Tests
{
    /// <summary>
    /// Commands against the marker stand-in over Ethernet on 127.0.0.1.
    /// </summary>
    public class CommandsTests
    {
        private static Commands Connect(StandInProcess marker)
        {
            Commands c = new Commands();
            Assert.True(c.Configure("eth"));
            c.IpAddr("127.0.0.1");
            c.IpPort(marker.Port);
            Assert.True(c.Open());
            Assert.Equal(Datalink.LinkResult.Success, c.Initialize());
            return c;
        }

        [Fact]
        public void FileWrittenIsListedReadBackAndDeleted()
        {
            using (StandInProcess marker = new StandInProcess())
            {
                Commands c = Connect(marker);
                try
                {
                    Assert.True(c.LmpdName(out string name));
                    Assert.StartsWith("LP-RH300S(", name);

                    // Every byte value, SOH, EOT and DLE included, over more than one chunk.
                    byte[] content = Enumerable.Range(0, 9000).Select(i => (byte)(i * 7)).ToArray();
                    // The info block's contents are arbitrary; only their return unchanged through
                    // LmfsInfo is checked.
                    byte[] info = new byte[496];
                    info[0] = 0x10; info[6] = 4; info[16] = (byte)'A'; info[18] = (byte)'B';
                    const uint fno = 123;

                    Assert.Equal(Response.OK, c.LmfsWriteOpen(fno));
                    // With 4080-byte chunks the 9000 bytes go out as 4080, 4080 and 840; the last
                    // call passes 840 as the length while the rest of the reused buffer still
                    // holds bytes of the previous chunk.
                    byte[] buf = new byte[4080];
                    for (int pos = 0; pos < content.Length; pos += buf.Length)
                    {
                        int n = Math.Min(buf.Length, content.Length - pos);
                        Array.Copy(content, pos, buf, 0, n);
                        Assert.Equal(Response.OK, c.LmfsWriteData((uint)n, buf));
                    }
                    Assert.Equal(Response.OK, c.LmfsWriteClose(info));

                    byte[] page = new byte[512];
                    Assert.Equal(Response.OK, c.LmfsList(0, page));
                    // The list page is a bitmap with one bit per file number: file 123 is bit 3 of
                    // byte 15 and must be clear, while unused 124, bit 4 of the same byte, is set,
                    // so a clear bit marks a used number.
                    Assert.Equal(0, page[fno / 8] & (1 << (int)(fno % 8)));
                    Assert.NotEqual(0, page[(fno + 1) / 8] & (1 << (int)((fno + 1) % 8)));

                    byte[] infoBack = new byte[496];
                    Assert.Equal(Response.OK, c.LmfsInfo(fno, out uint size, infoBack));
                    // The size reported is the whole 9000 bytes written, not a chunk's size.
                    Assert.Equal((uint)content.Length, size);
                    Assert.Equal(info, infoBack);

                    Assert.Equal(Response.OK, c.LmfsReadOpen(fno));
                    MemoryStream read = new MemoryStream();
                    Response r;
                    while ((r = c.LmfsReadData(out uint got, buf)) == Response.OK) read.Write(buf, 0, (int)got);
                    Assert.Equal(Response.LmfsEndRead, r);
                    Assert.Equal(Response.OK, c.LmfsReadClose());
                    Assert.Equal(content, read.ToArray());

                    Assert.Equal(Response.OK, c.LmfsDeleteOpen(fno));
                    // The delete data step answers ALL_DATA_READ rather than OK.
                    Assert.Equal(Response.ALL_DATA_READ, c.LmfsDeleteData());
                    Assert.Equal(Response.OK, c.LmfsDeleteClose());
                    // After the delete, both LmfsTest and a fresh read open report
                    // LMFS_ScratchpadIsEmpty for the same number.
                    Assert.Equal(Response.LMFS_ScratchpadIsEmpty, c.LmfsTest(fno));
                    Assert.Equal(Response.LMFS_ScratchpadIsEmpty, c.LmfsReadOpen(fno));

                    Assert.True(c.Terminate());
                }
                finally
                {
                    c.Close();
                }
            }
        }

        [Fact]
        public void ConfigStringsAndMarkerNameRoundTrip()
        {
            using (StandInProcess marker = new StandInProcess())
            {
                Commands c = Connect(marker);
                try
                {
                    Assert.Equal(Response.OK, c.SudoSetModelType("LP-ZV200P"));
                    Assert.Equal(Response.OK, c.SudoGetModelType(out string model));
                    Assert.Equal("LP-ZV200P", model);

                    Assert.Equal(Response.OK, c.SudoSetUsername("Line 3"));
                    byte[] data = new byte[256];
                    // The user name comes back as dcnt bytes of UTF-16 text, with supported set to
                    // 1.
                    Assert.True(c.LmpdUsername(out int supported, out int dcnt, data));
                    Assert.Equal(1, supported);
                    Assert.Equal("Line 3", System.Text.Encoding.Unicode.GetString(data, 0, dcnt));

                    Assert.Equal(Response.RANGE, c.SudoConfigData((ConfigAddr)2, 1));
                }
                finally
                {
                    c.Close();
                }
            }
        }
    }
}
