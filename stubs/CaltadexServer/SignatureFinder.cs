// Stand-in for the vendor's (Caltadex) signature analysis, written from what RenmeRa expects back:
// finds the signature block at the end of a mail (after a "--" line or a closing greeting) and
// writes it as vCard 2.1 text (N, FN, ROLE, ORG, TEL, ADR, EMAIL, URL, SOURCE:CALTADEX).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace CaltadexServer
{
    public class Signature
    {
        public string Name;
        public string VCard = string.Empty;
        public string Snippet = string.Empty;
    }

    public static class SignatureFinder
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        static readonly Regex HtmlHint = new Regex(@"<(html|body|br|p|div|span|table|font)\b", I);
        static readonly Regex QuoteStart = new Regex(@"^(>|-{2,}\s*Original Message|_{8,}|On .+wrote:|Le .+a écrit\s*:|Am .+schrieb)", I);
        static readonly Regex HeaderLine = new Regex(@"^(From|De|Von)\s*:\s", I);
        static readonly Regex Closing = new Regex(@"^(best|kind|warm|warmest|many thanks|thanks|thank you|cheers|regards|sincerely|yours|all the best|cordialement|bien cordialement|bien à vous|salutations|meilleures salutations|mit freundlichen grüßen|mit freundlichen grüssen|freundliche grüße|freundliche grüsse|viele grüße|viele grüsse|beste grüße|beste grüsse|saludos|cordiali saluti)\b[^@\d]{0,30}$", I);
        static readonly Regex NameLine = new Regex(@"^(?:(?:Dr|Mr|Mrs|Ms|Prof)\.?\s+)?\p{Lu}[\p{L}'.\-]*(?:\s+\p{Lu}[\p{L}'.\-]*){1,3}$");
        static readonly Regex Email = new Regex(@"[\w.+\-]+@[\w\-]+(?:\.[\w\-]+)+", I);
        static readonly Regex Url = new Regex(@"\b(?:https?://|www\.)[^\s<>|,;]+", I);
        static readonly Regex Label = new Regex(@"^(?<label>[\p{L}\-. ]{1,12}?)\s*[:.]\s*(?<rest>.+)$", I);
        static readonly Regex Phone = new Regex(@"^\+?[\d\s().\-/]{6,}$");
        static readonly Regex MobileLabel = new Regex(@"^(m|mob|mobile|cell|cellular|gsm|natel|portable|handy)$", I);
        static readonly Regex FaxLabel = new Regex(@"^(f|fax|telefax)$", I);
        static readonly Regex PhoneLabel = new Regex(@"^(t|p|tel|tél|tel\.|phone|telephone|téléphone|office|direct|dir|d|switchboard|main|work)$", I);
        static readonly Regex Street = new Regex(@"(^\d+[a-z]?,?\s+\p{L}|\b\p{L}*(strasse|straße|street|st\.|road|rd\.|avenue|ave\.?|boulevard|blvd\.?|lane|way|drive|place|square|rue|allée|allee|weg|gasse|platz|chemin|via|calle)\b.*\d*)", I);
        static readonly Regex PostCity = new Regex(@"^(?:(?<country>[A-Z]{1,2})-)?(?<postal>\d{4,5}|[A-Z]{1,2}\d[A-Z\d]? ?\d[A-Z]{2})\s+(?<city>\p{L}[\p{L} .\-]*)$");
        static readonly Regex CityPost = new Regex(@"^(?<city>\p{L}[\p{L} .\-]*?),?\s+(?:(?<region>[A-Z]{2})\s+)?(?<postal>\d{4,5}(?:-\d{4})?)$");
        static readonly Regex Country = new Regex(@"^(switzerland|schweiz|suisse|france|germany|deutschland|austria|österreich|italy|italia|spain|españa|belgium|belgique|netherlands|luxembourg|uk|united kingdom|england|ireland|usa|u\.s\.a\.|united states|canada|australia|sweden|norway|denmark|finland|poland|portugal)$", I);
        static readonly Regex TitleWords = new Regex(@"\b(manager|director|directeur|directrice|ceo|cto|cfo|coo|cio|vp|vice|president|head|chief|officer|engineer|ingénieur|developer|consultant|partner|founder|co-founder|owner|assistant|analyst|lead|leader|sales|marketing|associate|specialist|architect|administrator|coordinator|advisor|adviser|representative|secretary|accountant|attorney|lawyer|designer|professor|researcher|chef|responsable|gérant|geschäftsführer|leiter|berater)\b", I);
        static readonly Regex CompanyWords = new Regex(@"\b(inc|ltd|llc|llp|gmbh|ag|sa|sarl|sas|srl|bv|nv|plc|corp|corporation|company|co\.|group|holding|limited|ab|oy|as)\b\.?", I);

        /// <summary>Finds the signature in a mail body (HTML or plain text); empty when there is none.</summary>
        public static Signature Find(string content, string senderName)
        {
            var result = new Signature();
            List<string> block = SignatureBlock(ToLines(content ?? string.Empty));
            if (block == null)
                return result;

            int nameIndex = -1;
            for (int i = 0; i < block.Count && i < 3 && nameIndex < 0; i++)
                if (!string.IsNullOrEmpty(senderName) && string.Equals(block[i], senderName.Trim(), StringComparison.OrdinalIgnoreCase))
                    nameIndex = i;
            for (int i = 0; i < block.Count && i < 3 && nameIndex < 0; i++)
                if (NameLine.IsMatch(block[i]) && !TitleWords.IsMatch(block[i]) && !CompanyWords.IsMatch(block[i]))
                    nameIndex = i;
            if (nameIndex < 0)
                return result;

            string name = block[nameIndex];
            var texts = new List<string>();
            var phones = new List<string>();
            var emails = new List<string>();
            var urls = new List<string>();
            var street = new List<string>();
            string city = null, region = null, postal = null, country = null;
            bool inAddress = false;

            foreach (string line in block.Skip(nameIndex + 1))
            {
                foreach (string piece in line.Split('|', '•', '·', '\t'))
                {
                    string segment = piece.Trim();
                    if (segment.Length == 0)
                        continue;
                    string label = null, rest = segment;
                    Match lm = Label.Match(segment);
                    if (lm.Success && !Url.IsMatch(lm.Groups["label"].Value + ":"))
                    {
                        label = lm.Groups["label"].Value.Trim();
                        rest = lm.Groups["rest"].Value.Trim();
                    }
                    Match m;
                    if ((m = Email.Match(segment)).Success)
                    {
                        emails.Add(m.Value);
                    }
                    else if ((m = Url.Match(segment)).Success)
                    {
                        urls.Add(m.Value.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "http://" + m.Value : m.Value);
                    }
                    else if (Phone.IsMatch(rest) && rest.Count(char.IsDigit) >= 6 && (label == null || PhoneLabel.IsMatch(label) || MobileLabel.IsMatch(label) || FaxLabel.IsMatch(label)))
                    {
                        string type = label != null && MobileLabel.IsMatch(label) ? "CELL"
                                    : label != null && FaxLabel.IsMatch(label) ? "WORK;FAX" : "WORK;VOICE";
                        phones.Add("TEL;" + type + ":" + Regex.Replace(rest, @"\s+", " "));
                    }
                    else if ((m = PostCity.Match(segment)).Success)
                    {
                        postal = m.Groups["postal"].Value; city = m.Groups["city"].Value.Trim(); inAddress = true;
                    }
                    else if ((m = CityPost.Match(segment)).Success)
                    {
                        postal = m.Groups["postal"].Value; city = m.Groups["city"].Value.Trim();
                        region = m.Groups["region"].Success ? m.Groups["region"].Value : null; inAddress = true;
                    }
                    else if (Country.IsMatch(segment) && (inAddress || street.Count > 0))
                    {
                        country = segment;
                    }
                    else if (Street.IsMatch(segment) && segment.Any(char.IsDigit) && city == null)
                    {
                        // "Bahnhofstrasse 1, 8001 Zurich" on one line
                        int comma = segment.LastIndexOf(',');
                        Match tail = comma > 0 ? PostCity.Match(segment.Substring(comma + 1).Trim()) : Match.Empty;
                        if (tail.Success)
                        {
                            street.Add(segment.Substring(0, comma).Trim());
                            postal = tail.Groups["postal"].Value; city = tail.Groups["city"].Value.Trim(); inAddress = true;
                        }
                        else
                            street.Add(segment);
                    }
                    else
                    {
                        texts.Add(segment);
                    }
                }
            }

            string title = null, company = null;
            foreach (string text in texts)
            {
                Match split = Regex.Match(text, @"^(?<a>.+?)(?:,| at | chez | bei | - | – )(?<b>.+)$");
                if (split.Success && TitleWords.IsMatch(split.Groups["a"].Value) && title == null && company == null)
                {
                    title = split.Groups["a"].Value.Trim();
                    company = split.Groups["b"].Value.Trim();
                }
                else if (TitleWords.IsMatch(text) && !CompanyWords.IsMatch(text) && title == null)
                    title = text;
                else if (company == null)
                    company = text;
                else if (title == null)
                    title = text;
            }

            bool hasAddress = street.Count > 0 || city != null;
            if (phones.Count == 0 && emails.Count == 0 && urls.Count == 0 && !hasAddress && company == null)
                return result;

            string[] tokens = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                  .Where(t => !Regex.IsMatch(t, @"^(Dr|Mr|Mrs|Ms|Prof)\.?$")).ToArray();
            string family = tokens[tokens.Length - 1];
            string given = string.Join(" ", tokens.Take(tokens.Length - 1));

            var vcard = new StringBuilder();
            Action<string> add = l => vcard.Append(l).Append("\r\n");
            add("BEGIN:VCARD");
            add("VERSION:2.1");
            add("N:" + Escape(family) + ";" + Escape(given));
            add("FN:" + Escape(string.Join(" ", tokens)));
            if (title != null) add("ROLE:" + Escape(title));
            if (company != null) add("ORG:" + Escape(company));
            phones.ForEach(add);
            if (hasAddress)
                add("ADR;WORK:;;" + Escape(string.Join(", ", street)) + ";" + Escape(city) + ";" + Escape(region) + ";" + Escape(postal) + ";" + Escape(country));
            emails.Distinct().ToList().ForEach(e => add("EMAIL;INTERNET:" + e));
            urls.Distinct().ToList().ForEach(u => add("URL;WORK:" + u));
            add("SOURCE:CALTADEX");
            add("END:VCARD");

            result.Name = string.Join(" ", tokens);
            result.VCard = vcard.ToString();
            result.Snippet = string.Join("\n", block.Skip(nameIndex));
            return result;
        }

        /// <summary>The display name of a "Name &lt;address&gt;" sender, or null.</summary>
        public static string SenderName(string from)
        {
            if (string.IsNullOrEmpty(from)) return null;
            int lt = from.IndexOfAny(new[] { '<', '(' });
            string name = (lt > 0 ? from.Substring(0, lt) : from).Trim().Trim('"', '\'');
            return name.Length == 0 || name.Contains("@") ? null : name;
        }

        static string Escape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;");
        }

        static List<string> ToLines(string content)
        {
            if (HtmlHint.IsMatch(content))
            {
                content = Regex.Replace(content, @"<(style|script|head|title)\b[^>]*>.*?</\1\s*>", "", I | RegexOptions.Singleline);
                content = Regex.Replace(content, @"<br\s*/?>|</(p|div|tr|li|h\d|table|blockquote)\s*>", "\n", I);
                content = Regex.Replace(content, @"<[^>]*>", "", RegexOptions.Singleline);
                content = WebUtility.HtmlDecode(content);
            }
            content = content.Replace('\u00a0', ' ');
            return content.Split('\n').Select(l => l.Trim()).ToList();
        }

        /// <summary>
        /// The non-empty lines after the last "--" line or closing greeting of the mail's own text
        /// (quoted replies cut off); without either, the last paragraph. Null when there is none.
        /// </summary>
        static List<string> SignatureBlock(List<string> lines)
        {
            int end = lines.Count;
            for (int i = 0; i < lines.Count; i++)
                if (QuoteStart.IsMatch(lines[i]) || (i > 0 && HeaderLine.IsMatch(lines[i]) && lines[i - 1].Length == 0 && lines.Take(i).Any(l => l.Length > 0)))
                {
                    end = i;
                    break;
                }
            int start = -1;
            for (int i = end - 1; i >= 0 && start < 0; i--)
                if (lines[i] == "--" || lines[i] == "-- ")
                    start = i + 1;
            for (int i = end - 1; i >= 0 && start < 0; i--)
                if (Closing.IsMatch(lines[i]))
                    start = i + 1;
            if (start < 0)
            {
                int last = end - 1;
                while (last >= 0 && lines[last].Length == 0) last--;
                start = last;
                while (start > 0 && lines[start - 1].Length > 0) start--;
                if (start <= 0) return null;
            }
            List<string> block = lines.Skip(start).Take(end - start).Where(l => l.Length > 0).Take(15).ToList();
            return block.Count < 2 ? null : block;
        }
    }
}
