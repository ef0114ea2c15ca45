/*
 * Collects static helpers that share no state: a table from Windows time zone IDs to resource ID
 * strings, in-place geometry operations on arrays of TVVector segments, packing between a 16-bit
 * value and an array of 0/1 flags, and integer unit conversions. Each vector extension switches on
 * the element's VVectorType to reach the points inside the matching member of data, then hands
 * each point to a small private per-point helper. The bounds and endpoint queries only read
 * points. Rotate, Move and Expand write the points back through ref into the array elements, so
 * the caller's array changes. None of the helpers needs an order of calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using Point = System.Drawing.Point;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>タイムゾーンのユーティリティメソッドクラス</summary>
    public static class TimeZoneHelper
    {
        /// <summary>TimeZoneおよびリソースIDの対応表を作成する</summary>
        /// <returns>対応表。TimeZoneInfoを一意に定めることのできるキーであるTimeZoneInfo.Idをキーとし、対応するリソースID文字列を値とする辞書</returns>
        public static IDictionary<string, string> CreateTimeZoneInfoIdList()
        {
            // The dictionary uses the default string comparer, so lookups are ordinal and
            // case-sensitive and must match the Id text exactly, for example "UTC-11" and not
            // "utc-11".
            var dic = new Dictionary<string, string>();

            // Entries run in order of the UTC offset noted beside each one, from -12:00 up to
            // +14:00. Dictionary.Add throws ArgumentException on a key it already holds, so a
            // repeated Id anywhere in this list would make every call to this method throw.
            dic.Add("Dateline Standard Time"            /* (UTC -12:00) */                     , "RES_TZ_DateLineStandardTime"         );
            dic.Add("UTC-11"                            /* (UTC -11:00) */                     , "RES_TZ_UTC11"                        );
            dic.Add("Aleutian Standard Time"            /* (UTC -10:00) */                     , "RES_TZ_AleutianStandardTime"         );
            dic.Add("Hawaiian Standard Time"            /* (UTC -10:00) */                     , "RES_TZ_HawaiianStandardTime"         );
            dic.Add("Marquesas Standard Time"           /* (UTC -09:30) */                     , "RES_TZ_MarquesasStandardTime"        );
            dic.Add("Alaskan Standard Time"             /* (UTC -09:00) */                     , "RES_TZ_AlaskanStandardTime"          );
            dic.Add("UTC-09"                            /* (UTC -09:00) */                     , "RES_TZ_UTC09"                        );
            dic.Add("Pacific Standard Time (Mexico)"    /* (UTC -08:00) */                     , "RES_TZ_PacificStandardTimeMexico"    );
            dic.Add("UTC-08"                            /* (UTC -08:00) */                     , "RES_TZ_UTC08"                        );
            dic.Add("Pacific Standard Time"             /* (UTC -08:00) */                     , "RES_TZ_PacificStandardTime"          );
            dic.Add("US Mountain Standard Time"         /* (UTC -07:00) */                     , "RES_TZ_USMountainStandardTime"       );
            dic.Add("Mountain Standard Time (Mexico)"   /* (UTC -07:00) */                     , "RES_TZ_MountainStandardTimeMexico"   );
            dic.Add("Mountain Standard Time"            /* (UTC -07:00) */                     , "RES_TZ_MountainStandardTime"         );
            dic.Add("Easter Island Standard Time"       /* (UTC -06:00) */                     , "RES_TZ_EasterIslandStandardTime"     );
            dic.Add("Central Standard Time (Mexico)"    /* (UTC -06:00) */                     , "RES_TZ_CentralStandardTimeMexico"    );
            dic.Add("Canada Central Standard Time"      /* (UTC -06:00) */                     , "RES_TZ_CanadaCentralStandardTime"    );
            dic.Add("Central America Standard Time"     /* (UTC -06:00) */                     , "RES_TZ_CentralAmericaStandardTime"   );
            dic.Add("Central Standard Time"             /* (UTC -06:00) */                     , "RES_TZ_CentralStandardTime"          );
            dic.Add("US Eastern Standard Time"          /* (UTC -05:00) */                     , "RES_TZ_USEasternStandardTime"        );
            dic.Add("Turks And Caicos Standard Time"    /* (UTC -05:00) */                     , "RES_TZ_TurksAndCaicosStandardTime"   );
            dic.Add("Eastern Standard Time (Mexico)"    /* (UTC -05:00) */                     , "RES_TZ_EasternStandardTimeMexico"    );
            dic.Add("Haiti Standard Time"               /* (UTC -05:00) */                     , "RES_TZ_HaitiStandardTime"            );
            dic.Add("Cuba Standard Time"                /* (UTC -05:00) */                     , "RES_TZ_CubaStandardTime"             );
            dic.Add("SA Pacific Standard Time"          /* (UTC -05:00) */                     , "RES_TZ_SAPacificStandardTime"        );
            dic.Add("Eastern Standard Time"             /* (UTC -05:00) */                     , "RES_TZ_EasternStandardTime"          );
            dic.Add("Paraguay Standard Time"            /* (UTC -04:00) */                     , "RES_TZ_ParaguayStandardTime"         );
            dic.Add("Venezuela Standard Time"           /* (UTC -04:00) */                     , "RES_TZ_VenezuelaStandardTime"        );
            dic.Add("Central Brazilian Standard Time"   /* (UTC -04:00) */                     , "RES_TZ_CentralBrazilianStandardTime" );
            dic.Add("Pacific SA Standard Time"          /* (UTC -04:00) */                     , "RES_TZ_PacificSAStandardTime"        );
            dic.Add("SA Western Standard Time"           /* (UTC -04:00) */                    , "RES_TZ_SAWesternStandardTime"        );
            dic.Add("Atlantic Standard Time"            /* (UTC -04:00) */                     , "RES_TZ_AtlanticStandardTime"         );
            dic.Add("Newfoundland Standard Time"        /* (UTC -03:30) */                     , "RES_TZ_NewfoundlandStandardTime"     );
            dic.Add("Tocantins Standard Time"           /* (UTC -03:00) */                     , "RES_TZ_TocantinsStandardTime"        );
            dic.Add("SA Eastern Standard Time"          /* (UTC -03:00) */                     , "RES_TZ_SAEasternStandardTime"        );
            dic.Add("Greenland Standard Time"           /* (UTC -03:00) */                     , "RES_TZ_GreenlandStandardTime"        );
            dic.Add("Bahia Standard Time"               /* (UTC -03:00) */                     , "RES_TZ_BahiaStandardTime"            );
            dic.Add("Saint Pierre Standard Time"        /* (UTC -03:00) */                     , "RES_TZ_SaintPierreStandardTime"      );
            dic.Add("Argentina Standard Time"           /* (UTC -03:00) */                     , "RES_TZ_ArgentinaStandardTime"        );
            dic.Add("E. South America Standard Time"    /* (UTC -03:00) */                     , "RES_TZ_ESouthAmericaStandardTime"    );
            dic.Add("Magallanes Standard Time"          /* (UTC -03:00) */                     , "RES_TZ_MagallanesStandardTime"       );
            dic.Add("Montevideo Standard Time"          /* (UTC -03:00) */                     , "RES_TZ_MontevideoStandardTime"       );
            dic.Add("UTC-02"                            /* (UTC -02:00) */                     , "RES_TZ_UTC02"                        );
            dic.Add("Azores Standard Time"              /* (UTC -01:00) */                     , "RES_TZ_AzoresStandardTime"           );
            dic.Add("Cape Verde Standard Time"          /* (UTC -01:00) */                     , "RES_TZ_CapeVerdeStandardTime"        );
            dic.Add("UTC"                               /* (UTC +00:00) */                     , "RES_TZ_UTC"                          );
            dic.Add("Sao Tome Standard Time"            /* (UTC +00:00) */                     , "RES_TZ_SaoTomeStandardTime"          );
            dic.Add("GMT Standard Time"                 /* (UTC +00:00) */                     , "RES_TZ_GMTStandardTime"              );
            dic.Add("Greenwich Standard Time"           /* (UTC +00:00) */                     , "RES_TZ_GreenwichStandardTime"        );
            dic.Add("Morocco Standard Time"             /* (UTC +01:00) */                     , "RES_TZ_MoroccoStandardTime"          );
            dic.Add("W. Europe Standard Time"           /* (UTC +01:00) */                     , "RES_TZ_WEuropeStandardTime"          );
            dic.Add("Central European Standard Time"    /* (UTC +01:00) */                     , "RES_TZ_CentralEuropeanStandardTime"  );
            dic.Add("Romance Standard Time"             /* (UTC +01:00) */                     , "RES_TZ_RomanceStandardTime"          );
            dic.Add("Central Europe Standard Time"      /* (UTC +01:00) */                     , "RES_TZ_CentralEuropeStandardTime"    );
            dic.Add("W. Central Africa Standard Time"   /* (UTC +01:00) */                     , "RES_TZ_WCentralAfricaStandardTime"   );
            dic.Add("GTB Standard Time"                 /* (UTC +02:00) */                     , "RES_TZ_GTBStandardTime"              );
            dic.Add("Jordan Standard Time"              /* (UTC +02:00) */                     , "RES_TZ_JordanStandardTime"           );
            dic.Add("Namibia Standard Time"             /* (UTC +02:00) */                     , "RES_TZ_NamibiaStandardTime"          );
            dic.Add("Israel Standard Time"              /* (UTC +02:00) */                     , "RES_TZ_IsraelStandardTime"           );
            dic.Add("Egypt Standard Time"               /* (UTC +02:00) */                     , "RES_TZ_EgyptStandardTime"            );
            dic.Add("Kaliningrad Standard Time"         /* (UTC +02:00) */                     , "RES_TZ_KaliningradStandardTime"      );
            dic.Add("West Bank Standard Time"           /* (UTC +02:00) */                     , "RES_TZ_WestBankStandardTime"         );
            dic.Add("E. Europe Standard Time"           /* (UTC +02:00) */                     , "RES_TZ_EEuropeStandardTime"          );
            dic.Add("Syria Standard Time"               /* (UTC +02:00) */                     , "RES_TZ_SyriaStandardTime"            );
            dic.Add("Libya Standard Time"               /* (UTC +02:00) */                     , "RES_TZ_LibyaStandardTime"            );
            dic.Add("South Africa Standard Time"        /* (UTC +02:00) */                     , "RES_TZ_SouthAfricaStandardTime"      );
            dic.Add("Sudan Standard Time"               /* (UTC +02:00) */                     , "RES_TZ_SudanStandardTime"            );
            dic.Add("FLE Standard Time"                 /* (UTC +02:00) */                     , "RES_TZ_FLEStandardTime"              );
            dic.Add("Middle East Standard Time"         /* (UTC +02:00) */                     , "RES_TZ_MiddleEastStandardTime"       );
            // Only this table ties a key to its resource ID; spelling does not. Here the key uses
            // "Turkey" and the resource ID uses "Türkiye", so changing one side does not change
            // the other.
            dic.Add("Turkey Standard Time"              /* (UTC +03:00) */                     , "RES_TZ_TürkiyeStandardTime"          );
            dic.Add("Arab Standard Time"                /* (UTC +03:00) */                     , "RES_TZ_ArabStandardTime"             );
            dic.Add("E. Africa Standard Time"           /* (UTC +03:00) */                     , "RES_TZ_EAfricaStandardTime"          );
            dic.Add("Arabic Standard Time"              /* (UTC +03:00) */                     , "RES_TZ_ArabicStandardTime"           );
            dic.Add("Belarus Standard Time"             /* (UTC +03:00) */                     , "RES_TZ_BelarusStandardTime"          );
            dic.Add("Russian Standard Time"             /* (UTC +03:00) */                     , "RES_TZ_RussianStandardTime"          );
            dic.Add("Iran Standard Time"                /* (UTC +03:30) */                     , "RES_TZ_IranStandardTime"             );
            dic.Add("Astrakhan Standard Time"           /* (UTC +04:00) */                     , "RES_TZ_AstrakhanStandardTime"        );
            dic.Add("Arabian Standard Time"             /* (UTC +04:00) */                     , "RES_TZ_ArabianStandardTime"          );
            dic.Add("Russia Time Zone 3"                /* (UTC +04:00) */                     , "RES_TZ_RussiaTimeZone3"              );
            dic.Add("Caucasus Standard Time"            /* (UTC +04:00) */                     , "RES_TZ_CaucasusStandardTime"         );
            dic.Add("Saratov Standard Time"             /* (UTC +04:00) */                     , "RES_TZ_SaratovStandardTime"          );
            dic.Add("Georgian Standard Time"            /* (UTC +04:00) */                     , "RES_TZ_GeorgianStandardTime"         );
            dic.Add("Azerbaijan Standard Time"          /* (UTC +04:00) */                     , "RES_TZ_AzerbaijanStandardTime"       );
            dic.Add("Volgograd Standard Time"           /* (UTC +04:00) */                     , "RES_TZ_VolgogradStandardTime"        );
            dic.Add("Mauritius Standard Time"           /* (UTC +04:00) */                     , "RES_TZ_MauritiusStandardTime"        );
            dic.Add("Afghanistan Standard Time"         /* (UTC +04:30) */                     , "RES_TZ_AfghanistanStandardTime"      );
            dic.Add("West Asia Standard Time"           /* (UTC +05:00) */                     , "RES_TZ_WestAsiaStandardTime"         );
            dic.Add("Pakistan Standard Time"            /* (UTC +05:00) */                     , "RES_TZ_PakistanStandardTime"         );
            dic.Add("Ekaterinburg Standard Time"        /* (UTC +05:00) */                     , "RES_TZ_EkaterinburgStandardTime"     );
            dic.Add("Qyzylorda Standard Time"           /* (UTC +05:00) */                     , "RES_TZ_QyzylordaStandardTime"        );
            dic.Add("Sri Lanka Standard Time"           /* (UTC +05:30) */                     , "RES_TZ_SriLankaStandardTime"         );
            dic.Add("India Standard Time"               /* (UTC +05:30) */                     , "RES_TZ_IndiaStandardTime"            );
            dic.Add("Nepal Standard Time"               /* (UTC +05:45) */                     , "RES_TZ_NepalStandardTime"            );
            dic.Add("Central Asia Standard Time"        /* (UTC +06:00) */                     , "RES_TZ_CentralAsiaStandardTime"      );
            dic.Add("Omsk Standard Time"                /* (UTC +06:00) */                     , "RES_TZ_OmskStandardTime"             );
            dic.Add("Bangladesh Standard Time"          /* (UTC +06:00) */                     , "RES_TZ_BangladeshStandardTime"       );
            dic.Add("Myanmar Standard Time"             /* (UTC +06:30) */                     , "RES_TZ_MyanmarStandardTime"          );
            dic.Add("North Asia Standard Time"          /* (UTC +07:00) */                     , "RES_TZ_NorthAsiaStandardTime"        );
            dic.Add("Tomsk Standard Time"               /* (UTC +07:00) */                     , "RES_TZ_TomskStandardTime"            );
            dic.Add("N. Central Asia Standard Time"     /* (UTC +07:00) */                     , "RES_TZ_NCentralAsiaStandardTime"     );
            dic.Add("Altai Standard Time"               /* (UTC +07:00) */                     , "RES_TZ_AltaiStandardTime"            );
            dic.Add("SE Asia Standard Time"             /* (UTC +07:00) */                     , "RES_TZ_SEAsiaStandardTime"           );
            dic.Add("W. Mongolia Standard Time"         /* (UTC +07:00) */                     , "RES_TZ_WMongoliaStandardTime"        );
            dic.Add("North Asia East Standard Time"     /* (UTC +08:00) */                     , "RES_TZ_NorthAsiaEastStandardTime"    );
            dic.Add("Ulaanbaatar Standard Time"         /* (UTC +08:00) */                     , "RES_TZ_UlaanbaatarStandardTime"      );
            dic.Add("Singapore Standard Time"           /* (UTC +08:00) */                     , "RES_TZ_SingaporeStandardTime"        );
            dic.Add("W. Australia Standard Time"        /* (UTC +08:00) */                     , "RES_TZ_WAustraliaStandardTime"       );
            dic.Add("China Standard Time"               /* (UTC +08:00) */                     , "RES_TZ_ChinaStandardTime"            );
            dic.Add("Taipei Standard Time"              /* (UTC +08:00) */                     , "RES_TZ_TaipeiStandardTime"           );
            dic.Add("Aus Central W. Standard Time"      /* (UTC +08:45) */                     , "RES_TZ_AusCentralWStandardTime"      );
            dic.Add("Korea Standard Time"               /* (UTC +09:00) */                     , "RES_TZ_KoreaStandardTime"            );
            dic.Add("Transbaikal Standard Time"         /* (UTC +09:00) */                     , "RES_TZ_TransbaikalStandardTime"      );
            dic.Add("Yakutsk Standard Time"             /* (UTC +09:00) */                     , "RES_TZ_YakutskStandardTime"          );
            dic.Add("Tokyo Standard Time"               /* (UTC +09:00) */                     , "RES_TZ_TokyoStandardTime"            );
            dic.Add("North Korea Standard Time"         /* (UTC +09:00) */                     , "RES_TZ_NorthKoreaStandardTime"       );
            dic.Add("Cen. Australia Standard Time"      /* (UTC +09:30) */                     , "RES_TZ_CenAustraliaStandardTime"     );
            dic.Add("AUS Central Standard Time"         /* (UTC +09:30) */                     , "RES_TZ_AUSCentralStandardTime"       );
            dic.Add("Vladivostok Standard Time"         /* (UTC +10:00) */                     , "RES_TZ_VladivostokStandardTime"      );
            dic.Add("AUS Eastern Standard Time"         /* (UTC +10:00) */                     , "RES_TZ_AUSEasternStandardTime"       );
            dic.Add("West Pacific Standard Time"        /* (UTC +10:00) */                     , "RES_TZ_WestPacificStandardTime"      );
            dic.Add("E. Australia Standard Time"        /* (UTC +10:00) */                     , "RES_TZ_EAustraliaStandardTime"       );
            dic.Add("Tasmania Standard Time"            /* (UTC +10:00) */                     , "RES_TZ_TasmaniaStandardTime"         );
            dic.Add("Lord Howe Standard Time"           /* (UTC +10:30) */                     , "RES_TZ_LordHoweStandardTime"         );
            dic.Add("Sakhalin Standard Time"            /* (UTC +11:00) */                     , "RES_TZ_SakhalinStandardTime"         );
            dic.Add("Central Pacific Standard Time"     /* (UTC +11:00) */                     , "RES_TZ_CentralPacificStandardTime"   );
            dic.Add("Russia Time Zone 10"               /* (UTC +11:00) */                     , "RES_TZ_RussiaTimeZone10"             );
            dic.Add("Norfolk Standard Time"             /* (UTC +11:00) */                     , "RES_TZ_NorfolkStandardTime"          );
            dic.Add("Bougainville Standard Time"        /* (UTC +11:00) */                     , "RES_TZ_BougainvilleStandardTime"     );
            dic.Add("Magadan Standard Time"             /* (UTC +12:00) */                     , "RES_TZ_MagadanStandardTime"          );
            dic.Add("Russia Time Zone 11"               /* (UTC +12:00) */                     , "RES_TZ_RussiaTimeZone11"             );
            dic.Add("New Zealand Standard Time"         /* (UTC +12:00) */                     , "RES_TZ_NewZealandStandardTime"       );
            dic.Add("Fiji Standard Time"                /* (UTC +12:00) */                     , "RES_TZ_FijiStandardTime"             );
            dic.Add("UTC+12"                            /* (UTC +12:00) */                     , "RES_TZ_UTC12"                        );
            dic.Add("Chatham Islands Standard Time"     /* (UTC +12:45) */                     , "RES_TZ_ChathamIslandsStandardTime"   );
            dic.Add("Samoa Standard Time"               /* (UTC +13:00) */                     , "RES_TZ_SamoaStandardTime"            );
            dic.Add("Tonga Standard Time"               /* (UTC +13:00) */                     , "RES_TZ_TongaStandardTime"            );
            dic.Add("UTC+13"                            /* (UTC +13:00) */                     , "RES_TZ_UTC13"                        );
            dic.Add("Line Islands Standard Time"        /* (UTC +14:00) */                     , "RES_TZ_LineIslandsStandardTime"      );

            // Each call builds and returns a fresh dictionary, so a caller that edits the result
            // does not affect the result of any other call.
            return dic;
        }
    }

    /// <summary>
    /// Extension methods over TVVector arrays. Each one walks the array and picks the points to
    /// read or change from the element's VVectorType: two for Line, four for Bezier, one for Spot,
    /// and up to four for the spline types.
    /// </summary>
    internal static class VectorArrayExtensionMethods
    {
        /// <summary>
        /// Builds the box from the integer extremes of GetXYMinMax. For example, points (2,8) and
        /// (10,3) give min (2,3) and max (10,8), so the Rect has X=2, Y=3, Width=8 and Height=5. A
        /// null or empty array gives a zero-size Rect at the origin.
        /// </summary>
        internal static Rect GetBounds(this TVVector[] vecArray)
        {
            int maxX, maxY, minX, minY;

            vecArray.GetXYMinMax(out maxX, out maxY, out minX, out minY);

            return new Rect(new System.Windows.Point(minX, minY), new System.Windows.Point(maxX, maxY));
        }

        /// <summary>
        /// Reports the X and Y extremes of the points read for each element; z is ignored. For
        /// Bezier elements the control points count as well, so the range can be wider than the
        /// drawn curve. For spline elements only the points listed below are read.
        /// </summary>
        internal static void GetXYMinMax(this TVVector[] vecArray, out int maxX, out int maxY, out int minX, out int minY)
        {
            // Null and empty arrays both report all four values as 0 instead of leaving the
            // extreme seeds in place.
            if (vecArray == null || vecArray.Length <= 0)
            {
                minX = minY = maxX = maxY = 0;
                return;
            }

            int n = vecArray.Length;
            // The seeds make the first point read replace both the minimum and the maximum. If
            // every element is None, no point is read and the outputs stay at int.MaxValue for the
            // minimums and int.MinValue for the maximums.
            minX = minY = int.MaxValue;
            maxX = maxY = int.MinValue;

            for (int j = 0; j < n; j++)
            {
                switch (vecArray[j].type)
                {
                    case VVectorType.None:
                        break;

                    case VVectorType.Line:
                        ReplaceMaxMin(vecArray[j].data.line.p0.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.line.p0.y, ref maxY, ref minY);
                        ReplaceMaxMin(vecArray[j].data.line.p1.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.line.p1.y, ref maxY, ref minY);
                        break;

                    // All four Bezier points are read, including the control points p1 and p2. The
                    // curve lies inside the hull of these points, so the range covers it, though
                    // it may be larger than the curve itself.
                    case VVectorType.Bezier:
                        ReplaceMaxMin(vecArray[j].data.bezier.p0.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.bezier.p0.y, ref maxY, ref minY);
                        ReplaceMaxMin(vecArray[j].data.bezier.p1.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.bezier.p1.y, ref maxY, ref minY);
                        ReplaceMaxMin(vecArray[j].data.bezier.p2.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.bezier.p2.y, ref maxY, ref minY);
                        ReplaceMaxMin(vecArray[j].data.bezier.p3.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.bezier.p3.y, ref maxY, ref minY);
                        break;

                    // Each spline part adds different points: SplineStart adds p0 and p1,
                    // SplineMiddle adds p1 and p2, and SplineEnd adds only p3. The other stored
                    // spline points of each part are not read here.
                    case VVectorType.SplineStart:
                        ReplaceMaxMin(vecArray[j].data.spline.p0.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.spline.p0.y, ref maxY, ref minY);
                        ReplaceMaxMin(vecArray[j].data.spline.p1.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.spline.p1.y, ref maxY, ref minY);
                        break;

                    case VVectorType.SplineMiddle:
                        ReplaceMaxMin(vecArray[j].data.spline.p1.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.spline.p1.y, ref maxY, ref minY);
                        ReplaceMaxMin(vecArray[j].data.spline.p2.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.spline.p2.y, ref maxY, ref minY);
                        break;

                    case VVectorType.SplineEnd:
                        ReplaceMaxMin(vecArray[j].data.spline.p3.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.spline.p3.y, ref maxY, ref minY);
                        break;

                    case VVectorType.Spot:
                        ReplaceMaxMin(vecArray[j].data.spot.p.x, ref maxX, ref minX);
                        ReplaceMaxMin(vecArray[j].data.spot.p.y, ref maxY, ref minY);
                        break;

                    // An unknown type value throws. The out values then hold whatever partial
                    // extremes were found before the throw, but the exception ends the call.
                    default:
                        throw new ArgumentException("VVectorType is unexpected value.");
                }
            }
        }

        /// <summary>
        /// The two checks are independent, not else-if, so a single value can set both ends. For
        /// example, starting from the seeds int.MinValue and int.MaxValue, the value 5 sets max to
        /// 5 and min to 5.
        /// </summary>
        private static void ReplaceMaxMin(int newValue, ref int max, ref int min)
        {
            if (newValue > max)
            {
                max = newValue;
            }
            if (newValue < min)
            {
                min = newValue;
            }
        }

        /// <summary>
        /// Rotates about the origin (0,0) by forwarding to the overload that takes a center.
        /// </summary>
        internal static void Rotate(this TVVector[] vecArray, double angle)
        {
            vecArray.Rotate(angle, new Point(0, 0));
        }

        /// <summary>
        /// Rotates every point in place about center by angle in radians, since Math.Cos and
        /// Math.Sin take radians. A null array does nothing. None elements and unknown type values
        /// are skipped; GetXYMinMax, by contrast, throws on an unknown type.
        /// </summary>
        internal static void Rotate(this TVVector[] vecArray, double angle, Point center)
        {
            if (vecArray == null)
            {
                return;
            }
            int n = vecArray.Length;
            for (int j = 0; j < n; j++)
            {
                switch (vecArray[j].type)
                {
                    case VVectorType.None:
                        continue;

                    case VVectorType.Line:
                        RotatePoint(ref vecArray[j].data.line.p0, angle, center);
                        RotatePoint(ref vecArray[j].data.line.p1, angle, center);
                        continue;

                    case VVectorType.Bezier:
                        RotatePoint(ref vecArray[j].data.bezier.p0, angle, center);
                        RotatePoint(ref vecArray[j].data.bezier.p1, angle, center);
                        RotatePoint(ref vecArray[j].data.bezier.p2, angle, center);
                        RotatePoint(ref vecArray[j].data.bezier.p3, angle, center);
                        continue;

                    // All four spline points are rotated for every spline part, even though
                    // GetXYMinMax and GetLastPoint read only some of them. This keeps every stored
                    // point of the element in the same frame.
                    case VVectorType.SplineStart:
                    case VVectorType.SplineMiddle:
                    case VVectorType.SplineEnd:
                        RotatePoint(ref vecArray[j].data.spline.p0, angle, center);
                        RotatePoint(ref vecArray[j].data.spline.p1, angle, center);
                        RotatePoint(ref vecArray[j].data.spline.p2, angle, center);
                        RotatePoint(ref vecArray[j].data.spline.p3, angle, center);
                        continue;

                    case VVectorType.Spot:
                        RotatePoint(ref vecArray[j].data.spot.p, angle, center);
                        continue;

                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Applies the standard 2D rotation to the offset from center and then adds center back.
        /// For example, point (10,0), center (0,0) and angle π/2 give relative (10,0), then x =
        /// round(10·cos − 0) = 0 and y = round(10·sin) = 10, so the point becomes (0,10).
        /// </summary>
        private static void RotatePoint(ref TVPoint point, double angle, Point center)
        {
            double relativeX = point.x - center.X;
            double relativeY = point.y - center.Y;

            // Each coordinate is rounded to an int on its own with Math.Round's default
            // round-half-to-even. Repeated small rotations can therefore drift from one exact
            // rotation by the total angle. z is never touched.
            point.x = (int)Math.Round(relativeX * Math.Cos(angle) - relativeY * Math.Sin(angle)) + center.X;
            point.y = (int)Math.Round(relativeX * Math.Sin(angle) + relativeY * Math.Cos(angle)) + center.Y;
        }

        /// <summary>
        /// Shifts every point in place by (x, y, z), using the same type dispatch as Rotate. Null
        /// arrays, None elements and unknown types are left alone. Unlike Rotate, this also changes
        /// z.
        /// </summary>
        internal static void Move(this TVVector[] vecArray, int x, int y, int z)
        {
            if (vecArray == null)
            {
                return;
            }
            int n = vecArray.Length;
            for (int j = 0; j < n; j++)
            {
                switch (vecArray[j].type)
                {
                    case VVectorType.None:
                        continue;

                    case VVectorType.Line:
                        MovePoint(ref vecArray[j].data.line.p0, x, y, z);
                        MovePoint(ref vecArray[j].data.line.p1, x, y, z);
                        continue;

                    case VVectorType.Bezier:
                        MovePoint(ref vecArray[j].data.bezier.p0, x, y, z);
                        MovePoint(ref vecArray[j].data.bezier.p1, x, y, z);
                        MovePoint(ref vecArray[j].data.bezier.p2, x, y, z);
                        MovePoint(ref vecArray[j].data.bezier.p3, x, y, z);
                        continue;

                    case VVectorType.SplineStart:
                    case VVectorType.SplineMiddle:
                    case VVectorType.SplineEnd:
                        MovePoint(ref vecArray[j].data.spline.p0, x, y, z);
                        MovePoint(ref vecArray[j].data.spline.p1, x, y, z);
                        MovePoint(ref vecArray[j].data.spline.p2, x, y, z);
                        MovePoint(ref vecArray[j].data.spline.p3, x, y, z);
                        continue;

                    case VVectorType.Spot:
                        MovePoint(ref vecArray[j].data.spot.p, x, y, z);
                        continue;

                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Adds the offsets to each coordinate. For example, (3,4,0) moved by (10,-2,1) becomes
        /// (13,2,1).
        /// </summary>
        private static void MovePoint(ref TVPoint point, int x, int y, int z)
        {
            point.x += x;
            point.y += y;
            point.z += z;
        }

        /// <summary>
        /// Scales every point's distance from basePoint in place: m acts on X and n acts on Y, and
        /// z is unchanged. basePoint is a copy of the caller's value, so passing it by ref to the
        /// helper cannot change the caller's point.
        /// </summary>
        internal static void Expand(this TVVector[] vecArray, Point basePoint, int m, int n)
        {
            if (vecArray == null)
            {
                return;
            }
            int count = vecArray.Length;
            for (int j = 0; j < count; j++)
            {
                switch (vecArray[j].type)
                {
                    case VVectorType.None:
                        continue;

                    case VVectorType.Line:
                        ExpandPoint(ref vecArray[j].data.line.p0, ref basePoint, m, n);
                        ExpandPoint(ref vecArray[j].data.line.p1, ref basePoint, m, n);
                        continue;

                    case VVectorType.Bezier:
                        ExpandPoint(ref vecArray[j].data.bezier.p0, ref basePoint, m, n);
                        ExpandPoint(ref vecArray[j].data.bezier.p1, ref basePoint, m, n);
                        ExpandPoint(ref vecArray[j].data.bezier.p2, ref basePoint, m, n);
                        ExpandPoint(ref vecArray[j].data.bezier.p3, ref basePoint, m, n);
                        continue;

                    case VVectorType.SplineStart:
                    case VVectorType.SplineMiddle:
                    case VVectorType.SplineEnd:
                        ExpandPoint(ref vecArray[j].data.spline.p0, ref basePoint, m, n);
                        ExpandPoint(ref vecArray[j].data.spline.p1, ref basePoint, m, n);
                        ExpandPoint(ref vecArray[j].data.spline.p2, ref basePoint, m, n);
                        ExpandPoint(ref vecArray[j].data.spline.p3, ref basePoint, m, n);
                        continue;

                    case VVectorType.Spot:
                        ExpandPoint(ref vecArray[j].data.spot.p, ref basePoint, m, n);
                        continue;

                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// The new coordinate is base + (old − base)·(m + 1). So m = 0 leaves the point where it
        /// is, m = 1 doubles its distance from the base, and m = −1 moves it onto the base. For
        /// example, x = 15, base X = 10 and m = 2 give 15 + 5·2 = 25, three times the original
        /// distance of 5.
        /// </summary>
        private static void ExpandPoint(ref TVPoint point, ref Point basePoint, int m, int n)
        {
            point.x += (point.x - basePoint.X) * m;
            point.y += (point.y - basePoint.Y) * n;
        }

        /// <summary>
        /// Returns false with both points at (0,0) for a null or empty array. Otherwise it reads
        /// the start of element 0 and the end of the last element, dropping z. With a single
        /// element both points come from it; a single Line, for instance, gives its p0 and p1.
        /// </summary>
        internal static bool GetFirstLastPoint(this TVVector[] vecArray, out Point first, out Point last)
        {
            if (vecArray == null || vecArray.Length == 0)
            {
                first = new Point();
                last = new Point();
                return false;
            }

            // The first element must be None, Line, Bezier, SplineStart or Spot. The last must be
            // None, Line, Bezier, SplineEnd or Spot. Any other type throws ArgumentException from
            // the helpers; None gives (0,0).
            first = GetStartPoint(ref vecArray[0]);
            last = GetLastPoint(ref vecArray[vecArray.Length - 1]);

            return true;
        }

        /// <summary>
        /// Gives the x and y of a vector point as a WPF point.
        /// </summary>
        internal static System.Windows.Point ToWindowsPoint(this TVPoint point)
        {
            return new System.Windows.Point(point.x, point.y);
        }

        /// <summary>
        /// Gives the first point of one vector, z included: the spot's point, or p0 of a line,
        /// Bezier or spline segment. None gives the origin.
        /// </summary>
        internal static TVPoint FirstPoint(this TVVector vector)
        {
            // Unlike GetStartPoint, this returns spline p0 for SplineMiddle and SplineEnd as well,
            // and never throws.
            switch (vector.type)
            {
                case VVectorType.Spot:
                    return vector.data.spot.p;
                case VVectorType.Line:
                    return vector.data.line.p0;
                case VVectorType.Bezier:
                    return vector.data.bezier.p0;
                case VVectorType.SplineStart:
                case VVectorType.SplineMiddle:
                case VVectorType.SplineEnd:
                    return vector.data.spline.p0;
                default:
                    return new TVPoint();
            }
        }

        /// <summary>
        /// Start point of one element as a drawing Point, with z dropped. Line, Bezier and
        /// SplineStart give p0, Spot gives its point, and None gives (0,0).
        /// </summary>
        private static Point GetStartPoint(ref TVVector vector)
        {
            switch (vector.type)
            {
                case VVectorType.None:
                    return new Point();

                case VVectorType.Line:
                    return new Point(vector.data.line.p0.x, vector.data.line.p0.y);

                case VVectorType.Bezier:
                    return new Point(vector.data.bezier.p0.x, vector.data.bezier.p0.y);

                case VVectorType.SplineStart:
                    return new Point(vector.data.spline.p0.x, vector.data.spline.p0.y);

                case VVectorType.Spot:
                    return new Point(vector.data.spot.p.x, vector.data.spot.p.y);

                // SplineEnd falls into the throwing branch, together with SplineMiddle and any
                // unknown value, because this helper accepts only SplineStart as the start of a
                // spline.
                case VVectorType.SplineEnd:
                default:
                    throw new ArgumentException("VVectorType is unexpected value.");
            }
        }

        /// <summary>
        /// End point of one element: Line gives p1, Bezier and SplineEnd give p3, Spot gives its
        /// point, and None gives (0,0). SplineStart, SplineMiddle and unknown values throw.
        /// </summary>
        private static Point GetLastPoint(ref TVVector vector)
        {
            switch (vector.type)
            {
                case VVectorType.None:
                    return new Point();

                case VVectorType.Line:
                    return new Point(vector.data.line.p1.x, vector.data.line.p1.y);

                case VVectorType.Bezier:
                    return new Point(vector.data.bezier.p3.x, vector.data.bezier.p3.y);

                case VVectorType.SplineEnd:
                    return new Point(vector.data.spline.p3.x, vector.data.spline.p3.y);

                case VVectorType.Spot:
                    return new Point(vector.data.spot.p.x, vector.data.spot.p.y);

                default:
                    throw new ArgumentException("VVectorType is unexpected value.");
            }
        }
    }

    /// <summary>
    /// Converts between a 16-bit value and an array of per-bit flags, least significant bit first.
    /// </summary>
    public static class TypeConversionHelper
    {
        /// <summary>
        /// Writes bit i of value into array[i] as 0 or 1. The array needs at least 16 elements, or
        /// indexing throws IndexOutOfRangeException. Elements past index 15 are left unchanged. For
        /// example, 0x0005 sets array[0]=1, array[1]=0, array[2]=1 and the rest of the first 16 to
        /// 0.
        /// </summary>
        public static void UShortToArray(this UInt16 value, UInt32[] array)
        {
            UInt16 mask = 0x01;

            for (int i = 0; i < 16; i++)
            {
                array[i] = ((value & mask) == 0 ? (uint)0 : (uint)1);
                // The mask moves one bit left on each pass, testing bits 0 through 15 in turn.
                mask <<= 1;
            }
        }

        /// <summary>
        /// Rebuilds the value from the first 16 elements, treating any nonzero element as a set
        /// bit. For example, {1,0,7,0,…} gives 5. It is the inverse of UShortToArray for arrays
        /// holding only 0 and 1.
        /// </summary>
        public static UInt16 ArrayToUShort(this UInt32[] array)
        {
            UInt16 value = 0;

            for (int i = 0; i < 16; i++)
            {
                // i stays below 16, so the shifted bit always fits in the UInt16 cast.
                value |= (UInt16)((array[i] == 0 ? (uint)0 : (uint)1) << i);
            }

            return value;
        }
    }

    /// <summary>
    /// Integer conversions between internal frequency values, cycle values, kHz values, seconds,
    /// hours and shutter ticks. Every division result is truncated toward zero.
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// Computes 1e7 / frequency and truncates. For example, 200 gives 50000.
        /// </summary>
        internal static int InternalHzToNs(int frequency)
        {
            // Zero returns 0 instead of dividing, because 1.0/0 in double arithmetic would give
            // infinity before the int cast.
            if (frequency == 0)
            {
                return 0;
            }
            // Truncation makes round trips lossy. For example, 300000 in NsToInternalHz gives 33,
            // and 33 back through this method gives 303030, not 300000.
            return (int)((1.0 / (double)frequency) * 1e7);
        }

        /// <summary>
        /// Uses the same formula as InternalHzToNs, 1e7 / cycle truncated, so each method undoes
        /// the other up to truncation. For example, 50000 gives 200, and 0 returns 0.
        /// </summary>
        internal static int NsToInternalHz(int cycle)
        {
            if (cycle == 0)
            {
                return 0;
            }
            return (int)((1.0 / (double)cycle) * 1e7);
        }

        /// <summary>
        /// Multiplies by 0.1 and truncates toward zero. For example, 25 gives 2 and −25 gives −2.
        /// </summary>
        internal static int InternalHzToKiloHz(int frequency)
        {
            return (int)(frequency * .1);
        }

        /// <summary>
        /// Multiplies by 10, so 3 gives 30. This reverses InternalHzToKiloHz only for inputs that
        /// are multiples of 10.
        /// </summary>
        internal static int KiloHzToInternalHz(int frequency)
        {
            return frequency * 10;
        }

        /// <summary>
        /// Integer division by 3600 drops any partial hour. For example, 7199 gives 1. A UInt32
        /// argument binds to this overload rather than the double one, so a caller that needs the
        /// fraction must pass a double.
        /// </summary>
        public static UInt32 SecondsToHours(this UInt32 second)
        {
            return second / (60 * 60);
        }

        /// <summary>
        /// Keeps the fraction. For example, 5400 gives 1.5.
        /// </summary>
        internal static double SecondsToHours(double second)
        {
            return (double)(second / (60 * 60));
        }

        /// <summary>
        /// Multiplies by 3600, so 2 gives 7200. Inputs above 1193046 produce a product beyond the
        /// UInt32 range.
        /// </summary>
        internal static UInt32 HoursToSeconds(UInt32 second)
        {
            return second * (60 * 60);
        }

        /// <summary>
        /// The ushort is divided by the int 10 with integer division, so 25 gives 2 and 9 gives 0.
        /// The largest input, 65535, gives 6553.
        /// </summary>
        internal static UInt32 ShutterTickToMs(ushort value)
        {
            return (UInt32)(value / 10);
        }
    }
}
