/*
 * Holds a three-part version number (major, minor, build) that is parsed from and printed as
 * dotted text and compared through ComponentVersionComparer.
 */
using System;
using System.Linq;

namespace LmCore.Utility
{
    public class ComponentVersion : ICloneable
    {
        protected ComponentVersion() { }

        public ComponentVersion(uint major, uint minor, uint build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        public object Clone()
        {
            // For this class's three uint properties, the shallow copy is fully independent of the
            // original.
            return MemberwiseClone();
        }

        public uint Major { get; protected set; }
        public uint Minor { get; protected set; }
        public uint Build { get; protected set; }

        #region LmComponentsElementから申し送りしたメソッド

        public static ComponentVersion Parse(string text)
        {
            uint[] parts = StringHelper.SplitAsUInt(text, ".", 3).ToArray();
            // Fewer than three values from the split give null rather than an exception; any
            // values past the third are not used.
            if (parts.Length < 3) { return null; }

            return new ComponentVersion(parts[0], parts[1], parts[2]);
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor, Build);
        }
        #endregion
    }
}
