using System;
using System.ServiceModel;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Properties;

namespace RenmeRa.WCF
{
    /// <summary>
    /// Sends the add-in's activity lines to the Caltadex server (logActivity2).
    /// </summary>
    internal class ActivityLogger : OutlookServiceClient
    {
        /// <summary>
        /// Formats the message, sends it with the main address and access token, and returns the
        /// id the server gave it; 0 when it could not be sent. Failures are only traced, since
        /// logging them through the add-in would come back here.
        /// </summary>
        public long LogActivity(LogActivityType type, string format, params object[] args)
        {
            try
            {
                string message = args == null || args.Length == 0 ? format : string.Format(format, args);
                long id = OutlookClient.logActivity2(Settings.Default.MainMailAddress,
                                                     Settings.Default.SecretNumber,
                                                     (short)type,
                                                     message);
                NoConnectivityIssue();
                return id;
            }
            catch (EndpointNotFoundException exception)
            {
                HandleConnectivityIssue(exception);
            }
            catch (Exception exception)
            {
                TraceUtil.TraceError("Cannot log activity on the Caltadex server: {0}", exception.Message);
            }
            return 0;
        }
    }
}
