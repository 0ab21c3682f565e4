using RenmeRa.Engine.MailAnalysis;

namespace RenmeRa.Engine
{
    /// <summary>
    /// Called when an asynchronous analysis request has its answer.
    /// </summary>
    public delegate void AsynchronousRequestCompletionCallback(MailAnalysisInputItem item, string response, Redemption.RDOSession rdoSession);
}
