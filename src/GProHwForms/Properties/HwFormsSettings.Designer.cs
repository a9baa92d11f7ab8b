namespace GProHwForms.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed partial class HwFormsSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static HwFormsSettings defaultInstance = ((HwFormsSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new HwFormsSettings())));
        
        public static HwFormsSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState FormEditEAWindowState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["FormEditEAWindowState"]));
            }
            set {
                this["FormEditEAWindowState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point FormEditEALocation {
            get {
                return ((global::System.Drawing.Point)(this["FormEditEALocation"]));
            }
            set {
                this["FormEditEALocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Manual")]
        public global::System.Windows.Forms.FormStartPosition FormEditEAStartPosition {
            get {
                return ((global::System.Windows.Forms.FormStartPosition)(this["FormEditEAStartPosition"]));
            }
            set {
                this["FormEditEAStartPosition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FormEditEAFirstRun {
            get {
                return ((bool)(this["FormEditEAFirstRun"]));
            }
            set {
                this["FormEditEAFirstRun"] = value;
            }
        }
    }
}
