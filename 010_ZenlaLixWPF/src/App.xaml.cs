/*
 * Starts the WPF side of the program and shuts it down in order. Initialize must run before Run:
 * it shows a splash screen, starts the shared infrastructure with the password and sets up WPF
 * helpers before loading the XAML. OnStartup shows the main window. OnExit releases WPF helpers,
 * infrastructure and launch state, then may restart the app. Dispatcher exceptions are passed to
 * IllegalDisconnectionProcess, which reports through the main view model's messenger, or through a
 * plain message box when there is none, and decides whether to shut down.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Livet;
using Navi.Messaging;
using Navi.Process;
using Navi.Utilities;
using Navi.ViewModels;
using ZenlaLix.WPF.Dialogs;
using ZenlaLix.WPF.Utilities;

namespace ZenlaLix.WPF
{
    public partial class App : Application
    {
        /// <summary>
        /// Set first thing in OnExit so exceptions raised during teardown are swallowed instead of
        /// reported.
        /// </summary>
        private bool isShuttingDown = false;

        /// <summary>
        /// Infrastructure starts before InitializeWpfRelated and InitializeComponent, so later
        /// steps can rely on it.
        /// </summary>
        internal void Initialize(string password)
        {
            SplashScreen ss = new SplashScreen("Assets/Images/LMNS.bmp");
            // autoClose is true, so the splash closes on its own once startup finishes; topMost is
            // true.
            ss.Show(true, true);

            LmCore.Utility.AppInfrastructure.Initialize(password);

            InitializeWpfRelated();

            this.InitializeComponent();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // As the first Window created, this becomes Application.MainWindow, which the
            // exception handler later reads.
            MainWindow mainWindow = new MainWindow();
            mainWindow.DataContext = new MainWindowViewModel();

            // Showing is queued at Normal priority, so it runs only after OnStartup returns and
            // the dispatcher loop is running.
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new SendOrPostCallback((w) =>
                {
                    if (w is Window window)
                    {
                        window.Show();
                        window.WindowState = WindowState.Maximized;
                    }
                }),
            mainWindow);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            this.isShuttingDown = true;

            // Teardown runs in the reverse of setup: WPF helpers, then infrastructure, then launch
            // state. The restart check comes last, after base.OnExit.
            this.AbandonWpfRelated();
            LmCore.Utility.AppInfrastructure.Abandon();
            LmCore.Utility.AppLaunchingState.Abandon();

            base.OnExit(e);

            AppShutdownHelper.RestartIfNeeded();
        }

        /// <summary>
        /// Every exception reaching here is marked handled. The app exits with code 1 only when the
        /// process reports that a shutdown is needed.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (this.isShuttingDown == true)
            {
                e.Handled = true;
                return;
            }

            IllegalDisconnectionProcess proc;

            if (this.MainWindow?.DataContext is ViewModelBase vm)
            {
                MessengerProxy messengerProxy = vm.CreateMessengerProxy();

                // Each confirm token is routed to the message key that shows a message; the save
                // token goes to the key that shows a save-file dialog.
                messengerProxy.Register(IllegalDisconnectionProcessToken.Confirm, "MK_ShowMessage");
                messengerProxy.Register(SaveProcessToken.Confirm, "MK_ShowMessage");
                messengerProxy.Register(WinFileSaveProcessToken.Confirm, "MK_ShowMessage");
                messengerProxy.Register(WinFileSaveProcessToken.SaveFile, "MK_ShowSaveFileDialog");

                proc = new IllegalDisconnectionProcess(messengerProxy);
            }
            else
            {
                // Used when there is no main window or its DataContext is not a ViewModelBase.
                proc = new IllegalDisconnectionProcess(this.ShowMessageWithoutMainWindow);
            }

            proc.HandleUnhandledException(
                e.Exception,
                out bool needsShutdown);

            e.Handled = true;

            if (needsShutdown == true)
            {
                this.Shutdown(1);
            }
        }

        /// <summary>
        /// Fallback display used without a main window. A null message is ignored.
        /// </summary>
        private void ShowMessageWithoutMainWindow(ConfirmationMessage2 message)
        {
            if (message != null)
            {
                MessageBox.Show(
                    message.Text,
                    message.Caption,
                    message.Button,
                    message.Image,
                    message.DefaultResult,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void InitializeWpfRelated()
        {
            // Gives Livet's DispatcherHelper the UI dispatcher so other threads can marshal work
            // to it.
            DispatcherHelper.UIDispatcher = this.Dispatcher;

            // メッセージボックスの強制終了ヘルパーの設定.
            this.InitializeMessageBoxClosingHelper();

            // カルチャ情報の設定
            this.SetLanguageProperty();
        }

        private void AbandonWpfRelated()
        {
            WatchedDialogContainer.GetInstance().Abandon();
        }

        private void InitializeMessageBoxClosingHelper()
        {
            // Window list is read when the action runs, not when it is registered.
            Action closeAll = () =>
            {
                // Copied to an array first, because closing a window removes it from Windows
                // during the loop.
                MessageBox2[] messageBoxes = this.Windows?.OfType<MessageBox2>().ToArray();

                if (messageBoxes != null)
                {
                    foreach (var mb in messageBoxes)
                    {
                        mb.Close();
                    }
                }
            };

            MessageBoxClosingHelper.CloseAllAction = closeAll;
        }

        private void SetLanguageProperty()
        {
            // If the UI culture is null, WPF keeps its default language.
            System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;

            if (ci != null)
            {
                FrameworkPropertyMetadata meta = new FrameworkPropertyMetadata();
                meta.DefaultValue = System.Windows.Markup.XmlLanguage.GetLanguage(ci.IetfLanguageTag);

                // Changes the default Language of every FrameworkElement, so bindings format with
                // the UI culture. OverrideMetadata may only be called once per type, so this must
                // run once per process.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), meta);
            }
        }
    }
}
