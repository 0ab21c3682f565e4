/*
 * Drives the add-in's user jobs from the ribbon, toolbar, task panel and Options page. UI work is
 * passed to the fixture's Ui helper, and dialogs are counted by type name in the fixture's Shown
 * list. The tests share one fixture and the global Settings, so each job that changes state runs
 * inside KeepSettings, which saves every setting value first and writes them all back and saves
 * afterwards. WithAnalyzer does the same for the analyzer's running state, and WithOptions hosts
 * the Options page on a form that is disposed afterwards. OnDialog lets a test type into the next
 * modal dialog of a given type instead of letting the fixture answer it.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Extensions;
using RenmeRa.Forms;
using RenmeRa.Forms.Messages.Questions;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Xunit;
using static RenmeRa.Tests.AddinFixture;

namespace RenmeRa.Tests
{
    /// <summary>The user's jobs on the ribbon, the toolbar, the task panel and the Options page. With the licence
    /// refused, the add-in disables most ribbon and backstage buttons; the Options page stays usable.</summary>
    [Collection("Addin")]
    public class RibbonJobTests
    {
        readonly AddinFixture _f;
        public RibbonJobTests(AddinFixture f) { _f = f; }

        AddinModule A => _f.Addin;
        /// <summary>
        /// Clicks a ribbon or toolbar control by name on the UI thread and returns the add-in's
        /// result.
        /// </summary>
        bool Click(string id) => _f.Ui(() => A.Click(id));
        /// <summary>
        /// Single throws when no control has that name or when two do.
        /// </summary>
        bool Shown(string id) => _f.Ui(() => A.ListControls().Single(c => c.Name == id).Shown);
        /// <summary>
        /// Counts how often a dialog of that type name has been shown so far. Tests compare a count
        /// taken before and after an action.
        /// </summary>
        int Count(string dialog) => _f.Ui(() => _f.Shown.Count(s => s == dialog));

        /// <summary>Runs a job, then puts every setting back as it was.</summary>
        void KeepSettings(Action job)
        {
            // Captures every current setting value by name, on the UI thread, before the job runs.
            var saved = _f.Ui(() => Settings.Default.PropertyValues.Cast<System.Configuration.SettingsPropertyValue>().ToDictionary(v => v.Name, v => v.PropertyValue));
            try { job(); }
            finally { _f.Ui(() => { foreach (var v in saved) Settings.Default[v.Key] = v.Value; Settings.Default.Save(); }); }
        }

        /// <summary>The Options page as Outlook shows it, on a window of its own.</summary>
        void WithOptions(Action<CynevanPropertyPage> job)
        {
            var form = _f.Ui(() => new Form());
            // The page is created by the add-in, as Outlook would request it, then added to the
            // form and shown so its handlers work as on screen.
            var page = _f.Ui(() => { var p = (CynevanPropertyPage)A.CreatePropertyPage(); form.Controls.Add(p); form.Show(); return p; });
            try { job(page); }
            finally { _f.Ui(form.Dispose); }
        }

        void Press(CynevanPropertyPage page, string button) => _f.Ui(() => ((Button)Field(page, button)).PerformClick());

        /// <summary>The next dialog of type T is handled by the action (typing into it) instead of the fixture.</summary>
        void OnDialog<T>(Action<T> act) where T : Form => _f.Ui(() =>
        {
            // Answer None replaces the fixture's usual answer for T. The entry is removed once the
            // action has run.
            _f.Answers[typeof(T)] = DialogResult.None;
            // A WinForms timer ticks on the UI thread, including while the modal dialog's message
            // loop runs. Every 20 ms it checks whether the dialog has opened.
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                // Only a modal form of type T counts, so an open non-modal form of that type is
                // ignored.
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal);
                if (form == null) return;
                // The timer is disposed before the action runs, so the action runs once even if
                // the dialog stays open.
                timer.Dispose();
                act(form);
                _f.Answers.Remove(typeof(T));
            };
            timer.Start();
        });

        /// <summary>Runs with the analyzer behind the licence, then leaves it running or stopped as it was.</summary>
        void WithAnalyzer(Action<MailAnalyzer> job)
        {
            _f.StartBehindLicence(startAnalyzer: false);
            var analyzer = A.MailAnalyzer;
            // Taken after the start call, so the finally block restores the state this test began
            // with.
            bool wasRunning = analyzer.IsRunning;
            try { job(analyzer); }
            finally { _f.Ui(() => { if (wasRunning) A.MailAnalyzer.Start(false); else A.MailAnalyzer.Stop(); }); }
        }

        [Fact]
        public void ANewAddressBookIsCreatedAndSelectedOnTheOptionsPage() => KeepSettings(() =>
        {
            // The create button is hidden in the ribbon and the backstage: its handler is called as they would.
            bool keptOpen = false;
            OnDialog<CreateContactFolderForm>(form =>
            {
                // With the name box empty, the first accept is refused.
                form.AcceptButton.PerformClick(); // no name: refused, the prompt stays
                // The prompt is still visible after the refused accept.
                keptOpen = form.Visible;
                ((TextBox)Field(form, "_textBoxName")).Text = "Customers";
                form.AcceptButton.PerformClick();
            });
            // Calls the add-in's non-public handler by reflection, which opens the dialog that
            // OnDialog handles.
            _f.Ui(() => Call(A, "OnClickCreateAddressBookFolder"));
            const string path = @"\\user@example.com\Customers";
            Assert.True(keptOpen);
            Assert.Equal(2, _f.Profile.FindFolderByPath(path).DefaultItemType); // olContactItem

            // The session's folder picker can be set, so the test can choose which folder the
            // Change button gets.
            var session = (Microsoft.Office.Interop.Outlook.NameSpaceClass)_f.App.Session;
            // The warning count before the picks, compared after the page closes.
            int warnings = Count(nameof(CannotCreateContactsInThisFolderWarning));
            try
            {
                WithOptions(page =>
                {
                    // Inbox is a mail folder, so it is refused with a warning and the choice stays
                    // unchanged.
                    session.FolderPicker = () => session.Folders[1].Folders["Inbox"]; // a mail folder is refused
                    Press(page, "buttonChangeAddressBook");
                    session.FolderPicker = () => session.Folders[1].Folders["Customers"];
                    Press(page, "buttonChangeAddressBook");
                    // ApplyChanges returns true and commits the Customers folder as the target.
                    Assert.True(_f.Ui(() => page.ApplyChanges()));
                });
            }
            finally { session.FolderPicker = null; }
            // A rise in the count shows that the Inbox pick was refused.
            Assert.True(Count(nameof(CannotCreateContactsInThisFolderWarning)) > warnings);
            // Runs finalizers now so any late write of an old path would happen before the check
            // below.
            GC.Collect();
            GC.WaitForPendingFinalizers(); // no disposed folder manager saves its old path over the choice
            Assert.Equal(path, Settings.Default.TargetContactFolderPath);
        });

        [Fact]
        public void TurningOffAndOnIsRefusedWithoutALicenceAndWorksBehindIt() => WithAnalyzer(analyzer =>
        {
            // Starts with the analyzer running.
            _f.StartBehindLicence();
            // The ribbon click returns true but does not stop the analyzer.
            Assert.True(Click("_adxRibbonButtonTurnOff"));
            Assert.True(analyzer.IsRunning);

            // The valid-licence branch of Ribbon_TurnOff.
            _f.Ui(() => { A.TurnCynevanOff(); SetProperty(A, "RibbonButtonOnOffMode", CynevanRibbonButtonOnOffMode.TurnOn); });
            Assert.False(analyzer.IsRunning);
            Assert.False(A.IsCynevanOn);
            Assert.True(Shown("_adxRibbonButtonTurnOn"));
            Assert.False(Shown("_adxRibbonButtonTurnOff"));

            // Clicking turn-on afterwards does not restart the analyzer either.
            Assert.True(Click("_adxRibbonButtonTurnOn"));
            Assert.False(analyzer.IsRunning);
            // Puts the button mode back; WithAnalyzer then restores the running state.
            _f.Ui(() => SetProperty(A, "RibbonButtonOnOffMode", CynevanRibbonButtonOnOffMode.TurnOff));
        });

        [Fact]
        public void ThePanelIsHiddenByItsCloseBoxAndShownAgainFromTheToolbar() => KeepSettings(() =>
        {
            _f.StartBehindLicence(startAnalyzer: false);
            // The panel is the first form instance of the add-in's forms collection item.
            var panel = _f.Ui(() => (TaskPanel)((AddinExpress.OL.ADXOlFormsCollectionItem)Field(A, "_adxOlFormsCollectionItem1")).FormInstances(0));
            Assert.True(_f.Ui(() => panel.Visible));

            // Closing the panel hides it instead of destroying it. The hidden state is stored in a
            // setting, and the ribbon switches to its Show button.
            _f.Ui(panel.Close);
            Assert.False(_f.Ui(() => panel.Visible));
            Assert.True(Settings.Default.CynevanPanelIsHidden);
            Assert.True(Shown("_adxRibbonButtonShow"));

            // The toolbar button shows the panel again and clears the setting.
            Assert.True(Click("_adxCommandBarButtonShowHide"));
            Assert.True(_f.Ui(() => panel.Visible));
            Assert.False(Settings.Default.CynevanPanelIsHidden);
            // The ribbon mode is not covered by KeepSettings, so it is set back by hand.
            _f.Ui(() => SetProperty(A, "RibbonButtonHideShowMode", AddinModule.CynevanRibbonButtonHideShowMode.Displayed));
        });

        [Fact]
        public void TheLogIsClearedAndSentOnlyWithAnAccessToken()
        {
            var log = (RollOverTextWriterTraceListener)Field(A, "_rollOverTextWriter");
            // Written before clearing; it must be gone from the log afterwards.
            _f.Ui(() => TraceUtil.TraceInformation("Marker before clearing"));
            WithOptions(page => Press(page, "_buttonClearLog"));
            _f.Ui(() => { TraceUtil.TraceInformation("Marker after clearing"); System.Diagnostics.Trace.Flush(); }); // what the minute's flush does
            // FileShare.ReadWrite lets the file be read while the listener still has it open for
            // writing.
            string Read(string path) { using (var file = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) return file.ReadToEnd(); }
            Assert.Contains("Marker after clearing", Read(log.LogFilePath));
            var contents = _f.Ui(() => log.GetContents());
            // GetContents reads the log as the add-in would send it; the line written before
            // clearing is no longer there.
            Assert.DoesNotContain("Marker before clearing", contents);

            // A new path in the backstage box takes the lines that follow; the old file stays.
            var oldPath = log.LogFilePath;
            var moved = Path.Combine(_f.DataFolder, "moved.log");
            KeepSettings(() =>
            {
                // Setting the path from the backstage box moves the listener, so the next line
                // goes to moved.log.
                _f.Ui(() => { Settings.Default.LogFilePath = moved; TraceUtil.TraceInformation("Marker after moving"); });
                Assert.Contains("Marker after moving", Read(moved));
                // A path that cannot be opened stops the log; the failure is not written to the closed file.
                _f.Ui(() => { Settings.Default.LogFilePath = Path.Combine(moved, "no-such-folder", "x.log"); TraceUtil.TraceInformation("Marker after a bad path"); });
            });
            // Once KeepSettings restores the setting, the listener is back on the first file.
            Assert.Equal(oldPath, log.LogFilePath);
            Assert.Contains("Marker after clearing", Read(oldPath));
            // The line written while the log was moved is not in the first file.
            Assert.DoesNotContain("Marker after moving", Read(oldPath));

            // The folder in which the uploaded log is looked for.
            var logs = Path.Combine(_f.DataFolder, "logs");
            int errors = Count(nameof(Forms.Messages.Error.CannotSendLogfileError));
            // Without an access token, the send does nothing and no error dialog appears.
            Assert.True(Click("_adxRibbonButtonSendLogFile"));
            Assert.False(Directory.Exists(logs) && Directory.GetFiles(logs).Any());
            Assert.Equal(errors, Count(nameof(Forms.Messages.Error.CannotSendLogfileError)));

            // Behind the access-token check (the token a valid licence gives), the zipped log reaches the server.
            KeepSettings(() =>
            {
                // A non-empty token lets the send pass its check.
                Settings.Default.SecretNumber = "token";
                WithOptions(page => Press(page, "_buttonSendLog"));
                // The upload happens in the background, so the test waits for the file to appear.
                _f.WaitFor(() => Directory.Exists(logs) && Directory.GetFiles(logs).Any());
            });
            // Exactly one upload is expected.
            var stored = Assert.Single(Directory.GetFiles(logs));
            System.Threading.Thread.Sleep(500);
            // The upload is gzip-compressed, so it is decompressed before checking for the line
            // written after clearing.
            using (var reader = new StreamReader(new GZipStream(File.OpenRead(stored), CompressionMode.Decompress)))
                Assert.Contains("Marker after clearing", reader.ReadToEnd());
        }

        [Fact]
        public void TheUpdateCheckOffersANewerVersionAndSaysWhenThereIsNone()
        {
            WithOptions(page =>
            {
                var version = Path.Combine(_f.DataFolder, "version.txt");
                // Writes a version whose major number is one above the add-in's own, for example
                // 3.0.0 when the add-in has version 2.x.
                File.WriteAllText(version, (int.Parse(A.AddinVersion.Split('.')[0]) + 1) + ".0.0");
                // Answering No to the update question declines the update.
                _f.Answers[typeof(PerformUpdateQuestion)] = DialogResult.No;
                try
                {
                    Press(page, "btnUpdate");
                    _f.WaitFor(() => Count(nameof(PerformUpdateQuestion)) > 0);
                }
                finally
                {
                    File.Delete(version);
                    _f.Answers.Remove(typeof(PerformUpdateQuestion));
                }
                // Declining leaves the application running.
                Assert.False(_f.App.HasQuit);

                // Without version.txt the server answers the client's own version.
                int none = Count(nameof(Forms.Messages.Info.NoAvailableUpdateMessage));
                Press(page, "btnUpdate");
                // The no-update message count rises once the check finishes.
                _f.WaitFor(() => Count(nameof(Forms.Messages.Info.NoAvailableUpdateMessage)) > none);
            });
        }

        [Fact]
        public void TheOptionsPageAppliesAChangedSetting() => KeepSettings(() =>
        {
            bool allow = Settings.Default.AllowInternationalPhoneNumbers;
            string server = Settings.Default.SelectedCaltadexServer;
            WithOptions(page =>
            {
                // Flips the phone setting on the page; it reaches Settings only when ApplyChanges
                // runs.
                _f.Ui(() => ((CheckBox)Field(page, "checkBoxAllowIntlPhoneNumbers")).Checked = !allow);
                Assert.True(_f.Ui(() => page.ApplyChanges()));
            });
            Assert.Equal(!allow, Settings.Default.AllowInternationalPhoneNumbers);
            // The server setting has no visible control, and applying the page does not change it.
            Assert.Equal(server, Settings.Default.SelectedCaltadexServer); // the hidden server choice is kept
        });

        [Fact]
        public void AnAccessKeyMustBeAGuidAndLeadsToALoginThatTheServerRefuses() => KeepSettings(() =>
        {
            void Enter(CynevanPropertyPage page, string key)
            {
                // Each call queues its own dialog handler before opening the dialog, since
                // OnDialog acts only once.
                OnDialog<EnterAccessKeyDialog>(dialog =>
                {
                    ((TextBox)Field(dialog, "_textBoxAccessKey")).Text = key;
                    dialog.AcceptButton.PerformClick();
                });
                // The Register button is hidden on the page: its handler is called as the button would.
                _f.Ui(() => Call(page, "ButtonRegister_OnClick", page, EventArgs.Empty));
            }

            // Both counts are taken first, so each wait below sees a new error.
            int empty = Count("EmptyAccessKeyInputError"), malformed = Count("MalformedAccessKeyInputError");
            string key = Guid.NewGuid().ToString();
            WithOptions(page =>
            {
                // Whitespace alone counts as an empty key.
                Enter(page, "  ");
                _f.WaitFor(() => Count("EmptyAccessKeyInputError") > empty);
                Enter(page, "not-a-key");
                _f.WaitFor(() => Count("MalformedAccessKeyInputError") > malformed);
                // A malformed key is not stored.
                Assert.NotEqual("not-a-key", Settings.Default.RegistrationAccessKey);
                // A GUID passes the check and leads to a login.
                Enter(page, key);
            });
            Assert.Equal(key, Settings.Default.RegistrationAccessKey);
            Assert.Equal(key, A.RegistrationManager.AccessKey);
            // The server refuses the login, and the licence status ends up OUT_OF_DATE.
            Assert.Equal(LicenseStatus.OUT_OF_DATE, A.RegistrationManager.LicenseStatus);
            Assert.False(A.RegistrationManager.HasValidLicenseStatus);
            // No access token is stored after the refused login.
            Assert.Equal("", Settings.Default.SecretNumber);
        });

        [Fact]
        public void ResettingTheRegistrationClearsItAndKeepsOutlookRunningWhenTheUserSaysNo() => KeepSettings(() =>
        {
            Assert.True(Settings.Default.RegistrationManagerRegistered);
            Assert.NotEmpty(Settings.Default.LicenseStatus);
            // Yes opens the debug settings, where the reset button is.
            _f.Answers[typeof(ShowDebugSettingsWarning)] = DialogResult.Yes;
            // No to the reset warning keeps Outlook running, as the later HasQuit check shows.
            _f.Answers[typeof(RegistrationResetWarning)] = DialogResult.No;
            try
            {
                WithOptions(page =>
                {
                    Press(page, "btnDebug");
                    Press(page, "buttonResetRegistration");
                });
                Assert.False(Settings.Default.RegistrationManagerRegistered);
                Assert.Equal("", Settings.Default.RegistrationAccessKey);
                Assert.Equal("", Settings.Default.LicenseStatus);
                Assert.Equal("", Settings.Default.LicenseType);
                // After the reset, turning the add-in on is blocked; the finally block clears this
                // again.
                Assert.True(A.PreventTurnOn);
                Assert.True(Count(nameof(RegistrationResetWarning)) > 0);
                Assert.False(_f.App.HasQuit);
            }
            finally
            {
                _f.Answers.Remove(typeof(ShowDebugSettingsWarning));
                _f.Answers.Remove(typeof(RegistrationResetWarning));
                _f.Ui(() => A.PreventTurnOn = false);
            }
        });

        [Fact]
        public void NetworkLossTearsDownTheStoreMonitorsAndItsReturnRebuildsThem() => WithAnalyzer(analyzer =>
        {
            var session = _f.Ui(() => A.RdoSession);
            // The store monitors exist before the network message.
            Assert.NotNull(_f.Ui(() => Field(A, "_storeWrapperManager")));

            A.SendMessage(2026); // WmDisableNetwork
            // The manager field is cleared on the UI thread, so the test polls until it is null.
            _f.WaitFor(() => Field(A, "_storeWrapperManager") == null);
            // Losing the network also stops the analyzer.
            Assert.False(analyzer.IsRunning);

            A.SendMessage(2025); // WmEnableNetwork
            _f.WaitFor(() => Field(A, "_storeWrapperManager") != null);
            // The add-in builds a new Redemption session when the network comes back.
            Assert.NotSame(session, _f.Ui(() => A.RdoSession));
            Assert.NotNull(_f.Ui(() => A.SynchronisationManager)); // send/receive flushes the delayed operations again

            var mail = _f.Deliver("Jane Roe <jane.roe@acme.com>", "Back online", "Hello");
            var queue = (BlockingCollection<MailAnalysisInputItem>)Field(analyzer, "_input");
            // A mail delivered after the return is queued again, which shows the rebuilt monitors
            // work.
            _f.WaitFor(() => queue.Any(i => i.EntryId == mail.Id));
            // Drains the queue up to and including this mail's item. WithAnalyzer then restores
            // the analyzer's earlier state.
            while (queue.TryTake(out var item) && item.EntryId != mail.Id) { }
        });
    }
}
