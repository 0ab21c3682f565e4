// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook), written from what RenmeRa calls:
// the interfaces, delegates and enums the add-in names. The classes in Facades.cs implement them over the
// in-memory MAPI profile (Mapi/MapiProfile).
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Declares only a small part of Outlook's interop members: Application here has five members
    /// and four events, where Outlook's has many more, so code using any member not listed will not
    /// compile against this stub.
    /// </summary>
    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void ApplicationEvents_11_StartupEventHandler();
    public delegate void ApplicationEvents_11_MAPILogonCompleteEventHandler();
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);

    public interface _Application
    {
        Explorer ActiveExplorer();
        NameSpace GetNamespace(string Type);
        NameSpace Session { get; }
        string ProductCode { get; }
        void Quit();
    }
    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_QuitEventHandler Quit;
        event ApplicationEvents_11_StartupEventHandler Startup;
        event ApplicationEvents_11_MAPILogonCompleteEventHandler MAPILogonComplete;
        event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
    }
    public interface Application : _Application, ApplicationEvents_11_Event { }

    public interface _NameSpace
    {
        Folders Folders { get; }
        object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore);
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        string CurrentProfileName { get; }
        object MAPIOBJECT { get; }
        OlExchangeConnectionMode ExchangeConnectionMode { get; }
        bool Offline { get; }
        SyncObjects SyncObjects { get; }
        MAPIFolder PickFolder();
    }
    public interface NameSpace : _NameSpace { }

    public interface _Explorer { Selection Selection { get; } }
    public interface Explorer : _Explorer { }
    public interface Selection : IEnumerable { int Count { get; } object Item(object Index); }

    public interface _Folders : IEnumerable { int Count { get; } MAPIFolder this[object Index] { get; } }
    public interface Folders : _Folders { }
    public interface MAPIFolder
    {
        string Name { get; }
        string EntryID { get; }
        string FolderPath { get; }
        object Parent { get; }
        string StoreID { get; }
        Items Items { get; }
        Folders Folders { get; }
        OlItemType DefaultItemType { get; }
    }
    public interface Folder : MAPIFolder { }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public interface _Items : IEnumerable { int Count { get; } object Item(object Index); }
    /// <summary>
    /// Only ItemAdd is declared here; Outlook's Items also raises ItemChange and ItemRemove.
    /// </summary>
    public interface Items : _Items { event ItemsEvents_ItemAddEventHandler ItemAdd; }

    public interface _MailItem
    {
        string EntryID { get; }
        object Parent { get; }
        /// <summary>
        /// Subject, Body and HTMLBody are get-only here, while Outlook's MailItem lets them be set.
        /// </summary>
        string Subject { get; }
        string Body { get; }
        string HTMLBody { get; }
        string SenderEmailAddress { get; }
        DateTime ReceivedTime { get; }
    }
    public interface MailItem : _MailItem { }
    public interface _ContactItem
    {
        string EntryID { get; }
        object Parent { get; }
        string FullName { get; }
        string Email1Address { get; }
    }
    public interface ContactItem : _ContactItem { }
    public interface _AppointmentItem { string EntryID { get; } object Parent { get; } string Subject { get; } }
    public interface AppointmentItem : _AppointmentItem { }

    public delegate void SyncObjectEvents_SyncStartEventHandler();
    public delegate void SyncObjectEvents_SyncEndEventHandler();
    public delegate void SyncObjectEvents_OnErrorEventHandler(int Code, string Description);
    public interface _SyncObject { string Name { get; } void Start(); void Stop(); }
    public interface SyncObject : _SyncObject
    {
        event SyncObjectEvents_SyncStartEventHandler SyncStart;
        event SyncObjectEvents_SyncEndEventHandler SyncEnd;
        event SyncObjectEvents_OnErrorEventHandler OnError;
    }
    public interface _SyncObjects : IEnumerable { int Count { get; } SyncObject this[object Index] { get; } }
    public interface SyncObjects : _SyncObjects { }

    public enum OlItemType
    {
        olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4,
        olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7, olCalendarItem = 100,
    }
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6,
        olFolderCalendar = 9, olFolderContacts = 10, olFolderJournal = 11, olFolderNotes = 12,
        olFolderTasks = 13, olFolderDrafts = 16, olFolderJunk = 23,
    }
    public enum OlSaveAsType { olTXT = 0, olRTF = 1, olTemplate = 2, olMSG = 3, olDoc = 4, olHTML = 5, olVCard = 6, olVCal = 7, olICal = 8 }
    public enum OlMailingAddress { olNone = 0, olHome = 1, olBusiness = 2, olOther = 3 }
    public enum OlExchangeConnectionMode
    {
        olNoExchange = 0, olOffline = 100, olCachedOffline = 200, olDisconnected = 300, olCachedDisconnected = 400,
        olCachedConnectedHeaders = 500, olCachedConnectedDrizzle = 600, olCachedConnectedFull = 700, olOnline = 800,
    }
}
