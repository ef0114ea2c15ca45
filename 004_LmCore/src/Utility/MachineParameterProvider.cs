/*
 * Supplies the table of supported machine models, read once from the SupportedMachines.xml
 * resource in the LmData assembly and cached in a shared instance. GetSupportedMachines loads,
 * validates and sorts the table on first use. FindByModelName and GetOrFailByModelName match a
 * name against the table, and GetSelectableMachines filters it for selection. A match is an exact
 * case-insensitive name or a name that starts with a table entry, and the sort lets longer entries
 * win.
 */
using LmCore.MarkingData;
using LmData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace LmCore.Utility
{
    public class MachineParameterProvider
    {
        private static MachineParameterProvider Instance;

        private MachineParameters[] _cachedList;

        [DebuggerStepThrough]
        private MachineParameterProvider() { }

        [DebuggerStepThrough]
        public static MachineParameterProvider GetInstance()
        {
            return Instance ?? (Instance = new MachineParameterProvider());
        }

        public MachineParameters GetOrFailByModelName(string modelName)
        {
            var found = FindByModelName(modelName);
            // Unlike FindByModelName, a null, empty or unmatched name throws
            // NotSupportedException.
            if (null == found) { throw new NotSupportedException($"対応していない型式です。: {modelName}"); }
            return found;
        }

        public MachineParameters FindByModelName(string modelName)
        {
            if (string.IsNullOrEmpty(modelName)) { return null; }

            var supported = GetSupportedMachines();

            foreach (var item in supported)
            {
                var itemName = item.ModelName;
                if (string.IsNullOrEmpty(itemName)) { continue; }

                // With entries M1 and M12, the query M12-S reaches M12 first because longer names
                // are sorted ahead, and matches it as a prefix. M1 would also match as a prefix if
                // it came first.
                if (StringHelper.CompareOrdinalIgnoreCase(modelName, itemName)
                    || modelName.StartsWith(itemName, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }

            return null;
        }

        public IEnumerable<MachineParameters> GetSelectableMachines(params string[] ignoreModelNames)
        {
            var ignoreParams = new List<MachineParameters>();
            if ((null != ignoreModelNames) && (0 < ignoreModelNames.Length))
            {
                foreach (var item in ignoreModelNames)
                {
                    // Ignored names go through the same prefix matching, so each ignore entry
                    // excludes the machine it resolves to; names that match nothing are dropped.
                    var found = FindByModelName(item);
                    if (null != found) { ignoreParams.Add(found); }
                }
            }

            var supported = GetSupportedMachines();
            foreach (var item in supported)
            {
                if (!item.IsSelectableModel) { continue; }
                // Results keep the cached order, longest model name first, and are produced lazily
                // as the caller enumerates.
                if ((0 < ignoreParams.Count) && ignoreParams.Contains(item)) { continue; }

                yield return item;
            }
        }

        public IEnumerable<MachineParameters> GetSupportedMachines()
        {
            // The cached array is returned as is; an empty table from a failed load is cached as
            // well and is not reloaded.
            if (null != _cachedList) { return _cachedList; }
            var list = CreateSupportedMachines().ToArray();
            var sorted = SortSupportedMachines(list).ToArray();
            _cachedList = sorted;
            return _cachedList;
        }

        private IEnumerable<MachineParameters> CreateSupportedMachines()
        {
            IEnumerable<MachineParameters> machines = null;

            string resName = "LmData.SystemFiles.SupportedMachines.xml";
            Assembly asm = AssemblyHelper.GetLmDataAssembly();
            using (Stream stream = asm.GetManifestResourceStream(resName))
            {
                // A missing resource or a failed load ends the sequence empty instead of throwing.
                if (null == stream) { yield break; }
                machines = LoadSupportedMachines(stream);
                if (null == machines) { yield break; }
            }

            foreach (var item in machines)
            {
                // ValidateDefinitions runs during the ToArray in GetSupportedMachines; if it
                // throws, nothing is cached and the next call loads the table again.
                item.ValidateDefinitions();
                yield return item;
            }
        }

        private IEnumerable<MachineParameters> LoadSupportedMachines(Stream stream)
        {
            try
            {
                XmlSerializer serializer = XmlSerializerFactoryEx.GetInstance().CreateSerializer(typeof(MachineParameters[]));
                if (serializer.Deserialize(stream) is MachineParameters[] machines)
                {
                    return machines;
                }
            }
            catch { }

            return null;
        }

        private IEnumerable<MachineParameters> SortSupportedMachines(IEnumerable<MachineParameters> source)
        {
            // 機種名の長い順にする
            return source.OrderByDescending(p => p.ModelName.Length);
        }
    }
}
