/*
 * Declares a settings contract that covers recorded model names, last chosen folder paths, visual
 * effects and culture, with Save and Upgrade operations. Because it extends
 * INotifyPropertyChanged, listeners can observe changes to these values.
 */
using System.ComponentModel;
using System.Globalization;

using LmCore.Utility;

namespace LmData.Properties
{
    public interface ISettingsService : INotifyPropertyChanged
    {
        void AddUsingModel(string modelName);

        bool HasUsingModel(string modelName);

        void Save();

        void Upgrade();

        bool IsUpgraded { get; set; }

        string LastSelectedFormerBackupDirPath
        {
            get;
            set;
        }

        string LastSelectedDirectoryPath
        {
            get;
            set;
        }

        VisualEffectsSettings VisualEffectsSettings
        {
            get;
            set;
        }

        CultureInfo CurrentCultureInfo
        {
            get;
            set;
        }
    }
}
