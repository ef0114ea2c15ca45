/*
 * Holds a fixed description of one external image processor: its type, a display name derived from
 * that type, and the IP address and command port used to reach it. All four values are set once in
 * the constructor and exposed through getter-only properties, whose attributes add type
 * converters, localized labels and IP validation.
 */
using System.ComponentModel;
using System.Net;
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    public class ExternalDeviceViewModel : ViewModelBase
    {
        private readonly ImageProcessorType imageProcessorType;
        private readonly string modelName;
        private readonly IPAddress ipAddress;
        private readonly ushort commandPort;

        public ExternalDeviceViewModel(ImageProcessorType type, IPAddress ipAddress, ushort commandPort)
        {
            imageProcessorType = type;
            // The name is computed once here; it stays in step with the type because neither field
            // can change after construction.
            modelName = EnumHelper.GetDisplayName(type);
            this.ipAddress = ipAddress;
            this.commandPort = commandPort;
        }

        [LocalizedDisplayName("ImageProcessorTypeName")]
        [TypeConverter(typeof(ImageProcessorTypeConverter))]
        public ImageProcessorType ModelType
        {
            get { return imageProcessorType; }
        }

        public string ModelName
        {
            get { return modelName; }
        }

        [TypeConverter(typeof(IpAddressConverter))]
        [LocalizedDisplayName("ConstIPAddressName")]
        [IPAddressValidation(DenyReservedAddress = false)]
        public IPAddress IpAddress
        {
            get { return ipAddress; }
        }

        public ushort CommandPort
        {
            get { return commandPort; }
        }
    }
}
