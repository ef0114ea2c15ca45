/*
 * Describes one numbered reading region: its data number, rectangle, decode timeout, mirror and
 * DPM options, a verify function with data and mask strings, and twelve on/off symbology flags.
 * Each instance is created with its region number, which is hidden from browsing along with the
 * inherited ID and DisplayIndex. Properties fall into the General, Region and SymbolInfo
 * categories and take their ranks from the private DisplayOrder enum, and every setter writes
 * through the inherited SetPropertyValue. The class shares LPABR30TableSettingBase with the table
 * entries, and LPABR30RegionSetting exposes a sequence of these objects.
 */
using System.ComponentModel;

namespace LmCore.Utility
{
    [LocalizedDisplayName("RES_LPABR30Region")]
    public class LPABR30RegionSettingChild : LPABR30TableSettingBase
    {
        /// <summary>
        /// Values stay at type defaults until set, so a new region has a zero rectangle, zero
        /// timeout and every symbology flag off.
        /// </summary>
        private int _regionNumber;
        private int _regionData;
        private int _regionX;
        private int _regionY;
        private int _regionW;
        private int _regionH;
        private int _decodeTimeOut;
        private MirrorType _mirrorSymbol;
        private DPMOptionType _dpmReading;
        private VerifyFunctionType _verifyFunction;
        private bool _symbolC128;
        private bool _symbolC39;
        private bool _symbolC93;
        private bool _symbolCb;
        private bool _symbolDb;
        private bool _symbolItf;
        private bool _symbolUje;
        private bool _symbolAz;
        private bool _symbolDm;
        private bool _symbolQr;
        private bool _symbolPdf;
        private bool _symbolCc;
        /// <summary>
        /// These are the only reference-typed fields, initialized so VerifyData and VerifyMask are
        /// non-null before any set.
        /// </summary>
        private string _verifyData = string.Empty;
        private string _verifyMask = string.Empty;
        /// <summary>
        /// This is the sole constructor, so every region must be created with a number. It assigns
        /// through the RegionNumber property rather than the field, taking the same
        /// SetPropertyValue path as any later change.
        /// </summary>
        public LPABR30RegionSettingChild(int regionNumber)
        {
            RegionNumber = regionNumber;
        }
        /// <summary>
        /// Implicit values run from 0 (RegionData) to 22 (SymbolCc), so a member's rank is its
        /// position in this list. DecodeTimeOut is 5 and follows RegionH (4), though it sits in a
        /// different category. Inserting a member here shifts every later rank by one.
        /// </summary>
        enum DisplayOrder
        {
            RegionData,
            RegionX,
            RegionY,
            RegionW,
            RegionH,
            DecodeTimeOut,
            MirrorSymbol,
            DpmOption,
            VerifyFunction,
            VerifyData,
            VerifyMask,
            /// <summary>
            /// SymbolDm and SymbolQr rank 11 and 12, ahead of SymbolC128 at 13, although their
            /// backing fields are declared after the barcode flags.
            /// </summary>
            SymbolDm,
            SymbolQr,
            SymbolC128,
            SymbolC39,
            SymbolC93,
            SymbolCb,
            SymbolDb,
            SymbolItf,
            SymbolUje,
            SymbolAz,
            SymbolPdf,
            SymbolCc
        }

        /// <summary>
        /// RegionNumber is hidden from browsing and has no DisplayOrder member. It holds the number
        /// passed to the constructor but remains publicly settable afterwards.
        /// </summary>
        [Browsable(false)]
        public int RegionNumber
        {
            get => _regionNumber;
            set => SetPropertyValue(value, ref _regionNumber);
        }

        #region General
        /// <summary>
        /// The General properties are split around the Region block in the source, but each carries
        /// its own category and rank. RegionData takes rank 0.
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [LocalizedDisplayName("RES_LPABR30RegionData")]
        [PropertyOrder((int)DisplayOrder.RegionData)]
        public int RegionData
        {
            get => _regionData;
            set => SetPropertyValue(value, ref _regionData);
        }
        #endregion General

        #region Region
        /// <summary>
        /// The four rectangle values are independent ints with no range or size check here. Their
        /// display keys match those used for the rectangle in LPABR30AutoTuningResult.
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30Region")]
        [LocalizedDisplayName("RES_LPABR30RegionX")]
        [PropertyOrder((int)DisplayOrder.RegionX)]
        public int RegionX
        {
            get => _regionX;
            set => SetPropertyValue(value, ref _regionX);
        }
        [LocalizedCategoryName("RES_LPABR30Region")]
        [LocalizedDisplayName("RES_LPABR30RegionY")]
        [PropertyOrder((int)DisplayOrder.RegionY)]
        public int RegionY
        {
            get => _regionY;
            set => SetPropertyValue(value, ref _regionY);
        }
        [LocalizedCategoryName("RES_LPABR30Region")]
        [LocalizedDisplayName("RES_LPABR30RegionW")]
        [PropertyOrder((int)DisplayOrder.RegionW)]
        public int RegionW
        {
            get => _regionW;
            set => SetPropertyValue(value, ref _regionW);
        }
        [LocalizedCategoryName("RES_LPABR30Region")]
        [LocalizedDisplayName("RES_LPABR30RegionH")]
        [PropertyOrder((int)DisplayOrder.RegionH)]
        public int RegionH
        {
            get => _regionH;
            set => SetPropertyValue(value, ref _regionH);
        }
        #endregion Region

