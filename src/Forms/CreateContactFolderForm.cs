using System;
using System.Windows.Forms;
using RenmeRa.ComMarshalling;
using RenmeRa.Extensions;
using RenmeRa.Forms.Messages;
using RenmeRa.Properties;
using Redemption;

namespace RenmeRa.Forms
{
    /// <summary>
    /// Creates a new address book (contacts folder): the user picks its parent among the folders
    /// of the profile's stores and types its name. OK creates it and answers with NewFolderPath;
    /// a missing parent or name, or a failed creation, keeps the dialog open.
    /// </summary>
    public class CreateContactFolderForm : ParentMessageForm
    {
        private readonly TreeView _treeViewFolders = new TreeView { Height = 200, HideSelection = false };
        private readonly TextBox _textBoxName = new TextBox();

        public CreateContactFolderForm()
            : base(CynevanFormKind.Question)
        {
            // OK closes the dialog only from Ok_Click, once the folder is created.
            var ok = MessageButton(DialogResult.OK);
            ok.DialogResult = DialogResult.None;
            ok.Click += Ok_Click;
            LayoutMessage("Choose the folder that will contain the new address book, then type its name:",
                new Control[] { _treeViewFolders, _textBoxName },
                ok, MessageButton(DialogResult.Cancel));
            Text = Resources.CYNEVAN_CREATE_CONTACT_FOLDER;
            try
            {
                FillFolderTree();
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
            }
        }

        /// <summary>
        /// The Outlook path of the folder created, e.g. "\\Mailbox\Contacts\Customers".
        /// </summary>
        public string NewFolderPath { get; private set; }

        /// <summary>
        /// One root node per store (its top of information store), each folder's node tagged
        /// with the folder's path. The first store is selected.
        /// </summary>
        private void FillFolderTree()
        {
            using (var comStores = new ComWrapper<RDOStores>(Addin.RdoSession.Stores))
            {
                var stores = comStores.ComObject;
                for (int i = 1; stores != null && i <= stores.Count; i++)
                {
                    using (var store = new ComWrapper<RDOStore>(stores[i]))
                    using (var root = new FolderComWrapper(store.ComObject == null ? null : store.ComObject.IPMRootFolder))
                    {
                        if (root.Folder == null) continue;
                        var node = new TreeNode(store.ComObject.Name) { Tag = root.Path };
                        AddSubfolders(node, root);
                        _treeViewFolders.Nodes.Add(node);
                    }
                }
            }
            if (_treeViewFolders.Nodes.Count > 0)
            {
                _treeViewFolders.SelectedNode = _treeViewFolders.Nodes[0];
                _treeViewFolders.Nodes[0].Expand();
            }
        }

        private static void AddSubfolders(TreeNode node, FolderComWrapper folder)
        {
            using (var subfolders = folder.Subfolders)
            {
                foreach (var subfolder in subfolders)
                {
                    // This wrapper shares the list's folder; the list releases it.
                    using (var wrapper = new FolderComWrapper(subfolder))
                    {
                        var child = new TreeNode(wrapper.Folder.Name) { Tag = wrapper.Path };
                        AddSubfolders(child, wrapper);
                        node.Nodes.Add(child);
                    }
                }
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            var parentPath = _treeViewFolders.SelectedNode == null ? null : _treeViewFolders.SelectedNode.Tag as string;
            var name = _textBoxName.Text.Trim();
            if (string.IsNullOrEmpty(parentPath) || name.Length == 0)
            {
                MessageBox.Show(this, string.IsNullOrEmpty(parentPath) ? Resources.CYNEVAN_PARENT_FOLDER_MANDATORY : Resources.CYNEVAN_FOLDER_NAME_MANDATORY,
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                var session = Addin.RdoSession;
                using (var parent = new FolderComWrapper(session.GetFolderFromPath(parentPath)))
                using (var created = new FolderComWrapper(parent.Folder.AddContactFolder(name, session)))
                {
                    // AddContactFolder gives null when the session is offline; it told the user.
                    if (created.Folder == null) return;
                    NewFolderPath = created.Path;
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Addin.LogActivityException(ex);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
