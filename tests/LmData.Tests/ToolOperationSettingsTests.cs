/*
 * Serializes tool operation settings with a set refresh type, frequency and test dialog flag to
 * XML text, deserializes that text and checks all three values return.
 */
using System.IO;
using System.Xml.Serialization;
using LmCore.Utility;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Saving and loading the tool operation settings as XML.
    /// </summary>
    public class ToolOperationSettingsTests
    {
        [Fact]
        public void XmlRoundTripKeepsTheRefreshSettingsAndOptions()
        {
            var source = new ToolOperationSettings
            {
                RefreshType = MonitorRefreshType.ManualRefresh,
                RefreshFrequency = 2500,
                IsTestDialogOpen = false,
            };

            var serializer = new XmlSerializer(typeof(ToolOperationSettings));
            // A StringWriter keeps the XML in memory, and its text is read back through a
            // StringReader.
            var writer = new StringWriter();
            serializer.Serialize(writer, source);
            var loaded = (ToolOperationSettings)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(MonitorRefreshType.ManualRefresh, loaded.RefreshType);
            Assert.Equal(2500, loaded.RefreshFrequency);
            Assert.False(loaded.IsTestDialogOpen);
        }
    }
}
