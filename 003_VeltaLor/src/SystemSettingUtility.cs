/*
 * Holds fixed tables of power-supply and model options and derives facts about a model from its
 * type string. Every model lookup goes through ModelTypeOptions. The entry's TypeNumber decides
 * the series ("ZV", "RH" or "--"), and the series decides the board configuration and, together
 * with a lot code, the MAC address range; the name set comes straight from the entry. The getters
 * return the static arrays and objects themselves, so a caller that changes them changes them for
 * every later caller.
 */
using System;
using System.Linq;
using VeltaLor;

namespace VeltaLor
{
    public static class SystemSettingUtility
    {
        #region 定数・フィールド

        /// <summary>
        /// Flag values 1, 2 and 4 combine by OR, so ControllerHead is 3 and ControllerHeadLunit is
        /// 7; GetBoardConfig only ever returns one of these two.
        /// </summary>
        [Flags]
        public enum BoardConfig
        {
            /// <summary>
            /// コントローラのみ。
            /// </summary>
            Controller = 1,

            /// <summary>
            /// ヘッドのみ。
            /// </summary>
            Head = 2,

            /// <summary>
            /// Ｌユニットのみ。
            /// </summary>
            Lunit = 4,

            /// <summary>
            /// コントローラ＋ヘッド。
            /// </summary>
            ControllerHead = Controller | Head,

            /// <summary>
            /// コントローラ＋ヘッド＋Ｌユニットのみ。　　(Ｚｖ標準)
            /// </summary>
            ControllerHeadLunit = Controller | Head | Lunit
        }
        #endregion

        #region クラス定義
        /// <summary>
        /// Carries table data only; its TypeNumber values, 5 to 8, are separate from the model
        /// numbers that GetSeries ranges over.
        /// </summary>
        public class PowerTypeOption
        {
            public string Type;
            public string DisplayName;
            public uint TypeNumber;
        }
        
        /// <summary>
        /// TypeNumber is what GetSeries ranges over, and pairs of entries share it (31–33, 44–46),
        /// so the number alone does not identify an entry; Type is the unique key. TimingFix is 1
        /// on every entry numbered 38–43 and 0 on the rest.
        /// </summary>
        public class ModelTypeOption
        {
            public string Type;
            public string DisplayName;
            public uint TypeNumber;
            public ModelNameSet ModelNameSet;
            public int TimingFix;
        }

        /// <summary>
        /// Filled only by GetMacAddressRange, with one fixed set of values per series.
        /// </summary>
        public class MacAddressRange 
        {
            public uint Min;
            public uint Max;
            public byte MacChar;
            public byte MacCharMsn;
        }

        /// <summary>
        /// Entries in the RH ranges set no LunitName, leaving it null, consistent with
        /// GetBoardConfig giving them no Lunit flag.
        /// </summary>
        public class ModelNameSet
        {
            public string ControllerName;
            public string HeadName;
            public string LunitName;
        }

        #endregion

