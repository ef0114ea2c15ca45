/*
 * Declares the provider and validator contracts used to obtain decoded text, environment defaults,
 * function-character interpretation, function limits, count and ID checks, resource files and
 * volatile memory values. None of these interfaces references another, so each can be supplied on
 * its own; they share only the marking-data and settings types they pass around. Most environment
 * getters return nullable values, which leaves callers to choose a fallback when an implementation
 * has no setting.
 */
using System;
using System.Collections.Generic;

using LmCore.Session;
using LmCore.MarkingData;


namespace LmCore.Utility
{
    #region DecodedDataProvider Interface

    public interface IDecodedDataProvider
    {
        string GetDecodedData(MarkingDataBase target, string source);
    }

    #endregion // IDecodedDataProvider Interface

    #region EnvironmentSetting Provider

    public interface IEnvironmentSettingProvider
    {
        /// <summary>
        /// A null result means the implementation supplies no value; the nullable types keep that
        /// case apart from a real value such as zero or false.
        /// </summary>
        EastAsianFontOptions? GetDefaultEastAsianFont();

        int? GetDefaultTextFontNumber();

        int? GetDefaultHumanReadableFontNumber();

        ASCIICode5C? GetASCIICode5COption();

        ASCIICode60? GetASCIICode60Option();

        ASCIICode7E? GetASCIICode7EOption();

        bool? GetAdjustCharacterWidth();

        bool? GetUnspecifiedLogoFileWarning();

        bool? GetIsEnableDXFPathCheck();

        bool? GetIsEnableWarningNoMarkingData();

        bool? GetIsDisableTriggerDistance();

        PlatformCompatibleMode? GetPlatformCompatibleMode();

        EnvironmentSysOffsetSetting GetSystemOffsetSetting();

        SystemInfo GetSystemInfo();
    }

    #endregion // EnvironmentSetting Provider

    #region FuncCharInterpretation Provider

    public interface IFuncCharInterpretationProvider
    {
        FuncCharInterpretedResults InterpretFuncChar(string text);
    }

    #endregion // FuncCharInterpretation Provider

    #region FunctionLimitChecker Interface



    /// <summary>
    /// Extends ICloneable, so callers can ask for a copy of a checker; DetermineIsLimited answers
    /// for one FunctionLimitKeys entry at a time.
    /// </summary>
    public interface IFunctionLimitChecker : ICloneable
    {
        string ModelName { get; }
        MachineParameters MachineParams { get; }
        ComponentVersion HostVersion { get; }
        SystemReserveSetting SysReserve { get; }
        void SyncSysReserve(EnvironmentSetting parent);

        bool DetermineIsLimited(FunctionLimitKeys key);
    }

    #endregion // IFunctionLimitChecker Interface

    #region MarkingData Count Validator

    /// <summary>
    /// Returns nothing, so an implementation has to signal a rejected addition by some other means,
    /// unlike the existing-count check below, which returns its findings as strings.
    /// </summary>
    public interface IMarkingDataAddingCountValidator
    {
        void ValidateAddingCount(MarkingDataBase addingTarget, IEnumerable<MarkingDataBase> addingChildren, object context);
    }

    public interface IMarkingDataExistingCountValidator
    {
        IEnumerable<string> ValidateExistingCount(MarkingDataBase validationTarget, object context);
    }

    #endregion // MarkingData Count Validator

    #region MarkingData Id Validator

    public interface IMarkingDataIdValidator
    {
        /// <summary>
        /// Two styles of the same check: IsValidIds reports through a bool and an out message,
        /// while the ValidateIds overloads return nothing; the generic overload limits T to
        /// IAutoNumberingSupported and takes explicit IDs.
        /// </summary>
        bool IsValidIds(MarkingDataBase numberingOwner, out string errorMessage);
        void ValidateIds(MarkingDataBase numberingOwner);
        void ValidateIds<T>(MarkingDataBase numberingOwner, IEnumerable<int> targetIds)
            where T : IAutoNumberingSupported;
    }

    #endregion // MarkingData Id Validator

    #region ResourceFile Provider

    /// <summary>
    /// The values jump from 3 to 5, so casting the integer 4 to this enum gives a value with no
    /// named member.
    /// </summary>
    public enum VecConvertBehavior
    {
        /// <summary>
        /// 条件分岐でベクトル化変換を行います。初回はすんなり開けないので、遅いです。
        /// </summary>
        Default = 0,

        /// <summary>
        /// ベクトル化変換を行います。
        /// </summary>
        Fixed = 1,

        /// <summary>
        /// ベクトル化拡張符号ファイルのみを開きます。
        /// </summary>
        VecOnly = 2,

        /// <summary>Converts to a VEC file.</summary>
        ConvertToVEC = 3,

        /// <summary>Checks the symmetry kind.</summary>
        CheckSymmetryKind = 5,
    }

    public interface IResourceFileProvider
    {
        ResourceFile GetFontResource(string key);

        ResourceFile GetLogoResource(string key);

        VecConvertParameter GetCachedVecConvertParameter(string key);

        void ClearCachedVecConvertParameter(string key);

        void ClearAllCachedVecConvertParameters();
    }

    public interface IResourceFileConverter
    {
        bool HasIntermediateData(string path);

        void ExtractOriginalFile(string inputPath, string outputPath, DateTime dateModified, bool skipIfExist);
    }

    #endregion // ResourceFile Provider

    #region VolatileMemory Provider

    internal interface IVolatileMemoryDataProvider
    {
        string[] GetSerialData();

        CounterCurrentValueList GetCounterCurrentValues();
    }

    #endregion // VolatileMemory Provider
}
