namespace RenmeRa.Forms.Flashback.Messages
{
    /// <summary>
    /// Asks again for the password of an archive after a wrong one. OK answers with Password,
    /// Cancel gives up opening the archive.
    /// </summary>
    public class FlashbackReenterPasswordQuestion : FlashbackEnterPstPasswordQuestion
    {
        public FlashbackReenterPasswordQuestion(string pstFileName)
            : base(pstFileName, "The password entered for the archive {0} is not correct. Please enter it again:")
        {
        }
    }
}
