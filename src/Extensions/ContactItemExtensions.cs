#region Usings

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Divelements.WizardFramework;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.Engine.ContactMerging;
using RenmeRa.Engine.EventLog;
using Redemption;
using Thought.vCards;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.IO;

#endregion

namespace RenmeRa.Extensions
{
  /// <summary>
  /// RDOContactItem extensions.
  /// </summary>
  public static class ContactItemExtensions
  {
    public const string CynevanContactPropertySourceMail = "norviRioSourceMail";

    public static string GetStoreId(this Outlook.ContactItem contactItem)
    {
      // Returns null when the parent is not a folder. The RDO overload returns an empty string in
      // that case instead.
      string storeId = null;
      using (var folder = new ComWrapper<Outlook.MAPIFolder>(contactItem.Parent as Outlook.MAPIFolder))
      {
        if (folder.ComObject != null)
        {
          storeId = folder.ComObject.StoreID;
        }
      }
      return storeId;
    }

    /// <summary>
    /// Determines whether the specified phone number is associated with the contact.
    /// Checks all phone number fields.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="phoneNumber">The phone number.</param>
    /// <returns>True, if the specified contact has the phone number associated with it.</returns>
    public static bool HasPhoneNumber(this RDOContactItem contactItem, string phoneNumber)
    {
      // Checks every phone slot in this order and stops at the first match. Each slot goes through
      // the five-digit rule, so a match here does not mean the stored text is identical.
      return ArePhoneNumbersEqual(contactItem.PrimaryTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.HomeTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.Home2TelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.HomeFaxNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.BusinessTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.Business2TelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.BusinessFaxNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.MobileTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.OtherTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.OtherFaxNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.RadioTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.TelexNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.TTYTDDTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.CallbackTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.CompanyMainTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.CarTelephoneNumber, phoneNumber) ||
             ArePhoneNumbersEqual(contactItem.AssistantTelephoneNumber, phoneNumber);
    }

    /// <summary>
    /// Compares two phone numbers by their last five digits only, so numbers written with or
    /// without country or area codes still match. A "+" becomes "00" first, then every non-digit is
    /// dropped. For example, "+49 (89) 123-45678" becomes "00498912345678" and "089 1234 5678"
    /// becomes "08912345678"; both end in "45678", so they are equal. Different numbers that share
    /// the same last five digits also count as equal.
    /// </summary>
    public static bool ArePhoneNumbersEqual(string phoneNumber1, string phoneNumber2)
    {
      // A null or empty number on either side never matches, not even another empty one.
      if (!string.IsNullOrEmpty(phoneNumber1) && !string.IsNullOrEmpty(phoneNumber2))
      {
        // The '+' chars are replaced by '00' char combinations.
        // Contacts often don't have the leading country prefix and also miss area codes,
        // therefore compare only the last 5 digits.
        var phoneNumberNormalized = StringExtensions.Right(Regex.Replace(Regex.Replace(phoneNumber1, @"\+", @"00"), @"[^\d]", ""), 5);
        var otherPhoneNumberNormalized = StringExtensions.Right(Regex.Replace(Regex.Replace(phoneNumber2, @"\+", @"00"), @"[^\d]", ""), 5);
        // After normalization only digits remain, so ignoring case changes nothing; this is a
        // plain digit comparison.
        return string.Compare(phoneNumberNormalized, otherPhoneNumberNormalized, StringComparison.InvariantCultureIgnoreCase) == 0;
      }
      return false;
    }

