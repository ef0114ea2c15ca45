/*
 * Finds the assembly that has an entry point, skipping a .vshost.exe host, and the assembly that
 * contains this helper.
 */
using System;
using System.Reflection;

namespace LmCore.Utility
{
    /// <summary>
    /// アセンブリ情報のヘルパークラス
    /// </summary>
    public class AssemblyHelper
    {
        /// <summary>
        /// アプリケーションのエントリーポイントを持つアセンブリを取得
        /// </summary>
        public static Assembly GetAppAssembly()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // The first match in load order wins, and the path test ignores case.
                if ((asm.EntryPoint != null) && (!asm.CodeBase.ToLower().EndsWith(".vshost.exe")))
                {
                    return asm;
                }
            }

            return null;
        }

        /// <summary>
        /// LmDataアセンブリを取得
        /// </summary>
        public static Assembly GetLmDataAssembly()
        {
            // Returns whichever assembly contains AssemblyHelper itself.
            return Assembly.GetAssembly(typeof(AssemblyHelper));
        }
    }
}
