/*
 * Minimal ISettingsService for this utility that keeps only a list of model names in memory. Every
 * other setting returns a fixed value and ignores writes: always upgraded, no visual-effects
 * settings, empty paths, and the ENU culture. Save and Upgrade do nothing and PropertyChanged
 * subscriptions are discarded. Nothing persists and no change is ever announced.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using LmCore.Utility;
using LmData.Properties;

namespace LmUtil.Core
{
    /// <summary>
    /// 内部機構用機能向けのアプリケーション設定を提供する <see cref="LmData.Properties.ISettingsService"/> の実装。
    /// </summary>
    public class LmUtilSettingsServiceImpl : ISettingsService, INotifyPropertyChanged
    {
        #region Construction an destruction
        public LmUtilSettingsServiceImpl()
        {
            _usingModels = new StringCollection();
            // The list starts with one model, so HasUsingModel is true for it before any
            // AddUsingModel call.
            _usingModels.Add("LP-GS051-RL");
        }
        #endregion
        #region Interface implementation
        
        public bool IsUpgraded
        {
            get { return true; }
            set {}
        }
        public VisualEffectsSettings VisualEffectsSettings
        {
            get { return null; }
            set { }
        }
        public void AddUsingModel(string modelName)
        {
            // Duplicates are skipped, but StringCollection.Contains is case-sensitive, so names
            // that differ only in case are both added.
            if (!_usingModels.Contains(modelName))
            {
                _usingModels.Add(modelName);
            }
        }
        public bool HasUsingModel(string modelName)
        {
            return _usingModels.Contains(modelName);
        }
        public string LastSelectedFormerBackupDirPath
        {
            get { return string.Empty; }
            set {}
        }
        public string LastSelectedDirectoryPath
        {
            get { return string.Empty; }
            set {}
        }
        public CultureInfo CurrentCultureInfo
        {
            get { return LocalizationHelper.ENU; }
            set {}
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { } remove { }
        }
        public void Save()
        {}
        public void Upgrade() {}
        #endregion
        #region Member declaration

        private readonly StringCollection _usingModels;

        #endregion
    }
}
