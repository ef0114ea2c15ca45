using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Fluent;
using Microsoft.Xaml.Behaviors;
using ControlzEx.Behaviors;
using ZenlaLix.Navi.Utilities;
using ZenlaLix.WPF.AttachedProperties;
using ZenlaLix.WPF.Utilities;
using LmCore.DeviceDevelop;
using LmCore.Controller;
using ZenlaLix.Navi.DrawCommands;
using ZenlaLix.Navi.Opengl;
using ZenlaLix.Navi.Services;
using LmCore.Util;
using LmData.Database;
using Microsoft.Win32;
using LaserMarkerNAVIsmart.Internals.Properties;
using ZenlaLix.Navi.Clipboard;
using ZenlaLix.Navi.Models.DrawShapes;
using ZenlaLix.Navi.Models.DrawShapes.Integrands;
using ZenlaLix.Navi.Models.DrawShapes.Integrands.Command;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class CustomShapeElementEditor : Dialog
    {
        /// <summary>
        /// This editor inherits its title bar, system-menu handling and its sizing and topmost
        /// defaults from Dialog. upper and pgEditingElement exist only once InitializeComponent
        /// runs.
        /// </summary>
        public CustomShapeElementEditor()
        {
            InitializeComponent();
        }
    }
}
