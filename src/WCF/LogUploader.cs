/*
 * Sends a text log, compressed, through an asynchronous service call and raises UploadComplete
 * when the client reports that the call finished. The constructor subscribes to the client's
 * completion event and Dispose removes that subscription. Nothing is sent without a stored secret
 * number.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Windows.Forms;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.Properties;
using RenmeRa.WCF;

namespace RenmeRa.WCF
{
    internal class LogUploader : OutlookServiceClient
    {
        public event UploadCompleteDelegate UploadComplete;

        public delegate void UploadCompleteDelegate();

        private readonly string _logContents;

        //####Constructor####
        //
        //
        public LogUploader(string text)
        {
            _logContents = text;

            // Subscribing here, once per instance, routes the client's completion to this
            // uploader's UploadComplete event.
            OutlookClient.uploadGzipLog2Completed +=
                OutlookClientOnUploadGzipLog2Completed;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                OutlookClient.uploadGzipLog2Completed -= OutlookClientOnUploadGzipLog2Completed;
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        //####Public Methods####
        //
        //
        public void Upload()
        {
            try
            {
                TraceUtil.TraceInformation("Uploading debug log file");

                var mailAddress = Settings.Default.MainMailAddress;
                string secretNumber = Settings.Default.SecretNumber;

                // An empty or missing secret number ends the call after an error trace, without
                // sending anything or raising UploadComplete.
                if (string.IsNullOrEmpty(secretNumber))
                {
                    TraceUtil.TraceError("Unregistered acccount (no access token), leave LogUploader");
                    return;
                }

                OutlookClient.uploadGzipLog2Async(
                    mailAddress,
                    secretNumber,
                    _logContents.Zip());

                // This runs as soon as the asynchronous call has been started, so it reflects only
                // that starting the call did not throw.
                NoConnectivityIssue();
            }
            catch (EndpointNotFoundException ex)
            {
                HandleConnectivityIssue(ex);
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }

        //####Private Methods####
        //
        //
        private void OutlookClientOnUploadGzipLog2Completed(object sender, AsyncCompletedEventArgs asyncCompletedEventArgs)
        {
            try
            {
                // The event is raised whatever the outcome in the event arguments, so a subscriber
                // learns only that the call finished; exceptions thrown by subscribers are logged
                // here.
                if (UploadComplete != null)
                {
                    UploadComplete();
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

    }
}
