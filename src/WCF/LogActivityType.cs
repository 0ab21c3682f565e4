namespace RenmeRa.WCF
{
    /// <summary>
    /// Kind of an activity line sent to the server by logActivity2, which takes it as a short.
    /// </summary>
    public enum LogActivityType : short
    {
        General = 0,
        CynevanError = 1,
        StartActivity = 2,
        StartAnalysis = 3,
        EndAnalysis = 4,
        SignatureFound = 5,
        NoSignatureFound = 6,
        NewEvent = 7,
        Registration = 8,
        Flashback = 9,
        Blacklist = 10,
        CynevanUpdate = 11,
        SuspendRestart = 12,
        ShowHide = 13,
        ChangeTargetAddressBook = 14,
        Uninstall = 15,
        StartCynevan = 16,
    }
}
