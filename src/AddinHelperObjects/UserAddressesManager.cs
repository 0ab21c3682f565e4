/*
 * Keeps the user's own mail addresses, one entry per account, and picks the main address that
 * identifies the user. Populate walks every account, and PopulateWithAccount turns each strict
 * mail account into an account ID and address pair; the account add and remove handlers keep that
 * list current as accounts change. CheckValidity asks for a main address when the saved setting is
 * empty or not an email address. SelectMainMailAddress then takes the only address, lets the user
 * pick one, or disables or uninstalls the add-in on cancel. Exchange failures during the scan set
 * ExchangeConnectionError instead of stopping it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Exceptions;
using RenmeRa.Extensions;
using RenmeRa.Forms;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Forms.Messages.Info;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;

namespace RenmeRa.AddinHelperObjects
{
    public sealed partial class UserAddressesManager:IDisposable
    {
    private AddinModule _addin;
    private readonly ComWrapper<RDOAccounts> _accountsComWrapper;
    /// <summary>
    /// One entry per account and address, so the same address may appear several times under
    /// different account IDs.
    /// </summary>
    private readonly List<AccountAddress> _addresses;

    private RDOAccounts Accounts
    {
        get
        {
            return _accountsComWrapper.ComObject;
        }
    }
    
    #region Embedded Types

        /// <summary>
        /// As long as we listen for accounts changes, we need every account address with his account ID 
        /// to remove it from the list when an account is deleted. 
        /// Mail with the same SMTP Address may be retrieved from different accounts and the SMTP Address is forged
        /// to avoir multiple instances of TalsatoUser : if the user deletes a mail account, the addresses list
        /// cannot be updated.
        /// </summary>
        private class AccountAddress : Pair<int, string>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="UserAddressesManager.AccountAddress"/> class.
            /// </summary>
            /// <param name="accountId">The account identifier.</param>
            /// <param name="address">The email address.</param>
            public AccountAddress(int accountId, string address)
                : base(accountId, address)
            {
            }

            /// <summary>
            /// Gets the account Id.
            /// </summary>
            /// <value>
            /// The account identifier.
            /// </value>
            public int AccountId
            {
                get { return First; }
            }

            /// <summary>
            /// Gets the email address.
            /// </summary>
            /// <value>
            /// The email address.
            /// </value>
            public string Address
            {
                get { return Second; }
            }
        }

    #endregion

        /// <summary>
        /// Finalizes an instance of the <see cref="UserAddressesManager"/> class.
        /// Use this only if Dispose was not called !
        /// </summary>
        ~UserAddressesManager()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Built anew on each read, so callers get their own set, and duplicate addresses across
        /// accounts collapse into one. Example: accounts 3 and 5 holding the same address give two
        /// list entries but one set member.
        /// </summary>
        public HashSet<string> Addresses
        {
            get
            {
                var result = new HashSet<string>();

                foreach (var address in _addresses)
                {
                    result.Add(address.Address);
                }

                return result;
            }
        }

        /// <summary>
        /// True when at least one Exchange account could not be read during the last Populate. It
        /// is reset at the start of each run.
        /// </summary>
        public bool ExchangeConnectionError
        {
            get; private set;
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Loads all the user's addresses from accounts.
        /// </summary>
        private void Populate()
        {
            // The indent level is restored in finally, so the Indent below never leaks into later
            // trace output, even when an account throws something other than
            // ExchangeMapiException.
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Populating the user addresses manager");
                TraceUtil.TraceInformation("Examining {0} accounts",Accounts.Count);
                TraceUtil.Indent();
            
            _addresses.Clear();
            ExchangeConnectionError = false;
            // The accounts collection is indexed from 1 to Count. An ExchangeMapiException from
            // one account only sets the flag, and the loop goes on with the next account; any
            // other exception leaves the loop and the method.
            for(int i=1; i<=Accounts.Count; i++)
                try
                {
                    // The wrapper releases each account as soon as it has been read.
                    using (var accountWrapper = new ComWrapper<RDOAccount>(Accounts[i]))
                    {
                        PopulateWithAccount(accountWrapper.ComObject);
                    }
                }
                catch (ExchangeMapiException)
                {
                    ExchangeConnectionError = true;
                }
            TraceUtil.TraceInformation("User addresses list contains now {0} items", _addresses.Count);
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        private void PopulateWithAccount(RDOAccount account)
        {
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Examining account {0}: type {1}",account.Name, account.AccountType);
                TraceUtil.Indent();
                // Accounts that are not strictly mail accounts add nothing.
                if (!account.IsStrictlyMailAccount())
                {
                    TraceUtil.TraceInformation("This is not a strict mail account, leave it.");
                    return;
                }
                var userAddress = account.GetSmtpAddress();
                if (!string.IsNullOrEmpty(userAddress))
                {
                    // Addresses are trimmed and lowercased with the invariant culture, so one
                    // address written with different case or spacing gives the same entry. A value
                    // that is empty after trimming is skipped below.
                    userAddress = userAddress.Trim().ToLowerInvariant();
                }

                if (string.IsNullOrEmpty(userAddress))
                {
                    TraceUtil.TraceInformation("User address for this account is null, skip");
                    return;
                }

                // POP3, IMAP, HTTP and MAPI accounts store the normalized address read above.
                // Exchange and unknown types take their value from elsewhere, as below.
                switch (account.AccountType)
                {
                    case rdoAccountType.atPOP3:
                        TraceUtil.TraceInformation("It is a POP3 account");
                        _addresses.Add(new AccountAddress(account.ID, userAddress));
                        TraceUtil.TraceInformation("Store user address '{0}'", userAddress);
                        break;
                    case rdoAccountType.atIMAP:
                        TraceUtil.TraceInformation("Is it an IMAP account");
                        _addresses.Add(new AccountAddress(account.ID, userAddress));
                        TraceUtil.TraceInformation("Store user address '{0}'", userAddress);
                        break;
                    case rdoAccountType.atHTTP:
                        TraceUtil.TraceInformation("It is an HTTP account");
                        _addresses.Add(new AccountAddress(account.ID, userAddress));
                        TraceUtil.TraceInformation("Store user address '{0}'", userAddress);
                        break;
                    case rdoAccountType.atMAPI:
                        TraceUtil.TraceInformation("It is a MAPI account");
                        _addresses.Add(new AccountAddress(account.ID, userAddress));
                        TraceUtil.TraceInformation("Store user address '{0}'", userAddress);
                        break;
                    case rdoAccountType.atExchange:
                        try
                        {
                            TraceUtil.TraceInformation("It is an Exchange account");                                                    
                            // The Exchange address comes from the account's user entry,
                            // lowercased, not from the address read above. If the account is not
                            // an RDOExchangeAccount, nothing is added.
                            var accountExchange = account as RDOExchangeAccount;
                            if (accountExchange != null)
                                using (var userWrapper = new ComWrapper<RDOAddressEntry>(accountExchange.User))
                                {
                                    _addresses.Add(new AccountAddress(account.ID, userWrapper.ComObject.SMTPAddress.ToLower()));
                                    TraceUtil.TraceInformation("Store user address '{0}'",
                                                               userWrapper.ComObject.SMTPAddress.ToLower());
                                }
                        }
                        catch (Exception exception)
                        {
                            // Any failure in this branch becomes an ExchangeMapiException.
                            // Populate turns it into ExchangeConnectionError, and the add handler
                            // logs it.
                            throw new ExchangeMapiException("Cannot access Exchange account's user", exception);
                        }
                        break;
                    default:
                        TraceUtil.TraceInformation("It is an unknown type account");
                        // Accounts of any other type are stored under their lowercased account
                        // name.
                        _addresses.Add(new AccountAddress(account.ID, account.Name.ToLower()));
                        TraceUtil.TraceInformation("Store user address '{0}'", account.Name.ToLower());
                        break;
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Adds the new account's entries. Any failure, Exchange ones included, is only logged and
        /// leaves the other entries in place.
        /// </summary>
        private void AccountsOnAccountAdd(RDOAccount account)
        {
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Processing new account '{0}' in user addresses Manager",
                                               account.Name);
                    PopulateWithAccount(account);
                }
                catch (Exception e)
                {
                    _addin.LogActivityException(e);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        private void AccountsOnAccountRemove(int accountId)
        {
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                try
                {
                    TraceUtil.TraceInformation("Processing deletion of account {0} in user addresses Manager",
                                               accountId);
                    // Removes only the entries of that account. An address also held by another
                    // account stays in Addresses through that other entry.
                    _addresses.RemoveAll(address => address.AccountId == accountId);
                }
                catch (Exception e)
                {
                    _addin.LogActivityException(e);
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// If the main user mail address was never set (first run) or if it was removed
        /// since the last time, ask the user to select it in the accounts list, or to edit a 
        /// mail address if there is no usable mail account (for instance, users with only
        /// MAPI accounts.
        /// </summary>
        private void CheckValidity()
        {
            // Runs only when the saved main address is empty or not an email address.
            if (string.IsNullOrEmpty(Settings.Default.MainMailAddress) || !Settings.Default.MainMailAddress.IsEmailAddress())
            {
                // With no addresses at all, the setting is cleared and an error dialog is shown,
                // but selection is still attempted afterwards.
                if (_addresses.Count == 0)
                {
                    Settings.Default.MainMailAddress = string.Empty;

                    _addin.LogActivity(LogActivityType.CynevanError, "Empty addresses, there is probably no account in this Outlook. Exit CYNEVAN.");

                    using (var errorMessage = new NoUsableAccountError(Accounts))
                    {
                        errorMessage.ShowDialog();
                    }
                }
                // A failed or cancelled selection ends in an exception that propagates to the
                // caller.
                if(!SelectMainMailAddress())
                    throw new Exception("No main address");
            }
        }

        /// <summary>
        /// Select the main email address : the Talsato identifier, from the accounts list
        /// </summary>
        public bool SelectMainMailAddress()
        {
            try
            {
                // A single address is taken without asking; the dialog only tells the user which
                // identifier was chosen.
                if (_addresses.Count == 1)
                {
                    Settings.Default.MainMailAddress = _addresses[0].Address;
                    using (var identifierMessage = new CaltadexIdentifierMessage(Settings.Default.MainMailAddress))
                    {
                        identifierMessage.ShowDialog();
                    }                         
                }
                else
                {
                    string defaultAddress;
                    // With zero or several addresses, the user chooses in a form that receives the
                    // default account's SMTP address separately from the other addresses.
                    using (var accountComWrapper = new ComWrapper<RDOAccount>(_addin.RdoSession.GetDefaultAccount()))
                    {
                        defaultAddress = accountComWrapper.ComObject.GetSmtpAddress();
                    }
                    // The default address is left out of the other choices by exact string
                    // comparison against the lowercased entries.
                    var addresses = (from address in Addresses
                                     where address != defaultAddress
                                     select address).ToList();

                    using (
                        var selectMainAddressForm = new SelectMainAddressForm(defaultAddress, addresses))
                    {
                        if (selectMainAddressForm.ShowDialog() == DialogResult.OK)
                        {
                            Settings.Default.MainMailAddress = selectMainAddressForm.SelectedAddress;
                        }
                        else
                        {
                            TraceUtil.TraceInformation("The user cancelled the selection of an email as Caltadex identifier");
                            // On cancel, an Abort answer uninstalls the add-in and any other
                            // answer disables it. Both paths return false without saving.
                            using(var initializationInterruptedMessage = new InterruptedInitializationWarning())
                            {
                                if (initializationInterruptedMessage.ShowDialog() == DialogResult.Abort)
                                {
                                    _addin.UninstallAddin();
                                }
                                else
                                {
                                    TraceUtil.TraceInformation("Disabling add-in");
                                    _addin.DisableAddin();
                                }
                            }                                                                                                                                                                                          

                            return false;
                        }
                    }
                }

                // Test MainMailAddress
                if (!Settings.Default.MainMailAddress.IsEmailAddress())
                {
                    // When the chosen value is not an email address, the session's current user
                    // SMTP address, lowercased, replaces it. If that is empty too, the error is
                    // logged and the invalid value is kept.
                    var address = string.Empty;
                    using (var userWrapper = new ComWrapper<RDOAddressEntry>(_addin.RdoSession.CurrentUser))
                    {
                        string current = userWrapper.ComObject.SMTPAddress;
                        if (!string.IsNullOrEmpty(current)) address = current.ToLower();
                    }

                    if (!string.IsNullOrEmpty(address))
                    {
                        Trace.TraceWarning("The Main mail address {0} is not SMTP, use current user's instead {1}",
                                           Settings.Default.MainMailAddress, address);
                        Settings.Default.MainMailAddress = address;
                    }
                    else
                        _addin.LogActivity(LogActivityType.CynevanError, "The Main mail address {0} is not SMTP, but the current user cannot be retrieved!",
                                           Settings.Default.MainMailAddress);
                }
                           

                // Every path that reaches this point saves, even when the address is still
                // invalid. So true means only that the selection was not cancelled and nothing
                // threw.
                Settings.Default.Save();
                return true;
            }
            catch (Exception exception)
            {
                // Any exception from COM calls or dialogs is logged and reported as false, which
                // CheckValidity turns into an exception.
                _addin.LogActivityException(exception);
                return false;
            }
        }
    }
}
