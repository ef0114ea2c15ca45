namespace LmData.Properties;

[global::System.Runtime.CompilerServices.CompilerGenerated()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
public sealed class Settings : global::System.Configuration.ApplicationSettingsBase, ISettingsService, global::System.ComponentModel.INotifyPropertyChanged {
    
    private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
    
    public Settings() {
    }

    public static Settings Default {
        get {
            return defaultInstance;
        }
    }
  
    /// <summary>
    ///     互換を保つために残してあります。
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Binary)]
    [global::System.Obsolete("使用不可。互換を保つために残してあります。", true)]
    public global::System.Collections.Generic.Dictionary<string, bool> AccessRight {
        get {
            return new global::System.Collections.Generic.Dictionary<string, bool>();
        }
        set {
        }
    }
    
    /// <summary>
    ///     互換を保つために残してあります。
    /// </summary>
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Binary)]
    [global::System.Obsolete("使用不可。互換を保つために残してあります。", true)]
    public global::System.Collections.Generic.Dictionary<string, LmCore.MarkingData.ResourceFile> ResourceFiles {
        get {
            return new global::System.Collections.Generic.Dictionary<string, LmCore.MarkingData.ResourceFile>();
        }
        set {
        }
    }
    
    /// <summary>
    ///     互換を保つために残してあります。
    /// </summary>
    [global::System.Configuration.ApplicationScopedSettingAttribute()]
    [global::System.Configuration.SettingsProviderAttribute(typeof(global::LmData.Properties.SupportedMachinesProvider))]
    [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.ProviderSpecific)]
    [global::System.Obsolete("使用不可。互換を保つために残してあります。", true)]
    public global::System.Collections.Generic.IList<LmCore.MarkingData.MachineParameters> SupportedMachines {
        get {
            return new global::System.Collections.Generic.List<LmCore.MarkingData.MachineParameters>();
        }
        set {
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
    public LmCore.Utility.VisualEffectsSettings VisualEffectsSettings {
        get {
            return this["VisualEffectsSettings"] as LmCore.Utility.VisualEffectsSettings;
        }
        set {
            this["VisualEffectsSettings"] = value;
        }
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("LP-GS051")]
    public string CurrentMachineModelName {
        get {
            return ((string)(this["CurrentMachineModelName"]));
        }
        set {
            this["CurrentMachineModelName"] = value;
        }
    }

    /// <summary>
    /// 互換を保つために残してあります。
    /// </summary>
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Obsolete("使用不可。互換を保つために残してあります。", true)]
    public string SmartSettingsFileName {
        get {
            return string.Empty;
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("Software\\Lorvolin-ID SOLSAVIA Laser\\Laser Marker Smart Utility\\Laser Marker NAVI smart")]
    public string NaviSmartRegKey {
        get {
            return ((string)(this["NaviSmartRegKey"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("LogoEditor")]
    public string LogoEditorDir {
        get {
            return ((string)(this["LogoEditorDir"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("LogoEditor.exe")]
    public string LogoEditorExeName {
        get {
            return ((string)(this["LogoEditorExeName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("Error")]
    public global::System.Diagnostics.SourceLevels SourceLevels {
        get {
            return ((global::System.Diagnostics.SourceLevels)(this["SourceLevels"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("PasswordClear.xml")]
    public string PasswordSettingFileName {
        get {
            return ((string)(this["PasswordSettingFileName"]));
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public global::System.Collections.Specialized.StringCollection UsingModels {
        get {
            return ((global::System.Collections.Specialized.StringCollection)(this["UsingModels"]));
        }
        set {
            this["UsingModels"] = value;
        }
    }
    
    public void AddUsingModel(string modelName) {
        if (UsingModels == null) {
            UsingModels = new global::System.Collections.Specialized.StringCollection();
        }
        if (!UsingModels.Contains(modelName)) {
            UsingModels.Add(modelName);
        }
    }
    
    public bool HasUsingModel(string modelName) {
        return UsingModels != null && UsingModels.Contains(modelName);
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("False")]
    public bool IsUpgraded {
        get {
            return ((bool)(this["IsUpgraded"]));
        }
        set {
            this["IsUpgraded"] = value;
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("CoordCalibSoft")]
    public string AlSettingEditorDir {
        get {
            return ((string)(this["AlSettingEditorDir"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("CoordCalibSoft.exe")]
    public string AlSettingEditorExeName {
        get {
            return ((string)(this["AlSettingEditorExeName"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("ManufactureInitFile")]
    public string ManufactureInitFileDir {
        get {
            return ((string)(this["ManufactureInitFileDir"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("SystemReserve")]
    public string ManufactureInitFileSystemReserve {
        get {
            return ((string)(this["ManufactureInitFileSystemReserve"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("JackUp")]
    public string ManufactureInitFileJackUp {
        get {
            return ((string)(this["ManufactureInitFileJackUp"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("Software\\Lorvolin-ID SOLSAVIA Laser\\Coordinate calibration software")]
    public string AISettingRegKey {
        get {
            return ((string)(this["AISettingRegKey"]));
        }
    }
    
    [global::System.Configuration.ApplicationScopedSetting()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("JackDown")]
    public string ManufactureInitFileJackDown {
        get {
            return ((string)(this["ManufactureInitFileJackDown"]));
        }
    }

    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("False")]
    public bool IgnoreVersionWarnings {
        get {
            return ((bool)(this["IgnoreVersionWarnings"]));
        }
        set {
            this["IgnoreVersionWarnings"] = value;
        }
    }
 
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string LastSelectedFormerBackupDirPath {
        get {
            return ((string)(this["LastSelectedFormerBackupDirPath"]));
        }
        set {
            this["LastSelectedFormerBackupDirPath"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("(Default)")]
    public global::System.Globalization.CultureInfo CurrentCultureInfo {
        get {
            return ((global::System.Globalization.CultureInfo)(this["CurrentCultureInfo"]));
        }
        set {
            this["CurrentCultureInfo"] = value;
        }
    }
    
    [global::System.Configuration.UserScopedSettingAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string LastSelectedDirectoryPath {
        get {
            return ((string)(this["LastSelectedDirectoryPath"]));
        }
        set {
            this["LastSelectedDirectoryPath"] = value;
        }
    }
}
