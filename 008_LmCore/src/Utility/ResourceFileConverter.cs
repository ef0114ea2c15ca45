/*
 * Adapts an optional decomposer to the converter interface. With no decomposer,
 * HasIntermediateData returns false and extraction does nothing.
 */
using LmVect.LogoConv;
using System;

namespace LmCore.Utility
{
  class ResourceFileConverter : IResourceFileConverter
  {
    private readonly VecExFileDecomposer _decomposer;

    internal ResourceFileConverter(VecExFileDecomposer decomposer)
    {
      this._decomposer = decomposer;
    }

    public bool HasIntermediateData(string path)
    {
      var ret = _decomposer?.GetDraData(path);
      // True only when intermediate data exists and is not empty.
      return ret != null && ret.Length != 0;
    }

    public void ExtractOriginalFile(string inputPath, string outputPath, DateTime dateModified, bool skipIfExist)
    {
      _decomposer?.ExtractOriginalFile(inputPath, outputPath, dateModified, skipIfExist);
    }
  }
}
