/*
 * Runs the contact merge rules end to end, one server reply at a time. Send delivers a mail from a
 * sender unique to the test and pulls that mail's item from the analyzer's input queue. It then
 * hands a JSON reply that wraps a vCard to the engine's non-public ProcessServerResponseForMail
 * through the fixture's reflection helper. Contact reads a snapshot of the target folder and picks
 * the contact whose first email is that sender, so each later Process in a test merges into the
 * contact the first one created. Dispose removes every contact carrying the test's id, so tests
 * sharing the folder do not see each other's contacts.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Outlook.Mapi;
using Newtonsoft.Json;
using Redemption;
using RenmeRa.Engine.ContactMerging;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Extensions;
using RenmeRa.Properties;
using Thought.vCards;
using Xunit;

namespace RenmeRa.Tests
{
    /// <summary>The merge rules, each through MailAnalyzerEngine.ProcessServerResponseForMail: a mail of the sender is
    /// delivered and taken from the analyzer's queue, the server's reply carries the vCard, the contact is found or
    /// created by ContactRetriever in the target folder and merged by ContactMerger.</summary>
    [Collection("Addin")]
    public class MergeRuleTests : IDisposable
    {
        readonly AddinFixture _f;
        /// <summary>
        /// The first six hex digits of a new GUID ("N" format has no dashes). The id goes into the
        /// sender address and the family name, which is how Contact and Dispose find this test's
        /// contacts among the others.
        /// </summary>
        readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 6);
        /// <summary>
        /// Starting with the analyzer off leaves delivered mails in its input queue, so Send can
        /// take the wanted item itself and process it on the test's thread.
        /// </summary>
        public MergeRuleTests(AddinFixture f) { _f = f; f.StartBehindLicence(startAnalyzer: false); }

        /// <summary>Deletes this test's contacts, so the target folder holds only the others' (MailJobTests counts them).</summary>
        public void Dispose()
        {
            // The match is on Email1Address joined with FullName, with a missing address read as
            // empty. This catches both the contacts the merge created for the sender and the two
            // named contacts the ambiguity test adds, whose full names hold the id. Deletion goes
            // through the Redemption session by entry id.
            foreach (var m in _f.Profile.Snapshot(Folder.Messages).Where(m => ((m.GetString("Email1Address") ?? "") + m.GetString("FullName")).Contains(_id)))
                _f.Addin.RdoSession.GetMessageFromID(m.Id).Delete();
        }

        /// <summary>
        /// The id makes the address unique to the test, so Contact can select on it alone.
        /// </summary>
        string Sender => "jd" + _id + "@acme.example";
        /// <summary>
        /// A vCard N line: family name "Doe" plus the id, given name John. Only the first Process
        /// of a test passes it, because later replies merge into the contact already found by the
        /// sender address.
        /// </summary>
        string Name => "N:Doe" + _id + ";John";
        /// <summary>
        /// The engine is read from a non-public field of the add-in's mail analyzer.
        /// </summary>
        object Engine => AddinFixture.Field(_f.Addin.MailAnalyzer, "_analyzerEngine");
        FolderRecord Folder => _f.Profile.FindFolderByPath(Settings.Default.TargetContactFolderPath);
        /// <summary>
        /// Lines are joined with CRLF between a version 3.0 header and a SOURCE line before
        /// END:VCARD. For example, Card(new[] { "TEL:1" }) yields five CRLF-terminated lines.
        /// </summary>
        static string Card(string[] lines) => "BEGIN:VCARD\r\nVERSION:3.0\r\n" + string.Join("\r\n", lines) + "\r\nSOURCE:CALTADEX\r\nEND:VCARD\r\n";
        /// <summary>
        /// The card travels in the "signature" field of a JSON object, beside a fixed snippet. This
        /// same string is what GetResponseVCard receives in Parse.
        /// </summary>
        static string Reply(string[] lines) => JsonConvert.SerializeObject(new { signature = Card(lines), signatureSnippet = "John Doe\nACME" });

        /// <summary>Delivers a mail of the sender, takes it from the queue and processes the server's reply.</summary>
        MessageRecord Process(params string[] lines) { Send(lines); return Contact(); }

        MessageRecord Send(params string[] lines)
        {
            var mail = _f.Deliver("John Doe <" + Sender + ">", "Hi", "Hello");
            var queue = (BlockingCollection<MailAnalysisInputItem>)AddinFixture.Field(_f.Addin.MailAnalyzer, "_input");
            // Taking before the item exists would block, so the test first waits until this mail's
            // item is queued.
            _f.WaitFor(() => queue.Any(i => i.EntryId == mail.Id));
            MailAnalysisInputItem item;
            // Items queued ahead of this mail, for example from other deliveries, are taken and
            // dropped until the one with the mail's entry id comes out.
            do item = queue.Take(); while (item.EntryId != mail.Id);
            // The engine gets the session, the queue item and the reply, as it would after asking
            // the server about the mail.
            AddinFixture.Call(Engine, "ProcessServerResponseForMail", _f.Addin.RdoSession, item, Reply(lines));
            // The mail is returned so a test can check what processing wrote on it.
            return mail;
        }

        /// <summary>
        /// SingleOrDefault gives null when no contact has the sender as first email and throws when
        /// two do. The ambiguity test therefore calls Send, not Process.
        /// </summary>
        MessageRecord Contact() => _f.Profile.Snapshot(Folder.Messages).SingleOrDefault(m => m.GetString("Email1Address") == Sender);

        /// <summary>
        /// Null when the contact has no user property of that name.
        /// </summary>
        static object User(MessageRecord contact, string name) => contact.FindUserProperty(name)?.Value;

        vCard Parse(params string[] lines)
        {
            // The third slot is passed as null and filled or read by the method. The "id" string
            // is passed as given.
            var args = new object[] { Reply(lines), "id", null };
            // The reply is parsed into a vCard without delivering a mail or touching a contact.
            return (vCard)Engine.GetType().GetMethod("GetResponseVCard", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Engine, args);
        }

        [Fact]
        public void ANameAndAnEmailAloneCreateNoContactButTheMailIsMarkedAnalyzed()
        {
            // A reply with only a name and the sender's own address brings nothing to store.
            var mail = Send(Name, "EMAIL:" + Sender);
            // No contact is created for it.
            Assert.Null(Contact());
            // The mail still gets the analyzed marker, so it is treated as done.
            Assert.NotNull(mail.FindUserProperty(MailItemExtensions.CynevanMailPropertyAnalyzed));
        }

        [Fact]
        public void TheLoggedEventKeepsTheContactAsOutlooksVCardAndReadsItBack()
        {
            Process(Name, "TEL;TYPE=WORK:+1 212 555 0100", "ADR;TYPE=WORK:;;1 Main St;Springfield;;;", "EMAIL:a" + _id + "@acme.example");
            // The single non-ambiguity event logged for this sender carries the card as it was
            // kept.
            var logEvent = _f.Addin.EventLogger.Events.Single(e => !e.IsAmbiguity && e.SenderAddress == Sender);
            var card = logEvent.VCard;
            Assert.Equal(new[] { "Doe" + _id, "John" }, new[] { card.FamilyName, card.GivenName });
            // The sender comes first, though the card listed only the second address, so the event
            // puts the mail's sender ahead of the card's own addresses.
            Assert.Equal(new[] { Sender, "a" + _id + "@acme.example" }, logEvent.AddressesInVCard);
            Assert.Equal("+1 212 555 0100", card.Phones.Single(p => p.PhoneType.HasFlag(vCardPhoneTypes.Work)).FullNumber);
            Assert.Equal("1 Main St", card.DeliveryAddresses.Single(a => a.AddressType == vCardDeliveryAddressTypes.Work).Street);
        }

        [Fact]
        public void PhonesFillFreeSlotsOverflowToTheSecondSlotAndKeepExistingNumbers()
        {
            // The first reply creates the contact with one work number and one home number.
            Process(Name, "TEL;TYPE=WORK,VOICE:+1 212 555 0100", "TEL;TYPE=HOME:+1 212 555 0111");
            // The second reply brings a new work number, a cell number, a HOME,FAX number and a
            // new home number.
            var c = Process("TEL;TYPE=WORK:+1 212 555 0177", "TEL;TYPE=CELL:+1 917 555 0199", "TEL;TYPE=HOME,FAX:+1 212 555 0122", "TEL;TYPE=HOME:+1 212 555 0133");
            // Expected result: the existing work and home numbers stay in the first slots, 0177
            // overflows to Business2 and 0133 to Home2, and the cell number fills Mobile.
            Assert.Equal(new[] { "+1 212 555 0100", "+1 212 555 0177", "+1 917 555 0199", "+1 212 555 0111", "+1 212 555 0133" },
                new[] { "BusinessTelephoneNumber", "Business2TelephoneNumber", "MobileTelephoneNumber", "HomeTelephoneNumber", "Home2TelephoneNumber" }.Select(c.GetString));
            // The HOME,FAX number lands in none of the contact's string properties.
            Assert.DoesNotContain(c.Props.Values.OfType<string>(), v => v.Contains("555 0122"));
        }

        [Fact]
        public void TheSameNumberInAnotherFormatIsNotAddedAgain()
        {
            Process(Name, "TEL;TYPE=WORK:+41 44 668 18 00");
            // 0041-44-668-1800 is the same number as +41 44 668 18 00 in another notation.
            var c = Process("TEL;TYPE=WORK:0041-44-668-1800", "TEL;TYPE=CELL:+41 79 555 01 99");
            Assert.Equal("+41 44 668 18 00", c.GetString("BusinessTelephoneNumber"));
            // Business2 stays empty because the reformatted number counts as already present.
            Assert.Null(c.GetString("Business2TelephoneNumber"));
            // The cell number in the same reply is still added, so a duplicate drops only itself.
            Assert.Equal("+41 79 555 01 99", c.GetString("MobileTelephoneNumber"));
            c = Process("TEL;TYPE=HOME:044 668 18 00");   // nothing new: the contact is not edited
            // 044 668 18 00 is the national form of the stored business number, so no Home entry
            // is made.
            Assert.Null(c.GetString("HomeTelephoneNumber"));
        }

        [Fact]
        public void InternationalNumbersAreStoredNationallyWhenNotAllowedAndAnUnreadableOneIsKept()
        {
            // The setting is global and shared with other tests; the finally block sets it back to
            // true.
            Settings.Default.AllowInternationalPhoneNumbers = false;
            try
            {
                // The reply carries two international numbers that can be read, a too-short +41
                // number, a national number, and an over-long +41 number.
                var c = Process(Name, "TEL;TYPE=WORK:+41 44 668 18 00", "TEL;TYPE=CELL:+33612345678", "TEL;TYPE=PAGER:+41 12", "TEL;TYPE=CAR:044 668 18 01", "TEL;TYPE=HOME:+4112345678901234");
                Assert.NotNull(c);
                // +41 44 668 18 00 is rewritten in its national form 044 668 18 00.
                Assert.Equal("044 668 18 00", c.GetString("BusinessTelephoneNumber"));
                // A French mobile number is rewritten nationally as 06 12 34 56 78.
                Assert.Equal("06 12 34 56 78", c.GetString("MobileTelephoneNumber"));
                // A number too short to parse is stored exactly as given.
                Assert.Equal("+41 12", c.GetString("PagerNumber"));
                Assert.NotNull(c.GetString("CarTelephoneNumber"));
                // The over-long number cannot be converted either and is kept in its international
                // form.
                Assert.Equal("+4112345678901234", c.GetString("HomeTelephoneNumber"));
            }
            finally { Settings.Default.AllowInternationalPhoneNumbers = true; }
        }

        [Fact]
        public void EmailsFillFreeSlotsSenderFirstAndFullSlotsAreKept()
        {
            // The TEL line is included because a name and emails alone create no contact. The
            // card's email goes to Email2, since Email1 already holds the sender.
            var c = Process(Name, "TEL:+1 212 555 0100", "EMAIL:a" + _id + "@acme.example");
            Assert.Equal("a" + _id + "@acme.example", c.GetString("Email2Address"));
            // The sender in upper case is not added again, so the address match ignores case.
            c = Process("EMAIL:" + Sender.ToUpperInvariant(), "EMAIL:b" + _id + "@acme.example", "EMAIL:c" + _id + "@acme.example");
            // b fills the last free slot, Email3. c, which comes after it, has no slot left.
            Assert.Equal("b" + _id + "@acme.example", c.GetString("Email3Address"));
            // With all three slots full, d is dropped. The cell number in the same reply is still
            // merged.
            c = Process("EMAIL:" + Sender, "EMAIL:d" + _id + "@acme.example", "TEL;TYPE=CELL:+1 917 555 0199");
            Assert.Equal(new[] { Sender, "a" + _id + "@acme.example", "b" + _id + "@acme.example" },
                new[] { "Email1Address", "Email2Address", "Email3Address" }.Select(c.GetString));
            Assert.Equal("+1 917 555 0199", c.GetString("MobileTelephoneNumber"));
        }

        [Fact]
        public void AMoreCompleteAddressUpdatesItsSlotAndANewOneGoesToTheNextFreeSlot()
        {
            Process(Name, "ADR;TYPE=WORK:;;1 Main St;Springfield;;;");
            // The work address now comes with region, postal code and country on the same street
            // and city. The home address is new.
            var c = Process("TEL;TYPE=CELL:+1 917 555 0199", "ADR;TYPE=WORK:;;1 Main St;Springfield;IL;62701;USA", "ADR;TYPE=HOME:;;9 Elm Rd;Shelbyville;;;");
            // The richer work address fills the business slot in place, and the home address takes
            // the home slot.
            Assert.Equal(new[] { "1 Main St", "Springfield", "62701", "USA", "9 Elm Rd", "Shelbyville" },
                new[] { "BusinessAddressStreet", "BusinessAddressCity", "BusinessAddressPostalCode", "BusinessAddressCountry", "HomeAddressStreet", "HomeAddressCity" }.Select(c.GetString));
            // A street that extends the stored one replaces it in the same slot.
            c = Process("ADR;TYPE=WORK:;;1 Main St Bldg B;Springfield;IL;62701;USA");
            Assert.Equal("1 Main St Bldg B", c.GetString("BusinessAddressStreet"));
        }

        [Fact]
        public void AChangedAddressTakesAFreeSlotAndIsDroppedWhenNoneIsLeft()
        {
            Process(Name, "ADR;TYPE=WORK:;;1 Main St;Springfield;IL;62701;USA", "ADR;TYPE=HOME:;;9 Elm Rd;Shelbyville;;;");
            // A different work street, with the business slot already holding another address.
            var c = Process("ADR;TYPE=WORK:;;5 New Ave;Springfield;IL;62702;USA");
            Assert.Equal("1 Main St", c.GetString("BusinessAddressStreet"));
            // The existing business address is kept, and the changed one goes to the free Other
            // slot.
            Assert.Equal("5 New Ave", c.GetString("OtherAddressStreet"));
            c = Process("TEL;TYPE=CELL:+1 917 555 0199", "ADR;TYPE=WORK:;;7 Last St;Capital;;;");
            // All three address slots are now full and keep their values; the address "7 Last St"
            // is stored nowhere.
            Assert.Equal(new[] { "1 Main St", "9 Elm Rd", "5 New Ave" }, new[] { "BusinessAddressStreet", "HomeAddressStreet", "OtherAddressStreet" }.Select(c.GetString));
            Assert.DoesNotContain(c.Props.Values.OfType<string>(), v => v.Contains("7 Last St"));
        }

        [Fact]
        public void WebPagesAreTypedByCompanyAndNameAndExistingOnesAreKept()
        {
            // Three untyped URLs: one matching the ORG name, one holding the family name with the
            // id, and one matching neither.
            Process(Name, "ORG:Globex", "TEL:+1 212 555 0100", "URL:http://www.globex.example", "URL:http://doe" + _id + ".example/blog", "URL:http://misc.example");
            // The typed URLs in the later reply find all three slots already filled.
            var c = Process("TEL;TYPE=CELL:+1 917 555 0199", "URL;TYPE=WORK:http://new.example", "URL;TYPE=HOME:http://home.example");
            // Expected result: the company-matching URL went to BusinessHomePage, the
            // name-matching one to PersonalHomePage, and the rest to WebPage; none is overwritten.
            Assert.Equal(new[] { "http://www.globex.example", "http://doe" + _id + ".example/blog", "http://misc.example" },
                new[] { "BusinessHomePage", "PersonalHomePage", "WebPage" }.Select(c.GetString));
        }

        [Fact]
        public void TypedUrlsAndIdsBecomeUserPropertiesNotWebPagesAndANewOneAloneIsSaved()
        {
            // X-URL lines have the form network:url and X-ID lines network:id. The same twitter
            // link also comes as a plain URL.
            var c = Process(Name, "TEL:+1 212 555 0100", "X-URL:twitter:https://twitter.com/jd" + _id, "URL:https://twitter.com/jd" + _id, "X-ID:skype:jd" + _id);
            // Each typed entry becomes a user property named URL: or ID: plus the network in upper
            // case.
            Assert.Equal("https://twitter.com/jd" + _id, User(c, "URL:TWITTER"));
            Assert.Equal("jd" + _id, User(c, "ID:SKYPE"));
            // The plain URL equal to a typed one is not put into WebPage.
            Assert.Null(c.GetString("WebPage"));
            // A reply carrying only a new typed URL is still merged and saved.
            c = Process("X-URL:linkedin:https://linkedin.com/in/jd" + _id);
            Assert.Equal("https://linkedin.com/in/jd" + _id, User(c, "URL:LINKEDIN"));
            // The earlier user property stays beside the new one.
            Assert.Equal("https://twitter.com/jd" + _id, User(c, "URL:TWITTER"));
        }

        [Fact]
        public void AServerVCardRoundTripsThroughTheAddinsWriterAndReader()
        {
            // The reply covers every field the round trip checks. The URL line escapes its colon
            // as vCard text allows.
            var card = Parse(Name, "ORG:ACME", "ROLE:Sales Director", "TEL;TYPE=CELL,VOICE:+1 917 555 0199", "TEL;TYPE=WORK,FAX:+1 212 555 0101",
                "ADR;TYPE=HOME:;Apt 4;9 Elm Rd;Shelbyville;IL;62565;USA", "EMAIL;TYPE=INTERNET:" + Sender, "URL;TYPE=WORK:http\\://www.acme.example",
                "X-URL:twitter:https://twitter.com/jd", "X-ID:skype:jd");
            // The parser removes the escape, leaving the plain URL.
            Assert.Equal("http://www.acme.example", card.Websites.Single().Url);
            // GetSource writes the card with the add-in's writer, and a new vCard reads that text
            // back.
            var back = new vCard(new StringReader(card.GetSource()));
            Assert.Equal(new[] { "Doe" + _id, "John", "ACME", "Sales Director" }, new[] { back.FamilyName, back.GivenName, back.Organization, back.Role });
            // Each phone's number and type flags must match, in the same order.
            Assert.Equal(card.Phones.Select(p => p.FullNumber + p.PhoneType), back.Phones.Select(p => p.FullNumber + p.PhoneType));
            var a = back.DeliveryAddresses.Single();
            Assert.Equal(new object[] { vCardDeliveryAddressTypes.Home, "Apt 4", "9 Elm Rd", "Shelbyville", "IL", "62565", "USA" },
                new object[] { a.AddressType, a.ExtendedAddress, a.Street, a.City, a.Region, a.PostalCode, a.Country });
            Assert.Equal(Sender, back.EmailAddresses.Single().Address);
            Assert.True(back.Websites.Single().IsWorkSite);
            // X-URL survives the round trip as a typed URL, with the network in upper case.
            Assert.Equal(new[] { "TWITTER=https://twitter.com/jd" }, back.GetTypedUrls().Select(u => u.Type + "=" + u.Identifier));
            Assert.Equal(new[] { "SKYPE:jd" }, back.GetSocialNetworkIdentifiers().Select(i => i.Type + ":" + i.Identifier));
        }

        [Fact]
        public void AnAmbiguityKeepsTheVCardListsItsPropertiesAndMergesIntoTheChosenContact()
        {
            var session = _f.Addin.RdoSession;
            var folder = session.GetFolderFromPath(Settings.Default.TargetContactFolderPath);
            foreach (var name in new[] { "Amb1 " + _id, "Amb2 " + _id })
            {
                // Two contacts sharing the sender's first email are created directly, so the
                // lookup finds more than one match.
                var contact = (RDOContactItem)folder.Items.Add("IPM.Contact");
                contact.FullName = name;
                contact.Email1Address = Sender;
                contact.Save();
            }
            // Send is used because Contact would throw on two matches.
            Send("TEL;TYPE=CELL:+1 917 555 0199", "X-URL:twitter:https://twitter.com/jd" + _id, "X-ID:nonetwork");
            // The ambiguity event for the first of the two contacts holds the reply's card.
            var logEvent = _f.Addin.EventLogger.Events.Single(e => e.IsAmbiguity && e.ContactName.Contains("Amb1 " + _id));
            // The first extended line, X-URL, keeps its raw network:url value.
            Assert.Equal("twitter:https://twitter.com/jd" + _id, logEvent.Ambiguity.VCard.ExtendedTypes.First().Value);
            var properties = logEvent.Ambiguity.LogEventProperties;
            Assert.NotNull(properties);
            // The properties listed for the ambiguity include the twitter link.
            Assert.Contains(properties, p => p.Value == "https://twitter.com/jd" + _id);

            var chosen = logEvent.Ambiguity.GetContactItems(session).Single(i => i.FullName == "Amb2 " + _id);
            // This merges into the contact the user would pick, with the card, snippet and mail
            // kept in the event. The using disposes the merger once Merge returns.
            using (var merger = new ContactMerger(chosen, false, logEvent.Ambiguity.VCard, logEvent.SignatureSnippet, logEvent.GetMailItem(session)))
                merger.Merge();
            // Snapshot reads the folder again, so it shows what the merge saved.
            var merged = _f.Profile.Snapshot(Folder.Messages).Single(m => m.GetString("FullName") == "Amb2 " + _id);
            Assert.Equal("+1 917 555 0199", merged.GetString("MobileTelephoneNumber"));
            Assert.Equal("https://twitter.com/jd" + _id, User(merged, "URL:TWITTER"));
        }
    }
}
