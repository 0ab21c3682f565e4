using Xunit;

namespace RenmeRa.Tests
{
    [Collection("Addin")]
    public class MailJobTests
    {
        readonly AddinFixture _f;
        public MailJobTests(AddinFixture f) { _f = f; }

        const string Signature = "\r\n\r\nBest regards,\r\nJane Roe\r\nSales Director\r\nACME Corporation\r\nPhone: +1 212 555 0100\r\njane.roe@mailjob.example\r\nwww.acme.com";

        [Fact]
        public void AMailWithASignatureBecomesAContactAndASecondOneMergesIntoIt()
        {
            _f.StartBehindLicence(startAnalyzer: false);
            var folder = _f.Profile.FindFolderByPath(Properties.Settings.Default.TargetContactFolderPath);

            _f.Analyze(_f.Deliver("Jane Roe <jane.roe@mailjob.example>", "Meeting", "Hello,\r\nLet's meet on Tuesday." + Signature));
            var contact = Assert.Single(_f.Profile.Snapshot(folder.Messages), c => c.GetString("Email1Address") == "jane.roe@mailjob.example");
            Assert.Equal("Jane Roe", contact.GetString("FullName"));

            _f.Analyze(_f.Deliver("Jane Roe <jane.roe@mailjob.example>", "Follow-up", "Hi,\r\nSee you.\r\n\r\nBest regards,\r\nJane Roe\r\nACME Corporation\r\nMobile: +1 917 555 0199\r\njane.roe@mailjob.example"));
            contact = Assert.Single(_f.Profile.Snapshot(folder.Messages), c => c.GetString("Email1Address") == "jane.roe@mailjob.example");
            Assert.Contains("555 0199", contact.GetString("MobileTelephoneNumber"));
            Assert.Contains("555 0100", contact.GetString("BusinessTelephoneNumber"));
        }
    }
}
