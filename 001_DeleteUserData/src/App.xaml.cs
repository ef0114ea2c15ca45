using System.Windows;

namespace DeleteUserData
{
    /// <summary>
    /// アプリケーション
    /// </summary>
    public partial class App : Application
    {
    }
}
