/*
 * Forwards function-character interpretation of a text to VectorHelper behind the provider
 * interface.
 */
using System.Diagnostics.CodeAnalysis;

namespace LmCore.Utility
{
  [ExcludeFromCodeCoverage]
  internal class FuncCharInterpretationProvider : IFuncCharInterpretationProvider
  {
    public FuncCharInterpretedResults InterpretFuncChar(string text)
    {
      return VectorHelper.InterpretFuncChar(text);
    }
  }
}
