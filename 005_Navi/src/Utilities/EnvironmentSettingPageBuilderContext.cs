/*
 * Plain holder of an AuthFile being edited, an action to run after a system restore and nine
 * commands, passed together as one object; it has no logic of its own.
 */
using System;
using System.Windows.Input;

using LmCore.MarkingData;

namespace Navi.Utilities
{
	public class EnvironmentSettingPageBuilderContext
	{
		internal AuthFile EditingAuthFile { get; set; }

		internal Action PostSystemRestoreAction { get; set; }

		internal ICommand TestMarkingCommand { get; set; }

		internal ICommand GuideViewCommand { get; set; }

		internal ICommand CameraCalibCommand { get; set; }

		internal ICommand AreaMappingCommand { get; set; }

		internal ICommand AreaMappingForFinalCheckingCommand { get; set; }

		internal ICommand LightAdjustCommand { get; set; }

		internal ICommand DisplacementCalibCommand { get; set; }

		internal ICommand EnergyCalibCommand { get; set; }

		internal ICommand CalibratePowerMonitorCommand { get; set; }
	}
}
