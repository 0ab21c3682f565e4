/*
 * Handles clicks and value changes from the backstage view, the ribbon and the command bar of this
 * Outlook add-in module, and applies each one to Settings.Default, the dialogs it opens, or the
 * add-in's on/off state. Most handlers wrap one call in a try/catch that hands any exception to
 * LogActivityException instead of letting it reach the host. Ribbon and backstage controls that do
 * the same job share one helper, such as OnClickButtonManageBlacklists,
 * OnClickCreateAddressBookFolder, Ribbon_TurnOff and Ribbon_TurnOn. Each setting change is written
 * to Settings.Default and then saved with Save(). AddinModule_OnSendMessage routes custom window
 * messages to network and address book refresh code.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.Properties;

namespace RenmeRa
{
    public partial class AddinModule : ADXAddinModule, INotifyPropertyChanged
    {
        /// <summary>
        /// Invoked when the user toggles the 'Allow international phone numbers' button.
        /// </summary>
        /// <param name="sender">Ignored. </param>
        /// <param name="control">The control that has generated the event. </param>
        /// <param name="pressed">True is the button is clicked, false otherwise. </param>
        private void BackstageView_OnClickAllowIntlPhoneNumbers(object sender, IRibbonControl control, bool pressed)
        {
            // A failure while writing or saving the setting is logged, so the button event returns
            // normally.
            try
            {
                TraceUtil.TraceInformation("Setting 'Allow international phone numbers' to {0} in backstage view", pressed);
                // The new value is saved right away rather than being kept until shutdown.
                Settings.Default.AllowInternationalPhoneNumbers = pressed;
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        /// <summary>
        /// Does the same work as RibbonButtonSelectAddressBook_OnClick for the backstage button.
        /// </summary>
        private void BackstageView_OnClickChangeAddressBook(object sender, IRibbonControl control)
        {
            string newTargetContactFolder;
            // SelectTargetContactFolder returns false when no folder was chosen, and then the
            // stored target path stays as it is.
            if (SelectTargetContactFolder(out newTargetContactFolder))
            {
                TraceUtil.TraceInformation("User selected a new target adress book: {0}", newTargetContactFolder);
                Settings.Default.TargetContactFolderPath = newTargetContactFolder;
                Settings.Default.Save();
            }
        }

        private void BackstageView_OnClickResetRegistration(object sender, IRibbonControl control)
        {
            try
            {
                // The activity is logged before any registration setting is blanked.
                LogActivity(WCF.LogActivityType.Registration, "The user has reset his local registration data");

                // Force new registration at next run
                Settings.Default.MainMailAddress = string.Empty;
                // The registration flag, access key, secret number and license fields are cleared
                // along with the mail address, and all six changes go to disk in the single Save
                // call below.
                Settings.Default.RegistrationManagerRegistered = false;
                Settings.Default.RegistrationAccessKey = string.Empty;
                Settings.Default.SecretNumber = string.Empty;
                Settings.Default.LicenseStatus = string.Empty;
                Settings.Default.LicenseType = string.Empty;
                Settings.Default.Save();

                // Update backstage view license
                BackstageView_UpdateIdentification();
                // The order matters: identification is refreshed from the cleared settings first,
                // then the add-in is turned off. PreventTurnOn is set only after that, and the
                // change notification is raised last, so listeners see the final off state.
                BackstageView_OnClickTurnOff(this, control);
                PreventTurnOn = true;
                NotifyIsCynevanOnChanged();

                // Display message 
                using (var message = new Forms.Messages.Warning.RegistrationResetWarning())
                {
                    // Only a Yes answer quits Outlook. Any other result leaves Outlook running
                    // with the add-in turned off.
                    if (message.ShowDialog() == DialogResult.Yes)
                        OutlookApp.Quit();
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnClickHideCynevanFields(object sender, IRibbonControl control)
        {
            try
            {
                HideCynevanFields();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        /// <summary>
        /// The changed flag records whether either list was replaced, so the finally block saves
        /// settings only when something actually changed.
        /// </summary>
        private void OnClickButtonManageBlacklists()
        {
            bool changed = false;
            try
            {
                using (var form = new Forms.BlacklistForm(BlacklistedDomains, BlacklistedAddresses))
                {
                    // Cancelling the form leaves both lists untouched and changed false, so
                    // nothing is saved.
                    if (DialogResult.OK == form.ShowDialog())
                    {
                        // Update addresses
                        if (!BlacklistedAddresses.OrderBy(item => item).SequenceEqual(form.Addresses))
                        {
                            // This runs only when the sorted current addresses differ, element by
                            // element, from form.Addresses in the order the form returns them. For
                            // example, current {"b","a"} sorts to [a,b], so a form result of [a,b]
                            // skips this block, while [b,a] would enter it.
                            changed = true;
                            SetBlacklistedAddresses(form.Addresses);
                            LogActivity(WCF.LogActivityType.Blacklist,
                                        "Setting blacklisted addresses to {0}",
                                        string.Join(", ", form.Addresses));
                        }

                        // Update domains
                        if (!BlacklistedDomains.OrderBy(item => item).SequenceEqual(form.Domains))
                        {
                            // Domains are checked the same way as addresses and independently of
                            // them, so one list can change without the other.
                            changed = true;
                            SetBlacklistedDomains(form.Domains);
                            LogActivity(WCF.LogActivityType.Blacklist,
                                        "Setting blacklisted domains to {0}",
                                        string.Join(", ", form.Domains));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
            finally
            {
                // Saving in finally keeps changes that were applied before an exception. If
                // addresses were set and the domain update then threw, the addresses are still
                // saved.
                if (changed)
                {
                    Settings.Default.Save();
                    TraceUtil.TraceInformation("Saving settings");
                }
            }
        }

        private void OnClickBackstageViewButtonBlacklist(object sender, IRibbonControl control)
        {
            try
            {
                // The helper catches its own exceptions, so this outer catch is a second layer
                // around it.
                OnClickButtonManageBlacklists();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void OnClickCreateAddressBookFolder()
        {
            try
            {
                // The new folder is created by the form itself. This method only refreshes the
                // drop-down afterwards.
                using (var form = new Forms.CreateContactFolderForm())
                {
                    if (DialogResult.OK == form.ShowDialog())
                    {
                        // Update address book selection
                        BackstageView_UpdateAddressBook();
                        // After the refresh, the drop-down item whose caption equals the new
                        // folder path is selected. If no caption matches, the previous selection
                        // stays.
                        for (int i = 0; i < _adxBackstageDropDownAddressBook.Items.Count; ++i)
                        {
                            var item = _adxBackstageDropDownAddressBook.Items[i].AsBackstageItem;
                            if (item.Caption == form.NewFolderPath)
                            {
                                _adxBackstageDropDownAddressBook.SelectedItemIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void OnClickBackstageViewButtonCreateAddressBookFolder(object sender, IRibbonControl control)
        {
            try
            {
                // Shares the creation flow with the ribbon's new address book button.
                OnClickCreateAddressBookFolder();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnChangeDropDownAddressBook(object sender,
                                                               IRibbonControl control,
                                                               string text)
        {
            try
            {
                // Empty text, or text equal to the current target path, returns early, so choosing
                // the same entry again neither logs nor saves.
                if (string.IsNullOrEmpty(text) || Settings.Default.TargetContactFolderPath == text)
                    return;

                // The setting is updated only for a folder where contact items can be created.
                // Otherwise the stored path is kept and the user is warned.
                if (RdoSession.CanCreateContactItemInFolder(text))
                {
                    Settings.Default.TargetContactFolderPath = text;
                    LogActivity(WCF.LogActivityType.ChangeTargetAddressBook,
                                "Setting target contact folder to {0}",
                                Settings.Default.TargetContactFolderPath);
                    Settings.Default.Save();
                    TraceUtil.TraceInformation("Saving settings");
                }
                else
                {
                    // Display warning message
                    using (var message = new Forms.Messages.Warning.CannotCreateContactsInThisFolderWarning(text))
                        message.ShowDialog();

                    // Restore selection
                    for (int i = 0; i < _adxBackstageDropDownAddressBook.Items.Count; ++i)
                    {
                        // The target path setting was not changed on this branch, so matching it
                        // by caption moves the drop-down back to the previously valid folder.
                        // Items that are not ADXBackstageItem are skipped by the null check.
                        var item = _adxBackstageDropDownAddressBook.Items[i] as ADXBackstageItem;
                        if (item != null && item.Caption == Settings.Default.TargetContactFolderPath)
                        {
                            _adxBackstageDropDownAddressBook.SelectedItemIndex = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageEditBoxLogfilePath_OnChange(object sender, IRibbonControl Control, string text)
        {
            // The trace indent level is captured before Indent() and restored in finally, so the
            // extra indent does not carry into later traces. There is no catch, so an exception
            // still propagates after the restore.
            int originalIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("The user changed the contents of the Log file path edit box");
                TraceUtil.Indent();

                // The stored value is read from the edit box's Text property, not from the text
                // argument.
                Settings.Default.LogFilePath = adxBackstageEditBoxLogfilePath.Text;
                Settings.Default.Save();
            }
            finally
            {
                TraceUtil.IndentLevel = originalIndent;
            }
        }

        private void BackstageGroupButtonLogfileChange_OnClick(object sender, IRibbonControl control)
        {
            int originalIndent = TraceUtil.IndentLevel;
            try
            {
                // Trace the current context
                TraceUtil.TraceInformation("The user clicked on Change log file path in Backstage view");
                TraceUtil.Indent();

                // Display dialog to change the log file path
                using (var dlg = new OpenFileDialog())
                {
                    // Because CheckFileExists is false, the user can name a file that does not
                    // exist yet. With AddExtension and DefaultExt "txt", a name typed without an
                    // extension gets ".txt" added.
                    dlg.AddExtension = true;
                    dlg.CheckFileExists = false;
                    dlg.CheckPathExists = true;
                    dlg.DefaultExt = "txt";
                    dlg.Multiselect = false;
                    // The dialog opens on the current log file. For example, a path
                    // "C:\Logs\app.txt" gives the file name "app.txt" and the initial folder
                    // "C:\Logs".
                    dlg.FileName = System.IO.Path.GetFileName(Settings.Default.LogFilePath);
                    dlg.InitialDirectory = System.IO.Path.GetDirectoryName(Settings.Default.LogFilePath);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        TraceUtil.TraceInformation("The user selected a file in the Open file dialog: {0}", dlg.FileName);
                        // The setting and the edit box are both set to the chosen path, so the box
                        // shows the new value.
                        Settings.Default.LogFilePath = dlg.FileName;
                        adxBackstageEditBoxLogfilePath.Text = dlg.FileName;
                    }
                    else
                        TraceUtil.TraceInformation("The user cancelled the Open file dialog");
                }
            }
            finally
            {
                // Restores the indent level whether the dialog was confirmed, cancelled or threw.
                TraceUtil.IndentLevel = originalIndent;
            }
        }

        private void OnClickBackstageViewButtonClearLogFile(object sender, IRibbonControl control)
        {
            try
            {
                // Clear log file and create new one
                ClearLogger();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnClickSendLogFile(object sender, IRibbonControl control)
        {
            try
            {
                TraceUtil.TraceInformation("Send log file from a click on the Backstage view button");
                // The trace line above records that the request came from the backstage view. The
                // ribbon handler calls the same method with a different trace line.
                ReportLogToCaltadex();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnChangeUpdateFrequency(object sender, IRibbonControl control, string text)
        {
            try
            {
                // The saved value is BackstageViewSelectedUpdateFrequency turned into a string.
                // The text argument is not used.
                Settings.Default.UpdateFrequency = BackstageViewSelectedUpdateFrequency.ToString();
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void OnClickRibbonCheckBoxUpdateOnStartup(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // The bool is written to the trace as the word "checked" or "unchecked".
                TraceUtil.TraceInformation("The checkbox 'Update on startup' in the backstage view is now {0}",
                                            pressed ? "checked": "unchecked");
                Settings.Default.UpdateOnStartup = pressed;
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnClickUninstall(object sender, IRibbonControl control)
        {
            try
            {
                // Failures while uninstalling are logged and not shown to the user by this
                // handler.
                UninstallAddin();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnClickTurnOff(object sender, IRibbonControl control)
        {
            try
            {
                // Backstage and ribbon turn-off buttons both end up in Ribbon_TurnOff, so their
                // behaviour matches.
                Ribbon_TurnOff();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnClickTurnOn(object sender, IRibbonControl control)
        {
            try
            {
                // Turn-on is routed the same way as turn-off, through Ribbon_TurnOn.
                Ribbon_TurnOn();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void OnClickBackstageViewButtonHide(object sender, IRibbonControl control)
        {
            try
            {
                // Hide and show from the backstage view reuse the ribbon button logic.
                OnClickRibbonButtonHide();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void OnClickBackstageViewButtonShow(object sender, IRibbonControl control)
        {
            try
            {
                OnClickRibbonButtonShow();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnClickUpdate(object sender, IRibbonControl control)
        {
            try
            {
                // The sender is passed on to CheckAndUpdateClickTwice, the same call the ribbon
                // update button makes.
                CheckAndUpdateClickTwice(sender);
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnClickShowDebug(object sender, IRibbonControl control)
        {
            try
            {
                using (var form = new Forms.Messages.Warning.ShowDebugSettingsWarning())
                {
                    if (DialogResult.Yes == form.ShowDialog())
                    {
                        // The flag is set only when the user answers Yes to the warning, and the
                        // advanced options are then rebuilt so the debug settings appear.
                        _backstageViewShowDebugSettings = true;
                        BackstageView_UpdateAdvancedOptions();
                    }
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void BackstageView_OnChangeRadioGroupCaltadexServer(object sender, IRibbonControl control, string text)
        {
            TraceUtil.TraceInformation("The user has changed the Caltadex server");
            // Index 0 selects the PROD server and any other index selects DEV. For example, index
            // 1 gives CaltadexDev.
            if (adxBackstageRadioGroupCaltadexServer.SelectedItemIndex == 0)
            {
                TraceUtil.TraceInformation("The new Caltadex server is PROD");
                CaltadexServer = CaltadexServer.CaltadexProd;
            }
            else
            {
                TraceUtil.TraceInformation("The new Caltadex server is DEV");
                CaltadexServer = CaltadexServer.CaltadexDev;
            }
        }

        /// <summary>
        /// Update the Ribbon button's label (either "Purchase your license" or "Personal Page", depending
        /// on whether the user should purchase his license).
        /// </summary>
        private void Ribbon_UpdatePersonalPageButton()
        {
            try
            {
                // With no RegistrationManager, the caption keeps whatever text it had.
                if (RegistrationManager != null)
                {
                    // Purchase is suggested for a TRIAL, OUT_OF_DATE or UNKNOWN status, or when 1
                    // to 7 days are left before expiry. For example, a full license with 3 days
                    // left gets the purchase caption, while the same license with 0 or 8 days left
                    // gets the personal page caption.
                    bool mustPurchase = (RegistrationManager.LicenseStatus == WCF.LicenseStatus.TRIAL ||
                                         RegistrationManager.LicenseStatus == WCF.LicenseStatus.OUT_OF_DATE ||
                                         RegistrationManager.LicenseStatus == WCF.LicenseStatus.UNKNOWN);

                    mustPurchase |= RegistrationManager.DaysToLicenseExpiration <= 7 &&
                                    RegistrationManager.DaysToLicenseExpiration >= 1;

                    adxRibbonButtonPagePerso.Caption = mustPurchase
                        ? (Resources.PURCHASE_LICENSE)
                        : (Resources.PERSONAL_PAGE);
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        /// <summary>
        /// Disable Ribbon buttons.
        /// </summary>
        private void Ribbon_DisableButtons()
        {
            try
            {
                // Nine ribbon buttons are disabled together. Any exception while doing so is
                // logged, and buttons set before it stay disabled.
                _adxRibbonButtonUpdate.Enabled = false;
                _adxRibbonButtonTurnOff.Enabled = false;
                _adxRibbonButtonTurnOn.Enabled = false;
                _adxRibbonButtonHide.Enabled = false;
                _adxRibbonButtonShow.Enabled = false;
                _adxRibbonButtonClearLogFile.Enabled = false;
                _adxRibbonButtonSelectAddressBook.Enabled = false;
                _adxRibbonButtonNewAddressBook.Enabled = false;
                _adxRibbonButtonBlacklists.Enabled = false;
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        /// <summary>
        /// Check for updates and install them if found.
        /// </summary>
        /// <param name="sender">Ignored. </param>
        /// <param name="control">Ignored. </param>
        /// <param name="pressed">Ignored. </param>
        private void OnClickRibbonButtonUpdate(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // The pressed argument is ignored. Update works the same way from the ribbon and
                // from the backstage view.
                CheckAndUpdateClickTwice(sender);
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void Ribbon_OnClickTurnOff(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Same path as the backstage turn-off button.
                Ribbon_TurnOff();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void Ribbon_OnClickTurnOn(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Same path as the backstage turn-on button.
                Ribbon_TurnOn();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void m_adxRibbonButtonHide_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Shares OnClickRibbonButtonHide with the backstage hide button.
                OnClickRibbonButtonHide();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void m_adxRibbonButtonShow_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Shares OnClickRibbonButtonShow with the backstage show button.
                OnClickRibbonButtonShow();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void m_adxRibbonButtonClearLogFile_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Clear log file and create new one
                ClearLogger();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void Ribbon_OnClickSendLogFile(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                TraceUtil.TraceInformation("Send log file from a click on the Ribbon button");
                // The trace line marks the ribbon as where the request came from before the log is
                // sent.
                ReportLogToCaltadex();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void m_adxRibbonButtonNewAddressBook_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Shares the folder creation and drop-down reselection flow with the backstage
                // button.
                OnClickCreateAddressBookFolder();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void RibbonButtonSelectAddressBook_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                string newTargetContactFolder;
                // Same rule as the backstage handler: the setting is written and saved only when a
                // folder was chosen.
                if (SelectTargetContactFolder(out newTargetContactFolder))
                {
                    TraceUtil.TraceInformation("User selected a new target adress book: {0}", newTargetContactFolder);
                    Settings.Default.TargetContactFolderPath = newTargetContactFolder;
                    Settings.Default.Save();
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void cynevanRibbonButtonBlacklists_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Opens the same blacklist dialog as the backstage button, so the change detection
                // and saving rules are the same.
                OnClickButtonManageBlacklists();
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void Ribbon_PagePerso_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Process.Start with a URL string asks the shell to open it with the default
                // handler. Any failure, such as no registered handler, is logged.
                System.Diagnostics.Process.Start(PersonalPageUrl);
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        /// <summary>
        /// Update the AdxCommandBarButton's label (either "Purchase your license" or "Personal Page", depending
        /// on whether the user should purchase his license).
        /// </summary>
        private void CommandBar_UpdatePagePerso()
        {
            try
            {
                if (RegistrationManager != null)
                {
                    // Uses the same purchase rule as Ribbon_UpdatePersonalPageButton, so the
                    // command bar and ribbon captions agree for the same license state.
                    bool mustPurchase = (RegistrationManager.LicenseStatus == WCF.LicenseStatus.TRIAL ||
                                         RegistrationManager.LicenseStatus == WCF.LicenseStatus.OUT_OF_DATE ||
                                         RegistrationManager.LicenseStatus == WCF.LicenseStatus.UNKNOWN);

                    mustPurchase |= RegistrationManager.DaysToLicenseExpiration <= 7 &&
                                    RegistrationManager.DaysToLicenseExpiration >= 1;

                    adxCommandBarButtonPagePerso.Caption = mustPurchase
                        ? (Resources.PURCHASE_LICENSE)
                        : (Resources.PERSONAL_PAGE);
                }
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }
        
        /// <summary>
        /// Disable Command Bar buttons.
        /// </summary>
        private void CommandBar_DisableButtons()
        {
            try
            {
                // Only these three command bar buttons are disabled. The personal page and
                // flashback buttons are left as they are.
                _adxCommandBarButtonTurrnOnOff.Enabled = false;
                _adxCommandBarButtonShowHide.Enabled = false;
                _adxCommandBarButtonUpdate.Enabled = false;
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void CommandBar_PagePerso_Click(object sender)
        {
            try
            {
                // Opens the same PersonalPageUrl as the ribbon button.
                System.Diagnostics.Process.Start(PersonalPageUrl);
            }
            catch (Exception e)
            {
                LogActivityException(e);
            }
        }

        private void AddinModule_OnSendMessage(object sender, ADXSendMessageEventArgs e)
        {
            // There is no default branch, so any other message is ignored, and there is no
            // try/catch around these calls.
            switch (e.Message)
            {
                case WmEnableNetwork:
                    TraceUtil.TraceInformation("CYNEVAN has received a WmEnableNetwork message");
                    // Each network message is traced first and then passed to its reactivate or
                    // deactivate handler.
                    OnReactivateNetworkAvailability();
                    break;
                case WmDisableNetwork:
                    TraceUtil.TraceInformation("CYNEVAN has received a WmDisableNetwork message");
                    OnDeactivateNetworkAvailability();
                    break;
                case WmReinitializeBackstageviewAddressBooks:
                    TraceUtil.TraceInformation("CYNEVAN has received a WmReinitializeBackstageviewAddressBooks message");
                    // Rebuilds the backstage address book drop-down when another part of the
                    // add-in asks for it through this message.
                    BackstageView_UpdateAddressBook();
                    break;
            }
        }
    }
}
