/*
 * Builds an export input with an empty maintenance record array and one periodic record, runs the
 * tab-delimited text writer over it into memory, and checks that both fields of the periodic
 * record appear in the output.
 */
using System.IO;
using LmCore.LoggingData;
using LmCore.Packaging;
using LmCore.Packaging.LoggingData;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// Exporting the maintenance log when only periodic maintenance records exist.
    /// </summary>
    public class RefinedMaintenanceLogTextWriterTests
    {
        [Fact]
        public void PeriodicRecordsAreWrittenWithoutMaintenanceRecords()
        {
            var input = new RefinedMaintenanceLogTextWriterInput
            {
                MaintLogRecords = new RefinedMaintenanceLogRecord[0],
                PeriodicMaintRecords = new[] { new RefinedPeriodicMaintenanceRecord { ItemName = "Lens", Message = "Clean" } },
                AllowNotice = true,
            };

            var text = new StringWriter();
            // A tab is the field separator, and the text is read only after the using block has
            // disposed the delimited writer.
            using (var dtw = new DelimitedTextWriter(text, "\t"))
            {
                new RefinedMaintenanceLogTextWriter().Export(dtw, input, null);
            }

            Assert.Contains("Lens", text.ToString());
            Assert.Contains("Clean", text.ToString());
        }
    }
}
