using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using AddinExpress.MSO;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Forms;
using RenmeRa.Forms.Flashback.Export;
using RenmeRa.Forms.Flashback.Import;
using RenmeRa.Forms.Hide_Cynevan_Fields;
using Microsoft.Win32;
using Settings = RenmeRa.Properties.Settings;

namespace RenmeRa
{
    partial class AddinModule
    {
        /// <summary>
        /// The local folder containing the add-in assembly
        /// </summary>
        public string LocalApplicationPath
        {
            get
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // CodeBase is a URI, so it is converted to a local file path before its folder is
                // taken.
                string localDllPath = new Uri(assembly.CodeBase).LocalPath;
                string dllFolder = Path.GetDirectoryName(localDllPath);
                return dllFolder;
            }
        }

        /// <summary>
        /// The match is a case-insensitive substring, so the first product whose display name
        /// contains the given name wins; other products whose names contain it are not told apart.
        /// </summary>
        public string GetUninstallCommandFor(string productDisplayName) // here it's "RenmeRa"
        {
            // Note: in registry, as there could be several entries, we select the first one that matches

            // Compare display names case-insensitively
            var normalizedProductDisplayName = productDisplayName.ToLowerInvariant();

            // Get a registry key for 32/64 bit OS
            RegistryKey uninstallHkeyLocalMachine = Environment.Is64BitOperatingSystem
                                                        ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                                                              .OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData")
                                                        : Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData");

            // If the Installer UserData key is missing, the method returns an empty string.
            if (uninstallHkeyLocalMachine != null)
            {
                // Extract the reference to products, which are nested two levels deep
                foreach (var key1 in uninstallHkeyLocalMachine.GetSubKeyNames())
                {
                    // Get sub keys
                    var subTreeKey1 = uninstallHkeyLocalMachine.OpenSubKey(key1 + "\\Products");
                    if (subTreeKey1 != null)
                    {
                        // Extract locations for properties for each product
                        foreach (var subKey in subTreeKey1.GetSubKeyNames())
                        {
                            var subTreeKey2 = subTreeKey1.OpenSubKey(subKey + "\\InstallProperties");
                            if (subTreeKey2 != null)
                            {
                                // Get the display name value for each product
                                string productDisplayNameKeyValue = (string)subTreeKey2.GetValue("DisplayName");
                                if (productDisplayNameKeyValue != null)
                                {
                                    productDisplayNameKeyValue = productDisplayNameKeyValue.ToLowerInvariant();
                                    if (productDisplayNameKeyValue.Contains(normalizedProductDisplayName))
                                    {
                                        // Only now we fetch the uninstall string, because we're sure the product "RenmeRa" exists!
                                        string uninstallString = (string)subTreeKey2.GetValue("UninstallString");
                                        // The registry keys are not closed on this early return.
                                        // The value can be null if the product has no
                                        // UninstallString.
                                        return uninstallString;
                                    }
                                }
                                subTreeKey2.Close();
                            }
                        }
                        subTreeKey1.Close();
                    }
                }
                uninstallHkeyLocalMachine.Close();
            }
            // An empty string means no matching product was found.
            return "";
        }

        public string GetMsiExecProductCode()
        {
            string result = "";

            var uninstallString = GetUninstallCommandFor(AddinDisplayName);
            // The product code is the text from the first '{' to the last '}', braces included.
            // For example, "MsiExec.exe /X{ABC}" gives "{ABC}".
            if (!string.IsNullOrEmpty(uninstallString))
            {
                // We search the '{' character which delimits the msi code
                int start = uninstallString.IndexOf('{');
                if (start >= 0)
                {
                    // We search the '}' character which delimits the msi code
                    int end = uninstallString.LastIndexOf('}');
                    // If '}' comes before '{', the length is negative and Substring throws.
                    if (end >= 0 && end < uninstallString.Length)
                    {
                        result = uninstallString.Substring(start, (end - start) + 1);
                    }
                }
            }

            return result;
        }

        public string InstallationUrl
        {
            get { return Settings.Default.Url_InstallerWebFolder_Release; }
        }

        public string VersionUrl
        {
            get { return Settings.Default.Url_Version_Release; }
        }
        /// retreives adxloader.dll.manifest for version and install urls
        public string GetInstallationUrl(ref string version, ref string language)
        {
            return GetInstallationUrl(string.Empty, ref version, ref language);
        }
        /// retreives adxloader.dll.manifest for version and install urls
        public string GetInstallationUrl(string url, ref string version, ref string language)
        {
            // Open manifest with URL
            var manifestUri = System.IO.Path.Combine(Path.GetDirectoryName(LocalApplicationPath),
                                                     "adxloader.dll.manifest");

            // If it exists
            if (File.Exists(manifestUri))
            {
                var manifestDoc = new XmlDocument();
                XmlTextReader xtr = null;
                try
                {
                    xtr = new XmlTextReader(manifestUri);
                    // The resolver is set to null so loading the manifest never fetches external
                    // DTDs or entities.
                    xtr.XmlResolver = null;
                    manifestDoc.Load(xtr);
                }
                finally
                {
                    if (xtr != null)
                        xtr.Close();
                }


                var nl = manifestDoc.GetElementsByTagName(InstallerAttributeName);
                /// ... AND if it contains what we're looking for (i.e..."installer" tag)
                if (nl.Count > 0)
                {
                    var node = nl[0];

                    /// ... we extract version and install url from 'installer' tag ...
                    var versionNode = node["version"];
                    if (versionNode != null && versionNode.HasChildNodes)
                        version = versionNode.FirstChild.Value;

                    var languageNode = node["language"];
                    if (languageNode != null && languageNode.HasChildNodes)
                        language = languageNode.FirstChild.Value;

                    // The installation URL is read from the manifest only when the caller gave
                    // none; a non-empty url is returned as it is. Version and language are filled
                    // either way, but only when their nodes have content, so otherwise the
                    // caller's values stay.
                    if (string.IsNullOrEmpty(url))
                    {
                        var installUrlNode = node["installationUrl"];
                        if (installUrlNode != null && installUrlNode.HasChildNodes)
                            return installUrlNode.FirstChild.Value;
                    }
                }
            }

            return url;
        }

