/*
 * Exposes localized text as static read-only string properties that all follow one pattern: each
 * getter passes a fixed key, spelled like the property's own name, together with the shared
 * resourceCulture value to ResourceManager.GetString and returns the result unchanged. The
 * properties hold no state of their own and add no default, null check or formatting. They depend
 * only on the class's ResourceManager and resourceCulture members being usable when a getter runs.
 * Because the lookup runs on every read, with nothing cached in the property, a change to
 * resourceCulture shows up at the next read of any property. Named entries come first, then the
 * E-prefixed entries, all ordered by plain character comparison of their names.
 */
namespace LmData.Properties {
    public partial class Resources {
        
        /// <summary>
        /// Each read performs a fresh lookup and yields whatever ResourceManager.GetString returns
        /// for this key under resourceCulture; callers that need a fixed value across a culture
        /// change must keep their own copy.
        /// </summary>
        public static string DateUnitSecondName {
            get {
                // The key is a plain string literal, so renaming the property in code leaves this
                // lookup unchanged, while renaming the resource entry without editing this literal
                // breaks the match between them.
                return ResourceManager.GetString("DateUnitSecondName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same lookup pattern as the other entries; only the key differs.
        /// </summary>
        public static string DateUnitWeekName {
            get {
                return ResourceManager.GetString("DateUnitWeekName", resourceCulture);
            }
        }
        
        public static string DateUnitYearName {
            get {
                return ResourceManager.GetString("DateUnitYearName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned text comes straight from the resource lookup, with no trimming or
        /// defaulting applied here.
        /// </summary>
        public static string DelayDistanceName {
            get {
                return ResourceManager.GetString("DelayDistanceName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A property and its key must stay spelled the same in both places for the lookup to
        /// match, for example Delete here and the entry named Delete.
        /// </summary>
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        /// <summary>
        /// Despite the Format suffix, this getter does no formatting itself; any substitution into
        /// the returned text is up to the caller.
        /// </summary>
        public static string DeleteFormat {
            get {
                return ResourceManager.GetString("DeleteFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned as looked up; this class does not split or otherwise interpret the text.
        /// </summary>
        public static string DelimiterName {
            get {
                return ResourceManager.GetString("DelimiterName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each entry is independent, so reading this one has no effect on any other property.
        /// </summary>
        public static string DetectedTriggerWarningName {
            get {
                return ResourceManager.GetString("DetectedTriggerWarningName", resourceCulture);
            }
        }
        
        public static string DisabledName {
            get {
                return ResourceManager.GetString("DisabledName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The underscore is part of the key itself, so the resource entry must be named
        /// Discrete_ICName exactly as written in the literal.
        /// </summary>
        public static string Discrete_ICName {
            get {
                return ResourceManager.GetString("Discrete_ICName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal is DoesnotName as written; the resource entry must use that exact
        /// spelling for the lookup to match.
        /// </summary>
        public static string DoesnotName {
            get {
                return ResourceManager.GetString("DoesnotName", resourceCulture);
            }
        }
        
        public static string DoName {
            get {
                return ResourceManager.GetString("DoName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like Discrete_ICName, the key keeps its underscore, so Dual_Config is the exact name the
        /// resource entry must carry.
        /// </summary>
        public static string Dual_Config {
            get {
                return ResourceManager.GetString("Dual_Config", resourceCulture);
            }
        }
        
        public static string DualPointViewName {
            get {
                return ResourceManager.GetString("DualPointViewName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The E-prefixed entries start here and follow the same pattern, with the key equal to the
        /// property name, such as E001 looking up "E001".
        /// </summary>
        public static string E001 {
            get {
                return ResourceManager.GetString("E001", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each E-entry is read the same way; reading one does not depend on reading any other
        /// first.
        /// </summary>
        public static string E002 {
            get {
                return ResourceManager.GetString("E002", resourceCulture);
            }
        }
        
        public static string E003 {
            get {
                return ResourceManager.GetString("E003", resourceCulture);
            }
        }
        
        public static string E004 {
            get {
                return ResourceManager.GetString("E004", resourceCulture);
            }
        }
        
        public static string E005 {
            get {
                return ResourceManager.GetString("E005", resourceCulture);
            }
        }
        
        public static string E006 {
            get {
                return ResourceManager.GetString("E006", resourceCulture);
            }
        }
        
        public static string E007 {
            get {
                return ResourceManager.GetString("E007", resourceCulture);
            }
        }
        
        public static string E008 {
            get {
                return ResourceManager.GetString("E008", resourceCulture);
            }
        }
        
        public static string E009 {
            get {
                return ResourceManager.GetString("E009", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys use three digits with leading zeros in this range, so E010 sorts after E009 under
        /// character comparison.
        /// </summary>
        public static string E010 {
            get {
                return ResourceManager.GetString("E010", resourceCulture);
            }
        }
        
        public static string E011 {
            get {
                return ResourceManager.GetString("E011", resourceCulture);
            }
        }
        
        public static string E012 {
            get {
                return ResourceManager.GetString("E012", resourceCulture);
            }
        }
        
        public static string E013 {
            get {
                return ResourceManager.GetString("E013", resourceCulture);
            }
        }
        
        public static string E014 {
            get {
                return ResourceManager.GetString("E014", resourceCulture);
            }
        }
        
        public static string E015 {
            get {
                return ResourceManager.GetString("E015", resourceCulture);
            }
        }
        
        public static string E016 {
            get {
                return ResourceManager.GetString("E016", resourceCulture);
            }
        }
        
        public static string E017 {
            get {
                return ResourceManager.GetString("E017", resourceCulture);
            }
        }
        
        /// <summary>
        /// The sequence of names jumps from E017 to E020 here; each property still stands alone and
        /// looks up only its own key.
        /// </summary>
        public static string E020 {
            get {
                return ResourceManager.GetString("E020", resourceCulture);
            }
        }
        
        public static string E021 {
            get {
                return ResourceManager.GetString("E021", resourceCulture);
            }
        }
        
        public static string E022 {
            get {
                return ResourceManager.GetString("E022", resourceCulture);
            }
        }
        
        public static string E023 {
            get {
                return ResourceManager.GetString("E023", resourceCulture);
            }
        }
        
        public static string E024 {
            get {
                return ResourceManager.GetString("E024", resourceCulture);
            }
        }
        
        public static string E025 {
            get {
                return ResourceManager.GetString("E025", resourceCulture);
            }
        }
        
        public static string E026 {
            get {
                return ResourceManager.GetString("E026", resourceCulture);
            }
        }
        
        public static string E027 {
            get {
                return ResourceManager.GetString("E027", resourceCulture);
            }
        }
        
        public static string E028 {
            get {
                return ResourceManager.GetString("E028", resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup is repeated on every read, so code that reads an entry in a loop performs one
        /// lookup per iteration.
        /// </summary>
        public static string E030 {
            get {
                return ResourceManager.GetString("E030", resourceCulture);
            }
        }
        
        public static string E031 {
            get {
                return ResourceManager.GetString("E031", resourceCulture);
            }
        }
        
        public static string E032 {
            get {
                return ResourceManager.GetString("E032", resourceCulture);
            }
        }
        
        public static string E033 {
            get {
                return ResourceManager.GetString("E033", resourceCulture);
            }
        }
        
        public static string E034 {
            get {
                return ResourceManager.GetString("E034", resourceCulture);
            }
        }
        
        public static string E035 {
            get {
                return ResourceManager.GetString("E035", resourceCulture);
            }
        }
        
        public static string E036 {
            get {
                return ResourceManager.GetString("E036", resourceCulture);
            }
        }
        
        public static string E037 {
            get {
                return ResourceManager.GetString("E037", resourceCulture);
            }
        }
        
        public static string E038 {
            get {
                return ResourceManager.GetString("E038", resourceCulture);
            }
        }
        
        public static string E039 {
            get {
                return ResourceManager.GetString("E039", resourceCulture);
            }
        }
        
        public static string E040 {
            get {
                return ResourceManager.GetString("E040", resourceCulture);
            }
        }
        
        public static string E041 {
            get {
                return ResourceManager.GetString("E041", resourceCulture);
            }
        }
        
        public static string E042 {
            get {
                return ResourceManager.GetString("E042", resourceCulture);
            }
        }
        
        public static string E043 {
            get {
                return ResourceManager.GetString("E043", resourceCulture);
            }
        }
        
        public static string E044 {
            get {
                return ResourceManager.GetString("E044", resourceCulture);
            }
        }
        
        public static string E045 {
            get {
                return ResourceManager.GetString("E045", resourceCulture);
            }
        }
        
        public static string E046 {
            get {
                return ResourceManager.GetString("E046", resourceCulture);
            }
        }
        
        public static string E047 {
            get {
                return ResourceManager.GetString("E047", resourceCulture);
            }
        }
        
        public static string E048 {
            get {
                return ResourceManager.GetString("E048", resourceCulture);
            }
        }
        
        public static string E049 {
            get {
                return ResourceManager.GetString("E049", resourceCulture);
            }
        }
        
        public static string E050 {
            get {
                return ResourceManager.GetString("E050", resourceCulture);
            }
        }
        
        public static string E051 {
            get {
                return ResourceManager.GetString("E051", resourceCulture);
            }
        }
        
        public static string E052 {
            get {
                return ResourceManager.GetString("E052", resourceCulture);
            }
        }
        
        public static string E053 {
            get {
                return ResourceManager.GetString("E053", resourceCulture);
            }
        }
        
        /// <summary>
        /// The sequence of names jumps from E053 to E055; nothing in the class relies on the
        /// numbers being consecutive.
        /// </summary>
        public static string E055 {
            get {
                return ResourceManager.GetString("E055", resourceCulture);
            }
        }
        
        public static string E056 {
            get {
                return ResourceManager.GetString("E056", resourceCulture);
            }
        }
        
        public static string E059 {
            get {
                return ResourceManager.GetString("E059", resourceCulture);
            }
        }
        
        public static string E060 {
            get {
                return ResourceManager.GetString("E060", resourceCulture);
            }
        }
        
        public static string E061 {
            get {
                return ResourceManager.GetString("E061", resourceCulture);
            }
        }
        
        public static string E062 {
            get {
                return ResourceManager.GetString("E062", resourceCulture);
            }
        }
        
        public static string E063 {
            get {
                return ResourceManager.GetString("E063", resourceCulture);
            }
        }
        
        public static string E064 {
            get {
                return ResourceManager.GetString("E064", resourceCulture);
            }
        }
        
        public static string E065 {
            get {
                return ResourceManager.GetString("E065", resourceCulture);
            }
        }
        
        public static string E066 {
            get {
                return ResourceManager.GetString("E066", resourceCulture);
            }
        }
        
        public static string E067 {
            get {
                return ResourceManager.GetString("E067", resourceCulture);
            }
        }
        
        public static string E068 {
            get {
                return ResourceManager.GetString("E068", resourceCulture);
            }
        }
        
        /// <summary>
        /// The names step from E068 to E070; lookups are by exact key, so the numeric value of a
        /// name plays no part.
        /// </summary>
        public static string E070 {
            get {
                return ResourceManager.GetString("E070", resourceCulture);
            }
        }
        
        public static string E071 {
            get {
                return ResourceManager.GetString("E071", resourceCulture);
            }
        }
        
        public static string E072 {
            get {
                return ResourceManager.GetString("E072", resourceCulture);
            }
        }
        
        public static string E073 {
            get {
                return ResourceManager.GetString("E073", resourceCulture);
            }
        }
        
        /// <summary>
        /// The names step from E073 to E080, and later from E085 to E090; a new entry keeps the
        /// same shape whatever number it takes.
        /// </summary>
        public static string E080 {
            get {
                return ResourceManager.GetString("E080", resourceCulture);
            }
        }
        
        public static string E081 {
            get {
                return ResourceManager.GetString("E081", resourceCulture);
            }
        }
        
        public static string E082 {
            get {
                return ResourceManager.GetString("E082", resourceCulture);
            }
        }
        
        public static string E083 {
            get {
                return ResourceManager.GetString("E083", resourceCulture);
            }
        }
        
        public static string E084 {
            get {
                return ResourceManager.GetString("E084", resourceCulture);
            }
        }
        
        public static string E085 {
            get {
                return ResourceManager.GetString("E085", resourceCulture);
            }
        }
        
        public static string E090 {
            get {
                return ResourceManager.GetString("E090", resourceCulture);
            }
        }
        
        public static string E091 {
            get {
                return ResourceManager.GetString("E091", resourceCulture);
            }
        }
        
        public static string E092 {
            get {
                return ResourceManager.GetString("E092", resourceCulture);
            }
        }
        
        public static string E093 {
            get {
                return ResourceManager.GetString("E093", resourceCulture);
            }
        }
        
        public static string E094 {
            get {
                return ResourceManager.GetString("E094", resourceCulture);
            }
        }
        
        /// <summary>
        /// E1000 sits between E094 and E101 because names are ordered by characters, not by number:
        /// after "E" the second character "1" of E1000 sorts after the "0" of E094.
        /// </summary>
        public static string E1000 {
            get {
                return ResourceManager.GetString("E1000", resourceCulture);
            }
        }
        
        /// <summary>
        /// The order continues by character: E1003 comes before E101 because, after the shared
        /// "E10", the character "0" sorts before "1".
        /// </summary>
        public static string E1003 {
            get {
                return ResourceManager.GetString("E1003", resourceCulture);
            }
        }
        
        public static string E1004 {
            get {
                return ResourceManager.GetString("E1004", resourceCulture);
            }
        }
        
        public static string E1005 {
            get {
                return ResourceManager.GetString("E1005", resourceCulture);
            }
        }
        
        public static string E1006 {
            get {
                return ResourceManager.GetString("E1006", resourceCulture);
            }
        }
        
        /// <summary>
        /// E101 follows E1006, since after the shared prefix "E10" the character "1" sorts after
        /// "0".
        /// </summary>
        public static string E101 {
            get {
                return ResourceManager.GetString("E101", resourceCulture);
            }
        }
        
        public static string E102 {
            get {
                return ResourceManager.GetString("E102", resourceCulture);
            }
        }
        
        public static string E103 {
            get {
                return ResourceManager.GetString("E103", resourceCulture);
            }
        }
        
        public static string E104 {
            get {
                return ResourceManager.GetString("E104", resourceCulture);
            }
        }
        
        public static string E105 {
            get {
                return ResourceManager.GetString("E105", resourceCulture);
            }
        }
        
        public static string E106 {
            get {
                return ResourceManager.GetString("E106", resourceCulture);
            }
        }
        
        public static string E107 {
            get {
                return ResourceManager.GetString("E107", resourceCulture);
            }
        }
        
        public static string E108 {
            get {
                return ResourceManager.GetString("E108", resourceCulture);
            }
        }
        
        public static string E109 {
            get {
                return ResourceManager.GetString("E109", resourceCulture);
            }
        }
        
        public static string E110 {
            get {
                return ResourceManager.GetString("E110", resourceCulture);
            }
        }
        
        /// <summary>
        /// E1100 falls between E110 and E111: with the prefix "E110" shared, the longer name E1100
        /// sorts after E110, and its fifth character "0" puts it before E111.
        /// </summary>
        public static string E1100 {
            get {
                return ResourceManager.GetString("E1100", resourceCulture);
            }
        }
        
        public static string E1101 {
            get {
                return ResourceManager.GetString("E1101", resourceCulture);
            }
        }
        
        public static string E1102 {
            get {
                return ResourceManager.GetString("E1102", resourceCulture);
            }
        }
        
        public static string E1103 {
            get {
                return ResourceManager.GetString("E1103", resourceCulture);
            }
        }
        
        public static string E1104 {
            get {
                return ResourceManager.GetString("E1104", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ordering returns to three digits here, after the four-digit names that begin with
        /// "E110".
        /// </summary>
        public static string E111 {
            get {
                return ResourceManager.GetString("E111", resourceCulture);
            }
        }
        
        public static string E112 {
            get {
                return ResourceManager.GetString("E112", resourceCulture);
            }
        }
        
        public static string E113 {
            get {
                return ResourceManager.GetString("E113", resourceCulture);
            }
        }
        
        public static string E114 {
            get {
                return ResourceManager.GetString("E114", resourceCulture);
            }
        }
        
        public static string E115 {
            get {
                return ResourceManager.GetString("E115", resourceCulture);
            }
        }
        
        public static string E116 {
            get {
                return ResourceManager.GetString("E116", resourceCulture);
            }
        }
        
        public static string E117 {
            get {
                return ResourceManager.GetString("E117", resourceCulture);
            }
        }
        
        /// <summary>
        /// The names step from E117 to E120; each property still looks up only its own literal key.
        /// </summary>
        public static string E120 {
            get {
                return ResourceManager.GetString("E120", resourceCulture);
            }
        }
        
        public static string E121 {
            get {
                return ResourceManager.GetString("E121", resourceCulture);
            }
        }
        
        public static string E122 {
            get {
                return ResourceManager.GetString("E122", resourceCulture);
            }
        }
        
        public static string E123 {
            get {
                return ResourceManager.GetString("E123", resourceCulture);
            }
        }
        
        public static string E124 {
            get {
                return ResourceManager.GetString("E124", resourceCulture);
            }
        }
        
        public static string E125 {
            get {
                return ResourceManager.GetString("E125", resourceCulture);
            }
        }
        
        public static string E126 {
            get {
                return ResourceManager.GetString("E126", resourceCulture);
            }
        }
        
        public static string E127 {
            get {
                return ResourceManager.GetString("E127", resourceCulture);
            }
        }
        
        public static string E128 {
            get {
                return ResourceManager.GetString("E128", resourceCulture);
            }
        }
        
        public static string E130 {
            get {
                return ResourceManager.GetString("E130", resourceCulture);
            }
        }
        
        public static string E131 {
            get {
                return ResourceManager.GetString("E131", resourceCulture);
            }
        }
        
        public static string E132 {
            get {
                return ResourceManager.GetString("E132", resourceCulture);
            }
        }
        
        public static string E133 {
            get {
                return ResourceManager.GetString("E133", resourceCulture);
            }
        }
        
        /// <summary>
        /// The sequence of names goes from E133 to E135; lookups never compute keys from numbers,
        /// so these steps have no effect on behavior.
        /// </summary>
        public static string E135 {
            get {
                return ResourceManager.GetString("E135", resourceCulture);
            }
        }
        
        public static string E136 {
            get {
                return ResourceManager.GetString("E136", resourceCulture);
            }
        }
        
        public static string E137 {
            get {
                return ResourceManager.GetString("E137", resourceCulture);
            }
        }
        
        public static string E138 {
            get {
                return ResourceManager.GetString("E138", resourceCulture);
            }
        }
        
        public static string E139 {
            get {
                return ResourceManager.GetString("E139", resourceCulture);
            }
        }
        
        public static string E140 {
            get {
                return ResourceManager.GetString("E140", resourceCulture);
            }
        }
        
        public static string E141 {
            get {
                return ResourceManager.GetString("E141", resourceCulture);
            }
        }
        
        public static string E142 {
            get {
                return ResourceManager.GetString("E142", resourceCulture);
            }
        }
        
        public static string E143 {
            get {
                return ResourceManager.GetString("E143", resourceCulture);
            }
        }
        
        public static string E144 {
            get {
                return ResourceManager.GetString("E144", resourceCulture);
            }
        }
        
        public static string E145 {
            get {
                return ResourceManager.GetString("E145", resourceCulture);
            }
        }
        
        public static string E146 {
            get {
                return ResourceManager.GetString("E146", resourceCulture);
            }
        }
        
        public static string E147 {
            get {
                return ResourceManager.GetString("E147", resourceCulture);
            }
        }
        
        public static string E148 {
            get {
                return ResourceManager.GetString("E148", resourceCulture);
            }
        }
        
        public static string E149 {
            get {
                return ResourceManager.GetString("E149", resourceCulture);
            }
        }
        
        public static string E150 {
            get {
                return ResourceManager.GetString("E150", resourceCulture);
            }
        }
        
        public static string E151 {
            get {
                return ResourceManager.GetString("E151", resourceCulture);
            }
        }
        
        public static string E152 {
            get {
                return ResourceManager.GetString("E152", resourceCulture);
            }
        }
        
        /// <summary>
        /// The names step from E152 to E155 and then from E156 to E159; each is an independent
        /// lookup.
        /// </summary>
        public static string E155 {
            get {
                return ResourceManager.GetString("E155", resourceCulture);
            }
        }
        
        public static string E156 {
            get {
                return ResourceManager.GetString("E156", resourceCulture);
            }
        }
        
        public static string E159 {
            get {
                return ResourceManager.GetString("E159", resourceCulture);
            }
        }
        
        public static string E160 {
            get {
                return ResourceManager.GetString("E160", resourceCulture);
            }
        }
        
        public static string E161 {
            get {
                return ResourceManager.GetString("E161", resourceCulture);
            }
        }
        
        public static string E162 {
            get {
                return ResourceManager.GetString("E162", resourceCulture);
            }
        }
        
        public static string E163 {
            get {
                return ResourceManager.GetString("E163", resourceCulture);
            }
        }
        
        public static string E164 {
            get {
                return ResourceManager.GetString("E164", resourceCulture);
            }
        }
        
        public static string E165 {
            get {
                return ResourceManager.GetString("E165", resourceCulture);
            }
        }
        
        public static string E166 {
            get {
                return ResourceManager.GetString("E166", resourceCulture);
            }
        }
        
        public static string E167 {
            get {
                return ResourceManager.GetString("E167", resourceCulture);
            }
        }
        
        public static string E168 {
            get {
                return ResourceManager.GetString("E168", resourceCulture);
            }
        }
        
        /// <summary>
        /// The names step from E168 to E170; nothing here relies on the numbering beyond spelling
        /// the key.
        /// </summary>
        public static string E170 {
            get {
                return ResourceManager.GetString("E170", resourceCulture);
            }
        }
        
        public static string E171 {
            get {
                return ResourceManager.GetString("E171", resourceCulture);
            }
        }
        
        public static string E172 {
            get {
                return ResourceManager.GetString("E172", resourceCulture);
            }
        }
        
        public static string E173 {
            get {
                return ResourceManager.GetString("E173", resourceCulture);
            }
        }
        
        /// <summary>
        /// The names step from E173 to E180, and later from E185 to E190; new entries keep the same
        /// getter shape.
        /// </summary>
        public static string E180 {
            get {
                return ResourceManager.GetString("E180", resourceCulture);
            }
        }
        
        public static string E181 {
            get {
                return ResourceManager.GetString("E181", resourceCulture);
            }
        }
        
        public static string E182 {
            get {
                return ResourceManager.GetString("E182", resourceCulture);
            }
        }
        
        public static string E183 {
            get {
                return ResourceManager.GetString("E183", resourceCulture);
            }
        }
        
        public static string E184 {
            get {
                return ResourceManager.GetString("E184", resourceCulture);
            }
        }
        
        public static string E185 {
            get {
                return ResourceManager.GetString("E185", resourceCulture);
            }
        }
        
        public static string E190 {
            get {
                return ResourceManager.GetString("E190", resourceCulture);
            }
        }
        
        public static string E191 {
            get {
                return ResourceManager.GetString("E191", resourceCulture);
            }
        }
        
        public static string E192 {
            get {
                return ResourceManager.GetString("E192", resourceCulture);
            }
        }
        
        public static string E193 {
            get {
                return ResourceManager.GetString("E193", resourceCulture);
            }
        }
        
        public static string E194 {
            get {
                return ResourceManager.GetString("E194", resourceCulture);
            }
        }
        
        /// <summary>
        /// E200 comes before E2001 because it is a prefix of E2001; under character order, a
        /// shorter name sorts ahead of a longer one that begins with it.
        /// </summary>
        public static string E200 {
            get {
                return ResourceManager.GetString("E200", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four-digit names starting with "E200" follow E200 and sort before E201, since "0"
        /// sorts before "1" in the fourth position.
        /// </summary>
        public static string E2001 {
            get {
                return ResourceManager.GetString("E2001", resourceCulture);
            }
        }
        
        public static string E2002 {
            get {
                return ResourceManager.GetString("E2002", resourceCulture);
            }
        }
        
        public static string E2003 {
            get {
                return ResourceManager.GetString("E2003", resourceCulture);
            }
        }
        
        public static string E2004 {
            get {
                return ResourceManager.GetString("E2004", resourceCulture);
            }
        }
        
        public static string E2005 {
            get {
                return ResourceManager.GetString("E2005", resourceCulture);
            }
        }
        
        public static string E2007 {
            get {
                return ResourceManager.GetString("E2007", resourceCulture);
            }
        }
        
        /// <summary>
        /// E201 appears after E2007 and before E2010 by the same character ordering: "E201" is a
        /// prefix of "E2010", so it sorts ahead of it.
        /// </summary>
        public static string E201 {
            get {
                return ResourceManager.GetString("E201", resourceCulture);
            }
        }
        
        public static string E2010 {
            get {
                return ResourceManager.GetString("E2010", resourceCulture);
            }
        }
        
        public static string E2011 {
            get {
                return ResourceManager.GetString("E2011", resourceCulture);
            }
        }
        
        public static string E2016 {
            get {
                return ResourceManager.GetString("E2016", resourceCulture);
            }
        }
        
        public static string E2017 {
            get {
                return ResourceManager.GetString("E2017", resourceCulture);
            }
        }
        
        public static string E2018 {
            get {
                return ResourceManager.GetString("E2018", resourceCulture);
            }
        }
        
        public static string E2019 {
            get {
                return ResourceManager.GetString("E2019", resourceCulture);
            }
        }
        
        /// <summary>
        /// E202 sits before E2020 for the same reason: a name sorts ahead of a longer name that
        /// begins with it.
        /// </summary>
        public static string E202 {
            get {
                return ResourceManager.GetString("E202", resourceCulture);
            }
        }
        
        public static string E2020 {
            get {
                return ResourceManager.GetString("E2020", resourceCulture);
            }
        }
        
        public static string E2021 {
            get {
                return ResourceManager.GetString("E2021", resourceCulture);
            }
        }
        
        public static string E2022 {
            get {
                return ResourceManager.GetString("E2022", resourceCulture);
            }
        }
        
        public static string E2028 {
            get {
                return ResourceManager.GetString("E2028", resourceCulture);
            }
        }
        
        public static string E2030 {
            get {
                return ResourceManager.GetString("E2030", resourceCulture);
            }
        }
        
        public static string E2031 {
            get {
                return ResourceManager.GetString("E2031", resourceCulture);
            }
        }
        
        public static string E2032 {
            get {
                return ResourceManager.GetString("E2032", resourceCulture);
            }
        }
        
        public static string E2033 {
            get {
                return ResourceManager.GetString("E2033", resourceCulture);
            }
        }
        
        public static string E2035 {
            get {
                return ResourceManager.GetString("E2035", resourceCulture);
            }
        }
        
        public static string E2036 {
            get {
                return ResourceManager.GetString("E2036", resourceCulture);
            }
        }
        
        public static string E2037 {
            get {
                return ResourceManager.GetString("E2037", resourceCulture);
            }
        }
        
        public static string E2038 {
            get {
                return ResourceManager.GetString("E2038", resourceCulture);
            }
        }
        
        public static string E2039 {
            get {
                return ResourceManager.GetString("E2039", resourceCulture);
            }
        }
        
        public static string E2040 {
            get {
                return ResourceManager.GetString("E2040", resourceCulture);
            }
        }
        
        public static string E2041 {
            get {
                return ResourceManager.GetString("E2041", resourceCulture);
            }
        }
        
        public static string E2043 {
            get {
                return ResourceManager.GetString("E2043", resourceCulture);
            }
        }
        
        public static string E2044 {
            get {
                return ResourceManager.GetString("E2044", resourceCulture);
            }
        }
        
        public static string E2045 {
            get {
                return ResourceManager.GetString("E2045", resourceCulture);
            }
        }
        
        public static string E2048 {
            get {
                return ResourceManager.GetString("E2048", resourceCulture);
            }
        }
        
        public static string E2049 {
            get {
                return ResourceManager.GetString("E2049", resourceCulture);
            }
        }
        
        /// <summary>
        /// E205 follows E2049 and precedes E2050, matching character order of the names rather than
        /// their numeric values.
        /// </summary>
        public static string E205 {
            get {
                return ResourceManager.GetString("E205", resourceCulture);
            }
        }
        
        public static string E2050 {
            get {
                return ResourceManager.GetString("E2050", resourceCulture);
            }
        }
        
        public static string E2051 {
            get {
                return ResourceManager.GetString("E2051", resourceCulture);
            }
        }
        
        public static string E2052 {
            get {
                return ResourceManager.GetString("E2052", resourceCulture);
            }
        }
        
        public static string E2053 {
            get {
                return ResourceManager.GetString("E2053", resourceCulture);
            }
        }
        
        public static string E2054 {
            get {
                return ResourceManager.GetString("E2054", resourceCulture);
            }
        }
        
        public static string E2055 {
            get {
                return ResourceManager.GetString("E2055", resourceCulture);
            }
        }
        
        public static string E2056 {
            get {
                return ResourceManager.GetString("E2056", resourceCulture);
            }
        }
        
        public static string E2057 {
            get {
                return ResourceManager.GetString("E2057", resourceCulture);
            }
        }
        
        public static string E2058 {
            get {
                return ResourceManager.GetString("E2058", resourceCulture);
            }
        }
        
        public static string E2059 {
            get {
                return ResourceManager.GetString("E2059", resourceCulture);
            }
        }
        
        /// <summary>
        /// E206 precedes E2060, and E207, E208 and E209 likewise sit just before the four-digit
        /// names they begin.
        /// </summary>
        public static string E206 {
            get {
                return ResourceManager.GetString("E206", resourceCulture);
            }
        }
        
        public static string E2060 {
            get {
                return ResourceManager.GetString("E2060", resourceCulture);
            }
        }
        
        public static string E2061 {
            get {
                return ResourceManager.GetString("E2061", resourceCulture);
            }
        }
        
        public static string E2062 {
            get {
                return ResourceManager.GetString("E2062", resourceCulture);
            }
        }
        
        public static string E2063 {
            get {
                return ResourceManager.GetString("E2063", resourceCulture);
            }
        }
        
        public static string E2064 {
            get {
                return ResourceManager.GetString("E2064", resourceCulture);
            }
        }
        
        public static string E2065 {
            get {
                return ResourceManager.GetString("E2065", resourceCulture);
            }
        }
        
        public static string E2066 {
            get {
                return ResourceManager.GetString("E2066", resourceCulture);
            }
        }
        
        public static string E2067 {
            get {
                return ResourceManager.GetString("E2067", resourceCulture);
            }
        }
        
        public static string E2068 {
            get {
                return ResourceManager.GetString("E2068", resourceCulture);
            }
        }
        
        public static string E2069 {
            get {
                return ResourceManager.GetString("E2069", resourceCulture);
            }
        }
        
        public static string E207 {
            get {
                return ResourceManager.GetString("E207", resourceCulture);
            }
        }
        
        public static string E2070 {
            get {
                return ResourceManager.GetString("E2070", resourceCulture);
            }
        }
        
        public static string E2071 {
            get {
                return ResourceManager.GetString("E2071", resourceCulture);
            }
        }
        
        public static string E2072 {
            get {
                return ResourceManager.GetString("E2072", resourceCulture);
            }
        }
        
        public static string E2073 {
            get {
                return ResourceManager.GetString("E2073", resourceCulture);
            }
        }
        
        public static string E2074 {
            get {
                return ResourceManager.GetString("E2074", resourceCulture);
            }
        }
        
        public static string E2076 {
            get {
                return ResourceManager.GetString("E2076", resourceCulture);
            }
        }
        
        public static string E2078 {
            get {
                return ResourceManager.GetString("E2078", resourceCulture);
            }
        }
        
        public static string E2079 {
            get {
                return ResourceManager.GetString("E2079", resourceCulture);
            }
        }
        
        public static string E208 {
            get {
                return ResourceManager.GetString("E208", resourceCulture);
            }
        }
        
        public static string E2080 {
            get {
                return ResourceManager.GetString("E2080", resourceCulture);
            }
        }
        
        public static string E2081 {
            get {
                return ResourceManager.GetString("E2081", resourceCulture);
            }
        }
        
        public static string E2082 {
            get {
                return ResourceManager.GetString("E2082", resourceCulture);
            }
        }
        
        public static string E2083 {
            get {
                return ResourceManager.GetString("E2083", resourceCulture);
            }
        }
        
        public static string E2084 {
            get {
                return ResourceManager.GetString("E2084", resourceCulture);
            }
        }
        
        public static string E2085 {
            get {
                return ResourceManager.GetString("E2085", resourceCulture);
            }
        }
        
        public static string E2086 {
            get {
                return ResourceManager.GetString("E2086", resourceCulture);
            }
        }
        
        public static string E2087 {
            get {
                return ResourceManager.GetString("E2087", resourceCulture);
            }
        }
        
        public static string E2088 {
            get {
                return ResourceManager.GetString("E2088", resourceCulture);
            }
        }
        
        public static string E2089 {
            get {
                return ResourceManager.GetString("E2089", resourceCulture);
            }
        }
        
        public static string E209 {
            get {
                return ResourceManager.GetString("E209", resourceCulture);
            }
        }
        
        public static string E2090 {
            get {
                return ResourceManager.GetString("E2090", resourceCulture);
            }
        }
        
        public static string E2091 {
            get {
                return ResourceManager.GetString("E2091", resourceCulture);
            }
        }
        
        public static string E2093 {
            get {
                return ResourceManager.GetString("E2093", resourceCulture);
            }
        }
        
        /// <summary>
        /// E210 sorts before E2100; the same rule places E211 before E2110, E212 before E2120, and
        /// so on.
        /// </summary>
        public static string E210 {
            get {
                return ResourceManager.GetString("E210", resourceCulture);
            }
        }
        
        public static string E2100 {
            get {
                return ResourceManager.GetString("E2100", resourceCulture);
            }
        }
        
        public static string E2101 {
            get {
                return ResourceManager.GetString("E2101", resourceCulture);
            }
        }
        
        public static string E2102 {
            get {
                return ResourceManager.GetString("E2102", resourceCulture);
            }
        }
        
        public static string E2103 {
            get {
                return ResourceManager.GetString("E2103", resourceCulture);
            }
        }
        
        public static string E2104 {
            get {
                return ResourceManager.GetString("E2104", resourceCulture);
            }
        }
        
        public static string E2105 {
            get {
                return ResourceManager.GetString("E2105", resourceCulture);
            }
        }
        
        public static string E2106 {
            get {
                return ResourceManager.GetString("E2106", resourceCulture);
            }
        }
        
        public static string E2107 {
            get {
                return ResourceManager.GetString("E2107", resourceCulture);
            }
        }
        
        public static string E2109 {
            get {
                return ResourceManager.GetString("E2109", resourceCulture);
            }
        }
        
        public static string E211 {
            get {
                return ResourceManager.GetString("E211", resourceCulture);
            }
        }
        
        public static string E2110 {
            get {
                return ResourceManager.GetString("E2110", resourceCulture);
            }
        }
        
        public static string E2111 {
            get {
                return ResourceManager.GetString("E2111", resourceCulture);
            }
        }
        
        public static string E2112 {
            get {
                return ResourceManager.GetString("E2112", resourceCulture);
            }
        }
        
        public static string E2113 {
            get {
                return ResourceManager.GetString("E2113", resourceCulture);
            }
        }
        
        public static string E212 {
            get {
                return ResourceManager.GetString("E212", resourceCulture);
            }
        }
        
        public static string E2120 {
            get {
                return ResourceManager.GetString("E2120", resourceCulture);
            }
        }
        
        public static string E2121 {
            get {
                return ResourceManager.GetString("E2121", resourceCulture);
            }
        }
        
        public static string E2122 {
            get {
                return ResourceManager.GetString("E2122", resourceCulture);
            }
        }
        
        public static string E2123 {
            get {
                return ResourceManager.GetString("E2123", resourceCulture);
            }
        }
        
        public static string E2124 {
            get {
                return ResourceManager.GetString("E2124", resourceCulture);
            }
        }
        
        public static string E2125 {
            get {
                return ResourceManager.GetString("E2125", resourceCulture);
            }
        }
        
        /// <summary>
        /// Three-digit names E213 and E214 follow directly, as no four-digit names start with
        /// "E213" or "E214".
        /// </summary>
        public static string E213 {
            get {
                return ResourceManager.GetString("E213", resourceCulture);
            }
        }
        
        public static string E214 {
            get {
                return ResourceManager.GetString("E214", resourceCulture);
            }
        }
        
        public static string E216 {
            get {
                return ResourceManager.GetString("E216", resourceCulture);
            }
        }
        
        public static string E217 {
            get {
                return ResourceManager.GetString("E217", resourceCulture);
            }
        }
        
        public static string E218 {
            get {
                return ResourceManager.GetString("E218", resourceCulture);
            }
        }
        
        public static string E219 {
            get {
                return ResourceManager.GetString("E219", resourceCulture);
            }
        }
        
        /// <summary>
        /// E220 sorts before E2202 and E2203, and E221 before E2211, because each shorter name is a
        /// prefix of the longer ones.
        /// </summary>
        public static string E220 {
            get {
                return ResourceManager.GetString("E220", resourceCulture);
            }
        }
        
        public static string E2202 {
            get {
                return ResourceManager.GetString("E2202", resourceCulture);
            }
        }
        
        public static string E2203 {
            get {
                return ResourceManager.GetString("E2203", resourceCulture);
            }
        }
        
        public static string E2207 {
            get {
                return ResourceManager.GetString("E2207", resourceCulture);
            }
        }
        
        public static string E221 {
            get {
                return ResourceManager.GetString("E221", resourceCulture);
            }
        }
        
        public static string E2211 {
            get {
                return ResourceManager.GetString("E2211", resourceCulture);
            }
        }
        
        public static string E222 {
            get {
                return ResourceManager.GetString("E222", resourceCulture);
            }
        }
        
        /// <summary>
        /// E2220 follows E222, since "E222" is a prefix of "E2220", and it sorts before E223.
        /// </summary>
        public static string E2220 {
            get {
                return ResourceManager.GetString("E2220", resourceCulture);
            }
        }
        
        public static string E223 {
            get {
                return ResourceManager.GetString("E223", resourceCulture);
            }
        }
        
        public static string E224 {
            get {
                return ResourceManager.GetString("E224", resourceCulture);
            }
        }
        
        public static string E225 {
            get {
                return ResourceManager.GetString("E225", resourceCulture);
            }
        }
        
        public static string E226 {
            get {
                return ResourceManager.GetString("E226", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last entry in the ordering; like every property above, each read performs a new lookup
        /// of its literal key under the current resourceCulture.
        /// </summary>
        public static string E227 {
            get {
                return ResourceManager.GetString("E227", resourceCulture);
            }
        }
    }
}
