/*
 * Holds the single reference height used by the finder. The constructor binds it to a
 * MarkingDataBase scope and passes SettingType.FinderSetting to the base. Attributes on the
 * property pair the integer with a fixed-point converter at three digits and a machine-specific Z
 * range whose violation reports resource E2018. They also give it localized labels and an order
 * for a property grid.
 */
using System;
using System.ComponentModel;
namespace LmCore.MarkingData
{
    /// <summary>
    /// ファインダ設定クラスです。
    /// </summary>
    [Serializable]
    [TypeConverter( typeof( LmCore.Utility.FinderSettingConverter ) )]
    [LmCore.Utility.LocalizedDisplayName( "RES_FinderSettingName" )]
    [LmCore.Utility.TargetFunctionLimits( LmCore.MarkingData.FunctionLimitKeys.FLK_FINDER_CAMERA_VIEW )]
    public class FinderSetting : SettingBase
    {
        #region 定数

        /// <summary>
        /// 項目の表示順です。
        /// </summary>
        public enum DisplayOrder
        {
            /// <summary>
            /// Only member; its integer value feeds PropertyOrder for ReferenceZ, so that property
            /// sorts first.
            /// </summary>
            ReferenceZ,
        }

        #endregion

        #region フィールド

        /// <summary>
        /// Backing store for ReferenceZ; it stays at zero until something assigns it.
        /// </summary>
        private int referenceZ;

        #endregion
        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// マーキング設定用インスタンスは MarkingDataBase から生成してください。
        /// </summary>
        /// <param name="scope">
        /// このインスタンスが有効な範囲となる<see cref="MarkingDataBase"/>を指定します。
        /// </param>
        public FinderSetting( MarkingDataBase scope ) : base( scope, SettingType.FinderSetting )
        {

        }

        #endregion
        #region プロパティ (パブリック)

        #region 基準面高さ(mm)
        /// <summary>
        /// 基準面高さを取得または設定します。
        /// </summary>
        [TypeConverter( typeof( LmCore.Utility.FixedPointConverter ) )]
        [LmCore.Utility.FixedPoint( 3 )]
        [LmCore.Utility.MachineSpecificRange( "PositionZMin", "PositionZMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof( LmData.Properties.Resources ) )]
        [LmCore.Utility.LocalizedCategoryName( "RES_FinderSettingZoff" )]
        [LmCore.Utility.PropertyOrder( (int)DisplayOrder.ReferenceZ )]
        [LmCore.Utility.LocalizedDisplayName( "RES_ReferenceZName" )]
        [LmCore.Utility.LocalizedDescription( "" )]
        public int ReferenceZ
        {
            get
            {
                return this.referenceZ;
            }
            set
            {
                this.referenceZ = value;
                // Raised on every assignment, including one that repeats the current value,
                // because this setter does not compare before notifying.
                this.RaisePropertyChanged( "ReferenceZ" );
            }
        }
        #endregion

        #endregion
    }
}
