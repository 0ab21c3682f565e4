/*
 * Extension methods on Redemption's RDOAccount that classify an account by its category flags and
 * type, and read the account's SMTP address. GetSmtpAddress casts the account to the interface for
 * its type. For MAPI and Exchange accounts, the address entry of the user is wrapped in a
 * ComWrapper inside a using block, so it is released when the block ends.
 */
using System;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Exceptions;
using Redemption;

namespace RenmeRa.Extensions {
  public static class RdoAccountExtensions {
    public static bool IsMailAccount(this RDOAccount account) {
      // Bit test: true whenever acMail is among the category flags, whatever other flags are set.
      return ((account.AccountCategories & rdoAccountCategories.acMail) != 0);
    }

    public static bool IsStrictlyMailAccount(this RDOAccount rdoAccount) {
      // Needs the mail category and one of five listed types; any other account type gives false,
      // even with the mail flag set.
      return rdoAccount.IsMailAccount() && 
        (rdoAccount.AccountType == rdoAccountType.atHTTP || // Exchange 2007 account, or WebDav account
         rdoAccount.AccountType == rdoAccountType.atPOP3 ||
         rdoAccount.AccountType == rdoAccountType.atMAPI ||
         rdoAccount.AccountType == rdoAccountType.atIMAP ||
         rdoAccount.AccountType == rdoAccountType.atExchange);
    }

    public static string GetSmtpAddress(this RDOAccount account) {
      string smtpAddress = null;

      // POP3, IMAP and HTTP addresses are lowercased with the culture-sensitive ToLower, Exchange
      // addresses with ToLowerInvariant, and MAPI addresses are returned as read.
      switch (account.AccountType) {
        case rdoAccountType.atPOP3:
          smtpAddress = ((RDOPOP3Account) account).SMTPAddress.ToLower();
          break;
        case rdoAccountType.atIMAP:
          smtpAddress = ((RDOIMAPAccount) account).SMTPAddress.ToLower();
          break;
        case rdoAccountType.atHTTP:
          smtpAddress = ((RDOHTTPAccount) account).SMTPAddress.ToLower();
          break;
        case rdoAccountType.atMAPI:
          var accountMapi = account as RDOMAPIAccount;
          if (accountMapi != null) {
            using (var currentUserWrapper = new ComWrapper<RDOAddressEntry>(accountMapi.CurrentUser)) {
              RDOAddressEntry currentUser = currentUserWrapper.ComObject;
              if (currentUser != null) {
                smtpAddress = currentUser.SMTPAddress;
              } else {
                TraceUtil.TraceWarning("No current user found for MAPI account '{0}'", account.Name);
              }
            }
          } else {
            TraceUtil.TraceWarning("MAPI account '{0}' cannot be cast to RDOMAPIAccount!", account.Name);
          }
          break;
        case rdoAccountType.atExchange:
          // An Exchange account that fails the 'as' cast gives null without a trace, unlike the
          // MAPI branch, which logs a warning.
          var exchangeAccount = account as RDOExchangeAccount;
          if (exchangeAccount != null) {
            try {
              using (var userWrapper = new ComWrapper<RDOAddressEntry>(exchangeAccount.User)) {
                RDOAddressEntry user = userWrapper.ComObject;
                if (user != null) {
                  smtpAddress = user.SMTPAddress;
                  if (!string.IsNullOrEmpty(smtpAddress)) {
                    smtpAddress = smtpAddress.ToLowerInvariant();
                  }
                }
              }
            }
            catch(System.Runtime.InteropServices.COMException e) {
              // Only COMException is wrapped into ExchangeMapiException; other exception types
              // propagate unchanged.
              throw new ExchangeMapiException("Cannot access Exchange account user", e);
            }
          }
          break;
        default:
          // Any account type not listed yields null.
          smtpAddress = null;
          break;
      }

      return smtpAddress;
    }
  }
}
