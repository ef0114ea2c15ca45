/*
 * Describes one command code: its argument count limits, whether it is a primary command, whether
 * it can be batched, and the option strings that select it on the command line. The option strings
 * are built once in the constructor from the code's name and from any ShortCommandOptionsAttribute
 * placed on the enum member, and IsMatch compares command-line tokens against them. The Unknown
 * code gets no option strings, which makes Option empty and lets IsMatch accept any slash token
 * for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Utility;
using LmUtil.Core;

namespace LmUtil.Commands
{
    /// <summary>
    /// コマンド識別子が持つ属性を保持するコンテナです。
    /// </summary>
    internal class CommandSpec
    {
        /// <summary>
        /// <see cref="CommandSpec"/>のインスタンスを生成します。
        /// </summary>
        /// <param name="code">コマンド識別子</param>
        /// <param name="minArgLength">最小引数個数の値</param>
        /// <param name="maxArgLength">最大引数個数の値</param>
        /// <param name="isExecutable">一次的処理対象指定であることを示す値</param>
        /// <param name="hasFileCommitSideEffect">バッチ処理の適用の可能を示す値</param>
        internal CommandSpec(CommandCode code, int minArgLength, int? maxArgLength = null, bool isExecutable = false, bool hasFileCommitSideEffect = false)
        {
            Code = code;
            MinArgLength = minArgLength;
            MaxArgLength = maxArgLength;
            IsPrimary = isExecutable;
            CanBatch = hasFileCommitSideEffect;
            // ToArray runs the attribute lookup once here instead of on every read of Options; the
            // long name comes first, which Option relies on.
            Options = BuildOptions(code).ToArray();
        }

        /// <summary>
        /// コマンド識別子を取得します。
        /// </summary>
        internal CommandCode Code { get; private set; }
        /// <summary>
        /// 省略されずに指定しなければならないオプションを取得します。
        /// 本クラスでは常に先頭のセットに登録している省略なしオプションを返します。
        /// </summary>
        internal string Option => (0 < Options.Length) ? Options[0] : string.Empty;
        /// <summary>
        /// 想定されている引数の最小個数を取得します。
        /// </summary>
        internal int MinArgLength { get; private set; }
        /// <summary>
        /// 想定されている引数の最大個数を取得します。
        /// </summary>
        internal int? MaxArgLength { get; private set; }
        /// <summary>
        /// 登録されている全てのオプションを取得します。
        /// </summary>
        internal string[] Options { get; private set; }
        /// <summary>
        /// 一次的処理対象指定であることを示す値を取得します。
        /// </summary>
        internal bool IsPrimary { get; private set; }
        /// <summary>
        /// バッチ処理の適用の可能を示す値を取得します。
        /// </summary>
        internal bool CanBatch { get; private set; }

        /// <summary>
        /// コマンド識別子がCommandCode.Unknownに設定されているかどうかを取得します。
        /// </summary>
        internal bool IsUnknown => Code == CommandCode.Unknown;

        /// <summary>
        /// 指定したオプションが登録済みのオプションのいずれかに一致するかどうかを取得します。
        /// </summary>
        /// <param name="option">一致判定の基準となるコマンドオプション</param>
        /// <returns>一致判定の基準に一致した場合は<c>true</c>、それ以外は<c>false</c></returns>
        internal bool IsMatch(string option)
        {
            var options = Options;
            // Tokens without a leading slash never match, even for the Unknown spec.
            if (option.StartsWith("/"))
            {
                foreach (var item in options)
                {
                    if (StringHelper.CompareOrdinalIgnoreCase(item, option))
                        return true;
                }
                // No registered string matched: the Unknown spec, which has none, still answers
                // true, so it acts as a catch-all for any slash token, while every other spec
                // answers false.
                return IsUnknown;
            }
            else return false;
        }

        private static IEnumerable<string> BuildOptions(CommandCode code)
        {
            if (CommandCode.Unknown == code) yield break;
            // Example: the Target code yields "/Target" first, followed by "/" plus each short
            // form from its attribute, if it has one.
            yield return "/" + code.ToString();
            var shortOptions =
                CustomAttributeHelper.GetAttributeFrom<ShortCommandOptionsAttribute>(code);
            // An enum member without the attribute gets only its long option.
            if (null != shortOptions)
            {
                foreach (var item in shortOptions.Options)
                    yield return "/" + item;
            }
        }
    }

    /// <summary>
    /// 使用可能な省略指定された復数のコマンドオプションを示す属性です。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal sealed class ShortCommandOptionsAttribute : Attribute
    {
        /// <summary>
        /// <see cref="ShortCommandOptionsAttribute"/>のインスタンスを生成します。
        /// </summary>
        /// <param name="options">省略指定されたコマンドオプションの配列</param>
        public ShortCommandOptionsAttribute(params string[] options) =>
            Options = options ?? new string[] { };
        /// <summary>
        /// 省略指定された全てのコマンドオプションを取得します。
        /// </summary>
        public string[] Options { get; private set; }
    }
}
