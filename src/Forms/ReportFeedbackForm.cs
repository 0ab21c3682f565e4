/*
 * Builds the report from one logged event and the set of properties the user edited. On Send it
 * opens the event's mail and contact through the add-in's current Redemption session, reads their
 * text, and hands it to Addin.Feedback. Each COM object is held in a ComWrapper only inside its
 * using block, so nothing from the session outlives the click. Any exception while gathering or
 * sending is logged through the add-in instead of reaching the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RenmeRa.ComMarshalling;
using RenmeRa.Engine.EventLog;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages;
using Redemption;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Reports a wrong extraction to the server. It lists the properties the user corrected and
    /// takes a comment; Send passes the comment, the source mail, the contact's card before and
    /// after, all extracted properties and the corrected ones to Addin.Feedback.
    /// </summary>
    internal class ReportFeedbackForm : ParentMessageForm
    {
        private readonly LogEvent _logEvent;
        private readonly HashSet<LogEventProperty> _editedProperties;
        private readonly TextBox _textBoxComment = new TextBox { Multiline = true, Height = 80, ScrollBars = ScrollBars.Vertical };

        public ReportFeedbackForm(LogEvent logEvent, HashSet<LogEventProperty> editedProperties)
            : base(CynevanFormKind.Question)
        {
            _logEvent = logEvent;
            // A null set becomes an empty one, so the list box and the faulty array are empty
            // rather than failing on null.
            _editedProperties = editedProperties ?? new HashSet<LogEventProperty>();
            var listBoxEdited = new ListBox { Height = 80 };
            foreach (var property in _editedProperties)
            {
                listBoxEdited.Items.Add(property.ToString());
            }
            var send = MessageButton(DialogResult.OK, "&Send");
            send.Click += Send_Click;
            LayoutMessage("Report this extraction as wrong. The corrected properties below and your comment are sent with the mail:",
                new Control[] { listBoxEdited, _textBoxComment },
                send, MessageButton(DialogResult.Cancel));
            ActiveControl = _textBoxComment;
        }

        private void Send_Click(object sender, EventArgs e)
        {
            try
            {
                var session = Addin.RdoSession;
                // When the event yields no mail or no contact, these keep their empty defaults and
                // the activity id stays 0; the report is still sent with them.
                string mailSource = string.Empty, vcard = string.Empty;
                long activityId = 0;
                using (var mail = new ComWrapper<RDOMail>(_logEvent.GetMailItem(session)))
                {
                    if (mail.ComObject != null)
                    {
                        mailSource = mail.ComObject.GetMailSource(false);
                        activityId = mail.ComObject.GetActivityId();
                    }
                }
                using (var contact = new ComWrapper<RDOContactItem>(_logEvent.GetContactItem(session)))
                {
                    if (contact.ComObject != null)
                    {
                        vcard = contact.ComObject.ToVcardString();
                    }
                }

                // Every logged property goes into extracted, edited or not. For example, three
                // logged properties with one corrected send three extracted strings and one faulty
                // string.
                var extracted = new List<string>();
                if (_logEvent.Properties != null)
                {
                    foreach (LogEventProperty property in _logEvent.Properties)
                    {
                        extracted.Add(property.ToString());
                    }
                }
                var faulty = new List<string>();
                foreach (var property in _editedProperties)
                {
                    faulty.Add(property.ToString());
                }

                // The comment is sent trimmed, and a null source vCard is sent as an empty string.
                Addin.Feedback(_textBoxComment.Text.Trim(), mailSource, activityId, vcard,
                    _logEvent.SourceVCardString ?? string.Empty, extracted.ToArray(), faulty.ToArray());
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }
    }
}
