/*
 * Keeps COM objects in a list, each wrapped in a ComWrapper, and disposes those wrappers in bulk.
 * Items are wrapped as they are added, and each wrapper's PreventRelease flag can be set or
 * cleared one at a time or all together. ClearAndDispose and RemoveAllAndDispose clear that flag
 * before disposing and removing wrappers. ToUnwrappedList returns the bare objects in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenmeRa.ComMarshalling
{
    class ComWrapperList<T> : List<ComWrapper<T>>, IDisposable
        where T : class
    {
        public ComWrapperList()
        {
        }

        public ComWrapperList(IEnumerable<T> collection)
        {
            foreach (var item in collection)
                Add(new ComWrapper<T>(item));
        }

        ~ComWrapperList()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Hides List.Add so that adding a bare T wraps it; a call made through a
        /// List&lt;ComWrapper&lt;T&gt;&gt; reference still reaches the base method and skips this
        /// one.
        /// </summary>
        public new void Add(T comItem)
        {
            base.Add(new ComWrapper<T>(comItem));
        }

        public void AddRange(IEnumerable<T> comItems)
        {
            foreach (var comItem in comItems)
                Add(comItem);
        }

        public void PreventRelease(T comItem)
        {
            if (comItem == null)
                return;
            foreach (ComWrapper<T> wrapper in this)
            {
                // This is a reference comparison, so every wrapper holding this same object is
                // flagged, duplicates included, while equal but distinct objects are not.
                if (comItem == wrapper.ComObject)
                    wrapper.PreventRelease = true;
            }
        }

        public void PreventReleaseAll()
        {
            foreach (var comWrapper in this)
                comWrapper.PreventRelease = true;
        }

        public void AuthorizeReleaseAll()
        {
            foreach (var comWrapper in this)
                comWrapper.PreventRelease = false;
        }

        public void ClearAndDispose()
        {
            AuthorizeReleaseAll();
            foreach (var comWrapper in this)
                comWrapper.Dispose();
            Clear();
        }

        public void RemoveAllAndDispose(Predicate<T> predicate)
        {
            // The matches are copied into a separate list first, since removing from this list
            // while enumerating it would throw.
            var matchingItems = this.Where(item => predicate(item.ComObject)).ToList();
            foreach (var matchingItem in matchingItems)
            {
                matchingItem.PreventRelease = false;
                matchingItem.Dispose();
                Remove(matchingItem);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path does any work, and it leaves each PreventRelease flag as it was,
        /// unlike ClearAndDispose; the disposed wrappers also stay in the list.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var item in this)
                {
                    item.Dispose();
                }
            }
        }

        public List<T> ToUnwrappedList()
        {
            return this.Select(item => item.ComObject).ToList();
        }
    }
}
