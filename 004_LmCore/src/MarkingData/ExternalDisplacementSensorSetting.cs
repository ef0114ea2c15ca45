/*
 * Holds the external displacement sensor's input source and its lower and upper limits for
 * property-grid editing, and records which of these properties change once recording is switched
 * on. Each setter raises a change through the overridden InternalRaisePropertyChanged, which hands
 * the name to ResistName before the base notification runs. Recording is off for a newly
 * constructed instance until CanResist is set to true. OnDeserialized turns recording on with an
 * empty list, so Overrided reports only edits made after loading. The serialization callbacks
 * detach InnerSettings from this owner while external data is written and reattach it afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using LmCore.Utility;

#pragma warning disable CA1861

namespace LmCore.MarkingData
{
  /// <summary>
  /// 表示外部位移感測器所需設定屬性的集合。
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(SortedPropertyConverter))]
  [LocalizedDisplayName("RES_DisplacementSensorName")]
  [TargetFunctionLimits(FunctionLimitKeys.FLK_FOCALOFFSET, FunctionLimitKeys.FLK_EXTERNAL_AUTOFOCUS)]
  public class ExternalDisplacementSensorSetting : SettingBase, IChagedProperty
  {
    /// <summary>
    /// Defaults for a new instance: the limits are raw integers placed symmetrically around zero.
    /// </summary>
    internal const int DefaultInputSource = 0;
    internal const int DefaultLowerValue = -25000;
    internal const int DefaultUpperValue = 25000;

    private int inputSource;
    /// <summary>
    /// Gate for change recording; because it is NonSerialized it starts false, and only the
    /// CanResist setter or OnDeserialized sets it.
    /// </summary>
    [NonSerialized] private bool canResist;

    private int lowerValue = DefaultLowerValue;
    private int upperValue = DefaultUpperValue;

    /// <summary>
    /// Names of properties changed while recording was on; because it is NonSerialized,
    /// OnDeserialized rebuilds it instead of reading it back.
    /// </summary>
    [NonSerialized] private List<string> changedProperty = new List<string>();

    /// <summary>
    /// 顯示屬性的定義。
    /// </summary>
    private enum PropertyOrder
    {
      /// <summary>
      /// These values feed the PropertyOrder attributes and fix the display order as input source,
      /// then lower limit, then upper limit.
      /// </summary>
      InputSource = 0x00,
      LowerValue,
      UpperValue,
    }

    /// <summary>
    /// 初始化外部位移感測器的設定值。
    /// </summary>
    /// <param name="scope">
    /// 資料儲存的範圍。
    /// </param>
    public ExternalDisplacementSensorSetting(MarkingDataBase scope)
      : base(scope, SettingType.ExternalDisplacementSensorSetting)
    { }
    
    /// <summary>
    /// Creates the list on first read if the field is null.
    /// </summary>
    [Browsable(false)]
    public List<string> ChangedProperty => changedProperty ?? (changedProperty = new List<string>());

    /// <summary>
    /// Reads the field directly, so it never creates the list, and it reports false when the list
    /// is null or empty.
    /// </summary>
    [Browsable(false)]
    public bool Overrided => (changedProperty?.Count ?? 0) != 0;

    [Browsable(false)]
    public bool CanResist
    {
      get => canResist;
      set => canResist = value;
    }

    /// <summary>
    /// 取得或設定輸入來源的設定值。
    /// </summary>
    [ReadOnly(true)]
    [TypeConverter(typeof(IntToDisplacementSensorInputSourceTypeConverter))]
    [LocalizedDisplayName("RES_DisplacementSensorInputSourceName")]
    [LocalizedDescription("")]
    [PropertyOrder((int)PropertyOrder.InputSource)]
    public int InputSource
    {
      get => inputSource;
      set
      {
        inputSource = value;
        RaisePropertyChanged("InputSource");
      }
    }

    /// <summary>
    /// 取得或設定下限值的設定值。
    /// </summary>
    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("ExternalDisplacementSensorValueMin", "ExternalDisplacementSensorValueMax")]
    [LocalizedDisplayName("RES_DisplacementSensorLowerValueName")]
    [LocalizedDescription("")]
    [PropertyOrder((int)PropertyOrder.LowerValue)]
    public int LowerValue
    {
      get => lowerValue;
      set
      {
        lowerValue = value;
        RaisePropertyChanged("LowerValue");
      }
    }

    [TypeConverter(typeof(FixedPointConverter))]
    [FixedPoint(3)]
    [ShiftableRange("ExternalDisplacementSensorValueMin", "ExternalDisplacementSensorValueMax")]
    [LocalizedDisplayName("RES_DisplacementSensorUpperValueName")]
    [LocalizedDescription("")]
    [PropertyOrder((int)PropertyOrder.UpperValue)]
    public int UpperValue
    {
      get => upperValue;
      set
      {
        upperValue = value;
        RaisePropertyChanged("UpperValue");
      }
    }

    /// <summary>
    /// 設定發生變更時要求通知。
    /// </summary>
    /// <param name="sender">
    /// 引發訊息的來源。
    /// </param>
    /// <param name="e">
    /// 一個包涵變更屬性名稱的訊息引數。
    /// </param>
    protected override void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // 記住屬性已被修改過
      ResistName(e.PropertyName);

      // The name is recorded before the base call, so anything the base notification triggers
      // already sees it in ChangedProperty.
      base.InternalRaisePropertyChanged(sender, e);
    }

    /// <summary>
    /// Adds a name only while recording is on and only once, so repeated edits of one property
    /// leave a single entry.
    /// </summary>
    private void ResistName(string name)
    {
      if (canResist && !changedProperty.Contains(name))
      {
        changedProperty.Add(name);
      }
    }

    #region Serialization Members

    /// <summary>
    /// 當實例反序化完成後引發事件。
    /// 並重新設定與群組中的其他物件參考。
    /// </summary>
    /// <param name="context">
    /// 事件的引數。
    /// </param>
    [OnDeserialized]
    public void OnDeserialized(StreamingContext context)
    {
      if (InnerSettings != null)
      {
        InnerSettings.Owner = this;
      }

      // 準備記錄屬性變更
      changedProperty = new List<string>();
      // Recording starts only here, after all fields are restored, so values assigned during
      // loading are not counted as changes.
      canResist = true;
    }

    /// <summary>
    /// 當實例被序化時引發事件。
    /// 並重新設定與群組中的其他物件參考。
    /// </summary>
    /// <param name="context">
    /// 事件的引數。
    /// </param>
    [OnSerializing]
    public void OnSerializing(StreamingContext context)
    {
      // 只有外部資料要斷開關係
      if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
      {
        // 避免遞回參考
        if (InnerSettings != null)
        {
          // The back reference is cut before writing only for the external-data usage; every other
          // usage keeps it.
          InnerSettings.Owner = null;
        }
      }
    }

    /// <summary>
    /// Gives the inner settings their owner back once the write is done.
    /// </summary>
    /// <param name="context">The serialization context.</param>
    [OnSerialized]
    private void OnSerialized(StreamingContext context)
    {
      // Runs after every write, whatever the usage, so an owner link cut in OnSerializing is
      // always restored.
      if (InnerSettings != null)
      {
        InnerSettings.Owner = this;
      }
    }

    #endregion
  }
}
