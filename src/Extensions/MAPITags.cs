namespace RenmeRa.Extensions
{
    /// <summary>
    /// MAPI property tags read through the RDO Fields indexer.
    /// </summary>
    public static class MAPITags
    {
        /// <summary>PR_SOURCE_KEY (PT_BINARY): the item's key in an Exchange store.</summary>
        public const int PR_SOURCE_KEY = 0x65E00102;
    }
}
