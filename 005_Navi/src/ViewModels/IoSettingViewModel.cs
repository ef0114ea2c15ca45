/*
 * Presents the I/O section of the environment setting and tracks whether an edit needs a reboot.
 * Each refresh takes the IOSetting from the new environment and keeps a clone as the baseline, and
 * IsRebootRequired compares the live object against that clone. AllowCounterEnd mirrors whether
 * the current function limits support the counter-end feature.
 */
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Navi.Process;
using Navi.Utilities;

namespace Navi.ViewModels
{
	public class IoSettingViewModel : EnvironmentSettingViewModelBase
	{
		public IoSettingViewModel()
		{
		}

		#region プロパティ

		IOSetting ioSetting;
		public IOSetting IoSetting
		{
			get { return ioSetting; }
			private set { SetPropertyValue(value, ref ioSetting, nameof(IoSetting)); }
		}

		IOSetting IoSettingForComparison { get; set; } = null;

		bool allowCounterEnd;
		public bool AllowCounterEnd
		{
			get { return allowCounterEnd; }
			private set
			{
				SetPropertyValue(value, ref allowCounterEnd, nameof(AllowCounterEnd));
			}
		}

		#endregion

		#region パブリック メソッド

		internal override void UpdateLimitations()
		{
			var checker = FunctionLimitChecker.Current;
			AllowCounterEnd = checker.IsSupported(FunctionLimitKeys.FLK_COUNTEREND);
		}

		#endregion

		protected override void InternalRefreshContents(EnvironmentSetting env)//環境設定 
		{
			RefreshIoSetting(env);
		}

		#region プライベート メソッド

		void RefreshIoSetting(EnvironmentSetting env)//環境設定>I/O
		{
			IoSetting = env?.IOSetting;
			// The clone is taken at refresh time, so later edits to IoSetting show up as
			// differences. A null env makes both values null.
			IoSettingForComparison = IoSetting?.CreateClone<IOSetting>();
		}

		internal override bool IsRebootRequired()
		{
			// With no setting loaded this returns false.
			return IoSetting?.IsRebootRequired(IoSettingForComparison) ?? false;
		}
		#endregion

	}
}
