/*
 * Owns one shared editing context created together with the provider. GetContext returns that same
 * instance until disposal and null after it.
 */
using System.Diagnostics.CodeAnalysis;

namespace LmCore.Utility
{
  [ExcludeFromCodeCoverage]
  internal class SharedEditingContextProvider : ISharedEditingContextProvider, System.IDisposable
  {
    private SharedEditingContext _sharedEditingContext = new SharedEditingContext();

    internal SharedEditingContextProvider()
    {
    }
    
    ~SharedEditingContextProvider()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool isDisposing)
    {
      try
      {
        // Exceptions from disposing the context are swallowed, and the field is cleared either
        // way, so a second dispose does nothing.
        _sharedEditingContext?.Dispose();
      }
      catch { }
      finally
      {
        _sharedEditingContext = null;
      }
    }
    public SharedEditingContext GetContext()
    {
      return _sharedEditingContext;
    }
  }
}
