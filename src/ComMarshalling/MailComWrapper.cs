namespace RenmeRa.ComMarshalling
{
    using Redemption;
    using RenmeRa.Extensions;

    /// <summary>
    /// Owns one item of a mail folder and reads the fields the Flashback export writes. Items that
    /// are contacts or appointments are not mails.
    /// </summary>
    class MailComWrapper : ComWrapper<RDOMail>
    {
        public MailComWrapper(RDOMail mail)
            : base(mail) { }

        public bool IsMail
        {
            get
            {
                RDOMail mail = this.ComObject;
                return mail != null && !(mail is RDOContactItem) && !(mail is IRDOAppointmentItem);
            }
        }

        public RDOMail Mail { get { return this.IsMail ? this.ComObject : null; } }

        /// <summary>
        /// "Name &lt;address&gt;", or the bare address when the sender has no name.
        /// </summary>
        public string SenderNameAndAddress
        {
            get
            {
                string address = this.ComObject.GetRealSenderSmtpEmailAddress();
                string name = this.ComObject.GetRealSenderName();
                if(string.IsNullOrEmpty(name) || name == address)
                {
                    return address;
                }
                return string.Format("{0} <{1}>", name, address);
            }
        }

        public string To { get { return this.ComObject.To; } }

        public string Subject { get { return this.ComObject.Subject; } }

        /// <summary>
        /// The HTML body; a plain-text mail without one gives its text body.
        /// </summary>
        public string HtmlBody
        {
            get
            {
                string htmlBody = this.ComObject.HTMLBody;
                return string.IsNullOrEmpty(htmlBody) ? this.ComObject.Body : htmlBody;
            }
        }
    }
}
