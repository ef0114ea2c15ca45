/*
 * Exposes the jackup user config adjustment of a SystemReserveSetting as the editable
 * RiseAdjustment property. Reads and writes go straight to the referenced setting. That setting's
 * PropertyChanged events for the field are relayed as RiseAdjustment changes. Initialize attaches
 * a setting and announces every property so bound views refresh, and Dispose detaches it.
 */
using System.ComponentModel;
using System.Linq;

using LmCore.Utility;

#pragma warning disable CA1861

namespace LmCore.MarkingData
{
  [TypeConverter(typeof(LaserFineAdjustmentConverter))]
  [LocalizedDisplayName("RES_LaserFineAdjustment")]
  public class LaserFineAdjustment : ObservableObject
  {
    // プロパティ名
    public const string RiseAdjustmentPropName = nameof(RiseAdjustment);

    /// <summary>
    /// 顯示屬性的定義。
    /// </summary>
    private enum DisplayOrder
    {
      /// <summary>
      /// Jackup UserConfig調整值
      /// </summary>
      RiseAdjustment = 0x00
    }

    #region private member fields

    private SystemReserveSetting refSetting;
    #endregion
    public LaserFineAdjustment(SystemReserveSetting systemReserve)
    {
      Initialize(systemReserve);
    }
        
    /// <summary>
    /// Jackup UserConfig 調整值
    /// </summary>
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(0)]
    [ShiftableRange("LaserRiseAdjustmentMin", "LaserRiseAdjustmentMax")]
    [LocalizedCategoryName("QualityAdjustCat")]
    [PropertyOrder((int)DisplayOrder.RiseAdjustment)]
    [LocalizedDisplayName("RES_LaserStartupTuningName")]
    [LocalizedDescription("")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_LASER_RISE_ADJUSTMENT_GS)]
    public int RiseAdjustment
    {
      // Without a referenced setting the value reads as 0 and writes are dropped. The setter
      // raises no notification itself; a RiseAdjustment change is reported only through the relay
      // in OnReferenceSettingPropertyChanged.
      get => refSetting?.jackup_user_config_adjust ?? 0;
      set
      {
        if (refSetting != null)
        {
          refSetting.jackup_user_config_adjust = value;
        }
      }
    }
        
    public void Initialize(SystemReserveSetting setting)
    {
      refSetting = setting;
      SubscribeEvents(setting);
      // Raises a change for each property descriptor name, so listeners reread every value from
      // the newly attached setting.
      var names = PropertyNameHelper.GetCurrentPropertyDescriptors(this)
        .Select(d => d.Name).ToArray();
      foreach (var name in names)
      {
        RaisePropertyChanged(name);
      }
    }
        
    protected override void Dispose(bool disposing)
    {
      if (!disposed)
      {
        // Exceptions during cleanup are swallowed, and disposed is still set in finally, so later
        // calls do nothing.
        try
        {
          // The handler is removed only on explicit disposal, but the reference is cleared on both
          // paths.
          if (disposing)
          {
            UnsubscribeEvents(refSetting);
          }
          refSetting = null;
        }
        catch
        { }
        finally
        {
          disposed = true;
        }
      }
    }

    private void SubscribeEvents(SystemReserveSetting setting)
    {
      if (setting != null)
      {
        setting.PropertyChanged += OnReferenceSettingPropertyChanged;
      }
    }

    private void UnsubscribeEvents(SystemReserveSetting setting)
    {
      if (setting != null)
      {
        setting.PropertyChanged -= OnReferenceSettingPropertyChanged;
      }
    }

    private void OnReferenceSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Ignores events that arrive after Dispose has cleared the reference.
      if (refSetting != null)
      {
        // Only the adjustment field maps to a property here; all other names are ignored.
        if (e.PropertyName == nameof(SystemReserveSetting.jackup_user_config_adjust))
        {
          RaisePropertyChanged(nameof(RiseAdjustment));
        }
      }
    }
  }
}
