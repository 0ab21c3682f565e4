/*
 * Holds one logged change to a contact property: a kind, a value and, for user properties, a
 * property name kept in Value2. TypeName turns the kind into a display label, Apply writes Value
 * into the matching field of a Redemption contact item, and GetContactPropertyValue reads that
 * same field back. The three switches follow one mapping from kind to contact field, and
 * GetPostalAddressPropertyType converts Redemption address kinds into that mapping's address
 * kinds. The switching members catch and log exceptions and return a fallback instead of throwing.
 */
namespace RenmeRa.Engine.EventLog
{
    using System;

    using RenmeRa.Extensions;

    using Redemption;

    [Serializable]
    public class LogEventProperty
    {
        /// <summary>
        /// Fixed at construction; selects the branch in TypeName, Apply and
        /// GetContactPropertyValue, and a kind with no case there makes each of them do nothing.
        /// </summary>
        private readonly CynevanLogEventPropertyType _type;
        /// <summary>
        /// The one field that can change after construction, through the Value setter.
        /// </summary>
        private string _propValue;
        /// <summary>
        /// Name of the user property for CynevanPropertyUserProperty; for every kind ToString also
        /// appends it whenever it is non-empty.
        /// </summary>
        private readonly string _propValue2;

        /// <summary>
        /// Empty change whose kind is CynevanPropertyNone. TypeName gives "", and Apply and
        /// GetContactPropertyValue do nothing for it.
        /// </summary>
        public LogEventProperty()
        {
            try
            {
                _type = CynevanLogEventPropertyType.CynevanPropertyNone;
                _propValue = null;
                _propValue2 = null;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Stores the three values as given; nothing is checked or trimmed here.
        /// </summary>
        public LogEventProperty(CynevanLogEventPropertyType aType, string aValue, string aValue2)
        {
            try
            {
                _type = aType;
                _propValue = aValue;
                _propValue2 = aValue2;
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// For kinds that need no second value; Value2 stays null, so ToString prints only label
        /// and value.
        /// </summary>
        public LogEventProperty(CynevanLogEventPropertyType aType, string aValue)
            : this(aType, aValue, null)
        {
        }

        /// <summary>
        /// Copies kind and both values from model, which must not be null: its properties are read
        /// while chaining, before any try block runs.
        /// </summary>
        public LogEventProperty(LogEventProperty model) : this(model.Type, model.Value, model.Value2)
        {
        }

        public CynevanLogEventPropertyType Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Apply, GetContactPropertyValue's callers and ToString see whatever it holds at call
        /// time, so replacing it changes what Apply writes.
        /// </summary>
        public string Value
        {
            get
            {
                return _propValue;
            }
            set
            {
                _propValue = value;
            }
        }

        /// <summary>
        /// Outside the user-property kind it is read only by ToString.
        /// </summary>
        public string Value2
        {
            get
            {
                return _propValue2;
            }
        }

        public string TypeName
        {
            get
            {
                // Kinds with no case, such as CynevanPropertyNone, fall through and return this empty
                // string.
                string propName = "";
                try
                {
                    switch (_type)
                    {
                        case CynevanLogEventPropertyType.CynevanPropertyFullName:
                            propName = "Full name";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyFirstName:
                            propName = "First name";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyLastName:
                            propName = "Last name";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyJobTitle:
                            propName = "Job title";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyCompanyName:
                            propName = "Company";
                            break;
                        // All three email slots share one label, so two changes to slots 1 and 3
                        // print alike; Type still tells them apart.
                        case CynevanLogEventPropertyType.CynevanPropertyEmailAddress1:
                        case CynevanLogEventPropertyType.CynevanPropertyEmailAddress2:
                        case CynevanLogEventPropertyType.CynevanPropertyEmailAddress3:
                            propName = "Email address";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneAssistant:
                            propName = "Assistant phone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneBusiness:
                            propName = "Business phone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneBusinessFax:
                            propName = "Business fax";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneCallback:
                            propName = "Callback";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneCar:
                            propName = "Car phone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneHome:
                            propName = "Home phone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneHomeFax:
                            propName = "Home fax";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneMobile:
                            propName = "Mobile phone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneOther:
                            propName = "Other phone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneOtherFax:
                            propName = "Other fax";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhonePager:
                            propName = "Pager";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhonePrimary:
                            propName = "Primary phone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneRadio:
                            propName = "Radiotelephone";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneTelex:
                            propName = "Telex";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyPhoneTty:
                            propName = "TTY/TTD";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyUrlBusiness:
                            propName = "Business web page";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyUrlHome:
                            propName = "Home web page";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyUrlDefault:
                            propName = "Web page";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyAddressBusiness:
                            propName = "Business address";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyAddressHome:
                            propName = "Home address";
                            break;
                        case CynevanLogEventPropertyType.CynevanPropertyAddressHomeOther:
                            propName = "Other address";
                            break;
                        // The label is the user property's own name, so it is null when Value2 is
                        // null.
                        case CynevanLogEventPropertyType.CynevanPropertyUserProperty:
                            propName = Value2;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    AddinModule.CurrentInstance.LogActivityException(ex);
                }
                return propName;
            }
        }

        /// <summary>
        /// Sets only the one field chosen by the kind on the item passed in, assigning Value
        /// unchanged even when null; no save is called here, so persisting the item is left to the
        /// caller.
        /// </summary>
        public void Apply(RDOContactItem rdoContactItem)
        {
            try
            {
                switch (_type)
                {
                    case CynevanLogEventPropertyType.CynevanPropertyFullName:
                        rdoContactItem.FullName = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyFirstName:
                        rdoContactItem.FirstName = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyLastName:
                        rdoContactItem.LastName = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyJobTitle:
                        rdoContactItem.JobTitle = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyCompanyName:
                        rdoContactItem.CompanyName = Value;
                        break;
                    // Slot numbers map one to one: EmailAddress1 writes Email1Address,
                    // EmailAddress2 writes Email2Address, EmailAddress3 writes Email3Address.
                    case CynevanLogEventPropertyType.CynevanPropertyEmailAddress1:
                        rdoContactItem.Email1Address = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyEmailAddress2:
                        rdoContactItem.Email2Address = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyEmailAddress3:
                        rdoContactItem.Email3Address = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneAssistant:
                        rdoContactItem.AssistantTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneBusiness:
                        rdoContactItem.BusinessTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneBusinessFax:
                        rdoContactItem.BusinessFaxNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneCallback:
                        rdoContactItem.CallbackTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneCar:
                        rdoContactItem.CarTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneHome:
                        rdoContactItem.HomeTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneHomeFax:
                        rdoContactItem.HomeFaxNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneMobile:
                        rdoContactItem.MobileTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneOther:
                        rdoContactItem.OtherTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneOtherFax:
                        rdoContactItem.OtherFaxNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhonePager:
                        rdoContactItem.PagerNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhonePrimary:
                        rdoContactItem.PrimaryTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneRadio:
                        rdoContactItem.RadioTelephoneNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneTelex:
                        rdoContactItem.TelexNumber = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneTty:
                        rdoContactItem.TTYTDDTelephoneNumber = Value;
                        break;
                    // UrlHome writes PersonalHomePage, and UrlDefault writes WebPage rather than
                    // either home page.
                    case CynevanLogEventPropertyType.CynevanPropertyUrlBusiness:
                        rdoContactItem.BusinessHomePage = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyUrlHome:
                        rdoContactItem.PersonalHomePage = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyUrlDefault:
                        rdoContactItem.WebPage = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyAddressBusiness:
                        rdoContactItem.BusinessAddress = Value;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyAddressHome:
                        rdoContactItem.HomeAddress = Value;
                        break;
                    // AddressHomeOther writes OtherAddress, the field TypeName labels Other
                    // address.
                    case CynevanLogEventPropertyType.CynevanPropertyAddressHomeOther:
                        rdoContactItem.OtherAddress = Value;
                        break;
                    // Value2 is passed as the property name and Value as its value, in that order.
                    case CynevanLogEventPropertyType.CynevanPropertyUserProperty:
                        rdoContactItem.SetUserPropertyValue(Value2, Value);
                        break;
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Reads the field that Apply would write for this kind, case for case. The result starts
        /// as string.Empty, which is what comes back for kinds with no case and when reading the
        /// field throws.
        /// </summary>
        public string GetContactPropertyValue(RDOContactItem contactItem)
        {
            string value = string.Empty;
            try
            {
                switch (_type)
                {
                    case CynevanLogEventPropertyType.CynevanPropertyFullName:
                        value = contactItem.FullName;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyFirstName:
                        value = contactItem.FirstName;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyLastName:
                        value = contactItem.LastName;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyJobTitle:
                        value = contactItem.JobTitle;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyCompanyName:
                        value = contactItem.CompanyName;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyEmailAddress1:
                        value = contactItem.Email1Address;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyEmailAddress2:
                        value = contactItem.Email2Address;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyEmailAddress3:
                        value = contactItem.Email3Address;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneAssistant:
                        value = contactItem.AssistantTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneBusiness:
                        value = contactItem.BusinessTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneBusinessFax:
                        value = contactItem.BusinessFaxNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneCallback:
                        value = contactItem.CallbackTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneCar:
                        value = contactItem.CarTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneHome:
                        value = contactItem.HomeTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneHomeFax:
                        value = contactItem.HomeFaxNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneMobile:
                        value = contactItem.MobileTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneOther:
                        value = contactItem.OtherTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneOtherFax:
                        value = contactItem.OtherFaxNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhonePager:
                        value = contactItem.PagerNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhonePrimary:
                        value = contactItem.PrimaryTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneRadio:
                        value = contactItem.RadioTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneTelex:
                        value = contactItem.TelexNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyPhoneTty:
                        value = contactItem.TTYTDDTelephoneNumber;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyUrlBusiness:
                        value = contactItem.BusinessHomePage;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyUrlHome:
                        value = contactItem.PersonalHomePage;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyUrlDefault:
                        value = contactItem.WebPage;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyAddressBusiness:
                        value = contactItem.BusinessAddress;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyAddressHome:
                        value = contactItem.HomeAddress;
                        break;
                    case CynevanLogEventPropertyType.CynevanPropertyAddressHomeOther:
                        value = contactItem.OtherAddress;
                        break;
                    // For user properties this branch reads the property named by Value2, leaving
                    // the empty string when the contact has no such property.
                    case CynevanLogEventPropertyType.CynevanPropertyUserProperty:
                        var userProperty = contactItem.UserProperties.Find(Value2);
                        if (userProperty != null)
                            value = Convert.ToString(userProperty.Value);
                        break;
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            return value;
        }

        /// <summary>
        /// Maps a Redemption mailing-address kind to the matching change-log kind. Any other kind
        /// maps to CynevanPropertyNone, which Apply ignores.
        /// </summary>
        public static CynevanLogEventPropertyType GetPostalAddressPropertyType(
            rdoMailingAddress addressType)
        {
            // Starts at CynevanPropertyNone, which is also the result if the switch throws.
            var type = CynevanLogEventPropertyType.CynevanPropertyNone;
            try
            {
                switch (addressType)
                {
                    case rdoMailingAddress.rdoBusiness:
                        type = CynevanLogEventPropertyType.CynevanPropertyAddressBusiness;
                        break;
                    case rdoMailingAddress.rdoHome:
                        type = CynevanLogEventPropertyType.CynevanPropertyAddressHome;
                        break;
                    // Example: rdoOther gives AddressHomeOther, which Apply writes to
                    // OtherAddress.
                    case rdoMailingAddress.rdoOther:
                        type = CynevanLogEventPropertyType.CynevanPropertyAddressHomeOther;
                        break;
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            return type;
        }

        /// <summary>
        /// Example: FirstName with Value Ann and Value2 null gives First name = Ann. A user
        /// property with Value Chess and Value2 Hobby takes the label Hobby from TypeName and, as
        /// Value2 is non-empty, the longer form: Hobby = Chess/Hobby.
        /// </summary>
        public override string ToString()
        {
            try
            {
                // Null and empty Value2 both choose the short form without the trailing slash
                // part.
                if (string.IsNullOrEmpty(_propValue2))
                    return String.Format("{0} = {1}", TypeName, Value);

                return String.Format("{0} = {1}/{2}", TypeName, Value, Value2);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty string is returned, so text built
                // from this never gets an exception from here.
                AddinModule.CurrentInstance.LogActivityException(ex);
                return "";
            }
        }
    }
}
