using System.Collections.Generic;
using LmCore.MarkingData;

namespace Navi.Utilities
{
    /// <summary>
    /// Takes the use flags that a DXF layer editor sends (<see cref="UpdateDxfLayerCommandParameter.NewValues"/>).
    /// </summary>
    public static class DxfLayerFlagsExtensionMethods
    {
        /// <summary>
        /// Sets each layer's use from the flag at its position in the list; layers past the end of
        /// <paramref name="isUsed"/> keep theirs.
        /// </summary>
        public static List<DxfLayer> MergeLayers(this List<DxfLayer> layers, bool[] isUsed)
        {
            for (int i = 0; i < layers.Count && i < (isUsed?.Length ?? 0); i++)
            {
                layers[i].IsUsed = isUsed[i];
            }

            return layers;
        }
    }
}
