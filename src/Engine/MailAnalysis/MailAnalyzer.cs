/*
 * Keeps a saved queue of mail items waiting for analysis. A background thread takes these items in
 * batches, posts each mail's source to a remote server, and merges the signature vCard in the
 * reply into an Outlook contact. Load restores the pending items from a binary file, or falls back
 * to a fresh instance, and Save writes them back. The engine thread starts as soon as an instance
 * is built, but it only processes items between Start and Stop. While an item is being sent it
 * moves from the queue into an in-flight set, and from there it is forgotten on success or put
 * back on failure. Other add-in code enqueues new mail and marks deleted messages, and a set of
 * lock objects and flags coordinates this with the engine thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using RenmeRa.Engine.ContactMerging;
using RenmeRa.Exceptions;
using RenmeRa.Extensions;
using Redemption;
using CaltadexServerException = RenmeRa.Exceptions.CaltadexServerException;
using Thought.vCards;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.ComMarshalling;
using RenmeRa.WCF;
using StringExtensions = RenmeRa.Extensions.StringExtensions;

namespace RenmeRa.Engine.MailAnalysis
{
    //  Synchronized queue of Outlook mail items being analyzed, for contact retrieval.
    //  The items are enqueued by the main thread and dequeued by a dedicated thread.
    [Serializable]
    public sealed class MailAnalyzer : TalsatoObject, IDisposable, INotifyPropertyChanged
    {
        #region Attributes

        // URLs sometimes use a "protocol+" pattern
        private const string UrlProtocolPattern = @"(http|https|ftp|mail)\\+://";

        /// <summary>
        /// Set by Start and Stop under the activity lock. The engine thread reads it on every pass
        /// of its loop and processes nothing while it is false.
        /// </summary>
        [NonSerialized]
        private bool _isRunning;
        /// <summary>
        /// Runs MailAnalyzerEngine.Run. It is created and started in
        /// InitializeNonSerializedMembers, and aborted when the add-in module reports IsQuitting or
        /// when Abort is called.
        /// </summary>
        [NonSerialized]
        private Thread _analyzerThread;
        [NonSerialized]
        private MailAnalyzerEngine _analyzerEngine;

        /// <summary>
        /// The only queue content written to the file. Save copies the live queue into it just
        /// before writing, and InitializeNonSerializedMembers copies it back into a new queue.
        /// Between those two moments it can differ from the live queue.
        /// </summary>
        private readonly List<MailAnalysisInputItem> _serializedInput;

        /// <summary>
        /// Live queue of items waiting for analysis. Dispose sets it to null, and the methods that
        /// touch it afterwards check for null first.
        /// </summary>
        [NonSerialized] 
        private MailAnalysisQueue _input;

        /// <summary>
        /// Items taken from the queue and currently being sent or processed, used as a set: the int
        /// value is always 1 and is never read. Items leave it on success through
        /// RemoveMailItemFromInputQueue, or go back to the queue through
        /// ReenqueueMailItemForAnalysis or ReenqueueAllAnalyzingMails.
        /// </summary>
        [NonSerialized]
        private ConcurrentDictionary<MailAnalysisInputItem, int> _analyzing;

        /// <summary>
        /// Guards the two deleted-message lists. The methods that write them always take it inside
        /// _serializationLockObject.
        /// </summary>
        [NonSerialized]
        private object _deletedMessagesLockObject;
        /// <summary>
        /// Store id and entry id pairs that the add-in reported as deleted. An item matching one is
        /// dropped when the engine reaches it, and the pair is then removed.
        /// </summary>
        [NonSerialized]
        private List<Couple<string>> _deletedMessagesWithEntryId;
        /// <summary>
        /// Same role as the entry-id list, but keyed by store id and source key.
        /// </summary>
        [NonSerialized]
        private List<Couple<string>> _deletedMessagesWithSourceId;

        /// <summary>
        /// Serialized with the object, but overwritten with the path passed to Load. Save therefore
        /// writes back to the file the instance was loaded from or created for.
        /// </summary>
        private string _filePath;

        /// <summary>
        /// Grids registered through AddLogEventDataGridView; this class only stores them and hands
        /// them out.
        /// </summary>
        [NonSerialized] 
        private List<DataGridView> _logEventsDataGridViews;
        /// <summary>
        /// Backing field of IsCommunicating. It is true while the engine sends a batch, and
        /// IsAlreadyBusy then skips a pass.
        /// </summary>
        [NonSerialized]
        private bool _isCommunicatingWithCynevan;
        /// <summary>
        /// Backing field of CaltadexServerOnError. It is set on a web or WCF failure to end the
        /// current batch, and the engine clears it at the start of each pass.
        /// </summary>
        [NonSerialized]
        private bool _caltadexServerOnError;
        /// <summary>
        /// Taken only when CaltadexServerOnError actually changes value.
        /// </summary>
        [NonSerialized]
        private object _serverErrorLockObject;

        /// <summary>
        /// Held by Start and Stop while they flip _isRunning and pulse the monitor.
        /// </summary>
        [NonSerialized]
        private object _analysisThreadActivityLockObject;

        /// <summary>
        /// Held by Save and by every method that puts items into the queue, takes them out of the
        /// in-flight set, or records deleted messages. Because of this, a Save never runs in the
        /// middle of one of those moves.
        /// </summary>
        [NonSerialized] 
        private object _serializationLockObject;

        /// <summary>
        /// Created only when the AsynchronousAnalysisRequests setting is on. The quitting handler
        /// checks the same setting before calling Set on it.
        /// </summary>
        [NonSerialized]
        private AutoResetEvent _analysisWaitHandle;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds an analyzer with an empty queue and starts the engine thread through
        /// InitializeNonSerializedMembers. Any exception is logged rather than thrown to the
        /// caller.
        /// </summary>
        public MailAnalyzer(string path)
        {
            try
            {
                // The field is readonly, so it can only be created here. After deserialization its
                // value comes from the file instead.
                _serializedInput = new List<MailAnalysisInputItem>();
                _deletedMessagesWithEntryId = new List<Couple<string>>();
                _deletedMessagesWithSourceId = new List<Couple<string>>();
                // This call creates the deleted-message lists again, together with every other
                // non-serialized member.
                InitializeNonSerializedMembers(path);
                TraceUtil.TraceInformation("Created CynevanMailAnalyzer");
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Creates every [NonSerialized] member, which the binary formatter leaves at its default
        /// after loading. That is why it runs both in the constructor and after Deserialize in
        /// Load. It refills the live queue from _serializedInput, resets all flags to idle,
        /// subscribes to the add-in module's PropertyChanged, and starts the engine thread last.
        /// Putting the thread last means the queue, the in-flight set and the locks already exist
        /// when the thread begins to use them.
        /// </summary>
        private void InitializeNonSerializedMembers(string path)
        {
            try
            {
                _serializationLockObject = new object();

                if (Properties.Settings.Default.AsynchronousAnalysisRequests)
                {
                    _analysisWaitHandle = new AutoResetEvent(false);
                }

                _filePath = path;
                _input = new MailAnalysisQueue();
                // After a load this restores the items that were pending at the last Save; in a
                // brand new instance the list is empty.
                _input.AddRange(_serializedInput);
                _deletedMessagesLockObject = new object();
                _deletedMessagesWithEntryId = new List<Couple<string>>();
                _deletedMessagesWithSourceId = new List<Couple<string>>();
                _analyzing = new ConcurrentDictionary<MailAnalysisInputItem, int>();
                // _isAnalyzing and its lock are declared further down, but they are non-serialized
                // too, so they are reset here as well.
                _analyzingFlagSyncObject = new object();
                _isAnalyzing = false;
                _analysisThreadActivityLockObject = new object();
                _isRunning = false;
                // This goes through the property, but the backing field is already false at this
                // point. The setter therefore returns early and raises no PropertyChanged.
                IsCommunicating = false;
                _logEventsDataGridViews = new List<DataGridView>();
                _serverErrorLockObject = new object();

                // Dispose undoes this subscription. Until then, the add-in module's event keeps a
                // reference to this analyzer.
                AddinModule.PropertyChanged += AddinModuleOnPropertyChanged;

                _analyzerEngine = new MailAnalyzerEngine(this);
                // IsBackground means that a loop still sleeping does not keep the process alive at
                // exit.
                _analyzerThread = new Thread(_analyzerEngine.Run)
                {
                    Name = "Mail Analyzer Engine Thread",
                    IsBackground = true
                };
                _analyzerThread.Start();
            }
            catch(Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Reacts only to the IsQuitting property. It aborts the engine thread, which Run catches
        /// as a ThreadAbortException, and it sets the wait handle when asynchronous requests are
        /// configured.
        /// </summary>
        private void AddinModuleOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            try
            {
                if (propertyChangedEventArgs.PropertyName == "IsQuitting")
                {
                    TraceUtil.TraceInformation("Application is quitting, abord Mail Analyzer thread");
                    _analyzerThread.Abort();

                    TraceUtil.TraceInformation("Add-in is quitting, raise synchronization flag to free analysis loop");
                    if (Properties.Settings.Default.AsynchronousAnalysisRequests)
                    {
                        _analysisWaitHandle.Set();
                    }
                }
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// In this path Dispose(false) leaves the queue alone and only unsubscribes from the add-in
        /// module.
        /// </summary>
        ~MailAnalyzer()
        {
            try
            {
                Dispose(false);
                GC.SuppressFinalize(this);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Restores an analyzer from the binary file at path, or creates a fresh one when the file
        /// is missing or cannot be read back. Either way the engine thread is already running when
        /// the method returns. On any other error it logs the error and returns null, and the trace
        /// indent is restored in every case.
        /// </summary>
        public static MailAnalyzer Load(string path)
        {
            var currentTraceIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Loading Mail analyzer from {0}", path);
                TraceUtil.Indent();

                MailAnalyzer mailAnalyzer;
                if (File.Exists(path))
                {
                    using (var fileStream = File.OpenRead(path))
                    {
                        var fmt = new BinaryFormatter();
                        // The binder checks each type name before the formatter creates the type.
                        // A rejection throws, lands in the catch below, and the saved state is
                        // replaced by a new, empty analyzer.
                        fmt.Binder = new MailAnalyzerSerializationBinder();

                        try
                        {
                            mailAnalyzer = (MailAnalyzer)(fmt.Deserialize(fileStream));

                            // A deserialized object whose list is null is treated like a failed
                            // read, so it also falls back to a new instance.
                            if (mailAnalyzer._serializedInput == null)
                            {
                                throw new NullReferenceException("_input");
                            }

                            // Deserialization does not run constructors, so the non-serialized
                            // members and the engine thread are set up here.
                            mailAnalyzer.InitializeNonSerializedMembers(path);
                        }
                        catch (Exception exception)
                        {
                            TraceUtil.TraceError("CynevanMailAnalyzer.Load({0}) serialization exception: the serialized form is too old. Create new instance.\n{1}", path, exception);
                            // Pending items in a file that cannot be read are not recovered. The
                            // new instance starts empty, and its next Save overwrites the file.
                            mailAnalyzer = new MailAnalyzer(path);
                        }
                    }

                    TraceUtil.TraceInformation("Loaded mail analyzer with {0} items in the input queue", mailAnalyzer._input.Count);
                }
                else
                {
                    mailAnalyzer = new MailAnalyzer(path);
                    TraceUtil.TraceInformation("Instantiated a brand new mail analyzer");
                }

                return mailAnalyzer;
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
                return null;
            }
            finally
            {
                TraceUtil.IndentLevel = currentTraceIndent;
            }
        }

        // Only lets the analyzer's own types and basic framework types be read back from the saved file
        private sealed class MailAnalyzerSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Splits the requested name into the assembly short name, the outer type name and the
            /// namespace. Cutting at the first '[' drops generic arguments: for
            /// "System.Collections.Generic.List`1[[...]]" the outer name is
            /// "System.Collections.Generic.List`1" and the namespace is
            /// "System.Collections.Generic". A name with no dot gets an empty namespace, which
            /// fails the mscorlib test.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var assembly = new System.Reflection.AssemblyName(assemblyName).Name;
                var outerTypeName = typeName.Split('[')[0];
                var lastDot = outerTypeName.LastIndexOf('.');
                var typeNamespace = lastDot < 0 ? string.Empty : outerTypeName.Substring(0, lastDot);

                // Accepted names are any type from this assembly, and mscorlib types whose
                // namespace is exactly System or System.Collections.Generic, except
                // DelegateSerializationHolder. Sub-namespaces do not match because the comparison
                // is exact.
                var allowed = assembly == typeof(MailAnalyzer).Assembly.GetName().Name
                    || (assembly == "mscorlib"
                        && (typeNamespace == "System" || typeNamespace == "System.Collections.Generic")
                        && outerTypeName != "System.DelegateSerializationHolder");
                if (!allowed)
                {
                    throw new SerializationException(string.Format("Unexpected type {0} in the serialized mail analyzer", typeName));
                }

                // Returning null after the check leaves the actual type resolution to the
                // formatter's default behaviour.
                return null;
            }
        }

        /// <summary>
        /// Copies the live queue into _serializedInput and writes the whole object to _filePath
        /// with BinaryFormatter. Both steps run under the serialization lock, so no enqueue or
        /// requeue happens mid-copy. Non-serialized members are not written, so in-flight items are
        /// only saved if they were moved back to the queue first, as Stop does. Errors are logged,
        /// not thrown.
        /// </summary>
        public void Save()
        {
            var currentTraceIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Saving Mail analyzer to {0}", _filePath);
                TraceUtil.Indent();

                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    TraceUtil.TraceInformation("CynevanMailAnalyzer.Save: lock acquired");

                    _serializedInput.Clear();
                    // After Dispose the list stays empty, so the file is written with no pending
                    // items.
                    if (_input == null)
                    {
                        TraceUtil.TraceInformation("CynevanMailAnalyzer.Save: disposed input, do not serialize");
                    }
                    else
                    {
                        _serializedInput.AddRange(_input);
                    }

                    using (var fileStream = File.OpenWrite(_filePath))
                    {
                        var fmt = new BinaryFormatter();
                        fmt.Serialize(fileStream, this);
                    }
                }

                TraceUtil.TraceInformation("CynevanMailAnalyzer.Save: lock released");
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
            finally
            {
                TraceUtil.IndentLevel = currentTraceIndent;
            }
        }

        /// <summary>
        /// Public disposal: it runs the full cleanup and suppresses finalization, logging any
        /// exception instead of throwing it.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// With disposing true it disposes the queue and sets it to null, which turns later queue
        /// operations into traced or logged no-ops. In both modes it unsubscribes from the add-in
        /// module. A second call finds the queue already null, and removing a handler that is no
        /// longer attached has no effect.
        /// </summary>
        public void Dispose(bool disposing)
        {
            try
            {
                if (disposing && _input != null)
                {
                    _input.Dispose();
                    _input = null;
                }

                AddinModule.PropertyChanged -= AddinModuleOnPropertyChanged;
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
        }

        [NonSerialized] 
        private object _analyzingFlagSyncObject;
        [NonSerialized]
        private bool _isAnalyzing;
        /// <summary>
        /// True while the engine works through a pass, and IsAlreadyBusy reads it to skip
        /// overlapping passes. The setter compares the value before taking the lock and writes it
        /// inside the lock; reads take no lock.
        /// </summary>
        public bool IsAnalyzing
        {
            get
            {
                return _isAnalyzing;
            }
            set
            {
                try
                {
                    if (value == _isAnalyzing) return;

                    // ReSharper disable once PossibleNullReferenceException
                    lock (_analyzingFlagSyncObject)
                    {
                        _isAnalyzing = value;
                    }
                }
                catch (Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
        }

        /// <summary>
        /// How the engine reaches the queue. It can be null after Dispose, which Run checks before
        /// counting items.
        /// </summary>
        private MailAnalysisQueue InputQueue
        {
            get { return _input; }
        }

        #endregion

        #region Work
        /// <summary>
        /// Sets _isRunning under the activity lock and pulses that lock, so the engine loop starts
        /// processing on its next pass. It does nothing when the analyzer is already running or
        /// while a Flashback operation is in progress.
        /// </summary>
        public void Start(bool firstStart = false)
        {
            try
            {
                TraceUtil.TraceInformation("Trying to start analyzer");
                if (!IsRunning)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    if (Addin.IsFlashbackOperationRunning)
                    {
                        TraceUtil.TraceInformation("Do not start analysis during a Flashback operation, leave.");
                        return;
                    }

                    // ReSharper disable once PossibleNullReferenceException
                    lock (_analysisThreadActivityLockObject)
                    {
                        TraceUtil.TraceInformation("Lock on _analysisThreadActivityLockObject acquired by Start()");
                        _isRunning = true;
                        Monitor.Pulse(_analysisThreadActivityLockObject);
                    }
                    TraceUtil.TraceInformation("Lock on _analysisThreadActivityLockObject released by Start()");
                }
                else
                {
                    TraceUtil.TraceInformation("The analyzer is already running");
                }
            }
            catch(Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Clears _isRunning so the engine skips later passes. Then, whether or not it was running,
        /// it moves every in-flight item back to the queue and saves, so taken but unfinished items
        /// stay in the file. A pass already under way is not interrupted by this.
        /// </summary>
        public void Stop()
        {
            try
            {
                TraceUtil.TraceInformation("Trying to stop analyzer");
                if (IsRunning)
                {
                    TraceUtil.TraceInformation("Stopping CynevanMailAnalyzer");

                    // ReSharper disable once PossibleNullReferenceException
                    lock (_analysisThreadActivityLockObject)
                    {
                        TraceUtil.TraceInformation("Lock on _analysisThreadActivityLockObject acquired by Stop()");
                        _isRunning = false;
                        Monitor.Pulse(_analysisThreadActivityLockObject);
                    }
                    TraceUtil.TraceInformation("Lock on _analysisThreadActivityLockObject released by Stop()");
                }
                ReenqueueAllAnalyzingMails();
                Save();
                TraceUtil.TraceInformation("Stopped CynevanMailAnalyzer");
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Aborts the engine thread at once and drops the reference to it. Unlike Stop, it neither
        /// requeues in-flight items nor saves.
        /// </summary>
        public void Abort()
        {
            _analyzerThread.Abort();
            _analyzerThread = null;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Adds the item to the in-flight set; GetOrAdd leaves an existing entry untouched.
        /// </summary>
        private void MarkMailUnderAnalyzis(MailAnalysisInputItem item)
        {
            try
            {
                _analyzing.GetOrAdd(item, 1);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// The lookup uses the item type's Equals and GetHashCode. If the lookup throws, the
        /// exception is logged and the method answers false.
        /// </summary>
        private bool IsAnalyzingItem(MailAnalysisInputItem item)
        {
            try
            {
                return _analyzing.ContainsKey(item);
            }
            catch(Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
                return false;
            }
        }

        /// <summary>
        /// Moves every in-flight item back to the queue and empties the set. It does this under the
        /// serialization lock, so a concurrent Save runs either before or after the move. Retry
        /// counts are left unchanged here, unlike in ReenqueueMailItemForAnalysis.
        /// </summary>
        private void ReenqueueAllAnalyzingMails()
        {
            try
            {
                lock (_serializationLockObject)
                {
                    if (_input == null)
                    {
                        TraceUtil.TraceInformation("CynevanMailAnalyzer.ReenqueueAllAnalyzingMails: disposed input, do not process");
                    }
                    else
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        _input.AddRange(_analyzing.Keys);
                        _analyzing.Clear();
                    }
                }
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Always returns the current add-in instance, so the PropertyChanged subscription and the
        /// exception logging in this class go through it.
        /// </summary>
        public AddinModule AddinModule
        {
            get
            {
                return AddinModule.CurrentInstance;
            }
        }

        /// <summary>
        /// Raises PropertyChanged only on an actual change. Handlers run on whichever thread sets
        /// the property, and that includes the engine thread.
        /// </summary>
        public bool IsCommunicating
        {
            get
            {
                return _isCommunicatingWithCynevan;
            }
            set
            {
                try
                {
                    if (value == _isCommunicatingWithCynevan)
                        return;

                    TraceUtil.TraceInformation("Changing CynevanMailAnalyzer.IsCommunicating to {0}", value);
                    _isCommunicatingWithCynevan = value;
                    OnPropertyChanged("IsCommunicating");
                }
                catch(Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
        }

        /// <summary>
        /// The batch loop reads this as a stop condition, and TraceWorkerLoopExitReason reports it.
        /// The engine resets it to false at the start of each pass.
        /// </summary>
        public bool CaltadexServerOnError
        {
            get { return _caltadexServerOnError; }
            set
            {
                try
                {
                    if (value == _caltadexServerOnError) return;
                    // ReSharper disable once PossibleNullReferenceException
                    lock (_serverErrorLockObject)
                    {
                        _caltadexServerOnError = value;
                    }
                }
                catch (Exception exception)
                {
                    AddinModule.CurrentInstance.LogActivityException(exception);
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public List<DataGridView> LogEventsDataGridViews
        {
            get { return _logEventsDataGridViews; }
        }

        /// <summary>
        /// Appends without checking for duplicates; an exception is logged.
        /// </summary>
        public void AddLogEventDataGridView(DataGridView dataGridView)
        {
            try
            {
                _logEventsDataGridViews.Add(dataGridView);
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The field: target marks the event's backing delegate field as non-serialized.
        /// Subscribers are therefore not written to the file, and after Load the event has no
        /// handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the IsCommunicating setter calls this. An exception from a handler is logged here
        /// instead of reaching the setter.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            try
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }
        #endregion

        #region Class MailAnalyzerEngine

        /// <summary>
        /// Worker that runs on the dedicated thread. As a nested class it reads and updates the
        /// owning analyzer's queue, flags and in-flight set directly through their private members.
        /// </summary>
        private class MailAnalyzerEngine : TalsatoObject
        {
            private readonly MailAnalyzer _mailAnalyzer;

            public MailAnalyzerEngine(MailAnalyzer mailAnalyzer)
            {
                _mailAnalyzer = mailAnalyzer;
            }

            /// <summary>
            /// Main loop of the engine thread. On each pass it checks the running flag, the
            /// add-in's active state, the network and the busy flags, then processes one batch and
            /// always sleeps for the current period. It exits when the add-in quits or updates, or
            /// through the ThreadAbortException that the quitting handler or Abort causes.
            /// </summary>
            public void Run()
            {
                var currentTraceIndent = TraceUtil.IndentLevel;
                try
                {
                    // periodMillis is the sleep between passes. It doubles after each timeout and
                    // returns to the configured setting after the next pass that ends without one.
                    int periodMillis = Properties.Settings.Default.MailAnalyzerPeriodMillis;
                    bool periodChanged = false;
                    
                    // One logged Redemption session is opened for the whole life of the loop and
                    // shared by every item in every batch.
                    using (var sessionWrapper = SessionComWrapper.GetLoggedInstance("MailAnalyzerEngine", Addin.SessionWrapper))
                    {
                        var rdoSession = sessionWrapper.Session;
                        while (!Addin.IsQuitting && !Addin.IsUpdatingAddin)
                        {
                            // When the analyzer is not running, a pass only sleeps, so Start takes
                            // effect within one period.
                            if (_mailAnalyzer.IsRunning)
                            {
                                try
                                {
                                    if (!Addin.AddinActive)
                                    {
                                        TraceUtil.TraceInformation("Mail analyzer skips processing because Addin is not active");
                                    }
                                    else if (!NetworkInterface.GetIsNetworkAvailable())
                                    {
                                        TraceUtil.TraceInformation("Mail analyzer skips processing because the network is not available");
                                    }
                                    else if (!IsAlreadyBusy)
                                    {
                                        // Cleared first so that a server failure stops only the
                                        // batch it happened in; the next pass tries again.
                                        _mailAnalyzer.CaltadexServerOnError = false;
                                        // Collects items whose body is not downloaded yet. They
                                        // return to the queue only after the batch loop ends, so
                                        // this batch cannot take them again.
                                        var skippedForNow = new List<MailAnalysisInputItem>();

                                        // IsAnalyzing, together with IsCommunicating set in
                                        // DoWorkOnNextBatch, stays true for the whole pass. Both
                                        // are cleared together below, even after an exception.
                                        _mailAnalyzer.IsAnalyzing = true;
                                        try
                                        {
                                            bool hasItem = _mailAnalyzer.InputQueue != null && _mailAnalyzer.InputQueue.Count > 0;
                                            if (hasItem)
                                            {
                                                var nbAnalyzedItems = DoWorkOnNextBatch(rdoSession, ref hasItem, ref skippedForNow);
                                                TraceWorkerLoopExitReason(hasItem, nbAnalyzedItems);
                                            }
                                            // The setting is read again on each successful pass,
                                            // so a changed value applies without a restart and a
                                            // doubled period returns to normal.
                                            periodMillis = Properties.Settings.Default.MailAnalyzerPeriodMillis;

                                            if (periodChanged)
                                            {
                                                TraceUtil.TraceInformation("Resetting Mail Analyzer worker period to {0}", periodMillis);
                                                periodChanged = false;
                                            }
                                        }
                                        catch (TimeoutException)
                                        {
                                            // Example: a 5000 ms period becomes 10000 after one
                                            // timeout and 20000 after a second timeout in a row.
                                            // The next pass without a timeout resets it to the
                                            // setting.
                                            periodMillis *= 2;
                                            TraceUtil.TraceWarning("Timeout! Increase worker period to {0}ms", periodMillis);
                                            periodChanged = true;
                                        }
                                        catch (System.Net.WebException webException)
                                        {
                                            // Handles web errors that escape the per-item
                                            // handlers. Flagging the server error does not end the
                                            // thread; the next pass clears the flag again.
                                            Addin.LogActivityException(webException);
                                            _mailAnalyzer.CaltadexServerOnError = true;
                                        }
                                        catch (Exception exception)
                                        {
                                            Addin.LogActivityException(exception);
                                        }

                                        // Runs after every outcome of the try above, so items
                                        // deferred for IMAP download are not lost.
                                        _mailAnalyzer.ReenqueueSkipedItems(skippedForNow);
                                        _mailAnalyzer.IsCommunicating = false;
                                        _mailAnalyzer.IsAnalyzing = false;
                                    }
                                }
                                catch (Exception exception)
                                {
                                    TraceUtil.TraceWarning("Something is wrong: {0}", exception);
                                }
                            }

                            // Sleeps after every iteration, including when the analyzer is
                            // stopped, inactive or busy.
                            Thread.Sleep(periodMillis);
                        }

                        if (Addin.IsUpdatingAddin)
                        {
                            TraceUtil.TraceInformation("Exiting Analysis loop because updating the add-in");
                        }
                    }

                    TraceUtil.TraceInformation("Leaving analysis thread");
                }
                catch (ThreadAbortException)
                {
                    TraceUtil.TraceInformation("Aborted by user");
                }
                catch(Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
                finally
                {
                    TraceUtil.IndentLevel = currentTraceIndent;
                }
            }

            /// <summary>
            /// Traces why the batch loop ended, reporting only the first matching reason in the
            /// order written. If none matches, for example when the add-in is updating, only the
            /// header line is written.
            /// </summary>
            private void TraceWorkerLoopExitReason(bool hasItem, int nbAnalyzedItems)
            {
                var currentTraceIndent = TraceUtil.IndentLevel;
                try
                {
                    TraceUtil.TraceInformation("Mail Analyzer exiting while loop because:");
                    TraceUtil.Indent();

                    if (!hasItem)
                    {
                        TraceUtil.TraceInformation("input queue is empty");
                    }
                    else if (nbAnalyzedItems >= Properties.Settings.Default.AnalysisBatchSize)
                    {
                        TraceUtil.TraceInformation("max batch size reached ({0})", nbAnalyzedItems);
                    }
                    else if (Addin.IsQuitting)
                    {
                        TraceUtil.TraceInformation("addin is quitting");
                    }
                    else if (_mailAnalyzer.CaltadexServerOnError)
                    {
                        TraceUtil.TraceInformation("caltadex server on error");
                    }
                }
                finally
                {
                    TraceUtil.IndentLevel = currentTraceIndent;
                }
            }

            /// <summary>
            /// True when either the analyzing flag or the communicating flag is still set; the
            /// caller then skips the whole pass.
            /// </summary>
            private bool IsAlreadyBusy
            {
                get
                {
                    var isAlreadyBusy = false;
                    if (_mailAnalyzer.IsAnalyzing)
                    {
                        TraceUtil.TraceInformation("The mail analyzer is currently analyzing items, don't process this new loop of the worker");
                        isAlreadyBusy = true;
                    }
                    else if (_mailAnalyzer.IsCommunicating)
                    {
                        TraceUtil.TraceInformation("The mail analyzer has some requests still running, don't process this new loop of the worker");
                        isAlreadyBusy = true;
                    }

                    return isAlreadyBusy;
                }
            }

            /// <summary>
            /// Takes items one at a time until the queue is empty, the batch size is reached, the
            /// add-in quits or updates, or a server error is flagged. hasItem is passed by
            /// reference so the caller can tell an empty queue from the other exits. Example: with
            /// AnalysisBatchSize 10 and 3 queued items, three items are handled, the fourth TryTake
            /// fails, hasItem becomes false and 3 is returned.
            /// </summary>
            private int DoWorkOnNextBatch(RDOSession session, ref bool hasItem, ref List<MailAnalysisInputItem> skippedForNow)
            {
                _mailAnalyzer.IsCommunicating = true;
                var nbAnalyzedItems = 0;

                while (hasItem 
                    && (nbAnalyzedItems < Properties.Settings.Default.AnalysisBatchSize)
                    && !Addin.IsQuitting
                    && !Addin.IsUpdatingAddin
                    && !_mailAnalyzer.CaltadexServerOnError)
                {
                    MailAnalysisInputItem item;
                    // TryTake can still fail after the Count check in Run, and a failure simply
                    // ends the batch.
                    hasItem = (_mailAnalyzer.InputQueue.TryTake(out item));
                    if (!hasItem)
                        break;

                    DoWorkOnNextItem(session, item, ref nbAnalyzedItems, ref skippedForNow);
                }

                return nbAnalyzedItems;
            }
           
            /// <summary>
            /// Handles one dequeued item: it fetches the mail from the store again, then drops the
            /// item when deleted, filtered or over its retry limit. It defers the item when the
            /// body is not downloaded, skips a blacklisted sender, and otherwise sends the mail.
            /// Dropped and skipped items are not re-added, so they leave the queue for good, and
            /// each of them still counts toward the batch.
            /// </summary>
            private void DoWorkOnNextItem(RDOSession session, MailAnalysisInputItem item, ref int nbAnalyzedItems, ref List<MailAnalysisInputItem> skippedForNow)
            {
                var currentTraceIndent = TraceUtil.IndentLevel;
                try
                {
                    TraceUtil.TraceInformation("Processing queued analysis item {0}/{1} in analysis loop", nbAnalyzedItems + 1, Properties.Settings.Default.AnalysisBatchSize);
                    TraceUtil.Indent();

                    // Incremented before the drop checks so that this attempt counts. Example:
                    // with MaxAnalysisRetries 3, an item arriving with Retries 2 becomes 3 and is
                    // dropped by CheckAndDropMessageIfNecessary.
                    item.Retries++;
                    Addin.CaltadexServerHasConnectivyProblems = false;
                    using (var rdoMailWrapper = new ComWrapper<RDOMail>(item.GetMailItem(session)))
                    {
                        var rdoMail = rdoMailWrapper.ComObject;
                        if (rdoMail == null)
                        {
                            TraceUtil.TraceInformation("The mail cannot be retrieved, drop this item");
                        }
                        else
                        {
                            TraceUtil.TraceInformation("Current analyzed item received on {0} with subject '{1}', retries = {2}", rdoMail.ReceivedTime, rdoMail.Subject, item.Retries);

                            // A deletion mark is used up once it matches: ForgetDeletedMessage
                            // removes it, so handled items do not stay in the lists.
                            if (item.Dropped || _mailAnalyzer.IsDeletedMessage(item))
                            {
                                TraceUtil.TraceInformation("Item has been deleted, do not process");
                                _mailAnalyzer.ForgetDeletedMessage(item);
                            }
                            else if (CheckAndDropMessageIfNecessary(item, rdoMail))
                            {
                                TraceUtil.TraceInformation("Dropping analysis");
                            }
                            else if (rdoMail.Body == null)
                            {
                                // Sometimes when we are connected to an IMAP server and we analyze a huge mail (or with big attachment)
                                // the mail is not fully and appears with rdoMail.Body == null. Just enqueue it again for later.
                                TraceUtil.TraceInformation("This mail is not fully downloaded from IMAP, skip it for now");
                                skippedForNow.Add(item);
                            }
                            else
                            {
                                TraceUtil.TraceInformation("Mail fully downloaded, ok.");
                                var senderSmtpEmailAddress = rdoMail.GetRealSenderSmtpEmailAddress();
                                if (senderSmtpEmailAddress == null)
                                {
                                    TraceUtil.TraceWarning("Null sender address!");
                                }
                                else
                                {
                                    TraceUtil.TraceInformation("Sender address = {0}", senderSmtpEmailAddress);    
                                }

                                // This uses the add-in's own blacklist, which is separate from the
                                // fixed BlacklistedAddresses list checked by HasDropFrom.
                                if (Addin.IsBlacklisted(senderSmtpEmailAddress))
                                {
                                    TraceUtil.TraceInformation("Do not process because sender {0} is blacklisted", senderSmtpEmailAddress);
                                }
                                else
                                {
                                    TraceUtil.TraceInformation("Mail from {0} is not blacklisted, process", senderSmtpEmailAddress);

                                    if (Addin.IsQuitting || Addin.IsUpdatingAddin)
                                    {
                                        TraceUtil.TraceInformation("Skip because CynevanMailAnalyzer worker is cancelling");
                                    }
                                    else
                                    {
                                        SendMailToServer(session, item);
                                    }
                                }
                            }
                        }
                    }

                    // Not reached when an exception leaves the method, such as a TimeoutException
                    // passed up from SendMailToServer.
                    nbAnalyzedItems++;
                }
                finally
                {
                    TraceUtil.IndentLevel = currentTraceIndent;
                }
            }

            /// <summary>
            /// Compared case-insensitively with the real sender address in HasDropFrom.
            /// </summary>
            private readonly static string[] BlacklistedAddresses = {
                "noreply@vendor.example",
                "yammer@yammer.com"};

            /// <summary>
            /// Refuses to send an item that is already in flight, marks the item, and runs the
            /// synchronous send. In the skip case the item was already taken from the queue and is
            /// not re-added here. A TimeoutException is rethrown so Run can lengthen its period;
            /// any other exception is only logged.
            /// </summary>
            private void SendMailToServer(RDOSession session, MailAnalysisInputItem inputItem)
            {
                try
                {
                    if (_mailAnalyzer.IsAnalyzingItem(inputItem))
                    {
                        TraceUtil.TraceInformation("Already analyzing mail {0}, skip", inputItem);
                        return;
                    }

                    TraceUtil.TraceInformation("Sending mail to server {0}", inputItem);
                    _mailAnalyzer.MarkMailUnderAnalyzis(inputItem);

                    SendMailToServerSynchronous(session, inputItem);
                }
                catch (TimeoutException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
            }

            /// <summary>
            /// Gets an activity id from the add-in, fetches the mail again, and tags the mail with
            /// that id. It then builds a PostSubmitter from the mail's source parameters, the
            /// configured credentials and the access token, posts synchronously, and hands the
            /// reply to ProcessServerResponseForMail. Failures requeue the item through
            /// ReenqueueMailItemForAnalysis. A timeout is then rethrown up to Run, while every
            /// other failure flags a server error, which ends the batch.
            /// </summary>
            private void SendMailToServerSynchronous(RDOSession session, MailAnalysisInputItem item)
            {
                var currentTraceIndent = TraceUtil.IndentLevel;
                var sentMailId = string.Empty;
                try
                {
                    TraceUtil.TraceInformation("Sending a synchronous analysis request to Caltadex server");
                    TraceUtil.Indent();

                    // This return and the other early returns below leave the item in the
                    // in-flight set without requeueing it. It only goes back to the queue when
                    // ReenqueueAllAnalyzingMails runs, as in Stop.
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        TraceUtil.TraceWarning("Network is not available => leave");
                        return;
                    }

                    var activityId = Addin.LogActivity(LogActivityType.StartActivity, "Start activity for {0}", item);
                    // Zero means no id was obtained. The exception is caught by the general
                    // handler at the end, which requeues the item and flags a server error.
                    if (activityId == 0)
                    {
                        TraceUtil.TraceWarning("Something went wrong while getting an activity-id from Caltadex server, skip");
                        throw new CaltadexServerException(CaltadexServerException.ErrorCodeType.LogActivityFail);
                    }

                    using (var rdoMailWrapper = new ComWrapper<RDOMail>(item.GetMailItem(session)))
                    {
                        var mailItem = rdoMailWrapper.ComObject;
                        // ReSharper disable once PossibleNullReferenceException
                        if (mailItem == null)
                        {
                            TraceUtil.TraceWarning("Impossible to retrieve the mail, drop it");
                            return;
                        }

                        // A deletion mark added since the check in DoWorkOnNextItem is caught
                        // here. On this path the mark is not removed.
                        if (_mailAnalyzer.IsDeletedMessage(item))
                        {
                            TraceUtil.TraceWarning("The message has been deleted, drop it");
                            return;
                        }

                        // sentMailId is kept outside the try so the error messages below can name
                        // the mail.
                        sentMailId = mailItem.GetCaltadexMailId();
                        mailItem.SetActivityId(activityId);
                        Addin.LogActivity(LogActivityType.StartAnalysis, "Analyzing mail {0}", sentMailId);

                        var postedValues = mailItem.GetMailSourceParameters();
                        var postSubmitter = new PostSubmitter(Addin.ServerUrl,
                            Properties.Settings.Default.ServerUserName,
                            Properties.Settings.Default.ServerPassword,
                            Addin.AccessToken,
                            postedValues);

                        TraceUtil.TraceInformation("Sending synchronous request to server");

                        var canSendRequest = true;
                        // When the token has expired, the add-in logs in again first; if that
                        // login fails, the method returns without sending.
                        if (Addin.RegistrationManager.AccessTokenExpired)
                        {
                            TraceUtil.TraceWarning("The RegistrationManager's access token is expired, need to relog before");
                            canSendRequest = Addin.RegistrationManager_Login();
                        }

                        if (!canSendRequest)
                            return;

                        // Blocks the engine thread until the server answers or the call fails.
                        var response = postSubmitter.SynchronousPost();

                        Addin.LogActivity(LogActivityType.EndAnalysis, "Got synchronous response from server after {0}ms", postSubmitter.Stopwatch.ElapsedMilliseconds);
                        ProcessServerResponseForMail(session, item, response);
                    }
                }
                catch (System.Net.WebException webException)
                {
                    Addin.LogActivity(LogActivityType.CynevanError, "Error with HTTP request for {0}: {1}", sentMailId, webException);
                    // Reenqueued for a later pass; CaltadexServerOnError stops the current batch.
                    _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                    _mailAnalyzer.CaltadexServerOnError = true;
                }
                catch (TimeoutException)
                {
                    Addin.LogActivity(LogActivityType.CynevanError, "Timeout exception on HTTP request for {0}", sentMailId);
                    _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                    throw;
                }
                catch (ServerTooBusyException serverTooBusyException)
                {
                    TraceUtil.TraceWarning("ServerTooBusyException in CynevanMailAnalyzer.SendMailToServer: {0}", serverTooBusyException);
                    TraceUtil.TraceInformation("Retry later", EventLogEntryType.Warning);
                    _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                    _mailAnalyzer.CaltadexServerOnError = true;
                }
                catch (CommunicationException communicationException)
                {
                    TraceUtil.TraceWarning("Communication exception in CynevanMailAnalyzer.SendMailToServer: {0}", communicationException);
                    TraceUtil.TraceInformation("Retry later", EventLogEntryType.Warning);
                    _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                    _mailAnalyzer.CaltadexServerOnError = true;
                }
                catch (Exception exception)
                {
                    TraceUtil.TraceError("General exception in CynevanMailAnalyzer.SendMailToServer: {0}", exception);
                    _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                    _mailAnalyzer.CaltadexServerOnError = true;
                }
                finally
                {
                    TraceUtil.IndentLevel = currentTraceIndent;
                }
            }

            /// <summary>
            /// Returns true when the item should be dropped. It tests, in order, the Deleted Items
            /// folder, the subject filter, the recipient filter, the sender filter, the retry limit
            /// and the body size. Any exception is logged and the item is kept, because the method
            /// then returns false.
            /// </summary>
            private bool CheckAndDropMessageIfNecessary(MailAnalysisInputItem item, RDOMail rdoMail)
            {
                try
                {
                    if (rdoMail.IsDeletedMail())
                    {
                        TraceUtil.TraceInformation("This mails is in the Deleted items folder, drop it");
                        return true;
                    }

                    if (HasDropSubject(rdoMail))
                    {
                        TraceUtil.TraceInformation("This mail has something we don't want in the subject, drop it");
                        return true;
                    }

                    if (HasDropTo(rdoMail))
                    {
                        TraceUtil.TraceInformation("This mail has a bad TO: {0}, drop it", rdoMail.To);
                        return true;
                    }

                    if (HasDropFrom(rdoMail))
                    {
                        TraceUtil.TraceInformation("This mail has a bad FROM: {0}, drop it", rdoMail.GetRealSenderSmtpEmailAddress());
                        return true;
                    }

                    if (item.Retries >= Properties.Settings.Default.MaxAnalysisRetries)
                    {
                        TraceUtil.TraceInformation("Item has been sent to server too many times, drop it");
                        return true;
                    }

                    if (MailItemIsTooBig(rdoMail))
                    {
                        TraceUtil.TraceInformation("Item is too big and will not be analyzed");
                        return true;
                    }
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
                return false;
            }

            /// <summary>
            /// Drops mail whose subject contains "kwskip", or the word "spam" framed by the same
            /// non-letter character on both sides. A null mail, an empty subject or an exception
            /// yields false.
            /// </summary>
            private bool HasDropSubject(RDOMail rdoMail)
            {
                try
                {
                    if (rdoMail != null)
                    {
                        var mailSubject = rdoMail.Subject;
                        if (!string.IsNullOrEmpty(mailSubject))
                        {
                            // Example: the subject "Re: KwSkip please" matches, because the search
                            // ignores case.
                            if (mailSubject.IndexOf("kwskip", StringComparison.InvariantCultureIgnoreCase) >= 0)
                            {
                                TraceUtil.TraceInformation("Subject contains KWSKIP");
                                return true;
                            }

                            // Subject contains a SPAM word enclosed by the same non-letter character
                            var index = mailSubject.IndexOf("spam", StringComparison.InvariantCultureIgnoreCase);
                            // Example: "*SPAM* offer" matches, because '*' is not a letter and
                            // appears on both sides. "[spam]" does not match because the two sides
                            // differ, and "antispam!" does not because 'i' is a letter. The loop
                            // only runs while the current match has a character on each side, so a
                            // match at position 0 or at the very end stops the scan.
                            while (index > 0 && index + 4 < mailSubject.Length)
                            {
                                var letterBeforeSign = mailSubject[index - 1];
                                var letterAfterSign = mailSubject[index + 4];
                                if (!char.IsLetter(letterBeforeSign) && letterBeforeSign == letterAfterSign)
                                {
                                    TraceUtil.TraceInformation("Subject contains SPAM");
                                    return true;
                                }

                                index = mailSubject.IndexOf("spam", index + 1, StringComparison.InvariantCultureIgnoreCase);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
                return false;
            }

            /// <summary>
            /// Always returns false, so recipients never cause a drop.
            /// </summary>
            private bool HasDropTo(RDOMail rdoMail)
            {
                return false;
            }

            /// <summary>
            /// Drops mail whose real sender SMTP address is in BlacklistedAddresses, compared
            /// case-insensitively. A null mail, an empty address or an exception yields false.
            /// </summary>
            private bool HasDropFrom(RDOMail rdoMail)
            {
                try
                {
                    if (rdoMail == null)
                    {
                        TraceUtil.TraceWarning("CynevanMailAnalyzer.HasDropFrom on a null mail item, leave");
                        return false;
                    }

                    var senderSmtpEmailAddress = rdoMail.GetRealSenderSmtpEmailAddress();
                    if (!string.IsNullOrEmpty(senderSmtpEmailAddress) && (BlacklistedAddresses.ContainsCaseInsensitive(senderSmtpEmailAddress)))
                    {
                        TraceUtil.TraceInformation("FROM hardcoded blacklisted sender {0}", senderSmtpEmailAddress);
                        return true;
                    }
                }
                catch(Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
                return false;
            }

            /// <summary>
            /// Reports whether the body exceeds MaxMailBodySizeKb. An exception is logged and the
            /// mail counts as not too big.
            /// </summary>
            private bool MailItemIsTooBig(RDOMail mailItem)
            {
                var tooBig = false;
                try
                {
                    // Emptiness is judged on the plain-text Body, but the size is the length of
                    // HTMLBody in characters.
                    var mailItemBodySize = string.IsNullOrEmpty(mailItem.Body) ? 0 : mailItem.HTMLBody.Length;
                    // Integer division rounds down to whole kilobytes. Example: with
                    // MaxMailBodySizeKb 500, 512000 characters gives 500 and the mail is too big,
                    // while 511999 gives 499 and it is not.
                    if ((mailItemBodySize/1024) >= Properties.Settings.Default.MaxMailBodySizeKb)
                    {
                        tooBig = true;
                        TraceUtil.TraceInformation("Do not process mail from {0} because it is too large", mailItem.GetRealSenderSmtpEmailAddress());
                    }
                }
                catch(Exception exception)
                {
                    Addin.LogActivityException(exception);
                }
                return tooBig;
            }

            /// <summary>
            /// Turns the server reply for one item into contact changes. It checks for
            /// interruption, fetches the mail again, parses the signature vCard and adds the sender
            /// address when the vCard has no email. ContactRetriever then either reports an
            /// ambiguity or merges the vCard into a contact. On success the item leaves the
            /// in-flight set and the mail is marked analyzed; an abort or a MAPI error requeues the
            /// item instead.
            /// </summary>
            private void ProcessServerResponseForMail(RDOSession session, MailAnalysisInputItem item, string response)
            {
                var currentTraceIndent = TraceUtil.IndentLevel;

                try
                {
                    TraceUtil.TraceInformation("Processing analysis response");
                    TraceUtil.Indent();

                    // Quitting or an empty reply requeues the item and stops here.
                    if (HandleInitialInterruptionOfResponseProcessing(response, item)) return;

                    using (var mailItemWrapper = new ComWrapper<RDOMail>(item.GetMailItem(session)))
                    {
                        try
                        {
                            var mailItem = mailItemWrapper.ComObject;

                            // A mail that cannot be fetched, or that is now in Junk, stops
                            // processing without being requeued or removed, so the item stays in
                            // the in-flight set.
                            if (HandleInterruptionOfResponseProcessingFromMail(mailItem)) return;

                            var eventMailId = mailItem.GetCaltadexMailId();
                            TraceUtil.TraceInformation("Mail ID is {0}", eventMailId);

                            string signatureSnippet;
                            var vcard = GetResponseVCard(response, eventMailId, out signatureSnippet);
                            // When no signature was found, the mail is flagged as having an empty
                            // result and still goes through the removal and the analyzed marking
                            // below.
                            if (vcard == null)
                            {
                                mailItem.SetAnalysisResultIsEmpty();
                            }
                            else
                            {
                                if (!vcard.HasEmailAddress())
                                {
                                    // CYNEVAN didn't find any email address in the signature => add sender address
                                    TraceUtil.TraceInformation("CynevanMailAnalyzer.ProcessServerResponseForMail({0}): the signature contains no email", eventMailId);
                                    var emailAddress = mailItem.GetRealSenderSmtpEmailAddress();
                                    vcard.EmailAddresses.Add(new vCardEmailAddress(emailAddress));
                                    TraceUtil.TraceInformation("CynevanMailAnalyzer.ProcessServerResponseForMail({0}) adds sender email address {1} to VCARD without email", eventMailId, emailAddress);
                                }

                                // The retriever looks for a contact matching the vCard in this
                                // session. An ambiguity is recorded through the event logger with
                                // the signature snippet; otherwise, when a contact was found or
                                // created, the vCard is merged into it.
                                using (var contactRetriever = new ContactRetriever(session, vcard, mailItem))
                                {
                                    if (contactRetriever.Retrieve())
                                    {
                                        if (contactRetriever.HasAmbiguity)
                                        {
                                            TraceUtil.TraceInformation("Mail analyzer contact retriever met an ambiguity for {0}", eventMailId);
                                            Addin.EventLogger.AddAmbiguity(vcard, signatureSnippet, session, contactRetriever.AmbiguousContactReferences, contactRetriever.SourceMailReference);
                                        }
                                        else if (contactRetriever.HasContact)
                                        {
                                            // The contact is opened again from its reference in
                                            // this session, and a null result skips the merge.
                                            using (var contactItemWrapper = new ComWrapper<RDOContactItem>(contactRetriever.ContactReference.GetContactItem(session)))
                                            {
                                                var contactItem = contactItemWrapper.ComObject;
                                                if (contactItem != null)
                                                {
                                                    using (var contactMerger = new ContactMerger(contactItem, contactRetriever.IsNewContact, vcard, signatureSnippet, mailItem))
                                                    {
                                                        contactMerger.Merge();
                                                    }

                                                    // Checked after the merge, only to trace a contact
                                                    // that was left without a name.
                                                    if (string.IsNullOrEmpty(contactItem.FullName))
                                                    {
                                                        TraceUtil.TraceError("Creation of an empty contact card!");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Success path, also reached when no signature was found or the
                            // retriever returned false. The item leaves the in-flight set without
                            // being requeued, the mail is marked analyzed, and on an Exchange
                            // store the store's last processed mail is updated.
                            _mailAnalyzer.RemoveMailItemFromInputQueue(item);
                            mailItem.MarkAnalyzedByNorviRio();
                            if (Addin.HasExchangeStore)
                            {
                                Addin.UpdateStoreLastProcessedMail(mailItem);
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // An abort in the middle of processing requeues the item and rethrows,
                            // so the abort carries on up to Run.
                            TraceUtil.TraceWarning("Execution is being aborted, do not process the current CYNEVAN result.");
                            TraceUtil.TraceWarning("Reenqueue the mail for analysis");
                            _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                            throw;
                        }
                        catch (MapiException mapiException)
                        {
                            // A MAPI network error goes to the add-in's Exchange handler; any
                            // other MAPI error is logged. In both cases the item is requeued.
                            if (mapiException.ErrorCode == MapiException.ErrorCodeType.NetworkError)
                            {
                                Addin.HandleExchangeNetworkError(mapiException);
                            }
                            else
                            {
                                Addin.LogActivityException(mapiException);
                            }

                            TraceUtil.TraceWarning("Reenqueue the mail for analysis");
                            _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Rethrown explicitly so the general catch below does not log it as an error.
                    throw;
                }
                catch(Exception exception)
                {
                    // Other failures are only logged, including a JSON parse error from
                    // GetResponseVCard, and the item stays in the in-flight set.
                    Addin.LogActivityException(exception);
                }
                finally
                {
                    TraceUtil.IndentLevel = currentTraceIndent;
                }
            }

            /// <summary>
            /// Returns true, after requeueing the item, when the add-in is quitting or updating or
            /// the reply is empty. The caller then stops.
            /// </summary>
            private bool HandleInitialInterruptionOfResponseProcessing(string response, MailAnalysisInputItem item)
            {
                if (Addin.IsQuitting || Addin.IsUpdatingAddin)
                {
                    TraceUtil.TraceWarning("Outlook is quitting, do not process the analysis response.");
                    _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                    return true;
                }

                if (string.IsNullOrEmpty(response))
                {
                    TraceUtil.TraceWarning("Got an empty response from server");
                    _mailAnalyzer.ReenqueueMailItemForAnalysis(item);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns true when the mail cannot be fetched or has been moved to Junk. Unlike the
            /// initial check, it does not requeue the item.
            /// </summary>
            private bool HandleInterruptionOfResponseProcessingFromMail(RDOMail mailItem)
            {
                if (mailItem == null)
                {
                    TraceUtil.TraceWarning("Impossible to retrieve the mail item, drop");
                    return true;
                }
                if (mailItem.IsJunkMail())
                {
                    // Mail has been moved to Junk folder before mail analysis has finished! Drop it.
                    TraceUtil.TraceWarning("The mail has been moved to Junk folder, drop");
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Parses the server JSON into CaltadexOutput. When the signature field is empty it
            /// returns null with an empty snippet. Otherwise it returns the signature snippet
            /// through the out parameter, rewrites the signature text and parses that text as a
            /// vCard.
            /// </summary>
            private vCard GetResponseVCard(string response, string caltadexMailId, out string signatureSnippet)
            {
                signatureSnippet = string.Empty;
                var caltadexOutputObj = JsonConvert.DeserializeObject<CaltadexOutput>(response);
                TraceUtil.TraceInformation("CYNEVAN response for {1} = {0}", caltadexOutputObj, caltadexMailId);

                var signature = caltadexOutputObj.signature;
                if (string.IsNullOrEmpty(signature))
                {
                    Addin.LogActivity(LogActivityType.NoSignatureFound, "CYNEVAN found no signature for {0}", caltadexMailId);
                    return null;
                }

                signatureSnippet = caltadexOutputObj.signatureSnippet;

                Addin.LogActivity(LogActivityType.SignatureFound, "CYNEVAN found a signature in {0}", caltadexMailId);

                // The server's "SOURCE:CALTADEX" marker is replaced by a URL before the text is
                // parsed as a vCard.
                signature = signature.Replace("SOURCE:CALTADEX", "SOURCE:http://www.vendor.example");
                signature = Regex.Replace(signature, UrlProtocolPattern, "$1://");
                return signature.ToVCard();
            }
        }

        #endregion

        #region deleted messages mark

        /// <summary>
        /// Does not touch the queue. It records the store id and source key as deleted, and the
        /// engine drops a matching item when it reaches it.
        /// </summary>
        public void RemoveItemWithSourceKeyFromInputQueue(string storeId, string sourceKey)
        {
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    // The lock order is the serialization lock, then the deleted-messages lock,
                    // the same in every method that takes both.
                    lock (_deletedMessagesLockObject)
                    {
                        _deletedMessagesWithSourceId.Add(new Couple<string>(storeId, sourceKey));
                    }
                }
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Same as the source-key variant, but records the store id and entry id pair.
        /// </summary>
        public void RemoveItemWithEntryIdFromInputQueue(string storeId, string entryId)
        {
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    lock (_deletedMessagesLockObject)
                    {
                        _deletedMessagesWithEntryId.Add(new Couple<string>(storeId, entryId));
                    }
                }
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        /// <summary>
        /// True when the item's store id matches a recorded pair together with either its entry id
        /// or its source key. An exception is logged and the item is treated as not deleted.
        /// </summary>
        private bool IsDeletedMessage(MailAnalysisInputItem item)
        {
            try
            {
                if (_deletedMessagesWithEntryId.Any(couple => item.StoreId == couple.First && item.EntryId == couple.Second))
                {
                    return true;
                }
                return _deletedMessagesWithSourceId.Any(couple => item.StoreId == couple.First && item.SourceKey == couple.Second);
            }
            catch(Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
                return false;
            }
        }

        /// <summary>
        /// Removes both marks that could match this item. List.Remove drops the first entry equal
        /// to each newly built pair, using Couple's equality, and does nothing when no entry is
        /// equal.
        /// </summary>
        private void ForgetDeletedMessage(MailAnalysisInputItem item)
        {
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    lock (_deletedMessagesLockObject)
                    {
                        _deletedMessagesWithEntryId.Remove(new Couple<string>(item.StoreId, item.EntryId));
                        _deletedMessagesWithSourceId.Remove(new Couple<string>(item.StoreId, item.SourceKey));
                    }
                }
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }
        #endregion

        #region Add-in calls

        /// <summary>
        /// Removes the item only from the in-flight set. The queue is not touched, since the engine
        /// already took the item from it.
        /// </summary>
        public void RemoveMailItemFromInputQueue(MailAnalysisInputItem item)
        {
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    int dummy;
                    _analyzing.TryRemove(item, out dummy);
                    // Item is _not_ added to the queue
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Moves an item from the in-flight set back to the queue and raises its retry count
        /// through IncrementRetries. All of this happens in one hold of the serialization lock, so
        /// Save never runs between the removal and the add.
        /// </summary>
        public void ReenqueueMailItemForAnalysis(MailAnalysisInputItem item)
        {
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    int dummy;
                    _analyzing.TryRemove(item, out dummy);
                    item.IncrementRetries();
                    // AddForAnalysis takes the same lock again; Monitor locks are re-entrant, so
                    // the same thread does not deadlock here.
                    AddForAnalysis(item);
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Puts deferred items back right away; an empty list or a disposed queue leaves the queue
        /// unchanged.
        /// </summary>
        public void ReenqueueSkipedItems(List<MailAnalysisInputItem> items)
        {
            try
            {
                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    if (items.Count > 0 && _input != null)
                    {
                        _input.AddRange(items);
                    }
                }
            }
            catch(Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Entry point for new mail. It adds the reference to the queue under the serialization
        /// lock, and after Dispose it only writes a trace.
        /// </summary>
        public void AddForAnalysis(RdoMailPersistentReference mailItemPersistentReference)
        {
            var currentTraceIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Adding email to analysis queue");
                TraceUtil.Indent();

                // ReSharper disable once PossibleNullReferenceException
                lock (_serializationLockObject)
                {
                    if (_input == null)
                    {
                        TraceUtil.TraceInformation("CynevanMailAnalyzer.AddForAnalysis: disposed input queue, do not process");
                    }
                    else
                    {
                        // New items start with 0 retries; a requeued item keeps its own count.
                        _input.Add(mailItemPersistentReference as MailAnalysisInputItem ?? new MailAnalysisInputItem(mailItemPersistentReference, 0));
                    }
                }
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
            finally
            {
                TraceUtil.IndentLevel = currentTraceIndent;
            }
        }

        /// <summary>
        /// Calls to this method are left out unless the EVENTS symbol is defined where they are
        /// made. It writes the associatedDates text to a temporary file, creates an appointment
        /// from the mail, imports the file into it as iCal and saves it. If no appointment can be
        /// created, it stops before the import.
        /// </summary>
        [Conditional("EVENTS")]
        private void ProcessAssociatedDates(RDOSession session, RDOMail mailItem, CaltadexOutput caltadexOutput)
        {
            var currentTraceIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Processing an iCal event: {0}", caltadexOutput.associatedDates);
                TraceUtil.Indent();

                var tempFilename = Path.Combine(AddinModule.CurrentInstance.CurrentProfilePath, Path.GetTempFileName());
                TraceUtil.TraceInformation("Saving the iCal event to a temporary file {0}", tempFilename);
                File.WriteAllText(tempFilename, caltadexOutput.associatedDates);

                TraceUtil.TraceInformation("Importing appointment item from the temporary file");
                var appointment = session.CreateAppointmentItem(mailItem);
                if (appointment == null)
                {
                    TraceUtil.TraceError("Could not create a new appointment item!");
                    return;
                }

                appointment.Import(tempFilename, rdoSaveAsType.olICal);    
                appointment.Save();
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
            finally
            {
                TraceUtil.IndentLevel = currentTraceIndent;
            }
        }

        #endregion
    }
}
