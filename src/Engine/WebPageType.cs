namespace RenmeRa.Engine
{
    /// <summary>
    /// Web page slot of a contact: Default is WebPage, Home is PersonalHomePage and Business is
    /// BusinessHomePage.
    /// </summary>
    public enum WebPageType
    {
        Default = 0,
        Home,
        Business,
    }
}
