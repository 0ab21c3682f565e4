/*
 * Keeps a list of logged events for the add-in and saves it to one file with BinaryFormatter. Load
 * builds an instance from that file, or falls back to an empty one, and records the path that Save
 * later writes to. Instances made with the constructor alone have no path. Log, RemoveFromLog and
 * AddAmbiguity change the shared list and, while the pane setting says the pane is hidden, raise
 * PropertyChanged for the hidden-pane count. That count and GetLogEventsFor read the same list.
 * Most methods catch their own errors and log them rather than throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;
using RDOContactItem = Redemption.RDOContactItem;
using RDOSession = Redemption.RDOSession;
using Thought.vCards;

namespace RenmeRa.Engine.EventLog
{
    /// <summary>
    /// All CYNEVAN events are stored on this logger.
    /// </summary>
    [Serializable]
    internal class EventLogger : INotifyPropertyChanged
    {
        /// <summary>
        /// The path to the log file on hard disk.
        /// </summary>
        private string _filePath;

        /// <summary>
        /// Time stamp of last occurence of "ResetEvents()".
        /// </summary>
        private DateTime _lastResetTimestamp;

        /// <summary>
        /// The encapsulated list of events.
        /// </summary>
        private readonly LogEventCollection _events;

        /// <summary>
        /// Constructor without parameters needed for cross compatibility
        /// </summary>
        public EventLogger()
        {
            // If creating the collection throws, the error is logged and _events stays null; Load
            // checks for a null Events after deserializing and replaces such an instance.
            try
            {
                _lastResetTimestamp = DateTime.Now;
                _events = new LogEventCollection();
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Load the last used CYNEVAN event logger from the file system.
        /// </summary>
        public static EventLogger Load(string path)
        {
            EventLogger logger;
            // Indent() below raises the trace indentation, so the starting level is kept here and
            // restored in the finally block on every path, including failures.
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Deserializing EventLogger");
                    TraceUtil.Indent();
                    if(File.Exists(path))
                    {
                        TraceUtil.TraceInformation("The file '{0}' exists, load", path);
                        using (var fs = File.OpenRead(path))
                        {
                            var bf = new BinaryFormatter();
                            try
                            {
                                // BinaryFormatter rebuilds the object without running this class's
                                // constructor or field initializers, so fields come only from the
                                // stored data.
                                logger = (EventLogger) bf.Deserialize(fs);
                            }
                            catch(SerializationException serEx)
                            {
                                // A stored form that no longer matches the class throws
                                // SerializationException; the logger then starts empty instead of
                                // failing the load.
                                TraceUtil.TraceWarning("The serialized form is too old: {0}.", serEx);
                                TraceUtil.TraceWarning("Create new instance");
                                logger = new EventLogger();
                            }
                        }
                        // Also catches a deserialized instance whose list was never written, or a
                        // fallback instance whose constructor failed.
                        if (logger.Events == null)
                        {
                            TraceUtil.TraceWarning("The deserialized list of events is null, something is wrong. Create a new instance.");
                            logger = new EventLogger();
                        }

                        TraceUtil.TraceInformation("Loaded event logger from {0}", path);
                    } else
                    {
                        TraceUtil.TraceInformation("The file '{0}' does not exists. Create a brand new instance.", path);
                        logger = new EventLogger();
                    }
                    // Only Load sets _filePath, so Save on an instance that did not come from Load
                    // has no target and its error goes to the activity log.
                    logger._filePath = path;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as an unreadable file, still yields a usable empty
                    // logger that saves to the same path.
                    TraceUtil.TraceError(ex);

                    TraceUtil.TraceWarning("Create a brand new instance");
                    logger = new EventLogger { _filePath = path };
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
            return logger;
        }

        /// <summary>
        /// Save the CYNEVAN event logger to the hard disk.
        /// </summary>
        public void Save()
        {
            int indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    // Deserialization skips field initializers, so this field can be null after
                    // Load when the stored data holds no value for it; it is then created on first
                    // save.
                    if (_serializationLock == null)
                    {
                        TraceUtil.TraceInformation("Instantiating EventLogger serialization lock");
                        _serializationLock = new object();
                    }
                    lock (_serializationLock)
                    {
                        TraceUtil.TraceInformation("Saving CYNEVAN Event logger");
                        TraceUtil.Indent();
                        using (FileStream fs = File.OpenWrite(_filePath))
                        {
                            var bf = new BinaryFormatter();
                            // _propertyChanged is marked NonSerialized, so subscribers are not
                            // written to the file and a loaded logger starts with none.
                            bf.Serialize(fs, this);
                        }
                        TraceUtil.TraceInformation("Saved CYNEVAN event logger");
                    }
                }
                catch (Exception ex)
                {
                    AddinModule.CurrentInstance.LogActivityException(ex);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }


        /// <summary>
        /// Clear all events.
        /// </summary>
        public void ResetEvents()
        {
            try
            {
                // Records when the list was last cleared; the timestamp is saved along with the
                // events.
                _lastResetTimestamp = DateTime.Now;
                _events.Clear();
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Add an event to the log.
        /// </summary>
        /// <param name="logEvent"></param>
        public void Log(LogEvent logEvent)
        {
            try
            {
                // The event is reported to the activity log before it is added, so it is reported
                // even if adding it then fails.
                AddinModule.CurrentInstance.LogActivity(LogActivityType.NewEvent, logEvent.ToString());
                _events.Add(logEvent);

                // Listeners are told about the hidden-pane count only while the pane is hidden;
                // while it is visible that count is always 0.
                if (!Settings.Default.CynevanPaneVisible)
                {
                    OnPropertyChanged("CountEventsSinceLastHidden");
                }
            }
            catch(Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public void RemoveFromLog(LogEvent logEvent)
        {
            try
            {
                // Uses the collection's own Remove; an event that is not in the list is handled
                // there. The notification still fires while the pane is hidden.
                _events.Remove(logEvent);
                if(!Settings.Default.CynevanPaneVisible)
                {
                    OnPropertyChanged("CountEventsSinceLastHidden");
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public void AddAmbiguity(vCard vcard, string signatureSnippet, RDOSession session, IEnumerable<RdoContactItemPersistentReference> contactItemReferences, RdoMailPersistentReference mailReference, bool flashback = false)
        {
            try
            {
                // Wraps the inputs in a new LogEvent (flashback is false unless given) and routes
                // it through Log, so it gets the same reporting and notification.
                Log(new LogEvent(session, mailReference, contactItemReferences, vcard, signatureSnippet, flashback));
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// The logged events
        /// </summary>
        public LogEventCollection Events
        {
            // Returns the live collection itself, so callers see and change the same list that
            // Save writes.
            get { return _events; }
        }

        private object _serializationLock = new object();

        [NonSerialized] private PropertyChangedEventHandler _propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: read the current delegate, combine it with the new handler, and
                // swap it in only if the field still holds what was read; if another thread
                // changed it meanwhile, retry with the newer value.
                var propertyChangedEventHandler = _propertyChanged;
                PropertyChangedEventHandler handler;
                do
                {
                    handler = propertyChangedEventHandler;
                    var newValue = (PropertyChangedEventHandler) Delegate.Combine(handler, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newValue, handler);
                } while (propertyChangedEventHandler != handler);
            }
            remove
            {
                // Same compare-and-retry loop as add, using Delegate.Remove so a concurrent add or
                // remove is not lost.
                var propertyChangedEventHandler = _propertyChanged;
                PropertyChangedEventHandler handler;
                do
                {
                    handler = propertyChangedEventHandler;
                    var newValue = (PropertyChangedEventHandler) Delegate.Remove(handler, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newValue, handler);
                } while (propertyChangedEventHandler != handler);
            }
        }
        protected virtual void OnPropertyChanged(string property)
        {
            try
            {
                // With no subscribers nothing is raised. A handler that throws is caught below and
                // logged, so the Log or RemoveFromLog call still completes.
                if (_propertyChanged != null)
                {
                    _propertyChanged(this, new PropertyChangedEventArgs(property));
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public LogEvent[] GetLogEventsFor(RDOContactItem rdoContactItem, RDOSession rdoSession)
        {
            try
            {
                var matches = new System.Collections.Generic.List<LogEvent>();
                // A null contact yields an empty array, not an error.
                if (rdoContactItem != null)
                {
                    var mainEmailAddress = rdoContactItem.Email1Address;
                    var fullName = rdoContactItem.FullName;
                    foreach (var le in _events)
                    {
                        // Each event resolves its own contact through the session, and the wrapper
                        // is disposed at the end of every iteration.
                        using (var rdoCcomWrapper = new ComWrapper<RDOContactItem>(le.GetContactItem(rdoSession)))
                        {
                            var logEventContactItem = rdoCcomWrapper.ComObject;
                            if (logEventContactItem != null)
                            {
                                string logEventEmail1Address = logEventContactItem.Email1Address;
                                string logEventFullName = logEventContactItem.FullName;
                                bool match = !string.IsNullOrEmpty(mainEmailAddress) &&
                                             mainEmailAddress.Equals(logEventEmail1Address);
                                match = match ||
                                        (!string.IsNullOrEmpty(fullName) && fullName.Equals(logEventFullName));
                                if (match)
                                {
                                    matches.Add(le);
                                }
                            }
                        }
                    }
                }
                return matches.ToArray();
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                // Any failure, for example from a COM call, discards partial matches and returns
                // an empty array.
                return new LogEvent[0];
            }
        }

        /// <summary>
        /// The number of events that where fired since CYNEVAN has been hidden
        /// </summary>
        public int CountEventsSinceLastHidden
        {
            get
            {
                try
                {
                    // While the pane is visible there is nothing to count, so the list is not
                    // scanned.
                    if (Settings.Default.CynevanPaneVisible)
                    {
                        TraceUtil.TraceInformation("CYNEVAN Pane is visible => no new events since hiding");
                        return 0;
                    }
                    int count = 0;
                    // Counts leading events and stops at the first one older than the moment the
                    // pane was hidden, so the result relies on the list enumerating newest first.
                    // Example: hidden at 10:00 with events 10:07, 10:02, 9:58, 10:05 gives 2,
                    // because the scan stops at 9:58.
                    foreach(var @event in _events)
                    {
                        if (DateTime.Compare(@event.TimeStamp, Settings.Default.CynevanPaneLastHidden) < 0)
                        {
                            break;
                        }
                        count++;
                    }
                    TraceUtil.TraceInformation("CYNEVAN Pane is hidden => {0} new events since hiding", count);
                    return count;
                }
                catch (Exception ex)
                {
                    AddinModule.CurrentInstance.LogActivityException(ex);
                    return 0;
                }
            }
        }
    }
}
