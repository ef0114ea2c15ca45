/*
 * Provides LMU machine parameters as a singleton over CompatibleMachineParameters, with master
 * data read from INI files embedded in this assembly and a fixed list of compatible models.
 * Whichever GetInstance overload runs first decides the master data passed to the base
 * constructor. The parameterless overload passes null and the other passes its argument; every
 * later call returns that same instance and ignores any argument. ReadMasterData merges one
 * embedded WinLmk.ini per model name into a single IniFileData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using LmCore.Conversion.Utilities;

namespace LmCore.Conversion.Zlm
{
    #region クラス定義

    /// <summary>
    /// LMU機種パラメータを読み取るクラスです。
    /// </summary>
    internal class LmuMachineParameters : CompatibleMachineParameters
    {
        #region シングルトン実装

        /// <summary>
        /// このクラスの唯一のインスタンスです。
        /// </summary>
        private static LmuMachineParameters instance;

        /// <summary>
        /// LmuMachineParameters クラスの新しいインスタンスを初期化します。
        /// </summary>
        private LmuMachineParameters(IniFileData masterData)
            : base(masterData)
        {
        }

        /// <summary>
        /// このクラスのシングルトンインスタンスを返します。
        /// </summary>
        /// <returns>このクラスの唯一のインスタンスです。</returns>
        public static LmuMachineParameters GetInstance()
        {
            return instance ?? (instance = new LmuMachineParameters(null));
        }

        /// <summary>
        /// キャッシュされている指定したデータを読み込み、このクラスのシングルトンインスタンスを返します。
        /// </summary>
        /// <returns>このクラスの唯一のインスタンスです。</returns>
        internal static LmuMachineParameters GetInstance(IniFileData masterData)
        {
            // masterData is used only if no instance exists yet; otherwise it is ignored.
            if (instance == null)
            {
                instance = new LmuMachineParameters(masterData);
            }

            return instance;
        }

        #endregion

        /// <summary>
        /// このクラスにあらかじめ記述された値からなるマスターデータを返します。
        /// </summary>
        /// <returns>全機種(LMU)の値からなるマスターデータです。</returns>
        protected override IniFileData ReadMasterData()
        {
            Assembly asm = Assembly.GetAssembly(typeof(LmuMachineParameters));

            IEnumerable<string> modelNames = this.GetModelNames();

            IniFileData data = null;

            foreach (string modelName in modelNames)
            {
                // リソース名に合わせて置換
                string modelName1 = modelName.Replace("-", "_");

                // Example: model LP-S500W becomes resource
                // LmCore.Conversion.SystemFiles.LMU.LP_S500W.WinLmk.ini.
                string resourceName = "LmCore.Conversion.SystemFiles.LMU."
                    + modelName1 + ".WinLmk.ini";

                // GetManifestResourceStream returns null when no embedded resource has that name.
                using (Stream stream = asm.GetManifestResourceStream(resourceName))
                {
                    var part = IniFileReaderEx.ReadAllValues(stream);

                    // The first model's data becomes the accumulator and each later model is
                    // merged into it. An empty model list therefore yields null.
                    if (data == null)
                    {
                        data = part;
                    }
                    else
                    {
                        data.Merge(part);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// 互換元機種の情報を構築して返します。
        /// </summary>
        /// <returns>互換元機種の情報の列挙値です。</returns>
        protected override IEnumerable<CompatibleMachineInfo> InitializeModels()
        {
            // The list holds nineteen models. Each passes the same number for both numeric
            // arguments and true as the last.
            List<CompatibleMachineInfo> models = new List<CompatibleMachineInfo>()
            {

                new CompatibleMachineInfo("LP-Z130", 282, 282, true),
                new CompatibleMachineInfo("LP-Z250", 298, 298, true),
                new CompatibleMachineInfo("LP-Z256", 300, 300, true),
                new CompatibleMachineInfo("LP-S200", 290, 290, true),
                new CompatibleMachineInfo("LP-S202", 289, 289, true),
                new CompatibleMachineInfo("LP-S205", 291, 291, true),
                new CompatibleMachineInfo("LP-S500", 338, 338, true),
                new CompatibleMachineInfo("LP-S500W", 594, 594, true),
                new CompatibleMachineInfo("LP-S502", 337, 337, true),
                new CompatibleMachineInfo("LP-S505", 339, 339, true),
                new CompatibleMachineInfo("LP-S505W", 595, 595, true),
                new CompatibleMachineInfo("LP-M200", 426, 426, true),
                new CompatibleMachineInfo("LP-M205", 427, 427, true),
                new CompatibleMachineInfo("LP-M500", 474, 474, true),
                new CompatibleMachineInfo("LP-M505", 475, 475, true),
                new CompatibleMachineInfo("LP-MA00", 1530, 1530, true),
                new CompatibleMachineInfo("LP-MA02", 1529, 1529, true),
                new CompatibleMachineInfo("LP-MA05", 1531, 1531, true),
                new CompatibleMachineInfo("LP-MA06", 1532, 1532, true),

            };

            return models;
        }
    }

    #endregion
}
