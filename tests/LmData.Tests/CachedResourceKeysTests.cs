using LmCore.Session;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Copies of resource key sets, as CachedResourceInfo.CopyTo makes them.
    /// </summary>
    public class CachedResourceKeysTests
    {
        [Fact]
        public void CopyOfKeysWithoutFileNumberDoesNotThrow()
        {
            var empty = new CachedResourceKeys();

            var copy = new CachedResourceKeys(empty);

            Assert.NotNull(copy);
        }
    }
}
