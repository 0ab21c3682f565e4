using System.Runtime.InteropServices;

namespace RenmeRa.ComMarshalling
{
    /// <summary>
    /// COM release that is safe to call on anything: null and plain managed objects are left
    /// alone, only real runtime-callable wrappers are released (the rule of ComWrapper).
    /// </summary>
    public static class SafeMarshal
    {
        /// <summary>
        /// Called both as SafeMarshal.ReleaseComObject(o) and as o.ReleaseComObject().
        /// </summary>
        public static void ReleaseComObject(this object o)
        {
            if (o != null && Marshal.IsComObject(o))
            {
                Marshal.ReleaseComObject(o);
            }
        }
    }
}
