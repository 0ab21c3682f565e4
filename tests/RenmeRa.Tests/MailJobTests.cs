using System.Collections.Concurrent;
using System.Linq;
using RenmeRa.Engine;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Extensions;
using Microsoft.Office.Interop.Outlook.Mapi;
using Redemption;
using Xunit;

namespace RenmeRa.Tests
{
    [Collection("Addin")]
    public class MailJobTests
    {
        readonly AddinFixture _f;
        public MailJobTests(AddinFixture f) { _f = f; }

        const string Signature = "\r\n\r\nBest regards,\r\nJohn Doe\r\nSales Director\r\nACME Corporation\r\nPhone: +1 212 555 0100\r\njohn.doe@acme.com\r\nwww.acme.com";

        /// <summary>The store wrapper queues the delivered mail; behind the access-token check, the mail is
        /// posted to the server as the analyzer engine posts it, and its reply is processed by the engine.</summary>
        void Analyze(MessageRecord mail)
        {
            var analyzer = _f.Addin.MailAnalyzer;
            var queue = (BlockingCollection<MailAnalysisInputItem>)AddinFixture.Field(analyzer, "_input");
            _f.WaitFor(() => queue.Any(i => i.EntryId == mail.Id));
            var item = queue.Take();
            var session = _f.Addin.RdoSession;
            var rdoMail = session.GetMessageFromID(mail.Id);
            var response = new PostSubmitter(_f.Addin.ServerUrl, "", "", "", rdoMail.GetMailSourceParameters()).SynchronousPost();
            AddinFixture.Call(AddinFixture.Field(analyzer, "_analyzerEngine"), "ProcessServerResponseForMail", session, item, response);
        }

        [Fact]
        public void AMailWithASignatureBecomesAContactAndASecondOneMergesIntoIt()
        {
            _f.StartBehindLicence(startAnalyzer: false);
            var folder = _f.Profile.FindFolderByPath(Properties.Settings.Default.TargetContactFolderPath);

            Analyze(_f.Deliver("John Doe <john.doe@acme.com>", "Meeting", "Hello,\r\nLet's meet on Tuesday." + Signature));
            var contact = Assert.Single(_f.Profile.Snapshot(folder.Messages));
            Assert.Equal("John Doe", contact.GetString("FullName"));
            Assert.Equal("john.doe@acme.com", contact.GetString("Email1Address"));

            Analyze(_f.Deliver("John Doe <john.doe@acme.com>", "Follow-up", "Hi,\r\nSee you.\r\n\r\nBest regards,\r\nJohn Doe\r\nACME Corporation\r\nMobile: +1 917 555 0199\r\njohn.doe@acme.com"));
            contact = Assert.Single(_f.Profile.Snapshot(folder.Messages));
            Assert.Contains("555 0199", contact.GetString("MobileTelephoneNumber"));
            Assert.Contains("555 0100", contact.GetString("BusinessTelephoneNumber"));
        }
    }
}
