/*
 * Extension methods on vCard decide whether a card holds enough data to create an Outlook contact
 * or to add new details to an existing RDOContactItem. Per-field Has checks feed
 * HasEnoughInformationToCreateContact. HasNew checks compare the card against the contact and feed
 * HasEnoughInformationToEditContact. Extended types matched by the "ID" and "URL:" radixes become
 * SocialNetworkIdentifier and TypedUrl objects. Every method wraps its work in try/catch, logs the
 * exception and returns a neutral result (false, null, an empty string or a collection), so a bad
 * card reads as missing data.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using RenmeRa.Engine.ContactMerging;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using Redemption;
using Thought.vCards;

namespace RenmeRa.Extensions {
    public static class VCardExtensions {
        #region Methods for AddEmailRecipientsForm

        /// <summary>
        /// Writes the card in standard vCard form into a StringBuilder through a StringWriter.
        /// Returns null on failure, so callers must handle null here, unlike
        /// EmailAddressesAsString, which falls back to an empty string.
        /// </summary>
        public static string GetSource(this vCard vcard) {
            try {
                vCardStandardWriter writer = new vCardStandardWriter();

                StringBuilder vcardSource = new StringBuilder();
                using(StringWriter stringWriter = new StringWriter(vcardSource)) {
                    writer.Write(vcard, stringWriter);
                }

                return vcardSource.ToString();
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return null;
            }
        }

        public static bool HasEmailAddress(this vCard vcard) {
            try {
                return vcard.EmailAddresses.Count > 0;
            }
            catch(Exception error) {
                AddinModule.CurrentInstance.LogActivityException(error);
                return false;
            }
        }

        /// <summary>
        /// The match is exact apart from case, using the invariant culture. A null card or address
        /// list ends in the catch and gives false.
        /// </summary>
        public static bool HasEmailAddress(this vCard vcard, string emailAddress) {
            try {
                foreach(vCardEmailAddress xemailAddress in vcard.EmailAddresses) {
                    string currentEmailAddress = xemailAddress.Address;
                    if(string.Compare(currentEmailAddress, emailAddress, StringComparison.InvariantCultureIgnoreCase) == 0) {
                        return true;
                    }
                }
                return false;
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        /// <summary>
        /// Returns "true" if the vCard{_vcard} contains any of the
        /// email addresses in {addresses}.
        /// </summary>
        public static bool HasEmailAmong(this vCard vcard, string[] addresses) {
            // This compares in the current culture, not the invariant culture used by
            // HasEmailAddress. Null or empty entries in addresses are skipped, so an array holding
            // only "" and null never matches.
            try {
                foreach(vCardEmailAddress xemailAddress in vcard.EmailAddresses) {
                    string currentEmailAddress = xemailAddress.Address;
                    if(addresses.Any(s => !string.IsNullOrEmpty(s) && string.Compare(currentEmailAddress, s, StringComparison.CurrentCultureIgnoreCase) == 0)) {
                        return true;
                    }
                }
                return false;
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        /// <summary>
        /// Returns "true" if the vCard{_vcard} contains at least one email address that is not in {contact}.
        /// </summary>
        public static bool HasNewEmailAddress(this vCard vcard, RDOContactItem contact) {
            // Each card address is checked against the contact's three email slots, ignoring case.
            // For example, a card with a@x and b@x against a contact whose Email1Address is "A@X"
            // returns true, because b@x is new. A card with no addresses returns false.
            try {
                return vcard.EmailAddresses.Any(e => !new[] { contact.Email1Address, contact.Email2Address, contact.Email3Address }
                                                           .Contains(e.Address, StringComparer.CurrentCultureIgnoreCase));
            }
            catch(Exception error) {
                AddinModule.CurrentInstance.LogActivityException(error);
                return false;
            }
        }

        /// <summary>
        /// Joins with a bare comma and no space, so two addresses give "a@x,b@y". It returns an
        /// empty string when there are no addresses or on failure.
        /// </summary>
        public static string EmailAddressesAsString(this vCard vcard) {
            try {
                StringBuilder emails = new StringBuilder();
                bool first = true;
                foreach(vCardEmailAddress emailaddress in vcard.EmailAddresses) {
                    if(!first) {
                        emails.Append(",");
                    }
                    emails.Append(emailaddress.Address);
                    first = false;
                }
                return emails.ToString();
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Both parts must pass the IsNullOrEmptyOrUnknown test used by HasFamilyName and
        /// HasGivenName.
        /// </summary>
        public static bool HasFamilyNameAndGivenName(this vCard vcard) {
            try {
                return vcard.HasFamilyName() && vcard.HasGivenName();
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasFullName(this vCard vcard) {
            try {
                // Unlike HasGivenName, the given name is tested inline here: it is rejected when
                // null, empty or equal to "_Unknown_" ignoring case.
                return vcard.HasFamilyName() && !string.IsNullOrEmpty(vcard.GivenName) && string.Compare("_Unknown_", vcard.GivenName, StringComparison.InvariantCultureIgnoreCase) != 0;
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasFamilyName(this vCard vcard) {

            try {
                return !vcard.FamilyName.IsNullOrEmptyOrUnknown();
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasGivenName(this vCard vcard) {

            try {
                return !vcard.GivenName.IsNullOrEmptyOrUnknown();
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasOrganization(this vCard vcard) {
            try {
                return !string.IsNullOrEmpty(vcard.Organization);
            }
            catch(Exception e) {
                // HasOrganization and HasRole report failures through TraceUtil.TraceWarning
                // rather than the activity log.
                TraceUtil.TraceWarning(e);
                return false;
            }
        }

        public static bool HasRole(this vCard vcard) {
            try {
                return !string.IsNullOrEmpty(vcard.Role);
            }
            catch(Exception e) {
                TraceUtil.TraceWarning(e);
                return false;
            }
        }

        /// <summary>
        /// Collects values of extended types filtered by the "URL" radix, plus the URL part of each
        /// typed value "type:url"; on failure returns whatever was gathered before the exception.
        /// </summary>
        public static StringCollection ExtendedUrls(this vCard vcard) {

            StringCollection urls = new StringCollection();
            try {
                var xUrlTypes = vcard.ExtendedTypes.FilterWithTypeRadix("URL");

                foreach(vCardExtendedType xUrlType in xUrlTypes) {
                    urls.Add(xUrlType.Value);
                }
                // GetTypedUrls catches its own errors and returns an empty list, so a failure
                // there adds no URLs but does not reach this catch.
                urls.AddRange(vcard.GetTypedUrls().Select(typedUrl => typedUrl.Identifier).ToArray());
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
            return urls;
        }

        /// <summary>
        /// Returns a string with the postal address info 
        /// </summary>
        public static string PostalAddress(vCardDeliveryAddress address) {

            // This is a plain static method, not an extension. Non-empty fields are taken in the
            // order street, postal code, city, country. For example, Street "1 Main St" and City
            // "Springfield" with the other fields empty give "1 Main St, Springfield". All empty
            // fields give "", and a null address gives null through the catch.
            try {
                StringCollection parts = new StringCollection();
                if(!string.IsNullOrEmpty(address.Street)) {
                    parts.Add(address.Street);
                }

                if(!string.IsNullOrEmpty(address.PostalCode)) {
                    parts.Add(address.PostalCode);
                }

                if(!string.IsNullOrEmpty(address.City)) {
                    parts.Add(address.City);
                }

                if(!string.IsNullOrEmpty(address.Country)) {
                    parts.Add(address.Country);
                }

                // StringCollection is not an IEnumerable<string>, so it is copied into an array
                // for string.Join.
                string[] addressParts = new string[parts.Count];
                parts.CopyTo(addressParts, 0);

                return string.Join(", ", addressParts);
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return null;
            }
        }

        public static bool HasPhoneNumber(this vCard vcard) {
            try {
                return vcard.Phones.Count > 0;
            }
            catch(Exception error) {
                AddinModule.CurrentInstance.LogActivityException(error);
                return false;
            }
        }

        public static bool HasNewPhoneNumber(this vCard vcard, RDOContactItem contact) {
            try {
                // A phone counts as new when contact.HasPhoneNumber rejects its FullNumber; that
                // method decides how numbers are compared.
                return vcard.Phones.Any(phone => !contact.HasPhoneNumber(phone.FullNumber));
            }
            catch(Exception error) {
                AddinModule.CurrentInstance.LogActivityException(error);
                return false;
            }
        }

        public static bool HasPostalAddress(this vCard vcard) {
            try {
                return vcard.DeliveryAddresses.Count > 0;
            }
            catch(Exception error) {
                AddinModule.CurrentInstance.LogActivityException(error);
                return false;
            }
        }

        public static bool HasNewPostalAddress(this vCard vcard, RDOContactItem contact) {
            try {
                // A delivery address counts as new when contact.HasDeliveryAddress rejects it.
                return vcard.DeliveryAddresses.Any(deliveryAddress => !contact.HasDeliveryAddress(deliveryAddress));
            }
            catch(Exception error) {
                AddinModule.CurrentInstance.LogActivityException(error);
                return false;
            }
        }

        public static bool HasRoleAndOrganization(this vCard vcard) {
            try {
                return !string.IsNullOrEmpty(vcard.Role) && vcard.HasOrganization();
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasNewRoleAndOrganization(this vCard vcard, RDOContactItem contactItem) {
            try {
                // Both values must be present on the card. The pair then counts as new when either
                // one differs from JobTitle or CompanyName under ordinal, case-sensitive equality,
                // so "CEO" against "ceo" counts as new.
                return vcard.HasRoleAndOrganization() && (vcard.Role != contactItem.JobTitle || vcard.Organization != contactItem.CompanyName);
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static System.Collections.Generic.List<SocialNetworkIdentifier> GetSocialNetworkIdentifiers(this vCard vcard) {
            System.Collections.Generic.List<SocialNetworkIdentifier> socialNetworkIdentifiers = new System.Collections.Generic.List<SocialNetworkIdentifier>();
            try {
                // On failure the list is cleared, so callers get every identifier or none, unlike
                // ExtendedUrls, which keeps a partial result.
                socialNetworkIdentifiers.AddRange(vcard.ExtendedTypes.FilterWithTypeRadix("ID").Select(xId => new SocialNetworkIdentifier(xId)));
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                socialNetworkIdentifiers.Clear();
            }
            return socialNetworkIdentifiers;
        }

        public static bool HasSocialNetworkIdentifiers(this vCard vcard) {
            try {
                return vcard.ExtendedTypes.FilterWithTypeRadix("ID").Count > 0;
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasTypedUrls(this vCard vcard) {
            try {
                // This uses the same "URL:" radix as GetTypedUrls.
                return vcard.ExtendedTypes.FilterWithTypeRadix("URL:").Count > 0;
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static System.Collections.Generic.List<TypedUrl> GetTypedUrls(this vCard vcard) {
            System.Collections.Generic.List<TypedUrl> typedUrls = new System.Collections.Generic.List<TypedUrl>();

            try {
                typedUrls.AddRange(vcard.ExtendedTypes.FilterWithTypeRadix("URL:").Select(xUrl => new TypedUrl(xUrl)));
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                typedUrls.Clear();
            }
            return typedUrls;
        }

        public static bool HasNewTypedUrl(this vCard vcard, RDOContactItem contact) {
            try {
                // GetTypedUrls returns an empty list when it fails, which makes this method return
                // false.
                var typedUrls = vcard.GetTypedUrls();
                return typedUrls.Any(typeUrl => !contact.HasTypedUrl(typeUrl));
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasNewSocialNetworkIdentifier(this vCard vcard, RDOContactItem contact) {
            try {
                var socialNetworkIdentifiers = vcard.GetSocialNetworkIdentifiers();

                // Any identifier the contact lacks makes the card worth an edit.
                return socialNetworkIdentifiers.Any(socialNetworkIdentifier => !contact.HasSocialNetworkIdentifier(socialNetworkIdentifier));
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasEnoughInformationToCreateContact(this vCard vcard, RDOMail mail) {
            try {
                // The name gate comes first: without a family name on the card, the mail's real
                // sender name has to stand in. After that, any one detail from phone, postal
                // address, role with organization, typed URL or social ID is enough. An email
                // address alone is not. A card with a family name and only an email gives false,
                // while a sender name plus a phone gives true.
                if(!vcard.HasFamilyName() && string.IsNullOrEmpty(mail.GetRealSenderName())) {
                    return false;
                }

                if(vcard.HasPhoneNumber()) {
                    return true;
                }

                if(vcard.HasPostalAddress()) {
                    return true;
                }

                if(vcard.HasRoleAndOrganization()) {
                    return true;
                }

                if(vcard.HasTypedUrls()) {
                    return true;
                }

                if(vcard.HasSocialNetworkIdentifiers()) {
                    return true;
                }

                return false;
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool HasEnoughInformationToEditContact(this vCard vcard, RDOContactItem contact) {
            try {
                // A single new detail against the contact is enough, and the checks stop at the
                // first hit. Names are not compared here, but email addresses count, unlike in
                // HasEnoughInformationToCreateContact.
                if(vcard.HasNewPhoneNumber(contact)) {
                    return true;
                }

                if(vcard.HasNewPostalAddress(contact)) {
                    return true;
                }

                if(vcard.HasNewRoleAndOrganization(contact)) {
                    return true;
                }

                if(vcard.HasNewEmailAddress(contact)) {
                    return true;
                }

                if(vcard.HasNewTypedUrl(contact)) {
                    return true;
                }

                if(vcard.HasNewSocialNetworkIdentifier(contact)) {
                    return true;
                }

                return false;
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }

        public static bool IsBlacklistedSender(this vCard vcard) {
            try {
                // The card counts as blacklisted when any of its addresses is blacklisted by
                // AddinModule. A card without addresses gives false.
                return vcard.EmailAddresses.Any(emailAddress => AddinModule.CurrentInstance.IsBlacklisted(emailAddress.Address));
            }
            catch(Exception e) {
                AddinModule.CurrentInstance.LogActivityException(e);
                return false;
            }
        }
    }
}
