/*
 * Opens the user manual picked for the current culture, through one lazily created shared
 * instance.
 */
using LmCore.Utility;
using System.Diagnostics;
using System.Globalization;
namespace Navi.Utilities {
    public class HelpLauncher {
        #region Constructor
        private HelpLauncher() {
        }
        #endregion
        #region Singleton
        private static HelpLauncher instance;
        public static HelpLauncher GetInstance() {
            return instance ??= new HelpLauncher();
        }
        #endregion
        #region Public Methods
        public bool TryLaunch(out string filePath) {
            if(SystemFile.TryGetManualPath(CultureInfo.CurrentCulture, out filePath)) {
                try {
                    // The returned Process handle is disposed at once. Any exception while
                    // starting makes the method return false, but filePath still holds the
                    // resolved path for the caller.
                    using(System.Diagnostics.Process.Start(filePath)) {
                        return true;
                    }
                }
                catch {
                }
            }
            return false;
        }
        #endregion
    }
}