        /// <summary>
        /// Four entries numbered 5 to 8; nothing in this class searches them, and
        /// GetPowerTypeOptions returns this array itself.
        /// </summary>
        private static readonly PowerTypeOption[] PowerTypeOptions =new PowerTypeOption[]{
        new PowerTypeOption{Type = "T04V024W0800ZV00",
                                DisplayName = "T04V024W0800ZV00 (LP-ZV20X)",
                                TypeNumber = 5},
        new PowerTypeOption{Type = "T05V024W1100ZV01",
                                DisplayName = "T05V024W1100ZV01 (LP-ZV50X)",
                                TypeNumber = 6},
		new PowerTypeOption{Type = "T06V030W0800RH00",
                                DisplayName = "T06V030W0800RH00 (LP-RH10X)",
                                TypeNumber = 7},
		new PowerTypeOption{Type = "T07V048W1100RH01",
                                DisplayName = "T07V048W1100RH01 (LP-RH20X/30X)",
                                TypeNumber = 8}};
        /// <summary>
        /// Every Type string is unique, so the first-match searches below find at most one entry.
        /// TypeNumbers 38–43 fall in the ZV range of GetSeries, and 31–33 and 44–46 fall in the RH
        /// range.
        /// </summary>
        private static readonly ModelTypeOption[] ModelTypeOptions = new ModelTypeOption[]{
            new ModelTypeOption{ Type = "LP-ZV200P",
                DisplayName = "LP-ZV200P",
                TypeNumber = 38,
                TimingFix = 1,
                ModelNameSet = new ModelNameSet{ 
                        ControllerName = "LP-ZV20XP" + "<C>" ,
				        HeadName = "LP-ZV200P" + "<H>",
                        LunitName = "LP-ZV20XP" + "<L>"
				    }
             },
            new ModelTypeOption{ Type = "LP-ZV500P",
                DisplayName = "LP-ZV500P",
                TypeNumber = 39,
                TimingFix = 1,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-ZV50XP" + "<C>" ,
				    HeadName = "LP-ZV500P" + "<H>",
                        LunitName = "LP-ZV50XP" + "<L>"
				    }
             },
            new ModelTypeOption{ Type = "LP-ZV205P",
                DisplayName = "LP-ZV205P",
                TypeNumber = 40,
                TimingFix = 1,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-ZV20XP" + "<C>" ,
				    HeadName = "LP-ZV205P" + "<H>",
                        LunitName = "LP-ZV20XP" + "<L>"
				    }
             },
            new ModelTypeOption{ Type = "LP-ZV505P",
                DisplayName = "LP-ZV505P",
                TypeNumber = 41,
                TimingFix = 1,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-ZV50XP" + "<C>" ,
				    HeadName = "LP-ZV505P" + "<H>",
                        LunitName = "LP-ZV50XP" + "<L>"
				    }
             },
            new ModelTypeOption{ Type = "LP-ZV206P",
                DisplayName = "LP-ZV206P",
                TypeNumber = 42,
                TimingFix = 1,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-ZV20XP" + "<C>" ,
				    HeadName = "LP-ZV206P" + "<H>",
                        LunitName = "LP-ZV20XP" + "<L>"
				    }
             },
            new ModelTypeOption{ Type = "LP-ZV506P",
                DisplayName = "LP-ZV506P",
                TypeNumber = 43,
                TimingFix = 1,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-ZV50XP" + "<C>" ,
				    HeadName = "LP-ZV506P" + "<H>",
                        LunitName = "LP-ZV50XP" + "<L>"
				    }
             },
            new ModelTypeOption{ Type = "LP-RH100S",
                DisplayName = "LP-RH100S",
                TypeNumber = 31,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH10X" + "<C>" ,
				    HeadName = "LP-RH100S" + "<H>"
				    }
             },         
            new ModelTypeOption{ Type = "LP-RH100T",
                DisplayName = "LP-RH100T",
                TypeNumber = 31,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH10X" + "<C>" ,
				    HeadName = "LP-RH100T" + "<H>"
				    }
             },
            new ModelTypeOption{ Type = "LP-RH200S",
                DisplayName = "LP-RH200S",
                TypeNumber = 32,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH200S" + "<H>"
				    }
             },         
            new ModelTypeOption{ Type = "LP-RH200T",
                DisplayName = "LP-RH200T",
                TypeNumber = 32,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH200T" + "<H>"
				    }
             },
            new ModelTypeOption{ Type = "LP-RH300S",
                DisplayName = "LP-RH300S",
                TypeNumber = 33,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH300S" + "<H>"
				    }
             },         
            new ModelTypeOption{ Type = "LP-RH300T",
                DisplayName = "LP-RH300T",
                TypeNumber = 33,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH300T" + "<H>"
				    }
             },
            new ModelTypeOption{ Type = "LP-RH101S",
                DisplayName = "LP-RH101S",
                TypeNumber = 44,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH10X" + "<C>" ,
				    HeadName = "LP-RH101S" + "<H>"
				    }
             },         
            new ModelTypeOption{ Type = "LP-RH101T",
                DisplayName = "LP-RH101T",
                TypeNumber = 44,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH10X" + "<C>" ,
				    HeadName = "LP-RH101T" + "<H>"
				    }
             },
            new ModelTypeOption{ Type = "LP-RH301S",
                DisplayName = "LP-RH301S",
                TypeNumber = 45,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH301S" + "<H>"
				    }
             },         
            new ModelTypeOption{ Type = "LP-RH301T",
                DisplayName = "LP-RH301T",
                TypeNumber = 45,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH301T" + "<H>"
				    }
             },
            new ModelTypeOption{ Type = "LP-RH305S",
                DisplayName = "LP-RH305S",
                TypeNumber = 46,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH305S" + "<H>"
				    }
             },         
            new ModelTypeOption{ Type = "LP-RH305T",
                DisplayName = "LP-RH305T",
                TypeNumber = 46,
                TimingFix = 0,
                ModelNameSet = new ModelNameSet{
                            ControllerName = "LP-RH30X" + "<C>" ,
				    HeadName = "LP-RH305T" + "<H>"
				    }
             }
        };
       

        /// <summary>
        /// Returns null unless three things hold: the model type maps to a series, lot is exactly
        /// four characters, and its fourth character is not 'Z', 'N' or 'T' (case-sensitive).
        /// Otherwise each series gets one fixed range. lot is read only after the series check
        /// passes, so it needs to be non-null only for known types. Example: a ZV-range model with
        /// lot "A12B" gets the ZV range; with "A12Z" it gets null.
        /// </summary>
        public static MacAddressRange GetMacAddressRange(string lot, string modelType)
        {
            MacAddressRange result = null;
            // An unknown model gives "--" here, so the lot is never examined.
            string series = GetSeries(modelType);

            if (series != "--" && lot.Length == 4)
            {
                // Substring(3, 1) is the fourth and last character, since Length is 4.
                string lotStr = lot.Substring(3,1);


                if (!(lotStr == "Z" || lotStr == "N" || lotStr == "T"))
                {
                    if (series == "ZV")
                    {
                        // The two series use different MacChar and MacCharMsn bytes and bounds; in
                        // both, Min is below Max.
                        result = new MacAddressRange(){
                        MacChar = 0xBC,
                        MacCharMsn = 0x00,
                        Max = 0xFFFF,
                        Min = 0x8342 
                        };
                    }
                    else if (series == "RH")
                    {
                        result = new MacAddressRange()
                        {
                            MacChar = 0xBD,
                            MacCharMsn = 0x01,
                            Max = 0x7FFF,
                            Min = 0x0002
                        };
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up the TypeNumber and maps 38–43 to "ZV", 31–33 or 44–46 to "RH", and anything
        /// else to "--". An unknown type yields 0, which lies in neither range. The ranges do not
        /// overlap, so at most one assignment runs; for example, an entry numbered 45 gives "RH".
        /// </summary>
        private static string GetSeries(string modelType)
        {
            string result = "--";

            uint modelNo = GetModelNumberByModelType(modelType);

            if (modelNo <= 43 && modelNo >= 38)
            {
                result = "ZV";
            }

            if( (modelNo <= 33 && modelNo >= 31 ) || (modelNo <= 46 && modelNo >= 44 ) )
            {
                result = "RH";
            }

            return result;
        }

        /// <summary>
        /// Both getters return the shared static array, not a copy, so edits by a caller persist
        /// for all later lookups.
        /// </summary>
        public static PowerTypeOption[] GetPowerTypeOptions()
        {
            return PowerTypeOptions;
        }

        public static ModelTypeOption[] GetModelTypeOptions()
        {
            return ModelTypeOptions;
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive comparison. Returns the first match's
        /// TypeNumber, or 0 for a null, empty or unknown type; no entry uses 0.
        /// </summary>
        private static uint GetModelNumberByModelType(string modelType)
        {
            uint modelNo = 0;
            foreach (ModelTypeOption option in ModelTypeOptions)
            {
                if (option.Type == modelType)
                {
                    modelNo = option.TypeNumber;
                    break;
                }
            }
            return modelNo;
        }

        /// <summary>
        /// ZV-series types get ControllerHeadLunit, while RH types and unknown types both get
        /// ControllerHead, so the result cannot tell an unknown type from an RH one.
        /// </summary>
        public static BoardConfig GetBoardConfig(string modelType)
        {
            string series = GetSeries(modelType);
            BoardConfig result = BoardConfig.ControllerHead;

            if (series == "ZV")
            {
                return BoardConfig.ControllerHeadLunit;
            }
            else if (series == "RH")
            {
                return BoardConfig.ControllerHead;
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null, empty or unknown type; otherwise it returns the entry's own
        /// ModelNameSet instance, whose LunitName is null for RH-range entries. Uses the same
        /// first-match rule as GetModelNumberByModelType.
        /// </summary>
        public static ModelNameSet GetModelNames(string modelType)
        {
            if (!string.IsNullOrEmpty(modelType))
            {
                ModelTypeOption option = ModelTypeOptions.FirstOrDefault(p => p.Type == modelType);

                if (option != null)
                {
                    return option.ModelNameSet;
                }
            }

            return null;
        }

    }
}
