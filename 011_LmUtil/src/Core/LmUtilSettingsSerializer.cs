/*
 * Loads and saves LmUtilSettings as XML with DataContractSerializer. Read never throws and never
 * returns null. A null or empty path, a missing file, a read or parse failure, or content of
 * another type all give a fresh LmUtilSettings with its default values. Write returns false
 * instead of throwing and writes indented UTF-8 without a byte-order mark.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using LmCore.Utility;

namespace LmUtil.Core
{
    /// <summary>
    /// <see cref="LmUtilSettings"/>の永続化保存および未存在時における初期値の表現を実現する。
    /// </summary>
    internal class LmUtilSettingsSerializer
    {
        #region Singleton instance

        private static LmUtilSettingsSerializer Instance;

        [DebuggerStepThrough]
        internal static LmUtilSettingsSerializer GetInstance()
        {
            return Instance ?? (Instance = new LmUtilSettingsSerializer());
        }

        #endregion
        #region Construction and finalization

        [DebuggerStepThrough]
        private LmUtilSettingsSerializer() { }

        #endregion
        #region Operation

        internal LmUtilSettings Read(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new LmUtilSettings();
            }
            if (!WinFileSystemHelper.FileExists(path))
            {
                return new LmUtilSettings();
            }

            try
            {
                // FileShare.Read lets other readers open the file while it is being read.
                using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var serializer = new DataContractSerializer(typeof(LmUtilSettings));
                    if (serializer.ReadObject(fs) is LmUtilSettings settings)
                    {
                        return settings;
                    }
                }
                // Reached when the file deserializes to something other than LmUtilSettings.
                return new LmUtilSettings();
            }
            catch
            {
                return new LmUtilSettings();
            }
        }

        internal bool Write(string path, LmUtilSettings setting)
        {
            if (string.IsNullOrEmpty(path)) return false;
            if (setting == null) return false;

            try
            {
                // FileMode.Create replaces any existing file, and FileShare.None keeps other
                // handles from opening it during the write.
                using (FileStream fs = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    var serializer = new DataContractSerializer(typeof(LmUtilSettings));
                        var wsettings = new XmlWriterSettings
                        {
                            Indent = true,
                            Encoding = new UTF8Encoding(false)
                        };

                        // The XmlWriter is disposed inside the stream's using block, so its
                        // buffered XML is flushed into the stream before the stream closes.
                        using (XmlWriter writer = XmlWriter.Create(fs, wsettings))
                    {
                        serializer.WriteObject(writer, setting);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
