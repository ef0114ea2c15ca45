/*
 * Extends the standard property-changed arguments with typed old and new values. Both are fixed in
 * the constructor, since their setters are private.
 */
using System.ComponentModel;






namespace LmCore.Utility
{
	public class PropertyChangedExtendedEventArgs<T> : PropertyChangedEventArgs
	{
		
		public virtual T OldValue
		{

			get;

			private set;

		}



		public virtual T NewValue
		{

			get;

			private set;

		}



		public PropertyChangedExtendedEventArgs(string propertyName, T oldValue, T newValue)

			: base(propertyName)
		{

			this.OldValue = oldValue;

			this.NewValue = newValue;

		}

	}
}
