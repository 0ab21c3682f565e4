/*
 * Finds the contact or contacts in a contact folder that match a mail's sender, described by a
 * vCard, and creates a contact from the mail when nothing matches. Retrieve drives the work: it
 * searches by each vCard email address first, then, only if that finds nothing, by family and
 * given name, narrowing several name matches to those holding a vCard email. Matches are kept as
 * persistent references in one set whose size the properties read: zero is none, one a single
 * contact, more than one an ambiguity. Search errors are logged, not thrown, so Retrieve decides
 * on whatever was gathered.
 */
namespace RenmeRa.Engine.ContactMerging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using RenmeRa.ComMarshalling;
    using RenmeRa.CoreUtil.Trace;
    using RenmeRa.Extensions;

    using global::Redemption;

    using global::Thought.vCards;

    internal class ContactRetriever : TalsatoObject, IDisposable
    {
        #region Fields

        private readonly SessionComWrapper _sessionComWrapper;
        private readonly vCard _vcard;
        private readonly RDOMail _mailItem;
        private readonly FolderComWrapper _addressBookWrapper;
        /// <summary>
        /// Holds references rather than live COM items: each found item becomes a reference and is
        /// released at once, and SelectContactItemsWithEmailFromVCard reopens items by EntryId and
        /// StoreId when it needs them.
        /// </summary>
        private readonly HashSet<RdoContactItemPersistentReference> _contactReferences;

        #endregion

        #region Initialization and Disposal

        public ContactRetriever(RDOSession session, vCard vcard, RDOMail mailItem, string addressBookPath = null)
        {
            _sessionComWrapper = new SessionComWrapper(session, "Contact Retriever");
            // The session comes from the caller, so PreventRelease is set on its wrapper before
            // anything uses it; Dispose still disposes the wrapper.
            _sessionComWrapper.PreventRelease = true;
            // A null or empty path selects the session's target contact folder; any other value is
            // resolved with GetFolderFromPath.
            _addressBookWrapper = string.IsNullOrEmpty(addressBookPath) ?
                new FolderComWrapper(_sessionComWrapper.Session.GetTargetContactFolder()) :
                new FolderComWrapper(_sessionComWrapper.Session.GetFolderFromPath(addressBookPath));
            _vcard = vcard;
            _mailItem = mailItem;
            _contactReferences = new HashSet<RdoContactItemPersistentReference>();
        }

        ~ContactRetriever()
        {
            this.Dispose(false);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // With disposing false, as from the finalizer, nothing is released; the folder wrapper
            // is disposed before the session wrapper it was reached through.
            if (disposing)
            {
                _addressBookWrapper.Dispose();
                _sessionComWrapper.Dispose();
            }
        }

        #endregion

        #region Properties

        public bool HasAmbiguity
        {
            get
            {
                return _contactReferences.Count > 1;
            }
        }

        public RdoMailPersistentReference SourceMailReference
        {
            get
            {
                return new RdoMailPersistentReference(_mailItem);
            }
        }

        /// <summary>
        /// True for exactly one reference: a count of 1 gives HasAmbiguity false and Count &gt; 0
        /// true, while 0 or 2 give false.
        /// </summary>
        public bool HasContact
        {
            get
            {
                return !HasAmbiguity && _contactReferences.Count > 0;
            }
        }

        public bool HasAnyContact
        {
            get
            {
                return HasContact || HasAmbiguity;
            }
        }

        public bool IsNewContact
        {
            get;
            private set;
        }

        /// <summary>
        /// Read only when HasAnyContact is true, since First throws on an empty set; with several
        /// references, which one comes first is not defined by HashSet.
        /// </summary>
        public RdoContactItemPersistentReference ContactReference
        {
            get
            {
                return _contactReferences.First();
            }
        }

        public IEnumerable<RdoContactItemPersistentReference> AmbiguousContactReferences
        {
            get
            {
                return _contactReferences;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true when at least one contact is found or created. A blacklisted sender never
        /// triggers the name search or creation, so with no email match it returns false and
        /// IsNewContact is false.
        /// </summary>
        public bool Retrieve()
        {
            GetContactItemsFromVCardWithEmailAddress();
            var senderIsBlacklisted = _vcard.IsBlacklistedSender();
            if (!HasAnyContact && !senderIsBlacklisted && _vcard.HasFamilyNameAndGivenName())
            {
                TraceUtil.TraceInformation("No existing contact for email '{0}', look for name '{1}'",
                    _vcard.EmailAddressesAsString(),
                    _vcard.FormattedName);
                GetContactItemsFromVCardWithFamilyAndGivenName();
            }
            // create contact
            if (!HasAnyContact && !senderIsBlacklisted)
            {
                TraceUtil.TraceInformation("No existing contact for email '{0}' nor name '{1}', create a contact card",
                    _vcard.EmailAddressesAsString(),
                    _vcard.FormattedName);
                // The new item is created from the mail in the address-book folder's path; only
                // its reference is kept, and the wrapper is disposed right after.
                using (var contactItemWrapper = new ComWrapper<RDOContactItem>(_sessionComWrapper.Session.CreateContactItem(_mailItem, _addressBookWrapper.Path)))
                {
                    RDOContactItem item = contactItemWrapper.ComObject;
                    _contactReferences.Add(new RdoContactItemPersistentReference(item));
                    IsNewContact = true;
                }
            }
            else
            {
                IsNewContact = false;
            }
            return HasAnyContact;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Each vCard address runs its own Find/FindNext pass over the folder items, adding to the
        /// same set; an error stops the loop and is logged.
        /// </summary>
        private void GetContactItemsFromVCardWithEmailAddress()
        {
            try
            {
                using (var itemsWrapper = new ComWrapper<RDOItems>(_addressBookWrapper.Folder.Items))
                {
                    RDOItems items = itemsWrapper.ComObject;
                    RDOContactItem contact = null;
                    try
                    {
                        foreach (vCardEmailAddress email in _vcard.EmailAddresses)
                        {
                            string emailAddress = email.Address;
                            // The query matches the address in any of the three email slots; a
                            // null address formats as an empty string, giving Email1Address='' and
                            // so on.
                            string filter = string.Format(@"SELECT Email1Address, Email2Address, Email3Address FROM Folder WHERE Email1Address='{0}' OR Email2Address='{0}' OR Email3Address='{0}'",
                                emailAddress == null ? null : emailAddress.ProtectQuotes());
                            contact = items.Find(filter) as RDOContactItem;

                            // Each match becomes a reference before its COM object is released,
                            // then FindNext continues the same query until it returns null.
                            while (contact != null)
                            {
                                _contactReferences.Add(new RdoContactItemPersistentReference(contact));
                                contact.ReleaseComObject();
                                contact = items.FindNext() as RDOContactItem;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Addin.LogActivityException(ex);
                    }
                    finally
                    {
                        contact.ReleaseComObject();
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Example: three contacts named Ann Lee, one holding the vCard address; narrowing leaves
        /// one reference and HasContact becomes true. If none holds it, the set ends empty and
        /// Retrieve creates a contact.
        /// </summary>
        private void GetContactItemsFromVCardWithFamilyAndGivenName()
        {
            try
            {
                GetContactItemsWithFamilyNameAndGivenName(_vcard.FamilyName, _vcard.GivenName);
                // A single name match is accepted as is; narrowing needs more than one match and a
                // vCard email address.
                if (HasAmbiguity && _vcard.HasEmailAddress())
                {
                    SelectContactItemsWithEmailFromVCard();
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        private void GetContactItemsWithFamilyNameAndGivenName(string familyName, string givenName)
        {
            try
            {
                // Leftover references are dropped so the result reflects the name search alone.
                if (_contactReferences.Count > 0)
                {
                    TraceUtil.TraceWarning("In {0}: the internal list of contact items should be empty => release items and empty it");
                    _contactReferences.Clear();
                }
                using (var itemsWrapper = new ComWrapper<RDOItems>(_addressBookWrapper.Folder.Items))
                {
                    RDOItems items = itemsWrapper.ComObject;
                    RDOContactItem contact = null;
                    try
                    {
                        // Both names must match in LastName and FirstName; each passes through
                        // ProtectQuotes before being placed between the quotes.
                        string filter = string.Format(@"SELECT LastName,FirstName FROM Folder WHERE LastName='{0}' AND FirstName='{1}'", 
                            familyName.ProtectQuotes(), 
                            givenName.ProtectQuotes());
                        contact = items.Find(filter) as RDOContactItem;

                        while (contact != null)
                        {
                            _contactReferences.Add(new RdoContactItemPersistentReference(contact));
                            contact.ReleaseComObject();
                            contact = items.FindNext() as RDOContactItem;
                        }
                    }
                    catch (Exception ex)
                    {
                        Addin.LogActivityException(ex);
                    }
                    finally
                    {
                        contact.ReleaseComObject();
                    }
                }
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }

        private void SelectContactItemsWithEmailFromVCard()
        {
            try
            {
                // Each reference is reopened through the session by EntryId and StoreId, checked
                // with HasEmailFromVCard, and removed when the check fails; its wrapper is
                // disposed after each check.
                _contactReferences.RemoveWhere(reference =>
                {
                    using (var wrapper = new ComWrapper<RDOContactItem>(_sessionComWrapper.Session.GetContactItemFromId(reference.EntryId, reference.StoreId)))
                    {
                        return !wrapper.ComObject.HasEmailFromVCard(_vcard);
                    }
                });
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }
        #endregion
    }
}
