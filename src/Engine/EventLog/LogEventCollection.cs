using System;

namespace RenmeRa.Engine.EventLog
{
    /// <summary>
    /// The events of the event log, newest first: an added event goes before every event that is
    /// not newer than it.
    /// </summary>
    [Serializable]
    internal class LogEventCollection : SortedBindingList<LogEvent>
    {
        protected override void InsertItem(int index, LogEvent item)
        {
            if (item != null && index == Count)
            {
                index = 0;
                while (index < Count && this[index] != null && this[index].TimeStamp > item.TimeStamp)
                {
                    index++;
                }
            }
            base.InsertItem(index, item);
        }
    }
}
