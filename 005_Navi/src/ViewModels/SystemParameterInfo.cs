/*
 * Wraps one ConfigAddr entry of a SystemReserveSetting as a bindable row with its numeric offset,
 * enum name, current value and an override label. The row and the setting are linked by reflection
 * on a property whose name equals the enum name. Setting Value writes through to that property,
 * and TakeValueFromReference reads it back. A reentrancy flag keeps the read-back from being
 * written straight back to the setting. Rows built with a null setting only hold a local value.
 */
using System;
using VeltaLor;
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
  /// <summary>
  /// システム上位設定の内容を保持するクラスです。
  /// </summary>
  public class SystemParameterInfo : ObservableObject
  {
    #region Constructor
    /// <summary>
    /// <see cref="SystemParameterInfo"/> クラスのインスタンスを初期化します。
    /// </summary>
    public SystemParameterInfo(SystemReserveSetting? refSetting, ConfigAddr address, int overridedFlag)
    {
      this._refSetting = refSetting;
      this._rawAddress = address;
      this._address = (int)address;
      // Name is the enum member's identifier. Both the Value setter and TakeValueFromReference use
      // it to find the matching property on the setting, so renaming either side breaks the link.
      this._name = Enum.GetName(typeof(ConfigAddr), address);
      this._overridedFlag = OverridedFlagToString(overridedFlag);
    }
    #endregion

    #region Properties

    /// <summary>
    /// 設定項目のアドレスを保持
    /// </summary>
    internal ConfigAddr RawAddress
    {
      get { return this._rawAddress; }
    }

    /// <summary>
    /// 構造体のメンバーオフセットを保持
    /// </summary>
    public int Address
    {
      get { return this._address; }
    }

    /// <summary>
    /// 構造体メンバーの名前を保持
    /// </summary>
    public string Name
    {
      get { return this._name; }
    }
    /// <summary>
    /// 構造体変数の値を取得、設定する
    /// </summary>
    public int Value
    {
      get
      {
        return this._value;
      }
      set
      {
        // Writes through to the setting's property of the same name unless the value is arriving
        // from TakeValueFromReference. If no such property exists, only the local field changes.
        if (!this._ignoreSync && this._refSetting is not null)
        {
          var type = this._refSetting.GetType();
          var prop = type.GetProperty(this.Name);
          prop?.SetValue(this._refSetting, value);
        }
        this.SetPropertyValue(value, ref this._value);
      }
    }
    /// <summary>
    /// オーバーライド情報を保持
    /// </summary>
    public string OverridedFlag
    {
      get
      {
        return this._overridedFlag;
      }
    }
    #endregion

    #region private
    /// <summary>
    /// <see cref="_refSetting">から値を取得する。</see>
    /// </summary>
    internal void TakeValueFromReference()
    {
      if (this._refSetting is not null)
      {
        var type = this._refSetting.GetType();
        var prop = type.GetProperty(this.Name);
        var val = prop?.GetValue(this._refSetting, null);
        // Only int values are applied. A missing property or a value of another type leaves Value
        // unchanged.
        if (val is int setValue)
        {
          try
          {
            // The flag is raised before assigning and cleared in finally, so the setter skips the
            // write-back and the flag never stays set if notification throws.
            this._ignoreSync = true;
            this.Value = setValue;
          }
          finally
          {
            this._ignoreSync = false;
          }
        }
      }
    }
    /// <summary>
    /// 数値にて入力された<paramref name="overridedFlag">オーバーライドの状態</paramref>を
    /// 文字列に変換し戻す。
    /// </summary>
    /// <param name="overridedFlag">システム上位設定の優先度</param>
    /// <returns></returns>
    private static string OverridedFlagToString(int overridedFlag)
    {
      string text = string.Empty;

      // Maps 0 to 5 to fixed labels; for example, 2 gives "from head". Any other number falls
      // through and yields an empty string.
      switch (overridedFlag)
      {
        case 0:// 無し
          text = "default";
          break;
        case 1:// 親機
          text = "from main";
          break;
        case 2:// ヘッド
          text = "from head";
          break;
        case 3:// 両方
          text = "rewrited";
          break;
        case 4:// Lu
          text = "from lunit";
          break;
        case 5:// 不明
          text = "not sure";
          break;
      }

      return text;
    }
    #endregion
    #region Private Field
    private readonly ConfigAddr _rawAddress = ConfigAddr.dummy_last;
    private readonly SystemReserveSetting? _refSetting;

    private readonly int _address;
    private readonly string _name = string.Empty;
    private int _value;
    private readonly string _overridedFlag = string.Empty;
    private bool _ignoreSync;
    #endregion
  }
}
