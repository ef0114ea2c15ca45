/*
 * Builds the selectable border patterns for a two-dimensional code property and preselects the one
 * matching its current value. The list starts with an empty pattern of code '\0', followed by one
 * entry per character of the font in the 2D font slot. Each entry is labeled through the
 * property's type converter, and any font lookup error is stored in InitErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;
using System.Windows;

namespace Navi.ViewModels
{
	/// <summary>
	/// 縁取りパターンを選択するエディタの ViewModel クラスです。
	/// </summary>
	/// <seealso cref="CharCodeSelectorViewModelBase{TwoDimBarcodeObject, PatternCodeViewModelBase}"/>
	public class PatternCodeEditorViewModel : CharCodeSelectorViewModelBase<TwoDimBarcodeObject, PatternCodeViewModelBase>
	{
		protected override void CreateTargetCodes(TwoDimBarcodeObject source, PropertyDescriptor descriptor)
		{
			TargetCodes?.Update(target =>
			{
				// Added first, so the empty pattern is present even when the font list cannot be
				// read.
				target.Add(CreateEmptyPatternCode());

				string errorMessage;
				target.AddRange(CreatePatternCodes(source, descriptor, out errorMessage));
				InitErrorMessage = errorMessage;
			}, true);
		}

		protected override void SetDefaultSelectedCode(TwoDimBarcodeObject source, PropertyDescriptor descriptor)
		{
			// The value is cast to int and compared as ushort with each code, so 0 selects the
			// empty pattern. If nothing matches, SelectedCode is null.
			int defaultValue = (int)descriptor.GetValue(source);
			SelectedCode = TargetCodes?
				.OfType<PatternCodeViewModelBase>()?
				.FirstOrDefault(p => p.Code == (ushort)defaultValue);
		}

		EmptyPatternCodeViewModel CreateEmptyPatternCode()
		{
			var pattern = new EmptyPatternCodeViewModel();
			try
			{
				pattern.Initialize();
				return pattern;
			}
			catch
			{
				pattern.Dispose();
				throw;
			}
		}

		IEnumerable<PatternCodeViewModel> CreatePatternCodes(TwoDimBarcodeObject source, PropertyDescriptor descriptor, out string errorMessage)
		{
			var charList = VectorHelper.GetFontCharList(LmData.Properties.Constants.Default.FontSlotNo2D, out errorMessage);
			if (charList == null)
			{
				// The error text from the lookup still reaches InitErrorMessage through the out
				// parameter.
				return Enumerable.Empty<PatternCodeViewModel>();
			}

			var context = new ContextInformation(descriptor, source);
			var culture = Thread.CurrentThread.CurrentUICulture;
			var targetType = typeof(string);
			var patterns = new List<PatternCodeViewModel>();
			foreach (var code in charList)
			{
				// If the converter cannot produce strings, every character is skipped and only the
				// empty pattern remains.
				if (!descriptor.Converter.CanConvertTo(context, targetType))
				{
					continue;
				}
				var character = (char)code;
				var displayName = (string)descriptor.Converter.ConvertTo(context, culture, (int)code, targetType);
				var pattern = new PatternCodeViewModel(character, displayName);
				try
				{
					pattern.Initialize();
					patterns.Add(pattern);
				}
				catch
				{
					pattern.Dispose();
					throw;
				}
			}
			return patterns;
		}
	}
}
