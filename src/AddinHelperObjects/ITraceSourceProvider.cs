using System;

namespace RenmeRa.AddinHelperObjects
{
    /// <summary>
    /// A trace of its own (such as the Flashback export log) that helpers write to instead of the
    /// add-in's trace.
    /// </summary>
    public interface ITraceSourceProvider
    {
        int IndentLevel { get; set; }
        void Indent();
        void TraceInformation(string format, params object[] args);
        void TraceWarning(string format, params object[] args);
        void TraceWarning(Exception ex);
        void TraceError(string format, params object[] args);
        void TraceError(Exception ex);
    }
}
