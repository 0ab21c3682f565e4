/*
 * Picks, validates and persists the Outlook contact folder the add-in writes contacts to, held as
 * a folder path string in FolderPath and mirrored in the user settings. The constructor resolves
 * the default Contacts folder and a sibling folder named after the add-in once, and every later
 * lookup works from those two wrappers. Initialize discards an old-format or unresolvable saved
 * path and, if none is left, walks a fixed chain of dialogs: reuse the sibling, rename an
 * old-named sibling, create a new one, or fall back to the default Contacts folder. Dispose writes
 * FolderPath back to the settings and saves them.
 */
using System;
using System.Windows.Forms;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages;
using RenmeRa.Forms.Messages.Questions;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.Properties;
using Redemption;

namespace RenmeRa.AddinHelperObjects
{
    public class TargetContactFolderManager : TalsatoObject, IDisposable
    {
        // These default folders have to stay alive
        // because they are reference to the COM interface
        // that the FolderWrapper object uses
        // and releasing it freezes Outlook
        private readonly FolderComWrapper _defaultContactFolderComWrapper;
        private readonly FolderComWrapper _defaultCynevanContactFolderComWrapper;

        /// <summary>
        /// Both default folders are looked up once, here. Initialize works from these snapshots, so
        /// a folder created or renamed later is not seen by AskAndReuseExistingFolder or
        /// AskAndCreateCynevanContactFolder.
        /// </summary>
        public TargetContactFolderManager()
        {
            FolderPath = Settings.Default.TargetContactFolderPath;
            // The handler keeps FolderPath in step when the setting is changed elsewhere; because
            // Settings.Default is static, the subscription keeps this object reachable until
            // Dispose(bool) removes it.
            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
            HasError = false;
            ErrorMessage = string.Empty;

            _defaultContactFolderComWrapper =
                new FolderComWrapper(Addin.RdoSession.GetDefaultFolder(rdoDefaultFolders.olFolderContacts));
            // This must come after the line above, because GetDefaultTargetFolder searches next to
            // the default Contacts folder read from _defaultContactFolderComWrapper; a null result
            // leaves a wrapper whose ComObject is null, which AskAndReuseExistingFolder and
            // AskAndCreateCynevanContactFolder read as "no such folder".
            _defaultCynevanContactFolderComWrapper = new FolderComWrapper(GetDefaultTargetFolder());
        }

        ~TargetContactFolderManager()
        {
            // On the finalizer path the two folder wrappers are not disposed, but the handler is
            // still removed and the settings are still written and saved.
            Dispose(false);

            GC.SuppressFinalize(this);
        }

        public string FolderPath { get; set; }

        public bool HasError { get; private set; }
        public string ErrorMessage { get; private set; }

        #region IDisposable Members

        /// <summary>
        /// Dispose is called by the users of the class; it suppresses the finalizer, which would
        /// otherwise save this object's old path over a later choice.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Both the Dispose path and the finalizer path run this, so any teardown added below the
        /// disposing block also runs during finalization.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // If you are sure an event will be fired before your object is disposed, then 
            // you don't need to do this, but because this object is lost-scoped, I don't
            // want to take the risk to forget about it.
            if (disposing)
            {
                // Releasing the wrappers only when disposing keeps the finalizer from touching
                // other finalizable objects that may already have been collected.
                _defaultContactFolderComWrapper.Dispose();
                _defaultCynevanContactFolderComWrapper.Dispose();
            }

            Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;

            // Save if the TargetContactFolderPath has been changed
            Settings.Default.TargetContactFolderPath = FolderPath;
            Settings.Default.Save();

            TraceUtil.TraceInformation("Saved user settings with TargetContactFolder = {0}",
                Settings.Default.TargetContactFolderPath);
        }

