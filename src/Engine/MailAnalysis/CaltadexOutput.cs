using System;

namespace RenmeRa.Engine.MailAnalysis
{
    /// <summary>
    /// The analysis server's JSON answer for one mail. The member names are the JSON field names.
    /// </summary>
    internal class CaltadexOutput
    {
        /// <summary>The sender's signature as vCard text; null or empty when none was found.</summary>
        public string signature { get; set; }

        /// <summary>The signature as it appears in the mail, lines separated by '\n'.</summary>
        public string signatureSnippet { get; set; }

        /// <summary>Dates found in the mail, as iCalendar text.</summary>
        public string associatedDates { get; set; }

        public override string ToString()
        {
            return string.Format("{{signature={0}, signatureSnippet={1}, associatedDates={2}}}",
                                 signature, signatureSnippet, associatedDates);
        }
    }
}
