/*
 * Pairs a web page URL with its page type, which is Default when the constructor is given none.
 * Both properties remain settable afterwards.
 */
using System;

namespace RenmeRa.Engine
{
    public class TypedWebPage
    {
        public string Url { get; set; }
        public WebPageType Type { get; set; }

        public TypedWebPage(string url, WebPageType type = WebPageType.Default)
        {
            try
            {
                Url = url;
                Type = type;
            }
            catch (Exception e)
            {
                AddinModule.CurrentInstance.LogActivityException(e);
            }
        }
    }
}
