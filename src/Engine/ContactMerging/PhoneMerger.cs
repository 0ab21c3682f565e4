/*
 * Merges the phone numbers of a vCard into a Redemption contact item and only fills slots that are
 * empty. Merge walks VCard.Phones and skips numbers the contact already has. When international
 * numbers are not allowed, it reformats each number to national form. It then maps the vCard phone
 * type to a contact slot through GuessOutlookPhoneType and records a LogEventProperty in
 * _mergeProperties for each value it writes. ExtractPhonePropertiesFromVCard uses the same mapping
 * to build log properties without touching a contact. ExtractPhoneNumber parses numbers with the
 * PhoneNumbers library, guessing the country code of '+' numbers and using DefaultRegion, computed
 * once from the current culture, for the rest.
 */
using System;
using RenmeRa.AddinHelperObjects;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.EventLog;
using RenmeRa.Extensions;
using PhoneNumbers;
using Redemption;
using Thought.vCards;

namespace RenmeRa.Engine.ContactMerging {
  internal class PhoneMerger : ContactMergerComponent {
    /// <summary>
    /// Each member names one phone property of the contact item; Merge writes the property that
    /// matches the returned member.
    /// </summary>
    private enum OutlookPhoneType {
      Assistant,
      Business,
      Home,
      Mobile,
      Car,
      Callback,
      Primary,
      Radio,
      Tty,
      Telex,
      BusinessFax,
      HomeFax,
      Pager,
      Other,
      OtherFax
    }

    /// <summary>
    /// Region passed to the parser for numbers that do not start with '+'; it is computed once,
    /// when the type is first used.
    /// </summary>
    public static string DefaultRegion { get; private set; }

    static PhoneMerger() {
      // The current culture should be used, as it is the one selected by the user by default
      var cultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
      // Keeps everything after the first '-': "de-CH" gives "CH". A name without '-' gives IndexOf
      // -1, so the start index is 0 and the whole name is kept: "fr" gives "fr".
      DefaultRegion = cultureName.Substring(cultureName.IndexOf('-') + 1);
    }

    /// <summary>
    /// ContactItem, VCard, ContactDeleted and _mergeProperties are used here but not declared, so
    /// they come from ContactMergerComponent.
    /// </summary>
    public PhoneMerger(RDOContactItem contactItem, vCard vCard) : base(contactItem, vCard) {}

