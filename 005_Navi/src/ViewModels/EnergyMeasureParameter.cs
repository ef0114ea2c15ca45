/*
 * Holds the two laser-power values the energy measure editor shows: a read-only BaseLaserPower
 * read from the referenced LaserBaseSetting on every get, and an editable CheckLaserPower seeded
 * from it at construction. Attributes give display order, names, one-decimal fixed-point display
 * and a machine-specific range.
 */
using System.ComponentModel;

using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;

namespace Navi.ViewModels
{
    public class EnergyMeasureParameter : ObservableObject
    {
        public EnergyMeasureParameter(LaserBaseSetting setting)
        {
            this.refLaserSetting = setting;
            // Copied once, so later changes to the file's laser power move BaseLaserPower but not
            // this value; a null setting gives 0.
            this.checkLaserPower = setting?.LaserPower ?? 0;
        }



        //--------------------------------------------------------------------------------
        // Property
        #region PropertyOrderAttributeの既存値ブロック

        /// <summary>
        /// 設定項目の表示順序
        /// </summary>
        private enum DisplayOrder
        {
            BaseLaserPower  = 0,
            CheckLaserPower = 1,
        }
        
        #endregion
        
        #region 現在のレーザー出力(読み取り専用)
        
        [ReadOnly(true)]
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [PropertyOrder((int)DisplayOrder.BaseLaserPower)]
        [LocalizedDisplayName(nameof(Resources.RES_MarkingEnergyBaseLaserPower))]
        [LocalizedDescriptionAttribute("")]
        public int BaseLaserPower
        {
            get
            {
                // Reads the setting live on each get and gives 0 while no setting is referenced.
                return this.refLaserSetting?.LaserPower ?? 0;
            }
        }
        #endregion

        #region 測定時のレーザーパワー
        
        [TypeConverter(typeof(FixedPointConverter))]
        [FixedPoint(1)]
        [MachineSpecificRangeAttribute("LaserPowerMin", "LaserPowerMax", ErrorMessageResourceName = nameof(Resources.E2018), ErrorMessageResourceType = typeof(Resources))]
        [PropertyOrder((int)DisplayOrder.CheckLaserPower)]
        [LocalizedDisplayName(nameof(Resources.RES_MarkingEnergyCheckLaserPower))]
        [LocalizedDescriptionAttribute("")]
        public int CheckLaserPower 
        { 
            get 
            { 
                return this.checkLaserPower; 
            }
            set
            {
                // Stores the value as given and raises no change notification.
                this.checkLaserPower = value;
            }
        }

        private int checkLaserPower;

        #endregion

        private readonly LaserBaseSetting refLaserSetting;
    }
}
