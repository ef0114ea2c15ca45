/*
 * Declares a class whose type and constructor are marked Obsolete with error set to true, so any
 * use of it fails to compile. It holds private bool dictionaries keyed by feature, object, script,
 * figure, operation, barcode and setting kinds.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    [Obsolete("使うな", true)]
	public class OptionalFeatures
	{
		private Dictionary<OptionalFeatureType, bool> activations;
		private Dictionary<MarkingObjectType, bool> objectActivations;
		private Dictionary<ScriptType, bool> scriptActivations;
		private Dictionary<FigureType, bool> figureActivations;
		private Dictionary<OperationSettingType, bool> circularArcActivations;
		private Dictionary<BarcodeKind, bool> barcodeActivations;
		private Dictionary<SettingType, bool> settingActivations;

		[Obsolete("使うな", true)]
		public OptionalFeatures()
		{
		}
	}
}
