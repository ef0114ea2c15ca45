/*
 * Holds one set of reader settings as plain properties, each attributed for display through a type
 * converter: shutter speed, gain, black level, external and four internal flash values, five image
 * filter slots, a region rectangle with its timeout, mirror and DPM options, and a symbol type
 * string. Every setter stores through the inherited SetPropertyValue with a ref to its own backing
 * field, so no property validates, clamps or updates another here. Each entry gets its display
 * name key from LocalizedDisplayName and its rank from the private DisplayOrder enum passed to
 * PropertyOrder, not from where the property sits in the source.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Markup;

namespace LmCore.Utility
{
    /// <summary>
    /// Instances are described through SortedPropertyConverter rather than the default converter,
    /// and every public property below carries a PropertyOrder rank alongside its localized display
    /// name key.
    /// </summary>
    [TypeConverter(typeof(SortedPropertyConverter))]
    public class LPABR30AutoTuningResult : ObservableObject
    {
        /// <summary>
        /// Ranks run 0 to 20 with no gaps, one member per public property, 21 in all. Because the
        /// values are explicit, inserting an entry means renumbering every later one by hand. For
        /// example, a new entry at 5 pushes ExternalFlash from 5 to 6 and so on, up to
        /// RegionTimeout at 21.
        /// </summary>
        enum DisplayOrder
        {
            ShutterSpeed = 0,
            Gain = 1,
            BlackLevel = 2,
            Mirror = 3,
            DPMOption = 4,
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
            RegionX = 15,
            RegionY = 16,
            RegionWidth = 17,
            RegionHeight = 18,
            SymbolType = 19,
            RegionTimeout = 20,
        }
        /// <summary>
        /// Backing fields start at their type defaults until a setter runs: zero for the int
        /// settings and the value 0 of each enum type for the enum-typed ones.
        /// </summary>
        private ShutterSpeedType _shutterSpeed;

        [PropertyOrder((int)DisplayOrder.ShutterSpeed)]
        [LocalizedDisplayName( "RES_LPABR30ShutterSpeed")]
        [LocalizedDescription( "")]
        public ShutterSpeedType ShutterSpeed
        {
            get => _shutterSpeed;
            // Every setter in this class has this shape: the new value and a ref to the backing
            // field go to SetPropertyValue, which decides how the field is updated.
            set => SetPropertyValue(value, ref _shutterSpeed);
        }

        private int _gain;

        [PropertyOrder((int)DisplayOrder.Gain)]
        [LocalizedDisplayName( "RES_LPABR30Gain")]
        [LocalizedDescription( "")]
        public int Gain
        {
            get => _gain;
            set => SetPropertyValue(value, ref _gain);
        }

        private int _blackLevel;

        [PropertyOrder((int)DisplayOrder.BlackLevel)]
        [LocalizedDisplayName( "RES_LPABR30BlackLevel")]
        [LocalizedDescription( "")]
        public int BlackLevel
        {
            get => _blackLevel;
            set => SetPropertyValue(value, ref _blackLevel);
        }

        private int _externalFlash;

        [PropertyOrder((int)DisplayOrder.ExternalFlash)]
        [LocalizedDisplayName( "RES_LPABR30ExternalFlash")]
        [LocalizedDescription( "")]
        public int ExternalFlash
        {
            get => _externalFlash;
            set => SetPropertyValue(value, ref _externalFlash);
        }

        private int _internalFlashA;

        [PropertyOrder((int)DisplayOrder.InternalFlashA)]
        [LocalizedDisplayName( "RES_LPABR30InternalFlashA")]
        [LocalizedDescription( "")]
        public int InternalFlashA
        {
            get => _internalFlashA;
            set => SetPropertyValue(value, ref _internalFlashA);
        }

        private int _internalFlashB;

        [PropertyOrder((int)DisplayOrder.InternalFlashB)]
        [LocalizedDisplayName( "RES_LPABR30InternalFlashB")]
        [LocalizedDescription( "")]
        public int InternalFlashB
        {
            get => _internalFlashB;
            set => SetPropertyValue(value, ref _internalFlashB);
        }

        private int _internalFlashC;

        [PropertyOrder((int)DisplayOrder.InternalFlashC)]
        [LocalizedDisplayName( "RES_LPABR30InternalFlashC")]
        [LocalizedDescription( "")]
        public int InternalFlashC
        {
            get => _internalFlashC;
            set => SetPropertyValue(value, ref _internalFlashC);
        }

        private int _internalFlashD;

        [PropertyOrder((int)DisplayOrder.InternalFlashD)]
        [LocalizedDisplayName( "RES_LPABR30InternalFlashD")]
        [LocalizedDescription( "")]
        public int InternalFlashD
        {
            get => _internalFlashD;
            set => SetPropertyValue(value, ref _internalFlashD);
        }

        /// <summary>
        /// The five filter slots share ImageFilterType and rank 10 to 14 in slot order. Nothing
        /// here ties one slot's value to another.
        /// </summary>
        private ImageFilterType _imageFilter1;

        [PropertyOrder((int)DisplayOrder.ImageFilter1)]
        [LocalizedDisplayName( "RES_LPABR30ImageFilter1")]
        [LocalizedDescription( "")]
        public ImageFilterType ImageFilter1
        {
            get => _imageFilter1;
            set => SetPropertyValue(value, ref _imageFilter1);
        }

        private ImageFilterType _imageFilter2;

        [PropertyOrder((int)DisplayOrder.ImageFilter2)]
        [LocalizedDisplayName( "RES_LPABR30ImageFilter2")]
        [LocalizedDescription( "")]
        public ImageFilterType ImageFilter2
        {
            get => _imageFilter2;
            set => SetPropertyValue(value, ref _imageFilter2);
        }

        private ImageFilterType _imageFilter3;

        [PropertyOrder((int)DisplayOrder.ImageFilter3)]
        [LocalizedDisplayName( "RES_LPABR30ImageFilter3")]
        [LocalizedDescription( "")]
        public ImageFilterType ImageFilter3
        {
            get => _imageFilter3;
            set => SetPropertyValue(value, ref _imageFilter3);
        }

        private ImageFilterType _imageFilter4;

        [PropertyOrder((int)DisplayOrder.ImageFilter4)]
        [LocalizedDisplayName( "RES_LPABR30ImageFilter4")]
        [LocalizedDescription( "")]
        public ImageFilterType ImageFilter4
        {
            get => _imageFilter4;
            set => SetPropertyValue(value, ref _imageFilter4);
        }

        private ImageFilterType _imageFilter5;

        [PropertyOrder((int)DisplayOrder.ImageFilter5)]
        [LocalizedDisplayName( "RES_LPABR30ImageFilter5")]
        [LocalizedDescription( "")]
        public ImageFilterType ImageFilter5
        {
            get => _imageFilter5;
            set => SetPropertyValue(value, ref _imageFilter5);
        }

        /// <summary>
        /// The region rectangle is four independent ints with no check that width or height is
        /// positive or that the rectangle fits anything. Width and height use the display keys
        /// RES_LPABR30RegionW and RES_LPABR30RegionH, the same keys LPABR30RegionSettingChild uses.
        /// </summary>
        private int _regionX;


        [PropertyOrder((int)DisplayOrder.RegionX)]
        [LocalizedDisplayName( "RES_LPABR30RegionX")]
        [LocalizedDescription( "")]
        public int RegionX
        {
            get => _regionX;
            set => SetPropertyValue(value, ref _regionX);
        }

        private int _regionY;

        [PropertyOrder((int)DisplayOrder.RegionY)]
        [LocalizedDisplayName( "RES_LPABR30RegionY")]
        [LocalizedDescription( "")]
        public int RegionY
        {
            get => _regionY;
            set => SetPropertyValue(value, ref _regionY);
        }

        private int _regionWidth;

        [PropertyOrder((int)DisplayOrder.RegionWidth)]
        [LocalizedDisplayName( "RES_LPABR30RegionW")]
        [LocalizedDescription( "")]
        public int RegionWidth
        {
            get => _regionWidth;
            set => SetPropertyValue(value, ref _regionWidth);
        }

        private int _regionHeight;

        [PropertyOrder((int)DisplayOrder.RegionHeight)]
        [LocalizedDisplayName( "RES_LPABR30RegionH")]
        [LocalizedDescription( "")]
        public int RegionHeight
        {
            get => _regionHeight;
            set => SetPropertyValue(value, ref _regionHeight);
        }


        /// <summary>
        /// Mirror is declared after the region fields but ranked 3, so it comes between BlackLevel
        /// (2) and DPMOption (4) rather than in source order.
        /// </summary>
        private MirrorType _mirror;

        [PropertyOrder((int)DisplayOrder.Mirror)]
        [LocalizedDisplayName( "RES_LPABR30MirrorType")]
        [LocalizedDescription( "")]
        public MirrorType Mirror
        {
            get => _mirror;
            set => SetPropertyValue(value, ref _mirror);
        }

        /// <summary>
        /// DPMOption is ranked 4, directly before ExternalFlash (5), despite its late position in
        /// the source.
        /// </summary>
        private DPMOptionType _dpmOption;

        [PropertyOrder((int)DisplayOrder.DPMOption)]
        [LocalizedDisplayName( "RES_LPABR30DPMOption")]
        [LocalizedDescription( "")]
        public DPMOptionType DPMOption
        {
            get => _dpmOption;
            set => SetPropertyValue(value, ref _dpmOption);
        }

        /// <summary>
        /// The field is initialized so that SymbolType reads as a non-null string before any
        /// assignment. It is the only reference-typed field in the class.
        /// </summary>
        private string _symbolType = "";

        [PropertyOrder((int)DisplayOrder.SymbolType)]
        [LocalizedDisplayName("RES_LPABR30SymbolType")]
        [LocalizedDescription("")]
        public string SymbolType
        {
            get => _symbolType;
            set => SetPropertyValue(value, ref _symbolType);
        }

        /// <summary>
        /// RegionTimeout holds the last rank (20), so a property added after it would take 21.
        /// </summary>
        private int _regionTimeout;

        [PropertyOrder((int)DisplayOrder.RegionTimeout)]
        [LocalizedDisplayName( "RES_LPABR30RegionTimeOut")]
        [LocalizedDescription( "")]
        public int RegionTimeout
        {
            get => _regionTimeout;
            set => SetPropertyValue(value, ref _regionTimeout);
        }
    }
}
