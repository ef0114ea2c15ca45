/*
 * Reports whether an assembly with the simple name CatAl20 or CatAlWpf is loaded in the current
 * AppDomain. The loaded assemblies are scanned once and the answer is cached in two static flags.
 * The first call fixes the result, so an assembly loaded after that call is not noticed.
 */
#nullable enable
using System;
using System.Reflection;

namespace LmCore.Utility
{
    /// <summary>
    /// カタリスト汎用アセンブリが読まれているかどうかを制御するヘルパクラスです。
    /// </summary>
    public static class CatalystLoadHelper
    {
        /// <summary>カタリストアセンブリがロードされているか調査済みかどうか</summary>
        static private bool IsCheckedCatalystLoaded;

        /// <summary>
        /// Meaningful only after IsCheckedCatalystLoaded is true; until then it stays at its
        /// initial false.
        /// </summary>
        static private bool IsCatalystLoaded;

        /// <summary>
        /// static初期化
        /// </summary>
        static CatalystLoadHelper()
        {
            IsCheckedCatalystLoaded = false;
            IsCatalystLoaded = false;
        }

        /// <summary>
        /// カタリスト汎用アセンブリが読まれているか判定し、値を返します。
        /// </summary>
        public static bool IsIncludeCatalystAssemble()
        {
            bool isCatalystLoad;
            if (!IsCheckedCatalystLoaded)
            {
                //チェック未実施なので検索開始
                isCatalystLoad = IsIncludeCatalystAssembleCore();
            }
            else
            {
                //チェック済みならば値を返す
                isCatalystLoad = IsCatalystLoaded;
            }

            return isCatalystLoad;
        }

        /// <summary>
        /// カタリスト汎用アセンブリが読まれているか判定し、値を返します。
        /// </summary>
        static private bool IsIncludeCatalystAssembleCore()
        {
            bool result;
            if (IsCheckedCatalystLoaded)
            {
                // 戻り値を設定
                result = IsCatalystLoaded;
            }
            else
            {
                // カタリスト汎用アセンブリ("CatAl20","CatAlWpf")が読まれているか
                Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                // The scan stops at the first match; with no match the flag keeps false, and that
                // false is cached as well.
                foreach (Assembly asm in asms)
                {
                    String asmName = asm.GetName().Name;
                    if (("CatAl20" == asmName) || ("CatAlWpf" == asmName))
                    {
                        IsCatalystLoaded = true;
                        break;
                    }
                }

                // This is set after the scan whether or not a match was found, so later calls read
                // IsCatalystLoaded without scanning.
                IsCheckedCatalystLoaded = true;

                // 戻り値を設定
                result = IsCatalystLoaded;
            }

            return result;
        }

    }

}
