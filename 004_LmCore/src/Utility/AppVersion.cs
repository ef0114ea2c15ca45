/*
 * Reads the product version numbers, product name and comments from the file version resource of
 * the application assembly and keeps them in one cached object. Create is the only way to get an
 * instance. The first successful read is stored and returned on every later call. A failed read
 * returns null, and the next call tries again.
 */
using System.Diagnostics;

namespace LmCore.Utility
{
    public class AppVersion
    {
        public string ProductName { get; private set; } = string.Empty;

        public string Comments { get; private set; } = string.Empty;

        AppVersion() { }

        public uint Major { get; private set; }
        public uint Minor { get; private set; }
        public uint Build { get; private set; }
        public uint Revision { get; private set; }

        static AppVersion CachedVersion;

        public static AppVersion Create()
        {
            if (null != CachedVersion) { return CachedVersion; }

            string filePath = AssemblyHelper.GetAppAssembly()?.Location;
            if (string.IsNullOrEmpty(filePath)) { return null; }
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);
            if (null == info) { return null; }

            CachedVersion = new AppVersion
            {
                Major = (uint)info.ProductMajorPart,
                Minor = (uint)info.ProductMinorPart,
                Build = (uint)info.ProductBuildPart,
                Revision = (uint)info.ProductPrivatePart,
                ProductName = info.ProductName,
                Comments = info.Comments,
            };
            return CachedVersion;
        }

        public override string ToString()
        {
            return ToString(false);
        }

        public string ToString(bool isShort)
        {
            if (isShort)
            {
                return $"{Major}.{Minor}.{Build}";
            }
            else
            {
                return $"{Major}.{Minor}.{Build}.{Revision}";
            }
        }
    }
}
