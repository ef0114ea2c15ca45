/*
 * Checks Datalink.Datagram framing: Prepared builds an LmfsWrite data frame with an argument, five
 * payload bytes and the id 0x8001, and each check starts from a fresh one. The first test reads
 * back length, padding, id and argument; the second alters one byte or the length and expects the
 * frame check to fail.
 */
using VeltaLor;
using Xunit;

namespace VeltaLor.Tests
{
    /// <summary>
    /// The frame checks every device exchange rests on: a prepared Datagram is accepted, and a
    /// changed byte or a wrong length is rejected.
    /// </summary>
    public class DatagramTests
    {
        private static Datalink.Datagram Prepared()
        {
            Datalink.Datagram d = new Datalink.Datagram();
            d.SetCmd(Datalink.Cmd.LmfsWrite);
            d.SetSubcmd(Datalink.Subcmd.Data);
            d.SetArg(0x12345678);
            d.SetData(new byte[] { 1, 4, 0x10, 0xff, 7 }, 5);
            d.Prepare(0x8001);
            return d;
        }

        [Fact]
        public void PreparedFrameIsAcceptedAndPadded()
        {
            Datalink.Datagram d = Prepared();
            // The five payload bytes end in a 20-byte frame whose last three bytes are zero
            // padding.
            Assert.Equal(20, d.dlen);
            Assert.Equal(0, d.data[17] | d.data[18] | d.data[19]);
            Assert.False(d.isFrameError());
            Assert.Equal((ushort)0x8001, d.GetUniqueID());
            Assert.Equal(0x12345678u, d.GetArg(0));
        }

        [Fact]
        public void ChangedByteOrLengthIsRejected()
        {
            Datalink.Datagram d = Prepared();
            d.data[13] ^= 0x20;
            Assert.True(d.isRxFrameError());

            d = Prepared();
            d.dlen = 16;
            Assert.True(d.isRxFrameError());

            d = Prepared();
            d.dlen = 18;
            Assert.True(d.isRxFrameError());

            d = Prepared();
            d.dlen = 0;
            Assert.True(d.isFrameError());
        }
    }
}
