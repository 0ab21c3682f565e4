/*
 * Declares COM interop interfaces through which managed code reaches an address book and an
 * appointment item. Each member's DispId gives the dispatch ID used for late-bound calls, and its
 * MarshalAs attributes say how values cross the boundary: strings as BSTR, object references as
 * interface pointers, and optional arguments as VARIANT. Warning 1591 (missing XML documentation)
 * is switched off for these public declarations and restored at the end.
 */
#pragma warning disable 1591

namespace Redemption
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// With ComImport and no InterfaceType attribute, the interface is treated as dual, so member
    /// order here also sets the vtable slots used for early-bound calls; reordering or removing
    /// members would make calls land in the wrong slot.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("3F5393D1-F833-4224-822E-68B3674F30C1")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IRDOAddressBook : _MAPIProp
    {
        
        /// <summary>
        /// The getter and setter share dispatch ID 103 because COM treats them as one property; the
        /// setter passes the list in as an interface pointer.
        /// </summary>
        RDOAddressList DefaultAddressList
        {
            [System.Runtime.InteropServices.DispIdAttribute(103)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(103)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            set;
        }
        
        RDOAddressList PAB
        {
            [System.Runtime.InteropServices.DispIdAttribute(104)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        RDOAddressList GAL
        {
            [System.Runtime.InteropServices.DispIdAttribute(107)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// ShowDialog and ParentWnd are optional VARIANT parameters, so a C# caller may leave them
        /// out and a missing value is passed in their place.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        RDOAddressEntry ResolveName(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string Name, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    object ShowDialog, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    object ParentWnd);
    }
    
    /// <summary>
    /// DefaultMember names Subject as the default member, which late-bound callers reach when they
    /// use the object without naming a member.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("4959BA11-F9D0-4E57-AA7E-125636EEE44A")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Reflection.DefaultMemberAttribute("Subject")]
    public interface IRDOAppointmentItem : IRDOMail, _MAPIProp
    {
        
        /// <summary>
        /// Property setters on this item return nothing, and Save is declared separately under its
        /// own dispatch ID 6.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void Save();
        
        string Categories
        {
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Path travels as a BSTR, and the optional Type argument is passed as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(71)]
        void Import(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string Path, 
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.OptionalAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
                    object Type);
        
        /// <summary>
        /// The property is read-only, and it hands back its collection as an interface pointer.
        /// </summary>
        RDOUserProperties UserProperties
        {
            [System.Runtime.InteropServices.DispIdAttribute(1610809504)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
}
#pragma warning restore
