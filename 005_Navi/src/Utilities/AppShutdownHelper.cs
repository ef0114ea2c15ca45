/*
 * Records whether a relaunch is wanted, then shuts the application down; RestartIfNeeded must run
 * afterwards for the flag to start a new process of the executable.
 */
using System.Diagnostics;
using System.Windows;

namespace Navi.Utilities
{
	class AppShutdownHelper
	{
		static bool NeedsRestart { get; set; }

		static internal void StartShutdown(bool needsRestart)
		{
			NeedsRestart = needsRestart;
			Application.Current.Shutdown(0);        // close 時に Path Finishing 等をさせたいので Exit ではなく Shutdown を用いる
		}

		static internal void RestartIfNeeded()
		{
			if (NeedsRestart)
			{
				NeedsRestart = false;
				using (System.Diagnostics.Process.Start(System.Windows.Application.ResourceAssembly.Location))
				{ }
			}
		}
	}
}
