// Stand-in for the vendor's (Caltadex) SOAP service "Outlook", written from what RenmeRa's
// generated client (src/NorviRio/OutlookService) calls. Same contract names, namespace and actions,
// sync only. It is the licence and sign-in server: it never grants a licence.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;

namespace CaltadexServer
{
    static class Contract
    {
        public const string Ns = "http://caltadex.org/outlook/";
    }

    [ServiceContract(Name = "Outlook", Namespace = Contract.Ns)]
    public interface IOutlook
    {
        [OperationContract(Action = Contract.Ns + "Outlook/checkVersion3", ReplyAction = Contract.Ns + "Outlook/checkVersion3Response")]
        VersionResponse checkVersion3(string addinVersion, string clientVersion, string osVersion, string localeAsString);
        [OperationContract(Action = Contract.Ns + "Outlook/register4", ReplyAction = Contract.Ns + "Outlook/register4Response")]
        RegisterResponse2 register4(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString);
        [OperationContract(Action = Contract.Ns + "Outlook/register3", ReplyAction = Contract.Ns + "Outlook/register3Response")]
        RegisterResponse register3(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString);
        [OperationContract(Action = Contract.Ns + "Outlook/register2", ReplyAction = Contract.Ns + "Outlook/register2Response")]
        RegisterResponse register2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale);
        [OperationContract(Action = Contract.Ns + "Outlook/sentRegisteredEmailAgain2", ReplyAction = Contract.Ns + "Outlook/sentRegisteredEmailAgain2Response")]
        bool sentRegisteredEmailAgain2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale);
        [OperationContract(Action = Contract.Ns + "Outlook/transferLicence3", ReplyAction = Contract.Ns + "Outlook/transferLicence3Response")]
        bool transferLicence3(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale);
        [OperationContract(Action = Contract.Ns + "Outlook/transferLicence4", ReplyAction = Contract.Ns + "Outlook/transferLicence4Response")]
        TransferLicenceResponse transferLicence4(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale);
        [OperationContract(Action = Contract.Ns + "Outlook/transferLicence2", ReplyAction = Contract.Ns + "Outlook/transferLicence2Response")]
        bool transferLicence2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale);
        [OperationContract(Action = Contract.Ns + "Outlook/login3", ReplyAction = Contract.Ns + "Outlook/login3Response")]
        LoginResponse login3(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale);
        [OperationContract(Action = Contract.Ns + "Outlook/login2", ReplyAction = Contract.Ns + "Outlook/login2Response")]
        LoginResponse login2(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale);
        [OperationContract(Action = Contract.Ns + "Outlook/logFeedback2", ReplyAction = Contract.Ns + "Outlook/logFeedback2Response")]
        long logFeedback2(string mailAddress, string accessToken, VCardFeedback vcardFeedback);
        [OperationContract(Action = Contract.Ns + "Outlook/uploadGzipLog2", ReplyAction = Contract.Ns + "Outlook/uploadGzipLog2Response")]
        void uploadGzipLog2(string mailAddress, string accessToken, byte[] gzipLog);
        [OperationContract(Action = Contract.Ns + "Outlook/uploadLog2", ReplyAction = Contract.Ns + "Outlook/uploadLog2Response")]
        void uploadLog2(string mailAddress, string accessToken, string log);
        [OperationContract(Action = Contract.Ns + "Outlook/logActivity2", ReplyAction = Contract.Ns + "Outlook/logActivity2Response")]
        long logActivity2(string mailAddress, string accessToken, short activityType, string message);
    }

    [DataContract(Namespace = Contract.Ns)]
    public class VersionResponse
    {
        [DataMember] public string installedVersion;
        [DataMember] public string currentVersion;
        [DataMember] public bool currentVersionMandatory;
        [DataMember] public string messageToDisplay;
    }

    [DataContract(Namespace = Contract.Ns)]
    public class RegisterResponse
    {
        [DataMember] public string registerStatus;
        [DataMember] public string additionalInfo;
    }

    [DataContract(Namespace = Contract.Ns)]
    public class RegisterResponse2
    {
        [DataMember] public string registerStatus;
        [DataMember] public string additionalInfo;
        [DataMember] public string accessKey;
    }

    [DataContract(Namespace = Contract.Ns)]
    public class LoginResponse
    {
        [DataMember] public string licenceStatus;
        [DataMember] public string licenceType;
        [DataMember] public DateTime? licenceValidUntil;
        [DataMember] public string accessToken;
        [DataMember] public DateTime? accessTokenValidUntil;
    }

    [DataContract(Namespace = Contract.Ns)]
    public class TransferLicenceResponse
    {
        [DataMember] public string accessKey;
    }

    [DataContract(Namespace = Contract.Ns)]
    public class VCardFeedback
    {
        [DataMember] public string feedbackMessage;
        [DataMember] public string mailSource;
        [DataMember] public long mailActivityId;
        [DataMember] public string vcard;
        [DataMember] public string originalVcard;
        [DataMember] public string[] extractedProperties;
        [DataMember] public string[] faultyProperties;
    }

    /// <summary>
    /// Registration always stays PENDING with no access key; login and licence transfer always
    /// refuse (licence OUT_OF_DATE, no token, no key).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class OutlookService : IOutlook
    {
        const string Refused = "OUT_OF_DATE";
        readonly ServerOptions _options;
        long _lastId;

        public OutlookService(ServerOptions options) { _options = options; }

        void Print(string op, params object[] args)
        {
            Console.WriteLine("{0:HH:mm:ss} SOAP {1}({2})", DateTime.Now, op, string.Join(", ", args));
            // Each answer closes its connection: Mono's client now and then reuses a kept-alive connection that
            // the server has since closed, and waits out its timeout on it.
            var reply = new System.ServiceModel.Channels.HttpResponseMessageProperty();
            reply.Headers[System.Net.HttpResponseHeader.Connection] = "close";
            OperationContext.Current.OutgoingMessageProperties[System.ServiceModel.Channels.HttpResponseMessageProperty.Name] = reply;
        }

        public VersionResponse checkVersion3(string addinVersion, string clientVersion, string osVersion, string localeAsString)
        {
            Print("checkVersion3", addinVersion, clientVersion, osVersion, localeAsString);
            _options.LastClientVersion = addinVersion;
            return new VersionResponse
            {
                installedVersion = addinVersion,
                currentVersion = _options.LatestVersion ?? addinVersion,
                currentVersionMandatory = false,
                messageToDisplay = string.Empty
            };
        }

        public RegisterResponse2 register4(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString)
        {
            Print("register4", mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString);
            _options.LastClientVersion = addinVersion;
            return new RegisterResponse2 { registerStatus = "PENDING", additionalInfo = string.Empty, accessKey = string.Empty };
        }

        public RegisterResponse register3(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString)
        {
            Print("register3", mailAddress, serialNumber, addinVersion, clientVersion, osVersion, localeAsString);
            return new RegisterResponse { registerStatus = "PENDING", additionalInfo = string.Empty };
        }

        public RegisterResponse register2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale)
        {
            Print("register2", mailAddress, serialNumber, outlookVersion, windowsVersion, locale);
            return new RegisterResponse { registerStatus = "PENDING", additionalInfo = string.Empty };
        }

        public bool sentRegisteredEmailAgain2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale)
        {
            Print("sentRegisteredEmailAgain2", mailAddress, serialNumber, outlookVersion, windowsVersion, locale);
            return false;
        }

        public bool transferLicence3(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale)
        {
            Print("transferLicence3", mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale);
            return false;
        }

        public TransferLicenceResponse transferLicence4(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale)
        {
            Print("transferLicence4", mailAddress, serialNumber, addinVersion, outlookVersion, windowsVersion, locale);
            return new TransferLicenceResponse { accessKey = string.Empty };
        }

        public bool transferLicence2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale)
        {
            Print("transferLicence2", mailAddress, serialNumber, outlookVersion, windowsVersion, locale);
            return false;
        }

        public LoginResponse login3(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale)
        {
            Print("login3", mailAddress, serialNumber, string.IsNullOrEmpty(accessKey) ? "(no key)" : "(key)", addinVersion, outlookVersion, windowsVersion, locale);
            return Refusal();
        }

        public LoginResponse login2(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale)
        {
            Print("login2", mailAddress, serialNumber, string.IsNullOrEmpty(accessKey) ? "(no key)" : "(key)", outlookVersion, windowsVersion, locale);
            return Refusal();
        }

        static LoginResponse Refusal()
        {
            // The licence ended yesterday; no token is issued.
            return new LoginResponse
            {
                licenceStatus = Refused,
                licenceType = "PERSONAL",
                licenceValidUntil = DateTime.UtcNow.Date.AddDays(-1),
                accessToken = string.Empty,
                accessTokenValidUntil = null
            };
        }

        public long logFeedback2(string mailAddress, string accessToken, VCardFeedback vcardFeedback)
        {
            long id = Interlocked.Increment(ref _lastId);
            Print("logFeedback2", mailAddress, "activity " + (vcardFeedback == null ? 0 : vcardFeedback.mailActivityId),
                  vcardFeedback == null ? "" : vcardFeedback.feedbackMessage, "=> " + id);
            return id;
        }

        public void uploadGzipLog2(string mailAddress, string accessToken, byte[] gzipLog)
        {
            string path = StoreLog(mailAddress, ".log.gz", gzipLog ?? new byte[0]);
            Print("uploadGzipLog2", mailAddress, (gzipLog ?? new byte[0]).Length + " bytes", "=> " + path);
        }

        public void uploadLog2(string mailAddress, string accessToken, string log)
        {
            string path = StoreLog(mailAddress, ".log", System.Text.Encoding.UTF8.GetBytes(log ?? string.Empty));
            Print("uploadLog2", mailAddress, (log ?? string.Empty).Length + " chars", "=> " + path);
        }

        public long logActivity2(string mailAddress, string accessToken, short activityType, string message)
        {
            long id = Interlocked.Increment(ref _lastId);
            Print("logActivity2", mailAddress, activityType, message, "=> " + id);
            return id;
        }

        string StoreLog(string mailAddress, string extension, byte[] content)
        {
            string dir = Path.Combine(_options.DataFolder, "logs");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, ServerOptions.SafeName(mailAddress) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + extension);
            File.WriteAllBytes(path, content);
            return path;
        }
    }
}