    /// <summary>
    /// Returns true when at least one contact property was written. It returns false when the
    /// contact is deleted, when the vCard has no phones, or when every number was already present
    /// or found its slot filled.
    /// </summary>
    public override bool Merge() {
      bool result = false;
      int prevIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Merging phone information");
        TraceUtil.Indent();
        // The check is repeated inside the loop, so a contact deleted between two numbers stops
        // the merge at the next number instead of writing to it.
        if (ContactDeleted) {
          TraceUtil.TraceInformation("The target contact item is null, skip");
        } else {
          foreach (var phone in VCard.Phones) {
            if (ContactDeleted) {
              TraceUtil.TraceInformation("The target contact item is null, skip");
              break;
            }

            // FullNumber is taken as stored in the vCard; the duplicate check on the next line
            // uses this raw form, before any national reformatting below.
            string number = phone.FullNumber;
            if (ContactItem.HasPhoneNumber(number)) {
              TraceUtil.TraceInformation("Skip phone number {0} because already present in contact", number);
              continue;
            }

            // filter out international number tag from vCard
            if (!Properties.Settings.Default.AllowInternationalPhoneNumbers) {
              TraceUtil.TraceInformation("The user does not allow international phone numbers");
              // ExtractPhoneNumber returns null when no country code split yields a valid number,
              // and throws for a number it cannot read; either way the number is kept unchanged.
              PhoneNumber phoneInfo = null;
              // Only NumberParseException is caught; any other exception leaves Merge, and the
              // finally block still restores the indent.
              try { phoneInfo = ExtractPhoneNumber(number); } catch (NumberParseException e) { TraceUtil.TraceWarning(e); }
              if (phoneInfo != null) {
                // The national format keeps the trunk prefix, so it can be dialled in the
                // country; for example "+41 44 123 45 67" becomes "044 123 45 67".
                number = PhoneNumberUtil.GetInstance().Format(phoneInfo, PhoneNumberFormat.NATIONAL);
              }
              // This trace runs even when no conversion happened, in which case the number is the
              // raw vCard value.
              TraceUtil.TraceInformation("We consider national number {0}", number);
            }

            // Guess which phone number corresponds to the value stored in vCard
            OutlookPhoneType outlookPhoneType = GuessOutlookPhoneType(phone);
            // Each case writes only into an empty slot, so existing contact data is never
            // overwritten; a number whose slot is already filled is dropped without any entry in
            // _mergeProperties.
            switch (outlookPhoneType) {
              case OutlookPhoneType.Assistant:
                // The assistant case leaves the switch early when the slot is filled, which has
                // the same effect as the guarded blocks of the other cases.
                if (!String.IsNullOrEmpty(ContactItem.AssistantTelephoneNumber)) {
                  break;
                }
                TraceUtil.TraceInformation("Change assistant phone from '{0}' to '{1}'", ContactItem.AssistantTelephoneNumber, number);
                ContactItem.AssistantTelephoneNumber = number;
                result = true;
                // Unlike the other cases, this logs the value read back from the contact after the
                // write rather than the local number.
                _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneAssistant, ContactItem.AssistantTelephoneNumber));
                break;
              // Business has two slots: the number goes to the first empty one. It goes to the
              // second only if it differs from the first by ordinal string equality, so "044 123"
              // already in Business is not copied into Business2.
              case OutlookPhoneType.Business:
                // update the first empty phone, check for duplicate in the second one!
                if (String.IsNullOrEmpty(ContactItem.BusinessTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change business phone from '{0}' to '{1}'", ContactItem.BusinessTelephoneNumber, number);
                  ContactItem.BusinessTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneBusiness, number));
                } else if (String.IsNullOrEmpty(ContactItem.Business2TelephoneNumber) &&
                           !ContactItem.BusinessTelephoneNumber.Equals(number)) {
                  TraceUtil.TraceInformation("Change 2nd business phone from '{0}' to '{1}'", ContactItem.Business2TelephoneNumber, number);
                  ContactItem.Business2TelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneBusiness, number));
                }
                break;
              case OutlookPhoneType.BusinessFax:
                if (String.IsNullOrEmpty(ContactItem.BusinessFaxNumber)) {
                  TraceUtil.TraceInformation("Change business fax from '{0}' to '{1}'", ContactItem.BusinessFaxNumber, number);
                  ContactItem.BusinessFaxNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneBusinessFax, number));
                }
                break;
              case OutlookPhoneType.Callback:
                if (String.IsNullOrEmpty(ContactItem.CallbackTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change callback phone from '{0}' to '{1}'", ContactItem.CallbackTelephoneNumber, number);
                  ContactItem.CallbackTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneCallback, number));
                }
                break;
              case OutlookPhoneType.Car:
                if (String.IsNullOrEmpty(ContactItem.CarTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change car phone from '{0}' to '{1}'", ContactItem.CarTelephoneNumber, number);
                  ContactItem.CarTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneCar, number));
                }
                break;
              // Home and Home2 follow the Business rule: the first empty slot, and the second only
              // for a number different from the first.
              case OutlookPhoneType.Home:
                // Same logic as for work phone numbers
                if (String.IsNullOrEmpty(ContactItem.HomeTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change home phone from '{0}' to '{1}'", ContactItem.HomeTelephoneNumber, number);
                  ContactItem.HomeTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneHome, number));
                } else if (String.IsNullOrEmpty(ContactItem.Home2TelephoneNumber) &&
                           !ContactItem.HomeTelephoneNumber.Equals(number)) {
                  TraceUtil.TraceInformation("Change 2nd home phone from '{0}' to '{1}'", ContactItem.Home2TelephoneNumber, number);
                  ContactItem.Home2TelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneHome, number));
                }
                break;
              case OutlookPhoneType.HomeFax:
                if (String.IsNullOrEmpty(ContactItem.HomeFaxNumber)) {
                  TraceUtil.TraceInformation("Change home fax from '{0}' to '{1}'", ContactItem.HomeFaxNumber, number);
                  ContactItem.HomeFaxNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneHomeFax, number));
                }
                break;
              case OutlookPhoneType.Mobile:
                if (String.IsNullOrEmpty(ContactItem.MobileTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change mobile phone from '{0}' to '{1}'", ContactItem.MobileTelephoneNumber, number);
                  ContactItem.MobileTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneMobile, number));
                }
                break;
              case OutlookPhoneType.Other:
                if (String.IsNullOrEmpty(ContactItem.OtherTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change other phone from '{0}' to '{1}'", ContactItem.OtherTelephoneNumber, number);
                  ContactItem.OtherTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneOther, number));
                }
                break;
              case OutlookPhoneType.OtherFax:
                if (String.IsNullOrEmpty(ContactItem.OtherFaxNumber)) {
                  TraceUtil.TraceInformation("Change other fax from '{0}' to '{1}'", ContactItem.OtherFaxNumber, number);
                  ContactItem.OtherFaxNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneOtherFax, number));
                }
                break;
              case OutlookPhoneType.Pager:
                if (String.IsNullOrEmpty(ContactItem.PagerNumber)) {
                  TraceUtil.TraceInformation("Change pager number from '{0}' to '{1}'", ContactItem.PagerNumber, number);
                  ContactItem.PagerNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhonePager, number));
                }
                break;
              case OutlookPhoneType.Primary:
                if (String.IsNullOrEmpty(ContactItem.PrimaryTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change primary phone from '{0}' to '{1}'", ContactItem.PrimaryTelephoneNumber, number);
                  ContactItem.PrimaryTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhonePrimary, number));
                }
                break;
              case OutlookPhoneType.Radio:
                if (String.IsNullOrEmpty(ContactItem.RadioTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change radio phone from '{0}' to '{1}'", ContactItem.RadioTelephoneNumber, number);
                  ContactItem.RadioTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneRadio, number));
                }
                break;
              case OutlookPhoneType.Telex:
                if (String.IsNullOrEmpty(ContactItem.TelexNumber)) {
                  TraceUtil.TraceInformation("Change telex number from '{0}' to '{1}'", ContactItem.TelexNumber, number);
                  ContactItem.TelexNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneTelex, number));
                }
                break;
              case OutlookPhoneType.Tty:
                if (String.IsNullOrEmpty(ContactItem.TTYTDDTelephoneNumber)) {
                  TraceUtil.TraceInformation("Change TTY/TDD from '{0}' to '{1}'", ContactItem.TTYTDDTelephoneNumber, number);
                  ContactItem.TTYTDDTelephoneNumber = number;
                  result = true;
                  _mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneTty, number));
                }
                break;
            }
          }
        }
      }
      finally {
        // Runs on every exit, including an exception from the contact item, so callers see the
        // indent level they started with.
        TraceUtil.IndentLevel = prevIndentLevel;
      }
      return result;
    }

    /// <summary>
    /// Given a phone number information stored in a vCard, try to guess which type should we assign to the
    /// phone number that we are going to store in the address book entry. Return the Business type if we
    /// cannot guess by default.
    /// </summary>
    /// <param name="phone">The phone number information stored in a vCard object</param>
    /// <returns>The PhoneType.</returns>
    private static OutlookPhoneType GuessOutlookPhoneType(vCardPhone phone) {
      // Business is the result for every flag combination not listed. The switch matches whole
      // combinations exactly: Cellular|Voice gives Mobile, but Home|Fax matches no case and gives
      // Business.
      OutlookPhoneType outlookPhoneType = OutlookPhoneType.Business;
      switch (phone.PhoneType) {
        case vCardPhoneTypes.BBS:
          outlookPhoneType = OutlookPhoneType.Other;
          break;
        case vCardPhoneTypes.Car:
          outlookPhoneType = OutlookPhoneType.Car;
          break;
        case vCardPhoneTypes.Cellular:
        case vCardPhoneTypes.Cellular | vCardPhoneTypes.Voice:
          outlookPhoneType = OutlookPhoneType.Mobile;
          break;
        case vCardPhoneTypes.Home:
        case vCardPhoneTypes.Home | vCardPhoneTypes.Voice:
          outlookPhoneType = OutlookPhoneType.Home;
          break;
        case vCardPhoneTypes.ISDN:
        case vCardPhoneTypes.Modem:
          outlookPhoneType = OutlookPhoneType.Tty;
          break;
        case vCardPhoneTypes.Preferred:
          outlookPhoneType = OutlookPhoneType.Primary;
          break;
        case vCardPhoneTypes.Work:
        case vCardPhoneTypes.Work | vCardPhoneTypes.Voice:
          outlookPhoneType = OutlookPhoneType.Business;
          break;
        case vCardPhoneTypes.Pager:
          outlookPhoneType = OutlookPhoneType.Pager;
          break;
        case vCardPhoneTypes.MessagingService:
          outlookPhoneType = OutlookPhoneType.Radio;
          break;
        case vCardPhoneTypes.Fax:
          outlookPhoneType = OutlookPhoneType.BusinessFax;
          break;
        // Plain Fax and Work|Fax both map to BusinessFax; no vCard type is mapped to HomeFax.
        case vCardPhoneTypes.Work | vCardPhoneTypes.Fax:
          outlookPhoneType = OutlookPhoneType.BusinessFax;
          break;
      }
      return outlookPhoneType;
    }

    /// <summary>
    /// Extract the phone properties (if any)
    /// </summary>
    /// <param name="vCard">vCard object</param>
    /// <returns>The extracted properties</returns>
    public static LogEventPropertyCollection ExtractPhonePropertiesFromVCard(vCard vCard) {
      // Every OutlookPhoneType member has a case below, so each vCard phone yields exactly one
      // entry. The raw FullNumber is logged, with no national reformatting and no comparison
      // against a contact.
      LogEventPropertyCollection logEventPropertyCollection = new LogEventPropertyCollection();
      foreach (var phone in vCard.Phones) {
        OutlookPhoneType outlookPhoneType = GuessOutlookPhoneType(phone);
        switch (outlookPhoneType) {
          case OutlookPhoneType.Assistant:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneAssistant, phone.FullNumber));
            break;
          case OutlookPhoneType.Business:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneBusiness, phone.FullNumber));
            break;
          case OutlookPhoneType.BusinessFax:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneBusinessFax, phone.FullNumber));
            break;
          case OutlookPhoneType.Callback:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneCallback, phone.FullNumber));
            break;
          case OutlookPhoneType.Car:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneCar, phone.FullNumber));
            break;
          case OutlookPhoneType.Home:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneHome, phone.FullNumber));
            break;
          case OutlookPhoneType.HomeFax:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneHomeFax, phone.FullNumber));
            break;
          case OutlookPhoneType.Mobile:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneMobile, phone.FullNumber));
            break;
          case OutlookPhoneType.Other:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneOther, phone.FullNumber));
            break;
          case OutlookPhoneType.OtherFax:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneOtherFax, phone.FullNumber));
            break;
          case OutlookPhoneType.Pager:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhonePager, phone.FullNumber));
            break;
          case OutlookPhoneType.Primary:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhonePrimary, phone.FullNumber));
            break;
          case OutlookPhoneType.Radio:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneRadio, phone.FullNumber));
            break;
          case OutlookPhoneType.Telex:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneTelex, phone.FullNumber));
            break;
          case OutlookPhoneType.Tty:
            logEventPropertyCollection.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyPhoneTty, phone.FullNumber));
            break;
        }
      }
      return logEventPropertyCollection;
    }

    /// <summary>
    /// Trims, then handles '+' numbers by guessing the country code; other numbers are parsed with
    /// DefaultRegion. Returns null when no '+' guess gives a valid number. Parse errors surface as
    /// NumberParseException, which Merge catches.
    /// </summary>
    public static PhoneNumber ExtractPhoneNumber(string rawNumber) {
      string number = rawNumber.Trim();
      // try to guess which region this number belongs to
      // start by the numbers that start by a +
      if (number.StartsWith("+")) {
        // first try by taking as many numbers as needed to have something that space separated
        // this splitting technique has priority because it is the more general case
        int firstSpace = number.IndexOf(' ');
        // After Trim the first space cannot be at index 0, so this excludes only numbers with no
        // space at all, which go straight to the prefix loop.
        if (firstSpace > 0) {
          var countryCodeStr = number.Substring(0, firstSpace);
          // int.TryParse accepts the leading '+', so "+41" gives 41; a non-numeric prefix
          // skips this split.
          int countryCode;
          // For "+41 44 123 45 67" the prefix "+41" parses to 41, its region is looked up, and the
          // whole number is parsed in that region; a valid result is returned at once.
          if (int.TryParse(countryCodeStr, out countryCode)) {
            string probableRegion = PhoneNumberUtil.GetInstance().GetRegionCodeForCountryCode(countryCode);
            PhoneNumber phoneNumber = PhoneNumberUtil.GetInstance().Parse(number, probableRegion);
            if (PhoneNumberUtil.GetInstance().IsValidNumber(phoneNumber)) {
              return phoneNumber;
            }
          }
        }

        // The strategy for numbers that are not space separated is to partition the number following (country code, rest)
        for (int i = 1; i < number.Length - 1; i++) {
          var countryCodeStr = number.Left(i + 1);
          int countryCode;
          if (!int.TryParse(countryCodeStr, out countryCode)) {
            break;
          }
          string probableRegion = PhoneNumberUtil.GetInstance().GetRegionCodeForCountryCode(countryCode);
          PhoneNumber phoneNumber = PhoneNumberUtil.GetInstance().Parse(number, probableRegion);
          if (PhoneNumberUtil.GetInstance().IsValidNumber(phoneNumber)) {
            return phoneNumber;
          }
        }
      } else {
        // The result is returned without the IsValidNumber check used for '+' numbers, so a
        // non-null result here may still be an invalid number.
        return PhoneNumberUtil.GetInstance().Parse(number, DefaultRegion);
      }

      // Reached only for '+' numbers when neither the space split nor any prefix gave a valid
      // number.
      return null;
    }
  }
}
