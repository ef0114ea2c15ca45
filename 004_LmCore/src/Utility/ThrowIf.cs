/*
 * Guard methods that check one argument and throw a standard exception when the check fails,
 * returning normally otherwise. Each takes the parameter name to report. The file and directory
 * checks first reject a null or empty path and then test existence on disk.
 */
using System;
using System.Collections;
using System.IO;

namespace LmCore.Utility
{
    /// <summary>
    /// 前提条件チェック
    /// </summary>
    /// <remarks>
    /// このクラスは静的クラスであり、外部から生成できません。
    /// </remarks>
    public static class ThrowIf
    {
        /// <summary>
        /// 引数がnull指定でないかを確認する。
        /// </summary>
        /// <typeparam name="TType">引数の型</typeparam>
        /// <param name="arg">引数</param>
        /// <param name="parameterName">引数名</param>
        public static void Null<TType>(TType arg, string parameterName) where TType : class
        {
            // The class constraint keeps value types out. The given name becomes the ParamName of
            // the ArgumentNullException.
            if (null == arg)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// 引数のコレクションがnullでないかを確認する。
        /// </summary>
        /// <param name="arg">引数</param>
        /// <param name="parameterName">引数名</param>
        /// <exception cref="ArgumentException">引数がnullです。</exception>
        public static void NullOrEmpty(ICollection arg, string parameterName)
        {
            // Only null is checked here. A collection with zero items returns normally.
            if (null == arg)
            {
                string argumentDescription = string.Format("{0} is null or empty.", parameterName);
                throw new ArgumentException(argumentDescription, parameterName);
            }
        }

        /// <summary>
        /// 引数がnullまたは空文字でないかを確認する。
        /// </summary>
        /// <param name="arg">引数</param>
        /// <param name="parameterName">引数名</param>
        /// <exception cref="ArgumentException">引数がnullまたは空文字です。</exception>
        public static void NullOrEmpty(string arg, string parameterName)
        {
            // Both null and empty strings throw ArgumentException, not ArgumentNullException.
            if (string.IsNullOrEmpty(arg))
            {
                string argumentDescription = string.Format("{0} is null or empty.", parameterName);
                throw new ArgumentException(argumentDescription, parameterName);
            }
        }

        /// <summary>
        /// 引数がnullまたは空白文字のみで構成されているかを確認する。
        /// </summary>
        /// <param name="arg">引数</param>
        /// <param name="parameterName">引数名</param>
        /// <exception cref="ArgumentException">引数がnullまたは空白文字のみで構成されています。</exception>
        public static void NullOrWhiteSpace(string arg, string parameterName)
        {
            // Also rejects strings made only of spaces, tabs or line breaks. For example, "  "
            // throws, while " a" passes.
            if (string.IsNullOrWhiteSpace(arg))
            {
                string argumentDescription = string.Format("{0} is null or white-space.", parameterName);
                throw new ArgumentException(argumentDescription, parameterName);
            }
        }

        /// <summary>
        /// 列挙体が未定義の値でないかを確認する。
        /// </summary>
        /// <param name="enumeration">確認対象の値</param>
        /// <param name="parameterName">引数名</param>
        /// <remarks>
        /// <example>引数の取りうる値:[Apple=1,Orange=3,Pine=9] 4はundefined」</example>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">引数が未定義の列挙値です。</exception>
        public static void Undefined(Enum enumeration, string parameterName)
        {
            // A null enumeration throws NullReferenceException at GetType.
            var enumType = enumeration.GetType();
            // Enum.IsDefined looks for an exact named value. For a [Flags] enum, a combination
            // such as 1|2 that has no member of its own counts as undefined.
            var isDefined = Enum.IsDefined(enumType, enumeration);
            if (!isDefined)
            {
                string argumentDescription = string.Format("{0} is undefined enum value.", parameterName);
                throw new ArgumentOutOfRangeException(parameterName, parameterName + argumentDescription);
            }
        }

        /// <summary>
        /// ファイルが存在するかを確認する。
        /// </summary>
        /// <param name="arg">ファイルパス</param>
        /// <param name="parameterName">引数名</param>
        /// <exception cref="ArgumentException">引数がnullまたは空文字です。</exception>
        /// <exception cref="FileNotFoundException">引数のファイルが見つかりません</exception>
        public static void FileNotFound(string arg, string parameterName)
        {
            // The empty check reports the name "arg", not parameterName.
            NullOrEmpty(arg, "arg");
            // File.Exists also returns false for a directory path or a path it cannot access, so
            // those cases throw FileNotFoundException too.
            if (!File.Exists(arg))
            {
                string argumentDescription = $"File doesn't exist. : {parameterName}={arg}";
                throw new FileNotFoundException(argumentDescription);
            }
        }

        /// <summary>
        /// ディレクトリが存在するかを確認する。
        /// </summary>
        /// <param name="arg">ディレクトリパス</param>
        /// <param name="parameterName">引数名</param>
        /// <exception cref="ArgumentException">引数がnullまたは空文字です。</exception>
        /// <exception cref="DirectoryNotFoundException">引数のディレクトリが見つかりません</exception>
        public static void DirectoryNotFound(string arg, string parameterName)
        {
            NullOrEmpty(arg, "arg");
            // Directory.Exists returns false for a file path, so passing a file throws
            // DirectoryNotFoundException.
            if (!Directory.Exists(arg))
            {
                string argumentDescription = $"Directory doesn't exist. : {parameterName}={arg}";
                throw new DirectoryNotFoundException(argumentDescription);
            }
        }
    }
}
