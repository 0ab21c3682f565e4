/*
 * Writes trace output to one log file and empties that file and starts it again once it grows past
 * a configured size. Settings decide the mode. In continuous mode lines go straight to the file
 * under a shared lock. In buffered mode lines collect in a StringStore, and a one-minute timer and
 * Flush drain it into the file. Every write path checks the file size first. Clear, GetContents
 * and the settings handler close and reopen the writer while holding the same static lock.
 * Failures are logged through the add-in and leave the writer null, after which writes skip the
 * file instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Properties;

namespace RenmeRa.CoreUtil
{
    public class RollOverTextWriterTraceListener : TraceListener
    {
        /// <summary>
        /// Null after a failed open; every write path checks for null before touching it.
        /// </summary>
        private StreamWriter _traceWriter;
        /// <summary>
        /// Limit past which CheckRollover clears the file; read from settings in the constructor
        /// only.
        /// </summary>
        private readonly long _maxFileSizeBytes;
        /// <summary>
        /// True while lines go to _cache instead of the file; the LogBehaviour setting can flip it
        /// at run time.
        /// </summary>
        private bool _bufferedTrace;
        /// <summary>
        /// Static, so every instance of the listener shares one lock for opening, closing, reading
        /// and writing the file.
        /// </summary>
        private static readonly object FileLock = new object();
        /// <summary>
        /// Created even in continuous mode, so a later switch to buffered mode has a store to write
        /// into.
        /// </summary>
        private readonly StringStore _cache;
        /// <summary>
        /// Created only in buffered mode; fires DoFlush first after one minute and then every
        /// minute.
        /// </summary>
        private Timer _cacheFlushTimer;

        ///<summary>
        ///  A new instance
        ///</summary>
        public RollOverTextWriterTraceListener()
        {
            try
            {
                _bufferedTrace = Settings.Default.LogBehaviour == (int)LoggingBehaviour.Buffered;
                _cache = new StringStore();
                if (_bufferedTrace)
                {
                    _cacheFlushTimer= new Timer(DoFlush, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
                }
                // A configured path is kept only if that file already exists. Otherwise the log
                // goes to the default file name under the add-in documents folder, and that path
                // is saved back to the settings.
                bool setFilePath = true;
                if (!String.IsNullOrEmpty(Settings.Default.LogFilePath))
                {
                    LogFilePath = Settings.Default.LogFilePath;
                    setFilePath = !File.Exists(LogFilePath);
                }
                if (setFilePath)
                {
                    string myDocuments = Path.Combine(Utils.GetAddinDocumentsDirectory(), Resources.ADDIN_SHORTNAME);
                    if (!File.Exists(myDocuments))
                    {
                        Directory.CreateDirectory(myDocuments);
                    }
                    LogFilePath = Path.Combine(myDocuments, Settings.Default.LogFileName);
                    Settings.Default.LogFilePath = LogFilePath;
                    Settings.Default.Save();
                }
                // Multiplying by a long keeps the arithmetic in 64 bits, so large settings do not
                // overflow int: 2048 KB gives 2097152 bytes.
                _maxFileSizeBytes = Settings.Default.MaxLogSizeKb*1024L;
                _traceWriter = NewWriter();
                // A blank line and a dashes line mark the point where each newly opened writer
                // starts appending.
                _traceWriter.WriteLine();
                _traceWriter.WriteLine("----------");
                // Subscribed last, so a constructor that fails part way never reacts to settings
                // changes.
                Settings.Default.PropertyChanged += Settings_OnPropertyChanged;
            }
            catch (Exception ex)
            {
                // With a null writer, later writes and flushes skip the file until Open or
                // GetContents assigns a new writer.
                _traceWriter = null;
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Reacts to two settings only: LogBehaviour switches between buffered and continuous
        /// writing, and LogFilePath moves the log to another file; other property names are
        /// ignored.
        /// </summary>
        private void Settings_OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "LogBehaviour")
            {
                var buffered = Settings.Default.LogBehaviour == (int)LoggingBehaviour.Buffered;
                // An unchanged mode returns early, so a repeated buffered setting does not start a
                // second timer.
                if (_bufferedTrace == buffered)
                {
                    return;
                }
                _bufferedTrace = buffered;
                if (_bufferedTrace)
                {
                    TraceUtil.TraceInformation("Switching to buffered logging.");
                    _cacheFlushTimer = new Timer(DoFlush, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
                }
                else
                {
                    TraceUtil.TraceInformation("Switching to continuous logging.");
                    _cacheFlushTimer.Dispose();
                    Flush();
                    if (_traceWriter != null)
                    {
                        _traceWriter.AutoFlush = true;
                    }
                }
            }
            else if (propertyChangedEventArgs.PropertyName == "LogFilePath")
            {
                // In buffered mode the cached lines are written to the old file before it is
                // closed.
                Flush();
                // Writing goes on in the file at the new path; the old file is left as it is.
                lock (FileLock)
                {
                    // Close(false) and Open(false) skip their own locking because this block
                    // already holds FileLock.
                    Close(false);
                    LogFilePath = Settings.Default.LogFilePath;
                    Open(false);
                }
            }
        }

        /// <summary>
        /// Set by the constructor and by the LogFilePath handler; every open, delete and read of
        /// the log uses it.
        /// </summary>
        public string LogFilePath { get; private set; }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The timer and the writer are released only on an explicit dispose; base.Dispose
                // runs in both cases.
                if (disposing)
                {
                    if (_bufferedTrace)
                    {
                        _cacheFlushTimer.Dispose();
                        // The lines still cached are written before the file is closed.
                        Flush();
                    }
                    if (_traceWriter != null)
                    {
                        _traceWriter.Flush();
                        _traceWriter.Close();
                    }
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread, so it can overlap writes from other
        /// threads; the FileLock in Flush keeps them apart.
        /// </summary>
        private void DoFlush(object status)
        {
            Flush();
        }

        /// <summary>
        /// Callers that already hold FileLock pass false. In both cases the writer is flushed and
        /// closed and the base listener is closed. The field keeps pointing to the closed writer
        /// until Open or GetContents replaces it.
        /// </summary>
        public void Close(bool lockFile = true)
        {
            try
            {
                if(lockFile)
                {
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            _traceWriter.Flush();
                            _traceWriter.Close();
                        }
                    }
                }
                else
                {
                    if (_traceWriter != null)
                    {
                        _traceWriter.Flush();
                        _traceWriter.Close();
                    }
                }
                base.Close();
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Every writer, first or reopened, appends in UTF-8 and flushes each line.
        /// </summary>
        private StreamWriter NewWriter()
        {
            return new StreamWriter(LogFilePath, true, Encoding.UTF8) {AutoFlush = true};
        }

        /// <summary>
        /// Replaces the writer with a new appending one and writes the separator; as with Close,
        /// pass false only when FileLock is already held.
        /// </summary>
        protected void Open(bool lockFile = true)
        {
            try
            {
                if (lockFile)
                {
                    lock (FileLock)
                    {
                        _traceWriter = NewWriter();
                        _traceWriter.WriteLine();
                        _traceWriter.WriteLine("----------");
                    }
                }
                else
                {
                    _traceWriter = NewWriter();
                    _traceWriter.WriteLine();
                    _traceWriter.WriteLine("----------");
                }
            }
            catch (Exception ex)
            {
                _traceWriter = null;
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Only buffered mode writes anything here. It checks the size, then under FileLock writes
        /// each entry that _cache.TakeWork yields as a line of its own. In continuous mode the
        /// writer flushes after every write, so only the base flush runs.
        /// </summary>
        public override void Flush()
        {
            try
            {
                if(_bufferedTrace)
                {
                    // Rollover comes before the cache is drained, so when the file is over the
                    // limit it is cleared and the cached lines begin the new file.
                    CheckRollover();
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            foreach (var logEntry in _cache.TakeWork())
                            {
                                _traceWriter.WriteLine(logEntry);
                            }
                        }
                    }
                }
                base.Flush();
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Empties the log by closing, deleting and reopening the file under one lock, so no write
        /// runs between the steps. If the delete fails, the warning is traced and the reopened
        /// writer appends to the old content.
        /// </summary>
        public void Clear()
        {
            try
            {
                lock (FileLock)
                {
                    Close(false);
                    try
                    {
                        File.Delete(LogFilePath);
                    }
                    catch (Exception ex)
                    {
                        TraceUtil.TraceWarning(ex);
                        TraceUtil.TraceWarning("Could not reset {0}, keep appending", LogFilePath);
                    }
                    Open(false);
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Clears the file only when its length is strictly above the limit. With a 1024 KB limit,
        /// 1048576 bytes is kept and 1048577 triggers Clear. Errors are logged here and never reach
        /// the caller.
        /// </summary>
        private void CheckRollover()
        {
            try
            {
                if (_traceWriter != null)
                {
                    if (_traceWriter.BaseStream.Length > _maxFileSizeBytes)
                    {
                        Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Every write overload follows the same pattern. Buffered mode hands the text to _cache
        /// without touching the file or the lock. Continuous mode checks rollover and then writes
        /// under FileLock.
        /// </summary>
        public override void Write(string message)
        {
            try
            {
                if (_bufferedTrace)
                {
                    _cache.Write(message);
                }
                else
                {
                    CheckRollover();
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            _traceWriter.Write(message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public override void WriteLine(string message)
        {
            try
            {
                if (_bufferedTrace)
                {
                    _cache.WriteLine(message);
                }
                else
                {
                    CheckRollover();
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            _traceWriter.WriteLine(message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public override void Write(string message, string category)
        {
            try
            {
                if (_bufferedTrace)
                {
                    // The category comes first, followed by one space: category "Info" and message
                    // "Started" give "Info Started".
                    _cache.Write(String.Format("{0} {1}", category, message));
                }
                else
                {
                    CheckRollover();
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            _traceWriter.Write("{0} {1}", category, message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public override void WriteLine(string message, string category)
        {
            try
            {
                if (_bufferedTrace)
                {
                    _cache.WriteLine(String.Format("{0} {1}", category, message));
                }
                else
                {
                    CheckRollover();
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            _traceWriter.WriteLine("{0} {1}", category, message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public override void Write(object o)
        {
            try
            {
                if (_bufferedTrace)
                {
                    // In buffered mode a null o throws on ToString, and the catch below logs that
                    // instead of writing.
                    _cache.Write(o.ToString());
                }
                else
                {
                    CheckRollover();
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            _traceWriter.Write(o);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        public override void WriteLine(object o)
        {
            try
            {
                if (_bufferedTrace)
                {
                    _cache.WriteLine(o.ToString());
                }
                else
                {
                    CheckRollover();
                    lock (FileLock)
                    {
                        if (_traceWriter != null)
                        {
                            _traceWriter.WriteLine(o);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// Reads the whole log by closing the writer, reading the file and opening a new appending
        /// writer, all under FileLock so no write runs between the steps. Unlike Open, the reopened
        /// writer writes no separator. If any step fails, the method returns null and leaves the
        /// writer null.
        /// </summary>
        public string GetContents()
        {
            string text = null;
            try
            {
                lock (FileLock)
                {
                    Close(false);
                    text = File.ReadAllText(LogFilePath);
                    _traceWriter = NewWriter();
                }
            }
            catch (Exception ex)
            {
                _traceWriter = null;
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            return text;
        }
    }
}
