/*
 * Handlers and helpers for an Outlook add-in module. They cover context-menu actions on mails,
 * contacts and folders, the Backstage options page, registry writes, error and network events, and
 * shutdown. Most handlers read the active explorer's selection, turn Outlook items into Redemption
 * RDO objects through RdoSession, and then act on them: queue mails for analysis, show a linked
 * item, or send feedback. Each handler releases the COM references it takes in finally blocks or
 * ComWrapper usings, and logs exceptions through LogActivityException instead of letting them
 * reach Outlook. On shutdown and on network loss, engine parts are stopped first and then released
 * in a fixed order.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;

using RenmeRa.AddinHelperObjects;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;

using System.Net.NetworkInformation;
using Microsoft.Win32;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace RenmeRa
{
    public partial class AddinModule : ADXAddinModule, INotifyPropertyChanged
    {
        #region Events

       
        #region Contacts

        /// <summary>
        /// Walks the whole explorer selection and hands each item to
        /// OnClickExtractContactSelectedItem. Each item is released in its own finally, so a throw
        /// while handling one item still frees that item before the exception reaches the outer
        /// catch and is logged.
        /// </summary>
        private void OnClickExtractContact(object sender)
        {
            // Get the processed mail
            Outlook.Explorer activeExplorer = null;

            try
            {
                activeExplorer = OutlookApp.ActiveExplorer();

                var explorerSelection = activeExplorer.Selection;

                try
                {
                    // Outlook collections are 1-based, so the index runs from 1 to Count
                    // inclusive. With three selected items it visits 1, 2 and 3.
                    for (var selectedItemIndex = 1; selectedItemIndex <= explorerSelection.Count; selectedItemIndex++)
                    {
                        var currentSelectedItem = explorerSelection.Item(selectedItemIndex);

                        try
                        {
                            // The callee catches and logs its own exceptions, so one bad mail or
                            // folder does not end the loop early for the items after it.
                            this.OnClickExtractContactSelectedItem(currentSelectedItem);
                        }
                        finally
                        {
                            currentSelectedItem.ReleaseComObject();
                        }
                    }
                }
                finally
                {
                    explorerSelection.ReleaseComObject();
                }

            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
            finally
            {
                activeExplorer.ReleaseComObject();
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the item. A MailItem is queued for analysis. A
        /// MAPIFolder has each of its items run back through this same method, so only the mails
        /// inside the folder get queued. Any other item type falls through and is ignored.
        /// </summary>
        private void OnClickExtractContactSelectedItem(object selectedItem)
        {
            try
            {

                if (selectedItem is Outlook.MailItem)
                {
                    var mail = selectedItem as Outlook.MailItem;
                    // The analyzer receives a persistent reference bound to RdoSession, not the
                    // live Outlook item, because the caller releases that item right after this
                    // method returns.
                    var outlookMail = new RdoMailPersistentReference(mail, this.RdoSession);

                    // If no analyzer exists yet, the mail is dropped without any message or log
                    // entry.
                    if (this.MailAnalyzer != null) this.MailAnalyzer.AddForAnalysis(outlookMail);
                }
                else if (selectedItem is Outlook.MAPIFolder)
                {
                    var eventSenderFolder = selectedItem as Outlook.MAPIFolder;

                    // Process folder items
                    Outlook.Items selectedFolderItems = null;

                    try
                    {
                        selectedFolderItems = eventSenderFolder.Items;

                        object folderItem = null;

                        // Only the folder's own Items collection is walked. Subfolders are not
                        // part of Items, so their contents are not reached from here.
                        for (var itemIndex = 1; itemIndex <= selectedFolderItems.Count; itemIndex++)
                        {
                            try
                            {
                                folderItem = selectedFolderItems.Item(itemIndex);
                                // Each folder item re-enters this method, so the MailItem test
                                // above decides whether it is queued.
                                this.OnClickExtractContactSelectedItem(folderItem);
                            }
                            finally
                            {
                                folderItem.ReleaseComObject();
                            }
                        }
                    }
                    finally
                    {
                        // The Items collection is released after every item in it has been handled
                        // and released.
                        selectedFolderItems.ReleaseComObject();
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Looks only at the first selected item. If it is a mail, the mail is reopened through RDO
        /// and its analysis result is looked up; when a result exists, it is displayed. Nothing is
        /// shown for a non-mail item, an empty selection, or a mail with no result.
        /// </summary>
        private void OnClickOpenContact(object sender)
        {
            // Get the processed mail
            Outlook.Explorer activeExplorer = null;

            try
            {
                activeExplorer = OutlookApp.ActiveExplorer();

                var explorerSelection = activeExplorer.Selection;

                try
                {
                    // With an empty selection the method does nothing except release the explorer
                    // and selection.
                    if (explorerSelection.Count > 0)
                    {
                        object firstSelectedItem = null;

                        try
                        {
                            firstSelectedItem = explorerSelection.Item(1);

                            if (firstSelectedItem is Outlook.MailItem)
                            {
                                var outlookMail = firstSelectedItem as Outlook.MailItem;
                                var rdoMailRef = new RdoMailPersistentReference(outlookMail, this.RdoSession);
                                RDOMail rdoMail = null;

                                try
                                {
                                    // The persistent reference is resolved again through the
                                    // session, and that step can yield null. The null check below
                                    // covers that case.
                                    rdoMail = rdoMailRef.GetMailItem(this.RdoSession);

                                    if (rdoMail != null)
                                    {
                                        // GetAnalysisResult returns the item linked to this mail
                                        // by an earlier analysis. When that returns null, the
                                        // handler ends quietly.
                                        var rdoActivatedContentItem = rdoMail.GetAnalysisResult(this.RdoSession);
                                        if (rdoActivatedContentItem != null)
                                        {
                                            rdoActivatedContentItem.Display();
                                        }
                                    }
                                }
                                finally
                                {
                                    // Releasing the RDO mail here also runs when Display or the
                                    // lookup throws.
                                    rdoMail.ReleaseComObject();
                                }
                            }
                        }
                        finally
                        {
                            firstSelectedItem.ReleaseComObject();
                        }
                    }
                }
                finally
                {
                    explorerSelection.ReleaseComObject();
                }
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
            finally
            {
                activeExplorer.ReleaseComObject();
            }
        }

        #region Ribbon Context Menu

        /// <summary>
        /// The ribbon control and pressed state are ignored; only the sender is passed on.
        /// </summary>
        private void RibbonContextMenu_MailItem_OpenContact_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            this.OnClickOpenContact(sender);
        }

        #endregion

        #endregion

        #region Mail

        /// <summary>
        /// Opens the source mail of every selected contact. The using disposes the list at the end,
        /// which releases the RDO contacts that SelectedContactItems kept alive for the caller.
        /// </summary>
        private void OnClickOpenSourceMail(object sender)
        {
            try
            {
                // SelectedContactItems builds a new list on each read, so this is the only place
                // that list is held and disposed.
                using (var eventSenderContactItems = this.SelectedContactItems)
                {
                    foreach (var rdoContactItem in eventSenderContactItems)
                    {
                        var eventsenderContactItem = rdoContactItem.ComObject;

                        if (eventsenderContactItem != null)
                        {
                            // The source mail is wrapped so its COM reference is released once it
                            // has been displayed, or once the null case has been traced.
                            using (var selectedRdoMail = new ComWrapper<RDOMail>(eventsenderContactItem.GetSourceMail(this.RdoSession)))
                            {
                                RDOMail rdoMail = selectedRdoMail.ComObject;

                                if (rdoMail != null)
                                {
                                    rdoMail.Display();
                                }
                                else
                                {
                                    // A contact without a resolvable source mail only produces a
                                    // warning, and the loop moves on to the next contact.
                                    TraceUtil.TraceWarning("Cannot retrieve the RDO source mail for this contact, leave");
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
        }

        private void RibbonContextMenu_MailItem_ReportUndetectedSignature_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            OnClickSignalUndetectedSignature(sender);
        }

        /// <summary>
        /// Sends an "undetected signature" feedback for the first selected item. The mail is
        /// reopened through RDO, and its source text and activity id are passed to Feedback. MAPI
        /// network errors are routed to HandleExchangeNetworkError instead of the activity log.
        /// </summary>
        private void OnClickSignalUndetectedSignature(object sender)
        {
            // Get the processed mail
            Outlook.Explorer activeExplorer = null;

            try
            {
                activeExplorer = this.OutlookApp.ActiveExplorer();

                Outlook.Selection explorerSelection = null;

                try
                {
                    explorerSelection = activeExplorer.Selection;

                    // Process only first item
                    if (explorerSelection.Count > 0)
                    {
                        object firstSelectedItem = null;

                        try
                        {
                            firstSelectedItem = explorerSelection.Item(1);

                            RdoMailPersistentReference eventSenderMailRef = new RdoMailPersistentReference(firstSelectedItem as Outlook.MailItem, this.RdoSession);


                            RDOMail eventSenderMail = null;

                            try
                            {
                                eventSenderMail = eventSenderMailRef.GetMailItem(this.RdoSession);

                                if (eventSenderMail != null)
                                {
                                    // Send a Notification
                                    string strCorrectContent = eventSenderMail.GetMailSource(false);


                                    // Only the subject text, the mail source from
                                    // GetMailSource(false) and the activity id carry data. The
                                    // remaining two strings are empty and both arrays have zero
                                    // elements.
                                    this.Feedback("Signature not detected!", strCorrectContent,
                                                             eventSenderMail.GetActivityId(), string.Empty,
                                                             string.Empty, new string[] { }, new string[] { });
                                }
                            }
                            finally
                            {
                                eventSenderMail.ReleaseComObject();
                            }
                        }
                        finally
                        {
                            firstSelectedItem.ReleaseComObject();
                        }
                    }

                }
                finally
                {
                    explorerSelection.ReleaseComObject();
                }
            }
            catch (Exception ex)
            {
                // A MAPI network error only sets the connectivity flag in
                // HandleExchangeNetworkError. Every other exception is logged as an activity
                // exception.
                if (!this.HandleExchangeNetworkError(ex))
                {
                    this.LogActivityException(ex);
                }
            }
            finally
            {
                activeExplorer.ReleaseComObject();
            }
        }

        #endregion

        #region ContactItem Ribbon
        /// <summary>
        /// Forwards the context-menu click to the blacklist handler with the sender only.
        /// </summary>
        private void RibbonContextMenu_ContactItem_AddToBlacklist_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            OnClickContactBlacklist(sender);
        }
        #endregion

        #region Ribbon Context Menu

        /// <summary>
        /// Forwards to OnClickOpenSourceMail, which works on the current contact selection rather
        /// than on the sender.
        /// </summary>
        private void RibbonContextMenu_ContactItem_OpenSourceEmail_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            OnClickOpenSourceMail(sender);
        }

        #endregion

        #endregion

        #region Helpers
        /// <summary>
        /// True only when the selection is not empty and its first item is a MailItem. Later
        /// selected items are not checked. Any exception is logged, and the property then reports
        /// false.
        /// </summary>
        private bool IsSelectionMailItem
        {
            get
            {
                try
                {
                    using (var explorerWrapper = new ComWrapper<Outlook.Explorer>(OutlookApp.ActiveExplorer()))
                    {
                        var activeExplorer = explorerWrapper.ComObject;

                        if (activeExplorer != null)
                        {
                            using (var selectionWrapper = new ComWrapper<Outlook.Selection>(activeExplorer.Selection))
                            {
                                var explorerSelection = selectionWrapper.ComObject;

                                if (explorerSelection != null && explorerSelection.Count > 0)
                                {
                                    // The as-cast turns a non-mail first item into null, so the
                                    // wrapper holds null and the property falls through to false.
                                    using (var selectedItem = new ComWrapper<object>(explorerSelection.Item(1) as Outlook.MailItem))
                                    {
                                        object firstSelectedItem = selectedItem.ComObject;

                                        if (firstSelectedItem != null)
                                        {
                                            // Returning from inside the usings still disposes all
                                            // three wrappers on the way out.
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogActivityException(ex);
                }

                return false;
            }
        }
        /// <summary>
        /// Get the RDOMail objects from the selected mails.
        /// </summary>
        /// <returns>The selected mails</returns>
        private ComWrapperList<RDOMail> SelectedMailsWrapperList
        {
            // Builds a new list of RDOMail objects for every selected MailItem and skips items of
            // any other type. If an exception occurs partway through, the mails gathered so far
            // are still returned, because the catch only logs. The caller owns the list and its
            // entries.
            get
            {
                var selectedMails = new ComWrapperList<RDOMail>();

                try
                {
                    using (var explorerWrapper = new ComWrapper<Outlook.Explorer>(OutlookApp.ActiveExplorer()))
                    {
                        var activeExplorer = explorerWrapper.ComObject;

                        if (activeExplorer != null)
                        {
                            using (var selectionWrapper = new ComWrapper<Outlook.Selection>(activeExplorer.Selection))
                            {
                                var explorerSelection = selectionWrapper.ComObject;

                                if (explorerSelection != null)
                                {
                                    for (var selectedItemIndex = 1; selectedItemIndex <= explorerSelection.Count; selectedItemIndex++)
                                    {
                                        using (var selectedItem = new ComWrapper<Outlook.MailItem>(explorerSelection.Item(selectedItemIndex) as Outlook.MailItem))
                                        {
                                            Outlook.MailItem mailItem = selectedItem.ComObject;

                                            if (mailItem != null)
                                            {
                                                using (var eventSenderMailItem = new ComWrapper<RDOMail>(this.RdoSession.GetRDOObjectFromOutlookObject(mailItem, Missing.Value)))
                                                {
                                                    RDOMail eventSenderMail = eventSenderMailItem.ComObject;

                                                    if (eventSenderMail != null)
                                                    {
                                                        // PreventRelease stops this wrapper from releasing
                                                        // the RDO mail when the using ends. Ownership passes
                                                        // to the list, which releases the mail when the list
                                                        // itself is disposed.
                                                        eventSenderMailItem.PreventRelease = true;
                                                        selectedMails.Add(eventSenderMail);
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogActivityException(ex);
                }

                // With no explorer, an empty selection, or no mail items, the list comes back
                // empty but not null.
                return selectedMails;
            }
        }

        /// <summary>
        /// Get the RDOContactItem objects from the selected items.
        /// </summary>
        /// <returns>The selected contacts</returns>
        private ComWrapperList<RDOContactItem> SelectedContactItems
        {
            // Same pattern as SelectedMailsWrapperList, applied to ContactItem selections. The
            // explorer and the error log are reached through CurrentInstance, while the RDO
            // conversion uses this instance's RdoSession.
            get
            {
                var selectedContact = new ComWrapperList<RDOContactItem>();

                try
                {
                    using (var explorerWrapper = new ComWrapper<Outlook.Explorer>(CurrentInstance.OutlookApp.ActiveExplorer()))
                    {
                        var activeExplorer = explorerWrapper.ComObject;

                        if (activeExplorer != null)
                        {
                            using (var selectionWrapper = new ComWrapper<Outlook.Selection>(activeExplorer.Selection))
                            {
                                var explorerSelection = selectionWrapper.ComObject;

                                if (explorerSelection != null)
                                {
                                    for (var selectedItemIndex = 1; selectedItemIndex <= explorerSelection.Count; selectedItemIndex++)
                                    {
                                        using (var selectedItem = new ComWrapper<Outlook.ContactItem>(explorerSelection.Item(selectedItemIndex) as Outlook.ContactItem))
                                        {
                                            Outlook.ContactItem contactItem =
                                                selectedItem.ComObject;

                                            if (contactItem != null)
                                            {
                                                using (var eventSenderContactItem = new ComWrapper<RDOContactItem>(this.RdoSession.GetRDOObjectFromOutlookObject(contactItem, Missing.Value)))
                                                {
                                                    RDOContactItem contactItemSender = eventSenderContactItem.ComObject;

                                                    if (contactItemSender != null)
                                                    {
                                                        // Keeps the RDO contact alive after this wrapper is
                                                        // disposed. The returned list becomes responsible
                                                        // for releasing it.
                                                        eventSenderContactItem.PreventRelease = true;
                                                        selectedContact.Add(contactItemSender);
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CurrentInstance.LogActivityException(ex);
                }

                return selectedContact;
            }
        }

        /// <summary>
        /// Every selected item, of any type, is converted through GetRDOObjectFromOutlookObject.
        /// Only results that are RDOFolder are kept, each in a FolderComWrapper whose release is
        /// handed over to the returned list.
        /// </summary>
        internal ComWrapperList<RDOFolder> SelectedFoldersWrapperList
        {
            get
            {
                var selectedFolders = new ComWrapperList<RDOFolder>();

                try
                {
                    using (var explorerWrapper = new ComWrapper<Outlook.Explorer>(OutlookApp.ActiveExplorer()))
                    {
                        var activeExplorer = explorerWrapper.ComObject;

                        if (activeExplorer != null)
                        {
                            using (var selectionWrapper = new ComWrapper<Outlook.Selection>(activeExplorer.Selection))
                            {
                                var explorerSelection = selectionWrapper.ComObject;

                                if (explorerSelection != null)
                                {
                                    for (var selectedItemIndex = 1; selectedItemIndex <= explorerSelection.Count; selectedItemIndex++)
                                    {
                                        // A selected item that converts to something other than an
                                        // RDOFolder becomes null through the as-cast and is
                                        // skipped at the null check below.
                                        using (var selectedItem = new FolderComWrapper(RdoSession.GetRDOObjectFromOutlookObject(explorerSelection.Item(selectedItemIndex), Missing.Value) as RDOFolder))
                                        {
                                            var rdoFolder = selectedItem.ComObject;

                                            if (rdoFolder != null)
                                            {
                                                selectedItem.PreventRelease = true;
                                                selectedFolders.Add(rdoFolder);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogActivityException(ex);
                }

                return selectedFolders;
            }
        }


        #endregion
        #region Start Add-In

        public string MsiUpdateUrl
        {
            // Reads straight through to the update manager, so the value is whatever that manager
            // currently holds.
            get { return this._updateManager.MsiUpdateUrl; }
        }


        /// <summary>
        /// Reads the update frequency from local settings. An empty setting keeps the MajorOnly
        /// default. A non-empty value is parsed by name: "MajorAndMinor" yields that member, while
        /// text that does not parse falls back to MajorOnly.
        /// </summary>
        public CynevanAddinUpdateFrequency AddinUpdateFrequency
        {
            get
            {
                CynevanAddinUpdateFrequency addinUpdateFrequency = CynevanAddinUpdateFrequency.MajorOnly;

                try
                {
                    //  Load the local version, 'cause we don't want to get the Prd version from the web service...
                    if (!string.IsNullOrEmpty(Settings.Default.UpdateFrequency) && !Enum.TryParse(Settings.Default.UpdateFrequency, out addinUpdateFrequency))
                    {
                        // Enum.TryParse sets the out value to the enum default when it fails, so
                        // MajorOnly is assigned again explicitly here.
                        addinUpdateFrequency = CynevanAddinUpdateFrequency.MajorOnly;
                    }

                }
                catch (Exception ex)
                {
                    this.LogActivityException(ex);
                }

                return addinUpdateFrequency;
            }
        }

        /// <summary>
        /// Writes the flag as the text "True" or "False" under the value ClickTwiceInProgress, then
        /// reads the value back for the trace. The key obtained here is closed in finally. The
        /// trace indent level is restored even when an exception occurs.
        /// </summary>
        public void SetClickTwiceInProgressRegistryKey(bool flag)
        {
            RegistryKey productRegistryKey = null;
            // The current indent level is saved so that the finally block undoes the Indent() call
            // below, whichever path the method takes.
            int indentValue = TraceUtil.IndentLevel;

            try
            {
                TraceUtil.TraceInformation("Set ClickTwice in progress in registry");
                TraceUtil.Indent();

                productRegistryKey = ProductRegistryKey;

                if (productRegistryKey != null)
                {
                    TraceUtil.TraceInformation("CYNEVAN key = {0}", productRegistryKey);

                    // bool.ToString() stores a string, not a DWORD, so whoever reads this value
                    // must compare against "True" or "False".
                    productRegistryKey.SetValue("ClickTwiceInProgress", flag.ToString());

                    TraceUtil.TraceInformation("ClickTwiceInProgress = {0}", productRegistryKey.GetValue("ClickTwiceInProgress"));
                }
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
            finally
            {
                if (productRegistryKey != null)
                {
                    productRegistryKey.Close();
                }

                TraceUtil.IndentLevel = indentValue;
            }
        }
        /// <summary>
        /// Stores the culture name as the Language value under the product key. A null key means no
        /// write takes place. Errors are logged, and the key is closed in every case.
        /// </summary>
        public void SetCurrentCultureRegistryKey(string culturName)
        {
            RegistryKey productRegistryKey = null;

            try
            {
                productRegistryKey = ProductRegistryKey;

                if (productRegistryKey != null)
                {
                    productRegistryKey.SetValue("Language", culturName);
                }
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
            finally
            {
                if (productRegistryKey != null)
                {
                    productRegistryKey.Close();
                }
            }
        }
        public void CheckAndUpdateClickTwice(object sender)
        {
            // Passes the sender unchanged to the update manager's check.
            _updateManager.DoCheckForUpdate(sender);
        }


        /// <summary>
        /// Detects a MAPI network failure by searching for that text in the exception message or
        /// stack trace. When it matches, the connectivity-problem flag is set and true is returned
        /// so the caller can skip its usual logging. Other exceptions return false and leave the
        /// flag unchanged.
        /// </summary>
        public bool HandleExchangeNetworkError(Exception ex)
        {
            if (ex.Message.Contains("MAPI_E_NETWORK_ERROR") || ex.StackTrace.Contains("MAPI_E_NETWORK_ERROR"))
            {
                // Remind that a MAPI/Exchange error has been detected
                TraceUtil.TraceError("MAPI network error with exchange", ex);
                this.CaltadexServerHasConnectivyProblems = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Add-in Express error hook. It marks the error handled, logs it as an error activity and
        /// sends the log report. A null event or a null ADXError ends the handler without logging
        /// anything.
        /// </summary>
        private void OnAddinError(ADXErrorEventArgs e)
        {
            try
            {
                if (e == null) return;

                // Handled is set before the exception is checked, so even an event without an
                // exception counts as dealt with.
                e.Handled = true;

                Exception ex = e.ADXError;
                if (ex == null) return;

                this.LogActivity(LogActivityType.CynevanError, "Error {0}", ex);

                //  Send a log report
                TraceUtil.TraceInformation("Send log file from Addin.OnAddinError");
                // The log report is sent right after the error is logged, so the report includes
                // this entry.
                this.ReportLogToCaltadex();

            }
            catch (Exception ex)
            {
                LogActivityException(ex);
            }
        }

        /// <summary>
        /// To cancel error code and exception message.
        /// </summary>
        private void OnAdxOlFormsManagerError(object sender, AddinExpress.OL.ErrorEventArgs args)
        {
            // Same sequence as OnAddinError, for errors raised by the Outlook forms manager: mark
            // handled, log, send the log report. Nulls end the handler early.
            try
            {
                if (args == null) return;

                args.Handled = true;

                Exception ex = args.Exception;

                if (ex == null) return;

                this.LogActivity(LogActivityType.CynevanError, "{0}", ex);

                // Send a log report
                TraceUtil.TraceInformation("Send log file from Addin.OnAdxOlFormsManagerError");
                this.ReportLogToCaltadex();
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Network availability changed event
        /// </summary>
        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Only chooses between the enable and disable messages from IsAvailable and sends one.
            // No add-in state is changed directly in this handler.
            try
            {
                // Use posted messages (and thus required window handle) to synchronize add-in events
                // (otherwise the Outlook remote account events appear to be out of sync).

                base.SendMessage(e.IsAvailable ? WmEnableNetwork : WmDisableNetwork);

            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Tears down MAPI-dependent parts when the network goes away, under
        /// _networkAvailabilityLock. The order matters: the analyzer is stopped before the store
        /// wrappers are disposed and MAPI is finalized, and the Flashback buttons are disabled
        /// last. If a reactivation is already running, nothing is done.
        /// </summary>
        private void OnDeactivateNetworkAvailability()
        {
            lock (_networkAvailabilityLock)
            {
                int indentValue = TraceUtil.IndentLevel;

                try
                {

                    TraceUtil.TraceInformation("Network has become unavailable");
                    TraceUtil.Indent();

                    // A reactivation in progress takes priority, so this call neither records an
                    // interruption nor tears anything down.
                    if (this._isReactivatingNetwork)
                    {
                        TraceUtil.TraceInformation("Already processing a network reactivation => leave");
                        return;
                    }

                    // The interruption is recorded before the analyzer check, so it is counted
                    // even when the teardown below is skipped.
                    this._networkInterruptionMeasures.Add(new NetworkInterruptionMeasure());


                    // Without an analyzer the method returns here. The store wrappers, the MAPI
                    // layer and the buttons are then left as they are.
                    if (this.MailAnalyzer == null) return;

                    // Stop the mail analyzer
                    TraceUtil.TraceInformation("Stopping Mail Analyzer");
                    this.MailAnalyzer.Stop();



                    // Release wrapper objects
                    TraceUtil.TraceInformation("Disposing account store wrappers");

                    if (this._storeWrapperManager != null)
                    {
                        // The field is cleared after Dispose so that later checks treat the
                        // wrappers as gone.
                        this._storeWrapperManager.Dispose();
                        this._storeWrapperManager = null;
                    }



                    // Finalize MAPI layer
                    TraceUtil.TraceInformation("Finalizing MAPI layer");
                    this.Mapi_Finalize();


                    // Disable Flashback buttons
                    TraceUtil.TraceInformation("Disabling Flashback buttons");
                    this.Flashback_DisableCommandButtons();
                    TraceUtil.TraceInformation("...");
                }
                catch (Exception ex)
                {
                    this.LogActivityException(ex);
                }
                finally
                {
                    TraceUtil.IndentLevel = indentValue;
                }
            }
        }

        /// <summary>
        /// Shutdown sequence for engine parts. The registration timer is disposed, the
        /// save-information thread is aborted, then the mail analyzer and the event logger are
        /// finalized, and the settings are saved last. Each field is nulled after it is released. A
        /// throw skips the remaining steps, but the indent level is still restored.
        /// </summary>
        private void SaveAndReleaseCynevanEngineComponents()
        {
            int indentValue = TraceUtil.IndentLevel;

            try
            {
                TraceUtil.TraceInformation("Saving and releasing CYNEVAN engine components");
                TraceUtil.Indent();

                // Dispose the timer used to check registration
                if (_checkRegistrationTimer != null)
                {
                    _checkRegistrationTimer.Dispose();
                    _checkRegistrationTimer = null;
                }

                // Stop the save information loop thread
                if (_saveInformationThread != null)
                {
                    // Thread.Abort raises a ThreadAbortException inside the save thread, which
                    // ends that loop.
                    _saveInformationThread.Abort();
                    _saveInformationThread = null;
                }

                // Finlize the mail analyzer engine
                this.FinalizeMailAnalyzer();

                // Save the synchornized (user) settings
                this.FinalizeEventLogger();
                // Settings are saved only after the analyzer and the event logger have been
                // finalized.
                Settings.Default.Save();


            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
            finally
            {
                TraceUtil.IndentLevel = indentValue;
            }
        }

        /// <summary>
        /// Disposes the feedback manager, then the registration manager, then the activity logger,
        /// and clears each property. A throw from one Dispose goes to the catch, and any managers
        /// after it are left undisposed.
        /// </summary>
        private void CleanWcfComponents()
        {
            try
            {
                //dispose objects
                if (this.FeedbackManager != null)
                {
                    this.FeedbackManager.Dispose();
                    this.FeedbackManager = null;
                }
                if (this.RegistrationManager != null)
                {
                    this.RegistrationManager.Dispose();
                    this.RegistrationManager = null;
                }

                if (this.ActivityLogger != null)
                {
                    this.ActivityLogger.Dispose();
                    this.ActivityLogger = null;
                }

            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Outlook quit handler. IsQuitting is set first, then the analyzer is stopped, the command
        /// bar position is saved, the network handler is unsubscribed, and the engine parts are
        /// saved and released. The diagnostic logger is finalized last in finally, so it runs even
        /// after a failure and after every earlier step has had a chance to log.
        /// </summary>
        private void AdxOutlookEventsQuit(object sender, EventArgs e)
        {
            try
            {
                TraceUtil.TraceInformation("Outlook quits");


                // Remind Outlook is quitting
                IsQuitting = true;



                // Stop the mail analyzer
                if (this.MailAnalyzer != null)
                    this.MailAnalyzer.Stop();



                // Save the client pane manager context
                this.SaveCommandBarPosition();


                // The network handler is detached only when AddinOperationsStarted is true.
                if (this.AddinOperationsStarted)
                {
                    NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                }

                this.SaveAndReleaseCynevanEngineComponents();
            }

            catch (Exception ex)
            {
                this.LogActivityException(ex);

            }
            finally
            {
                // Runs on every path, including after an exception has been logged above.
                this.FinalizeDiagnosticLogger();
            }
        }

        #region Backstage view

        /// <summary>
        /// Maps the dropdown position to a frequency: index 1 gives MajorAndMinor, and any other
        /// index, 0 included, gives MajorOnly. An exception while reading the control is logged,
        /// and MajorOnly is returned.
        /// </summary>
        private CynevanAddinUpdateFrequency BackstageViewSelectedUpdateFrequency
        {
            get
            {
                try
                {
                    return this._adxBackstageDropDownUpdateFrequency.SelectedItemIndex == 1 ? CynevanAddinUpdateFrequency.MajorAndMinor : CynevanAddinUpdateFrequency.MajorOnly;
                }
                catch (Exception ex)
                {
                    LogActivityException(ex);

                    return CynevanAddinUpdateFrequency.MajorOnly;
                }
            }

        }

        /// <summary>
        /// Hides every settings group, then disables all six task buttons so that no group can be
        /// opened again from the Backstage view.
        /// </summary>
        private void BackstageView_DisableButtons()
        {
            try
            {
                BackstageView_HideSecondColumn();

                this.adxBackstageTaskSetupUpdateSettings.Enabled = false;
                this.adxBackstageTaskControlBehaviour.Enabled = false;
                this.adxBackstageTaskSetupLogging.Enabled = false;
                this.adxBackstageTaskAddressBook.Enabled = false;
                this.adxBackstageTaskBlacklists.Enabled = false;
                this.adxBackstageTaskBeta.Enabled = false;
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Refresh on show. The second column is hidden first, then each section is updated in
        /// turn. A throw in one update is logged, and the updates after it are skipped.
        /// </summary>
        private void BackstageView_OnShow(object sender, object context)
        {
            try
            {
                BackstageView_HideSecondColumn();
                BackstageView_UpdateVersion();
                BackstageView_UpdateButtonOnOff();
                BackstageView_UpdateButtonHideShow();
                BackstageView_UpdateLogging();
                BackstageView_UpdateAddressBook();
                BackstageView_UpdateIdentification();
                BackstageView_UpdateAdvancedOptions();
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Hides all six settings groups. The task click handlers below call this first and then
        /// show a single group, so at most one group is visible at a time.
        /// </summary>
        private void BackstageView_HideSecondColumn()
        {
            /* Config Column */

            this.adxBackstageGroupUpdate.Visible = false;
            this.adxBackstageGroupBehaviour.Visible = false;
            this.adxBackstageGroupLog.Visible = false;
            this.adxBackstageGroupAddressBook.Visible = false;
            this.adxBackstageGroupBlacklists.Visible = false;
            this.adxBackstageGroupBetaOptions.Visible = false;
        }

        private void adxBackstageTaskUpdate_OnClick(object sender, IRibbonControl control)
        {
            BackstageView_HideSecondColumn();
            // After the call above, only the update settings group is left visible.
            this.adxBackstageGroupUpdate.Visible = true;
        }

        private void adxBackstageTaskBehaviour_OnClick(object sender, IRibbonControl control)
        {
            BackstageView_HideSecondColumn();
            // Only the behaviour group is visible after this click.
            this.adxBackstageGroupBehaviour.Visible = true;
        }

        private void adxBackstageTaskLog_OnClick(object sender, IRibbonControl control)
        {
            BackstageView_HideSecondColumn();
            // Only the logging group is visible after this click.
            this.adxBackstageGroupLog.Visible = true;
        }

        private void adxBackstageTaskAddressBook_OnClick(object sender, IRibbonControl control)
        {
            BackstageView_HideSecondColumn();
            // Only the address book group is visible after this click.
            this.adxBackstageGroupAddressBook.Visible = true;
        }

        private void adxBackstageTaskBlacklists_OnClick(object sender, IRibbonControl control)
        {
            BackstageView_HideSecondColumn();
            // Only the blacklists group is visible after this click.
            this.adxBackstageGroupBlacklists.Visible = true;
        }

        private void adxBackstageTaskBeta_OnClick(object sender, IRibbonControl control)
        {
            BackstageView_HideSecondColumn();
            // Only the beta options group is visible after this click.
            this.adxBackstageGroupBetaOptions.Visible = true;
        }

        #endregion


        /// <param name="accessKeyInput"></param>
        public void ProcessAccessKeyInput(string accessKeyInput)
        {
            // Trim is called on the input directly, so the argument must not be null. Surrounding
            // spaces are removed before validation and storage.
            string accessKey = accessKeyInput.Trim();

            // Input that is empty or only whitespace shows the empty-key dialog and leaves
            // AccessKey unchanged.
            if (string.IsNullOrEmpty(accessKey))
            {
                using (var inputErrMsgBox = new EmptyAccessKeyInputError())
                {
                    inputErrMsgBox.ShowDialog();

                }
            }
            else
            {
                Guid key;
                // The key must parse as a GUID, so 32 hex digits with or without hyphens or braces
                // are accepted. Any other text shows the malformed-key dialog and leaves AccessKey
                // unchanged.
                if (!Guid.TryParse(accessKey, out key))
                {
                    using (var malformErrMsgBox = new MalformedAccessKeyInputError())
                    {
                        malformErrMsgBox.ShowDialog();
                    }
                    return;
                }

                // The trimmed text is stored as typed, not the parsed Guid, so a key entered with
                // braces keeps its braces.
                AccessKey = accessKey;
            }
        }


        /// <summary>
        /// Opens PersonalPageUrl by passing it to Process.Start. When the URL is null or empty, a
        /// link error dialog is shown instead. Any failure from Process.Start is logged.
        /// </summary>
        private void BackstageView_OnClickPersonalPage(object sender, IRibbonControl control)
        {
            try
            {

                string url = PersonalPageUrl;

                if (string.IsNullOrEmpty(url))
                {
                    using (var linkErrorForm = new PersonalPageLinkError())
                    {
                        linkErrorForm.ShowDialog();
                    }
                }
                else
                {
                    Process.Start(url);
                }


            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }

        }

        #endregion
    }
}
