/*
 * Wraps a Redemption folder so callers can read its path and list its direct subfolders, with the
 * release rules of ComWrapper. A wrapper built from another wrapper shares that wrapper's folder,
 * so disposing it leaves the folder to its owner.
 */
namespace RenmeRa.ComMarshalling
{
    using Redemption;
    using RenmeRa.Extensions;

    class FolderComWrapper : ComWrapper<RDOFolder>
    {
        public FolderComWrapper(RDOFolder folder)
            : base(folder) { }
        public FolderComWrapper(ComWrapper<RDOFolder> folderComWrapper)
            : base(folderComWrapper.ComObject) {
            // This is set after the base constructor has cleared it. Assigning ComObject on this
            // copy would still release the shared folder.
            this.PreventRelease = true;
        }

        public RDOFolder Folder { get { return this.ComObject; } }

        public RDOFolder2 Folder2 { get { return this.Folder as RDOFolder2; } }

        public string Path
        {
            get
            {
                RDOFolder2 rdoFolder2 = this.Folder2;
                if(rdoFolder2 != null)
                {
                    return rdoFolder2.FolderPath;
                }
                // The path is empty when the folder is null or is not an RDOFolder2.
                return string.Empty;
            }
        }

        public ComWrapperList<RDOFolder> Subfolders
        {
            get
            {
                ComWrapperList<RDOFolder> subfolders = new ComWrapperList<RDOFolder>();
                try
                {
                    // The Folders collection is released when the using block ends, while the
                    // subfolder items themselves are kept in the returned list.
                    using(ComWrapper<RDOFolders> folders = new ComWrapper<RDOFolders>(this.Folder.Folders))
                    {
                        // The collection is 1-based, so a folder with 3 children is read at
                        // indexes 1, 2 and 3.
                        for(int i = 1; i <= folders.ComObject.Count; i++)
                        {
                            subfolders.Add(folders.ComObject[i]);
                        }
                    }
                }
                catch { subfolders.Clear(); }
                // Any failure while listing empties the list, so callers get either every
                // subfolder or none.
                return subfolders;
            }
        }
        public ComWrapperList<RDOFolder2> Subfolders2
        {
            get
            {
                ComWrapperList<RDOFolder2> subfolders = new ComWrapperList<RDOFolder2>();
                try
                {
                    using (ComWrapper<RDOFolders> folders = new ComWrapper<RDOFolders>(this.Folder.Folders))
                    {
                        for (int i = 1; i <= folders.ComObject.Count; i++)
                        {
                            // A child that is not an RDOFolder2 is added as null.
                            subfolders.Add(folders.ComObject[i] as RDOFolder2);
                        }
                    }
                }
                catch { subfolders.Clear(); }
                return subfolders;
            }
        }

        /// <summary>
        /// The same as RdoFolderExtensions.AddContactFolder on this folder: null without creating
        /// anything when the session is offline, after showing a modal error to the user.
        /// </summary>
        public RDOFolder AddContactFolder(string folderName, RDOSession rdoSession)
        {
            return this.Folder.AddContactFolder(folderName, rdoSession);
        }
    }
}
