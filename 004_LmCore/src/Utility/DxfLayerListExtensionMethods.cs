/*
 * Copies, rebuilds, merges and compares DXF layer lists, and converts use flags to and from four
 * 32-bit words with one bit per layer index (bit index % 32 of word index / 32). The rebuild
 * methods return new lists built through CopyLayers. MergeLayers and ToggleAll change the given
 * layers in place and return the same list for chaining. GetUsedFlags writes the bit format and
 * IsUsedBit reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// DXF レイヤ一覧の複製、比較、統合を行います。
    /// </summary>
    public static class DxfLayerListExtensionMethods
    {
        /// <summary>
        /// 各レイヤを複製した新しい一覧を返します。null は空の一覧になります。
        /// </summary>
        public static List<DxfLayer> CopyLayers(this List<DxfLayer> layers)
        {
            // Builds a new list of new DxfLayer objects, each created from one source layer, so
            // adding to or removing from the result leaves the input list as it was.
            return (layers ?? new List<DxfLayer>()).Select(l => new DxfLayer(l)).ToList();
        }

        /// <summary>
        /// 指定した一覧で作り直したレイヤ一覧を返します。現在の一覧は変更しません。
        /// </summary>
        public static List<DxfLayer> RebuildLayers(this List<DxfLayer> current, List<DxfLayer> newLayers)
        {
            // The current list is ignored; the result depends only on newLayers, and a null
            // newLayers gives an empty list.
            return newLayers.CopyLayers();
        }

        /// <summary>
        /// 現在の一覧の使用有無を、レイヤ番号ごとのビット(4語で128レイヤ)で作り直した一覧を返します。
        /// </summary>
        public static List<DxfLayer> RebuildLayers(this List<DxfLayer> current, Tuple<uint, uint, uint, uint> usedLayers)
        {
            var layers = current.CopyLayers();
            foreach (var layer in layers)
            {
                // A layer whose Index is outside 0 to MaxLayerNum - 1 always ends up unused,
                // because IsUsedBit returns false for it.
                layer.IsUsed = IsUsedBit(usedLayers, layer.Index);
            }

            return layers;
        }

        /// <summary>
        /// レイヤ名の一覧から、番号を並び順としたレイヤ一覧を作ります。使用有無はビット(4語)で与え、省略時はすべて使用します。
        /// </summary>
        public static List<DxfLayer> RebuildLayers(this List<DxfLayer> current, IEnumerable<string> names, Tuple<uint, uint, uint, uint> usedLayers = null)
        {
            // The position in names becomes the layer number, so the numbers run 0, 1, 2 and so
            // on. The current list is ignored, and a null usedLayers marks every layer as used.
            return (names ?? Enumerable.Empty<string>())
                .Select((name, i) => new DxfLayer { Index = i, Name = name, IsUsed = usedLayers == null || IsUsedBit(usedLayers, i) })
                .ToList();
        }

        /// <summary>
        /// 使用有無をレイヤ番号ごとのビット(4語で128レイヤ)で返します。一覧に無いレイヤは使用とします。
        /// </summary>
        public static Tuple<uint, uint, uint, uint> GetUsedFlags(this List<DxfLayer> layers)
        {
            // All bits start set, so any layer missing from the list, or outside the index range,
            // reads back as used. Only a known, unused layer clears its bit.
            var words = new[] { uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue };
            foreach (var layer in layers ?? new List<DxfLayer>())
            {
                if (!layer.IsUsed && 0 <= layer.Index && layer.Index < DxfLayer.MaxLayerNum)
                {
                    // Example: Index 37 falls in word 37 / 32 = 1 at bit 37 % 32 = 5, so words[1]
                    // is ANDed with ~0x20.
                    words[layer.Index / 32] &= ~(1u << (layer.Index % 32));
                }
            }

            return Tuple.Create(words[0], words[1], words[2], words[3]);
        }

        /// <summary>
        /// Reads one layer's bit from the four words. For example, index 70 reads bit 6 of Item3.
        /// An out-of-range index reads as unused, whereas GetUsedFlags treats a layer it lacks as
        /// used.
        /// </summary>
        private static bool IsUsedBit(Tuple<uint, uint, uint, uint> words, int index)
        {
            if (index < 0 || DxfLayer.MaxLayerNum <= index)
            {
                return false;
            }

            var word = new[] { words.Item1, words.Item2, words.Item3, words.Item4 }[index / 32];
            return (word & (1u << (index % 32))) != 0;
        }

        /// <summary>
        /// 番号が一致するレイヤの使用有無を、他方の一覧から取り込みます。
        /// </summary>
        public static List<DxfLayer> MergeLayers(this List<DxfLayer> layers, List<DxfLayer> other)
        {
            foreach (var layer in layers)
            {
                // The first entry with a matching Index wins when other holds duplicates. Null
                // entries and a null other are skipped, and a layer with no match keeps its flag.
                // The layers list itself must not be null.
                var source = other?.FirstOrDefault(o => o != null && o.Index == layer.Index);
                if (source != null)
                {
                    layer.IsUsed = source.IsUsed;
                }
            }

            return layers;
        }

        /// <summary>
        /// Takes each layer's use flag from the array, in list order; layers past the end of the
        /// array, or all of them when it is null, keep their flag.
        /// </summary>
        public static List<DxfLayer> MergeLayers(this List<DxfLayer> layers, bool[] isUsed)
        {
            // The loop stops at the shorter of the list and the array, so neither index can run
            // past its end.
            for (int i = 0; i < layers.Count && i < (isUsed?.Length ?? 0); i++)
            {
                layers[i].IsUsed = isUsed[i];
            }

            return layers;
        }

        /// <summary>
        /// すべてのレイヤの使用有無を設定します。
        /// </summary>
        public static List<DxfLayer> ToggleAll(this List<DxfLayer> layers, bool isUsed)
        {
            foreach (var layer in layers)
            {
                layer.IsUsed = isUsed;
            }

            return layers;
        }

        /// <summary>
        /// 2つの一覧の内容(番号、名前、使用有無)が順に等しいかどうかを返します。
        /// </summary>
        public static bool IsEqual(this List<DxfLayer> layers, List<DxfLayer> other)
        {
            if (layers == null || other == null)
            {
                // Two null lists are equal; a null list and a non-null list are not.
                return layers == other;
            }

            // Zip pairs items by position, so the same layers in a different order compare
            // unequal. The count check is needed because Zip stops at the shorter list. Names are
            // compared with ==, which is ordinal and case-sensitive.
            return layers.Count == other.Count
                && layers.Zip(other, (a, b) => a.Index == b.Index && a.Name == b.Name && a.IsUsed == b.IsUsed).All(x => x);
        }
    }
}
