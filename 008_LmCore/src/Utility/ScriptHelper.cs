/*
 * Rebuilds a MarkingFile's two script strings from its General settings. The start script is the
 * coordinate-correction script when position correction is on. The end script is a barcode-check
 * script that depends on the image processor type when image inspection is on. Each script is set
 * to empty otherwise. A null file or null General leaves the file unchanged.
 */
using LmCore.MarkingData;
using LmCore.Session;
using LmData.Properties;
using System;

namespace LmCore.Utility {
	public static class ScriptHelper {
		public static void UpdateScript(MarkingFile file) {
			if (file is null || file.General is null) {
				return;
			}

			var setting = file.General;
			var builder = string.Empty;

			if (setting.PosCorDo == DisplayedDoNot.Do) {
				// Convert.ToInt32 on the bool gives 1 when bundle control is EachAction and 0
				// otherwise.
				var adjustInput = Convert.ToInt32(setting.PosCorBundleControl == SignalInputTiming.EachAction);
				// Both timeouts come from the same resource value.
				var adjustEachTimeout = Convert.ToInt32(Resources.TimingInTimeOutValue);
				var adjustChangeTimeout = Convert.ToInt32(Resources.TimingInTimeOutValue);
				var adjustBarcodeId = setting.PosCorImageProsessor;
				builder = InvariableNaviCommands.ScriptCreatePv200CoordCorrection(adjustInput, adjustEachTimeout, 0, 1, adjustChangeTimeout, adjustBarcodeId);
			}

			file.ScriptOnProcessingStart = builder;

			// The reset keeps the start script from being written as the end script when
			// inspection is off.
			builder = string.Empty;
			if (setting.IsEnabledImageInspection == DisplayedDoNot.Do) {
				var readcodeInput = Convert.ToInt32(setting.CodeReadBundleControl == SignalInputTiming.EachAction);
				var readcodeEachTimeout = Convert.ToInt32(Resources.TimingInTimeOutValue);
				var readcodeChangeTimeout = Convert.ToInt32(Resources.TimingInTimeOutValue);
				var readcodeBarcodeId = setting.CodeReadImageProsessor;
				// These zeros are also passed to the DataMan and ABR builders.
				var pv200ImageAcquisition = 0;
				var pv200OnlyXyCheck = 0;

				// 画像処理装置別の切替
				if (setting.CodeReadImageProcessorType == ImageProcessorType.PV200) {
					// PV200
					if (setting.ImageInspectionType == ImageInspectionType.CompareModel) {
						// For PV200, only CompareModel inspection builds a script. Other
						// inspection types leave the end script empty.
						builder = InvariableNaviCommands.ScriptCreatePv200BarcodeCheckObject(readcodeInput, readcodeEachTimeout, 2, 3, readcodeChangeTimeout, readcodeBarcodeId, pv200ImageAcquisition, pv200OnlyXyCheck);
					}
				} else if (setting.CodeReadImageProcessorType == ImageProcessorType.DataMan) {
					// DataMan
					builder = InvariableNaviCommands.ScriptCreateDataManBarcodeCheckObject(readcodeInput, readcodeEachTimeout, readcodeChangeTimeout, pv200OnlyXyCheck);
				} else if (setting.CodeReadImageProcessorType == ImageProcessorType.ABR) {
					// ABR
					builder = InvariableNaviCommands.ScriptCreateAbrBarcodeCheckObject(readcodeInput, readcodeEachTimeout, readcodeChangeTimeout, pv200OnlyXyCheck);
				}
			}

			file.ScriptOnProcessingEnd = builder;
		}
	}
}
