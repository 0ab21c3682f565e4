// Replaces Thought.vCards (stand-in written from what RenmeRa calls): the parts of a card that the
// add-in reads (e-mail addresses, phones, delivery addresses, web sites, X- extended types) and their enums.
using System;
using System.Collections.Generic;

namespace Thought.vCards
{
    /// <summary>An EMAIL property.</summary>
    public class vCardEmailAddress
    {
        public vCardEmailAddress(string address)
        {
            Address = address;
        }

        public string Address { get; set; }

        public override string ToString() { return Address; }
    }

    /// <summary>Types of a TEL property (TYPE parameters of vCard 3.0, bare parameters of vCard 2.1).</summary>
    [Flags]
    public enum vCardPhoneTypes
    {
        BBS = 1,
        Car = 2,
        Cellular = 4,
        Fax = 8,
        Home = 16,
        ISDN = 32,
        MessagingService = 64,
        Modem = 128,
        Pager = 256,
        Preferred = 512,
        Voice = 1024,
        Work = 2048,
    }

    /// <summary>A TEL property.</summary>
    public class vCardPhone
    {
        public string FullNumber { get; set; }

        public vCardPhoneTypes PhoneType { get; set; }

        public override string ToString() { return FullNumber; }
    }

    /// <summary>Type of an ADR property: HOME, WORK, or anything else (Default).</summary>
    public enum vCardDeliveryAddressTypes
    {
        Default = 0,
        Home = 1,
        Work = 2,
    }

    /// <summary>An ADR property: PO box; extended address; street; locality; region; postal code; country.</summary>
    public class vCardDeliveryAddress
    {
        public vCardDeliveryAddressTypes AddressType { get; set; }
        public string PostOfficeBox { get; set; }
        public string ExtendedAddress { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }

        /// <summary>The extended address (building, suite...) on a line above the street.</summary>
        public string ExtendedStreet
        {
            get { return JoinNonEmpty("\r\n", ExtendedAddress, Street); }
        }

        /// <summary>The non-empty parts, in postal order, separated by commas.</summary>
        public override string ToString()
        {
            return JoinNonEmpty(", ", PostOfficeBox, ExtendedAddress, Street, PostalCode, City, Region, Country);
        }

        static string JoinNonEmpty(string separator, params string[] parts)
        {
            List<string> kept = new List<string>();
            foreach (string part in parts)
                if (!string.IsNullOrEmpty(part))
                    kept.Add(part);
            return string.Join(separator, kept.ToArray());
        }
    }

    /// <summary>Type of a URL property.</summary>
    public enum vCardWebsiteTypes
    {
        Default = 0,
        Personal = 1,
        Work = 2,
    }

    /// <summary>A URL property (TYPE=HOME is a personal site, TYPE=WORK a work site).</summary>
    public class vCardWebsite
    {
        public string Url { get; set; }

        public vCardWebsiteTypes WebsiteType { get; set; }

        public bool IsPersonalSite { get { return WebsiteType == vCardWebsiteTypes.Personal; } }

        public bool IsWorkSite { get { return WebsiteType == vCardWebsiteTypes.Work; } }

        public override string ToString() { return Url; }
    }

    /// <summary>An X- property, kept as its name (e.g. "X-URL") and its text value (e.g. "twitter:https://...").</summary>
    public class vCardExtendedType
    {
        public vCardExtendedType(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        public override string ToString() { return Name + ":" + Value; }
    }
}
