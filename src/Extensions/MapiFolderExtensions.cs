/*
 * Builds a backslash-separated path for a folder by walking up its Parent chain and putting each
 * name in front, e.g. Inbox under Mailbox gives "Mailbox\Inbox".
 */
using Outlook = Microsoft.Office.Interop.Outlook;
using RenmeRa.ComMarshalling;

namespace RenmeRa.Extensions
{
    public static class MapiFolderExtensions
    {
        /// <summary>
        /// Return the full folder path of an Outlook.MAPIFolder object
        /// </summary>
        /// <param name="folder">An instance of Outlook.MAPIFolder</param>
        public static string GetFolderPath(this Outlook.MAPIFolder folder)
        {
            string result = null;
            bool first = false;
            object parent = null;
            while (null != folder)
            {
                result = "\\" + folder.Name + result;
                try
                {
                    parent = folder.Parent;
                }
                catch
                {
                    parent = null;
                }
                finally
                {
                    // The caller's own folder is never released; each ancestor is released once
                    // its Parent has been read.
                    if (first)
                    {
                        folder.ReleaseComObject();
                    }
                    else
                    {
                        first = true;
                    }
                }
                folder = null;
                // The walk stops at the first Parent that is not a folder or that throws; that
                // last parent is released after the loop.
                if (parent is Outlook.MAPIFolder)
                {
                    folder = parent as Outlook.MAPIFolder;
                }
            }
            if (parent != null)
            {
                parent.ReleaseComObject();
            }
            // Strips the leading backslash; a null folder yields null.
            if (!string.IsNullOrEmpty(result))
            {
                result = result.Substring(1);
            }
            return result;
        }
    }
}
