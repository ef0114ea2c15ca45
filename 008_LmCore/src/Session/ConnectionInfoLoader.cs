/*
 * Adds an INaviCommands extension that reads the device version word from DF_DEVICE_VERSION and
 * formats it through VersionFormatter into the main version string used by the connection logic.
 */
using System;
using System.Text;
using VeltaLor;
using LmCore.Utility;

namespace LmCore.Session
{
    /// <summary>
    /// 接続した外部装置から、必要な情報を取得するための拡張メソッド
    /// </summary>
    internal static class ConnectionInfoLoader
    {
        #region Static Method

        /// <summary>
        /// The upper 16 bits become the fpga number and the low 8 bits become the build, so bits 8
        /// to 15 are dropped. For example, 0x04D20007 gives fpga 1234 and build 7.
        /// </summary>
        internal static Boolean GetMainVersion(this INaviCommands commands, out String mainVersion)
        {
            Boolean result = false;
            UInt32 fpga = 0;
            UInt32 build = 0;
            CommandExecuter.Execute(delegate
            {
                Response r = commands.SudoConfigData(ConfigAddr.DF_DEVICE_VERSION, out int ret);
                if (Response.RES_OK == r)
                {
                    fpga = ((UInt32)ret & 0xFFFF0000) >> 16;
                    build = ((UInt32)ret & 0x000000FF);
                    result = true;
                }
            });
            // On failure the output is the empty string and the method returns false.
            mainVersion = String.Empty;
            if (result)
            {
                String fpgaStr = fpga.ToString();

                // 4桁ならメジャー、マイナー、リリースに分けて整形する
                if (fpgaStr.Length == 4)
                {
                    // Example: fpga 1234 gives major '1', minor '2' and release "34".
                    Char major = fpgaStr[0];
                    Char minor = fpgaStr[1];
                    String release = new StringBuilder().Append(fpgaStr[2]).Append(fpgaStr[3]).ToString();
                    mainVersion = VersionFormatter.GetInstance().Format(major, minor, release, build);
                }
                else
                {
                    // Any other length, such as fpga 123, is passed whole, with null minor and
                    // release.
                    mainVersion = VersionFormatter.GetInstance().Format(fpga, null, null, build);
                }
            }
            return result;
        }

        #endregion
    }
}
