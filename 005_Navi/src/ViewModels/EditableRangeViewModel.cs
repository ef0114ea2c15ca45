/*
 * Holds one editable range, identified by a collection id, with separate text for browsing and for
 * editing, plus a display name and sample input taken from that id. Validation goes through
 * IPropertyValidationHandler: only the two range-text properties holding strings are checked,
 * against the rules EditableRange keeps for this id.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

namespace Navi.ViewModels
{
	public class EditableRangeViewModel : ViewModelBase, IPropertyValidationHandler
	{
		public EditableRangeViewModel(
			EditableRangeCollectionId id, 
			EditableRange forEdit, 
			EditableRange forBrowse)
		{
			_key = id;
			_name = EnumHelper.GetDisplayName(_key);
			_inputExample = EditableRange.GetSampleText(id);
			// A null range gives empty text, so bindings never read null from either property.
			rangeTextForView = forBrowse?.RangeText ?? string.Empty;
			rangeTextForEdit = forEdit?.RangeText ?? string.Empty;
		}

		[LocalizedDisplayName("Name")]
		public string Name
		{
			get { return _name; }
		}

		public string RangeTextForView
		{
			get { return rangeTextForView; }
			set { SetPropertyValue(value, ref rangeTextForView, "RangeTextForView"); }
		}

		public string RangeTextForEdit
		{
			get { return rangeTextForEdit; }
			set { SetPropertyValue(value, ref rangeTextForEdit, "RangeTextForEdit"); }
		}

		public string InputExample
		{
			get { return _inputExample; }
		}

		internal EditableRangeCollectionId Key
		{
			get { return _key; }
		}

		public bool Validate(string propertyName, object value, out string errorMessage)
		{
			var shouldValidate = false;
			if ((propertyName == "RangeTextForView") ||
				(propertyName == "RangeTextForEdit"))
			{
				if (value is string) shouldValidate = true;
			}
			// Any other property name, or a value that is not a string, returns false with an
			// empty message.
			if (shouldValidate == false)
			{
				errorMessage = string.Empty;
				return false;
			}

			var str = value != null ? value.ToString() : null;
			if (str == null) 
				str = string.Empty;
			var s = str;
			// Passing Key means the text is checked against the same collection the sample text
			// came from.
			return EditableRange.IsValid(Key, s, out errorMessage);
		}

		private readonly EditableRangeCollectionId _key;
		private readonly string _name = string.Empty;
		private readonly string _inputExample = string.Empty;
		private string rangeTextForView = string.Empty;
		private string rangeTextForEdit = string.Empty;
	}
}
