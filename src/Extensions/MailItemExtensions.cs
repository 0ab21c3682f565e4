/*
 * Extension methods for Redemption mail items that read sender and recipient addresses, store
 * add-in state in hidden user properties, and turn a mail into a parameter collection for the
 * analysis request. The four user properties are the mail id, the analysis time, the analysis
 * result and the activity id. MarkAnalyzedByNorviRio, SetAnalysisResultIs*, SetActivityId and
 * HideCynevanFields write them; the Is/Has/Get methods read them back. Each write ends in
 * SafeSave, which skips saving while the add-in updates or quits. GetMailSource flattens
 * GetMailSourceParameters into a request string, and each COM object obtained along the way is
 * held in a using-scoped ComWrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Forms.Messages.Info;
using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;
using RenmeRa.CoreUtil;
using RenmeRa.Properties;

namespace RenmeRa.Extensions
{
    public static class MailItemExtensions
    {
        /// <summary>
        /// Names of the user properties kept on each mail. The analysed property is also added as a
        /// folder field, and its presence alone marks a mail as analysed.
        /// </summary>
        public const string CynevanMailPropertyAnalyzed = "norviRioAnalyzed";
        public const string CynevanMailPropertyMailId = "cynevanMailId";
        public const string CynevanMailPropertyAnalysisResult = "norviRioAnalysisResult";
        public const string CynevanMailPropertyActivityId = "NorviRioActivityId";

        /// <summary>
        /// Keys that GetMailSourceParameters may add more than once (one HeaderTo per To recipient,
        /// one AttachedFiles per attachment). They are passed to ToHttpRequestString together with
        /// the collection.
        /// </summary>
        public static readonly string[] MultivaluedParameters = new[]
                                                                  {
                                                                      "HeaderFrom",
                                                                      "HeaderTo",
                                                                      "HeaderCC",
                                                                      "AttachedFiles"
                                                                  };

        /// <summary>
        /// Holds the same four strings as the property-name constants above. HideCynevanFields
        /// walks this list, so a new user property must be added here too or it stays printable.
        /// </summary>
        private static readonly string[] CynevanFieldNames = new[] { "cynevanMailId", "norviRioAnalyzed", "NorviRioActivityId", "norviRioAnalysisResult" };

        /// <summary>
        /// Reads SentOnBehalfOf rather than the sender entry. The result is string.Empty when the
        /// mail is null or has no such entry, and never null from this method's own code.
        /// </summary>
        public static string GetRealSenderSmtpEmailAddress(this RDOMail mailItem)
        {
            string smtpEmailAddress = string.Empty;
            if (mailItem != null)
            {
                using (ComWrapper<RDOAddressEntry> wrapper = new ComWrapper<RDOAddressEntry>(mailItem.SentOnBehalfOf))
                {
                    RDOAddressEntry sentOnBehalfOf = wrapper.ComObject;
                    if (sentOnBehalfOf != null)
                    {
                        smtpEmailAddress = sentOnBehalfOf.SMTPAddress;
                    }
                }
            }

            return smtpEmailAddress;
        }

        /// <summary>
        /// Same source as GetRealSenderSmtpEmailAddress, but the display name is reshaped so it
        /// fits into a "Name &lt;address&gt;" header value.
        /// </summary>
        public static string GetRealSenderName(this RDOMail mailItem)
        {
            string name = string.Empty;
            if (mailItem != null)
            {
                using (ComWrapper<RDOAddressEntry> wrapper = new ComWrapper<RDOAddressEntry>(mailItem.SentOnBehalfOf))
                {
                    RDOAddressEntry sentOnBehalfOf = wrapper.ComObject;
                    if (sentOnBehalfOf != null)
                    {
                        name = sentOnBehalfOf.Name;
                    }
                }
            }

            if (!string.IsNullOrEmpty(name))
            {
                // "\r\n" is replaced before the single characters so a Windows line break becomes
                // one space, not two. Commas are removed, so "Doe, Jane" becomes "Doe Jane".
                name = name.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace(",", "");
            }

            return name;
        }

        /// <summary>
        /// Collects the SMTP address of every recipient, with no filter on To, CC or BCC type.
        /// Recipients without an address entry are skipped, and an entry's address is added even if
        /// it is empty.
        /// </summary>
        public static List<string> GetRecipientSmtpEmailAddresses(this RDOMail mailItem)
        {
            List<string> addresses = new List<string>();
            using (ComWrapper<RDORecipients> recipientsWrapper = new ComWrapper<RDORecipients>(mailItem.Recipients))
            {
                RDORecipients recipients = recipientsWrapper.ComObject;
                if (recipients != null)
                {
                    // Redemption recipient collections are indexed from 1 to Count inclusive.
                    for (int r = 1; r <= recipients.Count; r++)
                    {
                        using (ComWrapper<RDORecipient> wrapper = new ComWrapper<RDORecipient>(recipients[r]))
                        {
                            RDORecipient recipient = wrapper.ComObject;
                            if (recipient != null)
                            {
                                using (ComWrapper<RDOAddressEntry> wrapper2 = new ComWrapper<RDOAddressEntry>(recipient.AddressEntry))
                                {
                                    RDOAddressEntry addressEntry = wrapper2.ComObject;
                                    if (addressEntry != null)
                                    {
                                        addresses.Add(addressEntry.SMTPAddress);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return addresses;
        }

        /// <summary>
        /// All saves in this class go through here, except the one in SetAnalysisResultIsContact.
        /// While the add-in updates or quits, the item is left unsaved and only a trace line is
        /// written. Changes already made to the item then remain unsaved.
        /// </summary>
        public static void SafeSave(this RDOMail mailItem)
        {
            AddinModule module = AddinModule.CurrentInstance;
            if (module.IsUpdatingAddin)
            {
                // GetCaltadexMailId reads the activity id property, so tracing alone makes another
                // user property lookup.
                TraceUtil.TraceInformation("Do not save mail item {0} because the add-in is updating", mailItem.GetCaltadexMailId());
                return;
            }
            if (module.IsQuitting)
            {
                TraceUtil.TraceInformation("Do not save mail item {0} because the add-in is quitting", mailItem.GetCaltadexMailId());
                return;
            }
            mailItem.Save();
        }

        /// <summary>
        /// Marks the mail in three stages, each saved before the next: the mail id text property,
        /// then the analysed date property, then a matching field on the parent folder. A null at
        /// any stage returns early and leaves the earlier stages in place. Only the analysed
        /// property is checked by IsAnalyzedByNorviRio, so a mail that got only the id property
        /// still reads as not analysed.
        /// </summary>
        public static void MarkAnalyzedByNorviRio(this RDOMail mailItem)
        {
            // The indent level is captured before Indent so the finally block can restore it on
            // every early return and on exceptions.
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Marking {0} as analyzed by CYNEVAN", mailItem.GetCaltadexMailId());
                TraceUtil.Indent();

                using (ComWrapper<RDOUserProperties> userPropertiesWrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
                {
                    RDOUserProperties userProperties = userPropertiesWrapper.ComObject;
                    if (userProperties == null)
                    {
                        return;
                    }

                    TraceUtil.TraceInformation("Saving mail id in user property");
                    // Find-or-add, so calling this again reuses the existing property instead of
                    // creating a duplicate.
                    using (ComWrapper<RDOUserProperty> wrapper = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyMailId) ?? userProperties.Add(CynevanMailPropertyMailId, rdoUserPropertyType.olText)))
                    {
                        RDOUserProperty property = wrapper.ComObject;
                        if (property != null)
                        {
                            property.Printable = false;
                            // The stored id depends on the activity id at this moment. If
                            // SetActivityId has not run yet, the id ends in "-in-0".
                            property.Value = mailItem.GetCaltadexMailId();
                            mailItem.SafeSave();
                        }
                    }

                    using (ComWrapper<RDOUserProperty> analyzedByNorviRioWrapper = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyAnalyzed) ?? userProperties.Add(CynevanMailPropertyAnalyzed, rdoUserPropertyType.olDateTime)))
                    {
                        RDOUserProperty analyzedByNorviRio = analyzedByNorviRioWrapper.ComObject;
                        if (analyzedByNorviRio == null)
                        {
                            return;
                        }

                        analyzedByNorviRio.Printable = false;
                        // Local time, not UTC. DateTimeOfAnalysisByNorviRio returns this
                        // value as stored.
                        analyzedByNorviRio.Value = DateTime.Now;
                        mailItem.SafeSave();

                        // Parent is cast with "as", so a parent that is not an RDOFolder2 gives
                        // null and the folder stage is skipped.
                        using (ComWrapper<RDOFolder2> folderWrapper = new ComWrapper<RDOFolder2>(mailItem.Parent as RDOFolder2))
                        {
                            RDOFolder2 folder = folderWrapper.ComObject;
                            if (folder == null)
                            {
                                return;
                            }

                            using (ComWrapper<RDOFolderFields> wrapper3 = new ComWrapper<RDOFolderFields>(folder.FolderFields))
                            {
                                RDOFolderFields folderFields = wrapper3.ComObject;
                                if (folderFields == null)
                                {
                                    return;
                                }

                                // An existing folder field ends the method here, so the field is
                                // added and the folder saved only the first time a mail in that
                                // folder is marked.
                                using (ComWrapper<RDOFolderField> wrapper4 = new ComWrapper<RDOFolderField>(folderFields.Find(CynevanMailPropertyAnalyzed)))
                                {
                                    RDOFolderField field = wrapper4.ComObject;
                                    if (field != null)
                                    {
                                        return;
                                    }
                                }

                                // Missing.Value leaves that optional argument at its default.
                                using (ComWrapper<RDOFolderField> wrapper6 = new ComWrapper<RDOFolderField>(folderFields.Add(CynevanMailPropertyAnalyzed, rdoUserPropertyType.olDateTime, Missing.Value, 5)))
                                {
                                    RDOFolderField field = wrapper6.ComObject;
                                    if (field == null)
                                    {
                                        return;
                                    }

                                    // The field list is saved before the folder itself.
                                    folderFields.Save();
                                    folder.Save();
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// True only when the analysed property exists. Its stored value and its Printable flag are
        /// not looked at.
        /// </summary>
        public static Boolean IsAnalyzedByNorviRio(this RDOMail mailItem)
        {
            bool isAnalyzed = false;

            using (ComWrapper<RDOUserProperties> wrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
            {
                RDOUserProperties userProperties = wrapper.ComObject;
                if (userProperties == null)
                {
                    return false;
                }

                using (ComWrapper<RDOUserProperty> wrapper2 = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyAnalyzed)))
                {
                    RDOUserProperty analyzedByNorviRio = wrapper2.ComObject;
                    isAnalyzed = analyzedByNorviRio != null;
                }
            }

            return isAnalyzed;
        }

        /// <summary>
        /// Only the analysed property's Printable flag is checked. HideCynevanFields relies on this to
        /// skip mails whose fields are already hidden.
        /// </summary>
        public static Boolean HasPrintableCynevanField(this RDOMail mailItem)
        {
            bool hasPrintableCynevanField = false;

            using (ComWrapper<RDOUserProperties> wrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
            {
                RDOUserProperties userProperties = wrapper.ComObject;
                if (userProperties == null)
                {
                    return false;
                }

                using (ComWrapper<RDOUserProperty> wrapper2 = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyAnalyzed)))
                {
                    RDOUserProperty analyzedByNorviRio = wrapper2.ComObject;
                    hasPrintableCynevanField = analyzedByNorviRio != null && analyzedByNorviRio.Printable;
                }
            }

            return hasPrintableCynevanField;
        }

        /// <summary>
        /// Returns null when the mail has no user properties or no analysed property. Otherwise the
        /// property's value is returned as the local time that MarkAnalyzedByNorviRio stored.
        /// </summary>
        public static DateTime? DateTimeOfAnalysisByNorviRio(this RDOMail mailItem)
        {
            DateTime? analyzedByNorviRio = null;

            using (ComWrapper<RDOUserProperties> wrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
            {
                RDOUserProperties userProperties = wrapper.ComObject;
                if (userProperties == null)
                {
                    return null;
                }

                using (ComWrapper<RDOUserProperty> wrapper2 = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyAnalyzed)))
                {
                    RDOUserProperty analyzedByNorviRioProperty = wrapper2.ComObject;
                    if (analyzedByNorviRioProperty != null)
                    {
                        analyzedByNorviRio = analyzedByNorviRioProperty.Value;
                    }
                }
            }

            return analyzedByNorviRio;
        }

        /// <summary>
        /// Stores an empty string as the result. GetAnalysisResult then splits it into a single
        /// part, not two, so it resolves no contact and HasAnalysisResult reports false.
        /// </summary>
        public static void SetAnalysisResultIsEmpty(this RDOMail mailItem)
        {
            if (mailItem == null)
            {
                return;
            }

            using (ComWrapper<RDOUserProperties> userPropertiesWrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
            {
                RDOUserProperties userProperties = userPropertiesWrapper.ComObject;
                if (userProperties == null)
                {
                    return;
                }

                using (ComWrapper<RDOUserProperty> propertyWrapper = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyAnalysisResult) ?? userProperties.Add(CynevanMailPropertyAnalysisResult, rdoUserPropertyType.olText)))
                {
                    RDOUserProperty property = propertyWrapper.ComObject;
                    if (property != null)
                    {
                        property.Printable = false;
                        property.Value = string.Empty;
                        mailItem.SafeSave();
                    }
                }
            }
        }

        /// <summary>
        /// Stores the contact as "EntryID,StoreID" text. GetAnalysisResult reads it back by
        /// splitting on the comma. A null mail or contact leaves the property untouched.
        /// </summary>
        public static void SetAnalysisResultIsContact(this RDOMail mailItem, RDOContactItem contactItem)
        {
            if (mailItem == null)
            {
                return;
            }
            if (contactItem == null)
            {
                return;
            }

            using (ComWrapper<RDOUserProperties> userPropertiesWrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
            {
                RDOUserProperties userProperties = userPropertiesWrapper.ComObject;
                if (userProperties == null)
                {
                    return;
                }

                using (ComWrapper<RDOUserProperty> propertyWrapper = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyAnalysisResult) ?? userProperties.Add(CynevanMailPropertyAnalysisResult, rdoUserPropertyType.olText)))
                {
                    RDOUserProperty property = propertyWrapper.ComObject;
                    if (property != null)
                    {
                        property.Printable = false;
                        property.Value = string.Format("{0},{1}", contactItem.EntryID, contactItem.GetStoreId());
                        // This save calls Save directly, so it also runs while the add-in is
                        // updating or quitting.
                        mailItem.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the stored "EntryID,StoreID" pair through GetRdoContactItemFromId. The result
        /// is null when the property is missing, its value is null, or the split gives anything
        /// other than exactly two parts. For example, "A,B" resolves, while "" or "A,B,C" does not.
        /// </summary>
        public static RDOContactItem GetAnalysisResult(this RDOMail mailItem, RDOSession rdoSession)
        {
            if (mailItem == null)
            {
                return null;
            }

            RDOContactItem analysisResult = null;

            using (ComWrapper<RDOUserProperties> userPropertiesWrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
            {
                RDOUserProperties userProperties = userPropertiesWrapper.ComObject;
                if (userProperties == null)
                {
                    return null;
                }

                using (ComWrapper<RDOUserProperty> propertyWrapper = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyAnalysisResult)))
                {
                    RDOUserProperty property = propertyWrapper.ComObject;
                    if (property != null)
                    {
                        // The value is read straight into a string; empty and non-null values
                        // reach the split below.
                        string targetIdentifier = property.Value;
                        if (targetIdentifier != null)
                        {
                            string[] identifierParts = targetIdentifier.Split(',');
                            if (identifierParts.Length == 2)
                            {
                                analysisResult = rdoSession.GetRdoContactItemFromId(identifierParts[0], identifierParts[1]);
                            }
                        }
                    }
                }
            }

            return analysisResult;
        }

        /// <summary>
        /// Resolves the full contact only to test it for null, then disposes its wrapper. A stored
        /// id whose contact can no longer be found therefore counts as no result.
        /// </summary>
        public static Boolean HasAnalysisResult(this RDOMail mailItem, RDOSession rdoSession)
        {
            bool hasAnalysisResult = false;
            using (ComWrapper<RDOContactItem> wrapper = new ComWrapper<RDOContactItem>(mailItem.GetAnalysisResult(rdoSession)))
            {
                RDOContactItem result = wrapper.ComObject;
                if (result != null)
                {
                    hasAnalysisResult = true;
                }
            }

            return hasAnalysisResult;
        }

        /// <summary>
        /// The id is stored as text, not as a number. GetActivityId parses it back.
        /// </summary>
        public static void SetActivityId(this RDOMail mailItem, long activityId)
        {
            if (mailItem == null)
            {
                return;
            }

            using (ComWrapper<RDOUserProperties> userPropertiesWrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
            {
                RDOUserProperties userProperties = userPropertiesWrapper.ComObject;
                if (userProperties == null)
                {
                    return;
                }

                using (ComWrapper<RDOUserProperty> propertyWrapper = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyActivityId) ?? userProperties.Add(CynevanMailPropertyActivityId, rdoUserPropertyType.olText)))
                {
                    RDOUserProperty property = propertyWrapper.ComObject;
                    if (property == null)
                    {
                        return;
                    }

                    property.Printable = false;
                    // The "{0}" format gives plain digits for a long, for example 42 gives "42".
                    property.Value = string.Format("{0}", activityId);
                    mailItem.SafeSave();
                }
            }
        }

        /// <summary>
        /// Returns 0 when the mail or property is missing or the text cannot be read. Non-string
        /// values become null through "as", and Convert.ToInt32 turns a null string into 0.
        /// Non-numeric text or a value outside the Int32 range throws, which is caught, traced with
        /// the mail's EntryID, and also gives 0.
        /// </summary>
        public static long GetActivityId(this RDOMail mailItem)
        {
            long id = 0;
            try
            {
                if (mailItem == null)
                {
                    return id;
                }

                using (ComWrapper<RDOUserProperties> wrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
                {
                    RDOUserProperties userProperties = wrapper.ComObject;
                    if (userProperties == null)
                    {
                        return id;
                    }

                    using (ComWrapper<RDOUserProperty> wrapper2 = new ComWrapper<RDOUserProperty>(userProperties.Find(CynevanMailPropertyActivityId)))
                    {
                        RDOUserProperty property = wrapper2.ComObject;
                        if (property != null)
                        {
                            id = Convert.ToInt32(property.Value as string);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if (mailItem != null)
                {
                    TraceUtil.TraceError("Exception with mailItem {0}: {1}", mailItem.EntryID, exception);
                }
                else
                {
                    TraceUtil.TraceError(exception);
                }
            }

            return id;
        }

        /// <summary>
        /// Combines the configured main address with the activity id. Activity 42 gives "&lt;main
        /// address&gt;-in-42", and a mail without an activity id gives "-in-0".
        /// </summary>
        public static string GetCaltadexMailId(this RDOMail mailItem)
        {
            return string.Format("{0}-in-{1}", Settings.Default.MainMailAddress, GetActivityId(mailItem));
        }

        /// <summary>
        /// Builds the request parameters for one mail. Returns null when no add-in instance exists,
        /// so callers such as GetMailSource must handle null. HeaderTo, HeaderCC and AddressingMode
        /// are always present, and AttachedFiles is present whenever the attachment collection can
        /// be read.
        /// </summary>
        public static NameValueCollection GetMailSourceParameters(this RDOMail mailItem)
        {
            AddinModule module = AddinModule.CurrentInstance;
            if (module == null)
            {
                return null;
            }

            // "Date" is the received time converted to UTC and written with the "u" pattern, which
            // is culture-independent and ends in "Z". "Uid" uses the invariant culture so the
            // digits do not vary with user settings.
            NameValueCollection mailSourceParameters = new NameValueCollection
                                                           {
                                                               {"ApiUser", Settings.Default.ServerUserName},
                                                               {"Uid", mailItem.GetActivityId().ToString(CultureInfo.InvariantCulture)},
                                                               {"MailAddress", Settings.Default.MainMailAddress},
                                                               {"AccessToken", module.AccessToken},
                                                               {"CorporateCustomer", ""},
                                                               {"Date", mailItem.ReceivedTime.ToUniversalTime().ToString("u")},
                                                               {"Subject", mailItem.Subject}
                                                           };

            string realSenderName = mailItem.GetRealSenderName();
            // With a sender name the value reads "Name <address>"; without one it is the bare
            // address. GetRealSenderName has already removed commas and line breaks from the name.
            mailSourceParameters.Add("HeaderFrom",
                                     string.IsNullOrEmpty(realSenderName)
                                         ? mailItem.GetRealSenderSmtpEmailAddress()
                                         : string.Format("{0} <{1}>", realSenderName, mailItem.GetRealSenderSmtpEmailAddress()));

            mailSourceParameters.Add("AnalysisStrategy", "CALTADEX_CORE");
            // The offset is taken now, so daylight saving time counts; only whole hours are
            // kept. A zone at UTC+5:30 gives "5".
            mailSourceParameters.Add("UserTimeZoneOffset", TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours.ToString(CultureInfo.InvariantCulture));
            
            // These flags track which keys the recipient loop added, so the defaults after the
            // loop are added only once and only when missing.
            bool isAddressingModeSet = false;
            bool isHeaderToSet = false;
            bool isHeaderCCSet = false;
            using (ComWrapper<RDORecipients> wrapper = new ComWrapper<RDORecipients>(mailItem.Recipients))
            {
                RDORecipients recipients = wrapper.ComObject;
                if (recipients != null)
                {
                    for (int r = 1; r <= recipients.Count; r++)
                    {
                        using (ComWrapper<RDORecipient> wrapper2 = new ComWrapper<RDORecipient>(recipients[r]))
                        {
                            RDORecipient recipient = wrapper2.ComObject;
                            if (recipient == null)
                            {
                                continue;
                            }

                            using (ComWrapper<RDOAddressEntry> wrapper3 = new ComWrapper<RDOAddressEntry>(recipient.AddressEntry))
                            {
                                RDOAddressEntry addressEntry = wrapper3.ComObject;
                                if (addressEntry == null)
                                {
                                    continue;
                                }

                                // Falls back to the recipient's display name when the entry has no
                                // SMTP address, so HeaderTo and HeaderCC may hold names rather
                                // than addresses.
                                string recipientRepresentation = addressEntry.SMTPAddress;
                                if (string.IsNullOrEmpty(recipientRepresentation))
                                {
                                    recipientRepresentation = recipient.Name;
                                }

                                // Only To and CC recipients are reported. Other recipient types,
                                // such as BCC, add no header value and cannot set the addressing
                                // mode.
                                switch (recipient.Type)
                                {
                                    case (int)rdoRecipientType.olTo:
                                        mailSourceParameters.Add("HeaderTo", recipientRepresentation);
                                        isHeaderToSet = true;
                                        // The first To or CC recipient, in collection order, that
                                        // is one of the user's own addresses decides the mode. If
                                        // a CC match comes before a To match, the mode is
                                        // EXPLICIT_CC.
                                        if (!isAddressingModeSet && module.IsOneOfMyAddresses(recipientRepresentation))
                                        {
                                            mailSourceParameters.Add("AddressingMode", "EXPLICIT_TO");
                                            isAddressingModeSet = true;
                                        }
                                        break;
                                    case (int)rdoRecipientType.olCC:
                                        mailSourceParameters.Add("HeaderCC", recipientRepresentation);
                                        isHeaderCCSet = true;
                                        if (!isAddressingModeSet && module.IsOneOfMyAddresses(recipientRepresentation))
                                        {
                                            mailSourceParameters.Add("AddressingMode", "EXPLICIT_CC");
                                            isAddressingModeSet = true;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            // Empty values are added here so these keys appear in the request even when no
            // recipient filled them.
            if (!isAddressingModeSet)
            {
                mailSourceParameters.Add("AddressingMode", "OTHER");
            }
            if (!isHeaderToSet)
            {
                mailSourceParameters.Add("HeaderTo", "");
            }
            if (!isHeaderCCSet)
            {
                mailSourceParameters.Add("HeaderCC", "");
            }

            using (ComWrapper<RDOAttachments> wrapper = new ComWrapper<RDOAttachments>(mailItem.Attachments))
            {
                RDOAttachments attachments = wrapper.ComObject;
                if (attachments != null)
                {
                    // A mail without attachments still gets one empty AttachedFiles value. A null
                    // attachment collection adds no AttachedFiles key at all.
                    if (attachments.Count > 0)
                    {
                        for (int attachmentIndex = 1; attachmentIndex <= attachments.Count; attachmentIndex++)
                        {
                            using (ComWrapper<RDOAttachment> wrapper2 = new ComWrapper<RDOAttachment>(attachments[attachmentIndex]))
                            {
                                RDOAttachment attachment = wrapper2.ComObject;
                                if (attachment != null)
                                {
                                    mailSourceParameters.Add("AttachedFiles", attachment.FileName);
                                }
                            }
                        } 
                    }
                    else
                    {
                        mailSourceParameters.Add("AttachedFiles", "");
                    }
                }
            }

            // The HTML body is preferred. The plain body is used only when the HTML body is null
            // or empty.
            string body = mailItem.HTMLBody;
            mailSourceParameters.Add("Content", !string.IsNullOrEmpty(body) ? body : mailItem.Body);

            return mailSourceParameters;
        }

        /// <summary>
        /// Outlook object model variant that takes the store id from the parent folder. It returns
        /// null when the parent is not a MAPIFolder.
        /// </summary>
        public static string GetStoreId(this Outlook.MailItem mailItem)
        {
            string storeId = null;
            using (ComWrapper<Outlook.MAPIFolder> wrapper = new ComWrapper<Outlook.MAPIFolder>(mailItem.Parent as Outlook.MAPIFolder))
            {
                Outlook.MAPIFolder folder = wrapper.ComObject;
                if (folder != null)
                {
                    storeId = folder.StoreID;
                }
            }

            return storeId;
        }

        /// <summary>
        /// Not an extension method, so it is called as MailItemExtensions.HideCynevanFields. Every
        /// call counts as one browsed item, even when the mail is skipped. A mail is skipped when
        /// its analysed property is missing or already non-printable; otherwise each of the four
        /// known properties that exists is set to non-printable.
        /// </summary>
        public static void HideCynevanFields(RDOMail mailItem, IRecursiveMailBrowserForm recursiveMailBrowserForm)
        {
            bool isMailModified = false;
            try
            {
                if (recursiveMailBrowserForm != null)
                {
                    recursiveMailBrowserForm.IncrementBrowsedItems();
                }

                if (!mailItem.HasPrintableCynevanField())
                {
                    return;
                }

                using (ComWrapper<RDOUserProperties> userPropertiesWrapper = new ComWrapper<RDOUserProperties>(mailItem.UserProperties))
                {
                    RDOUserProperties userProperties = userPropertiesWrapper.ComObject;
                    if (userProperties == null)
                    {
                        return;
                    }

                    foreach (string cynevanFieldName in CynevanFieldNames)
                    {
                        using (ComWrapper<RDOUserProperty> propertyWrapper = new ComWrapper<RDOUserProperty>(userProperties.Find(cynevanFieldName)))
                        {
                            RDOUserProperty property = propertyWrapper.ComObject;
                            if (property != null)
                            {
                                property.Printable = false;
                                isMailModified = true;
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Rethrown on its own so a thread abort is not reported through
                // LogActivityException like other failures.
                throw;
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
            finally
            {
                // Saving happens in finally, so properties changed before an exception are still
                // saved, and the secondary counter counts each mail that was changed.
                if (isMailModified)
                {
                    if (recursiveMailBrowserForm != null)
                    {
                        recursiveMailBrowserForm.IncrementSecondaryItems();
                    }

                    mailItem.SafeSave();
                }
            }
        }

        /// <summary>
        /// Returns null when the mail is null or no add-in instance exists. Otherwise the
        /// parameters are passed to ToHttpRequestString together with the multivalued key list and
        /// the encoding flag.
        /// </summary>
        public static String GetMailSource(this RDOMail mailItem, Boolean urlEncoded = true)
        {
            string mailSource = null;
            if (mailItem != null)
            {
                NameValueCollection mailSourceParameters = mailItem.GetMailSourceParameters();
                if (mailSourceParameters != null)
                {
                    mailSource = mailSourceParameters.ToHttpRequestString(MultivaluedParameters, urlEncoded);
                }
            }

            return mailSource;
        }

        /// <summary>
        /// Reads PR_SOURCE_KEY through the Redemption property indexer and returns null when it
        /// does not come back as an object array.
        /// </summary>
        public static string GetSourceKey(this RDOMail rdoMail)
        {
            string sourceKey = null;
            object[] sourceKeyAsArray = rdoMail[MAPITags.PR_SOURCE_KEY] as object[];
            if (sourceKeyAsArray != null)
            {
                StringBuilder sourceKeyAsStringBuilder = new StringBuilder();
                foreach (object entryAsObject in sourceKeyAsArray)
                {
                    // Each element is written as uppercase hex without zero padding, so 10 gives
                    // "A" and 255 gives "FF".
                    sourceKeyAsStringBuilder.AppendFormat("{0:X}", entryAsObject);
                }
                sourceKey = sourceKeyAsStringBuilder.ToString();
            }
            return sourceKey;
        }

        /// <summary>
        /// Uses the item's store EntryID. This is the value SetAnalysisResultIsContact saves as the
        /// second part of the result.
        /// </summary>
        public static string GetStoreId(this RDOMail rdoMail)
        {
            string storeId = null;
            using (ComWrapper<RDOStore> wrapper = new ComWrapper<RDOStore>(rdoMail.Store))
            {
                RDOStore store = wrapper.ComObject;
                if (store != null)
                {
                    storeId = store.EntryID;
                }
            }

            return storeId;
        }

        /// <summary>
        /// True only when the mail's direct parent is the store's default Deleted Items folder.
        /// Mails in its subfolders do not count. CompareEntryIDs is used because two different
        /// entry id strings can refer to the same MAPI object. If no Deleted Items folder is found,
        /// the comparison is made against an empty id. Any exception is traced as a warning and
        /// gives false.
        /// </summary>
        public static Boolean IsDeletedMail(this RDOMail mail)
        {
            try
            {
                string deletedMailFolderId = string.Empty;

                using (ComWrapper<RDOStore> wrapper = new ComWrapper<RDOStore>(mail.Store))
                {
                    RDOStore store = wrapper.ComObject;
                    if (store != null)
                    {
                        using (FolderComWrapper wrapper2 = new FolderComWrapper(store.GetDefaultFolder(rdoDefaultFolders.olFolderDeletedItems)))
                        {
                            RDOFolder folder = wrapper2.ComObject;
                            if (folder != null)
                            {
                                deletedMailFolderId = folder.EntryID;
                            }
                        }

                        using (FolderComWrapper wrapper3 = new FolderComWrapper(mail.Parent as RDOFolder))
                        {
                            RDOFolder mailFolder = wrapper3.ComObject;
                            if (mailFolder != null)
                            {
                                return store.CompareEntryIDs(mailFolder.EntryID, deletedMailFolderId);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                TraceUtil.TraceWarning(exception);
            }

            return false;
        }

        /// <summary>
        /// Same check as IsDeletedMail, but against the folder id returned by GetJunkFolderId. Only
        /// the direct parent folder is compared, and exceptions are traced and give false.
        /// </summary>
        public static Boolean IsJunkMail(this RDOMail mail)
        {
            try
            {
                using (ComWrapper<RDOStore> wrapper = new ComWrapper<RDOStore>(mail.Store))
                {
                    RDOStore store = wrapper.ComObject;
                    if (store != null)
                    {
                        string junkEmailFolderId = store.GetJunkFolderId();
                        using (FolderComWrapper wrapper2 = new FolderComWrapper(mail.Parent as RDOFolder))
                        {
                            RDOFolder mailFolder = wrapper2.ComObject;
                            if (mailFolder != null)
                            {
                                return store.CompareEntryIDs(mailFolder.EntryID, junkEmailFolderId);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                TraceUtil.TraceWarning(exception);
            }

            return false;
        }
    }
}
