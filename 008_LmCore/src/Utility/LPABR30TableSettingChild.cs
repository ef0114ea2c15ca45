/*
 * Holds one numbered capture table: its name, shutter speed, gain, timeout, black level, external
 * and four internal flash values, five image filter slots, and a region value kept as a string.
 * The table number comes from the constructor and is hidden from browsing, as are the inherited ID
 * and DisplayIndex. Properties fall into the General, Flash and ImageFilter categories and take
 * their ranks from the private DisplayOrder enum, with each setter writing through the inherited
 * SetPropertyValue. LPABR30TableSetting exposes a sequence of these objects.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// This class uses the same display name key as LPABR30TableSetting, so the parent node and its
    /// entries resolve to the same caption.
    /// </summary>
    [LocalizedDisplayName("RES_LPABR30TableSetting")]
    public class LPABR30TableSettingChild : LPABR30TableSettingBase
    {
        /// <summary>
        /// This is the only constructor, so each entry needs a table number. The value goes through
        /// the TableNumber setter, not straight into the field.
        /// </summary>
        public LPABR30TableSettingChild(int tableNumber)
        {
            TableNumber = tableNumber;
        }
        /// <summary>
        /// Ranks are explicit, from 0 to 15. TimeOut (3) comes before BlackLevel (4) although its
        /// property is declared after BlackLevel. Region (15) ranks last even though it shares the
        /// General category with ranks 0 to 4.
        /// </summary>
        enum DisplayOrder
        {
            TableName = 0,
            ShutterSpeed = 1,
            Gain= 2,
            TimeOut = 3,
            BlackLevel = 4,
            ExternalFlash = 5,
            InternalFlashA = 6,
            InternalFlashB = 7,
            InternalFlashC = 8,
            InternalFlashD = 9,
            ImageFilter1 = 10,
            ImageFilter2 = 11,
            ImageFilter3 = 12,
            ImageFilter4 = 13,
            ImageFilter5 = 14,
            Region = 15,
        }

        /// <summary>
        /// TableNumber has no DisplayOrder member and is never shown. It keeps the number given at
        /// construction.
        /// </summary>
        private int _tableNumber;

        [Browsable(false)]
        public int TableNumber
        {
            get => _tableNumber;
            set => SetPropertyValue(value, ref _tableNumber);
        }

        /// <summary>
        /// String fields start empty, so TableName and Region are non-null until something assigns
        /// null.
        /// </summary>
        private string _tableName = string.Empty;

        /// <summary>
        /// [Table Name]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [PropertyOrder((int)DisplayOrder.TableName)]
        [LocalizedDisplayName("RES_LPABR30TableName")]
        public string TableName
        {
            get => _tableName;
            set => SetPropertyValue(value, ref _tableName);
        }

        /// <summary>
        /// Numeric and enum settings start at their type defaults of 0, so a new table has zero
        /// gain, black level, timeout and flash values until set.
        /// </summary>
        private ShutterSpeedType _shutterSpeed;

        /// <summary>
        /// シャッタースピード
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [PropertyOrder((int)DisplayOrder.ShutterSpeed)]
        [LocalizedDisplayName("RES_LPABR30ShutterSpeed")]
        public ShutterSpeedType ShutterSpeed
        {
            get => _shutterSpeed;
            set => SetPropertyValue(value, ref _shutterSpeed);
        }

        private int _gain;

        /// <summary>
        /// ゲイン
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [PropertyOrder((int)DisplayOrder.Gain)]
        [LocalizedDisplayName("RES_LPABR30Gain")]
        public int Gain
        {
            get => _gain;
            set => SetPropertyValue(value, ref _gain);
        }

        private int _blackLevel;

        /// <summary>
        /// 黒レベル
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [PropertyOrder((int)DisplayOrder.BlackLevel)]
        [LocalizedDisplayName("RES_LPABR30BlackLevel")]
        public int BlackLevel
        {
            get => _blackLevel;
            set => SetPropertyValue(value, ref _blackLevel);
        }

        /// <summary>
        /// Most setting names match between this class and LPABR30AutoTuningResult (ShutterSpeed,
        /// Gain, BlackLevel, the flash and filter fields). TimeOut here, however, has no same-named
        /// property there.
        /// </summary>
        private int _timeout;

        /// <summary>
        /// タイムアウト
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [PropertyOrder((int)DisplayOrder.TimeOut)]
        [LocalizedDisplayName("RES_LPABR30TimeOut")]
        public int TimeOut
        {
            get => _timeout;
            set => SetPropertyValue(value, ref _timeout);
        }

        /// <summary>
        /// The five flash values share the Flash category and ranks 5 to 9, in the order External,
        /// A, B, C, D. Each is an unbounded int here.
        /// </summary>
        private int _externalFlash;

        /// <summary>
        /// [External flash]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30Flash")]
        [PropertyOrder((int)DisplayOrder.ExternalFlash)]
        [LocalizedDisplayName("RES_LPABR30ExternalFlash")]
        public int ExternalFlash
        {
            get => _externalFlash;
            set => SetPropertyValue(value, ref _externalFlash);
        }
        private int _internalFlashA;

        /// <summary>
        /// [Internal flash A]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30Flash")]
        [PropertyOrder((int)DisplayOrder.InternalFlashA)]
        [LocalizedDisplayName("RES_LPABR30InternalFlashA")]
        public int InternalFlashA
        {
            get => _internalFlashA;
            set => SetPropertyValue(value, ref _internalFlashA);
        }


        private int _internalFlashB;

        /// <summary>
        /// [Internal flash B]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30Flash")]
        [PropertyOrder((int)DisplayOrder.InternalFlashB)]
        [LocalizedDisplayName("RES_LPABR30InternalFlashB")]
        public int InternalFlashB
        {
            get => _internalFlashB;
            set => SetPropertyValue(value, ref _internalFlashB);
        }

        private int _internalFlashC;

        /// <summary>
        /// [Internal flash C]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30Flash")]
        [PropertyOrder((int)DisplayOrder.InternalFlashC)]
        [LocalizedDisplayName("RES_LPABR30InternalFlashC")]
        public int InternalFlashC
        {
            get => _internalFlashC;
            set => SetPropertyValue(value, ref _internalFlashC);
        }

        private int _internalFlashD;

        /// <summary>
        /// [Internal flash D]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30Flash")]
        [PropertyOrder((int)DisplayOrder.InternalFlashD)]
        [LocalizedDisplayName("RES_LPABR30InternalFlashD")]
        public int InternalFlashD
        {
            get => _internalFlashD;
            set => SetPropertyValue(value, ref _internalFlashD);
        }


        /// <summary>
        /// Filter slots 1 to 5 use one ImageFilterType and ranks 10 to 14, matching the slot
        /// numbering. Each slot is set on its own.
        /// </summary>
        private ImageFilterType _imageFilter1;

        /// <summary>
        /// 画像フィルタを設定する [Image filter1]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30ImageFilter")]
        [PropertyOrder((int)DisplayOrder.ImageFilter1)]
        [LocalizedDisplayName("RES_LPABR30ImageFilter1")]
        
        public ImageFilterType ImageFilter1
        {
            get => _imageFilter1;
            set => SetPropertyValue(value, ref _imageFilter1);
        }


        private ImageFilterType _imageFilter2;

        /// <summary>
        /// [Image filter2]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30ImageFilter")]
        [PropertyOrder((int)DisplayOrder.ImageFilter2)]
        [LocalizedDisplayName("RES_LPABR30ImageFilter2")]
        
        public ImageFilterType ImageFilter2
        {
            get => _imageFilter2;
            set => SetPropertyValue(value, ref _imageFilter2);
        }

        private ImageFilterType _imageFilter3;

        /// <summary>
        /// [Image filter3]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30ImageFilter")]
        [PropertyOrder((int)DisplayOrder.ImageFilter3)]
        [LocalizedDisplayName("RES_LPABR30ImageFilter3")]
        
        public ImageFilterType ImageFilter3
        {
            get => _imageFilter3;
            set => SetPropertyValue(value, ref _imageFilter3);
        }

        private ImageFilterType _imageFilter4;

        /// <summary>
        /// [Image filter4]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30ImageFilter")]
        [PropertyOrder((int)DisplayOrder.ImageFilter4)]
        [LocalizedDisplayName("RES_LPABR30ImageFilter4")]
        
        public ImageFilterType ImageFilter4
        {
            get => _imageFilter4;
            set => SetPropertyValue(value, ref _imageFilter4);
        }

        private ImageFilterType _imageFilter5;

        /// <summary>
        /// [Image filter5]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30ImageFilter")]
        [PropertyOrder((int)DisplayOrder.ImageFilter5)]
        [LocalizedDisplayName("RES_LPABR30ImageFilter5")]
        
        public ImageFilterType ImageFilter5
        {
            get => _imageFilter5;
            set => SetPropertyValue(value, ref _imageFilter5);
        }

        /// <summary>
        /// The region is a plain string, not a typed link to an LPABR30RegionSettingChild or its
        /// RegionNumber. No lookup or format check happens here.
        /// </summary>
        private string _region = string.Empty;

        /// <summary>
        /// [Region]
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [PropertyOrder((int)DisplayOrder.Region)]
        [LocalizedDisplayName("RES_LPABR30Region")]
        
        public string Region
        {
            get => _region;
            set => SetPropertyValue(value, ref _region);
        }
    }
}