        /// <summary>
        /// The add-in is off while the wizard is open. It is turned back on only if the wizard
        /// returns normally, because TurnCynevanOn is not in the finally block.
        /// </summary>
        public void HideCynevanFields()
        {
            int originalIndent = TraceUtil.IndentLevel;
            try
            {
                // Disable all CYNEVAN elements
                TurnCynevanOff();

                // Call Wizard form "HideCynevanFields"
                using (var form = new HideCynevanFieldsWizard())
                    form.ShowDialog();

                // Enable all CYNEVAN elements
                TurnCynevanOn();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
            finally
            {
                TraceUtil.IndentLevel = originalIndent;
            }
        }
        private void adxRibbonButtonFlashbackExport_OnClick(object sender, IRibbonControl control, bool pressed)
        {
	        StartFlashbackExport();
        }

        private void adxCommandBarButtonFlashbackExport_Click(object sender)
        {
            StartFlashbackExport();
        }
		private void Flashback_DisableCommandButtons()
		{
			//DO NOTHING
		}

		private void Flashback_EnableCommandButtons()
		{
			//DO NOTHING
		}

        /// <summary>
        /// There is no catch here, so an exception from the wizard reaches the click handler after
        /// the finally has reset the flag and turned the add-in back on.
        /// </summary>
        private void StartFlashbackExport()
        {
            try
            {
                // Set flag to avoid simultaneaous flashback sessions
	            IsFlashbackOperationRunning = true;
                
                // Disable all CYNEVAN elements
                TurnCynevanOff();

                // Call Wizard Flashback Export
                using (var form = new FlashbackExportWizard())
                {
                    LogActivity(WCF.LogActivityType.Flashback, "Starting Flashback Export wizard");
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        LogActivity(WCF.LogActivityType.Flashback, "Flashback Export wizard closed with OK");
                        LogActivity(WCF.LogActivityType.Flashback, "Export file path = {0}", form.ExportFileName);
                    }
                    else
                    {
                        LogActivity(WCF.LogActivityType.Flashback, "Flashback Export wizard closed with Cancel");
                    }
                }
			}
			finally
			{
				// Resetting in finally means a failed export cannot leave the flag set or the
				// add-in off.
				IsFlashbackOperationRunning = false;

                // Enable all CYNEVAN elements
                TurnCynevanOn();
			}
        }

        private void adxRibbonButtonFlashbackImport_OnClick(object sender, IRibbonControl control, bool pressed)
        {
	        StartFlashbackImport();
        }

        private void adxCommandBarButtonFlashbackImport_Click(object sender)
        {
            StartFlashbackImport();
        }
        /// <summary>
        /// Unlike export, a failure here is logged and reported to the user in an error dialog. The
        /// flag is reset and the add-in turned back on either way.
        /// </summary>
        private void StartFlashbackImport()
        {
            try
            {
				// Set flag to avoid simultaneaous flashback sessions
	            IsFlashbackOperationRunning = true;
                
                // Disable all CYNEVAN elements
                TurnCynevanOff();

                // Call Wizard Flashback Import
                using (var form = new FlashbackImportWizard())
                    form.ShowDialog();
            }
            catch (Exception e)
            {
                LogActivityException(e);

                // Display error message to user
                using (var form = new Forms.Messages.Error.InternalDataModelError())
                    form.ShowDialog();
            }
            finally
            {
				IsFlashbackOperationRunning = false;

                // Enable all CYNEVAN elements
                TurnCynevanOn();
            }
        }

        public void UpdateEventsInCynevanPanel()
        {
            try
            {
                TraceUtil.TraceInformation("Forcing update of events in {0} CYNEVAN task panel(s)",
                                           _adxOlFormsCollectionItem1.FormInstanceCount);

                // Each open instance of the task pane form is refreshed; instances that are not a
                // TaskPanel are skipped.
                for (int i = 0; i < _adxOlFormsCollectionItem1.FormInstanceCount; ++i)
                {
                    var form = _adxOlFormsCollectionItem1.FormInstances(i) as TaskPanel;
                    if (form != null)
                        form.UpdateEventList();
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        internal class TimerState
        {
            public System.Threading.Timer Timer { get; set; }
        }

        internal enum CynevanRibbonButtonHideShowMode
        {
            Hidden,
            Displayed,
        }
    }
}
