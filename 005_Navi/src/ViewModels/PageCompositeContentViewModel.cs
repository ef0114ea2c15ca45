/*
 * The base for pages that host several child view models in Contents, with one SelectedContent.
 * Replacing the selection or the collection runs each affected child's DeactivateCommand. When the
 * page is abandoned, children that support abandoning are abandoned first, and then the base
 * abandon logic runs.
 */
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 複合コンテンツ表示ページの ViewModel の共通部分。
    /// </summary>
    public abstract class PageCompositeContentViewModel : PageContentViewModel
    {
        protected PageCompositeContentViewModel()
        {
        }

        private DispatcherCollectionEx<ViewModelBase> _contents;
        public DispatcherCollectionEx<ViewModelBase> Contents
        {
            get => _contents;
            // The callback abandons the collection held in _contents at that moment. It clears the
            // field and then deactivates every item of the saved reference.
            protected set => SetPropertyValue(value, ref _contents, () =>
                {
                    _contents.Abandon(() =>
                    {
                        var backup = _contents;
                        _contents = null;
                        if (backup != null)
                        {
                            foreach (ViewModelBase item in backup)
                            {
                                Deactivate(item);
                            }
                        }
                    }, true);
                }, true);
        }

        private ViewModelBase _selectedContent;
        public ViewModelBase SelectedContent
        {
            get => _selectedContent;
            set
            {
                // The old selection is deactivated before it is replaced, even when the new value
                // is the same object.
                Deactivate(_selectedContent);
                SetPropertyValue(value, ref _selectedContent);
            }
        }

        protected override void AbandonContexts()
        {
            var contents = this.Contents;
            if (contents != null)
            {
                foreach (var item in contents)
                {
                    // Only children that implement ISupportContentAbandon are abandoned; the
                    // others are left alone.
                    if (item is ISupportContentAbandon supportAbandon)
                    {
                        supportAbandon.Abandon();
                    }
                }
            }
            base.AbandonContexts();
        }

        /// <summary>
        /// A null view model, or one without deactivation support, is ignored. The command runs
        /// only when CanExecute(null) is true.
        /// </summary>
        protected void Deactivate(ViewModelBase vm)
        {
            if (vm is ISupportContentDeactivation supportDeactivation)
            {
                var command = supportDeactivation.DeactivateCommand;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }
    }
}
