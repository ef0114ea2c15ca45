// Stand-in for Fluent.Ribbon (compile-only; WPF does not run here): the ribbon window, title bar,
// ribbon, tabs, groups, buttons and menu items that MainWindow.xaml and RibbonControl.xaml declare.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]
[assembly: XmlnsPrefix("urn:fluent-ribbon", "fluent")]

namespace Fluent
{
    /// <summary>
    /// A window with a ribbon title bar.
    /// </summary>
    [TemplatePart(Name = "PART_RibbonTitleBar", Type = typeof(RibbonTitleBar))]
    public class RibbonWindow : ControlzEx.WindowChromeWindow
    {
        /// <summary>The title bar from the window's template, or null.</summary>
        public RibbonTitleBar TitleBar { get; private set; }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TitleBar = GetTemplateChild("PART_RibbonTitleBar") as RibbonTitleBar;
        }
    }

    /// <summary>
    /// The title bar of a ribbon window; its header shows the title.
    /// </summary>
    public class RibbonTitleBar : HeaderedItemsControl
    {
    }

    /// <summary>
    /// The command buttons (minimize, maximize, close) of a window's title bar.
    /// </summary>
    [TemplatePart(Name = "PART_ItemsControl", Type = typeof(ItemsControl))]
    public class WindowCommands : ItemsControl
    {
        /// <summary>The items control of the template that shows the commands, or null.</summary>
        public ItemsControl ItemsControl { get; private set; }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ItemsControl = GetTemplateChild("PART_ItemsControl") as ItemsControl;
        }

        /// <summary>ItemsPanelVisibility dependency property.</summary>
        public static readonly DependencyProperty ItemsPanelVisibilityProperty =
            DependencyProperty.Register("ItemsPanelVisibility", typeof(Visibility), typeof(WindowCommands), new PropertyMetadata(Visibility.Visible));
    }

    /// <summary>
    /// The ribbon: its tabs, the application menu and the quick access tool bar items.
    /// </summary>
    [ContentProperty("Tabs")]
    public class Ribbon : Control
    {
        /// <summary>Menu dependency property.</summary>
        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register("Menu", typeof(UIElement), typeof(Ribbon), new PropertyMetadata(null));

        /// <summary>The tabs.</summary>
        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        /// <summary>The items of the tool bar beside the tabs.</summary>
        public ObservableCollection<UIElement> ToolBarItems { get; } = new ObservableCollection<UIElement>();

        /// <summary>The application menu (a Backstage).</summary>
        public UIElement Menu
        {
            get { return (UIElement)GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }
    }

    /// <summary>
    /// The control that shows the ribbon's tabs and selects one.
    /// </summary>
    public class RibbonTabControl : Selector
    {
    }

    /// <summary>
    /// One ribbon tab holding its groups.
    /// </summary>
    public class RibbonTabItem : HeaderedItemsControl
    {
        /// <summary>IsSelected dependency property.</summary>
        public static readonly DependencyProperty IsSelectedProperty =
            Selector.IsSelectedProperty.AddOwner(typeof(RibbonTabItem));

        /// <summary>Whether this tab is the selected one.</summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }

    /// <summary>
    /// A group of controls on a ribbon tab.
    /// </summary>
    public class RibbonGroupBox : HeaderedItemsControl
    {
    }

    /// <summary>
    /// A ribbon button.
    /// </summary>
    public class Button : System.Windows.Controls.Button
    {
        /// <summary>Header dependency property.</summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(Button), new PropertyMetadata(null));

        /// <summary>The caption shown on the button.</summary>
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }

    /// <summary>
    /// A ribbon button that opens a menu of its items.
    /// </summary>
    public class DropDownButton : HeaderedItemsControl
    {
    }

    /// <summary>
    /// A ribbon menu item.
    /// </summary>
    public class MenuItem : System.Windows.Controls.MenuItem
    {
    }
}
