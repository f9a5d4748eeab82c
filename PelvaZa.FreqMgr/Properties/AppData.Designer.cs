namespace PelvaZa.FreqMgr.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed class AppData : global::System.Configuration.ApplicationSettingsBase {
        
        private static AppData defaultInstance = ((AppData)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppData())));
        
        public static AppData Default {
            get {
                return defaultInstance;
            }
        }
    }
}
