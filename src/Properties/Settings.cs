namespace TLBar.Properties {
    
    internal sealed partial class Settings {
        
        public Settings() {
            this.SettingsSaving += this.SettingsSavingEventHandler;
        }
        
        /// <summary>
        /// Mono writes a setting that still holds its default as an empty value, so that a colour
        /// or the font comes back empty after the save. Setting each value to itself before the
        /// save makes Mono write it out.
        /// </summary>
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
            foreach (global::System.Configuration.SettingsProperty p in this.Properties)
                this[p.Name] = this[p.Name];
        }
    }
}
