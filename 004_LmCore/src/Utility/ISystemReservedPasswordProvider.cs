using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

using LmCore.Annotations;
using LmCore.MarkingData;


namespace LmCore.Utility
{
    /// <summary>
    /// Callers learn about transitions made by ValidatePassword by reading the three Is*Mode flags
    /// or handling ModeChanged.
    /// </summary>
    public interface ISystemReservedPasswordProvider
    {
        /// <summary>
        /// 現在の通常モードのパスワードを示す文字列を使用して、特殊モードへの遷移を試みます。
        /// </summary>
        /// <param name="pass">通常パスワード</param>
        /// <returns>true=パスワードが適正、false=パスワードが不正でモード遷移しなかった</returns>
        /// <remarks>
        /// このメソッドで、パスワードに適合したすべての特殊モードへの遷移処理が行われます。
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "遷移を要求するメソッドなので、プロパティとして定義できない。")]
        bool ValidatePassword(string pass);

        /// <summary>
        /// NotNull marks that implementations must not return null and callers must not assign
        /// null.
        /// </summary>
        [NotNull]
        string CurrentPassword { get; set; }

        /// <summary>
        /// 現在のシステム特殊モードの主なものが製造者モードであるかを示す値を
        /// 取得します。
        /// </summary>
        bool IsManufactureMode { get; }

        /// <summary>
        /// 現在のシステム特殊モードの主なものがサービスマンモードであるかを示す値を
        /// 取得します。
        /// </summary>
        bool IsServiceMode { get; }

        /// <summary>
        /// 現在のシステム特殊モードの主なものが開発者モードであるかを示す値を
        /// 取得します。
        /// </summary>
        bool IsDevelopmentMode { get; }

        /// <summary>
        /// <see cref="IsManufactureMode"/> <see cref="IsServiceMode"/> <see cref="IsDevelopmentMode"/>
        /// のいずれかが変更された場合に発生するイベント。
        /// </summary>
        event EventHandler ModeChanged;
    }
}
