/*
 * Saves and loads the single IpConnectionInfo kept at SystemFile.GetIpConnectionInfoFilePath,
 * through a lazily created shared helper instance. Loading falls back to a new default
 * IpConnectionInfo whenever deserialization yields null.
 */
namespace LmCore.Utility
{
    public class IpConnectionInfoHelper
    {
        private static IpConnectionInfoHelper instance;

        public static IpConnectionInfoHelper GetInstance()
        {
            return instance ?? (instance = new IpConnectionInfoHelper());
        }

        /// <summary>
        /// IP接続先情報を保存する
        /// </summary>
        /// <param name="ipInfo"></param>
        public void SaveIpConnectionInfo(IpConnectionInfo ipInfo)
        {
            string filePath = SystemFile.GetIpConnectionInfoFilePath();

            // 常に上書きになるため、毎回削除する
            if (WinFileSystemHelper.FileExists(filePath))
            {
                WinFileSystemHelper.DeleteFile(filePath);
            }

            XmlSerializationUtil.Serialize(filePath, ipInfo);
        }

        /// <summary>
        /// IP接続先情報を読み込む
        /// </summary>
        public IpConnectionInfo LoadIpConnectionInfo()
        {
            // Callers therefore get a default object rather than null.
            return TryLoadIpConnectionInfo() ?? new IpConnectionInfo();
        }

        private IpConnectionInfo TryLoadIpConnectionInfo()
        {
            string filePath = SystemFile.GetIpConnectionInfoFilePath();

            return XmlSerializationUtil.Deserialize<IpConnectionInfo>(filePath);
        }
    }
}
