// Replaces Thought.vCards (stand-in written from what RenmeRa calls): writes a card as vCard 3.0 text
// (TYPE= parameters, backslash escapes, lines folded at 75 characters) that vCard(TextReader) reads back the same.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Thought.vCards
{
    /// <summary>
    /// Writes a card as vCard 3.0 text in a fixed order: name, FN, ORG, TITLE, ROLE, phones,
    /// addresses, e-mail, web sites, note, source, then X- properties. Each value is escaped and
    /// the type enums become TYPE parameters again. N carries only the family and given names, and
    /// e-mail is always tagged TYPE=INTERNET. Long lines fold at 75 characters, one fewer where
    /// that would split a surrogate pair.
    /// </summary>
    public class vCardStandardWriter
    {
        public void Write(vCard card, TextWriter output)
        {
            if (card == null)
                throw new ArgumentNullException("card");
            if (output == null)
                throw new ArgumentNullException("output");

            WriteLine(output, "BEGIN:VCARD");
            WriteLine(output, "VERSION:3.0");
            if (card.FamilyName != null || card.GivenName != null)
                WriteLine(output, "N:" + Escape(card.FamilyName) + ";" + Escape(card.GivenName) + ";;;");
            WriteText(output, "FN", card.FormattedName);
            WriteText(output, "ORG", card.Organization);
            WriteText(output, "TITLE", card.Title);
            WriteText(output, "ROLE", card.Role);

            foreach (vCardPhone phone in card.Phones)
                WriteLine(output, "TEL" + TypeParameter(PhoneTypeNames(phone.PhoneType)) + ":" + Escape(phone.FullNumber));

            foreach (vCardDeliveryAddress address in card.DeliveryAddresses)
            {
                string type = address.AddressType == vCardDeliveryAddressTypes.Home ? "HOME"
                    : address.AddressType == vCardDeliveryAddressTypes.Work ? "WORK" : null;
                WriteLine(output, "ADR" + TypeParameter(type) + ":" + string.Join(";", new[] {
                    Escape(address.PostOfficeBox), Escape(address.ExtendedAddress), Escape(address.Street),
                    Escape(address.City), Escape(address.Region), Escape(address.PostalCode), Escape(address.Country) }));
            }

            foreach (vCardEmailAddress email in card.EmailAddresses)
                WriteLine(output, "EMAIL;TYPE=INTERNET:" + Escape(email.Address));

            foreach (vCardWebsite website in card.Websites)
            {
                string type = website.WebsiteType == vCardWebsiteTypes.Personal ? "HOME"
                    : website.WebsiteType == vCardWebsiteTypes.Work ? "WORK" : null;
                WriteLine(output, "URL" + TypeParameter(type) + ":" + Escape(website.Url));
            }

            WriteText(output, "NOTE", card.Note);
            WriteText(output, "SOURCE", card.Source);

            foreach (vCardExtendedType extended in card.ExtendedTypes)
                if (!string.IsNullOrEmpty(extended.Name))
                    WriteLine(output, extended.Name + ":" + Escape(extended.Value));

            WriteLine(output, "END:VCARD");
        }

        static IEnumerable<string> PhoneTypeNames(vCardPhoneTypes types)
        {
            string[] names = { "BBS", "CAR", "CELL", "FAX", "HOME", "ISDN", "MSG", "MODEM", "PAGER", "PREF", "VOICE", "WORK" };
            vCardPhoneTypes[] flags = {
                vCardPhoneTypes.BBS, vCardPhoneTypes.Car, vCardPhoneTypes.Cellular, vCardPhoneTypes.Fax,
                vCardPhoneTypes.Home, vCardPhoneTypes.ISDN, vCardPhoneTypes.MessagingService, vCardPhoneTypes.Modem,
                vCardPhoneTypes.Pager, vCardPhoneTypes.Preferred, vCardPhoneTypes.Voice, vCardPhoneTypes.Work };
            for (int i = 0; i < flags.Length; i++)
                if ((types & flags[i]) != 0)
                    yield return names[i];
        }

        static string TypeParameter(IEnumerable<string> types)
        {
            string joined = string.Join(",", new List<string>(types).ToArray());
            return joined.Length == 0 ? "" : ";TYPE=" + joined;
        }

        static string TypeParameter(string type)
        {
            return type == null ? "" : ";TYPE=" + type;
        }

        static void WriteText(TextWriter output, string name, string value)
        {
            if (value != null)
                WriteLine(output, name + ":" + Escape(value));
        }

        /// <summary>Escapes backslashes, commas, semicolons and line breaks (vCard 3.0 text).</summary>
        static string Escape(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            return value.Replace("\\", "\\\\").Replace(",", "\\,").Replace(";", "\\;")
                .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        /// <summary>Writes a content line folded at 75 characters (CRLF and a space before each continuation).</summary>
        static void WriteLine(TextWriter output, string line)
        {
            const int width = 75;
            int start = 0;
            while (line.Length - start > width)
            {
                int length = width;
                if (char.IsHighSurrogate(line[start + length - 1]))
                    length--;
                output.Write(line.Substring(start, length));
                output.Write("\r\n ");
                start += length;
            }
            output.Write(line.Substring(start));
            output.Write("\r\n");
        }
    }
}
