using System.Configuration;

namespace RenmeRa.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// Marks every setting that still holds its default value as set before saving. Mono's
        /// LocalFileSettingsProvider writes such a setting as empty text, so a string setting
        /// (a server address, a file name) would come back empty at the next start instead of
        /// its default. Written this way, each default is saved as its value.
        /// </summary>
        public override void Save() {
            foreach (SettingsPropertyValue value in PropertyValues) {
                if (value.UsingDefaultValue) {
                    value.PropertyValue = value.PropertyValue;
                }
            }
            base.Save();
        }
    }
}
