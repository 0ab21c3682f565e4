/*
 * A locked list acts as a work queue: Add and TakeWork share Lock, and TakeWork returns a snapshot
 * array and empties the list in one step, so each item is handed out once. StringStore builds
 * lines from fragments: Write appends to the last entry unless a WriteLine has just closed it. For
 * example, Write("a"), Write("b"), WriteLine("c"), Write("d") yields ["abc", "d"].
 */
using System.Collections.Generic;

namespace RenmeRa.CoreUtil {
    internal class DataStore<T> {
        protected readonly object Lock = new object();
        protected readonly List<T> Data = new List<T>();

        public void Add(T item) {
            lock(Lock) {
                Data.Add(item);
            }
        }

        public T[] TakeWork() {
            T[] workItems;
            lock(Lock) {
                workItems = Data.ToArray();
                Data.Clear();
            }
            return workItems;
        }
    }

    internal class StringStore : DataStore<string> {
        private bool _startNewItem;

        public void Write(string text) {
            lock(Lock) {
                if(_startNewItem) {
                    Add(text);
                }
                else {
                    int lastIndex = Data.Count - 1;
                    // An empty list, such as right after TakeWork, starts a new entry even if the
                    // previous line was never closed.
                    if(lastIndex<0) {
                        Data.Add(text);
                    }
                    else {
                        Data[lastIndex] = Data[lastIndex] + text; 
                    }
                }
                _startNewItem = false;
            }
        }

        public void WriteLine(string text) {
            lock(Lock) {
                // Monitor locks are re-entrant, so calling Write while holding Lock works. Holding
                // Lock across Write and the flag update keeps another thread from appending
                // between them.
                Write(text);
                _startNewItem = true;
            }
        }
    }
}
