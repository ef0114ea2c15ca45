/*
 * Abstract base for a selectable character entry. It fixes the character code and display name at
 * construction and loads a thumbnail image only when Initialize is called. Subclasses supply the
 * image by overriding GetThumbnail, because the base returns none.
 */
using LmCore.Utility;
using System.ComponentModel;
using System.Windows.Media;

namespace Navi.ViewModels
{
    public abstract class CharCodeViewModel : ViewModelBase
    {
        #region Fields

        private string _displayName = string.Empty;
        private char _code;
        private ImageSource _thumbnail;
        #endregion

        #region Constructors

        protected CharCodeViewModel(char code, string displayName)
        {
            this.Code = code;
            this.DisplayName = displayName;
        }
        #endregion

        #region Properties

        public char Code
        {
            get { return _code; }
            private set { SetPropertyValue(value, ref _code); }
        }

        public string DisplayName
        {
            get { return _displayName; }
            private set { SetPropertyValue(value, ref _displayName); }
        }

        public ImageSource Thumbnail
        {
            get { return _thumbnail; }
            private set
            {
                // The callback passed to SetPropertyValue clears the field and calls Cleanup on
                // the image it held, inside a finally block.
                SetPropertyValue(value, ref _thumbnail,
                    () =>
                    {
                        var oldValue = _thumbnail;
                        try { _thumbnail = null; }
                        finally { oldValue.Cleanup(); }
                    },
                    true);
            }
        }
        #endregion

        #region Initializer

        /// <summary>
        /// Kept out of the constructor so an override of GetThumbnail runs only after the derived
        /// constructor has finished; callers must invoke it to get a thumbnail.
        /// </summary>
        internal void Initialize()
        {
            Thumbnail = GetThumbnail(Code);
        }
        #endregion

        #region Protected methods

        protected virtual ImageSource GetThumbnail(char code)
        {
            return null;
        }
        #endregion
    }
}
