/*
 * Lets the user pick one character code from a list and insert it into a text editor through the
 * InsertText action. Initialize decides from the target object's type whether the list shows
 * registered user characters or control characters, and builds the matching view models. Apply
 * passes the chosen code's text to InsertText and asks the owner to close the window. Cancel only
 * asks for the close.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using Navi.Utilities;

namespace Navi.ViewModels
{
    public class UserCharacterEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        private DispatcherCollectionEx<CharCodeViewModel> targetCodes;
        private CharCodeViewModel selectedCode;
        private bool allowInputUserChar;
        private bool allowInputCtrlChar;
        private ICommand cancelCommand;
        private ICommand applyCommand;

        public UserCharacterEditorViewModel()
        {
        }

        /// <summary>
        /// Raised for both cancel and a successful insert, each time with CancelEventArgs(true).
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        #region Properties

        /// <summary>
        /// Get or set the code.
        /// </summary>
        public DispatcherCollectionEx<CharCodeViewModel> TargetCodes
        {
            get => this.targetCodes;
            private set
            {
                // The callback given to SetPropertyValue calls Abandon on whatever targetCodes
                // holds when the callback runs, and Abandon's own callback sets the field to null.
                this.SetPropertyValue(value, ref this.targetCodes, () =>
                {
                    this.targetCodes.Abandon(() =>
                    {
                        this.targetCodes = null;
                    }, true);
                }, true);
            }
        }

        /// <summary>
        /// Get or set the selected code.
        /// </summary>
        public CharCodeViewModel SelectedCode
        {
            get => this.selectedCode;
            set => this.SetPropertyValue(value, ref this.selectedCode);
        }

        /// <summary>
        /// Cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.cancelCommand
                    , (p) => this.Cancel());
            }
        }

        /// <summary>
        /// Apply command.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return this.CreateRelayCommand(ref this.applyCommand
                    , (p) => this.InsertCodeText()
                    , (p) => ((this.InsertText != null) && (this.SelectedCode != null)));
            }
        }

        /// <summary>
        /// 利用者処理文字の使用可否を取得する。
        /// </summary>
        /// <value>
        /// 利用者処理文字の使用可能の場合はtrue。そうでない場合はfalse。
        /// </value>
        public bool AllowInputUserChar
        {
            get => this.allowInputUserChar;
            private set => this.SetPropertyValue(value, ref this.allowInputUserChar);
        }

        /// <summary>
        /// 制御コード文字の使用可否を取得する。
        /// </summary>
        /// <value>
        /// 制御コード文字の使用可能の場合はtrue。
        /// そうでない場合はfalse。
        /// </value>
        public bool AllowInputCtrlChar
        {
            get => this.allowInputCtrlChar;
            private set => this.SetPropertyValue(value, ref this.allowInputCtrlChar);
        }

        /// <summary>
        /// Get or set the action to insert a text.
        /// </summary>
        internal Action<string> InsertText { private get; set; }

        /// <summary>
        /// Return true.
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        #endregion // Properties

        #region Method

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="targetObj">The output object.</param>
        internal void Initialize(IFunctionTextHandler targetObj)
        {
            // At most one of the two flags ends up true. Text objects, lookup list items and
            // unlisted types get user characters, barcodes get control characters, and TrueType
            // objects get neither.
            if (targetObj is LmCore.MarkingData.TextObject || targetObj is LmCore.MarkingData.LookupListItem)
            {
                // 入力欄の場合。
                this.AllowInputUserChar = true;
                this.AllowInputCtrlChar = false;
            }
            else if (targetObj is LmCore.MarkingData.BarcodeObject)
            {
                // バーコードオブジェクトの場合。
                this.AllowInputUserChar = false;
                this.AllowInputCtrlChar = true;
            }
            else if (targetObj is LmCore.MarkingData.TrueTypeObject)
            {
                // TTDオブジェクトの場合。
                this.AllowInputUserChar = false;
                // With both flags false, no collection is built and TargetCodes keeps its previous
                // value, which is null on a new instance.
                this.AllowInputCtrlChar = false;
            }
            else
            {
                // その他。
                this.AllowInputUserChar = true;
                this.AllowInputCtrlChar = false;
            }

            if (this.AllowInputUserChar)
            {
                var codes = CharacterCodeList.GetInstance().GetRegisteredUserCharacters();
                var con = new DispatcherCollectionEx<CharCodeViewModel>();
                // The collection is filled inside Update and is assigned to TargetCodes only after
                // every item has been added.
                con.Update((target) =>
                {
                    foreach (var c in codes)
                    {
                        var vm = new UserCharCodeViewModel(c);
                        try
                        {
                            vm.Initialize();
                        }
                        catch
                        {
                            // Disposes the view model whose Initialize failed, then rethrows. The
                            // exception leaves Initialize before TargetCodes is assigned.
                            vm.Dispose();
                            throw;
                        }
                        target.Add(vm);
                    }
                }, true);
                this.TargetCodes = con;
            }
            if (this.AllowInputCtrlChar)
            {
                // Same build as above, but over the control character list with
                // CtrlCharCodeViewModel items.
                var codes = CharacterCodeList.GetInstance().GetControlCharacters();
                var con = new DispatcherCollectionEx<CharCodeViewModel>();
                con.Update((target) =>
                {
                    foreach (var c in codes)
                    {
                        var vm = new CtrlCharCodeViewModel(c);
                        try
                        {
                            vm.Initialize();
                        }
                        catch
                        {
                            vm.Dispose();
                            throw;
                        }
                        target.Add(vm);
                    }
                }, true);
                this.TargetCodes = con;
            }
        }

        /// <summary>
        /// Cancel the dialog.
        /// </summary>
        private void Cancel()
        {
            // Cancel raises the close request directly and does not call InsertText.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        /// <summary>
        /// Raise window close event. (sender is NOT 'this' but calling owner.)
        /// </summary>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>
        /// Insert the selected code into text editor.
        /// </summary>
        private void InsertCodeText()
        {
            if (this.InsertText != null)
            {
                // Uses the string form of the selected code. An empty result leaves the dialog
                // open and inserts nothing.
                var t = this.SelectedCode.Code.ToString();
                if (string.IsNullOrEmpty(t) == false)
                {
                    this.InsertText(t);
                    // The close is requested only after the text has been handed to the editor.
                    this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
                }
            }
        }
        #endregion // Method
    }

    /// <summary>
    /// ユーザー文字コードの表示用ビューモデル。
    /// </summary>
    public class UserCharCodeViewModel : CharCodeViewModel
    {
        // Construct.
        internal UserCharCodeViewModel(char code)
            : base(code, code.ToString())
        {
        }

        // Gets a thumbnail target by selected char code.
        protected override ImageSource GetThumbnail(char code)
        {
            // Draws the character at 20 by 20 from the user font slot. CtrlCharCodeViewModel does
            // not override this method, so its thumbnail comes from the base class.
            return VectorHelper.GetCharCodeThumbnail(
                code, Constants.Default.FontSlotNoUSER, new System.Windows.Size(20, 20));
        }
    }

    /// <summary>
    /// 制御コードの表示用ビューモデル。
    /// </summary>
    public class CtrlCharCodeViewModel : CharCodeViewModel
    {
        // Construct.
        internal CtrlCharCodeViewModel(char code)
            : base(code, code.ToString())
        {
        }
    }
}