        #region General
        [LocalizedCategoryName("RES_LPABR30General")]
        [LocalizedDisplayName("RES_LPABR30RegionTimeOut")]
        [PropertyOrder((int)DisplayOrder.DecodeTimeOut)]
        public int DecodeTimeOut
        {
            get => _decodeTimeOut;
            set => SetPropertyValue(value, ref _decodeTimeOut);
        }
        [LocalizedCategoryName("RES_LPABR30General")]
        [LocalizedDisplayName("RES_LPABR30MirrorType")]
        [PropertyOrder((int)DisplayOrder.MirrorSymbol)]
        public MirrorType MirrorSymbol
        {
            get => _mirrorSymbol;
            set => SetPropertyValue(value, ref _mirrorSymbol);
        }

        /// <summary>
        /// The property is named DpmReading but takes its rank from DisplayOrder.DpmOption (7) and
        /// uses the RES_LPABR30DPMOption display key.
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [LocalizedDisplayName("RES_LPABR30DPMOption")]
        [PropertyOrder((int)DisplayOrder.DpmOption)]
        public DPMOptionType DpmReading
        {
            get => _dpmReading;
            set => SetPropertyValue(value, ref _dpmReading);
        }

        /// <summary>
        /// VerifyFunction ranks 8, followed by VerifyData (9) and VerifyMask (10). Nothing here
        /// clears or checks the two strings when the function changes.
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30General")]
        [LocalizedDisplayName("RES_LPABR30VerifyFunction")]
        [PropertyOrder((int)DisplayOrder.VerifyFunction)]
        public VerifyFunctionType VerifyFunction
        {
            get => _verifyFunction;
            set => SetPropertyValue(value, ref _verifyFunction);
        }

        [LocalizedCategoryName("RES_LPABR30General")]
        [LocalizedDisplayName("RES_LPABR30VerifyData")]
        [PropertyOrder((int)DisplayOrder.VerifyData)]
        public string VerifyData
        {
            get => _verifyData;
            set => SetPropertyValue(value, ref _verifyData);
        }
        [LocalizedCategoryName("RES_LPABR30General")]
        [LocalizedDisplayName("RES_LPABR30VerifyMask")]
        [PropertyOrder((int)DisplayOrder.VerifyMask)]
        public string VerifyMask
        {
            get => _verifyMask;
            set => SetPropertyValue(value, ref _verifyMask);
        }
        #endregion General


        #region SymbolInfo
        /// <summary>
        /// Each symbology is a separate flag with its own setter. Nothing here requires at least
        /// one flag to be on or limits how many can be.
        /// </summary>
        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolDm")]
        [PropertyOrder((int)DisplayOrder.SymbolDm)]
        public bool SymbolDm
        {
            get => _symbolDm;
            set => SetPropertyValue(value, ref _symbolDm);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolQr")]
        [PropertyOrder((int)DisplayOrder.SymbolQr)]
        public bool SymbolQr
        {
            get => _symbolQr;
            set => SetPropertyValue(value, ref _symbolQr);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolC128")]
        [PropertyOrder((int)DisplayOrder.SymbolC128)]
        public bool SymbolC128
        {
            get => _symbolC128;
            set => SetPropertyValue(value, ref _symbolC128);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolC39")]
        [PropertyOrder((int)DisplayOrder.SymbolC39)]
        public bool SymbolC39
        {
            get => _symbolC39;
            set => SetPropertyValue(value, ref _symbolC39);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolC93")]
        [PropertyOrder((int)DisplayOrder.SymbolC93)]
        public bool SymbolC93
        {
            get => _symbolC93;
            set => SetPropertyValue(value, ref _symbolC93);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolCb")]
        [PropertyOrder((int)DisplayOrder.SymbolCb)]
        public bool SymbolCb
        {
            get => _symbolCb;
            set => SetPropertyValue(value, ref _symbolCb);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolDb")]
        [PropertyOrder((int)DisplayOrder.SymbolDb)]
        public bool SymbolDb
        {
            get => _symbolDb;
            set => SetPropertyValue(value, ref _symbolDb);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolItf")]
        [PropertyOrder((int)DisplayOrder.SymbolItf)]
        public bool SymbolItf
        {
            get => _symbolItf;
            set => SetPropertyValue(value, ref _symbolItf);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolUje")]
        [PropertyOrder((int)DisplayOrder.SymbolUje)]
        public bool SymbolUje
        {
            get => _symbolUje;
            set => SetPropertyValue(value, ref _symbolUje);
        }


        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolAz")]
        [PropertyOrder((int)DisplayOrder.SymbolAz)]
        public bool SymbolAz
        {
            get => _symbolAz;
            set => SetPropertyValue(value, ref _symbolAz);
        }

        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolPdf")]
        [PropertyOrder((int)DisplayOrder.SymbolPdf)]
        public bool SymbolPdf
        {
            get => _symbolPdf;
            set => SetPropertyValue(value, ref _symbolPdf);
        }
        [LocalizedCategoryName("RES_LPABR30SymbolInfo")]
        [LocalizedDisplayName("RES_LPABR30SymbolCc")]
        [PropertyOrder((int)DisplayOrder.SymbolCc)]
        public bool SymbolCc
        {
            get => _symbolCc;
            set => SetPropertyValue(value, ref _symbolCc);
        }


        #endregion SymbolInfo
    }
}
