using System;
using System.Collections.Generic;

namespace RenmeRa.Engine.EventLog
{
    /// <summary>
    /// The properties of a log event, in the order they were added.
    /// </summary>
    [Serializable]
    internal class LogEventPropertyCollection : List<LogEventProperty>
    {
        public LogEventPropertyCollection()
        {
        }

        public LogEventPropertyCollection(IEnumerable<LogEventProperty> properties)
            : base(properties ?? new LogEventProperty[0])
        {
        }
    }
}
