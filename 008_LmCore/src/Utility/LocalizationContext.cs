/*
 * Switches the current thread's culture, its UI culture and the resource culture to one given
 * culture, and restores the previous values on disposal. Because the values belong to one thread,
 * it wraps a using block that runs on a single thread.
 */
using System;
using System.Globalization;
using System.Threading;

using LmData.Properties;

namespace LmCore.Utility
{
  /// <summary>
  /// using ディレクティブを利用して、ロケールを切り替える支援クラス
  /// </summary>
  public class LocalizationContext : IDisposable
  {
    private readonly CultureInfo _tempCulture;
    private readonly CultureInfo _origThreadCulture;
    private readonly CultureInfo _origResourceCulture;
    private readonly CultureInfo _origUICulture;

    /// <summary>
    /// 支援クラスのインスタンスを作成する。
    /// </summary>
    public LocalizationContext(CultureInfo culture)
    {
      _tempCulture = culture;

      // The originals must be captured before SetCulture overwrites them, or disposal would
      // restore the temporary culture.
      _origThreadCulture   = Thread.CurrentThread.CurrentCulture;
      _origResourceCulture = Resources.Culture;
      _origUICulture       = Thread.CurrentThread.CurrentUICulture;

      SetCulture(_tempCulture, _tempCulture);
    }
    /// <summary>
    /// オブジェクトをファイナライズします
    /// </summary>
    ~LocalizationContext()
    {
      Dispose(false);
    }
    /// <summary>
    /// リソースを解放する。
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    /// <summary>
    /// ロケールを元に戻す。
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
      SetCulture(_origThreadCulture, _origResourceCulture);
      // The UI culture is restored separately because SetCulture copies the thread culture into it
      // as well.
      Thread.CurrentThread.CurrentUICulture = _origUICulture;
    }
    private void SetCulture(CultureInfo threadCulture, CultureInfo resourceCulture)
    {
      Thread.CurrentThread.CurrentCulture = threadCulture;
      Thread.CurrentThread.CurrentUICulture = threadCulture;

      Resources.Culture = resourceCulture;
    }
  }
}
