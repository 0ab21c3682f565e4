namespace RenmeRa.WCF
{
    // The names below are the server's strings: RegistrationManager parses the register and
    // login answers into these enums with Parse<T>(), so each name must match exactly. An
    // unknown string becomes UNKNOWN.

    /// <summary>
    /// Status of a registration request (registerStatus).
    /// </summary>
    public enum RegistrationStatus
    {
        UNKNOWN = 0,
        PENDING,
        CORPORATE_USER,
        GMAIL_EXISTS,
        OUTLOOK_EXISTS,
        NOTES_EXISTS,
    }

    /// <summary>
    /// Status of the licence (licenceStatus). Only OK, GIFT and TRIAL count as valid.
    /// </summary>
    public enum LicenseStatus
    {
        UNKNOWN = 0,
        OK,
        GIFT,
        TRIAL,
        OUT_OF_DATE,
        BYE,
    }

    /// <summary>
    /// Type of the licence (licenceType).
    /// </summary>
    public enum LicenseType
    {
        UNKNOWN = 0,
        PERSONAL,
        CORPORATE,
    }
}
