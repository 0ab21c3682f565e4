namespace RenmeRa.NorviRio.OutlookService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://caltadex.org/outlook/", ConfigurationName="NorviRio.OutlookService.Outlook")]
    public interface Outlook {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/checkVersion3", ReplyAction="http://caltadex.org/outlook/Outlook/checkVersion3Response")]
        VersionResponse checkVersion3(string addinVersion, string clientVersion, string osVersion, string localeAsString);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/checkVersion3", ReplyAction="http://caltadex.org/outlook/Outlook/checkVersion3Response")]
        System.IAsyncResult BegincheckVersion3(string addinVersion, string clientVersion, string osVersion, string localeAsString, System.AsyncCallback callback, object asyncState);
        
        VersionResponse EndcheckVersion3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/register4", ReplyAction="http://caltadex.org/outlook/Outlook/register4Response")]
        RegisterResponse2 register4(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/register4", ReplyAction="http://caltadex.org/outlook/Outlook/register4Response")]
        System.IAsyncResult Beginregister4(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString, System.AsyncCallback callback, object asyncState);
        
        RegisterResponse2 Endregister4(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/register3", ReplyAction="http://caltadex.org/outlook/Outlook/register3Response")]
        RegisterResponse register3(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/register3", ReplyAction="http://caltadex.org/outlook/Outlook/register3Response")]
        System.IAsyncResult Beginregister3(string mailAddress, string serialNumber, string addinVersion, string clientVersion, string osVersion, string localeAsString, System.AsyncCallback callback, object asyncState);
        
        RegisterResponse Endregister3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/register2", ReplyAction="http://caltadex.org/outlook/Outlook/register2Response")]
        RegisterResponse register2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/register2", ReplyAction="http://caltadex.org/outlook/Outlook/register2Response")]
        System.IAsyncResult Beginregister2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState);
        
        RegisterResponse Endregister2(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/sentRegisteredEmailAgain2", ReplyAction="http://caltadex.org/outlook/Outlook/sentRegisteredEmailAgain2Response")]
        bool sentRegisteredEmailAgain2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/sentRegisteredEmailAgain2", ReplyAction="http://caltadex.org/outlook/Outlook/sentRegisteredEmailAgain2Response")]
        System.IAsyncResult BeginsentRegisteredEmailAgain2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState);
        
        bool EndsentRegisteredEmailAgain2(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/transferLicence3", ReplyAction="http://caltadex.org/outlook/Outlook/transferLicence3Response")]
        bool transferLicence3(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/transferLicence3", ReplyAction="http://caltadex.org/outlook/Outlook/transferLicence3Response")]
        System.IAsyncResult BegintransferLicence3(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState);
        
        bool EndtransferLicence3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/transferLicence4", ReplyAction="http://caltadex.org/outlook/Outlook/transferLicence4Response")]
        TransferLicenceResponse transferLicence4(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/transferLicence4", ReplyAction="http://caltadex.org/outlook/Outlook/transferLicence4Response")]
        System.IAsyncResult BegintransferLicence4(string mailAddress, string serialNumber, string addinVersion, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState);
        
        TransferLicenceResponse EndtransferLicence4(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/transferLicence2", ReplyAction="http://caltadex.org/outlook/Outlook/transferLicence2Response")]
        bool transferLicence2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/transferLicence2", ReplyAction="http://caltadex.org/outlook/Outlook/transferLicence2Response")]
        System.IAsyncResult BegintransferLicence2(string mailAddress, string serialNumber, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState);
        
        bool EndtransferLicence2(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/login3", ReplyAction="http://caltadex.org/outlook/Outlook/login3Response")]
        LoginResponse login3(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/login3", ReplyAction="http://caltadex.org/outlook/Outlook/login3Response")]
        System.IAsyncResult Beginlogin3(string mailAddress, string serialNumber, string accessKey, string addinVersion, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState);
        
        LoginResponse Endlogin3(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/login2", ReplyAction="http://caltadex.org/outlook/Outlook/login2Response")]
        LoginResponse login2(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/login2", ReplyAction="http://caltadex.org/outlook/Outlook/login2Response")]
        System.IAsyncResult Beginlogin2(string mailAddress, string serialNumber, string accessKey, string outlookVersion, string windowsVersion, string locale, System.AsyncCallback callback, object asyncState);
        
        LoginResponse Endlogin2(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/logFeedback2", ReplyAction="http://caltadex.org/outlook/Outlook/logFeedback2Response")]
        long logFeedback2(string mailAddress, string accessToken, VCardFeedback vcardFeedback);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/logFeedback2", ReplyAction="http://caltadex.org/outlook/Outlook/logFeedback2Response")]
        System.IAsyncResult BeginlogFeedback2(string mailAddress, string accessToken, VCardFeedback vcardFeedback, System.AsyncCallback callback, object asyncState);
        
        long EndlogFeedback2(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/uploadGzipLog2", ReplyAction="http://caltadex.org/outlook/Outlook/uploadGzipLog2Response")]
        void uploadGzipLog2(string mailAddress, string accessToken, byte[] gzipLog);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/uploadGzipLog2", ReplyAction="http://caltadex.org/outlook/Outlook/uploadGzipLog2Response")]
        System.IAsyncResult BeginuploadGzipLog2(string mailAddress, string accessToken, byte[] gzipLog, System.AsyncCallback callback, object asyncState);
        
        void EnduploadGzipLog2(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/uploadLog2", ReplyAction="http://caltadex.org/outlook/Outlook/uploadLog2Response")]
        void uploadLog2(string mailAddress, string accessToken, string log);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/uploadLog2", ReplyAction="http://caltadex.org/outlook/Outlook/uploadLog2Response")]
        System.IAsyncResult BeginuploadLog2(string mailAddress, string accessToken, string log, System.AsyncCallback callback, object asyncState);
        
        void EnduploadLog2(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://caltadex.org/outlook/Outlook/logActivity2", ReplyAction="http://caltadex.org/outlook/Outlook/logActivity2Response")]
        long logActivity2(string mailAddress, string accessToken, short activityType, string message);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://caltadex.org/outlook/Outlook/logActivity2", ReplyAction="http://caltadex.org/outlook/Outlook/logActivity2Response")]
        System.IAsyncResult BeginlogActivity2(string mailAddress, string accessToken, short activityType, string message, System.AsyncCallback callback, object asyncState);
        
        long EndlogActivity2(System.IAsyncResult result);
    }
}
