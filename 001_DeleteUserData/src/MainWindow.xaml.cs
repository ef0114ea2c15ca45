using System.Windows;

namespace DeleteUserData
{
    /// <summary>
    /// メインウィンドウ
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            // Builds the controls declared in MainWindow.xaml; the title and button captions are
            // read from Resources at that point.
            InitializeComponent();
        }
    }
}
