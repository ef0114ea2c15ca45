using LmCore.Conversion;

namespace LmCore.MarkingData
{
    /// <summary>
    /// <see cref="SerialDataTextInfo.SelectedId"/>値のコンバータ
    /// </summary>
    public sealed class SerialDataAuxTextIdConverter
        : FixedNumberedPropertyConverter<FuncCharConverter.SerialDataLocationType>
    {
    }
}
