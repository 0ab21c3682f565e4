// Stand-in for Add-in Express (AddinExpress.MSO): the add-in module, its events and the module-level
// components (task pane, Outlook application events), written from what RenmeRa calls.
// The calls a host (Outlook) makes on the module are in Host.cs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp { ohaOutlook = 1 }
    public enum ADXCTPOutlookWindow { adxcpRead = 1 }

    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);
    public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);

    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(Exception error) { ADXError = error; }
        public Exception ADXError { get; }
        public bool Handled { get; set; }
    }

    public class ADXSendMessageEventArgs : EventArgs
    {
        public ADXSendMessageEventArgs(int message) { Message = message; }
        public int Message { get; }
    }

    /// <summary>The child lists of the components (Controls, Items, TopItems, TaskPanes...).</summary>
    public class ADXList<T> : List<T> { }

    public partial class ADXAddinModule : Component
    {
        private Control _messageWindow;
        private SynchronizationContext _uiContext;
        private bool _disposed;

        public ADXAddinModule()
        {
            CurrentInstance = this;
            // SendMessage posts to the thread that builds the module (Outlook's UI thread).
            _uiContext = SynchronizationContext.Current;
            try
            {
                _messageWindow = new Control();
                var handle = _messageWindow.Handle;
            }
            catch (Exception)
            {
                // No display: messages go through the synchronization context, or run at once.
                _messageWindow = null;
            }
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        public static void ADXRegister(Type t) { }
        public static void ADXUnregister(Type t) { }

        public virtual IContainer GetContainer() { return null; }

        public object HostApplication { get; private set; }
        public int HostMajorVersion { get; private set; }

        public string PageType { get; set; }
        public bool RegisterForAllUsers { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public ADXList<ADXTaskPane> TaskPanes { get; } = new ADXList<ADXTaskPane>();

        private ADXList<ADXCommandBar> _commandBars;
        /// <summary>The module's command bars (toolbars and context menus); one removed here is no longer shown.</summary>
        public ADXList<ADXCommandBar> CommandBars
        {
            get
            {
                if (_commandBars == null)
                {
                    var bars = Components.OfType<ADXCommandBar>().ToList();
                    if (bars.Count == 0) return new ADXList<ADXCommandBar>();
                    _commandBars = new ADXList<ADXCommandBar>();
                    _commandBars.AddRange(bars);
                }
                return _commandBars;
            }
        }

        private string _addinName;
        public string AddinName
        {
            get
            {
                if (_addinName == null)
                {
                    var assembly = GetType().Assembly;
                    var title = assembly.GetCustomAttribute<AssemblyTitleAttribute>();
                    _addinName = string.IsNullOrEmpty(title?.Title) ? assembly.GetName().Name : title.Title;
                }
                return _addinName;
            }
            set { _addinName = value; }
        }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXError_EventHandler OnError;
        public event ADXSendMessage_EventHandler OnSendMessage;
        public event ADXRibbonLoaded_EventHandler OnRibbonLoaded;

        /// <summary>Posts the message to the UI thread; OnSendMessage is raised there later. Any thread.</summary>
        public void SendMessage(int message)
        {
            Action raise = () => RunSafely(() => OnSendMessage?.Invoke(this, new ADXSendMessageEventArgs(message)));
            if (_disposed) return; // the module's message window is gone: the message is lost
            var window = _messageWindow;
            if (window != null)
            {
                try
                {
                    window.BeginInvoke(raise);
                }
                catch (InvalidOperationException)
                {
                    // Disposed meanwhile: lost as well.
                }
            }
            else if (_uiContext != null)
            {
                _uiContext.Post(_ => raise(), null);
            }
            else
            {
                raise();
            }
        }

        // ClickTwice / MSI deployment: this installation is not deployed by an MSI package.
        public bool IsMSINetworkDeployed() { return false; }
        public bool IsMSIUpdatable() { return false; }
        public string CheckForMSIUpdates() { return string.Empty; }

        /// <summary>Starts the process of a command line ("program" arguments...).</summary>
        public bool CreateProcess(string commandLine)
        {
            string line = (commandLine ?? string.Empty).Trim();
            string file, arguments;
            if (line.StartsWith("\""))
            {
                int end = line.IndexOf('"', 1);
                if (end < 0) end = line.Length;
                file = line.Substring(1, end - 1);
                arguments = end + 1 < line.Length ? line.Substring(end + 1).Trim() : string.Empty;
            }
            else
            {
                int space = line.IndexOf(' ');
                file = space < 0 ? line : line.Substring(0, space);
                arguments = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            }
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                return process != null;
            }
        }

        /// <summary>Runs an event handler as Add-in Express does: an exception goes to OnError.</summary>
        internal void RunSafely(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        internal void ReportError(Exception ex)
        {
            var e = new ADXErrorEventArgs(ex);
            try
            {
                OnError?.Invoke(e);
            }
            catch (Exception inner)
            {
                Console.Error.WriteLine("Add-in error handler failed: " + inner);
            }
            if (!e.Handled)
            {
                Console.Error.WriteLine("Unhandled add-in error: " + ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                foreach (var events in Components.OfType<ADXOutlookAppEvents>())
                    events.Detach();
                GetContainer()?.Dispose();
                _messageWindow?.Dispose();
                _messageWindow = null;
                // CurrentInstance stays: the add-in's timers, threads and finalizers that outlive the module use it.
            }
            base.Dispose(disposing);
        }

        /// <summary>The components the designer put in the module's container.</summary>
        internal IEnumerable<IComponent> Components
        {
            get
            {
                var container = GetContainer();
                return container == null ? Enumerable.Empty<IComponent>() : container.Components.Cast<IComponent>().ToList();
            }
        }
    }

    public class ADXTaskPane : Component
    {
        public ADXTaskPane(IContainer container) { container?.Add(this); }
        public string ControlProgID { get; set; }
        public ADXCTPOutlookWindow OutlookWindows { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public string Caption { get; set; }
    }

    /// <summary>Forwards the events of the Outlook Application the module is connected to.</summary>
    public class ADXOutlookAppEvents : Component
    {
        private readonly List<KeyValuePair<EventInfo, Delegate>> _hooks = new List<KeyValuePair<EventInfo, Delegate>>();
        private object _application;

        public ADXOutlookAppEvents(IContainer container) { container?.Add(this); }

        public event EventHandler Quit;
        public event EventHandler MAPILogonComplete;

        internal void Attach(ADXAddinModule module, object application)
        {
            Detach();
            _application = application;
            if (application == null) return;
            Hook("Quit", () => module.RunSafely(() => Quit?.Invoke(this, EventArgs.Empty)));
            Hook("MAPILogonComplete", () => module.RunSafely(() => MAPILogonComplete?.Invoke(this, EventArgs.Empty)));
        }

        internal void Detach()
        {
            foreach (var hook in _hooks)
                hook.Key.RemoveEventHandler(_application, hook.Value);
            _hooks.Clear();
            _application = null;
        }

        // The application's events are found by name, on its class or on one of its interfaces
        // (Outlook declares them on ApplicationEvents_11_Event, often implemented explicitly).
        private void Hook(string name, Action raise)
        {
            var type = _application.GetType();
            var ev = type.GetEvent(name) ?? type.GetInterfaces().Select(i => i.GetEvent(name)).FirstOrDefault(e => e != null);
            if (ev == null) return;
            var invoke = ev.EventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression body = Expression.Invoke(Expression.Constant(raise));
            if (invoke.ReturnType != typeof(void))
                body = Expression.Block(body, Expression.Default(invoke.ReturnType));
            var handler = Expression.Lambda(ev.EventHandlerType, body, parameters).Compile();
            ev.AddEventHandler(_application, handler);
            _hooks.Add(new KeyValuePair<EventInfo, Delegate>(ev, handler));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Detach();
            base.Dispose(disposing);
        }
    }
}
