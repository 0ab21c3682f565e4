namespace RenmeRa.Forms.Flashback
{
    /// <summary>
    /// A Flashback wizard as seen by the worker that reports to it. The worker calls from its own
    /// thread; the wizard marshals to the UI thread.
    /// </summary>
    public interface IDisplay
    {
        void CloseDisplay();
    }

    /// <summary>
    /// Progress of the retrieval of the mails to export.
    /// </summary>
    public interface IRetrieveEmailsDisplay : IDisplay
    {
        void OnBeforeRetrieveEmails(int count);
        void OnBrowsingFolder(string folderQualifiedName);
        void OnProcessedItems(int count);
        void OnBrowsedFolder(int countBrowsedFolders, int countRetrievedEmails, int countDiscardedEmails, int discardedPercentage);
        void OnAfterRetrieveEmails();
    }

    /// <summary>
    /// Shown while the retrieved mails are sorted.
    /// </summary>
    public interface IDisplayPrepareToExport
    {
        void DisplaySorting();
        void HideSorting();
    }

    /// <summary>
    /// Progress of the export of the retrieved mails to the Flashback file.
    /// </summary>
    public interface IDisplayExport
    {
        void OnBeforeDisplayExport(string filePath, int countMails);
        void OnProgressExport(int count);
        void OnAfterDisplayExport(int countExportedMails);
        void Close();
    }

    /// <summary>
    /// Progress of the import of a Flashback result file; ReportProgressImport gets the count of
    /// items done so far, out of the count given to BeginImportDisplay.
    /// </summary>
    public interface IDisplayImport : IDisplay
    {
        void BeginImportDisplay(int count);
        void ReportProgressImport(int value);
        void EndImportDisplay();
    }
}
