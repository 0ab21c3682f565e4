// Host example: plays Outlook's part, and no more, for the RenmeRa add-in. It builds the in-memory profile of the
// Outlook stand-in for a user address, creates RenmeRa.AddinModule and connects it through the Add-in Express
// stand-in as Outlook would, runs the WinForms message loop on its STA main thread and reads typed commands from
// standard input on another thread, running each on the UI thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.Mapi;
using Application = System.Windows.Forms.Application;
using Timer = System.Windows.Forms.Timer;

namespace OutlookHost
{
    public static class Program
    {
        const string Help = "commands: mail FILE | folders | items PATH | show PATH N | select PATH [N...] | controls | click ID | set ID VALUE | options | forms | press FORM BUTTON | sync | quit";

        static MapiProfile _profile;
        static ApplicationClass _app;
        static ADXAddinModule _module;
        static readonly ConcurrentQueue<string> Commands = new ConcurrentQueue<string>();

        [STAThread]
        public static int Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : "user@example.com";
            _profile = MapiProfile.Create(address);
            _app = new ApplicationClass(_profile);
            // A timer takes the typed commands on the UI thread, also inside the message loop of a dialog that a
            // command or the add-in opened. Each command is posted rather than run in the tick, which Mono does not
            // raise again until the handler returns (a command may open a dialog).
            var timer = new Timer { Interval = 100 };
            var ui = new WindowsFormsSynchronizationContext();
            timer.Tick += (s, e) => { string command; if (Commands.TryDequeue(out command)) ui.Post(c => Execute((string)c), command); };
            timer.Start();

            Console.WriteLine("Outlook (host example) started for {0}", address);
            Console.WriteLine(Help);
            new Thread(ReadCommands) { IsBackground = true, Name = "host commands" }.Start();
            _module = new RenmeRa.AddinModule();
            _module.Connect(_app, 16);
            _module.StartupComplete();
            _app.RaiseStartup();
            Application.Run();
            return 0;
        }

