// Stand-in for Redemption (the RDO interfaces, delegates and enums), written from what RenmeRa calls: these are
// the declarations the add-in's call sites need, beside the project's own src/Redemption/*.cs (compiled here too).
// The classes that implement them over the in-memory MAPI profile are in Session.cs, Folders.cs and Messages.cs.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Redemption
{
    /// <summary>
    /// Declares only the members and enum values that the add-in's call sites use, so each
    /// interface is a subset of Redemption's own and code using other library members will not
    /// compile against it. _MAPIProp supplies the Fields indexer that the message, store and folder
    /// interfaces inherit. RDOMail, RDOFolder2 and RDOContactItem layer further members over their
    /// bases, and the delegates give the events their signatures.
    /// </summary>
    public interface _MAPIProp
    {
        // Fields[...] default indexed property: proptag URL string or int tag in, VARIANT out.
        [IndexerName("Fields")] dynamic this[object PropTag] { get; set; }
    }

    // IRDOMail is the base the project's IRDOAppointmentItem derives from. Save, Categories,
    // Import and UserProperties are declared on RDOMail rather than here, because
    // IRDOAppointmentItem (project file) re-declares them and would otherwise hide them (CS0108).
    public interface IRDOMail : _MAPIProp
    {
        string EntryID { get; }
        string Subject { get; set; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        string To { get; }
        DateTime ReceivedTime { get; }
        DateTime CreationTime { get; }
        RDOAddressEntry SentOnBehalfOf { get; }
        RDORecipients Recipients { get; }
        RDOAttachments Attachments { get; }
        object Parent { get; }                 // used only with "as RDOFolder" / "as RDOFolder2"
        RDOStore Store { get; }
        void Delete();
        void Display([Optional] object Modal, [Optional] object ParentWnd);   // (), (bool), (Missing, Missing)
        void SaveAs(string Path, [Optional] object Type);                      // Type: Outlook.OlSaveAsType.olVCard
    }
    public delegate void RDOMailOnModifiedHandler();
    public interface RDOMail : IRDOMail
    {
        string Categories { get; set; }
        RDOUserProperties UserProperties { get; }
        void Save();
        void Import(string Path, [Optional] object Type);   // not called on RDOMail; keeps one shape with IRDOAppointmentItem
        event RDOMailOnModifiedHandler OnModified;           // implied by ContactMerger.MailItemOnOnModified
    }

    public interface RDOContactItem : RDOMail
    {
        string FullName { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string CompanyName { get; set; }
        string JobTitle { get; set; }
        string Email1Address { get; set; }
        string Email2Address { get; set; }
        string Email3Address { get; set; }
        string Email1AddressType { get; }
        string Email2AddressType { get; }
        string Email3AddressType { get; }
        string WebPage { get; set; }
        string PersonalHomePage { get; set; }
        string BusinessHomePage { get; set; }
        string RTFBody { get; set; }
        string BusinessAddress { get; set; }
        string BusinessAddressStreet { get; set; }
        string BusinessAddressCity { get; set; }
        string BusinessAddressPostalCode { get; set; }
        string BusinessAddressState { get; set; }
        string BusinessAddressCountry { get; set; }
        string BusinessAddressPostOfficeBox { get; set; }
        string HomeAddress { get; set; }
        string HomeAddressStreet { get; set; }
        string HomeAddressCity { get; set; }
        string HomeAddressPostalCode { get; set; }
        string HomeAddressState { get; set; }
        string HomeAddressCountry { get; set; }
        string HomeAddressPostOfficeBox { get; set; }
        string OtherAddress { get; set; }
        string OtherAddressStreet { get; set; }
        string OtherAddressCity { get; set; }
        string OtherAddressPostalCode { get; set; }
        string OtherAddressState { get; set; }
        string OtherAddressCountry { get; set; }
        string OtherAddressPostOfficeBox { get; set; }
        string PrimaryTelephoneNumber { get; set; }
        string HomeTelephoneNumber { get; set; }
        string Home2TelephoneNumber { get; set; }
        string HomeFaxNumber { get; set; }
        string BusinessTelephoneNumber { get; set; }
        string Business2TelephoneNumber { get; set; }
        string BusinessFaxNumber { get; set; }
        string MobileTelephoneNumber { get; set; }
        string OtherTelephoneNumber { get; set; }
        string OtherFaxNumber { get; set; }
        string RadioTelephoneNumber { get; set; }
        string TelexNumber { get; set; }
        string TTYTDDTelephoneNumber { get; set; }
        string CallbackTelephoneNumber { get; set; }
        string CompanyMainTelephoneNumber { get; set; }
        string CarTelephoneNumber { get; set; }
        string AssistantTelephoneNumber { get; set; }
        string PagerNumber { get; set; }
    }
    public interface RDOAppointmentItem : IRDOAppointmentItem { }

    public delegate void RDOSessionOnOfflineStateChangeHandler();
    public interface RDOSession
    {
        object MAPIOBJECT { get; set; }
        bool ConnectIgnoreNoPF { get; set; }
        bool ConnectEncryptData { get; set; }
        bool MAPITimeoutShort { get; set; }
        void Logon([Optional] object ProfileName, [Optional] object Password, [Optional] object ShowDialog,
                   [Optional] object NewSession, [Optional] object ParentWindowHandle, [Optional] object NoMailbox);
        void Logoff();
        bool LoggedOn { get; }
        bool Offline { get; }
        rdoExchangeConnectionMode ExchangeConnectionMode { get; }
        RDOStores Stores { get; }
        RDOAccounts Accounts { get; }
        RDOAddressBook AddressBook { get; }
        RDOAddressEntry CurrentUser { get; }
        RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType);
        RDOFolder GetFolderFromPath(string FolderPath);
        RDOFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore, [Optional] object Flags);
        RDOMail GetMessageFromID(string EntryIDMessage, [Optional] object EntryIDStore, [Optional] object Flags);
        RDOStore GetStoreFromID(string EntryIDStore, [Optional] object Flags);
        RDOAddressEntry GetAddressEntryFromID(string EntryID, [Optional] object Flags);
        bool CompareEntryIDs(string EntryID1, string EntryID2);
        dynamic GetRDOObjectFromOutlookObject(object OutlookObject, [Optional] object ReturnRDOStore);
        event RDOSessionOnOfflineStateChangeHandler OnOfflineStateChange;
    }

    public delegate void RDOStoreOnMessageDeletedHandler(string EntryID);
    public interface RDOStore : _MAPIProp
    {
        string Name { get; }
        string EntryID { get; }
        RDOFolder RootFolder { get; }
        RDOFolder IPMRootFolder { get; }
        RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType);
        bool CompareEntryIDs(string EntryID1, string EntryID2);
        event RDOStoreOnMessageDeletedHandler OnMessageDeleted;
    }
    public interface RDOPstStore : RDOStore { void Remove(); }
    public interface RDOExchangeStore : RDOStore { }
    public interface RDOStores : iRDOStores { }

    public interface RDOFolder : _MAPIProp
    {
        string Name { get; set; }
        string EntryID { get; }
        int DefaultItemType { get; }
        RDOItems Items { get; }
        RDOFolders Folders { get; }
        RDOFolder Parent { get; }              // dynamic would also compile; a null dynamic makes new FolderComWrapper(..) ambiguous
        RDOStore Store { get; }
        void Save();
    }
    public interface RDOFolder2 : RDOFolder
    {
        string FolderPath { get; }
        string StoreID { get; }
        RDOFolderFields FolderFields { get; }
    }
    public interface IRDOFolders : IEnumerable
    {
        int Count { get; }
        RDOFolder this[object Index] { get; }
        MAPITable MAPITable { get; }
        RDOFolder Add(string Name, [Optional] object Type);
    }
    public interface RDOFolders : IRDOFolders { }

    public delegate void RDOItemsItemAddHandler(RDOMail Item);
    public interface RDOItems : IEnumerable
    {
        int Count { get; }
        RDOMail this[object Index] { get; }
        RDOMail Add([Optional] object Type);
        RDOMail Find(string Filter);
        RDOMail FindNext();
        MAPITable MAPITable { get; }
        event RDOItemsItemAddHandler ItemAdd;
    }

    public interface RDOUserProperties : IEnumerable
    {
        int Count { get; }
        RDOUserProperty this[object Index] { get; }
        RDOUserProperty Find(string Name, [Optional] object Custom);
        RDOUserProperty Add(string Name, rdoUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat);
    }
    public interface RDOUserProperty
    {
        string Name { get; }
        bool Printable { get; set; }
        dynamic Value { get; set; }
    }
    public interface RDOFolderFields
    {
        RDOFolderField Find(string Name);
        RDOFolderField Add(string Name, rdoUserPropertyType Type, [Optional] object DisplayFormat, [Optional] object Formula);
        void Save();
    }
    public interface RDOFolderField { }

    public interface RDORecipients : IEnumerable { int Count { get; } RDORecipient this[object Index] { get; } }
    public interface RDORecipient { string Name { get; } int Type { get; } RDOAddressEntry AddressEntry { get; } }
    public interface RDOAttachments : IEnumerable { int Count { get; } RDOAttachment this[object Index] { get; } }
    public interface RDOAttachment { string FileName { get; } }

    public interface RDOAddressBook : IRDOAddressBook { }
    public interface RDOAddressList { RDOAddressEntries ResolveNameEx(string Name, [Optional] object OnlyThisList); }
    public interface RDOAddressEntries : IEnumerable { int Count { get; } RDOAddressEntry this[object Index] { get; } }
    public interface RDOAddressEntry { string Name { get; } string SMTPAddress { get; } }

    public delegate void RDOAccountsAccountAddHandler(RDOAccount Account);
    public delegate void RDOAccountsAccountRemoveHandler(int AccountID);
    public interface RDOAccounts : IEnumerable
    {
        int Count { get; }
        RDOAccount this[object Index] { get; }
        RDOAccountOrderList GetOrder(rdoAccountCategory Category);
        event RDOAccountsAccountAddHandler AccountAdd;
        event RDOAccountsAccountRemoveHandler AccountRemove;
    }
    public interface RDOAccountOrderList : IEnumerable { int Count { get; } RDOAccount this[object Index] { get; } }
    public interface RDOAccount
    {
        int ID { get; }
        string Name { get; }
        rdoAccountType AccountType { get; }
        rdoAccountCategories AccountCategories { get; }
    }
    public interface RDOPOP3Account : RDOAccount { string SMTPAddress { get; } }
    public interface RDOIMAPAccount : RDOAccount { string SMTPAddress { get; } }
    public interface RDOHTTPAccount : RDOAccount { string SMTPAddress { get; } }
    public interface RDOMAPIAccount : RDOAccount { RDOAddressEntry CurrentUser { get; } }
    public interface RDOExchangeAccount : RDOAccount { RDOAddressEntry User { get; } }

    public interface MAPITable
    {
        object Columns { get; set; }
        int RowCount { get; }
        void GoToFirst();
        object GetRows(int Count);
        dynamic ExecSQL(string SQL);
    }
    public interface MAPIUtils { string HrArrayToString(object Value); }

    public enum rdoDefaultFolders
    {
        olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6,
        olFolderCalendar = 9, olFolderContacts = 10, olFolderJournal = 11, olFolderNotes = 12,
        olFolderTasks = 13, olFolderDrafts = 16, olFolderConflicts = 19, olFolderSyncIssues = 20,
        olFolderLocalFailures = 21, olFolderServerFailures = 22, olFolderJunk = 23,
        olFolderRssSubscriptions = 25, olFolderToDo = 28, olFolderManagedEmail = 29,
        olFolderSuggestedContacts = 30,
    }
    /// <summary>
    /// Only three item types are declared here. Redemption's rdoItemType also has the task,
    /// journal, note, post and distribution list values, numbered 3 to 7 as in Outlook.
    /// </summary>
    public enum rdoItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2 }
    public enum rdoRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }
    public enum rdoExchangeConnectionMode
    {
        olNoExchange = 0, olOffline = 100, olCachedOffline = 200, olDisconnected = 300, olCachedDisconnected = 400,
        olCachedConnectedHeaders = 500, olCachedConnectedDrizzle = 600, olCachedConnectedFull = 700, olOnline = 800,
    }
    [Flags] public enum rdoAccountCategories { acStore = 1, acMail = 2, acAddressBook = 4 }
}

namespace Redemption
{
    /// <summary>
    /// The project's own declarations (src/Redemption/Redemption.cs) mark their enums and iRDOStores with
    /// [TypeIdentifier], written for a library whose types are embedded into the add-in. Inside namespace Redemption
    /// that name binds to this attribute, so here they are ordinary types of Redemption.dll that the add-in can
    /// import (a compiler ignores types carrying the System.Runtime.InteropServices attribute in a referenced assembly).
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Struct | AttributeTargets.Delegate, Inherited = false)]
    public sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { Scope = scope; Identifier = identifier; }
        public string Scope { get; }
        public string Identifier { get; }
    }
}
