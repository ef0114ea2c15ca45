/*
 * Holds one raw AD reading per marking surface, in an array indexed by the MarkingSurface value.
 */
namespace LmCore.MarkingData
{
  /// <summary>
  /// 表示內部位移感測器設定的值。
  /// </summary>
  public class InternalDisplacementSensorSetting
  {
    public InternalDisplacementSensorSetting()
    {
      // Far + 1 gives three slots: Near, Base, Far.
      this.ADValuesAtMarkingSurface = new uint[(int)MarkingSurface.Far + 1];
    }
    /// <summary>
    /// 支援的打標面
    /// </summary>
    public enum MarkingSurface
    {
      Near = 0,
      Base = 1,
      Far = 2,
    }

    public uint[] ADValuesAtMarkingSurface { get; set; }
  }
}
