/*
 * Holds the monitor refresh mode and refresh period as a bindable, XML-serialisable settings
 * object with value equality, so two instances can be compared after cloning or loading. The mode
 * is kept as a raw int and converted to MonitorRefreshType on every read, and the setters raise
 * change notifications through the ObservableObject base. Merge copies both values from another
 * instance through those setters. Equals, == and GetHashCode are kept consistent, so equal
 * instances hash alike.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace LmCore.Utility
{
  /// <summary>
  /// 画面更新設定
  /// </summary>
  [Serializable]
  [XmlRoot(ElementName = "MonitorRefreshSettings", IsNullable = true)]
  public class MonitorRefreshSettings : ObservableObject, ICloneable
  {
    #region Display Order
    /// <summary>
    /// The values 0 and 1 are cast to int for the PropertyOrder attributes, so the grid lists
    /// RefreshType before RefreshFrequency; reordering these members reorders the display.
    /// </summary>
    private enum DisplayOrder
    {
      RefreshType,    // 更新タイプ
      RefreshFrequency, // 更新周期
    }
    #endregion

    #region Property

    /// <summary>
    /// 更新タイプで返却します
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [PropertyOrder((int)DisplayOrder.RefreshType)]
    [LocalizedDisplayName("RES_RefreshTypeName")]
    [LocalizedDescription("")]
    public MonitorRefreshType RefreshType
    {
      // Each read converts the stored int back to the enum, passing AutoRefresh to EnumHelper as
      // the fallback. The setter always raises the notification, even when the value is unchanged.
      get { return EnumHelper.ConvertToEnum<MonitorRefreshType>(refreshType, MonitorRefreshType.AutoRefresh); }
      set { this.refreshType = Convert.ToInt32(value); RaisePropertyChanged("RefreshType"); }
    }
    private int refreshType = Convert.ToInt32(MonitorRefreshType.AutoRefresh);

    /// <summary>
    /// 更新周期を返却します
    /// </summary>
    [TypeConverter(typeof(RefreshFrequencyConverter))]
    [FixedPoint(3, 1)]
    [ShiftableRange("RefreshFrequencyMin", "RefreshFrequencyMax")]
    [PropertyOrder((int)DisplayOrder.RefreshFrequency)]
    [LocalizedDisplayName("RES_RefreshFrequencyName")]
    [LocalizedDescription("")]
    public int RefreshFrequency
    {
      get { return refreshFrequency; }
      set { this.SetPropertyValue<int>(value, ref refreshFrequency, "RefreshFrequency"); }
    }
    /// <summary>
    /// Starts at the configured minimum frequency rather than at zero.
    /// </summary>
    private int refreshFrequency = LmData.Properties.Constants.Default.RefreshFrequencyMin;

    /// <summary>
    /// 自動更新かどうかを返却します
    /// </summary>
    [Browsable(false)]
    public bool IsAutoRefresh {
      // Hidden from the property grid and worked out on each read from RefreshType, so it needs no
      // notification of its own.
      get { return (RefreshType == MonitorRefreshType.AutoRefresh); }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MonitorRefreshSettings()
    {
    }

    #endregion

    #region Public method

    /// <summary>
    /// インスタンスの複製を作成します
    /// </summary>
    public object Clone()
    {
      // Field-by-field copy; both declared fields are ints, so changing the clone does not touch
      // the original's values.
      return (MonitorRefreshSettings)this.MemberwiseClone();
    }

    /// <summary>
    /// 設定のマージを行います
    /// </summary>
    /// <param name="srcSetting"></param>
    public void Merge(MonitorRefreshSettings srcSetting)
    {
      // A null source leaves this instance unchanged; otherwise the values go through the setters,
      // so listeners are notified.
      if (null != srcSetting)
      {
        this.RefreshType = srcSetting.RefreshType;
        this.RefreshFrequency = srcSetting.RefreshFrequency;
      }
    }

    /// <summary>
    /// 等価かどうかを返します
    /// </summary>
    public static bool operator ==(MonitorRefreshSettings t1, MonitorRefreshSettings t2)
    {
      if (object.ReferenceEquals(t1, t2))
        return true;

      // Casting to object avoids calling this overloaded operator recursively. At this point at
      // most one side is null, because two nulls already returned true above.
      if (((object)t1 == null) || ((object)t2 == null))
        return false;

      return t1.Equals(t2);
    }

    /// <summary>
    /// 等価かどうかを返します
    /// </summary>
    public static bool operator !=(MonitorRefreshSettings t1, MonitorRefreshSettings t2)
    {
      return !(t1 == t2);
    }

    /// <summary>
    /// 引数のオブジェクトと等価かどうかを返します
    /// </summary>
    public override bool Equals(Object obj)
    {
      // Null and objects of any other type are never equal; the comparison itself is left to
      // ComparingHelper.
      MonitorRefreshSettings target = obj as MonitorRefreshSettings;
      if (target != null)
        return ComparingHelper.PublicInstancePropertiesEqual(this, target);

      return false;
    }

    /// <summary>
    /// このインスタンスのハッシュ関数として機能します
    /// </summary>
    public override int GetHashCode()
    {
      // XORs the two backing ints, whose hash codes are their own values; for example, type 1 and
      // frequency 3 give 1 ^ 3 = 2.
      return this.refreshType.GetHashCode() ^ 
             this.refreshFrequency.GetHashCode();
    }
#endregion
  }
}
