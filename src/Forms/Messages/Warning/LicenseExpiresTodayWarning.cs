using System.Windows.Forms;
using RenmeRa.Properties;
using RenmeRa.WCF;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Tells the user that the licence (or the trial, for status TRIAL) ends today; OK closes it.
    /// </summary>
    public class LicenseExpiresTodayWarning : ParentMessageForm
    {
        public LicenseExpiresTodayWarning(LicenseStatus licenseStatus)
            : base(CynevanFormKind.Warning)
        {
            LayoutMessage(licenseStatus == LicenseStatus.TRIAL
                    ? Resources.TRIAL_LICENSE_EXPIRES_TODAY_WARNING
                    : Resources.LICENSE_EXPIRES_TODAY_WARNING,
                MessageButton(DialogResult.OK));
        }
    }
}
