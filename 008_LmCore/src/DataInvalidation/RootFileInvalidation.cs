/*
 * Applies function-limit restrictions to a root file before it is converted, changing or removing
 * any setting or resource file whose feature is limited and recording a conversion message for
 * each change through the base class's Add. InternalInvalidate is the entry point and hands each
 * part of the root file to its own handler: the flying option, the Lookup list, the lot settings
 * and then the resource files. Each handler asks IsLimited for its feature key and does nothing
 * when that feature is not limited. Resource-file handling also depends on the behavior flags
 * passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using LmVect;
using LmVect.LogoConv;

namespace LmCore.DataInvalidation
{
    /// <summary>
    /// ルートファイル ファイル制限保護を表すオブジェクトを実装します。
    /// </summary>
    internal class RootFileInvalidation : MarkingDataInvalidation<RootFile>
    {
        /// <summary>
        /// Flags set once in the constructor; they decide whether limited resource files are
        /// removed and whether intermediate data size is checked.
        /// </summary>
        private readonly RootFileInvalidateBehavior _behavior;

        /// <summary>
        /// <see cref="RootFileInvalidation"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="behavior">ルートファイルに対する動作</param>
        internal RootFileInvalidation(
            IFunctionLimitChecker funcLimChecker,
            RootFileInvalidateBehavior behavior)
            : base(funcLimChecker)
            => _behavior = behavior;

        /// <inheritdoc/>
        protected override void InternalInvalidate(RootFile rootFile)
        {
            // A null root file throws, whereas each null sub-setting below is skipped by its own
            // handler.
            ThrowIf.Null(rootFile, nameof(rootFile));

            InvalidateFlyingSetting(rootFile.FlyingSetting);
            InvalidateLookupListSetting(rootFile.LookupListSetting);
            // OfType keeps only FunctionLotSetting entries, and a null Settings collection passes
            // null on, which InvalidateLotSettings treats as empty.
            InvalidateLotSettings(rootFile.Settings?.OfType<FunctionLotSetting>());
            InvalidateResourceFiles(rootFile);
        }

        #region CommonFlyingSetting

        /// <summary>
        /// 飛越オプションに対する機能制限保護を行います。
        /// </summary>
        private void InvalidateFlyingSetting(CommonFlyingSetting target)
        {
            if (target == null)
                return;

            // The two limits are checked independently, so one setting can have both its mode and
            // its delay distance changed.
            if (IsLimited(FunctionLimitKeys.FLK_FLYING)) {
                InvalidateFlyingMode(target);
            }

            if (IsLimited(FunctionLimitKeys.FLK_NEGATIVE_TRIGGER_DISTANCE)) {
                InvalidateNegativeDelayDistance(target);
            }
        }

        /// <summary>
        /// 飛越オプションの飛越モードをデフォルト値に変更し制限保護メッセージを記録します。
        /// </summary>
        /// <param name="target">飛越オプション</param>
        private void InvalidateFlyingMode(CommonFlyingSetting target)
        {
            // A mode that is already STILL needs no change and records no message.
            if (target == null || target.Mode == FlyingModeOptions.STILL)
                return;

            target.Mode = FlyingModeOptions.STILL;

            // The message target name joins the setting type's display name with the property's
            // display name.
            var settingName = target.GetType().ToDisplayName();
            var propName = PropertyNameHelper.GetDisplayName(() => target.Mode);
            var targetName = JoinNames(settingName, propName);

            this.Add(
                FileConversionMessage.GroupKind.CommonSettings,
                targetName,
                FileConversionMessage.FileConversionKind.CHANGE);
        }

        /// <summary>
        /// 飛越オプションの飛越遅延距離がマイナスならデフォルト値に変更し制限保護メッセージを記録します。
        /// </summary>
        /// <param name="target">飛越オプション</param>
        private void InvalidateNegativeDelayDistance(CommonFlyingSetting target)
        {
            // A null target reads as 0 and returns here, as does 0 itself; only a strictly
            // negative distance, for example -5, goes on to be replaced.
            if ((target?.DelayDistance ?? 0) >= 0)
                return;

            // The negative distance is overwritten with 30000, and the change is recorded under
            // CommonSettings as CHANGE.
            target.DelayDistance = 30000;

            var settingName = target.GetType().ToDisplayName();
            var propName = PropertyNameHelper.GetDisplayName(() => target.DelayDistance);
            var targetName = JoinNames(settingName, propName);

            this.Add(
                FileConversionMessage.GroupKind.CommonSettings,
                targetName,
                FileConversionMessage.FileConversionKind.CHANGE);
        }
        #endregion

        #region LookupListSetting

        /// <summary>
        /// Lookupリストオプションに対する機能制限保護を行います。
        /// </summary>
        private void InvalidateLookupListSetting(LookupListSetting target)
        {
            if (target == null)
                return;

            if (IsLimited(FunctionLimitKeys.FLK_FEATURE_V1300_1)) {
                InvalidateLookupListText(target);
            }
        }

        /// <summary>
        /// Lookupリストの行データと書き換えマークデータを削除し制限保護メッセージを記録します。
        /// </summary>
        /// <param name="target">Lookupリストオプション</param>
        private void InvalidateLookupListText(LookupListSetting target)
        {
            // An empty list is left alone and records no message, so a message appears only when
            // something was actually cleared.
            if (target == null || target.IsEmpty)
                return;

            target.Clear();
            var targetName = JoinNames(Resources.RES_LookupList);

            this.Add(
                FileConversionMessage.GroupKind.CommonSettings,
                targetName,
                FileConversionMessage.FileConversionKind.CHANGE);
        }

        #endregion

        #region FunctionLotSetting

        /// <summary>
        /// ロットオプション設定に対する機能制限保護を行います。
        /// </summary>
        private void InvalidateLotSettings(IEnumerable<FunctionLotSetting> targets)
        {
            // The limit is checked once before the loop; when it is not limited, the loop still
            // enumerates but changes nothing.
            var existsWeekUnit = IsLimited(FunctionLimitKeys.FLK_FEATURE_V1301_1);
            // A null sequence is treated as empty.
            foreach (var t in targets ?? Enumerable.Empty<FunctionLotSetting>()) {
                if (existsWeekUnit) {
                    InvalidateWeekBasedYear(t);
                }
            }
        }

        /// <summary>
        /// 対象のロット ユニットの種類が曜日桁1 (暦年下2) ならデフォルト値に変更し制限保護メッセージを記録します。
        /// </summary>
        private void InvalidateWeekBasedYear(FunctionLotSetting target)
        {
            // Elements produced by OfType are never null, so this guard does not fire for the
            // sequence built in InternalInvalidate.
            ThrowIf.Null(target, nameof(target));
            // Only the WEEK_BASED_YEAR unit is limited; every other unit is kept unchanged.
            if (target.Unit != LotUnitType.WEEK_BASED_YEAR)
                return;

            target.Unit = LotUnitType.SecondDigitYear;
            // The message name is built from AppendID's result for this setting joined with the
            // lot unit's resource name.
            var settingID = AppendID(target);
            var unitName = Resources.LotUnitName;
            var targetName = JoinNames(settingID, unitName);

            this.Add(
                FileConversionMessage.GroupKind.CommonSettings,
                targetName,
                FileConversionMessage.FileConversionKind.CHANGE);
        }
        #endregion

        #region ResourceFile

        /// <summary>
        /// 外字書体と指定した機能制限に準じたリソースファイルを削除し制限保護メッセージを記録します。
        /// </summary>
        private void InvalidateResourceFiles(RootFile rootFile)
        {
            ThrowIf.Null(rootFile, nameof(rootFile));

            var enabledRmResource = this._behavior.HasFlag(RootFileInvalidateBehavior.RemoveResourceFiles);
            // Because of the short-circuit, the limit keys are queried only when the removal flag
            // is set.
            var existsEncryptData = enabledRmResource && IsLimited(FunctionLimitKeys.EncryptData);
            var existsCommentFormat = enabledRmResource && IsLimited(FunctionLimitKeys.CommentFormat);
            var existsGaijiFont = enabledRmResource && IsLimited(FunctionLimitKeys.GaijiFont);

            var enabledIDS = this._behavior.HasFlag(RootFileInvalidateBehavior.ResolveIntermediateDataSize);
            // Size checking requires both the ResolveIntermediateDataSize flag and a limited
            // MarkPosKeyMoveDir.
            var existsMarkPosKeyMoveDir = enabledIDS && IsLimited(FunctionLimitKeys.MarkPosKeyMoveDir);

            // ToArray copies the resources into a new array, so removals made while looping do not
            // alter the sequence being iterated.
            var resources = rootFile.ResourceFiles?.ToArray();
            if (resources == null)
                return;

            foreach (var resource in resources) {
                var fileType = resource.FileType;
                switch (fileType) {
                    case LmFileType.FontFile:
                        // A font is removed only when the gaiji limit applies and
                        // FontSlot.IsGbFont accepts its key; other fonts are kept.
                        if (!existsGaijiFont || !FontSlot.IsGbFont(resource.Key))
                            continue;

                        RemoveResourceFile(
                            FileConversionMessage.GroupKind.FontFile,
                            rootFile,
                            resource);
                        continue;
                    case LmFileType.DxfFile:
                    case LmFileType.HpglFile:
                    case LmFileType.BmpFile:
                    case LmFileType.JpegFile:
                        // The comment-format limit takes precedence: a logo file removed here is
                        // never size-checked.
                        if (existsCommentFormat) {
                            RemoveResourceFile(
                                FileConversionMessage.GroupKind.LogoFile,
                                rootFile,
                                resource);
                            continue;
                        }

                        // Without the size-check condition, the logo file is kept as it is.
                        if (existsMarkPosKeyMoveDir == false)
                            continue;

                        ResolveIntermediateDataSize(rootFile, resource);
                        continue;
                    case LmFileType.SecretData:
                        if (!existsEncryptData)
                            continue;
                        // SecretData is the only case that breaks out of the switch, so it alone
                        // reaches the shared removal below; every other case has already
                        // continued.
                        break;
                    default:
                        continue;
                }

                // Reached only for SecretData files when the EncryptData limit applies.
                RemoveResourceFile(
                    FileConversionMessage.GroupKind.LogoFile,
                    rootFile,
                    resource);
            }
        }

        /// <summary>
        /// ルートファイルからファイルを削除し制限保護メッセージを記録します。
        /// </summary>
        private void RemoveResourceFile(
            FileConversionMessage.GroupKind kind,
            RootFile rootFile,
            ResourceFile resourceFile)
        {
            rootFile.RemoveResource(resourceFile, true);
            // The message names the removed file by its Filename with kind NONE, unlike the CHANGE
            // kind used when a setting is modified.
            this.Add(
                kind,
                resourceFile.Filename,
                FileConversionMessage.FileConversionKind.NONE);
        }

        /// <summary>
        /// 中間データのサイズ制限を解決します。
        /// </summary>
        private void ResolveIntermediateDataSize(
            RootFile rootFile,
            ResourceFile resourceFile)
        {
            // File types without intermediate data support are kept without being read.
            if (resourceFile.FileType.IsIntermediateDataSupportedType() == false)
                return;

            var targetFile = resourceFile.InnerFilepath;
            // Read-only and hidden attributes are cleared on the inner file before it is read.
            WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(targetFile);

            var d = VecExFile.GetDecomposer();
            var draData = d.GetDraData(targetFile);
            // When no data is returned, the file is kept.
            if (draData == null)
                return;

            // Only data whose length exceeds the legacy size limit causes removal; smaller data
            // leaves the file in place.
            if (VectorEngineUtility.ExceedsLegacyDraDataSizeLimit(draData.Length) == false)
                return;

            // An oversized file is removed and recorded under the LogoFile group, as with the
            // other logo removals.
            RemoveResourceFile(
                FileConversionMessage.GroupKind.LogoFile,
                rootFile,
                resourceFile);
        }
        #endregion
    }
}
