using RenmeRa.ComMarshalling;

namespace RenmeRa.Flashback
{
    /// <summary>
    /// Redemption.RDOStore with com marshalling support
    /// </summary>
    internal class FlashbackStoreComWrapper : ComWrapper<Redemption.RDOStore>
    {
        #region Constructor

        /// <summary>
        /// Constructor, handle Redemption.RDOStore com marshalling
        /// </summary>
        /// <param name="store">The store to wrap</param>
        public FlashbackStoreComWrapper(Redemption.RDOStore store) : base(store) {}

        #endregion

        #region Instance properties

        /// <summary>
        /// Redemption.RDOStore getter
        /// </summary>
        public Redemption.RDOStore Store
        {
            get { return ComObject; }
        }

        /// <summary>
        /// Gets the store name
        /// </summary>
        public string Name
        {
            get
            {
                // A wrapper around a null store reports an empty name instead of throwing.
                if (Store != null)
                {
                    return Store.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Count the number of folders
        /// </summary>
        public int CountFolders
        {
            get
            {
                // The root folder wrapper is disposed after counting so its COM reference is
                // released. Unlike Name, this throws if Store is null.
                using (FolderComWrapper rootFolder = new FolderComWrapper(Store.RootFolder))
                {
                    return GetCountFolders(rootFolder);
                }
            }
        }

        /// <summary>
        /// Recursively count the number of folders
        /// </summary>
        /// <param name="folderComWrapper">The folder to start counting from</param>
        /// <returns>The number of folders, the given one included</returns>
        private static int GetCountFolders(FolderComWrapper folderComWrapper)
        {
            int count = 0;

            // A null folder counts as zero. Otherwise the folder counts itself plus all
            // descendants. Example: a root with two subfolders, one of which has a child, gives 4.
            if (folderComWrapper.Folder != null)
            {
                count = 1;

                using (ComWrapperList<Redemption.RDOFolder> subfolders = folderComWrapper.Subfolders)
                {
                    foreach (ComWrapper<Redemption.RDOFolder> subfolder in subfolders)
                    {
                        // Each subfolder wrapper is disposed right after its subtree is counted,
                        // which keeps live COM references bounded by the depth of the tree.
                        using (FolderComWrapper subfolderCom = new FolderComWrapper(subfolder))
                        {
                            count += GetCountFolders(subfolderCom);
                        }
                    }
                }
            }

            return count;
        }

        #endregion
    }
}