        static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0) Commands.Enqueue(line.Trim());
                if (line.Trim() == "quit") return;
            }
            Commands.Enqueue("quit");
        }

        static void Execute(string command)
        {
            try
            {
                Run(command);
            }
            catch (System.Exception e)
            {
                Console.WriteLine("error: {0}", e.InnerException?.Message ?? e.Message);
            }
        }

        static void Run(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "mail":
                    var mail = Deliver(arg);
                    Console.WriteLine("delivered \"{0}\" to {1}", mail.GetString("Subject"), mail.Folder.Path);
                    break;
                case "folders":
                    foreach (var store in _profile.MountedStores())
                        foreach (var folder in store.IpmRoot.SelfAndDescendants())
                            Console.WriteLine("{0}  ({1} items)", folder.Path, _profile.Snapshot(folder.Messages).Count);
                    break;
                case "items":
                    var items = _profile.Snapshot(_profile.FindFolderByPath(arg).Messages);
                    for (var i = 0; i < items.Count; i++)
                        Console.WriteLine("{0}. {1}  {2}", i + 1, items[i].MessageClass, items[i].GetString("Subject") ?? items[i].GetString("FullName"));
                    break;
                case "show":
                    Show(ItemAt(arg));
                    break;
                case "select":
                    var words = arg.Split(' ');
                    _app.Explorer.Select(words[0], words.Skip(1).Select(int.Parse).ToArray());
                    Console.WriteLine(words.Length > 1 ? "{0} item(s) selected" : "folder {1} selected", words.Length - 1, words[0]);
                    break;
                case "controls":
                    foreach (var c in _module.ListControls())
                        Console.WriteLine("{0,-50} {1,-30} {2} {3}", c.Name, c.Caption, c.Enabled ? "enabled" : "disabled", c.Shown ? "visible" : "hidden");
                    break;
                case "click":
                    Console.WriteLine(_module.Click(arg) ? "clicked {0}" : "{0} is hidden or disabled", arg);
                    break;
                case "set":
                    var idValue = arg.Split(new[] { ' ' }, 2);
                    Console.WriteLine(_module.SetValue(idValue[0], idValue.Length > 1 ? idValue[1] : "") ? "set {0}" : "{0} is hidden or disabled", idValue[0]);
                    break;
                case "options":
                    ShowOptions();
                    break;
                case "forms":
                    foreach (Form form in Application.OpenForms)
                        Console.WriteLine("{0}: \"{1}\" [{2}]", form.GetType().Name, form.Text,
                            string.Join(", ", Buttons(form).Select(b => b.Text)));
                    break;
                case "press":
                    Press(arg);
                    break;
                case "sync":
                    _profile.SendReceive();
                    Console.WriteLine("send/receive done");
                    break;
                case "quit":
                    _app.Quit();
                    _module.BeginShutdown();
                    _module.Disconnect();
                    Console.WriteLine("Outlook closed");
                    // A dialog still open (the command ran inside its loop) keeps Mono's outer loop running.
                    if (Application.OpenForms.Cast<Form>().Any(f => f.Modal)) Environment.Exit(0);
                    Application.Exit();
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        /// <summary>A file of From/To/Cc/Subject/Date headers, a blank line, then the body.</summary>
        static MessageRecord Deliver(string path)
        {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var lines = File.ReadAllLines(path);
            var i = 0;
            for (; i < lines.Length && lines[i].Trim().Length > 0; i++)
            {
                var colon = lines[i].IndexOf(':');
                if (colon > 0) headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            string Header(string name) => headers.TryGetValue(name, out var value) ? value : null;
            var body = string.Join("\r\n", lines.Skip(i + 1));
            DateTime date;
            return _profile.DeliverMail(Header("From"), Header("To") ?? _profile.UserAddress, Header("Subject"), body, Header("Cc"),
                DateTime.TryParse(Header("Date"), out date) ? date : (DateTime?)null);
        }

        static MessageRecord ItemAt(string arg)
        {
            var space = arg.LastIndexOf(' ');
            var items = _profile.Snapshot(_profile.FindFolderByPath(arg.Substring(0, space)).Messages);
            return items[int.Parse(arg.Substring(space + 1)) - 1];
        }

        static void Show(MessageRecord item)
        {
            Console.WriteLine("{0} {1}", item.MessageClass, item.Id);
            lock (_profile.SyncRoot)
                foreach (var kv in item.Props.OrderBy(p => p.Key))
                {
                    var value = kv.Value is UserPropertyRecord user ? user.Value : kv.Value;
                    if (value != null && value.ToString().Length > 0)
                        Console.WriteLine("  {0} = {1}", kv.Key, value.ToString().Replace("\r\n", " | ").Replace("\n", " | "));
                }
        }

        /// <summary>Outlook's Options dialog with the add-in's page; OK and Apply apply it when it is dirty.</summary>
        static void ShowOptions()
        {
            var page = _module.CreatePropertyPage();
            var dialog = new Form { Text = "Options", ClientSize = new System.Drawing.Size(page.Width + 20, page.Height + 60) };
            page.Location = new System.Drawing.Point(10, 10);
            var ok = new Button { Text = "OK", Left = dialog.ClientSize.Width - 170, Top = dialog.ClientSize.Height - 40 };
            var apply = new Button { Text = "Apply", Left = dialog.ClientSize.Width - 90, Top = ok.Top };
            ok.Click += (s, e) => { page.ApplyChanges(); dialog.Close(); };
            apply.Click += (s, e) => page.ApplyChanges();
            dialog.Controls.AddRange(new Control[] { page, ok, apply });
            // The dialog opens modeless and Execute returns at once, while Outlook's own Options
            // dialog is modal. That is why a later "press Options OK" command can reach the
            // dialog's buttons.
            dialog.Show();
            Console.WriteLine("Options dialog open (press Options OK)");
        }

        static IEnumerable<Button> Buttons(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => c is Button b ? new[] { b } : Buttons(c));

        /// <summary>press FORM BUTTON: clicks the button of that text on the open form of that type or caption.</summary>
        static void Press(string arg)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
            {
                if (!arg.StartsWith(form.GetType().Name + " ") && !arg.StartsWith(form.Text + " ")) continue;
                var text = arg.StartsWith(form.GetType().Name + " ") ? arg.Substring(form.GetType().Name.Length + 1) : arg.Substring(form.Text.Length + 1);
                var button = Buttons(form).FirstOrDefault(b => b.Text.Replace("&", "") == text);
                if (button == null) continue;
                Console.WriteLine("pressed {0} on {1}", text, form.GetType().Name);
                button.PerformClick();
                return;
            }
            Console.WriteLine("no such form or button: {0}", arg);
        }
    }
}
