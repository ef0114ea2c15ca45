namespace LmData.Properties {
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Afghanistan Standard Time.
        /// </summary>
        public static string RES_TZ_AfghanistanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AfghanistanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alaska Standard Time.
        /// </summary>
        public static string RES_TZ_AlaskanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AlaskanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aleutian Standard Time.
        /// </summary>
        public static string RES_TZ_AleutianStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AleutianStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Altai Standard Time.
        /// </summary>
        public static string RES_TZ_AltaiStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AltaiStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arabian Standard Time.
        /// </summary>
        public static string RES_TZ_ArabianStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ArabianStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arabic Standard Time.
        /// </summary>
        public static string RES_TZ_ArabicStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ArabicStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arab Standard Time.
        /// </summary>
        public static string RES_TZ_ArabStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ArabStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Argentina Standard Time.
        /// </summary>
        public static string RES_TZ_ArgentinaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ArgentinaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Astrakhan Standard Time.
        /// </summary>
        public static string RES_TZ_AstrakhanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AstrakhanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Atlantic Standard Time.
        /// </summary>
        public static string RES_TZ_AtlanticStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AtlanticStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AUS Central Standard Time.
        /// </summary>
        public static string RES_TZ_AUSCentralStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AUSCentralStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aus Central W. Standard Time.
        /// </summary>
        public static string RES_TZ_AusCentralWStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AusCentralWStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AUS Eastern Standard Time.
        /// </summary>
        public static string RES_TZ_AUSEasternStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AUSEasternStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Azerbaijan Standard Time.
        /// </summary>
        public static string RES_TZ_AzerbaijanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AzerbaijanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Azores Standard Time.
        /// </summary>
        public static string RES_TZ_AzoresStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_AzoresStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bahia Standard Time.
        /// </summary>
        public static string RES_TZ_BahiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_BahiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bangladesh Standard Time.
        /// </summary>
        public static string RES_TZ_BangladeshStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_BangladeshStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Belarus Standard Time.
        /// </summary>
        public static string RES_TZ_BelarusStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_BelarusStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bougainville Standard Time.
        /// </summary>
        public static string RES_TZ_BougainvilleStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_BougainvilleStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Canada Central Standard Time.
        /// </summary>
        public static string RES_TZ_CanadaCentralStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CanadaCentralStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cape Verde Standard Time.
        /// </summary>
        public static string RES_TZ_CapeVerdeStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CapeVerdeStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Caucasus Standard Time.
        /// </summary>
        public static string RES_TZ_CaucasusStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CaucasusStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cen. Australia Standard Time.
        /// </summary>
        public static string RES_TZ_CenAustraliaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CenAustraliaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central America Standard Time.
        /// </summary>
        public static string RES_TZ_CentralAmericaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CentralAmericaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Asia Standard Time.
        /// </summary>
        public static string RES_TZ_CentralAsiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CentralAsiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Brazilian Standard Time.
        /// </summary>
        public static string RES_TZ_CentralBrazilianStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CentralBrazilianStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central European Standard Time.
        /// </summary>
        public static string RES_TZ_CentralEuropeanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CentralEuropeanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Europe Standard Time.
        /// </summary>
        public static string RES_TZ_CentralEuropeStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CentralEuropeStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Pacific Standard Time.
        /// </summary>
        public static string RES_TZ_CentralPacificStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CentralPacificStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Standard Time.
        /// </summary>
        public static string RES_TZ_CentralStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CentralStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Central Standard Time (Mexico).
        /// </summary>
        public static string RES_TZ_CentralStandardTimeMexico {
            get {
                return ResourceManager.GetString("RES_TZ_CentralStandardTimeMexico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chatham Islands Standard Time.
        /// </summary>
        public static string RES_TZ_ChathamIslandsStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ChathamIslandsStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to China Standard Time.
        /// </summary>
        public static string RES_TZ_ChinaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ChinaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cuba Standard Time.
        /// </summary>
        public static string RES_TZ_CubaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_CubaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dateline Standard Time.
        /// </summary>
        public static string RES_TZ_DateLineStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_DateLineStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E. Africa Standard Time.
        /// </summary>
        public static string RES_TZ_EAfricaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_EAfricaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Easter Island Standard Time.
        /// </summary>
        public static string RES_TZ_EasterIslandStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_EasterIslandStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eastern Standard Time.
        /// </summary>
        public static string RES_TZ_EasternStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_EasternStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eastern Standard Time (Mexico).
        /// </summary>
        public static string RES_TZ_EasternStandardTimeMexico {
            get {
                return ResourceManager.GetString("RES_TZ_EasternStandardTimeMexico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E. Australia Standard Time.
        /// </summary>
        public static string RES_TZ_EAustraliaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_EAustraliaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E. Europe Standard Time.
        /// </summary>
        public static string RES_TZ_EEuropeStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_EEuropeStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Egypt Standard Time.
        /// </summary>
        public static string RES_TZ_EgyptStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_EgyptStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ekaterinburg Standard Time.
        /// </summary>
        public static string RES_TZ_EkaterinburgStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_EkaterinburgStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E. South America Standard Time.
        /// </summary>
        public static string RES_TZ_ESouthAmericaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ESouthAmericaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fiji Standard Time.
        /// </summary>
        public static string RES_TZ_FijiStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_FijiStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FLE Standard Time.
        /// </summary>
        public static string RES_TZ_FLEStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_FLEStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Georgian Standard Time.
        /// </summary>
        public static string RES_TZ_GeorgianStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_GeorgianStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT Standard Time.
        /// </summary>
        public static string RES_TZ_GMTStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_GMTStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Greenland Standard Time.
        /// </summary>
        public static string RES_TZ_GreenlandStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_GreenlandStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Greenwich Standard Time.
        /// </summary>
        public static string RES_TZ_GreenwichStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_GreenwichStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GTB Standard Time.
        /// </summary>
        public static string RES_TZ_GTBStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_GTBStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Haiti Standard Time.
        /// </summary>
        public static string RES_TZ_HaitiStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_HaitiStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hawaiian Standard Time.
        /// </summary>
        public static string RES_TZ_HawaiianStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_HawaiianStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to India Standard Time.
        /// </summary>
        public static string RES_TZ_IndiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_IndiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Iran Standard Time.
        /// </summary>
        public static string RES_TZ_IranStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_IranStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Israel Standard Time.
        /// </summary>
        public static string RES_TZ_IsraelStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_IsraelStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jordan Standard Time.
        /// </summary>
        public static string RES_TZ_JordanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_JordanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kaliningrad Standard Time.
        /// </summary>
        public static string RES_TZ_KaliningradStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_KaliningradStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Korea Standard Time.
        /// </summary>
        public static string RES_TZ_KoreaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_KoreaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Libya Standard Time.
        /// </summary>
        public static string RES_TZ_LibyaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_LibyaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line Islands Standard Time.
        /// </summary>
        public static string RES_TZ_LineIslandsStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_LineIslandsStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lord Howe Standard Time.
        /// </summary>
        public static string RES_TZ_LordHoweStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_LordHoweStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Magadan Standard Time.
        /// </summary>
        public static string RES_TZ_MagadanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MagadanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Magallanes Standard Time.
        /// </summary>
        public static string RES_TZ_MagallanesStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MagallanesStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marquesas Standard Time.
        /// </summary>
        public static string RES_TZ_MarquesasStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MarquesasStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mauritius Standard Time.
        /// </summary>
        public static string RES_TZ_MauritiusStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MauritiusStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Middle East Standard Time.
        /// </summary>
        public static string RES_TZ_MiddleEastStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MiddleEastStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Montevideo Standard Time.
        /// </summary>
        public static string RES_TZ_MontevideoStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MontevideoStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Morocco Standard Time.
        /// </summary>
        public static string RES_TZ_MoroccoStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MoroccoStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mountain Standard Time.
        /// </summary>
        public static string RES_TZ_MountainStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MountainStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mountain Standard Time (Mexico).
        /// </summary>
        public static string RES_TZ_MountainStandardTimeMexico {
            get {
                return ResourceManager.GetString("RES_TZ_MountainStandardTimeMexico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Myanmar Standard Time.
        /// </summary>
        public static string RES_TZ_MyanmarStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_MyanmarStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Namibia Standard Time.
        /// </summary>
        public static string RES_TZ_NamibiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NamibiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N. Central Asia Standard Time.
        /// </summary>
        public static string RES_TZ_NCentralAsiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NCentralAsiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nepal Standard Time.
        /// </summary>
        public static string RES_TZ_NepalStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NepalStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Newfoundland Standard Time.
        /// </summary>
        public static string RES_TZ_NewfoundlandStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NewfoundlandStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Zealand Standard Time.
        /// </summary>
        public static string RES_TZ_NewZealandStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NewZealandStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Norfolk Standard Time.
        /// </summary>
        public static string RES_TZ_NorfolkStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NorfolkStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to North Asia East Standard Time.
        /// </summary>
        public static string RES_TZ_NorthAsiaEastStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NorthAsiaEastStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to North Asia Standard Time.
        /// </summary>
        public static string RES_TZ_NorthAsiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NorthAsiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to North Korea Standard Time.
        /// </summary>
        public static string RES_TZ_NorthKoreaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_NorthKoreaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Omsk Standard Time.
        /// </summary>
        public static string RES_TZ_OmskStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_OmskStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pacific SA Standard Time.
        /// </summary>
        public static string RES_TZ_PacificSAStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_PacificSAStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pacific Standard Time.
        /// </summary>
        public static string RES_TZ_PacificStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_PacificStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pacific Standard Time (Mexico).
        /// </summary>
        public static string RES_TZ_PacificStandardTimeMexico {
            get {
                return ResourceManager.GetString("RES_TZ_PacificStandardTimeMexico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pakistan Standard Time.
        /// </summary>
        public static string RES_TZ_PakistanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_PakistanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paraguay Standard Time.
        /// </summary>
        public static string RES_TZ_ParaguayStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_ParaguayStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qyzylorda Standard Time.
        /// </summary>
        public static string RES_TZ_QyzylordaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_QyzylordaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Romance Standard Time.
        /// </summary>
        public static string RES_TZ_RomanceStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_RomanceStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Russian Standard Time.
        /// </summary>
        public static string RES_TZ_RussianStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_RussianStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (UTC+10:00) Vladivostok.
        /// </summary>
        public static string RES_TZ_RussiaTimeZone10 {
            get {
                return ResourceManager.GetString("RES_TZ_RussiaTimeZone10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (UTC+11:00) Chokurdakh.
        /// </summary>
        public static string RES_TZ_RussiaTimeZone11 {
            get {
                return ResourceManager.GetString("RES_TZ_RussiaTimeZone11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (UTC+03:00) Moscow, St. Petersburg, Volgograd.
        /// </summary>
        public static string RES_TZ_RussiaTimeZone3 {
            get {
                return ResourceManager.GetString("RES_TZ_RussiaTimeZone3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SA Eastern Standard Time.
        /// </summary>
        public static string RES_TZ_SAEasternStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SAEasternStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saint Pierre Standard Time.
        /// </summary>
        public static string RES_TZ_SaintPierreStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SaintPierreStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sakhalin Standard Time.
        /// </summary>
        public static string RES_TZ_SakhalinStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SakhalinStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Samoa Standard Time.
        /// </summary>
        public static string RES_TZ_SamoaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SamoaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sao Tome Standard Time.
        /// </summary>
        public static string RES_TZ_SaoTomeStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SaoTomeStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SA Pacific Standard Time.
        /// </summary>
        public static string RES_TZ_SAPacificStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SAPacificStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saratov Standard Time.
        /// </summary>
        public static string RES_TZ_SaratovStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SaratovStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SA Western Standard Time.
        /// </summary>
        public static string RES_TZ_SAWesternStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SAWesternStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SE Asia Standard Time.
        /// </summary>
        public static string RES_TZ_SEAsiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SEAsiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Singapore Standard Time.
        /// </summary>
        public static string RES_TZ_SingaporeStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SingaporeStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to South Africa Standard Time.
        /// </summary>
        public static string RES_TZ_SouthAfricaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SouthAfricaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sri Lanka Standard Time.
        /// </summary>
        public static string RES_TZ_SriLankaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SriLankaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sudan Standard Time.
        /// </summary>
        public static string RES_TZ_SudanStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SudanStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Syria Standard Time.
        /// </summary>
        public static string RES_TZ_SyriaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_SyriaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taipei Standard Time.
        /// </summary>
        public static string RES_TZ_TaipeiStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TaipeiStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tasmania Standard Time.
        /// </summary>
        public static string RES_TZ_TasmaniaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TasmaniaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tocantins Standard Time.
        /// </summary>
        public static string RES_TZ_TocantinsStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TocantinsStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tokyo Standard Time.
        /// </summary>
        public static string RES_TZ_TokyoStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TokyoStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tomsk Standard Time.
        /// </summary>
        public static string RES_TZ_TomskStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TomskStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tonga Standard Time.
        /// </summary>
        public static string RES_TZ_TongaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TongaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transbaikal Standard Time.
        /// </summary>
        public static string RES_TZ_TransbaikalStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TransbaikalStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turkey Standard Time.
        /// </summary>
        public static string RES_TZ_TürkiyeStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TürkiyeStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turks And Caicos Standard Time.
        /// </summary>
        public static string RES_TZ_TurksAndCaicosStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_TurksAndCaicosStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ulaanbaatar Standard Time.
        /// </summary>
        public static string RES_TZ_UlaanbaatarStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_UlaanbaatarStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to US Eastern Standard Time.
        /// </summary>
        public static string RES_TZ_USEasternStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_USEasternStandardTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to US Mountain Standard Time.
        /// </summary>
        public static string RES_TZ_USMountainStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_USMountainStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC.
        /// </summary>
        public static string RES_TZ_UTC {
            get {
                return ResourceManager.GetString("RES_TZ_UTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC-02.
        /// </summary>
        public static string RES_TZ_UTC02 {
            get {
                return ResourceManager.GetString("RES_TZ_UTC02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC-08.
        /// </summary>
        public static string RES_TZ_UTC08 {
            get {
                return ResourceManager.GetString("RES_TZ_UTC08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC-09.
        /// </summary>
        public static string RES_TZ_UTC09 {
            get {
                return ResourceManager.GetString("RES_TZ_UTC09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC-11.
        /// </summary>
        public static string RES_TZ_UTC11 {
            get {
                return ResourceManager.GetString("RES_TZ_UTC11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC+12.
        /// </summary>
        public static string RES_TZ_UTC12 {
            get {
                return ResourceManager.GetString("RES_TZ_UTC12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UTC+13.
        /// </summary>
        public static string RES_TZ_UTC13 {
            get {
                return ResourceManager.GetString("RES_TZ_UTC13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Venezuela Standard Time.
        /// </summary>
        public static string RES_TZ_VenezuelaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_VenezuelaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vladivostok Standard Time.
        /// </summary>
        public static string RES_TZ_VladivostokStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_VladivostokStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volgograd Standard Time.
        /// </summary>
        public static string RES_TZ_VolgogradStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_VolgogradStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to W. Australia Standard Time.
        /// </summary>
        public static string RES_TZ_WAustraliaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_WAustraliaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to W. Central Africa Standard Time.
        /// </summary>
        public static string RES_TZ_WCentralAfricaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_WCentralAfricaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to West Asia Standard Time.
        /// </summary>
        public static string RES_TZ_WestAsiaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_WestAsiaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to West Bank Standard Time.
        /// </summary>
        public static string RES_TZ_WestBankStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_WestBankStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to West Pacific Standard Time.
        /// </summary>
        public static string RES_TZ_WestPacificStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_WestPacificStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to W. Europe Standard Time.
        /// </summary>
        public static string RES_TZ_WEuropeStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_WEuropeStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to W. Mongolia Standard Time.
        /// </summary>
        public static string RES_TZ_WMongoliaStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_WMongoliaStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yakutsk Standard Time.
        /// </summary>
        public static string RES_TZ_YakutskStandardTime {
            get {
                return ResourceManager.GetString("RES_TZ_YakutskStandardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unassigned.
        /// </summary>
        public static string RES_UnassignedSettingName {
            get {
                return ResourceManager.GetString("RES_UnassignedSettingName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Under180deg.
        /// </summary>
        public static string RES_Under180degName {
            get {
                return ResourceManager.GetString("RES_Under180degName", resourceCulture);
            }
        }
        
        public static string RES_UnspecifiedLogoFileWarning {
            get {
                return ResourceManager.GetString("RES_UnspecifiedLogoFileWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (unspecified).
        /// </summary>
        public static string RES_UnspecifiedSourceModel {
            get {
                return ResourceManager.GetString("RES_UnspecifiedSourceModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified entity &apos;{0}&apos; is not supported..
        /// </summary>
        public static string RES_UnsupportedEntity {
            get {
                return ResourceManager.GetString("RES_UnsupportedEntity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type &apos;{0}&apos; is not supported by class &apos;{1}&apos;..
        /// </summary>
        public static string RES_UnsupportedLineType {
            get {
                return ResourceManager.GetString("RES_UnsupportedLineType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unused.
        /// </summary>
        public static string RES_Unused {
            get {
                return ResourceManager.GetString("RES_Unused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up.
        /// </summary>
        public static string RES_Up {
            get {
                return ResourceManager.GetString("RES_Up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please first install LightWorkDesigner.exe of later version..
        /// </summary>
        public static string RES_UpgradeApplicationToConnect {
            get {
                return ResourceManager.GetString("RES_UpgradeApplicationToConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper diameter.
        /// </summary>
        public static string RES_UpperDiameter {
            get {
                return ResourceManager.GetString("RES_UpperDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid Displacement.
        /// </summary>
        public static string RES_UpperValidDisplacementName {
            get {
                return ResourceManager.GetString("RES_UpperValidDisplacementName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Usage.
        /// </summary>
        public static string RES_Usage {
            get {
                return ResourceManager.GetString("RES_Usage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Used laser power.
        /// </summary>
        public static string RES_UsedLaserPower {
            get {
                return ResourceManager.GetString("RES_UsedLaserPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UtcOffset.
        /// </summary>
        public static string RES_UtcOffset {
            get {
                return ResourceManager.GetString("RES_UtcOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vaild Energy.
        /// </summary>
        public static string RES_ValidEnergy {
            get {
                return ResourceManager.GetString("RES_ValidEnergy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid laser power.
        /// </summary>
        public static string RES_ValidLaserPowerName {
            get {
                return ResourceManager.GetString("RES_ValidLaserPowerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VecFileName.
        /// </summary>
        public static string RES_VecFileName {
            get {
                return ResourceManager.GetString("RES_VecFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify human readable character data.
        /// </summary>
        public static string RES_VerifyHumanReadableCharacterFor2DName {
            get {
                return ResourceManager.GetString("RES_VerifyHumanReadableCharacterFor2DName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify human readable character data.
        /// </summary>
        public static string RES_VerifyHumanReadableCharacterName {
            get {
                return ResourceManager.GetString("RES_VerifyHumanReadableCharacterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version{0}.
        /// </summary>
        public static string RES_VersionCap {
            get {
                return ResourceManager.GetString("RES_VersionCap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string RES_VersionName {
            get {
                return ResourceManager.GetString("RES_VersionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical.
        /// </summary>
        public static string RES_Vertical {
            get {
                return ResourceManager.GetString("RES_Vertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical cone.
        /// </summary>
        public static string RES_VerticalCone {
            get {
                return ResourceManager.GetString("RES_VerticalCone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant preview Resolution 1 (1280x1024).
        /// </summary>
        public static string RES_VgaResolution1280x1024Name {
            get {
                return ResourceManager.GetString("RES_VgaResolution1280x1024Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant preview Resolution 2 (1440x900).
        /// </summary>
        public static string RES_VgaResolution1440x900Name {
            get {
                return ResourceManager.GetString("RES_VgaResolution1440x900Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant preview Resolution.
        /// </summary>
        public static string RES_VgaResolutionName {
            get {
                return ResourceManager.GetString("RES_VgaResolutionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visual effects.
        /// </summary>
        public static string RES_VisualEffects {
            get {
                return ResourceManager.GetString("RES_VisualEffects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string RES_Warning {
            get {
                return ResourceManager.GetString("RES_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Watch.
        /// </summary>
        public static string RES_Watch {
            get {
                return ResourceManager.GetString("RES_Watch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wd From.
        /// </summary>
        public static string RES_WdOffset {
            get {
                return ResourceManager.GetString("RES_WdOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Week-based year.
        /// </summary>
        public static string RES_WeekBasedYear {
            get {
                return ResourceManager.GetString("RES_WeekBasedYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width.
        /// </summary>
        public static string RES_Width {
            get {
                return ResourceManager.GetString("RES_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Window.
        /// </summary>
        public static string RES_Window {
            get {
                return ResourceManager.GetString("RES_Window", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defocus-Focus.
        /// </summary>
        public static string RES_WorkDefocus {
            get {
                return ResourceManager.GetString("RES_WorkDefocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work defocus.
        /// </summary>
        public static string RES_WorkDefocusName {
            get {
                return ResourceManager.GetString("RES_WorkDefocusName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work distance.
        /// </summary>
        public static string RES_WorkDistance {
            get {
                return ResourceManager.GetString("RES_WorkDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work reference line color.
        /// </summary>
        public static string RES_WorkReferenceLineColorName {
            get {
                return ResourceManager.GetString("RES_WorkReferenceLineColorName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work reference line style.
        /// </summary>
        public static string RES_WorkReferenceLineStyleName {
            get {
                return ResourceManager.GetString("RES_WorkReferenceLineStyleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Controller lot write failed..
        /// </summary>
        public static string RES_WriteControllerLotError {
            get {
                return ResourceManager.GetString("RES_WriteControllerLotError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Controller serial write failed..
        /// </summary>
        public static string RES_WriteControllerSerialError {
            get {
                return ResourceManager.GetString("RES_WriteControllerSerialError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Environment setting writing has failed..
        /// </summary>
        public static string RES_WriteEnvSettingFialedMessageHeader {
            get {
                return ResourceManager.GetString("RES_WriteEnvSettingFialedMessageHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Head laser lot write failed..
        /// </summary>
        public static string RES_WriteHeadLotError {
            get {
                return ResourceManager.GetString("RES_WriteHeadLotError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Head laser serial write failed..
        /// </summary>
        public static string RES_WriteHeadSerialError {
            get {
                return ResourceManager.GetString("RES_WriteHeadSerialError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optical unit lot write failed..
        /// </summary>
        public static string RES_WriteLunitLotError {
            get {
                return ResourceManager.GetString("RES_WriteLunitLotError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optical unit serial write failed..
        /// </summary>
        public static string RES_WriteLunitSerialError {
            get {
                return ResourceManager.GetString("RES_WriteLunitSerialError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main board mac address write failed..
        /// </summary>
        public static string RES_WriteMainBoardMacError {
            get {
                return ResourceManager.GetString("RES_WriteMainBoardMacError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ModelType write failed..
        /// </summary>
        public static string RES_WriteModelTypeError {
            get {
                return ResourceManager.GetString("RES_WriteModelTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optional board mac address write failed..
        /// </summary>
        public static string RES_WriteOptionalBoardMacError {
            get {
                return ResourceManager.GetString("RES_WriteOptionalBoardMacError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PowerType write failed..
        /// </summary>
        public static string RES_WritePowerTypeError {
            get {
                return ResourceManager.GetString("RES_WritePowerTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incorrect password..
        /// </summary>
        public static string RES_WrongPassword {
            get {
                return ResourceManager.GetString("RES_WrongPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced.
        /// </summary>
        public static string RES_XamColorPicker_AdvancedButtonCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_AdvancedButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alpha:.
        /// </summary>
        public static string RES_XamColorPicker_AlphaCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_AlphaCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Black.
        /// </summary>
        public static string RES_XamColorPicker_BlackCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_BlackCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blue:.
        /// </summary>
        public static string RES_XamColorPicker_BlueCaption {
            get {
                return ResourceManager.GetString("RES_XamColorPicker_BlueCaption", resourceCulture);
            }
        }
    }
}
