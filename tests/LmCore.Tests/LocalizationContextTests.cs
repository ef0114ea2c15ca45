/*
 * Sets the thread's culture and UI culture to different values, then enters and leaves a
 * LocalizationContext for a third culture. It checks that both values are unchanged afterwards.
 */
using System.Globalization;
using System.Threading;
using LmCore.Utility;
using Xunit;

namespace LmCore.Tests
{
    /// <summary>
    /// Leaving a localization context gives the thread back its own UI language.
    /// </summary>
    public class LocalizationContextTests
    {
        [Fact]
        public void DisposeRestoresUICulture()
        {
            var thread = Thread.CurrentThread;
            var culture = thread.CurrentCulture;
            var uiCulture = thread.CurrentUICulture;
            // The thread's original cultures are restored in finally, so later tests on this
            // thread are unaffected even if an assertion fails.
            try
            {
                thread.CurrentCulture = new CultureInfo("en-US");
                thread.CurrentUICulture = new CultureInfo("ja-JP");

                // The empty body is deliberate; only entering and leaving the context matter.
                using (new LocalizationContext(new CultureInfo("fr-FR")))
                {
                }

                Assert.Equal("ja-JP", thread.CurrentUICulture.Name);
                Assert.Equal("en-US", thread.CurrentCulture.Name);
            }
            finally
            {
                thread.CurrentCulture = culture;
                thread.CurrentUICulture = uiCulture;
            }
        }
    }
}
