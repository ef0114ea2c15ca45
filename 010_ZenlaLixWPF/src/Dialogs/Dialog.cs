/*
 * Base window for the application's dialogs: it fixes dialog-style defaults for sizing, resizing,
 * taskbar and topmost, and wires a Fluent RibbonTitleBar and WindowCommands taken from its
 * template. OnApplyTemplate picks up the template parts and binds HideClose into the window
 * commands, and OnSourceInitialized hooks the native window procedure so system menu handling gets
 * ResizeMode and HideClose. OnClosed removes that hook and the event handlers. Size changes
 * refresh the title bar and commands at once, while the first load defers a title bar remeasure to
 * idle time. IsClosed lets callers tell whether the dialog has already closed.
 */
using ControlzEx.Behaviors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using Microsoft.Xaml.Behaviors;
using ZenlaLix.WPF.AttachedProperties;
using ZenlaLix.WPF.Utilities;
using Fluent;
using System.Runtime.CompilerServices;
using Navi.Utilities;
using System.Windows.Threading;
using System.Windows.Media;

namespace ZenlaLix.WPF.Dialogs
{
    /// <summary>
    /// Template parts the control template is expected to supply; OnApplyTemplate looks up only the
    /// title bar and the commands container, and skips either one if it is missing or of another
    /// type.
    /// </summary>
    [TemplatePart(Name = PART_TitleBar, Type = typeof(RibbonTitleBar))]
    [TemplatePart(Name = PART_CommandsContainer, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_ContentPresenter, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_Border, Type = typeof(Border))]
    public class Dialog : ControlzEx.WindowChromeWindow
    {
        #region Private Constant
        #region PART

        private const string PART_TitleBar = "PART_TitleBar";
        private const string PART_CommandsContainer = "PART_CommandsContainer";
        private const string PART_ContentPresenter = "PART_ContentPresenter";
        private const string PART_Border = "PART_Border";

        #endregion
        #endregion

        #region Static Field

        #region DependencyProperty

        /// <summary>
        /// Border brush for when the window is inactive; it defaults to null until a style or
        /// caller sets it.
        /// </summary>
        public static readonly DependencyProperty NonActiveBorderBrushProperty
            = DependencyProperty.Register(
                "NonActiveBorderBrush",
                typeof(Brush),
                typeof(Dialog),
                new PropertyMetadata(default(Brush))
                );

        /// <summary>
        /// Title bar height exposed to the template; it defaults to 0.
        /// </summary>
        public static readonly DependencyProperty TitleBarHeightProperty
            = DependencyProperty.Register(
                "TitleBarHeight",
                typeof(double),
                typeof(Dialog),
                new PropertyMetadata(DoubleBoxes.Zero)
                );
        public static readonly DependencyProperty TitleBackgroundProperty
            = DependencyProperty.Register(
                "TitleBackground",
                typeof(Brush),
                typeof(Dialog),
                new PropertyMetadata()
                );

        public static readonly DependencyProperty TitleForegroundProperty
            = DependencyProperty.Register(
                "TitleForeground",
                typeof(Brush),
                typeof(Dialog),
                new PropertyMetadata()
                );

        public static readonly DependencyProperty WindowCommandsProperty
            = DependencyProperty.Register(
                "WindowCommands",
                typeof(WindowCommands),
                typeof(Dialog),
                new PropertyMetadata()
            );

        /// <summary>
        /// When true, the close command is hidden: OnApplyTemplate binds this value into
        /// WindowCommands, and the system menu code receives its negation as the show-close flag.
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty HideCloseProperty
            = DependencyProperty.Register(
                "HideClose",
                typeof(bool),
                typeof(Dialog),
                new PropertyMetadata(BooleanBoxes.FalseBox)
            );

        #endregion

        #endregion

        #region Private Field
        /// <summary>
        /// Title bar found in the template; it stays null if the template lacks one, which
        /// Remeasure and OnSizeChanged both tolerate.
        /// </summary>
        private RibbonTitleBar _titleBar;
        /// <summary>
        /// Source the window procedure hook was added to, kept so OnClosed can remove the same
        /// hook; it stays null when no native handle was available.
        /// </summary>
        private HwndSource _hookedSource;
        #endregion

