using Redemption;

namespace RenmeRa.Extensions
{
    /// <summary>
    /// An operation applied to every mail of a folder tree (see ApplyOnAllMailItems); it reports
    /// its progress to the browsing form.
    /// </summary>
    public delegate void MailItemOperation(RDOMail mail, IRecursiveMailBrowserForm form);

    /// <summary>
    /// A form that shows the progress of a walk through all mails.
    /// </summary>
    public interface IRecursiveMailBrowserForm
    {
        /// <summary>One more mail was browsed.</summary>
        void IncrementBrowsedItems();

        /// <summary>One more mail was changed by the operation.</summary>
        void IncrementSecondaryItems();
    }
}
