namespace RenmeRa
{
    /// <summary>
    /// Where the add-in stands in its start-up, registration and update sequence.
    /// </summary>
    public enum CynevanAddinState
    {
        Initializing = 0,
        PendingForAccessKey,
        PendingForLogin,
        LoggedIn,
        InitializationInterrupted,
        UpdatingClickTwice,
    }

    /// <summary>
    /// Which updates the user accepts. Saved in the UpdateFrequency setting by name and read back
    /// with Enum.TryParse; All and MajorAndMinor are two names of the same choice.
    /// </summary>
    public enum CynevanAddinUpdateFrequency
    {
        MajorOnly = 0,
        MajorAndMinor = 1,
        All = MajorAndMinor,
    }

    /// <summary>
    /// The on/off button the ribbon and backstage view show.
    /// </summary>
    public enum CynevanRibbonButtonOnOffMode
    {
        TurnOff = 0,
        TurnOn,
    }

    /// <summary>
    /// Outlook major version numbers, compared with HostMajorVersion.
    /// </summary>
    public enum OutlookVersionNumber
    {
        Outlook2000 = 9,
        OutlookXP = 10,
        Outlook2003 = 11,
        Outlook2007 = 12,
        Outlook2010 = 14,
        Outlook2013 = 15,
        Outlook2016 = 16,
    }

    /// <summary>
    /// How the log file is written; the LogBehaviour setting stores the number (0 or 1).
    /// </summary>
    public enum LoggingBehaviour
    {
        Buffered = 0,
        Continous = 1,
    }

    /// <summary>
    /// The analysis server in use: the SelectedCaltadexServer setting "prod" or "dev".
    /// </summary>
    public enum CaltadexServer
    {
        CaltadexProd = 0,
        CaltadexDev,
    }
}
