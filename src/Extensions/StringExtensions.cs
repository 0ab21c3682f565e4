using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RenmeRa.CoreUtil.Trace;
using Thought.vCards;

namespace RenmeRa.Extensions
{
    /// <summary>
    /// String helpers. All of them accept a null string.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The server's placeholder for a name part it could not find.
        /// </summary>
        private const string UnknownPlaceholder = "_Unknown_";

        /// <summary>
        /// What Outlook writes in an address part that has no value.
        /// </summary>
        private const string NotSpecified = "not specified";

        private static readonly Regex EmailAddressRegex = new Regex(
            @"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?$",
            RegexOptions.Compiled);

        private static readonly Regex WhiteSpaceRegex = new Regex(@"\s+", RegexOptions.Compiled);

        /// <summary>
        /// The last <paramref name="length"/> characters, or the whole string when it is shorter.
        /// </summary>
        public static string Right(this string s, int length)
        {
            if (s == null || s.Length <= length)
            {
                return s;
            }
            return s.Substring(s.Length - Math.Max(length, 0));
        }

        /// <summary>
        /// The first <paramref name="length"/> characters, or the whole string when it is shorter.
        /// </summary>
        public static string Left(this string s, int length)
        {
            if (s == null || s.Length <= length)
            {
                return s;
            }
            return s.Substring(0, Math.Max(length, 0));
        }

        /// <summary>
        /// Reads the text as a vCard; null when the text is empty or cannot be read.
        /// </summary>
        public static vCard ToVCard(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                using (var reader = new StringReader(text))
                {
                    return new vCard(reader);
                }
            }
            catch (Exception ex)
            {
                TraceUtil.TraceWarning("Cannot read the vCard: {0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Escapes text for an RTF body: backslash and braces are escaped, characters above 127
        /// become \uN? and control characters (such as a stray '\r') are dropped.
        /// </summary>
        public static string RtfEncode(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            var builder = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    builder.Append('\\').Append(c);
                }
                else if (c == '\t')
                {
                    builder.Append(@"\tab ");
                }
                else if (c < 32)
                {
                    // Line breaks are the caller's \par; other control characters have no text.
                }
                else if (c > 127)
                {
                    builder.Append(@"\u").Append((int)(short)c).Append('?');
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// True for null, blank, and the server's "_Unknown_" placeholder (in any case).
        /// </summary>
        public static bool IsNullOrEmptyOrUnknown(this string s)
        {
            return string.IsNullOrWhiteSpace(s)
                   || string.Equals(s.Trim(), UnknownPlaceholder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Doubles single quotes, for a string literal inside a Find (SQL) filter.
        /// </summary>
        public static string ProtectQuotes(this string s)
        {
            return s == null ? null : s.Replace("'", "''");
        }

        /// <summary>
        /// True when the string is one e-mail address (local@domain.tld).
        /// </summary>
        public static bool IsEmailAddress(this string s)
        {
            return !string.IsNullOrEmpty(s) && EmailAddressRegex.IsMatch(s);
        }

        /// <summary>
        /// An address part made comparable: null and "not specified" give "", runs of white
        /// space (line breaks included) become one space, and the ends are trimmed.
        /// </summary>
        public static string NeutralizedPostalAddressItem(this string s)
        {
            if (s.IsUnspecifiedPostalAddressItem())
            {
                return string.Empty;
            }
            return WhiteSpaceRegex.Replace(s, " ").Trim();
        }

        /// <summary>
        /// True for a missing address part: null, blank, or "not specified" (in any case).
        /// </summary>
        public static bool IsUnspecifiedPostalAddressItem(this string s)
        {
            return string.IsNullOrWhiteSpace(s)
                   || string.Equals(s.Trim(), NotSpecified, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The enum value named exactly by the string, or null when the string names none (a
        /// number is not a name).
        /// </summary>
        public static T? Parse<T>(this string s) where T : struct
        {
            T value;
            s = s == null ? null : s.Trim();
            if (string.IsNullOrEmpty(s) || !(char.IsLetter(s[0]) || s[0] == '_')
                || !Enum.TryParse(s, false, out value) || !Enum.IsDefined(typeof(T), value))
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// The string's UTF-8 bytes, gzip-compressed.
        /// </summary>
        public static byte[] Zip(this string s)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s ?? string.Empty);
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return output.ToArray();
            }
        }

        public static bool EqualsIgnoreCase(this string s, string other)
        {
            return string.Equals(s, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Percent-encodes the string for a URL query value.
        /// </summary>
        public static string UrlEncode(this string s)
        {
            return string.IsNullOrEmpty(s) ? string.Empty : Uri.EscapeDataString(s);
        }

        /// <summary>
        /// Puts the current local time (_yyyyMMdd_HHmmss) before the file name's extension:
        /// "a@b.com.fbe" gives "a@b.com_20240131_142500.fbe".
        /// </summary>
        public static string AppendTimeStamp(this string fileName)
        {
            string timeStamp = DateTime.Now.ToString("_yyyyMMdd_HHmmss");
            if (string.IsNullOrEmpty(fileName))
            {
                return timeStamp.Substring(1);
            }
            string extension = Path.GetExtension(fileName);
            return fileName.Substring(0, fileName.Length - extension.Length) + timeStamp + extension;
        }

        /// <summary>
        /// The string shortened in its middle with "..." until it fits in <paramref name="width"/>
        /// pixels when drawn with <paramref name="font"/>; unchanged when it already fits.
        /// </summary>
        public static string GetCompactedString(this string s, Font font, int width)
        {
            if (string.IsNullOrEmpty(s) || font == null || TextRenderer.MeasureText(s, font).Width <= width)
            {
                return s;
            }
            const string ellipsis = "...";
            int keep = s.Length - 1;
            while (keep > 0)
            {
                int head = keep / 2;
                string candidate = s.Substring(0, head) + ellipsis + s.Substring(s.Length - (keep - head));
                if (TextRenderer.MeasureText(candidate, font).Width <= width)
                {
                    return candidate;
                }
                keep--;
            }
            return ellipsis;
        }

        public static bool StartsWithAny(this string s, string[] starts)
        {
            return s != null && starts != null && starts.Any(start => !string.IsNullOrEmpty(start) && s.StartsWith(start, StringComparison.Ordinal));
        }

        public static bool ContainsAny(this string s, string[] parts)
        {
            return s != null && parts != null && parts.Any(part => !string.IsNullOrEmpty(part) && s.IndexOf(part, StringComparison.Ordinal) >= 0);
        }
    }
}
