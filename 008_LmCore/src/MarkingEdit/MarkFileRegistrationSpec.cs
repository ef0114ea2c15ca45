/*
 * Runs the checks that decide whether a marking file can be registered. It checks the file
 * extension, whether enough counters can be allocated, per-file count limits and cluster capacity.
 * Each capacity check creates a ClusterCapacityChecker over a FileManager and feeds it the pending
 * size changes. It then asks HasCapacity, and the using declaration disposes the checker
 * afterwards. The single instance keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.MarkingEdit
{
    public class MarkFileRegistrationSpec
    {
        #region Singleton

        private static MarkFileRegistrationSpec instance;
        private MarkFileRegistrationSpec()
        {
        }

        /// <summary>
        /// シングルトンインスタンスを、遅延生成および取得します。
        /// </summary>
        /// <returns>シングルトンインスタンス</returns>
        public static MarkFileRegistrationSpec GetInstance()
        {
            // 遅延生成
            instance ??= new MarkFileRegistrationSpec();

            return instance;
        }

        #endregion

        #region Validation

        public bool IsRegistrableFileExtension(
            string filePath,
            IEnumerable<NaviFileType> supportedTypes,
            out string errorMessage)
        {
            // An extension outside supportedTypes fails with E2001.
            if (!supportedTypes.IsValidExtension(filePath))
            {
                errorMessage = "E2001".GetErrorMessage();
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// カウンタ設定領域の採番可能数が不足していないかチェックします。
        /// </summary>
        public bool ValidateAllocatingCounterCount(
            MarkingFile markingFile,
            Func<uint> getAvailableCountNum,
            Func<int, uint> getUsedCountNum,
            out string errorMessage)
        {
            // Both delegates are required up front, even though the slot check below may skip
            // calling them.
            ThrowIf.Null(getAvailableCountNum, nameof(getAvailableCountNum));
            ThrowIf.Null(getUsedCountNum, nameof(getUsedCountNum));

            bool valid = true;

            // A null file or file info maps to -1. -1 and memory slots 160 to 229 skip the counter
            // check, and the delegates are then never called.
            var fileNo = markingFile?.FileInfo?.Fileno ?? -1;

            // メモリスロット（160～229）と外部記憶（-1）は設定しない。
            if (-1 != fileNo && (fileNo < 160 || 229 < fileNo))
            {
                // 登録可能なカウンタ数を取得
                uint availableNum = getAvailableCountNum();

                // 現在使用しているカウンタ数を取得
                uint usedNum = getUsedCountNum(fileNo);

                // Counters already in use at this file number are added to the available count
                // before comparing with the file's non-null counters. Example: 3 available plus 2
                // used is 5, which is less than 6 counters, so the check fails.
                if (availableNum + usedNum < (markingFile?.Counters?.Count(c => c != null) ?? 0))
                {
                    valid = false;
                }
            }

            if (valid)
            {
                errorMessage = string.Empty;
            }
            else
            {
                var countersName = SettingType.CounterTotal.GetDisplayName();
                var countMax = Constants.Default.CounterTotalCountMax;
                // The message names the counter-total setting and the maximum formatted with group
                // separators ("N0").
                errorMessage = StringHelper.GetErrorMessage("E2010", countersName, countMax.ToString("N0"));
            }

            return valid;
        }

        /// <summary>
        /// 各ファイルの個数制限オーバーの検証を行います。
        /// </summary>
        /// <param name="markingFile">取得インスタンス</param>
        /// <param name="errorMessage">オーバー時のエラーメッセージ</param>
        /// <returns>個数制限オーバーしていない場合はtrue,オーバーしている場合はfalse</returns>
        public bool ExceedsLimit(MarkingFile markingFile, out string errorMessage)
        {
            // A null marking file always passes.
            if (markingFile != null)
            {
                List<string> list = new List<string>();

                // Validate collects the names of the items over their limit. Format joins them
                // into the E2020 message.
                MarkingDataExistingCountValidationHelper.Validate(markingFile, false, ref list);

                if (0 < list.Count)
                {
                    var targetsName = MarkingDataExistingCountValidationHelper.Format(list);
                    errorMessage = StringHelper.GetErrorMessage("E2020", targetsName);
                    return false;
                }
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// クラスタの使用可能容量を超過していないか検証します。
        /// </summary>
        /// <param name="dstFileNo">
        ///     登録先番号
        ///     指定しない場合、markingFile.FileInfo.FileNo を登録先番号とみなし検証します。
        /// </param>
        public bool HasClusterCapacity(
            LaserMarker marker,
            MarkingFile markingFile,
            int? dstFileNo = null)
        {
            ThrowIf.Null(marker, nameof(marker));
            ThrowIf.Null(markingFile, nameof(markingFile));

            // A marker without a FileManager throws InvalidOperationException instead of returning
            // false.
            FileManager fileManager = marker.FileManager
                ?? throw new InvalidOperationException("関連するFileManagerがありません");

            // Without dstFileNo, the file's current number is treated as the destination.
            var fileNo = dstFileNo ?? markingFile.FileInfo.Fileno;
            var markingData = CommonFeatures.MarkingDataManager.MyRoot;

            // The marking file's size is applied at the destination number first, then the root's
            // common data, then the root file itself. Capacity is judged only after all three.
            using var checker = new ClusterCapacityChecker(fileManager);
            checker.ReflectMarkingFileSizeChange(markingFile, fileNo);
            checker.ReflectCommonFileSizeChange(markingData);
            checker.ReflectRootFileSizeChange();

            return checker.HasCapacity();
        }

        /// <summary>
        /// Takes a FileManager and explicit resource files, so only those resources are reflected
        /// instead of the root's common data.
        /// </summary>
        internal bool HasClusterCapacity(
            FileManager fileManager,
            MarkingFile markingFile,
            int dstFileNo,
            IEnumerable<ResourceFile> resourceFiles)
        {
            ThrowIf.Null(fileManager, nameof(fileManager));
            ThrowIf.Null(markingFile, nameof(markingFile));

            using var checker = new ClusterCapacityChecker(fileManager);
            checker.ReflectMarkingFileSizeChange(markingFile, dstFileNo);
            checker.ReflectResourceFileSizeChanges(resourceFiles);
            checker.ReflectRootFileSizeChange();

            return checker.HasCapacity();
        }

        /// <summary>
        /// クラスタの使用可能容量を超過していないか検証します。
        /// </summary>
        public bool HasClusterCapacity(
            LaserMarker marker,
            IEnumerable<Tuple<LmFileInfo, int>> pasteMap)
        {
            ThrowIf.Null(marker, nameof(marker));

            FileManager fileManager = marker.FileManager
                ?? throw new InvalidOperationException("関連するFileManagerがありません");

            using var checker = new ClusterCapacityChecker(fileManager);

            var reader = CommonFeatures.MarkingDataManager;
            // Each pasted file info is converted and its script updated before its size is
            // reflected at its target number. A file that fails to convert is still passed to the
            // checker as null.
            foreach (var tuple in pasteMap)
            {
                var fileInfo = tuple.Item1;
                var fileNo = tuple.Item2;

                var markingFile
                    = reader.ConvertToMarkingFile(fileInfo, false);

                if (markingFile != null)
                {
                    // Counter current values on the manager are synchronized before UpdateScript
                    // runs for the converted file.
                    reader.SyncCounterCurrentValues(
                        CounterCurrentValueSyncMode.None, null, null, false);
                    ScriptHelper.UpdateScript(markingFile);
                }

                checker.ReflectMarkingFileSizeChange(
                    markingFile, fileNo);
            }

            return checker.HasCapacity();
        }
        #endregion
    }
}
