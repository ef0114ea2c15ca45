/*
 * Holds one boolean per FullRestoreOptionType value, all false after construction, and lists which
 * option types a function limit checker allows editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Backup
{
    /// <summary>
    ///     フル復元設定項目を表すクラスです。
    /// </summary>
    public class FullRestoreOptions
    {
        /// <summary>
        /// Keyed by every defined FullRestoreOptionType value once InitializeIfNeeded has run.
        /// </summary>
        private Dictionary<FullRestoreOptionType, Boolean> overwriteItems;

        /// <summary>
        ///     復元/非復元の関連付けを初期化して、クラスのインスタンスを生成します。
        /// </summary>
        public FullRestoreOptions()
        {
            this.InitializeIfNeeded();
        }

        /// <summary>
        ///     復元種別を取得/設定します。
        /// </summary>
        /// <param name="type">復元種別</param>
        public Boolean this[FullRestoreOptionType type]
        {
            // A value outside the defined enum members throws KeyNotFoundException on get, while
            // set adds it as a new key.
            get => this.overwriteItems[type];
            set => this.overwriteItems[type] = value;
        }

        /// <summary>
        /// Lazily yields, in the order of the map, each option type whose function limit key the
        /// checker supports; types absent from the map are never returned, and the checker is used
        /// only when the sequence is enumerated.
        /// </summary>
        public static IEnumerable<FullRestoreOptionType> GetEditableOptions(IFunctionLimitChecker funcLimChecker)
        {
            var map = new (FullRestoreOptionType type, FunctionLimitKeys limitKey)[]
            {
                (FullRestoreOptionType.IpAdress, FunctionLimitKeys.FLK_ETHERNET),
                (FullRestoreOptionType.MarkerName, FunctionLimitKeys.FLK_MARKERNAME),
                (FullRestoreOptionType.EtherNetIp, FunctionLimitKeys.FLK_ETHERNETIP),
                (FullRestoreOptionType.FinderSetting, FunctionLimitKeys.FLK_FINDER_CAMERA_VIEW),
            };

            foreach (var e in map)
            {
                var type = e.type;
                var limitKey = e.limitKey;
                if (funcLimChecker.IsSupported(limitKey))
                {
                    yield return type;
                }
            }
        }

        private void InitializeIfNeeded()
        {
            if (this.overwriteItems == null)
            {
                var types = Enum.GetValues(typeof(FullRestoreOptionType))
                    .Cast<FullRestoreOptionType>();

                this.overwriteItems = types.ToDictionary(t => t, t => false);
            }
        }
    }
}