        #region Public Property

        public Brush NonActiveBorderBrush
        {
            get => (Brush)GetValue(NonActiveBorderBrushProperty);
            set => SetValue(NonActiveBorderBrushProperty, value);
        }

        public double TitleBarHeight
        {
            get => (double)GetValue(TitleBarHeightProperty);
            set => SetValue(TitleBarHeightProperty, value);
        }

        public Brush TitleBackground
        {
            get => (Brush)GetValue(TitleBackgroundProperty);
            set => SetValue(TitleBackgroundProperty, value);
        }
        public Brush TitleForeground
        {
            get => (Brush)GetValue(TitleForegroundProperty);
            set => SetValue(TitleForegroundProperty, value);
        }
        public WindowCommands WindowCommands
        {
            get => (WindowCommands)GetValue(WindowCommandsProperty);
            set => SetValue(WindowCommandsProperty, value);
        }

        public bool HideClose
        {
            get => (bool)GetValue(HideCloseProperty);
            set => SetValue(HideCloseProperty, value);
        }
        #endregion

        #region Contructor
        /// <summary>
        /// Changes the defaults for every Dialog subclass: a derived editor that sets nothing sizes
        /// itself to its content, cannot be resized, stays out of the taskbar and opens topmost
        /// until its content first renders.
        /// </summary>
        static Dialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(typeof(Dialog)));
            BorderThicknessProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(new Thickness()));
            WindowStyleProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(WindowStyle.SingleBorderWindow));
            AllowsTransparencyProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));
            ShowInTaskbarProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));
            SizeToContentProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(SizeToContent.WidthAndHeight));
            ResizeModeProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(ResizeMode.NoResize));
            TopmostProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(BooleanBoxes.TrueBox));
        }
        /// <summary>
        /// Starts centered on the owner, and OnApplyTemplate switches to screen centering when no
        /// owner is set. The size and load handlers attached here are detached in OnClosed.
        /// </summary>
        public Dialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            IsClosed = false;
            SizeChanged += OnSizeChanged;
            Loaded += OnLoaded;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Becomes true only at the end of OnClosed, after DataContext has been cleared.
        /// </summary>
        public bool IsClosed { get; private set; }
        #endregion

        #region override
        #region オーバーライド - OnApplyTemplate
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.GetTemplateChild(PART_TitleBar) is RibbonTitleBar titleBar) _titleBar = titleBar;
            // Creates an empty command set when none was supplied, so the HideClose binding always
            // has a target.
            this.WindowCommands ??= new WindowCommands();
            // The binding keeps Fluent's close-button setting in step with this window's
            // HideClose, including later changes.
            this.WindowCommands.SetBinding(FluentWindowCommandsProperties.HideCloseProperty, new Binding() { Path = new PropertyPath(HideCloseProperty), Source = this });
            // Marks the commands area as hit-testable inside the window chrome, so its buttons
            // receive mouse input.
            if (this.GetTemplateChild(PART_CommandsContainer) is ContentPresenter commandsContainer) commandsContainer.SetValue(ControlzEx.WindowChrome.IsHitTestVisibleInChromeProperty, true);
            // Without an owner, CenterOwner from the constructor has nothing to center on, so the
            // screen is used instead.
            if (Owner is null) this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        #endregion

        #region オーバーライド - OnSourceInitialized
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var hwnd = new WindowInteropHelper(this).Handle;
            // The hook is added only when a native handle exists, and the source is stored so the
            // same delegate can be removed later. The system menu is adjusted once here from the
            // current ResizeMode and whether close is shown.
            if (IntPtr.Zero != hwnd)
            {
                var _source = HwndSource.FromHwnd(hwnd);
                _source.AddHook(OnHookWindowProcedure);
                this._hookedSource = _source;
                SystemMenuModifier.DeleteMenus(hwnd, ResizeMode, !this.HideClose);
            }
        }
        #endregion

        #region オーバーライド - OnContentRendered
        protected override void OnContentRendered(EventArgs e)
        {
            // Topmost from the static defaults lasts only until the first render, so the dialog
            // appears in front without staying above other windows afterwards.
            if (this.Topmost)
                this.Topmost = false;
            base.OnContentRendered(e);
        }
        #endregion

        #region オーバーライド - OnClosing
        protected override void OnClosing(CancelEventArgs e)
        {
            // Base runs first so Closing handlers can cancel; focus returns to the owner only for
            // a close that will go ahead.
            base.OnClosing(e);
            if (e.Cancel == false)
                this.Owner?.Focus();
        }
        #endregion

        #region オーバーライド - OnClosed
        protected override void OnClosed(EventArgs e)
        {
            // Handlers and the hook are removed before base.OnClosed, while DataContext is cleared
            // after it, so Closed handlers still see the bound data.
            SizeChanged -= OnSizeChanged;
            Loaded -= OnLoaded;
            _hookedSource?.RemoveHook(OnHookWindowProcedure);

            base.OnClosed(e);
            this.DataContext = null;
            IsClosed = true;
        }
        #endregion

        protected override void InitializeGlowWindowBehavior()
        {
            base.InitializeGlowWindowBehavior();

            // Takes the last GlowWindowBehavior attached after the base initialization and clears
            // its title.
            var glowBehavior = Interaction.GetBehaviors(this).OfType<GlowWindowBehavior>().LastOrDefault();
            glowBehavior.ClearGlowWindowTitle();

        }
        #endregion

        #region Private Method

        #region イベント - OnSizeChanged
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Invalidating Visibility makes the title bar re-evaluate it at the new size, and
            // UpdateSize refreshes the commands' width state.
            _titleBar?.InvalidateProperty(VisibilityProperty);
            UpdateSize(this.WindowCommands);
        }
        #endregion

        #region イベント - OnLoaded
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only a manually sized window skips the deferred remeasure; every other SizeToContent
            // mode runs it.
            if (this.SizeToContent == SizeToContent.Manual) return;

            // ApplicationIdle priority runs the remeasure only after higher-priority work already
            // queued on the dispatcher, such as input, layout and rendering.
            this.RunInDispatcherAsync(() =>
            {
                // cppから出力したポップアップ画面中にメッセージ更新処理が走り、InvalidateしてしまいHeight, Widthプロパティが再計測されてしまうAccess Vialationが出る
                // ApplicationIdle中にメッセージ更新処理を潰してやる
                Remeasure(_titleBar);
            }, DispatcherPriority.ApplicationIdle);
        }
        #endregion

        #region ウィンドウプロシージャ
        private IntPtr OnHookWindowProcedure(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The helper decides whether the message counts as handled; the hook itself always
            // returns zero.
            SystemMenuModifier.HandleWindowProcedure(msg, wParam, ref handled, ResizeMode, !this.HideClose);
            return IntPtr.Zero;
        }
        #endregion

        #region サイズ更新処理
        private static void Remeasure(RibbonTitleBar titleBar)
        {
            if (titleBar is null) return;
            // Measures with the title bar's current rendered size, then forces a measure and
            // arrange pass; it does nothing if the template supplied no title bar.
            var size = new Size(titleBar.ActualWidth, titleBar.ActualHeight);
            titleBar.Measure(size);
            titleBar.ForceMeasureArrange();
        }
        private static void UpdateSize(WindowCommands windowCommands)
        {
            if (windowCommands is null) return;
            // Forces the items panel visibility to be recomputed, then stores the items control's
            // current width in LastVisibleWidth. It is skipped when there are no commands, and the
            // width step is skipped when there is no items control.
            windowCommands.InvalidateProperty(WindowCommands.ItemsPanelVisibilityProperty);

            var itemsControl = windowCommands.ItemsControl;
            if (itemsControl is not null)
            {
                itemsControl.SetValue(RibbonProperties.LastVisibleWidthProperty, itemsControl.ActualWidth);
            }
        }
        #endregion


        #endregion
    }
}
