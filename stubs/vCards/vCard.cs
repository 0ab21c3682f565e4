// Replaces Thought.vCards (stand-in written from what RenmeRa calls): the card and its reader.
// Reads vCard 2.1 (as Outlook writes it: bare type parameters, QUOTED-PRINTABLE with soft line breaks,
// CHARSET) and vCard 3.0 (TYPE= parameters, folded lines, backslash escapes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Thought.vCards
{
    /// <summary>
    /// Parses the first card of a text into names, organisation, role and lists of e-mail
    /// addresses, phones, delivery addresses, web sites and X- properties. The constructor creates
    /// the empty lists, then reads. LogicalLines joins folded lines and quoted-printable soft
    /// breaks. ParseLine splits each line at its first unquoted colon and drops any group prefix.
    /// It collects TYPE values: bare parameters count as types, except QUOTED-PRINTABLE and BASE64,
    /// which set the encoding. It also decodes quoted-printable text, and reading stops at
    /// END:VCARD. VERSION is checked only after every line is read, so its position does not
    /// matter. Apply then maps the properties in order: a repeated N, FN, ORG, TITLE, ROLE, NOTE or
    /// SOURCE replaces the earlier value, while EMAIL, TEL, ADR, URL and X- properties append, and
    /// other names are dropped.
    /// </summary>
    public class vCard
    {
        /// <summary>Reads the first card of the text (properties before BEGIN:VCARD are read as well).</summary>
        public vCard(TextReader input)
        {
            EmailAddresses = new List<vCardEmailAddress>();
            Phones = new List<vCardPhone>();
            DeliveryAddresses = new List<vCardDeliveryAddress>();
            Websites = new List<vCardWebsite>();
            ExtendedTypes = new List<vCardExtendedType>();
            if (input == null)
                throw new ArgumentNullException("input");
            Read(input);
        }

        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string FormattedName { get; set; }
        public string Organization { get; set; }
        public string Role { get; set; }
        public List<vCardEmailAddress> EmailAddresses { get; private set; }
        public List<vCardPhone> Phones { get; private set; }
        public List<vCardDeliveryAddress> DeliveryAddresses { get; private set; }
        public List<vCardWebsite> Websites { get; private set; }
        public List<vCardExtendedType> ExtendedTypes { get; private set; }

        // Read and written back, but not used by the add-in.
        internal string Title { get; set; }
        /// <summary>
        /// Unlike Thought.vCards, which keeps notes and sources in its Notes and Sources
        /// collections and has a public Title, this stub holds one internal string each, so a later
        /// NOTE or SOURCE replaces an earlier one.
        /// </summary>
        internal string Note { get; set; }
        internal string Source { get; set; }

        #region Reader

        sealed class Property
        {
            public string Name;
            public readonly List<string> Types = new List<string>(); // upper-case TYPE values and bare parameters
            public string Encoding;
            public string Charset;
            public string Value;                                    // raw, still escaped
        }

        void Read(TextReader input)
        {
            List<Property> properties = new List<Property>();
            foreach (string line in LogicalLines(input))
            {
                Property property = ParseLine(line);
                if (property == null)
                    continue;
                if (property.Name == "END" && string.Equals(property.Value.Trim(), "VCARD", StringComparison.OrdinalIgnoreCase))
                    break;
                properties.Add(property);
            }

            // vCard 2.1 has no backslash escapes except "\;" inside structured values.
            bool v21 = properties.Exists(p => p.Name == "VERSION" && p.Value.Trim() == "2.1");
            foreach (Property property in properties)
                Apply(property, v21);
        }

        /// <summary>Joins folded lines (a line starting with a space or tab continues the previous one)
        /// and quoted-printable soft line breaks (a quoted-printable value ending with '=').</summary>
        static IEnumerable<string> LogicalLines(TextReader input)
        {
            StringBuilder current = null;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (current != null && IsSoftBreak(current))
                {
                    current.Length--;
                    current.Append(line);
                    continue;
                }
                if (current != null && line.Length > 0 && (line[0] == ' ' || line[0] == '\t'))
                {
                    current.Append(line, 1, line.Length - 1);
                    continue;
                }
                if (current != null)
                    yield return current.ToString();
                current = line.Length == 0 ? null : new StringBuilder(line);
            }
            if (current != null)
                yield return current.ToString();
        }

        static bool IsSoftBreak(StringBuilder line)
        {
            if (line.Length == 0 || line[line.Length - 1] != '=')
                return false;
            string text = line.ToString();
            int colon = NameEnd(text);
            return colon > 0 && text.Substring(0, colon).IndexOf("QUOTED-PRINTABLE", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Index of the colon that ends the name and parameters (colons inside quoted parameter values do not count).</summary>
        static int NameEnd(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    quoted = !quoted;
                else if (line[i] == ':' && !quoted)
                    return i;
            }
            return -1;
        }

        static Property ParseLine(string line)
        {
            int colon = NameEnd(line);
            if (colon <= 0)
                return null;
            string[] head = line.Substring(0, colon).Split(';');
            Property property = new Property { Value = line.Substring(colon + 1) };
            string name = head[0].Trim();
            int dot = name.LastIndexOf('.');                         // group prefix, e.g. "item1.TEL"
            property.Name = (dot >= 0 ? name.Substring(dot + 1) : name).ToUpperInvariant();

            for (int i = 1; i < head.Length; i++)
            {
                string parameter = head[i].Trim();
                int equals = parameter.IndexOf('=');
                string key = equals < 0 ? "TYPE" : parameter.Substring(0, equals).Trim().ToUpperInvariant();
                string value = equals < 0 ? parameter : parameter.Substring(equals + 1).Trim().Trim('"');
                if (equals < 0 && (value.Equals("QUOTED-PRINTABLE", StringComparison.OrdinalIgnoreCase) || value.Equals("BASE64", StringComparison.OrdinalIgnoreCase)))
                    key = "ENCODING";
                switch (key)
                {
                    case "TYPE":
                        foreach (string type in value.Split(','))
                            if (type.Trim().Length > 0)
                                property.Types.Add(type.Trim().ToUpperInvariant());
                        break;
                    case "ENCODING":
                        property.Encoding = value.ToUpperInvariant();
                        break;
                    case "CHARSET":
                        property.Charset = value;
                        break;
                }
            }

            if (property.Encoding == "QUOTED-PRINTABLE")
                property.Value = DecodeQuotedPrintable(property.Value, property.Charset);
            return property;
        }

        static string DecodeQuotedPrintable(string value, string charset)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '=' && i + 2 < value.Length && IsHex(value[i + 1]) && IsHex(value[i + 2]))
                {
                    bytes.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else if (c < 256)
                    bytes.Add((byte)c);
                else
                    bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
            }
            return GetEncoding(charset, bytes.ToArray()).GetString(bytes.ToArray());
        }

        static bool IsHex(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
        }

        /// <summary>The named charset; without one, UTF-8 when the bytes are valid UTF-8, else Windows-1252.</summary>
        static Encoding GetEncoding(string charset, byte[] bytes)
        {
            try
            {
                if (!string.IsNullOrEmpty(charset))
                    return Encoding.GetEncoding(charset);
                new UTF8Encoding(false, true).GetString(bytes);
                return Encoding.UTF8;
            }
            catch (Exception)
            {
                try { return Encoding.GetEncoding(1252); }
                catch (Exception) { return Encoding.GetEncoding(28591); }
            }
        }

        void Apply(Property property, bool v21)
        {
            string value = property.Value;
            List<string> types = property.Types;
            switch (property.Name)
            {
                case "N":
                    string[] names = Components(value, v21);
                    FamilyName = Component(names, 0);
                    GivenName = Component(names, 1);
                    break;
                case "FN":
                    FormattedName = Text(value, v21);
                    break;
                case "ORG":
                    Organization = Component(Components(value, v21), 0);
                    break;
                case "TITLE":
                    Title = Text(value, v21);
                    break;
                case "ROLE":
                    Role = Text(value, v21);
                    break;
                case "NOTE":
                    Note = Text(value, v21);
                    break;
                case "SOURCE":
                    Source = Text(value, v21);
                    break;
                case "EMAIL":
                    EmailAddresses.Add(new vCardEmailAddress(Text(value, v21).Trim()));
                    break;
                case "TEL":
                    vCardPhone phone = new vCardPhone { FullNumber = Text(value, v21).Trim() };
                    foreach (string type in types)
                        phone.PhoneType |= PhoneTypeOf(type);
                    Phones.Add(phone);
                    break;
                case "ADR":
                    string[] parts = Components(value, v21);
                    DeliveryAddresses.Add(new vCardDeliveryAddress
                    {
                        AddressType = types.Contains("HOME") ? vCardDeliveryAddressTypes.Home
                            : types.Contains("WORK") ? vCardDeliveryAddressTypes.Work
                            : vCardDeliveryAddressTypes.Default,
                        PostOfficeBox = Component(parts, 0),
                        ExtendedAddress = Component(parts, 1),
                        Street = Component(parts, 2),
                        City = Component(parts, 3),
                        Region = Component(parts, 4),
                        PostalCode = Component(parts, 5),
                        Country = Component(parts, 6),
                    });
                    break;
                case "URL":
                    Websites.Add(new vCardWebsite
                    {
                        Url = Text(value, v21).Trim(),
                        WebsiteType = types.Contains("HOME") ? vCardWebsiteTypes.Personal
                            : types.Contains("WORK") ? vCardWebsiteTypes.Work
                            : vCardWebsiteTypes.Default,
                    });
                    break;
                default:
                    if (property.Name.StartsWith("X-", StringComparison.Ordinal))
                        ExtendedTypes.Add(new vCardExtendedType(property.Name, Text(value, v21)));
                    break;
            }
        }

        static vCardPhoneTypes PhoneTypeOf(string type)
        {
            switch (type)
            {
                case "BBS": return vCardPhoneTypes.BBS;
                case "CAR": return vCardPhoneTypes.Car;
                case "CELL": return vCardPhoneTypes.Cellular;
                case "FAX": return vCardPhoneTypes.Fax;
                case "HOME": return vCardPhoneTypes.Home;
                case "ISDN": return vCardPhoneTypes.ISDN;
                case "MSG": return vCardPhoneTypes.MessagingService;
                case "MODEM": return vCardPhoneTypes.Modem;
                case "PAGER": return vCardPhoneTypes.Pager;
                case "PREF": return vCardPhoneTypes.Preferred;
                case "VOICE": return vCardPhoneTypes.Voice;
                case "WORK": return vCardPhoneTypes.Work;
                default: return 0;
            }
        }

        static string Component(string[] components, int index)
        {
            return index < components.Length ? components[index] : null;
        }

        /// <summary>Splits a structured value at the unescaped semicolons and unescapes each component.</summary>
        static string[] Components(string value, bool v21)
        {
            List<string> components = new List<string>();
            StringBuilder current = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    current.Append(value[i]).Append(value[++i]);
                }
                else if (value[i] == ';')
                {
                    components.Add(Text(current.ToString(), v21));
                    current.Length = 0;
                }
                else
                    current.Append(value[i]);
            }
            components.Add(Text(current.ToString(), v21));
            return components.ToArray();
        }

        /// <summary>Undoes the escapes of a text value: vCard 3.0 \\ \n \, \; \: ; vCard 2.1 only \;.</summary>
        static string Text(string value, bool v21)
        {
            if (value.IndexOf('\\') < 0)
                return value;
            StringBuilder text = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char next = i + 1 < value.Length ? value[i + 1] : '\0';
                if (value[i] == '\\' && next == ';')
                    text.Append(value[++i]);
                else if (value[i] == '\\' && !v21 && (next == '\\' || next == ',' || next == ':'))
                    text.Append(value[++i]);
                else if (value[i] == '\\' && !v21 && (next == 'n' || next == 'N'))
                {
                    text.Append("\r\n");
                    i++;
                }
                else
                    text.Append(value[i]);
            }
            return text.ToString();
        }

        #endregion
    }
}
