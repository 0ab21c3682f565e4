/*
 * Packs a user's report of a faulty signature extraction into one VCardFeedback and sends it
 * through the base class's OutlookClient with the stored main address and secret number, returning
 * the server's id. A call that returns clears the add-in's connectivity flag. An unreachable
 * endpoint sets that flag through HandleConnectivityIssue, and any other exception goes to
 * Addin.LogActivityException; both give 0.
 */
using System;
using System.ServiceModel;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.NorviRio.OutlookService;
using RenmeRa.Properties;

namespace RenmeRa.WCF
{
    /// <summary>
    /// Sends the user's reports of a wrong signature extraction to the Caltadex server (logFeedback2).
    /// </summary>
    internal class FeedbackManager : OutlookServiceClient
    {
        /// <summary>
        /// Builds the feedback and sends it; returns the server's id, or 0 when it was not sent.
        /// </summary>
        public long Feedback(string feedbackMessage, string mailSource, long mailActivityId, string vcard,
                             string originalVcard, string[] extractedProperties, string[] faultyProperties)
        {
            try
            {
                var feedback = new VCardFeedback
                {
                    feedbackMessage = feedbackMessage,
                    mailSource = mailSource,
                    mailActivityId = mailActivityId,
                    vcard = vcard,
                    originalVcard = originalVcard,
                    extractedProperties = extractedProperties,
                    faultyProperties = faultyProperties
                };
                long id = OutlookClient.logFeedback2(Settings.Default.MainMailAddress,
                                                     Settings.Default.SecretNumber,
                                                     feedback);
                TraceUtil.TraceInformation("Feedback sent for activity {0}, feedback id {1}", mailActivityId, id);
                // Runs only after logFeedback2 has returned, so a send that throws never clears a
                // connectivity problem flagged earlier.
                NoConnectivityIssue();
                return id;
            }
            catch (EndpointNotFoundException exception)
            {
                HandleConnectivityIssue(exception);
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
            // Both catch branches end here, so a result of 0 does not tell the caller whether the
            // endpoint was unreachable or the call failed some other way.
            return 0;
        }
    }
}
