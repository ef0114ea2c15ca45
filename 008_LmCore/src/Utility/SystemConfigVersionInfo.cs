/*
 * Decodes packed unsigned integers into version parts held as plain objects, then formats or
 * checks them. Each factory splits a decimal number into digit characters when it has the expected
 * length, or else keeps the whole number as Major.
 */
namespace LmCore.Utility
{
    internal class SystemConfigVersionInfo
    {
        internal object Major
        {
            get;
            set;
        }

        internal object Minor
        {
            get;
            set;
        }

        internal object Revision
        {
            get;
            set;
        }

        internal object Build
        {
            get;
            set;
        }

        public override string ToString() => VersionFormatter.GetInstance().Format(Major, Minor, Revision, Build);

        /// <summary>
        /// Passes null for Build, so the formatter gets only the first three parts.
        /// </summary>
        public string ToShortString() => VersionFormatter.GetInstance().Format(Major, Minor, Revision, null);

        public bool Validate()
        {
            // Major may be a char, a uint or null depending on the factory, so it is compared as
            // text.
            string majorValue = Major?.ToString() ?? string.Empty;
            return !string.IsNullOrEmpty(majorValue) && !StringHelper.CompareOrdinal(majorValue, "0");
        }

        public static SystemConfigVersionInfo Create(uint data)
        {
            // The model comes from the top 16 bits and the build from the low 8 bits; bits 8-15
            // are dropped. Example: 0x0C1C0007 gives 3100 and 7, so Major '3', Minor '1', Revision
            // "00", Build 7.
            uint fpgaModel = (data & 0xFFFF0000) >> 16;
            uint build = (data & 0x000000FF);

            SystemConfigVersionInfo info = new SystemConfigVersionInfo();

            string strFpga = fpgaModel.ToString();
            if (4 == strFpga.Length)
            {
                info.Major = strFpga[0];
                info.Minor = strFpga[1];
                info.Revision = string.Concat(strFpga[2], strFpga[3]);
                info.Build = build;
            }
            else
            {
                // Minor and Revision stay null here.
                info.Major = fpgaModel;
                info.Build = build;
            }

            return info;
        }

        public static SystemConfigVersionInfo Create(uint fpga, uint revision, uint build)
        {
            SystemConfigVersionInfo info = new SystemConfigVersionInfo();

            string strFpga = fpga.ToString();
            // Example: fpga 31 with revision 5 gives '3', '1', "05"; any other length keeps only
            // Major and discards revision and build.
            if (2 == strFpga.Length)
            {
                info.Major = strFpga[0];
                info.Minor = strFpga[1];
                info.Revision = string.Format("{0:00}", revision);
                info.Build = build;
            }
            else
            {
                info.Major = fpga;
            }

            return info;
        }

        public static SystemConfigVersionInfo CreateWithLegacyFormat(uint data)
        {
            // Reads bits 8-23 instead; Revision and Build are never set.
            uint fpgaModel = (data & 0x00FFFF00) >> 8;

            SystemConfigVersionInfo info = new SystemConfigVersionInfo();

            string strFpga = fpgaModel.ToString();
            if (2 == strFpga.Length)
            {
                info.Major = strFpga[0];
                info.Minor = strFpga[1];
            }
            else
            {
                info.Major = fpgaModel;
            }

            return info;
        }
    }
}
