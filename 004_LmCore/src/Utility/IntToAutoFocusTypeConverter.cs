using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// オートフォーカス種類を表す整数型と文字列の変換を行うコンバーターです。
    /// </summary>
    public class IntToAutoFocusTypeConverter : PrimitiveTypeToEnumDisplayNameConverter<int, AutoFocusType>
    {
    }
}
