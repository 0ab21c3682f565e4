using System;

namespace RenmeRa.CoreUtil.Trace
{
    /// <summary>
    /// A trace indentation scope: keeps the current thread's TraceUtil.IndentLevel when built and
    /// puts it back on Dispose, whatever was indented in between.
    /// </summary>
    internal class TraceIndentLevel : IDisposable
    {
        private readonly int _indentLevel;

        public TraceIndentLevel()
        {
            _indentLevel = TraceUtil.IndentLevel;
        }

        public void Dispose()
        {
            TraceUtil.IndentLevel = _indentLevel;
        }
    }

    /// <summary>
    /// A TraceIndentLevel scope that traces an optional message, then indents one level.
    /// </summary>
    internal sealed class TraceIndenter : TraceIndentLevel
    {
        public TraceIndenter()
        {
            TraceUtil.Indent();
        }

        public TraceIndenter(string format, params object[] args)
        {
            TraceUtil.TraceInformation(format, args ?? new object[0]);
            TraceUtil.Indent();
        }
    }
}
