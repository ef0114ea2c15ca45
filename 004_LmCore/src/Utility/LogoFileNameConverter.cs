using System.ComponentModel;

namespace LmCore.Utility
{
    /// <summary>
    /// ロゴファイル名用のコンバーターです。
    /// </summary>
    public class LogoFileNameConverter : StringConverter
    {
    }
}
