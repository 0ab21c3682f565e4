namespace RenmeRa.Forms.Messages
{
    /// <summary>
    /// Kind of a message form; it chooses the form's icon.
    /// </summary>
    public enum CynevanFormKind
    {
        Message = 0,
        Warning,
        Error,
        Question,
    }
}
