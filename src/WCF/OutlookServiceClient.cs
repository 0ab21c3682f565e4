using System;
using System.ComponentModel;
using System.ServiceModel;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.NorviRio.OutlookService;
using RenmeRa.Properties;

namespace RenmeRa.WCF
{
    /// <summary>
    /// Base of the helpers that talk to the Caltadex SOAP service. Owns one OutlookClient, built in
    /// code on a BasicHttpBinding to the service address of the settings (no configuration file),
    /// and keeps AddinModule.CaltadexServerHasConnectivyProblems up to date.
    /// </summary>
    public abstract class OutlookServiceClient : TalsatoObject, IDisposable, INotifyPropertyChanged
    {
        private OutlookClient _outlookClient;

        private bool _disposed;

        public event PropertyChangedEventHandler PropertyChanged;

        protected OutlookServiceClient()
        {
            EndpointName = Settings.Default.Url_OutlookService;

            var binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = 16 * 1024 * 1024,
                MaxBufferSize = 16 * 1024 * 1024
            };
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 16 * 1024 * 1024;
            if (EndpointName.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
                binding.Security.Mode = BasicHttpSecurityMode.Transport;

            _outlookClient = new OutlookClient(binding, new EndpointAddress(EndpointName));
        }

        /// <summary>
        /// The address of the service endpoint, as named in the log.
        /// </summary>
        public string EndpointName { get; private set; }

        protected OutlookClient OutlookClient
        {
            get { return _outlookClient; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The server was reached: clears the add-in's connectivity problem.
        /// </summary>
        protected void NoConnectivityIssue()
        {
            if (Addin != null)
                Addin.CaltadexServerHasConnectivyProblems = false;
        }

        /// <summary>
        /// The server could not be reached: traces it, flags the add-in's connectivity problem and
        /// tells listeners that an exception was raised. Only traced, never sent to the server.
        /// </summary>
        protected void HandleConnectivityIssue(EndpointNotFoundException exception)
        {
            TraceUtil.TraceError("Cannot reach the Caltadex server '{0}': {1}", EndpointName, exception.Message);
            if (Addin != null)
                Addin.CaltadexServerHasConnectivyProblems = true;
            OnPropertyChanged("ExceptionRaised");
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Closes the client once the calls already started have completed; a faulted client is aborted.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
            if (!disposing || _outlookClient == null)
                return;
            try
            {
                _outlookClient.CloseWhenCallsComplete();
            }
            catch (Exception exception)
            {
                TraceUtil.TraceWarning("Closing the Caltadex service client failed: {0}", exception.Message);
                _outlookClient.Abort();
            }
        }
    }
}
