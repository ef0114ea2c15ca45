using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// Class LPABR30TableInfo
	/// </summary>
	/// <seealso cref="ViewModelBase" />
	public class LPABR30TableInfo : ViewModelBase
	{
		private LPABR30TableSettingBase? selectedObject;

		public LPABR30TableInfo()
		{
		}

		/// <summary>
		/// Gets the selected object.
		/// </summary>
		/// <value>The selected object.</value>
		public LPABR30TableSettingBase? SelectedObject
		{
			get { return this.selectedObject; }
			// Set only through Initialize.
			private set { SetPropertyValue(value, ref this.selectedObject); }
		}

		/// <summary>
		/// Initializes the specified setting.
		/// </summary>
		/// <param name="setting">The setting.</param>
		internal void Initialize(LPABR30TableSettingBase? setting)
		{
			// Replaces the shown setting. Null is accepted and clears it.
			this.SelectedObject = setting;
		}
	}
}
