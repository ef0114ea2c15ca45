/*
 * Code-behind that only loads the window's XAML markup, so its sizing, title bar, system menu and
 * closing behavior all come from the Dialog base class.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Fluent;
using Microsoft.Xaml.Behaviors;
using ControlzEx.Behaviors;
using ZenlaLix.WPF.AttachedProperties;
using ZenlaLix.WPF.Utilities;
using Microsoft.Win32;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class CustomShapeElementEditor : Dialog
    {
        public CustomShapeElementEditor()
        {
            InitializeComponent();
        }
    }
}
