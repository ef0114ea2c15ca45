/*
 * Holds one lot setting, made of three parts: a Period text that selects a counter or period-date
 * target with a numeric target ID, a lot unit, and a list of child period settings whose size
 * depends on the target and the unit. Setting Period or Unit rebuilds the children through
 * MakePeriods when the change can alter their count, then raises a property-changed notification.
 * Serialization hooks keep the unit and unit2 fields in step for external data. After any
 * deserialization, the cached child list is rebuilt from the restored settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
  [Serializable]
  [TypeConverter(typeof(LotSettingConverter))]
  [LocalizedDisplayName("FuncLotSetName")]
  [CompatibilitySupport]
  public class FunctionLotSetting
    : FunctionSettingBase
  {
    // プロパティ名
    public const string pnUnit = nameof(Unit);

    private LotUnitType unit;
    private LotTarget targetType;
    private int targetID;

    [OptionalField]
    private int? unit2;

    /// <summary>
    /// The default "M00" parses to PERIOD_DATE with target ID 0, because only the letter "C"
    /// selects the counter target.
    /// </summary>
    private string period = "M00";

    /// <summary>
    /// This is a non-serialized snapshot of the children; MakePeriods and OnDeserialized refresh it
    /// from Settings.
    /// </summary>
    [NonSerialized]
    private List<FunctionLotPeriodSetting> lotSettingList = new List<FunctionLotPeriodSetting>();

    public FunctionLotSetting(MarkingDataBase scope)
      :base(scope, SettingType.FunctionLotSetting)
    {
      ID = 0;
      Name = string.Empty;
      this.SysNamePrefix = "SFT";
      // unit2 must hold a value before MakePeriods runs, because Unit reads unit2.Value.
      this.unit2 = 0;
      MakePeriods();
    }

    [LocalizedDisplayName("LotNo")]
    public override Int32 ID
    {
      get { return base.ID; }
      set { base.ID = value; }
    }

    public override string Name
    {
      // The name is derived from the current ID, so it has no setter.
      get { return GetDisplayName(ID); }
    }

    [Browsable(false)]
    public LotTarget LotTargetType
    {
      get { return targetType; }
      private set { targetType = value; }
    }

    [Browsable(false)]
    internal Int32 TargetID
    {
      get { return targetID; }
      private set { targetID = value; }
    }

    [LocalizedCategoryName("RES_EmptyCategoryName")]
    [PropertyOrder((Int32)DisplayOrder.Period)]
    [LocalizedDisplayName("LotPeriodName")]
    [LocalizedDescription("")]
    [NeedsConfirmation("E2207", "LotPeriodName", "LotPeriodSettingName")]
    [TypeConverter(typeof(LotPeriodConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public string Period
    {
      get { return period; }
      set
      {
        // The old target kind is parsed before anything changes, so a switch between counter and
        // period-date can be detected; LotTargetType is updated before MakePeriods reads it.
        var oldTargetType = SplitPeriod(period).Item1;

        Tuple<LotTarget, int> specifiedPeriod = SplitPeriod(value);
        this.LotTargetType = specifiedPeriod.Item1;
        this.TargetID = specifiedPeriod.Item2;

        // A new ID under the same target kind keeps the existing period settings.
        if (oldTargetType != this.LotTargetType)
          MakePeriods();

        period = value;
        RaisePropertyChanged("Period");
      }
    }

    [LocalizedCategoryName("RES_EmptyCategoryName")]
    [PropertyOrder((Int32)DisplayOrder.Unit)]
    [LocalizedDisplayName("LotUnitName")]
    [LocalizedDescription("")]
    [NeedsConfirmation("E2207", "LotUnitName", "LotPeriodSettingName")]
    [RefreshProperties(RefreshProperties.All)]
    public LotUnitType Unit
    {
      // Unit is backed by unit2, not unit; unit is written only when serializing for external
      // data.
      get { return (LotUnitType)(byte)unit2.Value; }

      set
      {
        LotUnitType oldUnit = this.Unit;

        this.unit2 = (Byte)value;
        // Moving between two units for which IsYearKind is true keeps the children. Any other
        // change rebuilds them, including setting the same non-year unit again.
        if (!oldUnit.IsYearKind() || !value.IsYearKind())
          MakePeriods();
        RaisePropertyChanged("Unit");
      }
    }

    [LocalizedCategoryName("RES_EmptyCategoryName")]
    [PropertyOrder((Int32)DisplayOrder.PeriodSettings)]
    [LocalizedDisplayName("LotPeriodSettingName")]
    [LocalizedDescription("")]
    public System.Collections.ObjectModel.ReadOnlyCollection<FunctionLotPeriodSetting> PeriodSettings
    {
      get
      {
        return lotSettingList.AsReadOnly();
      }
      private set
      {
        // The list can only change through MakePeriods.
        throw new System.InvalidOperationException();
      }
    }

    public static string GetDisplayId(int id)
    {
      return GetDisplayId(id, Constants.Default.IndvidualLotIDMin, Constants.Default.IndvidualLotIDMax, Constants.Default.CommonLotIDMin, Constants.Default.CommonLotIDMax);
    }

    public static string GetDisplayName(int id)
    {
      return GetDisplayName(id, Constants.Default.IndvidualLotIDMin, Constants.Default.IndvidualLotIDMax, Resources.FuncLotSetName, Constants.Default.CommonLotIDMin, Constants.Default.CommonLotIDMax, Resources.CommonFunctionLotSetting);
    }

    internal static Tuple<LotTarget, int> SplitPeriod(string periodText)
    {
      // Only the first ASCII letter counts, and every occurrence of it is removed before parsing.
      // For example, "C12" gives COUNTER and 12, and "M05" gives PERIOD_DATE and 5. A non-numeric
      // remainder makes int.Parse throw.
      Regex CP = new Regex("[a-zA-Z]");
      string cp = CP.Match(periodText).Value;

      LotTarget target = (cp == "C") ? LotTarget.COUNTER : LotTarget.PERIOD_DATE;
      int ID = int.Parse(periodText.Replace(cp, ""));

      return Tuple.Create(target, ID);
    }

    private void MakePeriods()
    {
      // The children are copied to a list first, because Remove changes Settings during the loop.
      var list = Settings.OfType<FunctionLotPeriodSetting>().ToList();
      foreach (var item in list)
      {
        Remove(item);
      }

      var numOfPeriods = GetNumOfPeriods(this.LotTargetType, this.Unit);
      for (var i = 0; i < numOfPeriods; ++i)
      {
        var newPeriodSetting = new FunctionLotPeriodSetting(this);
        Add(newPeriodSetting);
      }
      lotSettingList = Settings.OfType<FunctionLotPeriodSetting>().ToList();
    }

    [OnSerializing]
    protected void OnSerializing(StreamingContext context)
    {
      if (SerializationUsage.ExternalData != SerializationContextHelper.ConvertToUsage(context))
        return;

      // For external data only, unit is refreshed from unit2 just before writing; a unit2 equal to
      // None is written as 0.
      this.unit = (LotUnitType)(byte)(this.unit2 == (int)LotUnitType.None ? 0 : (byte)this.unit2.Value);
    }

    [OnDeserialized]
    void OnDeserialized(StreamingContext context)
    {
      // The cache is refreshed for every deserialization context, before the usage check returns
      // early.
      lotSettingList = Settings.OfType<FunctionLotPeriodSetting>().ToList();

      if (DeserializationUsage.ExternalData != DeserializationContextHelper.ConvertToUsage(context))
        return;

      // Data read without unit2 leaves the optional field null, so it takes its value from the
      // serialized unit field.
      if (!this.unit2.HasValue)
        this.unit2 = (byte)this.unit;
    }

    /// <summary>
    /// The result is 0 for any unit not listed under PERIOD_DATE and for any other target, which
    /// leaves MakePeriods creating no children.
    /// </summary>
    private static int GetNumOfPeriods(LotTarget target, LotUnitType unitType)
    {
      int numOfPeriods = 0;
      switch (target)
      {
        case LotTarget.PERIOD_DATE:
          switch (unitType)
          {
            case LotUnitType.DAY:
              numOfPeriods = Constants.Default.LotUnitDayCountMax;
              break;
            case LotUnitType.DAY_OF_WEEK:
              numOfPeriods = Constants.Default.LotUnitDayOfWeekCountMax;
              break;
            case LotUnitType.HOUR:
              numOfPeriods = Constants.Default.LotUnitHourCountMax;
              break;
            case LotUnitType.MONTH:
              numOfPeriods = Constants.Default.LotUnitMonthCountMax;
              break;
            case LotUnitType.WEEK:
              numOfPeriods = Constants.Default.LotUnitWeekCountMax;
              break;
            case LotUnitType.YEAR:
            case LotUnitType.YEAR_MONTH:
            case LotUnitType.MONTH_DAY:
            case LotUnitType.MINUTE:
            case LotUnitType.HOUR_MIN:
            case LotUnitType.WEEK_BASED_YEAR:
              numOfPeriods = Constants.Default.LotPeriodCountMax;
              break;
          }
          break;
        case LotTarget.COUNTER:
          numOfPeriods = Constants.Default.LotPeriodCountMax;
          break;
      }
      return numOfPeriods;
    }

    /// <summary>
    /// These values feed PropertyOrder, so the properties are shown as Period, then Unit, then
    /// PeriodSettings.
    /// </summary>
    private enum DisplayOrder
    {
      Period = 0,
      Unit = 1,
      PeriodSettings = 2,
    }
  }
}
