#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Exceptions;
using RenmeRa.Extensions;
using RenmeRa.Flashback;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Microsoft.Win32;
using Redemption;

#endregion

namespace RenmeRa.ComMarshalling
{
  internal class SessionComWrapper : ComWrapper<RDOSession>
  {
    private static int _nextInstanceIndex;

    private readonly int _instanceIndex;
    private int _modelInstanceIndex;
    private bool _hasExchangeAccountWithManualConnection;
    private bool _initHasExchangeAccountWithManualConnection;

    /// <summary>
    /// This counts only stores that were read successfully, or it is taken over from the model
    /// session.
    /// </summary>
    public int CountAccessibleStores { get; private set; }

    public RegistryKey NorviRioProfileRegistryKey
    {
      get
      {
        RegistryKey profileRegistryKey = null;
        try
        {
          RegistryKey keyBase = AddinModule.CurrentInstance.ProductRegistryKey;
          // The profile subkey is opened writable, or created on first use. On error it is logged
          // and the property returns null.
          profileRegistryKey = keyBase.OpenSubKey(AddinModule.CurrentInstance.OutlookProfileName, true) ??
                               keyBase.CreateSubKey(AddinModule.CurrentInstance.OutlookProfileName,
                                                    RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        catch (Exception ex)
        {
          AddinModule.CurrentInstance.LogActivityException(ex);
        }
        return profileRegistryKey;
      }
    }

    // check whether there is at least one account with a manual connection over HTTP vs LAN
    public bool HasExchangeAccountWithManualConnection
    {
      get
      {
        // The result is computed once per wrapper and cached; later registry changes are not seen
        // by this instance.
        if (!_initHasExchangeAccountWithManualConnection)
        {
          _hasExchangeAccountWithManualConnection = false;
          using (RegistryKey profileRegistryKey = NorviRioProfileRegistryKey)
          {
            // Only the first service key that has the flags value decides the result, because the
            // loop breaks there. If no key has it, the result stays false.
            foreach (string serviceRegistryPath in profileRegistryKey.GetSubKeyNames())
            {
              RegistryKey serviceRegistryKey = profileRegistryKey.OpenSubKey(serviceRegistryPath);
              try
              {
                if (serviceRegistryKey == null)
                  continue;
                var bitMask = (byte []) (serviceRegistryKey.GetValue("00036601")); // PR_EC_RPC_FLAGS
                if (bitMask != null)
                {
                  // see 18. here http://msdn.microsoft.com/en-us/library/cc815375%28v=office.12%29.aspx 
                  // define RPC_CONTROLS_SET_LOCAL 0x04
                  // define RPC_CONTROLS_HRX        (1 << 3)
                  // if RPC_CONTROLS_HRX bit is set, the account is configured for manual type selection and is using the HTTPS connection
                  _hasExchangeAccountWithManualConnection = (bitMask[0] & 8) == 8;
                  break;
                }
              }
              finally
              {
                if (serviceRegistryKey != null)
                  serviceRegistryKey.Dispose();
              }
            }
          }
          _initHasExchangeAccountWithManualConnection = true;
        }
        return _hasExchangeAccountWithManualConnection;
      }
    }

    #region MapStores2UnwantedFolderIds

    private readonly object _lockMapStores = new object();

    private readonly Dictionary<string, HashSet<string>> _mapStores2UnwantedFolderIds =
      new Dictionary<string, HashSet<string>>();

    #endregion

    #region Initialization

    public SessionComWrapper(RDOSession session, string name)
      : base(session)
    {
      // Instance numbers start at 1, so a model index of 0 means the wrapper was created without a
      // model.
      _instanceIndex = ++_nextInstanceIndex;
      Name = name;

      TraceUtil.TraceInformation("Create new instance of {0}", this);
    }

    public static SessionComWrapper GetLoggedInstance(string name, SessionComWrapper modelSessionWrapper = null)
    {
      SessionComWrapper result = null;
      try
      {
        AddinModule addin = AddinModule.CurrentInstance;

        // AutoLogoff starts as true and stays true only on the explicit Logon path below.
        result = new SessionComWrapper(RedemptionLoader.new_RDOSession(), name)
                 {
                   AutoLogoff = true // true by default, can be changed to false if the MAPIOBJECT property is used
                 };

        if (modelSessionWrapper != null)
        {
          result._modelInstanceIndex = modelSessionWrapper._instanceIndex;
          TraceUtil.TraceInformation("Creating logged {0} from model {1}", result, modelSessionWrapper);
        }
        else
          TraceUtil.TraceInformation("Creating logged {0}", result);

        RDOSession session = result.ComObject;

        object modelMapiObject = modelSessionWrapper == null ? null : modelSessionWrapper.Session.GetMapiObject();

        if (modelMapiObject != null) // non-exchange network is using model's mapi session object 
          // OL 2013 fortunately provides us with the access to a behind-the-scenes MAPI object in the Namespace.MAPIOBJECT property
          // using this object, we avoid the need to use MAPILogonEx ie we avoid the RDOSession.Logon method
        {
          // The model's MAPI object is shared rather than logged on here, so AutoLogoff is reset
          // below; disposing this wrapper must leave the model's logon open.
          session.MAPIOBJECT = modelMapiObject;

          // we created this session with MAPIOBJECT set; we did not use Logon method to set the autologoff to true because it would login to another profile and show a choice dialog box
          // or to the wrong profile if multiple profiles exist that only differ by case
          result.AutoLogoff = false;
          TraceUtil.TraceInformation("Copying model's MAPIOBJECT, set autologoff to false");
        }
        else if (!addin.IsReactivatingNetwork && addin.HostMajorVersion > (int)OutlookVersionNumber.Outlook2000)
        {
          // This branch runs only when there is no model MAPI object, the network is not being
          // reactivated and the host major version is above 9.
          TraceUtil.TraceInformation("{0} has Namespace.MAPIOBJECT, use it instead of logging session manually",
                                     addin.OutlookVersionName);
          // OL 2007 and 2010 don't have an Application.Namespace.MAPIOBJECT so no Namespace.MAPIOBJECT 
          session.MAPIOBJECT = Utils.LateBoundPropertyGetHelper(addin.OutlookApp.Session, "MAPIOBJECT");
          // This session is the client's own, so AutoLogoff is false and Dispose will not log it
          // off.
          result.AutoLogoff = false;
        }
        else
        {
          /*
           Don't use parameterless session Logon (using the default profile) to avoid a crash (unmanaged access violation) in MapiEx.dll:
           if the default profile nmes does not have any accounts or a current store (e.g. fresh Outlook installed without any registry, or when an exchange account was 
           recently replaced by IMAP and no current store was selected).
           If we specify a profile name, it's fine.
           Even if the profile gets deleted after we've computed its name, it seems MapiLogonEx is still working and we're fine.
          */
          session.ConnectIgnoreNoPF = true;
          session.ConnectEncryptData = true;
          session.MAPITimeoutShort = true;
          TraceUtil.TraceInformation("Logging session for profile {0}", AddinModule.CurrentInstance.OutlookProfileName);
          // An explicit profile name is passed because the block comment above records a crash
          // with the parameterless default-profile logon.
          session.Logon(AddinModule.CurrentInstance.OutlookProfileName);
          TraceUtil.TraceInformation("Autolog is true");
        }

        if (result.HasExchangeAccountWithManualConnection)
        {
          TraceUtil.TraceInformation("This profile has an Exchange account that requires manual identification!");
        }

        // A session that did not log on is logged as an error but still continues to folder
        // initialization.
        if (!session.LoggedOn)
          addin.LogActivity(LogActivityType.CynevanError, "Could not log on RDO session");

        result.InitializeUnwantedFolders(modelSessionWrapper);
      }
      catch (ExchangeMapiException)
      {
        // Passed on unchanged so callers can tell a store failure during initialization apart from
        // other logon errors, which end in a null return.
        throw;
      }
      catch (Exception ex)
      {
        TraceUtil.TraceError("Error while logging a new RDO session: {0}", ex);
        if (result != null)
          result.Dispose();

        // Detection relies on this exact text appearing in the exception message.
        if (ex.Message.Contains("Microsoft Exchange is not available"))
        {
          using (var form = new ExchangeIsNotAvailableError())
          {
            form.ShowDialog();

            AddinModule.CurrentInstance.CaltadexServerHasConnectivyProblems = true;
            AddinModule.CurrentInstance.TurnCynevanOff();
          }
        }

        // Any failure other than ExchangeMapiException ends in null, so callers must check for it.
        return null;
      }
      return result;
    }

    /// <summary>
    /// Set by InitializeUnwantedFolders. It is false after a failure or when no store could be
    /// read.
    /// </summary>
    public bool UnwantedFoldersInitialized { get; private set; }

    public bool InitializeUnwantedFolders(SessionComWrapper modelSessionWrapper)
    {
      int indentLevel = TraceUtil.IndentLevel;
      try
      {
        TraceUtil.TraceInformation("Initializing unwanted folders for new Outlook session wrapper");
        TraceUtil.Indent();

        /* Optimize performance of starting AddinModule.CurrentSessionWrapper
         * Copying unwanted folder IDs from previous instance to avoid having to iterate all folders of all stores.
         * This improves start time a lot especially when using multiple stores.
         * 
         * Each Caltadex addin instance is responsible for tracking its own instance of unwanted folders as we dont know how many model instances
         * have already been created, or if some of them have already been more or less successfully destroyed.
        */

        if (modelSessionWrapper != null)
        {
          TraceUtil.TraceInformation("Copying unwanted folder IDs from model session");
          lock (_lockMapStores)
          {
            // Each set is copied, so later changes in this wrapper or the model do not affect the
            // other. CountAccessibleStores is taken over too, because no stores are browsed on
            // this path.
            foreach (string storeId in modelSessionWrapper.StoreIds)
              _mapStores2UnwantedFolderIds[storeId] =
                new HashSet<string>(modelSessionWrapper.GetUnwantedFoldersForStore(storeId));
          }
          CountAccessibleStores = modelSessionWrapper.CountAccessibleStores;
          UnwantedFoldersInitialized = true;
          return true;
        }

        using (ComWrapper<RDOStores> wrappedStores = new ComWrapper<RDOStores>(Session.Stores))
        {
          RDOStores rdoStores = wrappedStores.ComObject;
          if (rdoStores == null)
          {
            UnwantedFoldersInitialized = false;
            return false;
          }

          TraceUtil.TraceInformation("Looking unwanted folders in {0} present stores", rdoStores.Count);
          TraceUtil.Indent();
          // RDO collections are 1-based, so indices run from 1 to Count inclusive.
          for (int i = 1; i <= rdoStores.Count; i++)
          {
            try
            {
              using (var storeWrapper = new StoreComWrapper(rdoStores[i]))
              {
                RememberUnwantedFoldersInStore(storeWrapper);
              }
              // A store is counted only when its folders were read without an exception; a store
              // that throws is logged and left out of the map.
              CountAccessibleStores++;
            }
            catch (Exception ex)
            {
              RDOStore failedStore = null;
              try
              {
                failedStore = rdoStores[i];
              }
              catch (Exception fetchEx)
              {
                TraceUtil.TraceWarning(fetchEx);
              }
              HandleExceptionInitializingUnwantedFolders(ex, failedStore, i);
            }
          }
        }

        // Initialization succeeds only when at least one store could be read; a profile with zero
        // stores gives false.
        UnwantedFoldersInitialized = CountAccessibleStores > 0;
        return UnwantedFoldersInitialized;
      }
      catch (Exception ex)
      {
        UnwantedFoldersInitialized = false;
        // Any error outside the per-store loop becomes an ExchangeMapiException, which
        // GetLoggedInstance rethrows to its caller.
        throw new ExchangeMapiException("Exchange not connected yet!", ex);
      }
      finally
      {
        // Restores the level saved on entry, undoing both Indent calls on every exit path,
        // including the early returns and the throw.
        TraceUtil.IndentLevel = indentLevel;
      }
    }

    private void HandleExceptionInitializingUnwantedFolders(Exception ex, RDOStore store, int storeIndex)
    {
      TraceUtil.TraceWarning(ex);
      if (store != null)
      {
        TraceUtil.TraceWarning("Cannot browse store {0} '{1}'", storeIndex, store.Name);
        // The store passed in is released here, because no wrapper took ownership of it.
        SafeMarshal.ReleaseComObject(store);
      }
      else
        TraceUtil.TraceWarning("Cannot browse store {0}", storeIndex);
    }

    private void RememberUnwantedFoldersInStore(StoreComWrapper storeWrapper)
    {
      // Default folders of the store are identified by entry ID. Equal IDs collapse into one entry
      // in the set.
      HashSet<string> folderIds = new HashSet<string>
                                  {
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderDeletedItems),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderDrafts),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderJunk),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderLocalFailures),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderOutbox),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderRssSubscriptions),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderSentMail),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderServerFailures),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderSyncIssues),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderTasks),
                                    storeWrapper.GetDefaultFolderEntryId(rdoDefaultFolders.olFolderToDo)
                                  };
      // A default folder that the store lacks gives an empty ID, which names no folder.
      folderIds.Remove(string.Empty);
      lock (_lockMapStores)
      {
        // The map is keyed by the store's EntryID, so reading the same store again replaces its
        // earlier set.
        _mapStores2UnwantedFolderIds[storeWrapper.Store.EntryID] = folderIds;
      }
    }

    #endregion

    #region Unwanted Folders

    public IEnumerable<string> StoreIds
    {
      get
      {
        lock (_lockMapStores)
        {
          // The live key collection is returned. The lock covers only fetching it, so enumeration
          // takes place outside the lock.
          return _mapStores2UnwantedFolderIds.Keys;
        }
      }
    }

    public IEnumerable<string> GetUnwantedFoldersForStore(string storeId)
    {
      lock (_lockMapStores)
      {
        HashSet<string> folders;
        if (_mapStores2UnwantedFolderIds.TryGetValue(storeId, out folders))
          return folders;
      }
      // An unknown store yields an empty set, so IsUnwantedFolder returns false for any folder in
      // it.
      return new HashSet<string>();
    }

    public bool IsUnwantedFolder(string folderId, string storeId)
    {
      // The folder ID has to match an entry ID stored for the same store ID.
      return GetUnwantedFoldersForStore(storeId).Contains(folderId);
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        TraceUtil.TraceInformation("Disposing {0}", this);

        // Logoff happens only for sessions this wrapper logged on itself (AutoLogoff true) and
        // only when release is not suppressed; reused sessions stay open.
        if (!PreventRelease && Session != null && Session.LoggedOn && AutoLogoff)
        {
          TraceUtil.TraceInformation("Manual session logoff");
          Session.Logoff();
        }
      }

      base.Dispose(disposing);
    }

    #region Add from previous class

    /// <summary>
    /// Kwagas RDOSession which provides access to basic dada used by Caltadex
    /// </summary>
    public RDOSession Session
    {
      get { return ComObject; }
    }

    /// <summary>
    /// Indicates wether the Caltadex module has to login/logout or is reusing an existing Outlook session.
    /// </summary>
    public bool AutoLogoff { get; set; }

    /// <summary>
    /// The name/purpose of the RDO Session needed for logging
    /// </summary>
    public string Name { get; set; }

    #endregion

    /// <summary>
    /// The caller owns the returned list and the contact COM objects held in it.
    /// </summary>
    public ComWrapperList<RDOContactItem> GetWrappedContactItemsInTargetContactFolder()
    {
      ComWrapperList<RDOContactItem> wrappedRdoContacts = new ComWrapperList<RDOContactItem>();

      try
      {
        // With no target folder configured, an empty list is returned instead of an error.
        if (string.IsNullOrEmpty(Settings.Default.TargetContactFolderPath))
          return wrappedRdoContacts;

        using (FolderComWrapper targetContactFolderWrapper = GetFolderFromPath(Settings.Default.TargetContactFolderPath))
        {
          if (targetContactFolderWrapper.HasObject)
          {
            using (ComWrapper<RDOItems> wrappedRdoItems = new ComWrapper<RDOItems>(targetContactFolderWrapper.Folder.Items))
            {
              RDOItems rdoItems = wrappedRdoItems.ComObject;

              for (int i = 1; i <= rdoItems.Count; i++)
              {
                using (ComWrapper<RDOMail> wrappedMail = new ComWrapper<RDOMail>(rdoItems[i]))
                {
                  RDOMail mail = wrappedMail.ComObject;
                  if (mail is RDOContactItem)
                  {
                    // Stops the per-item wrapper from releasing the contact, so the object stays
                    // alive in the returned list. Items that are not contacts are released when
                    // their wrapper is disposed.
                    wrappedMail.PreventRelease = true;
                    wrappedRdoContacts.Add((mail as RDOContactItem));
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Errors are logged and whatever contacts were collected up to that point are still
        // returned.
        AddinModule.CurrentInstance.LogActivityException(ex);
      }

      return wrappedRdoContacts;
    }

    public FolderComWrapper GetFolderFromPath(string folderPath)
    {
      return new FolderComWrapper(Session.GetFolderFromPath(folderPath));
    }

    public FlashbackStoreComWrapper GetDefaultFlashbackStoreComWrapper()
    {
      using (ComWrapper<RDOStores> rdoStoresWrapper = new ComWrapper<RDOStores>(Session.Stores))
      {
        RDOStores rdoStores = rdoStoresWrapper.ComObject;

        if (rdoStores != null)
          return new FlashbackStoreComWrapper(rdoStores.DefaultStore);
      }

      return null;
    }

    public StoreComWrapper GetDefaultStoreComWrapper()
    {
      using (ComWrapper<RDOStores> rdoStoresWrapper = new ComWrapper<RDOStores>(Session.Stores))
      {
        RDOStores rdoStores = rdoStoresWrapper.ComObject;

        if (rdoStores != null)
          return new StoreComWrapper(rdoStores.DefaultStore);
      }

      return null;
    }

    public ComWrapperList<RDOStore> GetStoresWrapperList()
    {
      ComWrapperList<RDOStore> wrappedRdoStores = new ComWrapperList<RDOStore>();

      using (ComWrapper<RDOStores> rdoStoresWrapper = new ComWrapper<RDOStores>(Session.Stores))
      {
        RDOStores rdoStores = rdoStoresWrapper.ComObject;

        if (rdoStores != null)
        {
          for (int i = 1; i <= rdoStores.Count; i++)
          {
            wrappedRdoStores.Add(rdoStores[i]);
          }
        }
      }

      return wrappedRdoStores;
    }

    #region Overrides

    public override string ToString()
    {
      return string.Format("Session wrapper #{0} '{1}'", _instanceIndex, Name);
    }

    #endregion
  }
}
