using ZenlaLix.Navi.Clipboard;
using ZenlaLix.Navi.Opengl;
using ZenlaLix.Navi.Services;
using ZenlaLix.Navi.Utilities;
using ZenlaLix.WPF.Utilities;
using LmCore.Controller;
using LmCore.Message;
using LmData.ExportController;
using LmData.FileImport;
using LmData.ImageCaptureData;
using LmData.ImageDataMap.Entities;
using LmCore.Database;
using System.Windows;
using System.Windows.Controls;
using LmData.Database.Dao;
using LmData.Database.Entities;
using ZenlaLix.Navi.Models.DrawShapes;
using ZenlaLix.Navi.Models.DrawShapes.Integrands.Command;
using ZenlaLix.Navi.Models.DrawShapes.Integrands;
using LmData.LotDataClasses;
using LmData.Utility;

namespace ZenlaLix.WPF.Dialogs
{
    public partial class FontFileSelector : Dialog
    {
        /// <summary>
        /// The dialog holding the middleLeft grid. As a Dialog it opens topmost, hidden from the
        /// taskbar, sized to content and centred on its owner, or on the screen when there is no
        /// owner.
        /// </summary>
        public FontFileSelector()
        {
            InitializeComponent();
        }
    }
}
