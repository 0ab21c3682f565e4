/*
 * Sends the add-in, Outlook and OS versions plus the UI language to the service and keeps the
 * reply. The reply gives the latest published version, whether updating is mandatory and a message
 * to show. The result properties hold empty or false defaults until CheckVersion succeeds, so it
 * must be called before they are read.
 */
using System;
using System.Threading;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.NorviRio.OutlookService;

namespace RenmeRa.WCF
{
    /// <summary>
    /// Encapsule la vérification de versions entre le client s'il existe une mise à jour plus récente
    /// </summary>
    class VersionChecker : OutlookServiceClient
    {
        private readonly string _addinVersion;

        private readonly string _outlookVersion;

        private readonly string _osVersion;

        private readonly string _locale;

        public string CurrentVersion { get; private set; }

        public bool IsUpdateMandatory { get; private set; }

        public string ServerMessage { get; private set; }

        public VersionChecker(string addinVersion, string outlookVersion, string osVersion)
        {
            this._addinVersion = addinVersion;
            this._outlookVersion = outlookVersion;
            this._osVersion = osVersion;
            // Two-letter code of the current thread's UI culture at construction, such as "fr" for
            // a French UI; it is not read again when CheckVersion runs.
            this._locale = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            this.ServerMessage = string.Empty;
            this.IsUpdateMandatory = false;
            this.CurrentVersion = string.Empty;
        }

        /// <summary>
        /// Appel la méthode de vérification des versions sur le serveur 
        /// </summary>
        /// <exception cref="System.ServiceModel.CommunicationException">Impossible de joindre le serveur Talsato</exception>
        public void CheckVersion()
        {
            // Saved so the finally block undoes both Indent calls at once, even when the service
            // call throws.
            int oldIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Checking add-in version");
                TraceUtil.Indent();

                // Exceptions from this call propagate after the finally block, and the result
                // properties then keep their previous values.
                VersionResponse response = OutlookClient.checkVersion3(_addinVersion, _outlookVersion, _osVersion, _locale);

                TraceUtil.TraceInformation("Version response =");
                TraceUtil.Indent();
                TraceUtil.TraceInformation("Installed version         = ", response.installedVersion);
                TraceUtil.TraceInformation("Current published version = ", response.currentVersion);
                TraceUtil.TraceInformation("Update is mandatory       = ", response.currentVersionMandatory);
                TraceUtil.TraceInformation("Message                   = ", response.messageToDisplay);

                CurrentVersion = response.currentVersion;
                IsUpdateMandatory = response.currentVersionMandatory;
                ServerMessage = response.messageToDisplay;
            }
            finally
            {
                TraceUtil.IndentLevel = oldIndent;
            }
        }

        public bool HasServerMessage
        {
            // False for both null and empty messages, including before CheckVersion has run.
            get { return !String.IsNullOrEmpty(ServerMessage); }
        }
    }
}
