/*
 * Holds one object and releases it through Marshal.ReleaseComObject when it is replaced or
 * disposed, unless PreventRelease is set at disposal time.
 */
using System;
using System.Runtime.InteropServices;

namespace RenmeRa.ComMarshalling
{
    class ComWrapper<TComObject> : IDisposable where TComObject : class
    {
        TComObject _comObject = null;

        public ComWrapper(TComObject comObject)
        {
            this.ComObject = comObject;
            this.PreventRelease = false;
        }

        public TComObject ComObject
        {
            get { return this._comObject; }
            // Assigning a value releases the object held before, even when PreventRelease is true.
            // The constructor's first assignment finds null and releases nothing.
            set
            {
                this.CheckAndReleaseComObject();
                this._comObject = value;
            }
        }

        public bool PreventRelease { get; set; }

        public bool HasObject { get { return this._comObject != null; } }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(!this.PreventRelease)
            {
                this.CheckAndReleaseComObject();
            }
        }

        private void CheckAndReleaseComObject()
        {
            if(this._comObject != null)
            {
                // Only runtime COM proxies are released; other objects are just dropped.
                if(this.ComObject.GetType().IsCOMObject)
                {
                    Marshal.ReleaseComObject(this.ComObject);
                }
                this._comObject = null;
            }
        }
    }
}
