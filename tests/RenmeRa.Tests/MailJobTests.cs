/*
 * Sends two mails from one sender through the shared add-in and checks the contact built from
 * them, the task panel row, the event detail form and the merge of the second mail. The steps
 * depend on their order: the first Analyze creates the contact whose Id the later lookups use, the
 * form's Apply edits that contact, and the second mail has to merge into it rather than add a new
 * one.
 */
using System.Linq;
using Xunit;

namespace RenmeRa.Tests
{
    [Collection("Addin")]
    public class MailJobTests
    {
        readonly AddinFixture _f;
        public MailJobTests(AddinFixture f) { _f = f; }

        /// <summary>
        /// Appended to the first mail's body; its lines supply the name, company, phone and address
        /// that the contact fields are checked against later.
        /// </summary>
        const string Signature = "\r\n\r\nBest regards,\r\nJane Roe\r\nSales Director\r\nACME Corporation\r\nPhone: +1 212 555 0100\r\njane.roe@mailjob.example\r\nwww.acme.com";

        [Fact]
        public void AMailWithASignatureBecomesAContactAndASecondOneMergesIntoIt()
        {
            // With the analyzer not started, mails are analyzed only where the test calls Analyze,
            // one at a time.
            _f.StartBehindLicence(startAnalyzer: false);
            var folder = _f.Profile.FindFolderByPath(Properties.Settings.Default.TargetContactFolderPath);

            _f.Analyze(_f.Deliver("Jane Roe <jane.roe@mailjob.example>", "Meeting", "Hello,\r\nLet's meet on Tuesday." + Signature));
            // Single with a predicate requires exactly one contact with this address; the same
            // check after the second mail shows a merge rather than a second contact.
            var contact = Assert.Single(_f.Profile.Snapshot(folder.Messages), c => c.GetString("Email1Address") == "jane.roe@mailjob.example");
            Assert.Equal("Jane Roe", contact.GetString("FullName"));
            var panel = _f.Ui(() => (Forms.TaskPanel)((AddinExpress.OL.ADXOlFormsCollectionItem)AddinFixture.Field(_f.Addin, "_adxOlFormsCollectionItem1")).FormInstances(0));
            var grid = (System.Windows.Forms.DataGridView)AddinFixture.Field(panel, "dataGridView1");
            // A row whose first cell holds a DateTime gets " dated" appended, so a match means the
            // event row exists and carries a date.
            Assert.Contains(_f.Ui(() => grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Select(r => r.Cells["ContactName"].Value + (r.Cells[0].Value is System.DateTime ? " dated" : "")).ToList()),
                row => row == "Jane Roe dated"); // the panel lists the event

            // Its detail form lists every property in order, and Apply changes the field that was edited.
            var logEvent = _f.Addin.EventLogger.Events.Last(e => e.ContactName == "Jane Roe");
            _f.Ui(() =>
            {
                using (var form = new Forms.LogEventForm(logEvent))
                {
                    var rows = ((System.Windows.Forms.DataGridView)AddinFixture.Field(form, "dataGridView1")).Rows.Cast<System.Windows.Forms.DataGridViewRow>().ToList();
                    // Compares the first column with the property type names, in the same order.
                    Assert.Equal(logEvent.Properties.Cast<Engine.EventLog.LogEventProperty>().Select(p => p.TypeName), rows.Select(r => r.Cells[0].Value));
                    rows.Single(r => (string)r.Cells[0].Value == "Job title").Cells[1].Value = "Chief Buyer";
                    // Runs the Apply click handler directly, with the form as sender.
                    AddinFixture.Call(form, "BtnApply_OnClick", form, System.EventArgs.Empty);
                }
            });
            // Reads the contact again by Id, so the edited job title is checked in the store; the
            // company check shows the other fields were left as they were.
            Assert.Equal("Chief Buyer", _f.Profile.FindMessage(contact.Id).GetString("JobTitle"));
            Assert.Equal("ACME Corporation", _f.Profile.FindMessage(contact.Id).GetString("CompanyName"));

            // This mail has a mobile number instead of the phone and no title line.
            _f.Analyze(_f.Deliver("Jane Roe <jane.roe@mailjob.example>", "Follow-up", "Hi,\r\nSee you.\r\n\r\nBest regards,\r\nJane Roe\r\nACME Corporation\r\nMobile: +1 917 555 0199\r\njane.roe@mailjob.example"));
            contact = Assert.Single(_f.Profile.Snapshot(folder.Messages), c => c.GetString("Email1Address") == "jane.roe@mailjob.example");
            Assert.Contains("555 0199", contact.GetString("MobileTelephoneNumber"));
            // Both numbers remain: the merge adds the mobile and keeps the business phone from the
            // first mail.
            Assert.Contains("555 0100", contact.GetString("BusinessTelephoneNumber"));
            // The note's earlier mention gives way to the second mail's, once.
            var note = contact.GetString("Body");
            Assert.StartsWith("Contact updated by RenmeRa on ", note);
            Assert.Contains("Mobile: +1 917 555 0199", note);
            Assert.DoesNotContain("Contact created", note);
            Assert.DoesNotContain("Sales Director", note);
            // IndexOf equals LastIndexOf, so the end marker occurs at most once.
            Assert.Equal(note.IndexOf("End of the RenmeRa changes"), note.LastIndexOf("End of the RenmeRa changes"));
        }
    }
}
