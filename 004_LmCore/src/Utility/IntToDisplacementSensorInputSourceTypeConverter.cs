using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキングファイルを対象とした変位センサ入力元設定と文字列の変換を行うコンバーターです。
    /// </summary>
    public class IntToDisplacementSensorInputSourceTypeConverter : PrimitiveTypeToEnumDisplayNameConverter<int, DisplacementSensorInputSourceType>
    {
    }
}
