/*
 * Keeps a lazily created, process-wide set of lookup tables for smart laser settings. Contrast
 * levels and processing levels are read from two XML resources embedded in the LmData assembly and
 * keyed by usage name plus level. Their usage names are checked against the matching enums. Laser
 * power levels are computed from LaserPowerLevelRange as power ratios. The singleton subscribes to
 * the shared editing context and rebuilds both XML-based tables when the current machine model
 * name changes. Abandon drops and disposes the instance, which unsubscribes it, so the next
 * GetInstance builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Levels run from 1 to 5. DefaultValue takes the middle element, Values[5 / 2] = Values[2] =
    /// 3, and MinValue and MaxValue scan the array, giving 1 and 5.
    /// </summary>
    public class ContrastLevelRange
    {
        #region "Public Properties"

        /// <summary>
        /// Values returns this array itself, so callers must not write into it or they change the
        /// range for every later read.
        /// </summary>
        private static readonly int[] values = Enumerable.Range(1, 5).ToArray();
        public static int[] Values
        {
            get { return values; }
        }

        public static int DefaultValue
        {
            get
            {
                return Values[Values.Length / 2];
            }
        }

        public static int MinValue
        {
            get
            {
                return Values.Min();
            }
        }

        public static int MaxValue
        {
            get
            {
                return Values.Max();
            }
        }
        #endregion

    }

    /// <summary>
    /// Seven levels from -3 to 3: DefaultValue is Values[7 / 2] = Values[3] = 0, MinValue is -3 and
    /// MaxValue is 3.
    /// </summary>
    public class LaserPowerLevelRange
    {
        #region "Public Properties"

        private static readonly int[] values = Enumerable.Range(-3, 7).ToArray();
        public static int[] Values
        {
            get { return values; }
        }

        public static int DefaultValue
        {
            get
            {
                return Values[Values.Length / 2];
            }
        }

        public static int MinValue
        {
            get
            {
                return Values.Min();
            }
        }

        public static int MaxValue
        {
            get
            {
                return Values.Max();
            }
        }
        #endregion

    }

    /// <summary>
    /// Holds one table entry's parameters, which are read-only outside the class. PulseWidth is
    /// nullable, so an entry may carry no width.
    /// </summary>
    public class ContrastLevelData
    {
        internal ContrastLevelData(int power, int speed, int cycle, int? width)
        {
            this.LaserPower = power;
            this.ScanSpeed = speed;
            this.PulseCycle = cycle;
            this.PulseWidth = width;
        }

        #region "Public Properties"

        public int LaserPower { get; private set; }

        public int ScanSpeed { get; private set; }

        public int PulseCycle { get; private set; }

        public int? PulseWidth { get; private set; }
        #endregion

    }

    /// <summary>
    /// Lookup key built from a usage name and a level. A null usage becomes the empty string, so
    /// Equals and GetHashCode never dereference null.
    /// </summary>
    public class ContrastLevelKey
    {
        private ContrastLevelKey(string usage, int level)
        {
            this.Usage = (usage == null) ? string.Empty : usage; ;
            this.ContrastLevel = level;
        }

        #region "Public Properties"

        public string Usage { get; private set; }

        /// <summary>
        /// Private, so the level can be set only through GetKey and compared only inside this
        /// class.
        /// </summary>
        private int ContrastLevel { get; set; }
        #endregion

        #region "Public Methods"

        /// <summary>
        /// Two keys are equal when their levels match and their usage strings pass CompareOrdinal.
        /// Together with GetHashCode, this lets a fresh key from GetKey find an entry that was
        /// stored under a different key instance.
        /// </summary>
        public override bool Equals(object o)
        {
            var key = o as ContrastLevelKey;
            return (key != null && this.ContrastLevel == key.ContrastLevel && this.Usage.CompareOrdinal(key.Usage));
        }

        public override int GetHashCode()
        {
            // Combines both fields with XOR, matching the two fields that Equals compares.
            return this.Usage.GetHashCode() ^ this.ContrastLevel.GetHashCode();
        }
        #endregion


        #region"Public Static Methods"

        public static ContrastLevelKey GetKey(string usage, int level)
        {
            return new ContrastLevelKey(usage, level);
        }
        #endregion

    }

    /// <summary>
    /// Turns a power level into a ratio of 1 + level × 0.05: level -3 gives 0.85, 0 gives 1.0 and 3
    /// gives 1.15, subject to double rounding.
    /// </summary>
    public class LaserPowerLevelData
    {
        static LaserPowerLevelData()
        {
            LaserPowerLevelData.Pitch = 0.05;
        }

        public LaserPowerLevelData(int level)
        {
            this.LaserPowerRatio = 1 + level * Pitch;
        }

        #region "Public Members"

        #region "Privete static Members"
        private static double Pitch { get; set; }
        #endregion

        #region "Public Properties"

        public double LaserPowerRatio { get; private set; }
        #endregion

        #endregion

    }

    /// <summary>
    /// Equality and hash depend only on the level, so any two keys for the same level match in a
    /// dictionary.
    /// </summary>
    public class LaserPowerLevelKey
    {
        private LaserPowerLevelKey(int level)
        {
            this.LaserPowerLevel = level;
        }

        #region "Public Properties"

        internal int LaserPowerLevel { get; private set; }
        #endregion


        #region "Public Methods"

        public override bool Equals(object o)
        {
            var key = o as LaserPowerLevelKey;
            return (key != null && this.LaserPowerLevel == key.LaserPowerLevel);
        }

        public override int GetHashCode()
        {
            return this.LaserPowerLevel.GetHashCode();
        }
        #endregion


        #region "Public Static Methods"

        public static LaserPowerLevelKey GetKey(int level)
        {
            return new LaserPowerLevelKey(level);
        }
        #endregion

    }

    public class SmartLaserSettings : IDisposable
    {
        #region "Constructor"

        /// <summary>
        /// The three tables are built before the context lookup, so they exist even without a
        /// provider or context; in that case no subscription is made and the tables are never
        /// reloaded. A failing resource read or usage check throws out of this constructor, and
        /// instance stays unset.
        /// </summary>
        private SmartLaserSettings()
        {
            this.contrastLevels = this.CreateContrastLevels();
            this.laserPowerLevels = this.CreateLaserPowerLevels();
            this.processingLevels = this.CreateProcessingLevels();

            var editingContextProvider = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
            SharedEditingContext context = editingContextProvider?.GetContext();
            if (context == null)
            {
                return;
            }

            // The stored context lets Dispose unsubscribe and lets the handler ignore events from
            // other contexts.
            _refEditingContext = context;
            context.PropertyChanged += this.OnSharedEditingContextPropertyChanged;
        }
        #endregion

        #region "Public Members"

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region "Public static Member"

        [System.Diagnostics.DebuggerStepThrough]
        public static SmartLaserSettings GetInstance()
        {
            // Creates the instance on the first call and returns the same one afterward, until
            // Abandon sets the field to null.
            return instance ?? (instance = new SmartLaserSettings());
        }

        /// <summary>
        /// The field is cleared before Dispose, so later GetInstance calls get a new instance even
        /// if disposal throws; any exception from Dispose is swallowed.
        /// </summary>
        public static void Abandon()
        {
            try
            {
                var temp = instance;
                instance = null;
                temp?.Dispose();
            }
            catch
            {
                // ignore
            }
        }

        #endregion

        #region Public Methods For ContrastLevel

        /// <summary>
        /// True when any loaded key carries the enum member's name as its usage, whatever the
        /// level; false when the table is null.
        /// </summary>
        public bool HasContrastLevelData(SmartLaserSettingUsage usage)
        {
            var settings = this.contrastLevels;
            if (settings != null)
            {
                var strUsage = Enum.GetName(typeof(SmartLaserSettingUsage), usage);
                return settings.Any(l => l.Key.Usage.CompareOrdinal(strUsage));
            }

            return false;
        }

        /// <summary>
        /// Builds a key from the enum member's name and the level. Returns null when the table is
        /// null or has no entry for that pair, so callers must check the result.
        /// </summary>
        public ContrastLevelData GetContrastLevelData(SmartLaserSettingUsage usage, int level)
        {
            var settings = this.contrastLevels;
            if (settings != null)
            {
                var strUsage = Enum.GetName(typeof(SmartLaserSettingUsage), usage);
                var key = ContrastLevelKey.GetKey(strUsage, level);

                ContrastLevelData data;
                if (settings.TryGetValue(key, out data))
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks minimum, maximum and default in that order. Level 1 gives RES_ContrastLow, 5
        /// gives RES_ContrastHigh, 3 gives RES_ReferenceLevel, and 2 or 4 give an empty string.
        /// </summary>
        public string GetContrastLevelDisplayName(int level)
        {
            if (ContrastLevelRange.MinValue == level)
            {
                return Resources.RES_ContrastLow;
            }

            if (ContrastLevelRange.MaxValue == level)
            {
                return Resources.RES_ContrastHigh;
            }

            if (ContrastLevelRange.DefaultValue == level)
            {
                return Resources.RES_ReferenceLevel;
            }
            return string.Empty;
        }

        #endregion Public Methods For ContrastLevel

        #region Public Methods For LaserPowerLevel

        /// <summary>
        /// Entries exist only for -3 to 3, so any other level returns null.
        /// </summary>
        public LaserPowerLevelData GetLaserPowerLevelData(int level)
        {
            var settings = this.laserPowerLevels;
            if (settings != null)
            {
                var key = LaserPowerLevelKey.GetKey(level);

                LaserPowerLevelData data;
                if (settings.TryGetValue(key, out data))
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Level -3 gives RES_LaserPowerLow, 3 gives RES_LaserPowerHigh, 0 gives
        /// RES_ReferenceLevel, and any other level gives an empty string.
        /// </summary>
        public string GetLaserPowerLevelDisplayName(int level)
        {
            if (LaserPowerLevelRange.MinValue == level)
            {
                return Resources.RES_LaserPowerLow;
            }

            if (LaserPowerLevelRange.MaxValue == level)
            {
                return Resources.RES_LaserPowerHigh;
            }

            if (LaserPowerLevelRange.DefaultValue == level)
            {
                return Resources.RES_ReferenceLevel;
            }
            return string.Empty;
        }

        #endregion Public Methods For  LaserPowerLevel

        #region Public Methods For Processing ContrastLevel

        /// <summary>
        /// Same check as HasContrastLevelData, but over the processing table and its own usage
        /// enum.
        /// </summary>
        public bool HasProcessingLevelData(SmartSettingUsageOptionsForProcessing usage)
        {
            var settings = this.processingLevels;
            if (settings != null)
            {
                var strUsage = Enum.GetName(typeof(SmartSettingUsageOptionsForProcessing), usage);
                return settings.Any(l => l.Key.Usage.CompareOrdinal(strUsage));
            }

            return false;
        }

        /// <summary>
        /// Uses the same key scheme as GetContrastLevelData on the processing table, returning null
        /// when no entry matches.
        /// </summary>
        public ContrastLevelData GetProcessingLevelData(SmartSettingUsageOptionsForProcessing usage, int level)
        {
            var settings = this.processingLevels;
            if (settings != null)
            {
                var strUsage = Enum.GetName(typeof(SmartSettingUsageOptionsForProcessing), usage);
                var key = ContrastLevelKey.GetKey(strUsage, level);

                ContrastLevelData data;
                if (settings.TryGetValue(key, out data))
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// The text starts with the entry's scan speed, and levels at ContrastLevelRange's minimum
        /// or maximum add a line break and a postfix. Example: level 1 with ScanSpeed 500 gives
        /// 500, a new line and RES_ScanSpeedLevelMinPostfix, while level 3 gives just 500. An
        /// unknown usage or level yields an empty string.
        /// </summary>
        public string GetProcessingLevelDisplayName(SmartSettingUsageOptionsForProcessing usage, int level)
        {
            var data = this.GetProcessingLevelData(usage, level);
            if (data != null)
            {
                StringBuilder sb = new StringBuilder();
                sb = sb.Append(data.ScanSpeed.ToString());
                if (ContrastLevelRange.MinValue == level)
                {
                    sb = sb.AppendLine().Append(Resources.RES_ScanSpeedLevelMinPostfix);
                }
                else if (ContrastLevelRange.MaxValue == level)
                {
                    sb = sb.AppendLine().Append(Resources.RES_ScanSpeedLevelMaxPostfix);
                }
                return sb.ToString();
            }

            return string.Empty;
        }
        #endregion Public Methods For Processing ContrastLevel

        #endregion

        #region "Private Members"

        #region "Private static Member"

        private static SmartLaserSettings instance;

        #endregion

        #region "Dispose process"

        /// <summary>
        /// Runs its body once. The context field is cleared before unsubscribing, and disposed is
        /// set in finally, so a second call does nothing even if unsubscribing threw.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        var context = _refEditingContext;
                        _refEditingContext = null;
                        if (context != null)
                        {
                            context.PropertyChanged -= OnSharedEditingContextPropertyChanged;
                        }
                    }
                }
                catch
                {
                    // ignore
                }
                finally
                {
                    this.disposed = true;
                }
            }
        }

        private bool disposed;
        #endregion

        #region Contrast 

        /// <summary>
        /// Reads the embedded SmartSettings.xml stream through SmartSettingsReader, then checks
        /// each distinct usage name against SmartLaserSettingUsage. A single unknown name throws,
        /// and no table is returned. A null or empty result skips the check.
        /// </summary>
        private IDictionary<ContrastLevelKey, ContrastLevelData> CreateContrastLevels()
        {
            IDictionary<ContrastLevelKey, ContrastLevelData> settings = null;

            var resourceName = "LmData.SystemFiles.SmartSettings.xml";
            var assembly = AssemblyHelper.GetLmDataAssembly();
            using (var input = assembly.GetManifestResourceStream(resourceName))
            {
                var reader = SmartSettingsReader.GetInstance();
                settings = reader.ReadContrastLevels(input);
            }

            if (settings != null && 0 < settings.Count)
            {
                var usageNames = settings.Select(l => l.Key.Usage).Distinct();
                this.ValidateUsageNames(typeof(SmartLaserSettingUsage), usageNames);
            }

            return settings;
        }
        #endregion

        #region LaserPowerLevel

        /// <summary>
        /// Builds seven entries, one per LaserPowerLevelRange value, each ratio computed from its
        /// key's level. This table is readonly and never reloaded.
        /// </summary>
        private System.Collections.Generic.IDictionary<LaserPowerLevelKey, LaserPowerLevelData> CreateLaserPowerLevels()
        {
            var dic = new System.Collections.Generic.Dictionary<LaserPowerLevelKey, LaserPowerLevelData>();
            foreach (var level in LaserPowerLevelRange.Values)
            {
                var key = LaserPowerLevelKey.GetKey(level);
                var data = new LaserPowerLevelData(key.LaserPowerLevel);

                dic.Add(key, data);
            }

            return dic;
        }
        #endregion

        #region Processing ContrastLevel

        /// <summary>
        /// Follows the same steps as CreateContrastLevels, using SmartSettingsForProcessing.xml and
        /// the SmartSettingUsageOptionsForProcessing enum.
        /// </summary>
        private IDictionary<ContrastLevelKey, ContrastLevelData> CreateProcessingLevels()
        {
            IDictionary<ContrastLevelKey, ContrastLevelData> settings = null;

            var resourceName = "LmData.SystemFiles.SmartSettingsForProcessing.xml";
            var assembly = AssemblyHelper.GetLmDataAssembly();
            using (var input = assembly.GetManifestResourceStream(resourceName))
            {
                var reader = SmartSettingsReader.GetInstance();
                settings = reader.ReadContrastLevels(input);
            }

            if (settings != null && 0 < settings.Count)
            {
                var usageNames = settings.Select(l => l.Key.Usage).Distinct();
                this.ValidateUsageNames(typeof(SmartSettingUsageOptionsForProcessing), usageNames);
            }

            return settings;
        }
        #endregion

        #region Common

        /// <summary>
        /// Checks each name against the enum's member names with exact, case-sensitive string
        /// equality, and throws on the first name not found.
        /// </summary>
        private void ValidateUsageNames(Type enumType, IEnumerable<string> usageNames)
        {
            var names = Enum.GetNames(enumType);
            foreach (var name in usageNames)
            {
                // find invalid usage name
                if (!names.Contains(name))
                {
                    throw new Exception(string.Format("Could not parse Smart setting(Usage): {0} to {1}", name, typeof(SmartSettingUsageOptionsForProcessing).ToString()));
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Not readonly, because the model-change handler replaces it along with processingLevels.
        /// The lookup methods copy the field into a local first, so a reload during a call does not
        /// swap the table midway.
        /// </summary>
        private IDictionary<ContrastLevelKey, ContrastLevelData> contrastLevels;

        private readonly System.Collections.Generic.IDictionary<LaserPowerLevelKey, LaserPowerLevelData> laserPowerLevels;


        private IDictionary<ContrastLevelKey, ContrastLevelData> processingLevels;

        private SharedEditingContext _refEditingContext;

        /// <summary>
        /// Empty until the first handled model change, so that first change always reloads.
        /// </summary>
        private string loadedModelName = string.Empty;

        /// <summary>
        /// Ignores senders other than the stored context and property names other than
        /// CurrentMachineModelName. Reloads both XML-based tables when no model has been loaded
        /// yet, or when the new name differs from loadedModelName under CompareOrdinalIgnoreCase,
        /// and then records the new name.
        /// </summary>
        private void OnSharedEditingContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var context = (sender as SharedEditingContext);
            if ((context == null) || (!ReferenceEquals(context, _refEditingContext)) || !e.PropertyName.CompareOrdinal("CurrentMachineModelName"))
            {
                return;
            }
            var nameofmodel = context.CurrentMachineModelName;
            if (string.IsNullOrEmpty(loadedModelName) || !loadedModelName.CompareOrdinalIgnoreCase(nameofmodel))
            {
                contrastLevels = CreateContrastLevels();
                processingLevels = CreateProcessingLevels();
                loadedModelName = nameofmodel;
            }
        }
    }
}
