namespace siemens.zallabex.ui.wpf.Fonts {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Font : global::System.Configuration.ApplicationSettingsBase {
        
        private static Font defaultInstance = ((Font)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Font())));
        
        public static Font Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("pack://application:,,,/siemens.zallabex.ui.fonts;component/")]
        public string FontFamilyBasePath {
            get {
                return ((string)(this["FontFamilyBasePath"]));
            }
            set {
                this["FontFamilyBasePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("pack://application:,,,/siemens.zallabex.ui.fonts;component/Bold/")]
        public string BoldFontFamilyBasePath {
            get {
                return ((string)(this["BoldFontFamilyBasePath"]));
            }
            set {
                this["BoldFontFamilyBasePath"] = value;
            }
        }
    }
}
