using System;
using System.Windows.Forms;
using RenmeRa.Properties;
using RenmeRa.WCF;

namespace RenmeRa.Forms.Messages.Error
{
    /// <summary>
    /// Tells the user that the licence (or the trial, for status TRIAL) ended on the given date:
    /// Abort uninstalls the add-in, OK only closes the dialog.
    /// </summary>
    public class LicenseExpiredError : ParentMessageForm
    {
        public LicenseExpiredError(DateTime expirationDate, LicenseStatus licenseStatus)
            : base(CynevanFormKind.Error)
        {
            var format = licenseStatus == LicenseStatus.TRIAL
                ? Resources.CYNEVAN_REGISTRATION_TRIAL_LICENSE_EXPIRED_ON_FMT
                : Resources.CYNEVAN_REGISTRATION_LICENSE_EXPIRED_ON_FMT;
            LayoutMessage(string.Format(format, expirationDate.ToShortDateString()),
                MessageButton(DialogResult.Abort, "&Uninstall"),
                MessageButton(DialogResult.OK));
        }
    }
}
