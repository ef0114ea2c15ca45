namespace LmData.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the system reserve strings, searched after
    ///   <see cref="Resources"/> when a display name is not found there.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class SystemReserveResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SystemReserveResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LmData.Properties.SystemReserveResource", typeof(SystemReserveResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string RES_ConfirmInitManufacture {
            get {
                return ResourceManager.GetString("RES_ConfirmInitManufacture", resourceCulture);
            }
        }
        
        public static string RES_ConfirmSystemBackup {
            get {
                return ResourceManager.GetString("RES_ConfirmSystemBackup", resourceCulture);
            }
        }
        
        public static string RES_ConfirmSystemRestore {
            get {
                return ResourceManager.GetString("RES_ConfirmSystemRestore", resourceCulture);
            }
        }
        
        public static string RES_FileSelectionCautionMessage {
            get {
                return ResourceManager.GetString("RES_FileSelectionCautionMessage", resourceCulture);
            }
        }
        
        public static string RES_ResultOfSystemBackup {
            get {
                return ResourceManager.GetString("RES_ResultOfSystemBackup", resourceCulture);
            }
        }
        
        public static string RES_SystemBackupFilenameFormat {
            get {
                return ResourceManager.GetString("RES_SystemBackupFilenameFormat", resourceCulture);
            }
        }
    }
}
