using System.Collections.Generic;
using System.Threading;

namespace RenmeRa.CoreUtil
{
    /// <summary>
    /// Store the Addin threads, for easier referencing
    /// </summary>
    class AddinThreads : Dictionary<AddinThreadType, Thread>
    {
        /// <summary>
        /// The main thread is always registered under MainThread from construction.
        /// </summary>
        public AddinThreads(Thread mainThread)
        {
            this[AddinThreadType.MainThread] = mainThread;
        }
    }
}
