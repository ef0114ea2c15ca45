/*
 * Carries the options for a guide view command: the display mode, the guide scan speed, a Z_henni
 * value and a hidden flag for running the guide without end. The constructor fetches the current
 * machine parameters from the ISharedEditingContextProvider in ServiceLocator, so that service
 * must be registered before any instance is made. It copies the initial scan speed from those
 * parameters. The three grid-visible properties write through the base SetPropertyValue, while the
 * flag is a plain field with no notification.
 */
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Guideビューのコマンドパラメータです。
    /// </summary>
    [TypeConverter( typeof( GuideViewCommandParameterConverter ) )]
    public class GuideViewCommandParameter : MarkingOperationCommandParameter
    {
        // プロパティ名
        public const string pnGuideScanSpeed = nameof(GuideScanSpeed);
        /// <summary>
        /// nameof keeps these strings equal to the property names after a rename; the setters below
        /// pass the same names as literals.
        /// </summary>
        public const string pnGuideViewMode = nameof(GuideViewMode);
        public const string pnZ_henni = nameof(Z_henni);

        /// <summary>
        /// 項目の表示順です。
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// Guideビュー表示設定
            /// </summary>
            GuideViewMode,

            /// <summary>
            /// Guideのスキャンスピード
            /// </summary>
            GuideScanSpeed,

            /// <summary>
            /// Z偏位量
            /// </summary>
            Z_henni,
        }

        /// <summary>
        /// Defaults to DATA_VIEW until the grid or code assigns another mode.
        /// </summary>
        private GuideViewMode guideViewMode = GuideViewMode.DATA_VIEW;

        /// <summary>
        /// Set in the constructor from the machine's ScanSpeedInitial rather than left at zero.
        /// </summary>
        private int guideScanSpeed;


        /// <summary>
        /// Starts at zero; no machine default is read for it.
        /// </summary>
        private int z_henni;

        /// <summary>
        /// Read and written only through IsGuideConfigRunForever.
        /// </summary>
        private bool isGuideConfigRunForever = false;

        /// <summary>
        /// 初期化します。
        /// </summary>
        public GuideViewCommandParameter()
        {
            // 現在設定されている値に合わせる。
            var machineParameters
                = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            // Only the scan speed follows the machine; mode and Z_henni keep their field defaults.
            this.guideScanSpeed     = machineParameters.ScanSpeedInitial;
        }

        /// <summary>
        /// Guideコマンドを永久に回すか否かを取得または設定します。
        /// </summary>
        [Browsable( false )]
        public bool IsGuideConfigRunForever
        {
            get
            {
                return this.isGuideConfigRunForever;
            }

            set
            {
                // Assigned directly without SetPropertyValue, so listeners are not told of the
                // change; Browsable(false) also keeps it out of the grid.
                this.isGuideConfigRunForever = value;
            }
        }

        /// <summary>
        /// ガイド表示方法を取得または設定します。
        /// </summary>
        [RefreshProperties( RefreshProperties.All )]
        [LocalizedCategoryName( "GuideViewCat" )]
        [PropertyOrder( (int)DisplayOrder.GuideViewMode )]
        [LocalizedDisplayName( "GuideViewModeName" )]
        [LocalizedDescription( "" )]
        public GuideViewMode GuideViewMode
        {
            get
            {
                return this.guideViewMode;
            }
            set
            {
                // RefreshProperties.All on this property makes a property grid re-read every
                // property after the mode changes.
                this.SetPropertyValue( value, ref this.guideViewMode, "GuideViewMode" );
            }
        }

        #region ガイド用スキャンスピード(mm/s)
        /// <summary>
        /// ガイド用スキャンスピードを取得または設定します。
        /// </summary>
        [TypeConverter( typeof( LmCore.Utility.FixedPointConverter ) )]
        [LmCore.Utility.FixedPoint( 0 )]
        [LmCore.Utility.MachineSpecificRange( "GuideLaserScanSpeedMin", "GuideLaserScanSpeedMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof( LmData.Properties.Resources ) )]
        [LmCore.Utility.LocalizedCategoryName( "GuideViewCat" )]
        [LmCore.Utility.PropertyOrder( (int)DisplayOrder.GuideScanSpeed )]
        [LmCore.Utility.LocalizedDisplayName( "GuideScanSpeedName" )]
        public int GuideScanSpeed
        {
            get
            {
                return this.guideScanSpeed;
            }
            set
            {
                this.SetPropertyValue( value, ref this.guideScanSpeed, "GuideScanSpeed" );
            }
        }
        #endregion

        #region Z偏位量(mm)
        /// <summary>
        /// Z偏位量を取得または設定します。
        /// </summary>
        [TypeConverter( typeof( LmCore.Utility.FixedPointConverter ) )]
        [LmCore.Utility.FixedPoint( 3 )]
        [LmCore.Utility.MachineSpecificRange( "PositionZMin", "PositionZMax", ErrorMessageResourceName = "E2018", ErrorMessageResourceType = typeof( LmData.Properties.Resources ) )]
        [LmCore.Utility.LocalizedCategoryName( "GuideViewCat" )]
        [LmCore.Utility.PropertyOrder( (int)DisplayOrder.Z_henni )]
        [LmCore.Utility.LocalizedDisplayName( "Z_henniName" )]
        [LmCore.Utility.LocalizedDescription( "" )]
        [LmCore.Utility.TargetFunctionLimits( new FunctionLimitKeys[] { FunctionLimitKeys.FLK_FOCALOFFSET } )]
        public int Z_henni
        {
            get
            {
                return this.z_henni;
            }
            set
            {
                // Validated against the same PositionZMin and PositionZMax keys as
                // FinderSetting.ReferenceZ, and also tagged with FLK_FOCALOFFSET.
                this.SetPropertyValue( value, ref this.z_henni, "Z_henni" );
            }
        }
        #endregion
    }
}
