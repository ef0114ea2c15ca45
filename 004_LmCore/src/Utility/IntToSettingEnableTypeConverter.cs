using System.Diagnostics.CodeAnalysis;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// intの変換を行うクラスです。
    /// enum SettingEnableType の指定整数値を、ドロップ・ダウン・リストに表示されている文字列に変換します。
    /// </summary>
    public sealed class IntToSettingEnableTypeConverter : PrimitiveTypeToEnumDisplayNameConverter<int, SettingEnableType>
    {
    }
}
