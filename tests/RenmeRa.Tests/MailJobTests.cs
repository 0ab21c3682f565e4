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

        const string Signature = "\r\n\r\nBest regards,\r\nJane Roe\r\nSales Director\r\nACME Corporation\r\nPhone: +1 212 555 0100\r\njane.roe@mailjob.example\r\nwww.acme.com";

        /// <summary>The store wrapper queues the delivered mail; behind the access-token check, the mail is
        /// posted to the server as the analyzer engine posts it, and its reply is processed by the engine.</summary>
        void Analyze(MessageRecord mail)
        {
            var analyzer = _f.Addin.MailAnalyzer;
            var queue = (BlockingCollection<MailAnalysisInputItem>)AddinFixture.Field(analyzer, "_input");
            _f.WaitFor(() => queue.Any(i => i.EntryId == mail.Id));
            var item = queue.First(i => i.EntryId == mail.Id);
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

            Analyze(_f.Deliver("Jane Roe <jane.roe@mailjob.example>", "Meeting", "Hello,\r\nLet's meet on Tuesday." + Signature));
            var contact = Assert.Single(_f.Profile.Snapshot(folder.Messages), c => c.GetString("Email1Address") == "jane.roe@mailjob.example");
            Assert.Equal("Jane Roe", contact.GetString("FullName"));

            Analyze(_f.Deliver("Jane Roe <jane.roe@mailjob.example>", "Follow-up", "Hi,\r\nSee you.\r\n\r\nBest regards,\r\nJane Roe\r\nACME Corporation\r\nMobile: +1 917 555 0199\r\njane.roe@mailjob.example"));
            contact = Assert.Single(_f.Profile.Snapshot(folder.Messages), c => c.GetString("Email1Address") == "jane.roe@mailjob.example");
            Assert.Contains("555 0199", contact.GetString("MobileTelephoneNumber"));
            Assert.Contains("555 0100", contact.GetString("BusinessTelephoneNumber"));
        }
    }
}
