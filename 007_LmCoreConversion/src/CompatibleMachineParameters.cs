/*
 * Provides per-model machine parameters for compatibility conversion from one shared master INI
 * data set. The constructor loads the model list and master data from the derived class and strips
 * the master data down to its HeadType and LaserType sections. For a requested model,
 * GetParameters keeps only the head and laser sections whose numeric suffix matches that model and
 * renames them to plain HeadType and LaserType, so callers can read fixed section names. The
 * latest result is held in a single-entry cache, and the vector scales derived from it are cached
 * per model name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Conversion.Utilities;

namespace LmCore.Conversion
{
    /// <summary>
    /// 下位互換向けのマシン情報クラスの基底を表す。
    /// </summary>
    abstract class CompatibleMachineParameters
    {
        private readonly IniFileData _masterData;
        private readonly IEnumerable<CompatibleMachineInfo> _machineInfos;
        /// <summary>
        /// Single-entry cache of the last model's filtered parameters, replaced whenever
        /// GetParameters(string) asks for a different model.
        /// </summary>
        private Tuple<CompatibleMachineInfo, IniFileData> _currentSpecificData;
        /// <summary>
        /// Created on first use by GetCompatibleVecScale; it maps each model name to its computed
        /// scale.
        /// </summary>
        private Dictionary<string, uint> _cachedVecScales;

        /// <summary>
        /// マスターデータを取得する。
        /// </summary>
        /// <returns>マスターデータ。</returns>
        protected abstract IniFileData ReadMasterData();

        /// <summary>
        /// IMachineParametersの各デバイス情報をCompatibleMachineInfoに変換して返す。
        /// </summary>
        /// <returns>CompatibleMachineInfoのインスタンス。</returns>
        protected abstract IEnumerable<CompatibleMachineInfo> InitializeModels();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="masterData">マスターデータ。</param>
        protected CompatibleMachineParameters(IniFileData masterData)
        {
            // InitializeModels and ReadMasterData run from this base constructor, before any
            // derived constructor body, so overrides cannot rely on state that body sets. A null
            // model list becomes empty, and ReadMasterData is called only when no master data was
            // passed in.
            _machineInfos = this.InitializeModels() ?? Enumerable.Empty<CompatibleMachineInfo>();

            var m = masterData ?? this.ReadMasterData();
            _masterData = this.WashMasterData(m);
        }

        /// <summary>
        /// 互換機種名の一覧を取得する。
        /// </summary>
        /// <returns>機種名の配列。</returns>
        internal IEnumerable<string> GetModelNames()
        {
            // Models not marked compatible are left out; ToArray returns a snapshot rather than a
            // lazy query.
            return _machineInfos.Where(m => m.IsCompatible).Select(m => m.ModelName).ToArray();
        }

        /// <summary>
        /// 指定した機種のパラメータを取得する。
        /// </summary>
        /// <param name="modelName">機種名。</param>
        /// <returns>パラメータ。</returns>
        internal IniFileData GetParameters(string modelName)
        {
            var info = this.GetMachineInfo(modelName);
            if (info == null)
            {
                throw new ArgumentException("not found", "modelName");
            }

            // Passing true stores the result, so repeated calls for the same model return the same
            // IniFileData instance.
            return this.GetParameters(info, true);
        }

        /// <summary>
        /// CLMファイルの保存で使用する機種のスケールを取得する。
        /// </summary>
        /// <param name="modelName">機種名。</param>
        /// <returns>スケール。</returns>
        internal uint GetCompatibleVecScale(string modelName)
        {
            var info = this.GetMachineInfo(modelName);
            if (info == null)
            {
                throw new ArgumentException("not found", "modelName");
            }

            if (_cachedVecScales == null)
            {
                _cachedVecScales = new Dictionary<string, uint>();
            }

            if (_cachedVecScales.ContainsKey(info.ModelName))
            {
                return _cachedVecScales[info.ModelName];
            }
            
            // Passing false leaves the single-entry parameter cache unchanged, although a cached
            // entry for this same model is still reused.
            var param = GetParameters(info, false);

            int work_size;
            // Both values are read from the renamed HeadType section. A missing key or a zero
            // value throws, and the zero check also keeps the division below from dividing by
            // zero.
            if ((!param.TryGetInt32("HeadType", "WorkSize", out work_size)) || (work_size == 0))
            {
                throw new NotImplementedException("WinLmk.iniに該当するWorkSizeがない or 不正値(=0)");
            }
            int work_pixel;
            if ((!param.TryGetInt32("HeadType", "WorkPixel", out work_pixel)) || (work_pixel == 0))
            {
                throw new NotImplementedException("WinLmk.iniに該当するWorkPixelがない or 不正値(=0)");
            }
            // The scale is WorkSize divided by WorkPixel, times 100000, truncated toward zero.
            // Example: WorkSize 100 and WorkPixel 65536 give 0.00152587890625, which times 100000
            // is 152.587890625, stored as 152.
            decimal scale_d = (decimal)work_size / (decimal)work_pixel;
            uint ret = (uint)(scale_d * 100000);
            _cachedVecScales.Add(info.ModelName, ret);
            return ret;
        }

        /// <summary>
        /// マスターデータを精査し、スマートToMarkStationの処理に使われるヘッド情報とレーザ情報のみを残したデータに変換する。
        /// </summary>
        /// <param name="masterData">元のデータ。</param>
        /// <returns>編集後のデータ。</returns>
        private IniFileData WashMasterData(IniFileData masterData)
        {
            if (masterData != null)
            {
                // Empty master data becomes null, the same as absent data.
                if (masterData.IsEmpty())
                {
                    return null;
                }

                // The pattern matches section names that contain neither HeadType nor LaserType,
                // and those sections are removed from the passed instance itself. Example: of
                // HeadType13, LaserType11 and Color, only Color is removed.
                var removeTargets = masterData.FindSections(@"^(?!.*(HeadType|LaserType)).*$");
                foreach (var section in removeTargets)
                {
                    masterData.RemoveSection(section);
                }
            }

            return masterData;
        }

        /// <summary>
        /// 機種情報を取得する。
        /// </summary>
        /// <param name="modelName">機種名。</param>
        /// <returns>機種情報。</returns>
        private CompatibleMachineInfo GetMachineInfo(string modelName)
        {
            // Uses string.Compare's default comparison, which is culture-sensitive and
            // case-sensitive; the first match wins, and null is returned when none matches.
            return _machineInfos.Where(m => string.Compare(m.ModelName, modelName) == 0).FirstOrDefault();
        }

        /// <summary>
        /// 指定した機種に該当するパラメータを取得する。
        /// </summary>
        /// <param name="info">機種情報。</param>
        /// <param name="isUpdateCache">キャッシュを更新するかどうか。</param>
        /// <returns>該当するパラメータ。</returns>
        private IniFileData GetParameters(CompatibleMachineInfo info, bool isUpdateCache)
        {
            // A hit returns the cached object itself, so changes a caller makes to it are seen by
            // later callers for the same model.
            if (this._currentSpecificData != null && this._currentSpecificData.Item1.ModelName == info.ModelName)
            {
                return this._currentSpecificData.Item2;
            }

            var data = new IniFileData(this._masterData);

            // HeadType系のセクションで、該当しないものは削除する
            var currentHeadSectionName = string.Empty;
            // Only names made of HeadType followed by digits match, and the suffix decides whether
            // the section stays. Example: with info.HeadType 13, HeadType13 is kept and HeadType5
            // is removed. If no suffix matches, the result has no HeadType section at all.
            foreach (var titleName in data.FindSections(@"^HeadType\d+$"))
            {
                // 例：HeadType13 → 13
                var bodyNo = int.Parse(titleName.Replace("HeadType", string.Empty));
                if (bodyNo != info.HeadType)
                {
                    data.RemoveSection(titleName);
                }
                else
                {
                    currentHeadSectionName = titleName;
                }
            }

            // 該当するセクションが存在する場合は、セクション名を変更する。
            if (!string.IsNullOrEmpty(currentHeadSectionName))
            {
                // Renaming to the fixed name lets callers such as GetCompatibleVecScale read
                // HeadType without knowing the model's number.
                data.RenameSection(currentHeadSectionName, "HeadType");
            }

            // LaserType系のセクションで、該当しないものは削除する
            var currentLaserSectionName = string.Empty;
            // Same filtering as for the head sections, keyed on info.LaserType.
            foreach (var titleName in data.FindSections(@"^LaserType\d+$"))
            {
                // 例：LaserType11 → 11
                var bodyNo = int.Parse(titleName.Replace("LaserType", string.Empty));
                if (bodyNo != info.LaserType)
                {
                    data.RemoveSection(titleName);
                }
                else
                {
                    currentLaserSectionName = titleName;
                }
            }

            // 該当するセクションが存在する場合は、セクション名を変更する。
            if (!string.IsNullOrEmpty(currentLaserSectionName))
            {
                data.RenameSection(currentLaserSectionName, "LaserType");
            }

            if (isUpdateCache)
            {
                this._currentSpecificData = Tuple.Create(info, data);
            }

            return data;
        }

        /// <summary>
        /// 機種情報を表す。
        /// </summary>
        protected class CompatibleMachineInfo
        {
            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="modelName">機種名。</param>
            /// <param name="headType">ヘッド種類</param>
            /// <param name="laserType">レーザ種類</param>
            /// <param name="isCompatible">互換対象かどうか。</param>
            internal CompatibleMachineInfo(string modelName, int headType, int laserType, bool isCompatible)
            {
                this.ModelName = modelName;
                this.HeadType = headType;
                this.LaserType = laserType;
                this.IsCompatible = isCompatible;
            }

            /// <summary>
            /// 機種名を取得する。
            /// </summary>
            internal string ModelName { get; private set; }

            /// <summary>
            /// ヘッド種類 (HeadTypeのxx部分で切り分けする数値)を取得する。
            /// </summary>
            internal int HeadType { get; private set; }

            /// <summary>
            /// レーザ種類 (LaserTypeのxx部分で切り分けする数値)を取得する。
            /// </summary>
            internal int LaserType { get; private set; }

            /// <summary>
            /// 互換対象かどうかを取得する。
            /// </summary>
            internal bool IsCompatible { get; private set; }
        }
    }
}
