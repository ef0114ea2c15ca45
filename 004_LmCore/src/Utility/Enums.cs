using System.ComponentModel;

namespace LmCore.Utility
{
    #region Guard Attribute Support


    /// <summary>
    /// IInstanceValidataAttributeを実装する属性を適用した場合、対象属性に適合する値を持っているか検証時に指定します。
    /// </summary>
    public interface IInstanceValidataAttribute
    {
        /// <summary>
        /// 対象のインスタンスを取得、設定します。
        /// </summary>
        object Instance { get; set; }
    }

    #endregion // Guard Attribute Support

    #region UI Logic

    /// <summary> 回転方向。 </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum MySweepDirection
    {
        /// <summary> 左回転。 </summary>
        [LocalizedEnumDisplayName("RES_TurnLeftName")]
        Counterclockwise = 0,

        /// <summary> 右回転。 </summary>
        [LocalizedEnumDisplayName("RES_TurnRightName")]
        Clockwise = 1,
    }

    /// <summary>
    /// UIの操作モードを表します。
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// いずれのUI操作モードでもない(読み取り専用)。
        /// </summary>
        None,
        /// <summary>
        /// オンライン編集モード。
        /// </summary>
        Online,
        /// <summary>
        /// オフライン編集モード。
        /// </summary>
        OfflineEdit,
        /// <summary>
        /// バックアップ編集モード。
        /// </summary>
        BackupEdit,
    }

    /// <summary>
    /// 現在のUI操作モードを提供します。
    /// </summary>
    internal interface IEditModeProvider
    {
        /// <summary>
        /// 現在のUI操作モードを取得します。
        /// </summary>
        EditMode Mode { get; }
    }

    #endregion // UI Logic
}
