/*
 * Exercises the add-in's context-menu and ribbon jobs against the fixture's profile: queuing mails
 * for signature extraction, opening the contact of a mail and the mail of a contact, sending
 * feedback, and managing the address and domain blacklists. Controls are found by field name. They
 * are either clicked through the add-in or, when the licence state hides or disables them, have
 * their private click raisers invoked by reflection. Delivered mails reach the analysis queue,
 * where Take finds them; Process then runs one DoWorkOnNextItem pass on the taken item. The dialog
 * tests drive the forms on the UI thread, while the fixture's Answers table tells it, per form
 * type, how to answer; None leaves a form to the test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook.Mapi;
using RenmeRa.Engine;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Extensions;
using RenmeRa.Forms;
using RenmeRa.Properties;
using Xunit;

namespace RenmeRa.Tests
{
    /// <summary>The mail and contact context-menu jobs and the blacklists, behind the licence check.</summary>
    [Collection("Addin")]
    public class ContextMenuJobTests
    {
        readonly AddinFixture _f;
        /// <summary>
        /// With the analyzer not started, items stay on the queue for Take to find.
        /// </summary>
        public ContextMenuJobTests(AddinFixture f) { _f = f; _f.StartBehindLicence(startAnalyzer: false); }

        /// <summary>
        /// The signature block added to mail bodies: after a blank line come a closing, the name, a
        /// company line, a phone line and the address, each on its own line.
        /// </summary>
        static string Signature(string name, string address) =>
            "\r\n\r\nBest regards,\r\n" + name + "\r\nACME Corporation\r\nPhone: +1 212 555 0142\r\n" + address;

        /// <summary>Takes the mail's item off the analysis queue (where the Inbox monitor puts new mail).</summary>
        MailAnalysisInputItem Take(MessageRecord mail)
        {
            // Waits for the mail's item, then takes items until it comes up. Items queued ahead of
            // it are dropped, not put back as the analyzer tests' Take does.
            _f.WaitFor(() => _f.Queue.Any(i => i.EntryId == mail.Id));
            MailAnalysisInputItem item;
            do item = _f.Queue.Take(); while (item.EntryId != mail.Id);
            return item;
        }

        /// <summary>The analyzer engine's step for one queued mail (a mail it does not drop is posted and marked analysed).</summary>
        void Process(MailAnalysisInputItem item)
        {
            // The new list and the zero counter are by-reference scratch values whose results are
            // not read here.
            var engine = AddinFixture.Field(_f.Addin.MailAnalyzer, "_analyzerEngine");
            engine.GetType().GetMethod("DoWorkOnNextItem", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(engine, new object[] { _f.Addin.RdoSession, item, 0, new List<MailAnalysisInputItem>() });
        }

        /// <summary>Raises a control's click event as Office does, whether or not the control is shown and enabled.</summary>
        void Raise(string field)
        {
            var control = AddinFixture.Field(_f.Addin, field);
            // Ribbon buttons and command bar controls name their private raiser differently.
            var raise = control.GetType().GetMethod(control is AddinExpress.MSO.ADXRibbonButton ? "RaiseOnClick" : "RaiseClick", BindingFlags.Instance | BindingFlags.NonPublic);
            // The raiser that takes parameters is given null and false; the one without parameters
            // is given none.
            _f.Ui(() => raise.Invoke(control, raise.GetParameters().Length == 0 ? null : new object[] { null, false }));
        }

        /// <summary>
        /// Looks in the target contact folder for the contact whose first e-mail address matches
        /// exactly; SingleOrDefault gives null when there is none and throws when two share the
        /// address.
        /// </summary>
        MessageRecord ContactOf(string address) =>
            _f.Profile.Snapshot(_f.Profile.FindFolderByPath(Settings.Default.TargetContactFolderPath).Messages)
                .SingleOrDefault(c => c.GetString("Email1Address") == address);

        [Fact]
        public void ExtractSignatureQueuesEverySelectedMail()
        {
            var first = _f.Deliver("Ann Lee <ann.lee@acme.example>", "One", "Hello");
            var second = _f.Deliver("Ben Ray <ben.ray@acme.example>", "Two", "Hello");
            // Both items are taken first, so the only items of these mails left on the queue
            // afterwards are the ones the menu job adds.
            Take(first); Take(second);
            _f.Ui(() => _f.App.Explorer.Select(first, second));

            // The entry is shown only for two Office product codes (CanShowHistoRecall); its click is raised behind that.
            Assert.False(_f.Ui(() => _f.Addin.Click("_adxRibbonButtonExtractSignature")));
            // The mail context-menu command bar button is raised instead; its click queues each
            // selected mail.
            Raise("_adxCommandBarButtonMailItemExtractSignature");

            // Filtering to the two ids checks that the job queued them in selection order,
            // whatever else is on the queue.
            Assert.Equal(new[] { first.Id, second.Id }, _f.Queue.Select(i => i.EntryId).Where(id => id == first.Id || id == second.Id));
            // Taking them again leaves the queue as the test found it.
            Take(first); Take(second);
        }

        [Fact]
        public void TheFolderEntryFollowsTheOfficeCodeAndQueuesEveryMailOfTheSelectedFolder()
        {
            // The serial number is saved because the test changes it to make the folder entry
            // appear, and finally puts it back.
            string serial = Settings.Default.SerialNumber;
            var first = _f.Deliver("Fay Lin <fay.lin@acme.example>", "One", "Hello");
            var second = _f.Deliver("Gus Orr <gus.orr@acme.example>", "Two", "Hello");
            Take(first); Take(second);
            _f.Ui(() => _f.App.Explorer.Select(@"\\user@example.com\Inbox"));
            bool Shown() => _f.Ui(() => _f.Addin.ListControls().Single(c => c.Name == "_adxFolderContextMenuButtonExtractSignature").Shown);
            try
            {
                Assert.False(Shown());
                // With this setting, the folder entry is shown and its click succeeds.
                Settings.Default.SerialNumber = "{91150000-0011-0000-1000-0000000FF1CE}";
                Assert.True(Shown());
                Assert.True(_f.Ui(() => _f.Addin.Click("_adxFolderContextMenuButtonExtractSignature")));
            }
            finally { Settings.Default.SerialNumber = serial; }
            Assert.Contains(first.Id, _f.Queue.Select(i => i.EntryId));
            Assert.Contains(second.Id, _f.Queue.Select(i => i.EntryId));
            while (_f.Queue.TryTake(out _)) { } // the rest of the Inbox came with them
        }

        [Fact]
        public void OpenContactOfAMailAndSourceMailOfAContact()
        {
            var mail = _f.Deliver("Carl Moe <carl.moe@acme.example>", "Offer", "Hi," + Signature("Carl Moe", "carl.moe@acme.example"));
            // Analyzing the mail makes a contact in the target folder from its signature, which
            // ContactOf then finds by address.
            _f.Analyze(mail);
            var contact = ContactOf("carl.moe@acme.example");

            _f.Ui(() => _f.App.Explorer.Select(mail));
            Assert.True(_f.Ui(() => _f.Addin.Click("_adxRibbonButtonOpenContact")));
            // The last displayed item is the one the button opened; matching ids shows it opened
            // the contact made from this mail.
            Assert.Equal(contact.Id, _f.Profile.Snapshot(_f.Profile.DisplayedItems).Last());

            _f.Ui(() => _f.App.Explorer.Select(contact));
            Assert.True(_f.Ui(() => _f.Addin.Click("_adxRibbonButton_OpenSourceEmail")));
            // The reverse button, clicked on that contact, must display the mail it came from.
            Assert.Equal(mail.Id, _f.Profile.Snapshot(_f.Profile.DisplayedItems).Last());
        }

        [Fact]
        public void ReportingAnUndetectedSignatureSendsFeedbackToTheServer()
        {
            var mail = _f.Deliver("Dora Kim <dora.kim@acme.example>", "Note", "Thanks, see you.");
            _f.Analyze(mail);
            _f.Ui(() => _f.App.Explorer.Select(mail));
            // The listener is added only for the click and removed on dispose, so the lines
            // checked come from this report.
            using (var trace = new TraceLog())
            {
                Assert.True(_f.Ui(() => _f.Addin.Click("_adxRibbonButtonReportSignature")));
                // The pattern needs a numeric activity id and a feedback id whose first digit is 1
                // to 9, so a feedback id that starts with 0 fails the test.
                Assert.Contains(trace.Lines(), l => Regex.IsMatch(l, @"Feedback sent for activity \d+, feedback id [1-9]"));
            }
        }

        [Fact]
        public void MailFromABlacklistedContactOrDomainIsDroppedByTheAnalyzer()
        {
            string addresses = Settings.Default.BlackListedAddresses, domains = Settings.Default.BlackListedDomains;
            try
            {
                _f.Analyze(_f.Deliver("Eve Fox <eve.fox@globex.example>", "Hi", "Hi," + Signature("Eve Fox", "eve.fox@globex.example")));
                _f.Ui(() => _f.App.Explorer.Select(ContactOf("eve.fox@globex.example")));
                // Blacklisting from the contact adds its address to the list and removes the
                // contact, as the next two lines show.
                Assert.True(_f.Ui(() => _f.Addin.Click("_adxRibbonButton_AddToBlacklist")));
                Assert.Contains("eve.fox@globex.example", _f.Addin.BlacklistedAddresses);
                Assert.Null(ContactOf("eve.fox@globex.example"));
                // The domain is set directly, so the second mail below is blocked by its domain
                // and not by its address.
                _f.Ui(() => _f.Addin.SetBlacklistedDomains(new[] { "initech.example" }));

                // One new mail per rule, the blacklisted address and the blacklisted domain; after
                // one engine pass, neither is marked analysed.
                foreach (var mail in new[] { _f.Deliver("Eve Fox <eve.fox@globex.example>", "Again", "Hi"), _f.Deliver("Bob Ode <bob.ode@initech.example>", "Hello", "Hi") })
                {
                    Process(Take(mail));
                    Assert.False(_f.Addin.RdoSession.GetMessageFromID(mail.Id).IsAnalyzedByNorviRio());
                }
            }
            finally
            {
                Settings.Default.BlackListedAddresses = addresses;
                Settings.Default.BlackListedDomains = domains;
            }
        }

        [Fact]
        public void TheBlacklistFormAddsEditsAndRemovesEntriesAndSavesThem()
        {
            string addresses = Settings.Default.BlackListedAddresses, domains = Settings.Default.BlackListedDomains;
            Settings.Default.BlackListedAddresses = "ann@old.example";
            Settings.Default.BlackListedDomains = "old.example";
            // None for both forms leaves them open for this test to drive.
            _f.Ui(() => _f.Answers[typeof(BlacklistForm)] = _f.Answers[typeof(EditAddressForm)] = DialogResult.None); // driven below
            var saves = 0;
            // Counts settings saves, so the test can show that OK saves exactly once after all the
            // edits.
            System.Configuration.SettingsSavingEventHandler onSave = (s, e) => saves++;
            Settings.Default.SettingsSaving += onSave;
            try
            {
                // The ribbon button is disabled with the expired licence (DisableAddin); its click is raised behind that.
                var dialog = Task.Run(() => Raise("_adxRibbonButtonBlacklists"));
                var form = Open<BlacklistForm>();
                // The domain is typed with a leading space, an @ and capitals; the saved list
                // below shows it stored as new.example.
                Prompt(form, "btnAddDomain", " @New.Example");
                _f.Ui(() => Get<ListBox>(form, "addressListBox").SelectedItem = "ann@old.example");
                // The selected address is edited, so the new value replaces the old one instead of
                // sitting beside it, and its capitals end up lowered.
                Prompt(form, "btnEditAddress", "Ann@New.Example");
                _f.Ui(() => Get<ListBox>(form, "domainListBox").SelectedItem = "old.example");
                _f.Ui(() => Get<Button>(form, "btnRemoveDomain").PerformClick());
                // OK is posted with BeginInvoke, so this Ui call returns at once instead of
                // waiting inside the dialog's handling.
                _f.Ui(() => form.BeginInvoke((Action)Get<Button>(form, "btnOK").PerformClick));
                Assert.True(dialog.Wait(90000)); // a SOAP call can wait out its one-minute timeout under Mono

                // One entry remains in each list: the edited address and the added domain, with
                // the removed domain gone.
                Assert.Equal("ann@new.example", Settings.Default.BlackListedAddresses);
                Assert.Equal("new.example", Settings.Default.BlackListedDomains);
                Assert.Equal(1, saves);
            }
            finally
            {
                Settings.Default.SettingsSaving -= onSave;
                _f.Ui(() => { _f.Answers.Remove(typeof(BlacklistForm)); _f.Answers.Remove(typeof(EditAddressForm)); });
                Settings.Default.BlackListedAddresses = addresses;
                Settings.Default.BlackListedDomains = domains;
            }
        }

        [Fact]
        public void ARefusedBlacklistEntryKeepsThePromptOpenAndAGoodOneClosesIt()
        {
            bool keptOpen = false;
            // The prompt is built for domains on the UI thread and disposed in finally.
            var prompt = _f.Ui(() => new EditAddressForm(EditAddressForm.ObjectType.EmailDomain));
            _f.Ui(() => _f.Answers[typeof(EditAddressForm)] = DialogResult.None); // driven below
            try
            {
                var result = _f.Ui(() =>
                {
                    // The steps are posted to the UI thread's context before ShowDialog, so they
                    // run inside the dialog's message loop; code placed after ShowDialog would
                    // wait for the dialog to close.
                    System.Threading.SynchronizationContext.Current.Post(_ =>
                    {
                        Get<TextBox>(prompt, "_textBoxInput").Text = "not a domain";
                        ((Button)prompt.AcceptButton).PerformClick(); // a warning, answered by the fixture
                        // Read right after the refused entry: the prompt is still visible, so a
                        // bad domain does not close it.
                        keptOpen = prompt.Visible;
                        Get<TextBox>(prompt, "_textBoxInput").Text = "@Globex.Example";
                        ((Button)prompt.AcceptButton).PerformClick();
                    }, null);
                    return prompt.ShowDialog();
                });
                Assert.True(keptOpen);
                Assert.Equal(DialogResult.OK, result);
                // Input gives the cleaned domain, with the @ removed and the letters lowered.
                Assert.Equal("globex.example", prompt.Input);
            }
            finally { _f.Ui(() => { _f.Answers.Remove(typeof(EditAddressForm)); prompt.Dispose(); }); }
        }

        [Fact]
        public void BlacklistRulesIgnoreCaseMatchWholeDomainsAndSkipCommaEntries()
        {
            string addresses = Settings.Default.BlackListedAddresses, domains = Settings.Default.BlackListedDomains;
            try
            {
                _f.Ui(() =>
                {
                    // The second address differs from the first only in case, and the third holds
                    // a comma; the next line shows that only the first is kept, with its spelling.
                    _f.Addin.SetBlacklistedAddresses(new[] { "Zed@Acme.example", "zed@acme.EXAMPLE", "a@x.example,b@x.example" });
                    _f.Addin.SetBlacklistedDomains(new[] { "Spam.example" });
                });
                Assert.Equal(new[] { "Zed@Acme.example" }, _f.Addin.BlacklistedAddresses);
                Assert.True(_f.Addin.IsBlacklisted("ZED@acme.example"));
                // Domains match whole and ignore case, so a longer name such as nospam.example or
                // a subdomain such as mail.spam.example does not match.
                Assert.True(_f.Addin.IsBlacklisted("joe@SPAM.Example"));
                Assert.False(_f.Addin.IsBlacklisted("joe@nospam.example"));
                Assert.False(_f.Addin.IsBlacklisted("joe@mail.spam.example"));
                // The parts of the comma entry are not blacklisted, since the entry itself was
                // skipped.
                Assert.False(_f.Addin.IsBlacklisted("a@x.example"));
            }
            finally
            {
                Settings.Default.BlackListedAddresses = addresses;
                Settings.Default.BlackListedDomains = domains;
            }
        }

        /// <summary>
        /// Polls until a form of the type is open, then reads it on the UI thread; when several are
        /// open, the first in OpenForms order is returned.
        /// </summary>
        T Open<T>() where T : Form
        {
            _f.WaitFor(() => Application.OpenForms.OfType<T>().Any());
            return _f.Ui(() => Application.OpenForms.OfType<T>().First());
        }

        /// <summary>
        /// Reads a private instance field declared on the form's own type; a private field of a
        /// base type is not found, and the null FieldInfo then makes the call throw.
        /// </summary>
        static T Get<T>(Form form, string field) =>
            (T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>Clicks a button of the form that prompts for an entry, types it, and confirms.</summary>
        void Prompt(Form form, string button, string input)
        {
            // The button goes through BeginInvoke because its handler opens the prompt modally and
            // would otherwise hold the Ui call.
            _f.Ui(() => form.BeginInvoke((Action)Get<Button>(form, button).PerformClick));
            var prompt = Open<EditAddressForm>();
            _f.Ui(() =>
            {
                Get<TextBox>(prompt, "_textBoxInput").Text = input;
                // Accept is posted for the same reason, and the method returns only once no prompt
                // is open, so the next step sees the updated form.
                prompt.BeginInvoke((Action)((Button)prompt.AcceptButton).PerformClick);
            });
            _f.WaitFor(() => !Application.OpenForms.OfType<EditAddressForm>().Any());
        }

        /// <summary>Collects what the add-in traces while it is open.</summary>
        sealed class TraceLog : TraceListener
        {
            readonly List<string> _lines = new List<string>();
            /// <summary>
            /// Registers itself when constructed, so creating it starts the capture.
            /// </summary>
            public TraceLog() { Trace.Listeners.Add(this); }
            /// <summary>
            /// Locked because traces can come from any thread; Lines returns a copy, so readers do
            /// not hold the lock.
            /// </summary>
            public override void Write(string message) { lock (_lines) _lines.Add(message); }
            /// <summary>
            /// Each WriteLine adds its message as one entry, the same way Write does.
            /// </summary>
            public override void WriteLine(string message) => Write(message);
            public List<string> Lines() { lock (_lines) return _lines.ToList(); }
            protected override void Dispose(bool disposing) { Trace.Listeners.Remove(this); base.Dispose(disposing); }
        }
    }
}
