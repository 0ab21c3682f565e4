/*
 * Drives the mail analyzer's private engine through reflection so that each rule can be checked on
 * its own. Mails are either put straight into a default folder by Put, or delivered through the
 * fixture and then pulled off the analyzer's queue by Take, so that each test holds its own item.
 * Drops calls the engine's drop check. Post sends the mail to the server, and Process marks the
 * item under analysis before handing the answer to the engine. The last two tests save a
 * standalone analyzer and an event logger to files in the fixture's data folder, load them again
 * and compare what comes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Outlook.Mapi;
using Redemption;
using RenmeRa.Engine;
using RenmeRa.Engine.EventLog;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Extensions;
using RenmeRa.Properties;
using Xunit;

namespace RenmeRa.Tests
{
    /// <summary>The rules of the analyzer engine: which mails it drops, how it handles the server's answers, and
    /// what its queue and the event log keep over a restart.</summary>
    [Collection("Addin")]
    public class AnalysisRuleTests
    {
        readonly AddinFixture _f;
        /// <summary>
        /// startAnalyzer false means the tests, not the analyzer, take items from the queue.
        /// </summary>
        public AnalysisRuleTests(AddinFixture f) { _f = f; _f.StartBehindLicence(startAnalyzer: false); }

        MailAnalyzer Analyzer => _f.Addin.MailAnalyzer;
        RDOSession Session => _f.Addin.RdoSession;
        /// <summary>
        /// Reads the private _input field of the given analyzer, or of the add-in's analyzer when
        /// none is passed; the returned object is the analyzer's own queue, so takes and adds made
        /// here change what that analyzer holds.
        /// </summary>
        MailAnalysisQueue Queue(MailAnalyzer a = null) => (MailAnalysisQueue)AddinFixture.Field(a ?? Analyzer, "_input");
        /// <summary>
        /// True while the item is a key of the analyzer's private _analyzing dictionary, which
        /// Process fills through MarkMailUnderAnalyzis.
        /// </summary>
        bool UnderAnalysis(MailAnalysisInputItem i) => ((System.Collections.IDictionary)AddinFixture.Field(Analyzer, "_analyzing")).Contains(i);

        /// <summary>
        /// Calls an instance method of any visibility by name; GetMethod throws when more than one
        /// overload matches, and an exception thrown by the method arrives wrapped in a
        /// TargetInvocationException.
        /// </summary>
        static object Invoke(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

        /// <summary>
        /// The engine field is read on each use, so the private calls always go to the analyzer's
        /// current engine.
        /// </summary>
        object Engine => AddinFixture.Field(Analyzer, "_analyzerEngine");

        /// <summary>A mail put straight into a default folder (5 Sent Items, 3 Deleted Items), not queued.</summary>
        MessageRecord Put(int folder, string from, string subject, string html = null) => _f.Ui(() =>
        {
            var m = new MessageRecord("IPM.Note");
            m.Set("SenderName", from);
            m.Set("SenderEmailAddress", from);
            m.Set("Subject", subject);
            m.Set("Body", "Hello");
            // Only mails given an HTML body get one; the size test uses this to build a body just
            // at or just under the drop size.
            if (html != null) m.Set("HTMLBody", html);
            // The message is stored on the UI thread and the stored record comes back, so its Id
            // and Folder can build the reference that Drops uses.
            return _f.Profile.AddMessage(_f.Profile.DefaultFolder(null, folder), m);
        });

        /// <summary>
        /// Wraps the mail in a new queue item with the given retry count (1 by default, like an
        /// item taken once) and asks the engine whether to drop it.
        /// </summary>
        bool Drops(MessageRecord mail, int retries = 1) =>
            Drops(mail, new MailAnalysisInputItem(new RdoMailPersistentReference(mail.Id, mail.Folder.Store.Id), retries));

        /// <summary>
        /// The item goes in together with the mail as the session opens it by entry id; the
        /// engine's boolean is true when it drops the mail.
        /// </summary>
        bool Drops(MessageRecord mail, MailAnalysisInputItem item) =>
            (bool)Invoke(Engine, "CheckAndDropMessageIfNecessary", item, Session.GetMessageFromID(mail.Id));

        /// <summary>Takes the queued item of this mail out of the analyzer's queue, leaving the others.</summary>
        MailAnalysisInputItem Take(MessageRecord mail)
        {
            var queue = Queue();
            // Waits for the mail's item to be queued; without the wait, the loop below could empty
            // the queue and return null.
            _f.WaitFor(() => queue.Any(i => i.EntryId == mail.Id));
            var others = new List<MailAnalysisInputItem>();
            MailAnalysisInputItem mine = null;
            // Takes items until this mail's item turns up or the queue is empty, and holds back
            // the items of other mails taken on the way.
            while (mine == null && queue.TryTake(out var i))
                if (i.EntryId == mail.Id) mine = i; else others.Add(i);
            // Puts the held-back items back, so later tests still find their own mails.
            queue.AddRange(others);
            return mine;
        }

        /// <summary>Posts the mail as the engine posts it (behind the access-token check) and lets the engine
        /// process the answer.</summary>
        string Post(MessageRecord mail, Uri url = null) =>
            new PostSubmitter(url ?? _f.Addin.ServerUrl, "", "", "", Session.GetMessageFromID(mail.Id).GetMailSourceParameters()).SynchronousPost();

        /// <summary>
        /// Repeats the engine's path after a post for an item that was already taken: the mark is
        /// what the tests later check with UnderAnalysis, and ProcessServerResponseForMail decides
        /// whether it is cleared.
        /// </summary>
        void Process(MailAnalysisInputItem item, string response)
        {
            Invoke(Analyzer, "MarkMailUnderAnalyzis", item); // as SendMailToServer does before posting
            Invoke(Engine, "ProcessServerResponseForMail", Session, item, response);
        }

        /// <summary>
        /// Two rows drop the mail: the KwSkip word, and SPAM between two equal marks. A bracketed
        /// tag, a word that only starts with Spam and a plain subject are kept. Every mail goes to
        /// Sent Items (5), so the folder rule plays no part.
        /// </summary>
        [Theory]
        [InlineData("Please KwSkip this one", true)]
        [InlineData("Offer -SPAM- inside", true)]
        [InlineData("[SPAM] offer", false)]
        [InlineData("Spammy offers", false)]
        [InlineData("Meeting on Tuesday", false)]
        public void TheSubjectDropsKwskipAndSpamBetweenTwoEqualMarks(string subject, bool dropped) =>
            Assert.Equal(dropped, Drops(Put(5, "ann@example.org", subject)));

        /// <summary>
        /// Each case changes one property of an otherwise kept mail. An HTML body of 100 × 1024 =
        /// 102400 characters is dropped and 102399 is kept. A retry count equal to
        /// MaxAnalysisRetries is dropped and one below it is kept.
        /// </summary>
        [Fact]
        public void HardcodedSendersDeletedItemsOversizedMailsAndSpentRetriesAreDropped()
        {
            var plain = Put(5, "ann@example.org", "Hi");
            Assert.False(Drops(plain));
            Assert.True(Drops(Put(5, "NoReply@Vendor.example", "Hi")));
            Assert.True(Drops(Put(3, "ann@example.org", "Hi")));
            Assert.True(Drops(Put(5, "ann@example.org", "Hi", new string('x', 100 * 1024))));
            Assert.False(Drops(Put(5, "ann@example.org", "Hi", new string('x', 100 * 1024 - 1))));
            Assert.False(Drops(plain, Settings.Default.MaxAnalysisRetries - 1));
            Assert.True(Drops(plain, Settings.Default.MaxAnalysisRetries));
        }

        [Fact]
        public void AMailFromABlacklistedSenderIsNeitherSentNorMarkedNorRequeued()
        {
            // The saved blacklist is put back in finally, so later tests see the old setting.
            var saved = Settings.Default.BlackListedAddresses;
            Settings.Default.BlackListedAddresses = "zed@blocked.example";
            try
            {
                var mail = _f.Deliver("Zed <zed@blocked.example>", "Hi", "Hello\r\n\r\nZed\r\nPhone: +1 212 555 0111");
                var item = Take(mail);
                // The third argument is a by-reference counter, and reflection writes its new
                // value back into the array: it starts at 0 and reads 1 after the one item is
                // handled.
                var args = new object[] { Session, item, 0, new List<MailAnalysisInputItem>() };
                Invoke(Engine, "DoWorkOnNextItem", args);
                Assert.Equal(1, (int)args[2]);
                Assert.False(UnderAnalysis(item));
                Assert.False(Session.GetMessageFromID(mail.Id).IsAnalyzedByNorviRio());
                Assert.DoesNotContain(Queue(), i => i.EntryId == mail.Id);
            }
            finally { Settings.Default.BlackListedAddresses = saved; }
        }

        [Fact]
        public void AnAnswerWithoutSignatureMarksTheMailAnalyzedWithoutContact()
        {
            var folder = _f.Profile.FindFolderByPath(Settings.Default.TargetContactFolderPath);
            // The contact count is taken before delivery, so the later comparison shows that
            // processing the answer added no contact.
            var contacts = _f.Profile.Snapshot(folder.Messages).Count;
            var mail = _f.Deliver("Bob <bob@nosig.example>", "Lunch", "Hi,\r\nLunch at noon?");
            var item = Take(mail);
            Process(item, Post(mail));

            var rdo = Session.GetMessageFromID(mail.Id);
            Assert.True(rdo.IsAnalyzedByNorviRio());
            Assert.False(rdo.HasAnalysisResult(Session));
            Assert.Equal(contacts, _f.Profile.Snapshot(folder.Messages).Count);
            Assert.False(UnderAnalysis(item));
            Assert.DoesNotContain(Queue(), i => i.EntryId == mail.Id);
        }

        [Fact]
        public void AnAnswerThatIsNotTheJsonObjectLeavesTheMailUnderAnalysisAndUnmarked()
        {
            var mail = _f.Deliver("Carl <carl@badjson.example>", "Hi", "Hi");
            var item = Take(mail);
            // A non-JSON body is an answer the engine cannot read. The mail is not marked and is
            // not back on the queue, so the analyzing dictionary is the only place that still
            // holds it.
            Process(item, "<html>Service unavailable</html>");
            Assert.True(UnderAnalysis(item));
            Assert.False(Session.GetMessageFromID(mail.Id).IsAnalyzedByNorviRio());
            Assert.DoesNotContain(Queue(), i => i.EntryId == mail.Id);
        }

        [Fact]
        public void AnHttpErrorRequeuesTheMailUntilItsRetriesAreSpentThenItIsDropped()
        {
            var mail = _f.Deliver("Dan <dan@httperror.example>", "Hi", "Hi");
            var rounds = 0;
            // Each round plays one engine pass by hand: take the item, count the take, check the
            // drop rules, post to a path with no handler, and hand the null answer to the engine,
            // which must queue the item again for the next Take.
            while (true)
            {
                var item = Take(mail);
                item.Retries++; // DoWorkOnNextItem counts every take from the queue
                if (Drops(mail, item)) break;
                // Posting to the server's /missing path makes SynchronousPost return null, as the
                // next line checks.
                var response = Post(mail, new Uri(_f.Addin.ServerUrl + "/missing"));
                Assert.Null(response);
                Process(item, response);
                // Ends an endless loop: no more than MaxAnalysisRetries rounds may pass before
                // Drops returns true.
                Assert.True(++rounds <= Settings.Default.MaxAnalysisRetries, "never dropped");
            }
            // At least one failed post must have happened, so the drop came from spent retries and
            // not from a rule that fired on the first take.
            Assert.True(rounds >= 1);
            Assert.DoesNotContain(Queue(), i => i.EntryId == mail.Id);
            Assert.False(Session.GetMessageFromID(mail.Id).IsAnalyzedByNorviRio());
        }

        [Fact]
        public void TheQueueAndTheMailsUnderAnalysisSurviveARestartAndAnUnreadableFileGivesAnEmptyQueue()
        {
            var path = Path.Combine(_f.DataFolder, Guid.NewGuid() + ".bin");
            var store = _f.Profile.DefaultStore.Id;
            // A standalone analyzer bound to its own file in the data folder, so its queue can be
            // saved and reloaded without touching the add-in's analyzer.
            var saved = new MailAnalyzer(path);
            MailAnalyzer loaded = null, broken = null;
            try
            {
                // Only persistent references are queued, so bare entry ids are enough here.
                saved.AddForAnalysis(new RdoMailPersistentReference("E1", store));
                saved.AddForAnalysis(new RdoMailPersistentReference("E2", store));
                // E1 is taken and marked under analysis, and E2 is taken and queued again. After
                // Stop, the reload gives E1 with 0 retries and E2 with 1, as the assertion below
                // expects.
                Invoke(saved, "MarkMailUnderAnalyzis", Queue(saved).Take());
                saved.ReenqueueMailItemForAnalysis(Queue(saved).Take());
                saved.Stop();

                loaded = MailAnalyzer.Load(path);
                // Sorting by entry id keeps the comparison free of the order in which Load
                // restores items; each item prints as id/store/retries.
                var items = Queue(loaded).OrderBy(i => i.EntryId).Select(i => i.EntryId + "/" + i.StoreId + "/" + i.Retries);
                Assert.Equal(new[] { "E1/" + store + "/0", "E2/" + store + "/1" }, items);

                // Text that Load cannot read must give an analyzer with an empty queue, not an
                // exception.
                File.WriteAllText(path, "not a saved analyzer");
                broken = MailAnalyzer.Load(path);
                Assert.Empty(Queue(broken));
            }
            finally
            {
                // Every analyzer that was created is aborted and disposed, even when an assertion
                // fails part way, so none outlives the test.
                foreach (var a in new[] { saved, loaded, broken }.Where(a => a != null)) { a.Abort(); a.Dispose(); }
            }
        }

        [Fact]
        public void LoggedEventsSurviveARestartWithTheirContactAndAShorterSaveReplacesALongerOne()
        {
            // The contact is created in default folder 10 with the same address as the mail's
            // sender, so the logged creation event can point to both.
            var contact = _f.Ui(() =>
            {
                var c = new MessageRecord("IPM.Contact");
                c.Set("FullName", "Eve Stone");
                c.Set("Email1Address", "eve@stone.example");
                return _f.Profile.AddMessage(_f.Profile.DefaultFolder(null, 10), c);
            });
            var mail = Put(5, "eve@stone.example", "Hi");
            var path = Path.Combine(_f.DataFolder, Guid.NewGuid() + ".log");
            var logger = EventLogger.Load(path);
            // One creation event and one ambiguity go into the log; the ambiguity holds the
            // contact as a persistent reference and the mail as entry and store ids.
            logger.Log(new LogEvent(CynevanLogEventType.CynevanContactCreation, Session.GetMessageFromID(mail.Id),
                (RDOContactItem)Session.GetMessageFromID(contact.Id), new LogEventProperty[0], "Eve Stone"));
            logger.AddAmbiguity("BEGIN:VCARD\r\nVERSION:2.1\r\nN:Stone;Eve\r\nEND:VCARD\r\n".ToVCard(), "Eve", Session,
                new[] { new RdoContactItemPersistentReference((RDOContactItem)Session.GetMessageFromID(contact.Id)) },
                new RdoMailPersistentReference(mail.Id, mail.Folder.Store.Id));
            logger.Save();

            // A logger loaded from the same file must rebuild both events and reach their contact
            // and mail again through the session.
            var events = EventLogger.Load(path).Events.ToList();
            Assert.Equal(2, events.Count);
            var creation = events.Single(e => !e.IsAmbiguity);
            Assert.Equal(CynevanLogEventType.CynevanContactCreation, creation.Type);
            Assert.Equal("eve@stone.example", creation.SenderAddress);
            Assert.Equal("Eve Stone", creation.GetContactItem(Session).FullName);
            Assert.Equal(mail.Id, events.Single(e => e.IsAmbiguity).GetMailItem(Session).EntryID);

            // Saving after ResetEvents writes an empty log over the two-event file, and loading it
            // must show none of the old events.
            logger.ResetEvents();
            logger.Save();
            Assert.Empty(EventLogger.Load(path).Events);
            // The contact is deleted so that later tests in the collection do not find it.
            _f.Ui(() => _f.Profile.DeleteMessage(contact.Id, null));
        }
    }
}
