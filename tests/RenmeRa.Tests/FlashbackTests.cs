/*
 * Runs the flashback export and import wizards from start to finish with the fixture's profile and
 * server, then tests the record parser, the store tree and the mail filter on their own. Export
 * delivers two mails and steps through the wizard pages with Next. It forces one failed upload by
 * pointing both upload settings at a closed port, and keeps the server's result file in a static
 * field so the import test reuses it. The import test feeds that file to the import wizard with a
 * new contact folder. State and Restore save and put back the add-in's on state and analyzer,
 * which the wizards turn off. OpenArchive builds a PST with a mix of folders for the tree and
 * filter tests.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Divelements.WizardFramework;
using Redemption;
using RenmeRa.Engine.EventLog;
using RenmeRa.Forms;
using RenmeRa.Forms.Flashback;
using RenmeRa.Forms.Flashback.Export;
using RenmeRa.Forms.Flashback.Import;
using RenmeRa.Properties;
using Xunit;

namespace RenmeRa.Tests
{
    [Collection("Addin")]
    public class FlashbackTests
    {
        readonly AddinFixture _f;
        public FlashbackTests(AddinFixture f) { _f = f; }

        /// <summary>
        /// Set by the first Export and returned after that, so the export wizard runs once per test
        /// run, whichever test calls it first.
        /// </summary>
        static string _resultFile;

        /// <summary>
        /// Decompresses a gzip file and reads all of it as UTF-8 text.
        /// </summary>
        static string Read(string gzipFile)
        {
            using (var reader = new StreamReader(new GZipStream(File.OpenRead(gzipFile), CompressionMode.Decompress), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>Delivers two mails with signatures and runs the export wizard as StartFlashbackExport opens it
        /// (Show instead of ShowDialog, so that the test presses its buttons): Inbox only, then scan, sort, export, an
        /// upload that fails, the upload and finish. Returns the result file that the server wrote beside the upload.</summary>
        string Export()
        {
            if (_resultFile != null)
                return _resultFile;
            _f.Deliver("Peter Paulsen <peter.paulsen@initech.com>", "Meeting", "Hello,\r\nLet's meet.\r\n\r\nBest regards,\r\nPeter Paulsen\r\nSales Director\r\nInitech\r\nPhone: +1 212 555 0111\r\npeter.paulsen@initech.com");
            _f.Deliver("Mary Major <mary.major@globex.com>", "Offer", "Hi,\r\nSee the offer.\r\n\r\nKind regards,\r\nMary Major\r\nGlobex Inc.\r\nPhone: +1 312 555 0123\r\nmary.major@globex.com");
            var state = State();
            // IsFlashbackOperationRunning is set before the wizard opens and cleared again in
            // Restore.
            var form = _f.Ui(() => { AddinFixture.SetProperty(_f.Addin, "IsFlashbackOperationRunning", true); var w = new FlashbackExportWizard(); w.Show(); return w; });
            var wizard = (Wizard)AddinFixture.Field(form, "wizard");
            var tree = (TreeView)AddinFixture.Field(form, "treeViewStores");
            Next(wizard, "pageSelectStores");
            // The store tree fills after the page is shown, so the next step waits for its first
            // node.
            _f.WaitFor(() => tree.Nodes.Count > 0);
            _f.Ui(() =>
            {
                // A folder node one level below a store is checked only when it is named Inbox,
                // which limits the scan to the Inbox.
                foreach (var node in tree.Nodes.Cast<TreeNode>().SelectMany(s => s.Nodes.Cast<TreeNode>()))
                    node.Checked = node.Text == "Inbox";
            });
            Next(wizard, "pageRetrieveProgress");
            Next(wizard, "pageExport");
            // An upload that fails (nothing listens on the port) keeps the finish page locked; Back and Next upload again.
            var urls = (Settings.Default.Url_FlashbackUpload_Prod, Settings.Default.Url_FlashbackUpload_Dev);
            Settings.Default.Url_FlashbackUpload_Prod = Settings.Default.Url_FlashbackUpload_Dev = "http://127.0.0.1:1/flashback/upload";
            Next(wizard, "wizardPageUpload");
            // The upload is over when the form's web client field is null again; because it
            // failed, Next must stay disabled.
            _f.WaitFor(() => _f.Ui(() => AddinFixture.Field(form, "_webClientUpload")) == null);
            Assert.False(_f.Ui(() => wizard.SelectedPage.AllowMoveNext));
            (Settings.Default.Url_FlashbackUpload_Prod, Settings.Default.Url_FlashbackUpload_Dev) = urls;
            // Back and then Next starts a second upload to the restored URLs, which succeeds and
            // leads on to the finish page.
            _f.Ui(() => wizard.GoBack());
            Next(wizard, "wizardPageUpload");
            Next(wizard, "finishPage");
            // Back on the upload page starts no second upload; Next leads to the finish page again.
            Assert.Null(_f.Ui(() => { wizard.GoBack(); return AddinFixture.Field(form, "_webClientUpload"); }));
            Next(wizard, "finishPage");
            // The export file name is read before Finish, while the form is still open; the result
            // file's name is built from it.
            var exported = form.ExportFileName;
            // A null page skips the page check: this Next is Finish, and it closes the wizard.
            Next(wizard, null);
            _f.WaitFor(() => form.IsDisposed || !form.Visible);
            Restore(state);
            var dir = Path.Combine(_f.DataFolder, "flashback");
            // The result sits in the data folder's flashback directory; for an export named X.fbe,
            // it is X_flashbackResult.fbz.
            return _resultFile = Path.Combine(dir, Path.GetFileNameWithoutExtension(exported) + "_flashbackResult.fbz");
        }

        /// <summary>The wizards turn the add-in off and (without a licence) cannot turn it back on: the test does.</summary>
        (bool, bool) State() => _f.Ui(() => (_f.Addin.IsCynevanOn, _f.Addin.MailAnalyzer?.IsRunning == true));

        void Restore((bool on, bool running) state) => _f.Ui(() =>
        {
            // Clears the running flag first, then puts back the on state, and restarts the
            // analyzer only when it was running before.
            AddinFixture.SetProperty(_f.Addin, "IsFlashbackOperationRunning", false);
            _f.Addin.IsCynevanOn = state.on;
            if (state.running) _f.Addin.MailAnalyzer.Start(false);
        });

        /// <summary>Presses Next once it is enabled and checks the page it leads to.</summary>
        void Next(Wizard wizard, string page)
        {
            // Waits, passing 90 to WaitFor, for Next to be allowed, since progress pages allow it
            // only once their work is done; GoNext must then succeed.
            _f.WaitFor(() => wizard.SelectedPage != null && wizard.SelectedPage.AllowMoveNext, 90);
            Assert.True(_f.Ui(() => wizard.GoNext()));
            if (page != null)
                Assert.Equal(page, _f.Ui(() => wizard.SelectedPage.Name));
        }

        [Fact]
        public void ExportOfTheInboxIsUploadedAndTheServerAnswersWithAResultFile()
        {
            var result = Export();
            // The upload file is found from the result name by swapping the suffix back to .fbe.
            var upload = Path.Combine(_f.DataFolder, "flashback", Path.GetFileName(result).Replace("_flashbackResult.fbz", ".fbe"));
            var export = Read(upload);
            // The upload must hold both mails' subject lines, and the result must hold a vCard FN
            // line for each sender.
            Assert.Contains("Subject: Meeting", export);
            Assert.Contains("Subject: Offer", export);
            var text = Read(result);
            Assert.Contains("FN:Peter Paulsen", text);
            Assert.Contains("FN:Mary Major", text);
        }

        [Fact]
        public void ImportOfTheResultFileCreatesTheContactsAndLogsFlashbackEvents()
        {
            var result = Export();
            // The import runs behind the licence with the analyzer not started.
            _f.StartBehindLicence(startAnalyzer: false);
            var state = State();
            var form = _f.Ui(() => { AddinFixture.SetProperty(_f.Addin, "IsFlashbackOperationRunning", true); var w = new FlashbackImportWizard(); w.Show(); return w; });
            var wizard = (Wizard)AddinFixture.Field(form, "wizard");
            Next(wizard, "pageSelectFile");
            // The result file is given through the form's property instead of being picked on the
            // page.
            _f.Ui(() => form.FlashbackFile = result);
            Next(wizard, "pageSelectAddressBook");
            // The address book starts as the target contact folder and is then switched to a new
            // contact folder with a unique name, so only imported contacts are in it.
            Assert.Equal(Settings.Default.TargetContactFolderPath, form.AddressBook);
            var book = _f.Ui(() => _f.Profile.AddFolder(_f.Profile.DefaultStore.IpmRoot, "Flashback " + Guid.NewGuid().ToString("N"), "IPF.Contact"));
            _f.Ui(() => form.AddressBook = book.Path);
            Next(wizard, "pageMergeProgression");
            Next(wizard, "finishPage");
            Next(wizard, null);
            Restore(state);

            var contacts = _f.Profile.Snapshot(book.Messages);
            Assert.Contains(contacts, c => c.GetString("Email1Address") == "peter.paulsen@initech.com");
            // The second sender's contact note must hold the signature lines and end with the
            // closing line of the changes.
            var note = contacts.Single(c => c.GetString("FullName") == "Mary Major").GetString("Body").TrimEnd();
            Assert.Contains("Globex Inc.\r\n", note); // the signature's lines, one by one
            Assert.EndsWith("End of the RenmeRa Flashback changes", note);
            // The log is read from the single open task panel through its binding source; a
            // flashback creation event must name the imported contact.
            var panel = _f.Ui(() => Application.OpenForms.OfType<TaskPanel>().Single());
            var events = (LogEventCollection)((BindingSource)AddinFixture.Field(panel, "logEventsBindingSource")).DataSource;
            Assert.Contains(_f.Ui(() => events.ToList()), e => e.Type == CynevanLogEventType.CynevanFlashbackCreation && e.ContactName == "Mary Major");
        }

        /// <summary>
        /// Reads a public field of a parsed record by reflection as a string.
        /// </summary>
        static string F(object record, string name) => (string)record.GetType().GetField(name).GetValue(record);

        [Fact]
        public void TheResultFileIsCutIntoRecordsAtTheSeparatorLine()
        {
            const string sep = FlashbackImporter.RecordSeparator;
            // Four records are built. The first separator line has trailing spaces, the third
            // record has no MailId, and the last uses bare line feeds and has no separator after
            // it. The expected ids M1, M2 and M4 show that the record without a MailId is left
            // out, the unterminated last record is kept, and the MailId line inside the first
            // vCard does not replace M1.
            var text = "StoreId: S1\r\nMailId: M1\r\nSnippet: Best regards\r\nBEGIN:VCARD\r\nFN:Ann Lee\r\nNOTE:MailId: X\r\nEND:VCARD\r\n" + sep + "  \r\n"
                     + "StoreId: S2\r\nMailId: M2\r\n" + sep + "\r\n"
                     + "StoreId: S3\r\n" + sep + "\r\n"
                     + "StoreId: S4\nMailId: M4\nBEGIN:VCARD\nFN:Bo Ek\nEND:VCARD\n";
            // Parse is private and static, so it is invoked with a null target.
            var parse = typeof(FlashbackImporter).GetMethod("Parse", BindingFlags.NonPublic | BindingFlags.Static);
            var records = ((IEnumerable)parse.Invoke(null, new object[] { new StringReader(text) })).Cast<object>().ToList();

            Assert.Equal(new[] { "M1", "M2", "M4" }, records.Select(r => F(r, "MailId")));
            Assert.Equal("S1", F(records[0], "StoreId"));
            Assert.Equal("Best regards", F(records[0], "SignatureSnippet"));
            Assert.Equal("BEGIN:VCARD\r\nFN:Ann Lee\r\nNOTE:MailId: X\r\nEND:VCARD\r\n", F(records[0], "VCardText"));
            // A record with no vCard lines gets null, not an empty string.
            Assert.Null(F(records[1], "VCardText"));
            Assert.Contains("FN:Bo Ek", F(records[2], "VCardText"));
        }

        /// <summary>A PST archive opened as the wizard's "add PST" does, with mail folders that the export keeps or
        /// skips; Projects is its Inbox so that mails can be delivered there.</summary>
        RDOPstStore OpenArchive()
        {
            // Registers a new PST under a random name in the data folder and builds its folders
            // before the session opens it.
            var path = Path.Combine(_f.DataFolder, Path.GetRandomFileName() + ".pst");
            var record = _f.Profile.RegisterPstFile(path, "Archive");
            // Projects gets default-folder number 6 and a nested 2019 folder; Courier out, below,
            // gets number 4.
            _f.Profile.AddFolder(_f.Profile.AddFolder(record.IpmRoot, "Projects", "IPF.Note", 6), "2019", "IPF.Note");
            foreach (var name in new[] { "Sentinel", "Sent old", "Spam box", "Drafts" })
                _f.Profile.AddFolder(record.IpmRoot, name, "IPF.Note");
            _f.Profile.AddFolder(record.IpmRoot, "Courier out", "IPF.Note", 4);
            _f.Profile.AddFolder(record.IpmRoot, "Contacts backup", "IPF.Contact");
            return _f.Ui(() => _f.Addin.RdoSession.Stores.AddPSTStore(path));
        }

        [Fact]
        public void TheExportTreeKeepsMailFoldersAndSkipsSpecialAndUnwantedOnes()
        {
            var store = OpenArchive();
            try
            {
                var description = _f.Ui(() => new StoreDescription((RDOStore)store, _f.Addin.RdoSession, null));
                // Of all the mail folders, only Projects and Sentinel are listed: Sent old, Spam
                // box, Drafts, the folder numbered 4 and the contact folder are all left out, and
                // Projects keeps its 2019 subfolder.
                Assert.Equal(new[] { "Projects", "Sentinel" }, description.Subfolders.Select(d => d.Name));
                Assert.Equal("2019", description.Subfolders[0].Subfolders.Single().Name);
            }
            finally { _f.Ui(() => store.Remove()); }
        }

        /// <summary>
        /// Ignores every progress callback, so the extractor can run without a form.
        /// </summary>
        class Display : IRetrieveEmailsDisplay
        {
            public void CloseDisplay() { }
            public void OnBeforeRetrieveEmails(int count) { }
            public void OnBrowsingFolder(string folderQualifiedName) { }
            public void OnProcessedItems(int count) { }
            public void OnBrowsedFolder(int folders, int retrieved, int discarded, int percentage) { }
            public void OnAfterRetrieveEmails() { }
        }

        [Fact]
        public void MailsWithoutAnSmtpSenderOrRecipientAreLeftOutOfTheExport()
        {
            var store = OpenArchive();
            try
            {
                var pst = _f.Profile.FindStore(store.EntryID);
                Action<string, string, string> deliver = (from, to, subject) => _f.Ui(() => _f.Profile.DeliverMail(from, to, subject, "Hi", store: pst));
                // Five mails are delivered. Two have an SMTP sender and at least one SMTP
                // recipient. The other three have a non-SMTP sender, no recipient, or only a
                // non-SMTP recipient.
                deliver("Ann Lee <ann@lee.com>", "user@example.com", "Kept");
                deliver("Bo Ek <bo@ek.se>", "Board </O=ACME/CN=BOARD>; user@example.com", "Kept too");
                deliver("John </O=ACME/OU=EXCHANGE/CN=JOHN>", "user@example.com", "Exchange sender");
                deliver("Cy Do <cy@do.com>", "", "No recipient");
                deliver("Di Fa <di@fa.com>", "Board </O=ACME/CN=BOARD>", "Exchange recipient");

                var extractor = _f.Ui(() => new EmailExtractor(new Display(), null) { ExportFilePath = Path.Combine(_f.DataFolder, "rules.fbe") });
                // Only the first subfolder, Projects, is given to the extractor; once
                // FolderDescriptions is set, the test waits for WorkComplete.
                var folders = _f.Ui(() => new StoreDescription((RDOStore)store, _f.Addin.RdoSession, null)).Subfolders.Take(1);
                extractor.FolderDescriptions = folders;
                _f.WaitFor(() => extractor.WorkComplete);
                // Three of the five mails are discarded: 3 / 5 = 60 percent.
                Assert.Equal(60, extractor.DiscardedMessagesPercentage);
                extractor.Export(null);
                _f.WaitFor(() => extractor.IsExported);
                var export = Read(extractor.ExportFilePath);
                // Only the Subject lines are compared, trimmed and sorted, so the order in which
                // the export writes mails does not matter.
                Assert.Equal(new[] { "Subject: Kept", "Subject: Kept too" }, export.Split('\n').Where(l => l.StartsWith("Subject:")).Select(l => l.TrimEnd()).OrderBy(l => l));
            }
            finally { _f.Ui(() => store.Remove()); }
        }
    }
}