        private void DefaultOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only this one property is tracked; changes to TargetContactFolderInitialized or any
            // other setting are ignored.
            if (propertyChangedEventArgs.PropertyName == "TargetContactFolderPath")
            {
                FolderPath = Settings.Default.TargetContactFolderPath;
            }
        }

        public bool Initialize()
        {
            using (new TraceIndenter("Initializing the TargetContactFolder user setting"))
            {
                // The format check runs first so that an old-style path is cleared before
                // ResetIfInvalidPath tries to resolve it through the session.
                ResetIfObsoleteFormat();
                ResetIfInvalidPath();

                // Only an empty path starts the dialogs; each step that returns true has set
                // FolderPath itself, and UseDefaultContactFolder is reached only after the user
                // has declined every earlier offer.
                if (string.IsNullOrEmpty(FolderPath))
                {
                    if (AskAndReuseExistingFolder()) return true;
                    if (AskAndConvertOldNameExistingFolder()) return true;
                    if (HasError) return false; // error during conversion, we don't want to resume

                    // Declining here with No returns false without an error, so control goes on to
                    // the default Contacts folder.
                    if (AskAndCreateCynevanContactFolder()) return true;
                    if (HasError) return false;

                    UseDefaultContactFolder();
                }

                // This check runs for a kept path as well as a newly chosen one; it only shows a
                // warning and sets no error, so Initialize can still return true for a folder that
                // cannot take contacts.
                if (!Addin.RdoSession.CanCreateContactItemInFolder(FolderPath))
                {
                    using (var warningMessage = new CannotCreateContactsInThisFolderWarning(FolderPath))
                    {
                        warningMessage.ShowDialog();
                    }
                }
            }

            // HasError starts false in the constructor and nothing here clears it, so once a step
            // has failed, any later call to Initialize on the same instance also returns false.
            return !HasError;
        }

        private void ResetIfObsoleteFormat()
        {
            // A saved path is treated as current only if it starts with two backslashes; for
            // example "\\Mailbox\Contacts" is kept while "Contacts\Team" is cleared, and the
            // Initialized flag is reset so the choice is made again.
            if (!string.IsNullOrEmpty(FolderPath) && !FolderPath.StartsWith(@"\\"))
            {
                TraceUtil.TraceInformation("The folder path format is obsolete ({0}), reset",
                    FolderPath);
                FolderPath = string.Empty;
                Settings.Default.TargetContactFolderInitialized = false;
            }
        }

        private void ResetIfInvalidPath()
        {
            if (!string.IsNullOrEmpty(FolderPath))
            {
                // The session resolves the target contact folder itself; a wrapper whose ComObject
                // is null means it could not be found, and the path is then cleared so that
                // Initialize asks again.
                using (var targetFolder = new FolderComWrapper(Addin.RdoSession.GetTargetContactFolder()))
                {
                    var target = targetFolder.ComObject;
                    if (target == null)
                    {
                        TraceUtil.TraceWarning("Target contact folder path {0} is invalid, reset", FolderPath);
                        FolderPath = string.Empty;
                        Settings.Default.TargetContactFolderInitialized = false;
                    }
                }
            }
        }

        private bool AskAndReuseExistingFolder()
        {
            using (new TraceIndenter("Ask if the user wants to reuse an existing default target folder"))
            {
                // The snapshot taken in the constructor is used, so a folder created after
                // construction is not found here; the as-cast also treats a folder without the
                // RDOFolder2 view as missing.
                var exisitingFolder2 = _defaultCynevanContactFolderComWrapper.ComObject as RDOFolder2;

                if (exisitingFolder2 != null)
                {
                    TraceUtil.TraceInformation("A folder named '{0}' already exists. Ask the user if he wants to use it.", exisitingFolder2.Name);
                    using (new TraceIndenter())
                    {
                        using (var uiQuestion = new UseExistingContactFolderQuestion(exisitingFolder2.Name))
                        {
                            var result = uiQuestion.ShowDialog();
                            if (result == DialogResult.Yes)
                            {
                                TraceUtil.TraceInformation("The user wants to use it.");
                                // The full path comes from the folder object rather than being
                                // built from its name, so it matches the format that
                                // ResetIfObsoleteFormat accepts.
                                FolderPath = exisitingFolder2.FolderPath;

                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool AskAndConvertOldNameExistingFolder()
        {
            using (new TraceIndenter("Ask for conversion of old name existing folders"))
            {
                // The folder is looked up again by its literal old name on each call; disposing
                // this wrapper does not release the returned folder, because
                // GetDefaultTargetFolder sets PreventRelease on the wrapper it used for the match.
                using (var defaultTargetFolder = new FolderComWrapper(GetDefaultTargetFolder("SelviRel.name")))
                {
                    var oldNameContactFolder = defaultTargetFolder.Folder2;
                    if (oldNameContactFolder != null)
                    {
                        TraceUtil.TraceInformation("An existing old named folder exists: {0}", oldNameContactFolder.Name);
                        string newAddinFolderName = Resources.ADDIN_SHORTNAME;
                        using (var uiQuestion = new ConvertNorviRioContactFolderQuestion(oldNameContactFolder.Name, newAddinFolderName))
                        {
                            var result = uiQuestion.ShowDialog();
                            if (result == DialogResult.Yes)
                            {
                                TraceUtil.TraceInformation("Renaming '{0}' into '{1}", oldNameContactFolder.Name, newAddinFolderName);
                                // The rename is committed by Save, and FolderPath is read only
                                // afterwards so that it contains the new name.
                                oldNameContactFolder.Name = newAddinFolderName;
                                oldNameContactFolder.Save();
                                FolderPath = oldNameContactFolder.FolderPath;

                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool AskAndCreateCynevanContactFolder()
        {
            // The level is captured before any TraceIndenter is opened so that the finally block
            // can restore it on every exit, including the early returns inside the nested using
            // blocks.
            var indentLevel = TraceUtil.IndentLevel;
            try
            {
                var defaultTargetFolder = _defaultCynevanContactFolderComWrapper.ComObject as RDOFolder2;
                if (defaultTargetFolder == null)
                {
                    TraceUtil.TraceInformation("No folder named {0} exists. Ask the user if he wants to create one.", Resources.ADDIN_SHORTNAME);
                    using (new TraceIndenter())
                    {
                        using (var uiQuestion = new CreateAddinAddressBookQuestion(Resources.ADDIN_SHORTNAME))
                        {
                            var result = uiQuestion.ShowDialog();
                            // Only No skips creation; both Yes and the dialog's Cancel result lead
                            // to creating the folder.
                            if (result == DialogResult.Yes || result == DialogResult.Cancel
                                /* Cancel can be used because it has been mapped onto the cross */)
                            {
                                TraceUtil.TraceInformation("The user wants to create it.");

                                if (!CreateTargetFolder(Resources.ADDIN_SHORTNAME))
                                {
                                    HasError = true;
                                    // This message replaces any more specific one that
                                    // CreateTargetFolder may already have set.
                                    ErrorMessage = "Could not create the " + Resources.ADDIN_SHORTNAME +
                                        "SelviRel.Name contacts folder";
                                    return false;
                                }

                                return true;
                            }
                        }
                    }
                }
            }
            finally
            {
                TraceUtil.IndentLevel = indentLevel;
            }
            return false;
        }

        /// <summary>
        /// The search covers only the direct children of the default Contacts folder's parent, that
        /// is, the siblings of Contacts and Contacts itself; on any exception it logs the error and
        /// returns null, so callers treat a failure the same as "not found".
        /// </summary>
        private RDOFolder GetDefaultTargetFolder(string folderName = "")
        {
            RDOFolder defaultTargetFolder = null;
            using (new TraceIndenter("Checking if a default target contact folder exists besides the default contact folder"))
            {
                try
                {
                    // The ArgumentNullException is caught by this method's own catch block below,
                    // so a null name is logged and yields null rather than reaching the caller.
                    if (folderName == null)
                    {
                        throw new ArgumentNullException("folderName");
                    }
                    // An empty name, the default, is replaced by the add-in's short name, which is
                    // how the constructor looks up the sibling it keeps.
                    if (string.IsNullOrEmpty(folderName))
                    {
                        folderName = Resources.ADDIN_SHORTNAME;
                    }
                    TraceUtil.TraceInformation("The folder name we are looking for is '{0}'", folderName);
                    var defaultContactFolder = _defaultContactFolderComWrapper.ComObject;

                    if (defaultContactFolder != null)
                    {
                        using (var parentOfDefaultContactFolderComWrapper = new FolderComWrapper(defaultContactFolder.Parent))
                        {
                            var parentOfDefaultContactFolder = parentOfDefaultContactFolderComWrapper.ComObject;
                            if (parentOfDefaultContactFolder != null)
                            {
                                using (var parentContactSubfolderCollectionComWrapper =
                                    new ComWrapper<RDOFolders>(parentOfDefaultContactFolder.Folders))
                                {
                                    var parentContactSubfolders = parentContactSubfolderCollectionComWrapper.ComObject;

                                    if (parentContactSubfolders != null)
                                    {
                                        // The RDO collection is indexed from 1, so with Count = 3
                                        // the loop visits items 1, 2 and 3; the first
                                        // case-insensitive name match wins and ends the loop.
                                        for (var i = 1; i <= parentContactSubfolders.Count; i++)
                                        {
                                            FolderComWrapper fw = null;
                                            try
                                            {
                                                fw = new FolderComWrapper(parentContactSubfolders[i]);
                                                var subfolder = fw.ComObject;
                                                // Items that come back null are skipped without
                                                // stopping the scan.
                                                if (subfolder != null && folderName.EqualsIgnoreCase(subfolder.Name))
                                                {
                                                    defaultTargetFolder = subfolder;

                                                    // Kind of hack:
                                                    fw.PreventRelease = true;

                                                    break;
                                                }
                                            }
                                            finally
                                            {
                                                // The finally disposes every item wrapper, matched
                                                // or not; for the matched one PreventRelease keeps
                                                // the returned COM object usable after this point.
                                                if (fw != null)
                                                {
                                                    fw.Dispose();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);

                    defaultTargetFolder = null;
                }
            }
            return defaultTargetFolder;
        }

        /// <summary>
        /// Returns true only when FolderPath has been set to the new folder's path; failures are
        /// reported through the return value, and only the two null-result cases below also set
        /// HasError and ErrorMessage.
        /// </summary>
        private bool CreateTargetFolder(string folderName)
        {
            var result = true;
            using (new TraceIndenter("Creation of '{0}' contact folder...", folderName))
            {
                try
                {
                    var defaultContactFolder = _defaultContactFolderComWrapper.ComObject;

                    // If the default Contacts folder is null, reading Parent throws, and the outer
                    // catch logs the exception and returns false.
                    using (var parentOfDefaultContactFolderComWrapper = new FolderComWrapper(defaultContactFolder.Parent))
                    {
                        var parentOfDefaultContactFolder = parentOfDefaultContactFolderComWrapper.ComObject;
                        if (parentOfDefaultContactFolder != null)
                        {
                            try
                            {
                                // The new folder is created next to the default Contacts folder,
                                // the same place GetDefaultTargetFolder searches, so a later
                                // lookup by the same name finds it.
                                using (var newFolderComWrapper = new FolderComWrapper(parentOfDefaultContactFolder.AddContactFolder(folderName, Addin.RdoSession)))
                                {
                                    var newFolder = newFolderComWrapper.ComObject;

                                    if (newFolder == null)
                                    {
                                        HasError = true;
                                        ErrorMessage = "Could not create " + folderName + " contact folder";
                                        result = false;
                                    }
                                    else
                                    {
                                        TraceUtil.TraceInformation("Created {0} contact folder and use it as target", folderName);
                                        var newFolder2 = newFolder as RDOFolder2;
                                        if (newFolder2 == null)
                                        {
                                            HasError = true;
                                            ErrorMessage = "Cannot get the newly created " + folderName + " folder path!";
                                            result = false;
                                        }
                                        else
                                        {
                                            FolderPath = newFolder2.FolderPath;
                                        }
                                    }
                                }
                            }
                                // ReSharper disable once EmptyGeneralCatchClause
                            catch
                            {
                                // Any exception thrown while creating or inspecting the folder
                                // ends up here, where it is neither logged nor recorded in
                                // HasError; the caller then sets the error itself.
                                result = false;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Addin.LogActivityException(exception);
                    result = false;
                }
            }
            return result;
        }

        private void UseDefaultContactFolder()
        {
            using (new TraceIndenter("The user wants to user the default contact folder."))
            {
                // A default folder that cannot be viewed as RDOFolder2 is handled the same as a
                // missing one, and Initialize then returns false.
                var defaultContactFolder = _defaultContactFolderComWrapper.ComObject as RDOFolder2;
                if (defaultContactFolder == null)
                {
                    HasError = true;
                    ErrorMessage = "No default contact folder! cannot work";
                }
                else
                {
                    FolderPath = defaultContactFolder.FolderPath;
                    TraceUtil.TraceInformation("Use default contact folder {0}", defaultContactFolder.FolderPath);
                }
            }
        }
    }
}
