/*
 * Holds the metadata of one backup data or image: spec, navi and file versions, comment, marker
 * name, creation time, file type, a control-host flag, and a string-keyed system-info dictionary.
 * The constructors chain from the parameterless one, which creates the dictionary, through file
 * type, versions and model name, up to filling the dictionary from SystemInfo and VersionInfo.
 * Typed values such as the model name, network type and Anybus enable flag live only in that
 * dictionary as strings and are parsed back when read. BackupInfoReader rebuilds the dictionary
 * row by row from OrderedSystemInfoKeys.
 */
using System;
using System.Collections.Generic;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Packaging
{
    using SystemInfo = MarkingData.SystemInfo;
    /// <summary>
    /// バックアップ データ/イメージ情報クラスです。
    /// </summary>
    internal class BackupInfo
    {
        #region Constructors

        internal BackupInfo()
        {
            // Every other constructor chains through here, so the readonly dictionary always
            // exists before any setter runs.
            _systemInfo = new Dictionary<string, string>();
        }

        internal BackupInfo(NaviFileType fileType, string modelName, NaviVersion naviVersion, SpecVersion specVersion)
            : this()
        {
            _fileType = fileType;

            // Null versions become empty strings, which matches the field defaults.
            _specVersion = specVersion?.ToString() ?? string.Empty;
            _naviVersion = naviVersion?.ToString() ?? string.Empty;
            // The model name has no field of its own; it is kept in the dictionary under the
            // model-type key, which is where GetModelName reads it.
            SetModelName(modelName);
        }

        internal BackupInfo(NaviFileType fileType, string modelName, NaviVersion naviVersion, SpecVersion specVersion, SystemInfo systemInfo, VersionInfo versionInfo, string markerName, bool isFromControlHost)
            : this(fileType, modelName, naviVersion, specVersion)
        {
            // This runs after the chained SetModelName and writes systemInfo.ModelType to the same
            // model-type key, so the modelName argument is replaced here.
            SetSystemInfo(systemInfo, versionInfo);
            SetIsCreatedFromControlHost(isFromControlHost);
            SetMarkerName(markerName);
        }

        #endregion

        #region Public Functions

        internal string GetSpecVersion()
        {
            return _specVersion;
        }

        internal void SetSpecVersion(string version)
        {
            // The value is stored as given; unlike the constructor, a null is not turned into an
            // empty string.
            _specVersion = version;
        }

        internal string GetNaviVersion()
        {
            return _naviVersion;
        }

        internal void SetNaviVersion(string version)
        {
            _naviVersion = version;
        }

        internal int GetFileVersion()
        {
            return _fileVersion;
        }

        internal void SetFileVersion(int version)
        {
            _fileVersion = version;
        }

        internal string GetComment()
        {
            return _comment;
        }

        internal void SetComment(string comment)
        {
            _comment = comment;
        }

        internal string GetMarkerName()
        {
            // Null is mapped to an empty string here as well as in the setter, so callers never
            // receive null.
            return _markerName ?? string.Empty;
        }

        internal void SetMarkerName(string markerName)
        {
            _markerName = markerName ?? string.Empty;
        }

        internal void SetMarkerName(SystemConfig systemConfig)
        {
            // The SystemConfig is read through SystemConfigInterpreter, and the result goes
            // through the string overload, so a null name is still stored as empty.
            ThrowIf.Null(systemConfig, nameof(systemConfig));

            SystemConfigInterpreter interpreter = new SystemConfigInterpreter(systemConfig);
            string name = interpreter.GetMarkerName();
            SetMarkerName(name);
        }

        internal NaviFileType GetFileType()
        {
            return _fileType;
        }

        internal void SetFileType(NaviFileType fileType)
        {
            _fileType = fileType;
        }

        internal DateTime? GetCreationTime()
        {
            return _creationTime;
        }

        internal void SetCreationTime(DateTime? dt)
        {
            _creationTime = dt;
        }

        /// <summary>
        /// A missing key and a stored null both give an empty string. A null key makes
        /// Dictionary.ContainsKey throw ArgumentNullException.
        /// </summary>
        internal string GetSystemInfo(string key)
        {
            if (!_systemInfo.ContainsKey(key))
            {
                return string.Empty;
            }

            return _systemInfo[key] ?? string.Empty;
        }

        internal IDictionary<string, string> GetSystemInfo()
        {
            // Returns a new dictionary, so changes the caller makes do not reach this instance.
            Dictionary<string, string> copy = new Dictionary<string, string>();
            foreach (var kvp in _systemInfo)
            {
                copy[kvp.Key] = kvp.Value;
            }
            return copy;
        }

        internal void SetSystemInfo(SystemConfig systemConfig)
        {
            ThrowIf.Null(systemConfig, nameof(systemConfig));

            // Clears the dictionary first, so keys this path does not write are dropped, such as a
            // model name set earlier by SetModelName. The two empty info objects are then filled
            // by the interpreter.
            _systemInfo.Clear();
            SystemInfo systemInfo = new SystemInfo(null);
            VersionInfo versionInfo = new VersionInfo(null);

            SystemConfigInterpreter interpreter = new SystemConfigInterpreter(systemConfig);
            interpreter.TakeSystemInfo(systemInfo, versionInfo);
            SetSystemInfo(systemInfo, versionInfo);
        }

        internal void SetSystemInfo(IDictionary<string, string> keyValues)
        {
            ThrowIf.Null(keyValues, nameof(keyValues));

            // Replaces the whole contents with the given pairs. Null values are kept and later
            // read back as empty strings.
            _systemInfo.Clear();
            foreach (var kvp in keyValues)
            {
                _systemInfo[kvp.Key] = kvp.Value;
            }
        }

        /// <summary>
        /// Writes all sixteen keys listed in OrderedSystemInfoKeys without clearing first, so any
        /// other keys already present survive. The main, head and L-unit versions come from
        /// versionInfo, and the rest come from systemInfo.
        /// </summary>
        private void SetSystemInfo(SystemInfo systemInfo, VersionInfo versionInfo)
        {
            ThrowIf.Null(systemInfo, nameof(systemInfo));
            ThrowIf.Null(versionInfo, nameof(versionInfo));

            _systemInfo[BackupFileSpec.BackupInfoModelTypeKey] = systemInfo.ModelType;

            _systemInfo[BackupFileSpec.BackupInfoMainModelTypeKey] = systemInfo.MainModelType;
            _systemInfo[BackupFileSpec.BackupInfoMainSerialKey] = systemInfo.MainSerial;
            _systemInfo[BackupFileSpec.BackupInfoMainLotKey] = systemInfo.MainLot;
            _systemInfo[BackupFileSpec.BackupInfoMainVersionKey] = versionInfo.MainFpgaVer;

            _systemInfo[BackupFileSpec.BackupInfoHeadModelTypeKey] = systemInfo.HeadModelType;
            _systemInfo[BackupFileSpec.BackupInfoHeadSerialKey] = systemInfo.HeadSerial;
            _systemInfo[BackupFileSpec.BackupInfoHeadLotKey] = systemInfo.HeadLot;
            _systemInfo[BackupFileSpec.BackupInfoHeadVersionKey] = versionInfo.HeadFpgaVer;

            _systemInfo[BackupFileSpec.BackupInfoPotVersionKey] = versionInfo.POTVer;

            _systemInfo[BackupFileSpec.BackupInfoLunitModelTypeKey] = systemInfo.OscillatorModelType;
            _systemInfo[BackupFileSpec.BackupInfoLunitSerialKey] = systemInfo.OscillatorUnitSerial;
            _systemInfo[BackupFileSpec.BackupInfoLunitLotKey] = systemInfo.OscillatorUnitLot;
            _systemInfo[BackupFileSpec.BackupInfoLunitVersionKey] = versionInfo.OscillatorUnitVersion;

            // These two are stored as strings and parsed back by GetAnybusEnable and
            // GetNetworkType.
            SetAnybusEnable(systemInfo.OptionalNetwork);
            SetNetworkType(systemInfo.NetworkType);
        }

        internal string GetShortMainVersion()
        {
            string ver = GetSystemInfo(BackupFileSpec.BackupInfoMainVersionKey);
            // The stored main version has its build part trimmed by VersionFormatter.
            // BackupInfoReader passes this result to IsCreatedFromControlHost. A missing key
            // yields an empty string.
            return VersionFormatter.GetInstance().TrimBuildVersion(ver);
        }

        #endregion

        #region MarkingDataGeneration

        internal string GetModelName()
        {
            return GetSystemInfo(BackupFileSpec.BackupInfoModelTypeKey);
        }

        internal void SetModelName(string name)
        {
            _systemInfo[BackupFileSpec.BackupInfoModelTypeKey] = name ?? string.Empty;
        }

        internal int? GetAnybusEnable()
        {
            // The result is null when the value is missing, empty or not an integer. For example,
            // "1" gives 1, while "" and "abc" both give null.
            string enable = GetSystemInfo(BackupFileSpec.BackupInfoAnybusEnableKey);
            int? ret = null;
            int val;
            if ((!string.IsNullOrEmpty(enable)) && (int.TryParse(enable, out val)))
            {
                ret = val;
            }
            return ret;
        }

        private void SetAnybusEnable(int? enable)
        {
            // Null is stored as an empty string, which GetAnybusEnable maps back to null, so the
            // round trip keeps the distinction.
            string val = string.Empty;
            if (enable != null)
            {
                val = (enable.Value).ToString();
            }
            _systemInfo[BackupFileSpec.BackupInfoAnybusEnableKey] = val;
        }

        internal int GetNetworkType()
        {
            // Falls back to 0 when the value is missing or unparsable, so an absent entry cannot
            // be told apart from a stored 0.
            string typeStr = GetSystemInfo(BackupFileSpec.BackupInfoNetworkTypeKey);
            int type = 0;
            int val;
            if ((!string.IsNullOrEmpty(typeStr)) && (int.TryParse(typeStr, out val)))
            {
                type = val;
            }
            return type;
        }

        private void SetNetworkType(int type)
        {
            _systemInfo[BackupFileSpec.BackupInfoNetworkTypeKey] = type.ToString();
        }

        internal bool GetIsCreatedFromControlHost()
        {
            return _isCreatedFromControlHost;
        }

        internal void SetIsCreatedFromControlHost(bool isFromControlHost)
        {
            _isCreatedFromControlHost = isFromControlHost;
        }

        #endregion

        #region Fields

        private int _fileVersion = 0;

        private string _specVersion = string.Empty;

        private string _naviVersion = string.Empty;

        private DateTime? _creationTime = null;

        /// <summary>
        /// -1 is the unset file type. BackupInfoReader uses the same value when no file extension
        /// matches.
        /// </summary>
        private NaviFileType _fileType = (NaviFileType)(-1);

        private string _comment = string.Empty;

        /// <summary>
        /// The reference never changes; only the contents are replaced by the SetSystemInfo
        /// overloads and SetModelName.
        /// </summary>
        private readonly IDictionary<string, string> _systemInfo;

        private bool _isCreatedFromControlHost = false;

        private string _markerName = string.Empty;

        #endregion

        /// <summary>
        /// The fixed set and order of system-info keys. BackupInfoReader looks up exactly these
        /// keys, so a key left out here is not read from a file.
        /// </summary>
        internal static readonly string[] OrderedSystemInfoKeys = {
BackupFileSpec.BackupInfoModelTypeKey,
BackupFileSpec.BackupInfoMainModelTypeKey,
BackupFileSpec.BackupInfoHeadModelTypeKey,
BackupFileSpec.BackupInfoMainSerialKey,
BackupFileSpec.BackupInfoHeadSerialKey,
BackupFileSpec.BackupInfoMainLotKey,
BackupFileSpec.BackupInfoHeadLotKey,
BackupFileSpec.BackupInfoMainVersionKey,
BackupFileSpec.BackupInfoHeadVersionKey,
BackupFileSpec.BackupInfoPotVersionKey,
BackupFileSpec.BackupInfoLunitModelTypeKey,
BackupFileSpec.BackupInfoLunitSerialKey,
BackupFileSpec.BackupInfoLunitLotKey,
BackupFileSpec.BackupInfoLunitVersionKey,
BackupFileSpec.BackupInfoAnybusEnableKey,
BackupFileSpec.BackupInfoNetworkTypeKey,
};
    }
}
