using System.Configuration;

namespace RenmeRa.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// Reads and sets every setting before saving, without raising PropertyChanged. Mono's LocalFileSettingsProvider writes a
        /// setting that still holds its default value as empty text, so a string setting
        /// (a server address, a file name) would come back empty at the next start instead of
        /// its default. Written this way, each default is saved as its value.
        /// </summary>
        public override void Save() {
            // Mono's provider writes the file without a lock of its own; a second thread saving at
            // the same time would corrupt it.
            lock (SaveLock) {
                foreach (SettingsProperty property in Properties) {
                    PropertyValues[property.Name].PropertyValue = this[property.Name];
                }
                base.Save();
            }
        }

        private static readonly object SaveLock = new object();
    }
}
