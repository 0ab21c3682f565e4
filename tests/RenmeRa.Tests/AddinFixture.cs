using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.Mapi;
using RenmeRa.Properties;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace RenmeRa.Tests
{
    /// <summary>
    /// The add-in as the host example joins it: a profile in memory, the module built and connected through the
    /// stand-ins on an STA thread running a message loop, and the server stand-in on its own port. Dialogs that
    /// the add-in opens are answered from <see cref="Answers"/> (default: the form's accept button, else OK) and
    /// recorded in <see cref="Shown"/>; one answered DialogResult.None is left to the test.
    /// </summary>
    public sealed class AddinFixture : IDisposable
    {
        public static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("RENMERA_TEST_PORT") ?? "18731");
        public readonly string UserAddress = "user@example.com";
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "renmera-tests-" + Guid.NewGuid().ToString("N"));
        public readonly Dictionary<Type, DialogResult> Answers = new Dictionary<Type, DialogResult>();
        public readonly List<string> Shown = new List<string>();
        public MapiProfile Profile { get; private set; }
        public ApplicationClass App { get; private set; }
        public AddinModule Addin { get; private set; }

        readonly Thread _uiThread;
        readonly Process _server;
        Control _ui;

        /// <summary>The add-in already started in this run; a later collection's fixture shares it.</summary>
        static AddinFixture _started;

        /// <summary>Set when the quit test will run after the other collections: they leave the add-in to it.</summary>
        public static bool LeaveToQuit;

        public AddinFixture()
        {
            if (_started != null)
            {
                DataFolder = _started.DataFolder; Answers = _started.Answers; Shown = _started.Shown;
                Profile = _started.Profile; App = _started.App; Addin = _started.Addin;
                _uiThread = _started._uiThread; _server = _started._server; _ui = _started._ui;
                return;
            }
            _started = this;
            Directory.CreateDirectory(DataFolder);
            var exe = Path.Combine(Path.GetDirectoryName(typeof(AddinFixture).Assembly.Location), "CaltadexServer.exe");
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + Port + " --data \"" + DataFolder + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            _server.StandardOutput.ReadLine();
            // The server prints every request; unread, its output pipe fills and the server blocks.
            new Thread(() => _server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();

            foreach (System.Configuration.SettingsProperty property in Settings.Default.Properties)
                if (Settings.Default[property.Name] is string url && url.Contains("127.0.0.1:8731"))
                    Settings.Default[property.Name] = url.Replace(":8731", ":" + Port);

            Answers[typeof(Forms.Messages.Questions.CreateAddinAddressBookQuestion)] = DialogResult.Yes;
            var started = new ManualResetEvent(false);
            _uiThread = new Thread(() =>
            {
                _ui = new Control();
                _ui.CreateControl();
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                started.Set();
                Application.Run();
            }) { IsBackground = true, Name = "Outlook UI" };
            _uiThread.SetApartmentState(ApartmentState.STA);
            _uiThread.Start();
            started.WaitOne();

            Ui(() =>
            {
                Profile = MapiProfile.Create(UserAddress);
                App = new ApplicationClass(Profile);
                Addin = new AddinModule();
                Addin.Connect(App, 16);
                Addin.StartupComplete();
                App.RaiseStartup();
            });
            WaitFor(() => Addin.RegistrationManager != null && Addin.RegistrationManager.RegisterComplete, 150);
            // Under Mono a login can wait out the SOAP timeout and fail; the add-in logs in again at its next
            // activity (LogActivity), as here.
            if (Ui(() => Settings.Default.LicenseStatus.Length == 0))
                Ui(() => Addin.RegistrationManager_Login());
            WaitFor(() => Settings.Default.LicenseStatus.Length > 0);
        }

        /// <summary>Runs on the UI thread and waits for it.</summary>
        public void Ui(Action action) => _ui.Invoke(action);

        public T Ui<T>(Func<T> func) => (T)_ui.Invoke(func);

        /// <summary>Waits until the condition holds, letting the UI thread run; fails after the timeout.</summary>
        /// <remarks>Under Mono a call to the server now and then waits out the client's one-minute timeout.</remarks>
        public void WaitFor(Func<bool> condition, int seconds = 90)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!Ui(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(100);
            }
        }

        /// <summary>What the valid-licence branch runs (RegistrationManager_OnLicenseStatusChanged): the feedback
        /// manager and the add-in's operations, with the mail analyzer loaded at logon. The analyzer is started as
        /// TurnCynevanOn does behind its licence check.</summary>
        public void StartBehindLicence(bool startAnalyzer = true)
        {
            Ui(() =>
            {
                if (!Addin.AddinOperationsStarted)
                {
                    SetProperty(Addin, "FeedbackManager", new WCF.FeedbackManager());
                    Call(Addin, "StartAddinOperations");
                }
                // A refusal seen by an earlier test disabled the buttons that the operations' start enabled.
                Call(Addin, "Enable_CommandButtons_TurnOnOff");
                if (startAnalyzer)
                    Addin.MailAnalyzer.Start(false);
            });
        }

        /// <summary>Delivers a mail into the Inbox as Outlook does.</summary>
        public MessageRecord Deliver(string from, string subject, string body) =>
            Ui(() => Profile.DeliverMail(from, UserAddress, subject, body));

        /// <summary>The analyzer's input queue, where the Inbox monitor puts new mail.</summary>
        public System.Collections.Concurrent.BlockingCollection<Engine.MailAnalysis.MailAnalysisInputItem> Queue =>
            (System.Collections.Concurrent.BlockingCollection<Engine.MailAnalysis.MailAnalysisInputItem>)Field(Addin.MailAnalyzer, "_input");

        /// <summary>The store wrapper queues the delivered mail; behind the access-token check, the mail is posted to
        /// the server as the analyzer engine posts it, and its reply is processed by the engine.</summary>
        public void Analyze(MessageRecord mail)
        {
            WaitFor(() => Queue.Any(i => i.EntryId == mail.Id));
            var item = Queue.First(i => i.EntryId == mail.Id);
            var session = Addin.RdoSession;
            var response = new Engine.PostSubmitter(Addin.ServerUrl, "", "", "",
                Extensions.MailItemExtensions.GetMailSourceParameters(session.GetMessageFromID(mail.Id))).SynchronousPost();
            Call(Field(Addin.MailAnalyzer, "_analyzerEngine"), "ProcessServerResponseForMail", session, item, response);
        }

        public static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);

        public static void SetProperty(object target, string name, object value) =>
            target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        void AnswerDialogs()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                lock (Shown) Shown.Add(form.GetType().Name);
                bool given = Answers.TryGetValue(form.GetType(), out var result);
                if (given && result == DialogResult.None) continue; // the test drives it
                var answer = given
                    ? (Action)(() => form.DialogResult = result)
                    : form.AcceptButton != null ? (Action)form.AcceptButton.PerformClick : () => form.DialogResult = DialogResult.OK;
                form.BeginInvoke(answer);
            }
        }

        public void Dispose()
        {
            if (LeaveToQuit)
            {
                LeaveToQuit = false;
                return;
            }
            try
            {
                Ui(() =>
                {
                    App.Quit();
                    Addin.BeginShutdown();
                    Addin.Disconnect();
                    Application.ExitThread();
                });
            }
            finally
            {
                _server.Kill();
            }
        }
    }

    [CollectionDefinition("Addin")]
    public class AddinCollection : ICollectionFixture<AddinFixture> { }
}
