namespace RenmeRa.CoreUtil
{
    /// <summary>
    /// Key of a thread kept in AddinThreads.
    /// </summary>
    public enum AddinThreadType
    {
        MainThread = 0,
    }
}
