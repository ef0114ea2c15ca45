using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DeleteUserData.Utility;
using Xunit;

namespace DeleteUserData.Tests
{
    /// <summary>
    /// The user-management file (id_info) as LaserMarker.ReadAuthUsers reads it: the legacy
    /// administrator password is found and checked. No WPF type is touched.
    /// </summary>
    public class AuthUsersReaderTests
    {
        /// <summary>
        /// One group (file number 130967) and one nameless user of group 0; version 1 stores the
        /// password as text, version 2 as the hex SHA-256 of its UTF-8 bytes.
        /// </summary>
        private static MemoryStream AuthFile(ushort version, string password)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(0x584E5553u); w.Write((ushort)0x3101); w.Write(version); w.Write((ushort)12); w.Write((ushort)2);
            w.Write((ushort)0x3101); w.Write((ushort)0); w.Write(36u); w.Write(1u);
            w.Write((ushort)0x3102); w.Write((ushort)0); w.Write(52u); w.Write(1u);
            // group: id 0, empty name, file number 130967
            w.Write((ushort)0x3101); w.Write((ushort)16); w.Write((ushort)0); w.Write((ushort)0); w.Write(130967u); w.Write(0u);
            // user: group 0, empty name, password padded to 4 bytes
            var pwd = Encoding.ASCII.GetBytes(password);
            var padded = (pwd.Length + 1 + 3) & ~3;
            w.Write((ushort)0x3102); w.Write((ushort)(16 + padded)); w.Write((ushort)0); w.Write((ushort)0);
            w.Write((ushort)0); w.Write((ushort)pwd.Length); w.Write(0u); w.Write(pwd); w.Write(new byte[padded - pwd.Length]);
            return ms;
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void LegacyAdminPasswordIsFoundAndChecked(int version)
        {
            var stored = version < 2 ? "secret" : string.Concat(
                SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("secret")).Select(b => b.ToString("x2")));

            var users = new AuthUsersReader().Read(AuthFile((ushort)version, stored), Encoding.UTF8);

            Assert.True(users.HasLegacyUserPassword());
            Assert.True(users.VerifyLegacyUserPassword("secret"));
            Assert.False(users.VerifyLegacyUserPassword("secreT"));
        }
    }
}
