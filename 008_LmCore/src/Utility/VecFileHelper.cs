/*
 * Reports vector resource files whose scale differs from the machine's scale, and rewrites a
 * file's scale for a legacy model. FindUnfixedVecFileNames validates each VecFile resource and
 * compares its scale with the machine parameters, while NeedToChangeVecScale decides whether a
 * single file needs rewriting. ChangeVecScale moves the file aside, has TryChangeVecScale write
 * the rescaled data back to the original path, restores the file if that fails, and keeps its
 * last-write time.
 */
using LmCore.Conversion;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmVect;
using LmVect.LogoConv;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// ベクトルファイルに関するユーティリティクラスです。
    /// </summary>
    public class VecFileHelper
    {
        /// <summary>
        /// ベクトスケール値が異なるVEC/VECEXファイル名一覧を取得する。
        /// </summary>
        /// <param name="resourceFiles">リソースデータ。</param>
        /// <param name="isCancelFunc">処理中止フラグ取得処理。</param>
        /// <returns>ベクトスケール値が異なるVEC/VECEXファイル名一覧。</returns>
        /// <exception cref="LaserMarkerException">
        /// 歴史的経緯により不正なデータ(vec)のスケールを読み取った際に発生します。
        /// </exception>
        public static IEnumerable<string> FindUnfixedVecFileNames(IEnumerable<ResourceFile> resourceFiles, Func<bool> isCancelFunc = null)
        {
            // A null resourceFiles becomes an empty sequence, which yields an empty list. Only
            // resources typed as VecFile are checked.
            IEnumerable<ResourceFile> files = resourceFiles?.Where(f => LmFileType.VecFile == f.FileType)
                                                        ?? Enumerable.Empty<ResourceFile>();

            var cancelled = false;
            var unfixedFileNames = new List<string>();
            var machineParameters = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>().GetCurrentMachineParameters();
            foreach (var file in files)
            {
                // Cancellation is checked before each file, so names gathered before the cancel
                // are discarded.
                if (isCancelFunc != null && isCancelFunc())
                {
                    cancelled = true;
                    break;
                }

                // One invalid file throws a critical E653 error and stops the scan, so no partial
                // list is returned.
                if (!VecFileHelper.ValidateVecFile(file.Filepath, out var vecScale))
                {
                    throw new LaserMarkerException("E653", LaserMarkerException.ErrorType.Critical);
                }

                // Files are reported only when the machine has IsEnableVecScale off and the scales
                // differ after IsSameVecScale treats zero as 100000.
                if (!machineParameters.IsEnableVecScale && !IsSameVecScale(machineParameters.VecScale, vecScale))
                {
                    unfixedFileNames.Add(file.Filename);
                }
            }

            if (cancelled)
            {
                // Returning null lets callers tell a cancelled scan from an empty list, which
                // means no file differs.
                return null;
            }

            return unfixedFileNames;
        }

        /// <summary>
        /// VEC/VECEXファイル情報のバリデートを実施し、ベクトルスケール値を取得する。
        /// </summary>
        /// <param name="path">VEC/VECEXファイル情報。</param>
        /// <param name="vecScale">ベクトルスケール値。</param>
        /// <returns>バリデートエラーがあった場合に偽。</returns>
        public static bool ValidateVecFile(string path, out uint vecScale)
        {
            var vacFile = new VecFile(path);
            // The scale is read before validation, so the out value is set even when the method
            // returns false.
            vecScale = vacFile.Scale;

            return vacFile.IsValidFile();
        }

        /// <summary>
        /// ベクトルスケール値を比較する。
        /// </summary>
        /// <param name="scale1">装置パラメータの値。</param>
        /// <param name="scale2">VEC/VECEXファイルの値。</param>
        /// <returns>ベクトルスケールが等しい場合に真。</returns>
        private static bool IsSameVecScale(uint scale1, uint scale2)
        {
            // Zero is mapped to 100000 on both sides. For example, machine 0 and file 100000
            // compare equal, but machine 0 and file 50000 do not.
            scale1 = (scale1 == 0) ? 100000 : scale1;
            scale2 = (scale2 == 0) ? 100000 : scale2;

            return scale1 == scale2;
        }

        /// <summary>
        /// VEC/VECEXファイルのベクトスケール値を変換すべきか確認する。
        /// </summary>
        /// <param name="path">VEC/VECEXのファイルパス。</param>
        /// <param name="machineParameters">装置パラメータデータ。</param>
        /// <returns>VEC/VECEXファイルのベクトスケール値を変換すべき場合に真。</returns>
        public static bool NeedToChangeVecScale(string path, MachineParameters machineParameters)
        {
            // This is the opposite condition from FindUnfixedVecFileNames. With the flag on, only
            // a file whose stored scale is 0 needs changing.
            if (!machineParameters.IsEnableVecScale)
            {
                return false;
            }

            var vacFile = new VecFile(path);
            return vacFile.Scale == 0;
        }

        /// <summary>
        /// VEC/VECEXファイルのベクトルスケール値を変更する。
        /// </summary>
        /// <param name="legacyModelName">レガシーモデル名。</param>
        /// <param name="path">VEC/VECEXファイルのパス。</param>
        /// <returns>エラーが発生しなかった場合に真。</returns>
        public static bool ChangeVecScale(string legacyModelName, string path)
        {
            // An empty model name leaves the file untouched and is reported as success.
            if (string.IsNullOrEmpty(legacyModelName))
            {
                return true;
            }

            // The timestamp is read before the rename so it can be reapplied to the rewritten
            // file.
            DateTime timeStamp = WinFileSystemHelper.GetLastWriteTime(path);

            // The original is renamed to path.tmp and read from there, while the new data is
            // written to the original path. File.Move throws if path.tmp already exists.
            var path2 = path + ".tmp";
            File.Move(path, path2);
            var vacFile = new VecFile(path2);
            var scale = ConversionUtil.GetInstance().GetCompatibleVecScale(legacyModelName);

            var isChanged = TryChangeVecScale(vacFile, path, scale);
            if (!isChanged)
            {
                // On failure the original file is put back at its original path.
                if (File.Exists(path))
                {
                    // File.Move does not overwrite, so any partial output at path must be removed
                    // before the original is moved back.
                    File.Delete(path);
                }
                File.Move(path2, path);
            }
            // The saved time is reapplied whether the change succeeded or was rolled back.
            File.SetLastWriteTime(path, timeStamp);

            return isChanged;
        }

        /// <summary>
        /// VEC/VECEXファイルのベクトルスケール値の変更を試行する。
        /// </summary>
        /// <param name="vacFile">変更されるベクトルファイル。</param>
        /// <param name="path">保存されるファイルのパス。</param>
        /// <param name="scale">ベクトルスケール値。</param>
        /// <returns>ベクトルスケール値を変更できた場合に真。</returns>
        public static bool TryChangeVecScale(VecFile vacFile, string path, uint scale)
        {
            if (vacFile == null)
            {
                return false;
            }

            try
            {
                // Any exception from the write is turned into a false result.
                vacFile.UpdateScaleInfo(path, scale);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
