/*
 * Sets both image processor ports on a new position-use combination setting, saves it with a
 * binary formatter into memory, loads a fresh copy from the same stream and checks both ports come
 * back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// The image processor ports read from the marker survive a save and load.
    /// </summary>
    public class ImageProcessorCombinationSettingTests
    {
        [Fact]
        public void SaveAndLoadKeepTheStoredPorts()
        {
            var source = new ImageProcessorCombinationSetting(null, ImageProcessorUse.POSITION) { ImageProcessorType = ImageProcessorType.VisionSensor };
            source.PortA = 5001;
            source.PortB = 5002;

            ImageProcessorCombinationSetting loaded;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, source);
                // The stream is rewound so the second formatter reads from the start.
                stream.Position = 0;
                loaded = (ImageProcessorCombinationSetting)new BinaryFormatter().Deserialize(stream);
            }

            Assert.Equal(5001, loaded.PortA);
            Assert.Equal(5002, loaded.PortB);
        }
    }
}
