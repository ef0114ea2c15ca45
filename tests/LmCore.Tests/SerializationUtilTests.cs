/*
 * Serializes a root file to a temporary file and deserializes it, checking that its modified date
 * comes back unchanged. The same file is then overwritten with a BinaryFormatter-serialized
 * StringBuilder, and deserializing it must throw LaserMarkerException. The finally block deletes
 * the temporary file whether the asserts pass or fail.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Packaging;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// A serialized root file reads back, and a file that names a type outside the marking data is refused.
    /// </summary>
    public class SerializationUtilTests
    {
        [Fact]
        public void RootFileReadsBack_AndAForeignTypeIsRefused()
        {
            // GetTempFileName creates an empty file, and the serializer writes over it.
            var path = Path.GetTempFileName();
            try
            {
                SerializationUtil.GetInstance().SerializeRootFile(new RootFile(new DateTime(2026, 12, 17), "LP-RH300S"), path);
                Assert.Equal(new DateTime(2026, 12, 17), SerializationUtil.GetInstance().DeserializeRootFile(path, out _).FileInfo.DateModified);

                // File.Create truncates the file, so only the StringBuilder graph remains in it.
                using (var stream = File.Create(path))
                {
                    new BinaryFormatter().Serialize(stream, new StringBuilder("root"));
                }
                Assert.Throws<LaserMarkerException>(() => SerializationUtil.GetInstance().DeserializeRootFile(path, out _));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
