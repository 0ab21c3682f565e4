using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RenmeRa.CoreUtil;

namespace RenmeRa.Engine.EventLog
{
    /// <summary> 
    /// A binding list that can be sorted and that raises its ListChanged event on the bound control's thread
    /// </summary> 
    [Serializable]
    [ComVisible(false)]
    [System.ComponentModel.DataObject]
    public class SortedBindingList<T> : BindingList<T>
    {
        //flag to mark the list as sorted
        [NonSerialized]
        private bool _sorted;
        //The property descriptor to base the sort on
        [NonSerialized]
        private PropertyDescriptor _sortProperty;
        //The sort direction
        [NonSerialized]
        private ListSortDirection _sortDirection = ListSortDirection.Descending;
        // a reference to the control we are bound to
        [NonSerialized]
        private Control _boundControl;
        //A flag indicating that we are currently sorting the list
        [NonSerialized]
        private bool _isSorting;

        /// <summary> 
        /// Default constructor 
        /// </summary> 
        public SortedBindingList()
        {
            try
            {
                // BinaryFormatter deserialization does not run this constructor, so these
                // non-serialized fields then take type defaults, including Ascending as the
                // direction.
                this._sortProperty = null;
                this._sorted = false;
                this._boundControl = null;
                this._isSorting = false;
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
        }

        /// <summary>
        /// Get/Set the control that this BindingList is bound to
        /// Used to allow the underlying list to raise the ListChanged event 
        /// accross threads
        /// in OnListChanged(ListChangedEventArgs args)
        /// </summary>
        public Control BoundControl
        {
            get
            {
                return this._boundControl;
            }
            set
            {
                this._boundControl = value;
            }
        }

        /// <summary>
        /// This method is called when the list is changed it will raise the ListChanged event
        /// Note that if we are in the process of sorting this will not call the base class to avoid event 
        /// storms
        /// </summary>
        /// <param name="e">The arguments for this event</param>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            try
            {
                // While _isSorting is set, change events are dropped, not queued.
                if (!this._isSorting)
                {
                    this.BaseListChanged(e);
                }
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
        }

        /// <summary>
        /// Calls the base OnListChanged method.
        /// If the control we are bound to requires Invoke(), meaning we are on a different thread than
        /// the control we are bound to, the event is fired from the control's thread, 
        /// this makes it possible for listboxes etc to repaint themselves accordingly
        /// </summary>
        private void BaseListChanged(ListChangedEventArgs e)
        {
            MethodInvoker methodInvoker = null;
            try
            {
                // When called off the UI thread, the event is posted to the control's thread and
                // this call returns before handlers run. With no bound control, it runs on the
                // caller's thread.
                if (BoundControl != null
                    && BoundControl.InvokeRequired)
                {
                    Control control = BoundControl;
                    if (methodInvoker == null)
                        methodInvoker = delegate { base.OnListChanged(e); };
                    control.BeginInvoke(methodInvoker);
                }
                else
                    base.OnListChanged(e);
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
        }

        /// <summary>
        /// Use this method to start the sort manually
        /// </summary>
        public void Sort()
        {
            try
            {
                // Does nothing until ApplySortCore has run once, since there is no property to
                // sort by before that.
                if (this._sortProperty != null)
                {
                    this.ApplySortCore(this._sortProperty, this._sortDirection);
                }
            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
        }

        /// <summary>
        /// flag indicating that this list supports searching
        /// </summary>
        protected override bool SupportsSearchingCore
        { get { return true; } }

        /// <summary>
        /// flag indicating that this list can be sorted via its IBindingList interface
        /// </summary>
        protected override bool SupportsSortingCore
        { get { return true; } }

        /// <summary>
        /// A flag to see if the list is already sorted
        /// </summary> 
        protected override bool IsSortedCore
        { get { return this._sorted; } }

        /// <summary>
        /// The direction of the sort
        /// </summary> 
        protected override ListSortDirection SortDirectionCore
        { get { return this._sortDirection; } }

        /// <summary>
        /// The ProperyDescriptor for the object we want to sort on
        /// </summary> 
        protected override PropertyDescriptor SortPropertyCore
        { get { return this._sortProperty; } }

        /// <summary>
        /// This occurs when the list is set to be sorted.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            try
            {
                // Stored before sorting so that Sort can repeat the same order later; they are
                // kept even if the sort fails.
                this._sortDirection = direction;
                this._sortProperty = prop;

                //get the sortable list
                BoSortComparer<T> comparer = new BoSortComparer<T>(prop, direction);

                ApplySortInternal(comparer);
            }
            catch (Exception exc)
            {
                // Failures are logged and swallowed, so a bound grid never sees a sort exception.
                AddinModule.CurrentInstance.LogActivityException(exc);
            }
        }

        /// <summary>
        /// This occurs when the item is already sorted an it is going to be cancelled
        /// </summary>
        protected override void RemoveSortCore()
        {
            // Only clears the flag. The items keep their current order, and the stored property
            // and direction remain, so Sort still works afterwards.
            this._sorted = false;
        }


        private void ApplySortInternal(BoSortComparer<T> comparer)
        {
            try
            {
                //check
                List<T> items = this.Items as List<T>;
                // A default-constructed BindingList keeps a List<T>; with any other backing list,
                // sorting is skipped silently and the list is not marked sorted.
                if (items == null) return;

                //sort
                items.Sort(comparer);

                //flag so it doesn't happen again
                this._sorted = true;

                //this sort does not raise the ListChanged event,
                //so we fix this by raising the event manually, which should
                //force the bound control to rebind and refresh
                //note IsSortedCore is set to true so the bound control will not
                //attempt to sort again, (if sorting) as this could cause a 
                //recursive loop, however,
                //if your bound control is not able to process ListChangedType.Reset
                //without sorting itself, then write a method that raises the ListChanged
                //event using ListChangedType.ItemMoved NewIndex=-1 as its arguments
                //(since nothing actually moved in the underlying list, only the sort order
                //changed) and modify the sorting event to call this method instead
                //of the one above.
                this._isSorting = true;
                this.BaseListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
                // BaseListChanged catches its own exceptions, so this flag is always cleared once
                // the event call returns.
                this._isSorting = false;

            }
            catch (Exception exc)
            {
                AddinModule.CurrentInstance.LogActivityException(exc);
            }

        }
    }
}
