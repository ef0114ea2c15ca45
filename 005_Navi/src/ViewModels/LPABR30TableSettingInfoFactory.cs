namespace Navi.ViewModels
{
	/// <summary>
	/// Class LPABR30TableSettingInfoFactory
	/// </summary>
	public class LPABR30TableSettingInfoFactory
	{
		private static LPABR30TableSettingInfoFactory? instance;

		private LPABR30TableSettingInfoFactory()
		{
		}

		/// <summary>
		/// Gets the LPABR30TableSettingInfoFactory instance.
		/// </summary>
		/// <returns>LPABR30TableSettingInfoFactory.</returns>
		public static LPABR30TableSettingInfoFactory GetInstance()
		{
			// Created on the first call and reused afterwards. No lock is taken around the
			// creation.
			return instance ??= new LPABR30TableSettingInfoFactory();
		}

		/// <summary>
		/// Creates the information.
		/// </summary>
		/// <param name="selected">The selected.</param>
		/// <returns>ViewModelBase.</returns>
		public ViewModelBase CreateInfo(ExternalDeviceSettingTreeNode selected)
		{
			var vm = new LPABR30TableInfo();
			// A null node yields an empty info view model instead of throwing.
			if(selected is not null)
			{
				try
				{
					vm.Initialize(selected.Source);
				}
				catch
				{
					// The view model is disposed before the exception is rethrown, so it is not
					// left undisposed.
					vm.Dispose();
					throw;
				}
			}
			return vm;
		}
	}
}
