using System;
using System.Windows.Forms;
using RenmeRa.Properties;
using RenmeRa.WCF;

namespace RenmeRa.Forms.Messages.Warning
{
    /// <summary>
    /// Tells the user that the licence (or the trial, for status TRIAL) ends on the given date;
    /// OK closes it.
    /// </summary>
    public class LicenseAboutToExpireWarning : ParentMessageForm
    {
        public LicenseAboutToExpireWarning(DateTime validityLimit, LicenseStatus licenseStatus)
            : base(CynevanFormKind.Warning)
        {
            var format = licenseStatus == LicenseStatus.TRIAL
                ? Resources.TRIAL_LICENSE_ABOUT_TO_EXPIRE_WARNING_FMT
                : Resources.LICENSE_ABOUT_TO_EXPIRE_WARNING_FMT;
            LayoutMessage(string.Format(format, validityLimit.ToShortDateString()),
                MessageButton(DialogResult.OK));
        }
    }
}
