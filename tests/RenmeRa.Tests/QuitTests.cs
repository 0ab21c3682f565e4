/*
 * Puts the Quit collection after all other test collections and runs one test that quits the host
 * application, then checks what the add-in saved. Parallel runs are disabled for the whole
 * assembly, so collections run one after another in the order the orderer returns.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using RenmeRa.Engine.MailAnalysis;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("RenmeRa.Tests.QuitLast", "RenmeRa.Tests")]

namespace RenmeRa.Tests
{
    /// <summary>Quitting ends the add-in that all tests share, so its collection runs last.</summary>
    public class QuitLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            // False sorts before true and OrderBy is stable, so the other collections keep their
            // relative order and Quit goes last.
            var ordered = collections.OrderBy(c => c.DisplayName.Contains("Quit")).ToList();
            // True only when several collections run and the last one is Quit; running Quit alone
            // gives false.
            AddinFixture.LeaveToQuit = ordered.Count > 1 && ordered.Last().DisplayName.Contains("Quit");
            return ordered;
        }
    }

    [CollectionDefinition("Quit")]
    public class QuitCollection : ICollectionFixture<AddinFixture> { }

    [Collection("Quit")]
    public class QuitTests
    {
        readonly AddinFixture _f;
        public QuitTests(AddinFixture f) { _f = f; }

        [Fact]
        public void QuittingOutlookSavesTheQueueAndTheEventsAndReleasesTheEngine()
        {
            _f.StartBehindLicence();
            var path = _f.Addin.CynevanMailAnalyzerPath;
            var mail = _f.Deliver("Quinn <quinn@quit.example>", "Before quitting", "Hello");
            var queue = (BlockingCollection<MailAnalysisInputItem>)AddinFixture.Field(_f.Addin.MailAnalyzer, "_input");
            // Waits until the delivered mail is in the analyzer's input queue, so it is still
            // pending when Quit runs.
            _f.WaitFor(() => queue.Any(i => i.EntryId == mail.Id));

            _f.Ui(() => _f.App.Quit());

            Assert.True(_f.Addin.IsQuitting);
            Assert.Null(_f.Addin.MailAnalyzer);
            Assert.True(System.IO.File.Exists(_f.Addin.EventLoggerPath));
            // Loads the analyzer saved at the path read before quitting and checks that the
            // pending item survived.
            var saved = (BlockingCollection<MailAnalysisInputItem>)AddinFixture.Field(MailAnalyzer.Load(path), "_input");
            Assert.Contains(saved, i => i.EntryId == mail.Id);
        }
    }
}
