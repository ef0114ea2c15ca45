/*
 * Builds a file dialog filter string of the form "name (patterns)|patterns" from named groups of
 * extensions. When asked, it puts a combined entry for all supported types first.
 */
using System.Collections.Generic;
using System.Linq;
using LmData.Properties;

namespace LmCore.Utility
{
    public static class FileDialogHelper
    {
        public static string GetFileDialogFilter(List<System.Tuple<string, string[]>> filterItems, bool includeAllFiles)
        {
            ////Tuple.Item1：フィルタ名
            ////Tuple.Item2：拡張子( 「.」付きで指定する。)

            if (filterItems != null && 0 < filterItems.Count)
            {
                var extensions = new List<string>();
                var filters = new List<string>();

                foreach (var item in filterItems)
                {
                    var itemName = item.Item1;
                    var itemExtensions = item.Item2;
                    for (var i = 0; i < itemExtensions.Count(); i++)
                    {
                        // Each extension array is rewritten in place, so the caller's arrays come
                        // back with "*" prepended; for example, ".png" becomes "*.png".
                        itemExtensions[i] = string.Format("*{0}", itemExtensions[i]);
                    }
                    var filter = GetFileDialogFilter(itemName, itemExtensions.ToArray());
                    filters.Add(filter);
                    extensions.AddRange(itemExtensions);
                }

                // The combined entry is added only when there are at least two groups, and it goes
                // first; it lists every pattern from all groups.
                if (includeAllFiles && 1 < filterItems.Count())
                {
                    var allItemsName = Resources.RES_AllFilesSupported;
                    var allItemsFilter = GetFileDialogFilter(allItemsName, extensions.ToArray());
                    filters.Insert(0, allItemsFilter);
                }

                return string.Join("|", filters);
            }
            return string.Empty;
        }

        /// <summary>
        /// For name "Images" and {"*.png", "*.jpg"} this gives "Images (*.png, *.jpg)|*.png;*.jpg";
        /// an empty name or no extensions gives an empty string.
        /// </summary>
        private static string GetFileDialogFilter(string name, params string[] extensions)
        {
            if (!string.IsNullOrEmpty(name) && 0 < extensions.Count())
            {
                var filterName = string.Format("{0} ({1})", name, string.Join(", ", extensions));
                var filterExtension = string.Join(";", extensions);
                return string.Join("|", filterName, filterExtension);
            }
            return string.Empty;
        }
    }
}
