/*
 * Turns the source text of function-text marking objects into a decoded pattern. It uses the
 * object's root and marking file, a barcode or text decode mode, and a maximum length set per
 * object. Objects of any other type yield an empty string.
 */
using System.Diagnostics.CodeAnalysis;

using LmCore.MarkingData;

namespace LmCore.Utility
{
  [ExcludeFromCodeCoverage]
  internal class DecodedDataProvider : IDecodedDataProvider
  {
    public string GetDecodedData(MarkingDataBase target, string source)
    {
      // Both handler kinds share one path; only the decode option and the maximum length differ
      // per object.
      switch (target)
      {
        // 文字列タイプオブジェクト
        case IFunctionTextHandlerComposite2D _:     // パンチカード化文字列条件設定テキストオブジェクト
        case IFunctionTextHandler            _:     // 文字列条件設定テキストオブジェクト
          RootFile    root    = target.GetParent<RootFile>();
          MarkingFile file    = target.GetParent<MarkingFile>();
          var         option  = ToDecodeOption(target);
          int         maxLen  = ToMaxLength(target);
          string      pattern = VectorHelper.DecodeFunctionCharacter(root, file, source, option, maxLen);
          return pattern;
      }

      return string.Empty;
    }
    private static FunctionCharDecodeOption ToDecodeOption(MarkingDataBase obj)
    {
      switch (obj)
      {
        case BarcodeObject _: return FunctionCharDecodeOption.Barcode;    // バーコードオブジェクト
      }

      return FunctionCharDecodeOption.Text;
    }
    private static int ToMaxLength(MarkingDataBase obj)
    {
      switch (obj)
      {
        // Case order matters: an object that implements both interfaces gets the composite limit.
        // The throw below can only be reached by types that GetDecodedData never passes here.
        case IFunctionTextHandlerComposite2D compObj: return compObj.GetMaxCompositeDecodedDataLength();  // パンチカード化文字列条件設定テキストオブジェクト
        case IFunctionTextHandler             textObj: return textObj.GetMaxDecodedDataLength();          // 文字列条件設定テキストオブジェクト
      }
      
      throw new System.NotSupportedException();
    }
  }
}
