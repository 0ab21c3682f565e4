/*
 * Declares local copies of COM types embedded from a type library: several enums carried as 32-bit
 * integers and one interface for a collection of stores. The TypeIdentifier attributes let the
 * runtime treat these copies as equivalent to other embedded copies with the same scope and
 * identifier, so identifiers and GUIDs must stay unchanged. Calls on the interface go straight to
 * the COM object, and nothing here holds state.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Redemption
{
    /// <summary>
    /// Values cross to and from COM as plain ints, so each number must match the COM side; renaming
    /// a member is harmless, changing its number is not.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.TxStoreKind")]
    [Guid("AA3C3922-10BE-4DF1-B005-AA57468B63BB")]
    public enum TxStoreKind : int
    {
        skUnknown = 0,
        skPstAnsi = 1,
        skPstUnicode = 2,
        skPrimaryExchangeMailbox = 3,
        skDelegateExchangeMailbox = 4,
        skPublicFolders = 5,
        skBCM = 6,
    }

    /// <summary>
    /// For a ComImport interface the runtime maps members to COM vtable slots in declaration order,
    /// so members must not be reordered, inserted between others or removed.
    /// </summary>
    [ComImport]
    [Guid("8AE3D19C-C58A-4AF0-94D3-9255F3417E33")]
    [TypeIdentifier]
    public interface iRDOStores : IEnumerable
    {

        /// <summary>
        /// DispId 0 makes this indexer the default member for late-bound callers; the index is
        /// marshalled as a VARIANT, so its accepted kinds are decided on the COM side.
        /// </summary>
        [IndexerName("_Item")]
        RDOStore this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Getter and setter share DispId 4, acting as the get and put of one dispatch member.
        /// </summary>
        RDOStore DefaultStore
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [DispId(4)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// Format and DisplayName are VARIANTs marked Optional, so C# callers may omit them and a
        /// missing-value placeholder is passed instead.
        /// </summary>
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        RDOPstStore AddPSTStore([In, MarshalAs(UnmanagedType.BStr)] string Path,
                                [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format,
                                [In, Optional, MarshalAs(UnmanagedType.Struct)] object DisplayName);

        int Count
        {
            [DispId(2)]
            get;
        }

        MAPITable MAPITable
        {
            [DispId(11)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Takes the same first three arguments as AddPSTStore plus three more optional VARIANTs;
        /// any that are omitted reach the COM side as missing values.
        /// </summary>
        [DispId(1610743822)]
        [return: MarshalAs(UnmanagedType.Interface)]
        RDOPstStore AddPstStoreWithPassword([In, MarshalAs(UnmanagedType.BStr)] string Path,
                                            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format,
                                            [In, Optional, MarshalAs(UnmanagedType.Struct)] object DisplayName,
                                            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password,
                                            [In, Optional, MarshalAs(UnmanagedType.Struct)] object RememberPassword,
                                            [In, Optional, MarshalAs(UnmanagedType.Struct)] object Encryption);
    }

    /// <summary>
    /// The values 1, 2 and 4 each occupy a separate bit, so no two members share a value.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoAccountCategory")]
    [Guid("38F8FD34-2247-4729-BE9E-F34080C67867")]
    public enum rdoAccountCategory : int
    {
        acStore = 1,
        acMail = 2,
        acAddressBook = 4,
    }

    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoAccountType")]
    [Guid("F8117341-8067-49BF-A2A9-E2DC371477E1")]
    public enum rdoAccountType : int
    {
        atPOP3 = 0,
        atIMAP = 1,
        atHTTP = 2,
        atExchange = 3,
        atMAPI = 4,
        atLDAP = 5,
        atOther = 6,
        atPST = 7,
    }

    /// <summary>
    /// Unlike the enums around it, this one has no Guid attribute, so only its scope and identifier
    /// tie it to the COM definition.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoMailingAddress")]
    public enum rdoMailingAddress : int
    {
        rdoNone = 0,
        rdoHome = 1,
        rdoBusiness = 2,
        rdoOther = 3,
    }

    /// <summary>
    /// The numbers are not in declaration order and leave gaps (10 sits among values above 1023),
    /// so code should use named members rather than positions or ranges.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoSaveAsType")]
    [Guid("CA23DA0B-87D1-4FEC-AA2D-A3B634E515E9")]
    public enum rdoSaveAsType : int
    {
        olTXT = 0,
        olRTF = 1,
        olTemplate = 2,
        olMSG = 3,
        olDoc = 4,
        olHTML = 5,
        olVCard = 6,
        olVCal = 7,
        olICal = 8,
        olMSGUnicode = 9,
        olRFC822 = 1024,
        olTNEF = 1025,
        olRTFNoHeaders = 1026,
        olMHTML = 10,
        _olMHTML = 1027,
        olMHTMLNoHeaders = 1028,
        olVToDo = 1029,
        olRFC822_Outlook = 1030,
        olRFC822_Redemption = 1031,
    }

    /// <summary>
    /// The values skip numbers such as 2 and 4, so casting an arbitrary int can produce a value
    /// with no named member.
    /// </summary>
    [TypeIdentifier("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoUserPropertyType")]
    public enum rdoUserPropertyType : int
    {
        olOutlookInternal = 0,
        olText = 1,
        olNumber = 3,
        olDateTime = 5,
        olYesNo = 6,
        olDuration = 7,
        olKeywords = 11,
        olPercent = 12,
        olCurrency = 14,
        olFormula = 18,
        olCombination = 19,
        olInteger = 20,
    }
}
