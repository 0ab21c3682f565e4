namespace RenmeRa.Engine.EventLog
{
    /// <summary>
    /// Kind of a log event. The merge writes the SignatureProcessCompleted... names; they are the
    /// same values as the creation and edition kinds, which the icon, text and tooltip know.
    /// </summary>
    public enum CynevanLogEventType
    {
        CynevanContactCreation = 0,
        CynevanContactEdition,
        CynevanAmbiguity,
        CynevanFlashbackCreation,
        CynevanFlashbackEdition,
        CynevanFlashbackAmbiguity,

        SignatureProcessCompletedForNewContact = CynevanContactCreation,
        SignatureProcessCompletedForExistingContact = CynevanContactEdition,
        FlashbackSignatureProcessCompletedForNewContact = CynevanFlashbackCreation,
        FlashbackSignatureProcessCompletedForExistingContact = CynevanFlashbackEdition,
    }
}
