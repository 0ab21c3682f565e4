using System;
using System.Collections.Generic;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using Redemption;

namespace RenmeRa.AddinHelperObjects
{
    public sealed partial class UserAddressesManager
    {
        private bool _disposed;

        /// <summary>
        /// Reads the user's addresses from the session's accounts, follows account additions and
        /// removals, then makes sure a main address is chosen. Throws "No main address" when the
        /// user chose none; the handlers are then detached again.
        /// </summary>
        public UserAddressesManager(AddinModule addin)
        {
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Creating the user addresses manager");
                TraceUtil.Indent();

                _addin = addin;
                _addresses = new List<AccountAddress>();
                _accountsComWrapper = new ComWrapper<RDOAccounts>(addin.RdoSession.Accounts);

                try
                {
                    Accounts.AccountAdd += AccountsOnAccountAdd;
                    Accounts.AccountRemove += AccountsOnAccountRemove;

                    Populate();
                    CheckValidity();
                }
                catch
                {
                    Dispose(true);
                    throw;
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
        }

        /// <summary>
        /// Detaches the account handlers on both paths; releases the accounts collection only when
        /// disposing. Runs once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;

            try
            {
                if (_accountsComWrapper != null && _accountsComWrapper.ComObject != null)
                {
                    Accounts.AccountAdd -= AccountsOnAccountAdd;
                    Accounts.AccountRemove -= AccountsOnAccountRemove;
                }

                if (disposing && _accountsComWrapper != null)
                    _accountsComWrapper.Dispose();
            }
            catch (Exception exception)
            {
                if (_addin != null)
                    _addin.LogActivityException(exception);
            }
        }
    }
}
