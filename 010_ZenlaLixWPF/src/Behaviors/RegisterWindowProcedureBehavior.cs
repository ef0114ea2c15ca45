/*
 * Hooks ExternalCooperationManager.WndProc into the message processing of the associated Window so
 * it receives that window's messages. The hooked source is kept in a field. Removal of the hook is
 * wrapped in a disposable handed to AddTaggedDisposable, and OnCleanup calls
 * RemoveAllTaggedDisposables.
 */
using System.Windows;
using System.Windows.Interop;
using LmCore.ExternalCooperation;

namespace ZenlaLix.WPF.Behaviors
{
	public class RegisterWindowProcedureBehavior : BehaviorBase<Window>
	{
		private HwndSource? hookedSource;

		protected override void OnSetup()
		{
			var windows = AssociatedObject;
			if (null != windows)
			{
				RegisterWindowProcedure(windows);
			}
		}

		protected override void OnCleanup()
		{
			RemoveAllTaggedDisposables();
		}

		/// <summary>
		/// 対象Windowのウィンドウプロシージャを登録する。
		/// </summary>
		/// <param name="window">ウィンドウプロシージャ登録対象のWindow。</param>
		private void RegisterWindowProcedure(Window window)
		{
            try
            {
                // Requires the window to have a native handle when setup runs. Without one,
                // FromHwnd gives no source and AddHook throws, and the catch below passes the
                // exception on unchanged.
                var source = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);

                source.AddHook(ExternalCooperationManager.WndProc);

                hookedSource = source;

                var key = "AssociatedObject_HwndSource";
                RemoveTaggedDisposable(key);
                var disposable = new Livet.AnonymousDisposable(() =>
                {
                    // Clearing the field before removing the hook makes a second disposal do
                    // nothing. The HwndSource belongs to the window and stays alive.
                    if (hookedSource is var hook && hook is not null)
                    {
                        hookedSource = null;
                        hook.RemoveHook(ExternalCooperationManager.WndProc);
                    }
                });
                AddTaggedDisposable(key, disposable);
            }
            catch
            {
                throw;
            }

		}
    }
}