    /// <summary>
    /// Lists every phone slot on its own line for tracing. Empty slots print as the word "null".
    /// </summary>
    public static string PhoneToString(this RDOContactItem contactItem)
    {
      var sb = new StringBuilder();
      sb.AppendLine(string.Format("PrimaryTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.PrimaryTelephoneNumber) ? "null" : contactItem.PrimaryTelephoneNumber));
      sb.AppendLine(string.Format("HomeTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.HomeTelephoneNumber) ? "null" : contactItem.HomeTelephoneNumber));
      sb.AppendLine(string.Format("Home2TelephoneNumber={0}", string.IsNullOrEmpty(contactItem.Home2TelephoneNumber) ? "null" : contactItem.Home2TelephoneNumber));
      sb.AppendLine(string.Format("HomeFaxNumber={0}", string.IsNullOrEmpty(contactItem.HomeFaxNumber) ? "null" : contactItem.HomeFaxNumber));
      sb.AppendLine(string.Format("BusinessTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.BusinessTelephoneNumber) ? "null" : contactItem.BusinessTelephoneNumber));
      sb.AppendLine(string.Format("Business2TelephoneNumber={0}", string.IsNullOrEmpty(contactItem.Business2TelephoneNumber) ? "null" : contactItem.Business2TelephoneNumber));
      sb.AppendLine(string.Format("BusinessFaxNumber={0}", string.IsNullOrEmpty(contactItem.BusinessFaxNumber) ? "null" : contactItem.BusinessFaxNumber));
      sb.AppendLine(string.Format("MobileTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.MobileTelephoneNumber) ? "null" : contactItem.MobileTelephoneNumber));
      sb.AppendLine(string.Format("OtherTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.OtherTelephoneNumber) ? "null" : contactItem.OtherTelephoneNumber));
      sb.AppendLine(string.Format("OtherFaxNumber={0}", string.IsNullOrEmpty(contactItem.OtherFaxNumber) ? "null" : contactItem.OtherFaxNumber));
      sb.AppendLine(string.Format("RadioTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.RadioTelephoneNumber) ? "null" : contactItem.RadioTelephoneNumber));
      sb.AppendLine(string.Format("TelexNumber={0}", string.IsNullOrEmpty(contactItem.TelexNumber) ? "null" : contactItem.TelexNumber));
      sb.AppendLine(string.Format("TTYTDDTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.TTYTDDTelephoneNumber) ? "null" : contactItem.TTYTDDTelephoneNumber));
      sb.AppendLine(string.Format("CallbackTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.CallbackTelephoneNumber) ? "null" : contactItem.CallbackTelephoneNumber));
      sb.AppendLine(string.Format("CompanyMainTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.CompanyMainTelephoneNumber) ? "null" : contactItem.CompanyMainTelephoneNumber));
      sb.AppendLine(string.Format("CarTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.CarTelephoneNumber) ? "null" : contactItem.CarTelephoneNumber));
      sb.AppendLine(string.Format("AssistantTelephoneNumber={0}", string.IsNullOrEmpty(contactItem.AssistantTelephoneNumber) ? "null" : contactItem.AssistantTelephoneNumber));
      return sb.ToString();
    }

    /// <summary>
    /// Determines whether the specified contact has at least one email address
    /// that matches up with the email address in the specified vCard.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="vcard">The vCard.</param>
    /// <returns>
    /// True, if the specified contact has at least one email address
    /// that matches up with the email address in the specified vCard.
    /// </returns>
    public static bool HasEmailFromVCard(this RDOContactItem contact, vCard vcard)
    {
      // Email slots are compared to each vCard address ignoring case under the current culture.
      // Empty contact slots are skipped, and the first match returns true.
      foreach (var vcardEmailAddress in vcard.EmailAddresses)
      {
        string emailString = vcardEmailAddress.Address;
        if (!string.IsNullOrEmpty(contact.Email1Address) && string.Compare(emailString, contact.Email1Address, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
          return true;
        }
        if (!string.IsNullOrEmpty(contact.Email2Address) && string.Compare(emailString, contact.Email2Address, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
          return true;
        }
        if (!string.IsNullOrEmpty(contact.Email3Address) && string.Compare(emailString, contact.Email3Address, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
          return true;
        }
      }
      return false;
    }

    public static bool HasCompanyName(this RDOContactItem contactItem)
    {
      return !string.IsNullOrEmpty(contactItem.CompanyName);
    }

    public static bool HasJobTitle(this RDOContactItem contactItem)
    {
      return !string.IsNullOrEmpty(contactItem.JobTitle);
    }

    /// <summary>
    /// Returns the V-Card string of the specified contact.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <returns>The V-Card string.</returns>
    public static string ToVcardString(this RDOContactItem contactItem)
    {
      // The contact is written to a temporary file in vCard format and read back as text.
      var filename = Path.GetTempFileName();
      try
      {
        // 6 .. olVCard
        contactItem.SaveAs(filename, Outlook.OlSaveAsType.olVCard);
        // Windows-1252 is the fallback encoding; the final argument lets a byte order mark in the
        // file override it.
        using (var sr = new StreamReader(filename, Encoding.GetEncoding("Windows-1252"), true))
        {
          return sr.ReadToEnd();
        }
      }
      finally
      {
        File.Delete(filename);
      }
    }

    /// <summary>
    /// Returns the V-Card of the specified contact.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <returns>The new vCard instance.</returns>
    public static vCard ToVcard(this RDOContactItem contactItem)
    {
      // The vCard is parsed from the exported text, so it holds only what the vCard export writes.
      using (TextReader stringReader = new StringReader(contactItem.ToVcardString()))
      {
        return new vCard(stringReader);
      }
    }

    /// <summary>
    /// Determines whether the specified contact has been create by CYNEVAN.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <returns>
    /// True, if the specified contact has been created by CYNEVAN; otherwise, false.
    /// </returns>
    public static bool IsCreatedByCynevan(this RDOContactItem contactItem)
    {
      // Only the presence of the "CYNEVAN Creation Date" user property counts; its value is never
      // read.
      bool isCynevan;
      using (var userProperties = new ComWrapper<RDOUserProperties>(contactItem.UserProperties))
      {
        using (var property = new ComWrapper<RDOUserProperty>(userProperties.ComObject.Find("CYNEVAN Creation Date")))
        {
          isCynevan = property.ComObject != null;
        }
      }
      return isCynevan;
    }

    /// <summary>
    /// Returns all SMTP addresses of the specified contact. Checks also the default address list, the PAB and the GAL.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="rdoSession">The RDO session.</param>
    /// <returns>All SMTP addresses of the specified contact item.</returns>
    public static List<string> GetSmtpAddresses(this RDOContactItem contactItem, RDOSession rdoSession)
    {
      // Only slots whose address type is SMTP are taken directly. The contact's full name is then
      // resolved in the default list, the PAB and the GAL, and every SMTP address found is added.
      var mailAddresses = new List<string>();
      if (contactItem.Email1AddressType == "SMTP")
      {
        mailAddresses.Add(contactItem.Email1Address);
      }
      if (contactItem.Email2AddressType == "SMTP")
      {
        mailAddresses.Add(contactItem.Email2Address);
      }
      if (contactItem.Email3AddressType == "SMTP")
      {
        mailAddresses.Add(contactItem.Email3Address);
      }
      using (var rdoAddressBook = new ComWrapper<RDOAddressBook>(rdoSession.AddressBook))
      {
        var addressBook = rdoAddressBook.ComObject;
        if (addressBook != null)
        {
          using (var rdoDefaultAddressList = new ComWrapper<RDOAddressList>(addressBook.DefaultAddressList))
          {
            mailAddresses.AddRange(contactItem.GetSmtpAddressesInAddressList(rdoDefaultAddressList.ComObject));
          }
          using (var rdoPab = new ComWrapper<RDOAddressList>(addressBook.PAB))
          {
            mailAddresses.AddRange(contactItem.GetSmtpAddressesInAddressList(rdoPab.ComObject));
          }
          using (var rdoGal = new ComWrapper<RDOAddressList>(addressBook.GAL))
          {
            mailAddresses.AddRange(contactItem.GetSmtpAddressesInAddressList(rdoGal.ComObject));
          }
        }
      }
      // Distinct compares with the default string comparer, which is case-sensitive, so the same
      // address in different case appears twice. The contact's own slots come first in the result.
      return mailAddresses.Distinct().ToList();
    }

    public static List<string> GetSmtpAddressesInAddressList(this RDOContactItem contactItem, RDOAddressList addressList)
    {
      var mailAddresses = new List<string>();
      if (addressList != null)
      {
        // The name is resolved by the contact's FullName, so each entry that matches that name
        // contributes an address, whether or not it is the same person.
        using (var rdoAddressEntries = new ComWrapper<RDOAddressEntries>(addressList.ResolveNameEx(contactItem.FullName)))
        {
          var rdoAddressEntriesList = rdoAddressEntries.ComObject;
          if (rdoAddressEntriesList != null)
          {
            // RDO collections are 1-based, so the index runs from 1 to Count inclusive.
            for (var index = 1; index <= rdoAddressEntriesList.Count; index++)
            {
              using (var rdoAddressEntry = new ComWrapper<RDOAddressEntry>(rdoAddressEntriesList[index]))
              {
                mailAddresses.Add(rdoAddressEntry.ComObject.SMTPAddress);
              }
            }
          }
        }
      }
      return mailAddresses;
    }

    /// <summary>
    /// Blacklists all addresses of the specified contact, if the contact has been created by CYNEVAN, delete it.
    /// In this case all blacklisted events will be removed from the event logger.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="rdoSession">The RDO session.</param>
    /// <returns>
    ///   <c>True</c> if all blacklisting was fine.
    /// </returns>
    public static bool Blacklist(this RDOContactItem contactItem, RDOSession rdoSession)
    {
      // Each log event for this contact is removed from the log before its addresses are
      // blacklisted. A contact the add-in created is deleted once its SMTP addresses have been
      // collected. The result is false when any collected address is not a valid email address.
      var result = true;

      // Remove any CYNEVAN events for the original log sender. Could be more than one event for an email.
      var addinModule = AddinModule.CurrentInstance;
      var events = addinModule.EventLogger.GetLogEventsFor(contactItem, rdoSession);
      foreach (var logEvent in events)
      {
        addinModule.EventLogger.RemoveFromLog(logEvent);
        TraceUtil.TraceInformation("Removed Event from event logger: {0}", logEvent);

        var emailsToAdd = new List<string>();
        // Check if the contact has been created by CYNEVAN
        using (var rdoContactItem = new ComWrapper<RDOContactItem>(logEvent.GetContactItem(rdoSession)))
        {
          var contactItemToBlacklist = rdoContactItem.ComObject;
          if (contactItemToBlacklist != null)
          {
            // Addresses are read before a possible Delete, because the deleted item can no longer
            // be queried.
            emailsToAdd.AddRange(contactItemToBlacklist.GetSmtpAddresses(rdoSession));
            if (contactItemToBlacklist.IsCreatedByCynevan())
            {
              // If the contacts was created by CYNEVAN, remove it
              TraceUtil.TraceInformation("Removing contact {0}", contactItemToBlacklist);
              contactItemToBlacklist.Delete();
            }
          }
          else
          {
            TraceUtil.TraceInformation("No contact item for this log event, reuse log event sender address {0}", logEvent.SenderAddress);
            // With no contact left for the event, the event's own sender address is blacklisted
            // instead.
            emailsToAdd.Add(logEvent.SenderAddress);
          }
        }
        // Add all found smtp address to blacklist
        foreach (var emailAddress in emailsToAdd)
        {
          // The first invalid address ends blacklisting for this event, but later events are still
          // removed and processed.
          if (!emailAddress.IsEmailAddress())
          {
            result = false;
            break;
          }
          AddinModule.CurrentInstance.AddBlacklistedAddress(emailAddress);
          TraceUtil.TraceInformation("Added blacklist address {0}", emailAddress);
        }
      }
      return result;
    }

    public static string GetStoreId(this RDOContactItem contactItem)
    {
      // Starts as an empty string, not null, so a contact without a store yields "".
      string storeId = string.Empty;
      using (var store = new ComWrapper<RDOStore>(contactItem.Store))
      {
        var rdoStore = store.ComObject;
        if (rdoStore != null)
        {
          storeId = rdoStore.EntryID;
        }
      }
      return storeId;
    }

    public static Outlook.ContactItem GetOutlookContactItemFromRdoContactItem(this RDOContactItem rdoContactItem)
    {
      // Looks up the Outlook item by entry ID and store ID, so both IDs must come from the same
      // store.
      return AddinModule.CurrentInstance.GetOutlookContactItemFromId(rdoContactItem.EntryID, rdoContactItem.GetStoreId());
    }

    public static void SaveBusinessCard(this RDOContactItem rdoContactItem, RDOSession rdoSession, string filename)
    {
      // 2007 and later
      if (AddinModule.CurrentInstance.HostMajorVersion >= (int)OutlookVersionNumber.Outlook2007)
      {
        using (var outlookContactItem = new ComWrapper<Outlook.ContactItem>(rdoContactItem.GetOutlookContactItemFromRdoContactItem()))
        {
          var contact = outlookContactItem.ComObject;
          if (contact != null)
          {
            contact.GetType().InvokeMember("SaveBusinessCardImage", BindingFlags.InvokeMethod, null, contact, new object[] { filename });
          }
        }
      }
      else
      // earlier versions
      {
        // Older hosts draw the image with the add-in's own generator.
        using (var generator = new BusinessCardGenerator(rdoContactItem, rdoSession))
        {
          generator.SaveBusinessCardImage(filename);
        }
      }
    }

    /// <summary>
    /// Determines whether [has free postal address slot] [the specified contact item].
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <returns>
    /// 	<c>true</c> if [has free postal address slot] [the specified contact item]; otherwise, <c>false</c>.
    /// </returns>
    public static bool HasFreePostalAddressSlot(this RDOContactItem contactItem)
    {
      // True when at least one of the three address slots is empty; it matches
      // GetFirstFreePostalAddressSlot returning something other than rdoNone.
      return string.IsNullOrEmpty(contactItem.BusinessAddress) ||
             string.IsNullOrEmpty(contactItem.HomeAddress) ||
             string.IsNullOrEmpty(contactItem.OtherAddress);
    }

    /// <summary>
    /// Gets the first free postal address slot.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <returns>The first free postal address slot.</returns>
    public static rdoMailingAddress GetFirstFreePostalAddressSlot(this RDOContactItem contact)
    {
      // Slots are tried in the fixed order business, home, other. rdoNone means all three are
      // taken.
      if (string.IsNullOrEmpty(contact.BusinessAddress))
      {
        return rdoMailingAddress.rdoBusiness;
      }
      if (string.IsNullOrEmpty(contact.HomeAddress))
      {
        return rdoMailingAddress.rdoHome;
      }
      if (string.IsNullOrEmpty(contact.OtherAddress))
      {
        return rdoMailingAddress.rdoOther;
      }
      return rdoMailingAddress.rdoNone;
    }

    /// <summary>
    /// Determines whether the specified RDOContactItem has a compatible delivery address.
    /// If the specified vCard delivery address contains no city, a match is attributed if
    /// the contact item's address street starts with the one specified in the vCard delivery address.
    /// Otherwise the containing street as well as the containing city is taken into account.
    /// </summary>
    /// <param name="contactItem">The RDOContactItem.</param>
    /// <param name="address">The addresse.</param>
    /// <returns>
    /// <c>true</c> if the specified delivery address matches street and optionally city.
    /// </returns>
    public static bool HasDeliveryAddress(this RDOContactItem contactItem, vCardDeliveryAddress address)
    {
      // A match needs a non-empty stored address with a non-empty street in one of the slots.
      // Without a vCard city, the stored street only has to start with the vCard street. With a
      // city, the city must also be equal exactly, including case.
      try
      {
        if (address == null)
        {
          throw new ArgumentNullException("address");
        }
        foreach (var addressType in AddressTypes)
        {
          var fullAddress = GetCompleteAddressForType(contactItem, addressType);
          if (!string.IsNullOrEmpty(fullAddress))
          {
            var addressStreet = contactItem.GetAddressStreetForType(addressType);
            if (!string.IsNullOrEmpty(addressStreet))
            {
              // check if a city is given
              if (string.IsNullOrEmpty(address.City))
              {
                // if not compare street only
                if (addressStreet.StartsWith(address.Street))
                {
                  return true;
                }
              }
              else
              {
                // otherwise compare street and city
                var addressCity = contactItem.GetAddressCityForType(addressType);
                if (addressCity == address.City && addressStreet.StartsWith(address.Street))
                {
                  return true;
                }
              }
            }
          }
        }
        return false;
      }
      catch (Exception ex)
      {
        // Every failure, including a null address, is logged and reported as "no match" rather
        // than thrown.
        AddinModule.CurrentInstance.LogActivityException(ex);
        return false;
      }
    }

    /// <summary>
    /// Determines if the contact contains a delivery address with a matching street and city
    /// and returns the type if found.
    /// </summary>
    /// <param name="contactItem">The RDOContactItem.</param>
    /// <param name="address">The addresse.</param>
    /// <returns>The rdo mailing address type or <c>rdoMailingAddress.rdoNone</c> if no compatible address could be found.</returns>
    public static rdoMailingAddress FindCompatiblePostalAddress(this RDOContactItem contactItem, vCardDeliveryAddress address)
    {
      // Uses the same matching rule as HasDeliveryAddress, but returns the first matching slot.
      // Slots are tried in AddressTypes order: business, home, then other.
      try
      {
        if (address == null)
        {
          throw new ArgumentNullException("address");
        }
        foreach (var addressType in AddressTypes)
        {
          var fullAddress = contactItem.GetCompleteAddressForType(addressType);
          if (!string.IsNullOrEmpty(fullAddress))
          {
            var addressStreet = contactItem.GetAddressStreetForType(addressType);
            if (!string.IsNullOrEmpty(addressStreet))
            {
              // check if a city is given
              if (string.IsNullOrEmpty(address.City))
              {
                // if not compare street only
                if (!addressStreet.StartsWith(address.Street))
                {
                  continue;
                }
                return addressType;
              }
              else // otherwise compare street and city
              {
                var addressCity = contactItem.GetAddressCityForType(addressType);
                if (addressCity == address.City && addressStreet.StartsWith(address.Street))
                {
                  return addressType;
                }
              }
            }
          }
        }
        return rdoMailingAddress.rdoNone;
      }
      catch (Exception ex)
      {
        AddinModule.CurrentInstance.LogActivityException(ex);
        return rdoMailingAddress.rdoNone;
      }
    }

    /// <summary>
    /// Gets the complete address for the specified type.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <returns>The fully qualified postal address/</returns>
    public static string GetCompleteAddressForType(this RDOContactItem contactItem, rdoMailingAddress addressType)
    {
      string address = null;
      switch (addressType)
      {
        case rdoMailingAddress.rdoHome:
          address = contactItem.HomeAddress;
          break;
        case rdoMailingAddress.rdoBusiness:
          address = contactItem.BusinessAddress;
          break;
        case rdoMailingAddress.rdoOther:
          address = contactItem.OtherAddress;
          break;
      }
      if (!string.IsNullOrEmpty(address))
      {
        // Line breaks are flattened to spaces. The callers here only test the result for
        // emptiness.
        address = address.Replace("\r\n", " ");
      }
      return address;
    }

    /// <summary>
    /// Gets the delivery address for the specified address type.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <returns>The delivery address instance.</returns>
    public static vCardDeliveryAddress GetDeliveryAddressForType(this RDOContactItem contactItem, rdoMailingAddress addressType)
    {
      try
      {
        // Business maps to Work, home to Home, and other to Default. An address type with no case
        // here returns null instead of an empty address.
        vCardDeliveryAddress address = null;
        switch (addressType)
        {
          case rdoMailingAddress.rdoBusiness:
            address = new vCardDeliveryAddress { AddressType = vCardDeliveryAddressTypes.Work };
            break;
          case rdoMailingAddress.rdoHome:
            address = new vCardDeliveryAddress { AddressType = vCardDeliveryAddressTypes.Home };
            break;
          case rdoMailingAddress.rdoOther:
            address = new vCardDeliveryAddress { AddressType = vCardDeliveryAddressTypes.Default };
            break;
        }
        if (address != null)
        {
          address.Street = contactItem.GetAddressStreetForType(addressType);
          address.City = contactItem.GetAddressCityForType(addressType);
          address.PostalCode = contactItem.GetAddressPostalCodeForType(addressType);
          address.Region = contactItem.GetAddressRegionForType(addressType);
          address.Country = contactItem.GetAddressCountryForType(addressType);
        }
        return address;
      }
      catch (Exception ex)
      {
        // A failure is logged and returns null, so callers must handle a null result.
        AddinModule.CurrentInstance.LogActivityException(ex);
        return null;
      }
    }

    /// <summary>
    /// Gets the postal address item.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <param name="itemType">Type of the item.</param>
    /// <returns></returns>
    public static string GetPostalAddressItem(this RDOContactItem contact, rdoMailingAddress addressType, PostalAddressItemType itemType)
    {
      // An item type with no case here yields an empty string.
      switch (itemType)
      {
        case PostalAddressItemType.Street:
          return contact.GetAddressStreetForType(addressType);
        case PostalAddressItemType.City:
          return contact.GetAddressCityForType(addressType);
        case PostalAddressItemType.PostalCode:
          return contact.GetAddressPostalCodeForType(addressType);
        case PostalAddressItemType.Region:
          return contact.GetAddressRegionForType(addressType);
        case PostalAddressItemType.Country:
          return contact.GetAddressCountryForType(addressType);
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Gets the city of the specified address type.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <returns>The address city.</returns>
    public static string GetAddressCityForType(this RDOContactItem contactItem, rdoMailingAddress addressType)
    {
      string city = null;
      switch (addressType)
      {
        case rdoMailingAddress.rdoHome:
          city = contactItem.HomeAddressCity;
          break;
        case rdoMailingAddress.rdoBusiness:
          city = contactItem.BusinessAddressCity;
          break;
        case rdoMailingAddress.rdoOther:
          city = contactItem.OtherAddressCity;
          break;
      }
      return city;
    }

    /// <summary>
    /// Gets the street of the specified address type.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <returns>The address street.</returns>
    public static string GetAddressStreetForType(this RDOContactItem contactItem, rdoMailingAddress addressType)
    {
      string street = null;
      switch (addressType)
      {
        case rdoMailingAddress.rdoHome:
          street = contactItem.HomeAddressStreet;
          break;
        case rdoMailingAddress.rdoBusiness:
          street = contactItem.BusinessAddressStreet;
          break;
        case rdoMailingAddress.rdoOther:
          street = contactItem.OtherAddressStreet;
          break;
      }
      return street;
    }

    /// <summary>
    /// Gets the postal code of the specified address type.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="addressType">The address type.</param>
    /// <returns>The postal code.</returns>
    public static string GetAddressPostalCodeForType(this RDOContactItem contact, rdoMailingAddress addressType)
    {
      // An address type with no case here gives an empty string, while the city and street getters
      // give null.
      switch (addressType)
      {
        case rdoMailingAddress.rdoHome:
          return contact.HomeAddressPostalCode;
        case rdoMailingAddress.rdoBusiness:
          return contact.BusinessAddressPostalCode;
        case rdoMailingAddress.rdoOther:
          return contact.OtherAddressPostalCode;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Gets the region of the specified address type.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="addressType">The address type.</param>
    /// <returns>The address region.</returns>
    public static string GetAddressRegionForType(this RDOContactItem contact, rdoMailingAddress addressType)
    {
      switch (addressType)
      {
        case rdoMailingAddress.rdoHome:
          return contact.HomeAddressState;
        case rdoMailingAddress.rdoBusiness:
          return contact.BusinessAddressState;
        case rdoMailingAddress.rdoOther:
          return contact.OtherAddressState;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Gets the country of the specified address type.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="addressType">The address type.</param>
    /// <returns>The address country.</returns>
    public static string GetAddressCountryForType(this RDOContactItem contact, rdoMailingAddress addressType)
    {
      switch (addressType)
      {
        case rdoMailingAddress.rdoHome:
          return contact.HomeAddressCountry;
        case rdoMailingAddress.rdoBusiness:
          return contact.BusinessAddressCountry;
        case rdoMailingAddress.rdoOther:
          return contact.OtherAddressCountry;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Treats an empty country and the literal "not specified" (in any case) as absent.
    /// </summary>
    public static bool IsUnspecifiedPostalAddressCountry(this string country)
    {
      return string.IsNullOrEmpty(country) || string.Compare(country, "not specified", StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// Determines whether [has underspecified vcard postal address items] [the specified contact].
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <param name="deliveryAddress">The address from the vCard.</param>
    /// <returns></returns>
    public static bool HasUnderspecifiedPostalAddressItems(this RDOContactItem contact, rdoMailingAddress addressType, vCardDeliveryAddress deliveryAddress)
    {
      // Returns true as soon as one part (street, city, postal code, region, country) is
      // unspecified on the contact but specified in the vCard. This is what would make the vCard
      // add information to that slot. Any exception, such as a null vCard address, gives false.
      try
      {
        if (GetAddressStreetForType(contact, addressType).IsUnspecifiedPostalAddressItem())
        {
          if (!deliveryAddress.Street.IsUnspecifiedPostalAddressItem())
          {
            return true;
          }
        }
        if (GetAddressCityForType(contact, addressType).IsUnspecifiedPostalAddressItem())
        {
          if (!deliveryAddress.City.IsUnspecifiedPostalAddressItem())
          {
            return true;
          }
        }
        if (GetAddressPostalCodeForType(contact, addressType).IsUnspecifiedPostalAddressItem())
        {
          if (!deliveryAddress.PostalCode.IsUnspecifiedPostalAddressItem())
          {
            return true;
          }
        }
        if (GetAddressRegionForType(contact, addressType).IsUnspecifiedPostalAddressItem())
        {
          if (!deliveryAddress.Region.IsUnspecifiedPostalAddressItem())
          {
            return true;
          }
        }
        if (GetAddressCountryForType(contact, addressType).IsUnspecifiedPostalAddressItem())
        {
          if (!deliveryAddress.Country.IsUnspecifiedPostalAddressItem())
          {
            return true;
          }
        }
        return false;
      }
      catch (Exception ex)
      {
        AddinModule.CurrentInstance.LogActivityException(ex);
        return false;
      }
    }

    /// <summary>
    /// Sets the postal address for the specified contact by replacing the address parts
    /// with the ones from the vCard delivery address.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="addressType">Type of the address.</param>
    /// <param name="address">The vCard delivery address.</param>
    public static void SetPostalAddress(this RDOContactItem contactItem, rdoMailingAddress addressType, vCardDeliveryAddress address)
    {
      // Copies only the non-empty parts of the vCard address, so any part the vCard leaves out
      // keeps its current value.
      switch (addressType)
      {
        case rdoMailingAddress.rdoBusiness:
          if (!string.IsNullOrEmpty(address.PostOfficeBox))
          {
            contactItem.BusinessAddressPostOfficeBox = address.PostOfficeBox;
          }
          // When the vCard has an extended address, the street is taken from ExtendedStreet rather
          // than Street.
          if (!string.IsNullOrEmpty(address.ExtendedAddress))
          {
            contactItem.BusinessAddressStreet = address.ExtendedStreet;
          }
          else if (!string.IsNullOrEmpty(address.Street))
          {
            contactItem.BusinessAddressStreet = address.Street;
          }
          if (!string.IsNullOrEmpty(address.PostalCode))
          {
            contactItem.BusinessAddressPostalCode = address.PostalCode;
          }
          if (!string.IsNullOrEmpty(address.City))
          {
            contactItem.BusinessAddressCity = address.City;
          }
          if (!string.IsNullOrEmpty(address.Region))
          {
            contactItem.BusinessAddressState = address.Region;
          }
          // A country of "not specified" is treated like an empty one and does not overwrite the
          // stored country.
          if (!address.Country.IsUnspecifiedPostalAddressCountry())
          {
            contactItem.BusinessAddressCountry = address.Country;
          }
          break;
        case rdoMailingAddress.rdoHome:
          if (!string.IsNullOrEmpty(address.PostOfficeBox))
          {
            contactItem.HomeAddressPostOfficeBox = address.PostOfficeBox;
          }
          if (!string.IsNullOrEmpty(address.ExtendedAddress))
          {
            contactItem.HomeAddressStreet = address.ExtendedStreet;
          }
          else if (!string.IsNullOrEmpty(address.Street))
          {
            contactItem.HomeAddressStreet = address.Street;
          }
          if (!string.IsNullOrEmpty(address.PostalCode))
          {
            contactItem.HomeAddressPostalCode = address.PostalCode;
          }
          if (!string.IsNullOrEmpty(address.City))
          {
            contactItem.HomeAddressCity = address.City;
          }
          if (!string.IsNullOrEmpty(address.Region))
          {
            contactItem.HomeAddressState = address.Region;
          }
          if (!address.Country.IsUnspecifiedPostalAddressCountry())
          {
            contactItem.HomeAddressCountry = address.Country;
          }
          break;
        case rdoMailingAddress.rdoOther:
          if (!string.IsNullOrEmpty(address.PostOfficeBox))
          {
            contactItem.OtherAddressPostOfficeBox = address.PostOfficeBox;
          }
          if (!string.IsNullOrEmpty(address.ExtendedAddress))
          {
            contactItem.OtherAddressStreet = address.ExtendedStreet;
          }
          else if (!string.IsNullOrEmpty(address.Street))
          {
            contactItem.OtherAddressStreet = address.Street;
          }
          if (!string.IsNullOrEmpty(address.PostalCode))
          {
            contactItem.OtherAddressPostalCode = address.PostalCode;
          }
          if (!string.IsNullOrEmpty(address.City))
          {
            contactItem.OtherAddressCity = address.City;
          }
          if (!string.IsNullOrEmpty(address.Region))
          {
            contactItem.OtherAddressState = address.Region;
          }
          if (!address.Country.IsUnspecifiedPostalAddressCountry())
          {
            contactItem.OtherAddressCountry = address.Country;
          }
          break;
      }
      // Save modifications in any case
      contactItem.Save();
    }

    /// <summary>
    /// Returns all typed URLs associated with the specified contact.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <returns>A list of all typed URLs.</returns>
    public static List<TypedUrl> GetTypedUrls(this RDOContactItem contact)
    {
      // URL user properties are named "URL:<type>", and their value holds one or more identifiers
      // separated by commas. Each identifier becomes its own TypedUrl with that type.
      var typedUrls = new List<TypedUrl>();
      try
      {
        using (var userProperties = new ComWrapper<RDOUserProperties>(contact.UserProperties))
        {
          var rdoUserProperties = userProperties.ComObject;
          if (rdoUserProperties != null)
          {
            for (var index = 1; index <= rdoUserProperties.Count; index++)
            {
              using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties[index]))
              {
                var rdoUserProperty = userProperty.ComObject;
                if (rdoUserProperty != null)
                {
                  var indexOfColon = rdoUserProperty.Name.IndexOf(':');
                  // A colon at index 0 means an empty key, so it is skipped like a name with no
                  // colon.
                  if (indexOfColon > 0)
                  {
                    var key = rdoUserProperty.Name.Substring(0, indexOfColon);
                    if (key == "URL")
                    {
                      // Found a URL prefixed user property, 
                      // split value correspondingly and create a typed url for each value
                      var upType = rdoUserProperty.Name.Substring(indexOfColon + 1);
                      var rdoUserPropertyValue = rdoUserProperty.Value as string;
                      if (rdoUserPropertyValue != null)
                      {
                        // An identifier that itself contains a comma comes back as two separate
                        // entries.
                        var values = rdoUserPropertyValue.Split(',');
                        typedUrls.AddRange(values.Select(value => new TypedUrl(upType, value)));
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
        AddinModule.CurrentInstance.LogActivityException(ex);
        // On any failure the partial list is discarded, so callers get either every URL or none.
        typedUrls.Clear();
      }
      return typedUrls;
    }

    /// <summary>
    /// Determines whether the specified contact has the supplied typed url.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="typedUrl">The typed URL.</param>
    /// <returns>
    ///   <c>true</c> if contact has specified typed url; otherwise, <c>false</c>.
    /// </returns>
    public static bool HasTypedUrl(this RDOContactItem contact, TypedUrl typedUrl)
    {
      try
      {
        using (var userProperties = new ComWrapper<RDOUserProperties>(contact.UserProperties))
        {
          var rdoUserProperties = userProperties.ComObject;
          if (rdoUserProperties != null)
          {
            for (var index = 1; index <= rdoUserProperties.Count; index++)
            {
              // The lookup is by the formatted type name, so only the property named for this type
              // is checked. The identifier must equal one of the comma-separated values exactly,
              // including case.
              using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties.Find(typedUrl.FormattedType)))
              {
                var rdoUserProperty = userProperty.ComObject;
                if (rdoUserProperty == null)
                {
                  continue;
                }
                var rdoUserPropertyValue = rdoUserProperty.Value as string;
                if (rdoUserPropertyValue == null)
                {
                  continue;
                }
                var values = rdoUserPropertyValue.Split(',');
                if (values.Any(value => value == typedUrl.Identifier))
                {
                  return true;
                }
              }
            }
          }
        }
        return false;
      }
      catch (Exception ex)
      {
        AddinModule.CurrentInstance.LogActivityException(ex);
        return false;
      }
    }

    /// <summary>
    /// Sets the typed URL in the contact.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="typedUrl">The typed URL.</param>
    public static void SetTypedUrl(this RDOContactItem contact, TypedUrl typedUrl)
    {
      using (var userProperties = new ComWrapper<RDOUserProperties>(contact.UserProperties))
      {
        var rdoUserProperties = userProperties.ComObject;
        // Reuses the existing property of this type or adds a text property of that name. An
        // existing value is replaced, not appended to.
        using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties.Find(typedUrl.FormattedType) ?? rdoUserProperties.Add(typedUrl.FormattedType, rdoUserPropertyType.olText, true, rdoUserPropertyType.olText)))
        {
          var rdoUserProperty = userProperty.ComObject;
          if (rdoUserProperty == null)
          {
            return;
          }

          TraceUtil.TraceInformation("Adding {0} -> {1}", typedUrl.FormattedType, typedUrl.Identifier);
          rdoUserProperty.Printable = false;
          // This method does not save the contact; the value is kept only if the caller saves.
          rdoUserProperty.Value = typedUrl.Identifier;
        }
      }
    }

    /// <summary>
    /// Sets the social network identifier in the contact.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="socialNetworkIdentifier">The social network identifier.</param>
    public static void SetSocialNetworkIdentifier(this RDOContactItem contact, SocialNetworkIdentifier socialNetworkIdentifier)
    {
      // Social network IDs are stored through the same user property mechanism as typed URLs,
      // keyed by their formatted type.
      SetTypedUrl(contact, socialNetworkIdentifier);
    }

    /// <summary>
    /// Returns all typed social network identifiers associated with the specified contact.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <returns>A list of all social network identifiers.</returns>
    public static List<SocialNetworkIdentifier> GetSocialNetworkIdentifiers(this RDOContactItem contact)
    {
      // Works the same way as GetTypedUrls, but for properties named "ID:<type>". The value is
      // split on commas, giving one identifier per entry.
      var socialNetworkIdentifiers = new List<SocialNetworkIdentifier>();
      try
      {
        using (var userProperties = new ComWrapper<RDOUserProperties>(contact.UserProperties))
        {
          var rdoUserProperties = userProperties.ComObject;
          if (rdoUserProperties != null)
          {
            for (var index = 1; index <= rdoUserProperties.Count; index++)
            {
              using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties[index]))
              {
                var rdoUserProperty = userProperty.ComObject;
                if (rdoUserProperty != null)
                {
                  var indexOfColon = rdoUserProperty.Name.IndexOf(':');
                  if (indexOfColon > 0)
                  {
                    var key = rdoUserProperty.Name.Substring(0, indexOfColon);
                    if (key == "ID")
                    {
                      // Found a ID prefixed user property, 
                      // split value correspondingly and create a social network id for each value
                      var upType = rdoUserProperty.Name.Substring(indexOfColon + 1);
                      var rdoUserPropertyValue = rdoUserProperty.Value as string;
                      if (rdoUserPropertyValue != null)
                      {
                        var values = rdoUserPropertyValue.Split(',');
                        socialNetworkIdentifiers.AddRange(values.Select(value => new SocialNetworkIdentifier(upType, value)));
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
        AddinModule.CurrentInstance.LogActivityException(ex);
        // A failure returns an empty list, never a partial one.
        socialNetworkIdentifiers.Clear();
      }
      return socialNetworkIdentifiers;
    }

    /// <summary>
    /// Determines whether the specified contact has the supplied social network identifier.
    /// </summary>
    /// <param name="contact">The contact.</param>
    /// <param name="snId">The social network identifier.</param>
    /// <returns>
    ///   <c>true</c> if contact has specified social network identifier; otherwise, <c>false</c>.
    /// </returns>
    public static bool HasSocialNetworkIdentifier(this RDOContactItem contact, SocialNetworkIdentifier snId)
    {
      try
      {
        using (var userProperties = new ComWrapper<RDOUserProperties>(contact.UserProperties))
        {
          var rdoUserProperties = userProperties.ComObject;
          if (rdoUserProperties != null)
          {
            for (var index = 1; index <= rdoUserProperties.Count; index++)
            {
              // Matches only the property named by the identifier's formatted type. The identifier
              // must equal one comma-separated entry exactly.
              using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties.Find(snId.FormattedType)))
              {
                var rdoUserProperty = userProperty.ComObject;
                if (rdoUserProperty == null)
                {
                  continue;
                }
                var rdoUserPropertyValue = rdoUserProperty.Value as string;
                if (rdoUserPropertyValue == null)
                {
                  continue;
                }
                var values = rdoUserPropertyValue.Split(',');
                if (values.Any(value => value == snId.Identifier))
                {
                  return true;
                }
              }
            }
          }
        }
        return false;
      }
      catch (Exception ex)
      {
        AddinModule.CurrentInstance.LogActivityException(ex);
        return false;
      }
    }

    /// <summary>
    /// Stores the source message as "EntryID,StoreID" in a text user property, creating the
    /// property on first use, and saves the contact only when the property could be obtained.
    /// </summary>
    public static void SetSourceMail(this RDOContactItem contactItem, RDOMail sourceMail)
    {
      using (var userProperties = new ComWrapper<RDOUserProperties>(contactItem.UserProperties))
      {
        var rdoUserProperties = userProperties.ComObject;
        if (rdoUserProperties != null)
        {
          using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties.Find(CynevanContactPropertySourceMail) ?? rdoUserProperties.Add(CynevanContactPropertySourceMail, rdoUserPropertyType.olText)))
          {
            var rdoUserProperty = userProperty.ComObject;
            if (rdoUserProperty != null)
            {
              // GetSourceMail splits this value on the comma, so the separator and the field order
              // must stay the same in both methods.
              rdoUserProperty.Value = string.Format("{0},{1}", sourceMail.EntryID, sourceMail.GetStoreId());
              contactItem.Save();
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the "EntryID,StoreID" pair that SetSourceMail writes and opens that message. Returns
    /// null when the property is missing, its value is null, or it does not split into exactly two
    /// parts.
    /// </summary>
    public static RDOMail GetSourceMail(this RDOContactItem contactItem, RDOSession rdoSession)
    {
      RDOMail sourceMail = null;
      using (var userProperties = new ComWrapper<RDOUserProperties>(contactItem.UserProperties))
      {
        var rdoUserProperties = userProperties.ComObject;
        if (rdoUserProperties != null)
        {
          using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties.Find(CynevanContactPropertySourceMail)))
          {
            var rdoUserProperty = userProperty.ComObject;
            if (rdoUserProperty != null)
            {
              var cynevanContactPropertyValue = (string)rdoUserProperty.Value;
              if (cynevanContactPropertyValue != null)
              {
                var values = cynevanContactPropertyValue.Split(',');
                // An entry ID or store ID containing a comma would split into more than two parts;
                // such a value is ignored, not partly used.
                if (values.Length == 2)
                {
                  try
                  {
                    sourceMail = rdoSession.GetMessageFromID(values[0], values[1]);
                  }
                  catch (Exception e)
                  {
                    // A message that has since been deleted or moved reports MAPI_E_NOT_FOUND,
                    // which is turned into a null result. Any other failure is rethrown to the
                    // caller.
                    if (e.Message.Contains("MAPI_E_NOT_FOUND"))
                    {
                      sourceMail = null;
                    }
                    else
                    {
                      throw;
                    }
                  }
                }
              }
            }
          }
        }
      }
      return sourceMail;
    }

    /// <summary>
    /// Adds the caltadex category to contacts Categories.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    public static void AddCaltadexCategory(this RDOContactItem contactItem)
    {
      // Categories are split and joined with the current culture's list separator. The add-in's
      // category is added only once, and the contact is saved only when it was actually added.
      var currentCategories = contactItem.Categories ?? string.Empty;
      var categories = new List<string>(currentCategories.Split(new[] { CultureInfo.CurrentCulture.TextInfo.ListSeparator }, StringSplitOptions.RemoveEmptyEntries));
      // Contains is case-sensitive, so a category that differs only in case counts as absent.
      if (!categories.Contains(Properties.Resources.ADDIN_SHORTNAME))
      {
        categories.Add(Properties.Resources.ADDIN_SHORTNAME);
        contactItem.Categories = string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator, categories);
        contactItem.Save();
      }
    }

    /// <summary>
    /// Sets the value of the specified user property if it exists.
    /// </summary>
    /// <param name="contactItem">The contact item.</param>
    /// <param name="propertyName">Name of the user property.</param>
    /// <param name="propertyValue">The user property value.</param>
    public static void SetUserPropertyValue(this RDOContactItem contactItem, string propertyName, object propertyValue)
    {
      // Does nothing when no property of that name exists; unlike SetTypedUrl it never creates
      // one, and it does not save the contact.
      using (var userProperties = new ComWrapper<RDOUserProperties>(contactItem.UserProperties))
      {
        var rdoUserProperties = userProperties.ComObject;
        if (rdoUserProperties != null)
        {
          using (var userProperty = new ComWrapper<RDOUserProperty>(rdoUserProperties.Find(propertyName)))
          {
            var rdoUserProperty = userProperty.ComObject;
            if (rdoUserProperty != null)
            {
              // The property is marked not printable before the value is written.
              rdoUserProperty.Printable = false;
              rdoUserProperty.Value = propertyValue;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the collection of supported RDO address collections.
    /// </summary>
    public static readonly rdoMailingAddress[] AddressTypes = new[] { rdoMailingAddress.rdoBusiness, rdoMailingAddress.rdoHome, rdoMailingAddress.rdoOther };

    /// <summary>
    /// Defines the postal address item type.
    /// </summary>
    public enum PostalAddressItemType
    {
      /// <summary>
      /// Specifies that the address item is the street part of an address.
      /// </summary>
      Street,

      /// <summary>
      /// Specifies that the address item is the city part of an address.
      /// </summary>
      City,

      /// <summary>
      /// Specifies that the address item is the postal code part of an address.
      /// </summary>
      PostalCode,

      /// <summary>
      /// Specifies that the address item is the region part of an address.
      /// </summary>
      Region,

      /// <summary>
      /// Specifies that the address item is the country part of an address.
      /// </summary>
      Country
    }
  }
}
