/*
 * Collects a comment for a backup and returns it through ApplyAction, which the owner must set
 * before ApplyCommand can run. Text set through InputText is accepted only when
 * FullBackupParameter.ValidateCommentLength approves it. Apply passes the text on and closes with
 * Cancel false, while Cancel closes with Cancel true and passes nothing.
 */
using LmCore.Backup;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class BackupCommentInputViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region Fields

        private string _inputText = string.Empty;
        /// <summary>
        /// Exposed for display through MaxTextLength; SetInputText checks the length only through
        /// ValidateCommentLength, not through this field.
        /// </summary>
        private int _maxTextLength = 300;
        private int _currentInputTextLength;
        private ICommand _applyCommand;
        private ICommand _cancelCommand;
        #endregion

        #region Constructors

        public BackupCommentInputViewModel()
        {
            // Intentionally blank.
        }
        #endregion

        #region Events

        public event CancelEventHandler WindowCloseRequest;
        #endregion

        #region IWindowRequester members

        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }
        #endregion

        #region Properties

        public string InputText
        {
            get { return _inputText; }
            set { SetInputText(value); }
        }

        public int CurrentInputTextLength
        {
            get { return _currentInputTextLength; }
            private set { SetPropertyValue(value, ref _currentInputTextLength); }
        }

        public int MaxTextLength
        {
            get { return _maxTextLength; }
            private set { SetPropertyValue(value, ref _maxTextLength); }
        }
        #endregion

        #region Commands

        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCommand,
                    p => Cancel());
            }
        }
        #endregion

        #region Internal properties

        internal Action<string> ApplyAction
        {
            private get;
            set;
        }
        #endregion

        #region Command delegates

        private void SetInputText(string newText)
        {
            // Null is stored as an empty string, so InputText is never null after a set.
            newText = newText ?? string.Empty;
            // Rejected text is dropped without notification: InputText, CurrentInputTextLength and
            // the change event all keep their previous state.
            if (FullBackupParameter.ValidateCommentLength(newText))
            {
                CurrentInputTextLength = newText.Length;
                _inputText = newText;
                RaisePropertyChanged("InputText");
            }
        }

        private bool CanApply()
        {
            return (ApplyAction != null);
        }

        private void Apply()
        {
            if (!CanApply())
                return;

            ApplyAction?.Invoke(InputText ?? string.Empty);
            RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion
    }
}
