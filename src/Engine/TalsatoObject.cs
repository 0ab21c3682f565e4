using System;
using AddinExpress.OL;
using RenmeRa.Properties;

namespace RenmeRa.Engine
{
    /// <summary>
    /// Base for engine objects. Addin reads AddinModule.CurrentInstance on every access and never
    /// caches it.
    /// </summary>
    [Serializable]
    public abstract class TalsatoObject
    {
        #region Constructor

        /// <summary>
        /// Constructor 
        /// </summary>
        protected TalsatoObject()
        {
        }

        #endregion

        #region Accessors

        /// <summary>
        /// the one and only addin instance
        /// </summary>
        public AddinModule Addin => AddinModule.CurrentInstance;

        #endregion

    }
}
