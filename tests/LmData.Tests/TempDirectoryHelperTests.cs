/*
 * Creates a temp folder for this process, makes a look-alike folder for another process id,
 * deletes all temp folders and checks that only this process's folder is gone.
 */
using System.Diagnostics;
using System.IO;
using LmCore.Utility;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Clean-up of this process's temp folders.
    /// </summary>
    public class TempDirectoryHelperTests
    {
        [Fact]
        public void DeleteAllTempDirectoriesLeavesAnotherProcessFolders()
        {
            TempDirectoryHelper.Initialize();
            var own = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.Unclassified);

            // The folder a process whose id is this one's followed by 0 would create.
            int otherId;
            using (var process = Process.GetCurrentProcess())
            {
                // Multiplying by ten appends a 0, so the other id starts with this id's digits;
                // only an exact match on the id leaves that folder in place.
                otherId = process.Id * 10;
            }
            var other = Path.Combine(Path.GetTempPath(), "LMUTempDir_" + otherId + "_0_000000");
            Directory.CreateDirectory(other);
            try
            {
                TempDirectoryHelper.DeleteAllTempDirectories();

                Assert.False(Directory.Exists(own));
                Assert.True(Directory.Exists(other));
            }
            finally
            {
                if (Directory.Exists(other)) Directory.Delete(other, true);
            }
        }
    }
}
