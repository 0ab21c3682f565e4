/*
 * Runs a Flashback export wizard. The user picks mail stores and folders, emails are retrieved,
 * sorted and exported into a file, that file is uploaded, and a summary is shown at the end. A
 * background thread collects the store list. The EmailExtractor does the retrieval, sorting and
 * export, and reports back through the display interfaces this form implements and through
 * PropertyChanged; those callbacks re-post themselves to the UI thread when needed. Each page
 * handler decides when Next is allowed. CYNEVAN is off from construction until FormClosing, and
 * any PST stores the user opened are removed from the session when the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Divelements.WizardFramework;
using RenmeRa.AddinHelperObjects;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.Forms.Flashback.Messages;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;
using Resources = RenmeRa.Properties.Resources;

namespace RenmeRa.Forms.Flashback.Export {
  public class FlashbackExportWizard : ParentForm, IRetrieveEmailsDisplay, IDisplay, IDisplayPrepareToExport, IDisplayExport, ITraceSourceProvider {

    #region Constants and Fields

    /// <summary>
    /// Joined to the add-in directory to give the initial export path. Once sorting finishes, the
    /// path is replaced by one built from the main mail address.
    /// </summary>
    public const String DefaultExportFileName = "FlashbackExport.fbe";

    /// <summary>
    /// Written by both the store-browsing thread and the Add PST button on the UI thread, so every
    /// Add is done under a lock on this list.
    /// </summary>
    private readonly List<StoreDescription>                 _storeDescriptions = new List<StoreDescription>();
    /// <summary>
    /// PST stores opened through the Add PST button. FormClosing removes them from the session and
    /// Dispose releases the wrappers.
    /// </summary>
    private readonly ComWrapperList<RDOPstStore>            _externalStores    = new ComWrapperList<RDOPstStore>();
    /// <summary>
    /// Non-null only while the browse thread may still be running. CreateStoreNodes clears it on
    /// the UI thread, so Wizard_Cancel aborts the thread only before the store tree is built.
    /// </summary>
    private          Thread                                 _storeBrowsedThread;
    private readonly EmailExtractor                         _emailExtractor;
    /// <summary>
    /// The wizard's own trace source and file listener. They are separate from TraceUtil and are
    /// created by InitializeFlashbackLogger.
    /// </summary>
    private          TraceSource                            _traceSource;
    private          TextWriterTraceListener                _traceListener;
    /// <summary>
    /// Network availability is read once in the constructor. The introduction page uses it to block
    /// Next.
    /// </summary>
    private readonly bool                                   _connectionOk;
    /// <summary>
    /// Set by Next on the export page and consumed by the upload page, so each request starts
    /// exactly one upload.
    /// </summary>
    private          bool                                   _uploadRequested;
    /// <summary>
    /// The upload in progress. It is null when no upload is running, and cancel, back and
    /// completion all set it back to null.
    /// </summary>
    private          System.Net.WebClient                   _webClientUpload;
    /// <summary>
    /// Holds the total byte count from the last progress update. Returning to the upload page
    /// without a new request redraws the bar as complete from this value.
    /// </summary>
    private          long                                   _uploadedBytes;

    #endregion

    #region Properties

    /// <summary>
    /// The extractor's current path. It changes from the default file to the timestamped one when
    /// the export starts after sorting.
    /// </summary>
    public string ExportFileName {
      get { return _emailExtractor.ExportFilePath; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Uses two indent contexts, one for TraceUtil and one for the wizard's own listener. Each is
    /// saved first and restored in a finally block, so an exception cannot leave either log
    /// indented.
    /// </summary>
    public FlashbackExportWizard() {
      var outerIndentLevel = TraceUtil.IndentLevel;
      try {
        TraceUtil.TraceInformation("Building a new instance of FlashbackExportWizard");
        TraceUtil.Indent();

        InitializeComponent();
        InitializeAddinSpecificComponents();
        InitializeCaption();

        Disposed += OnDisposed;

        // Must run before any of the wizard's own TraceInformation, Indent or IndentLevel calls,
        // because those use _traceSource and _traceListener directly and both are null until now.
        InitializeFlashbackLogger();
        var indentLevel = IndentLevel;
        try {
          TraceInformation("Built a new instance of FlashbackExportWizard");
          Indent();

          TraceInformation("Turning CYNEVAN off");
          // CYNEVAN stays off while the wizard is open. FormClosing turns it back on.
          Addin.TurnCynevanOff();

          // Store browsing runs off the UI thread so the form stays responsive. As a background
          // thread it does not keep the process alive if the form goes away.
          _storeBrowsedThread = new Thread(RunBrowseStoresThread) {Name = "StoreBrowser", IsBackground = true};
          _storeBrowsedThread.Start();

          TraceInformation("Instantiating an EmailExtractor");
          // The form is passed twice because it implements both display interfaces the extractor
          // reports to.
          _emailExtractor = new EmailExtractor(this, this) {
            ExportFilePath = System.IO.Path.Combine(Addin.AddinDirectoryPath, DefaultExportFileName)
          };
          // These property changes drive the Next buttons and start the export. See
          // EmailExtractorOnPropertyChanged.
          _emailExtractor.PropertyChanged += EmailExtractorOnPropertyChanged;


          _connectionOk = NetworkUtils.IsNetworkAvailable();
        }
        finally {
          IndentLevel = indentLevel;
        }
      }
      finally {
        TraceUtil.IndentLevel = outerIndentLevel;
      }
    }

    private void InitializeCaption() {
      Text += " - Flashback";
    }

    /// <summary>
    /// Flushes, closes and detaches the file listener so the log file is complete and released when
    /// the form is disposed.
    /// </summary>
    private void OnDisposed(object sender, EventArgs eventArgs) {
      _traceListener.Flush();
      _traceListener.Close();
      _traceSource.Listeners.Remove("file");
      _traceListener.Dispose();
    }

    /// <summary>
    /// Routes extractor state changes to the UI. An "IsSorted" change starts the export only if
    /// nothing has been exported yet, so sorting and exporting run one after the other without
    /// another Next click.
    /// </summary>
    private void EmailExtractorOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
      switch (propertyChangedEventArgs.PropertyName) {
        case "FolderDescriptions":
          PageRetrieveProgess_UpdateLabels();
          break;
        case "WorkComplete":
          PageRetrieveProgress_UpdateNextButton();
          break;
        case "IsExported":
          PageExport_UpdateNextButton();
          break;
        case "IsSorted":
          if (!_emailExtractor.IsExported) {
            labelExportPath2.Text = string.Empty;
            // The new path replaces the default FlashbackExport.fbe. It is built from the main
            // mail address plus ".fbe", passed through AppendTimeStamp, inside the add-in
            // directory.
            _emailExtractor.ExportFilePath =  Path.Combine(Addin.AddinDirectoryPath, (Settings.Default.MainMailAddress + ".fbe").AppendTimeStamp());
            _emailExtractor.Export(this);
          }
          break;
      }
    }

    #endregion

    #region Flashback logger

    /// <summary>
    /// Creates a fresh log file in a folder under the user's Personal folder each time the wizard
    /// is built. Deleting the old file means the log covers only this wizard session.
    /// </summary>
    private void InitializeFlashbackLogger() {
      try {
        _traceSource    = new TraceSource("FlashbackExport", SourceLevels.All);
        var flashbackDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Resources.CYNEVAN);
        if (!File.Exists(flashbackDirectory)) {
          Directory.CreateDirectory(flashbackDirectory);
        }
        var logFile = Path.Combine(flashbackDirectory, "flashback_export_log.txt");
        if (File.Exists(logFile)) {
          File.Delete(logFile);
        }
        _traceListener = new TextWriterTraceListener(logFile, "file");
        _traceSource.Listeners.Add(_traceListener);
      }
      catch (Exception e) {
        Addin.LogActivityException(e);
        // The fallback listener writes to TextWriter.Null. It gives IndentLevel and Indent an
        // object to work on, but it is not added to the source, so trace events are not written to
        // a log file.
        _traceListener = new TextWriterTraceListener(TextWriter.Null, "file");
      }
    }

    #endregion

    #region ITraceSourceProvider Members

    /// <summary>
    /// Reads and writes the file listener's indent. The save-and-restore blocks throughout the form
    /// rely on this.
    /// </summary>
    public int IndentLevel {
      get { return _traceListener.IndentLevel; }
      set { _traceListener.IndentLevel = value; }
    }

    public void Indent() {
      _traceListener.IndentLevel++;
    }

    /// <summary>
    /// Every trace method flushes after writing, so each event reaches the log file immediately.
    /// </summary>
    public void TraceInformation(string format, params object[] args) {
      _traceSource.TraceInformation(format, args);
      _traceSource.Flush();
    }

    public void TraceWarning(string format, params object[] args) {
      // Event id 10 is used for both warnings and errors.
      _traceSource.TraceEvent(TraceEventType.Warning, 10, format, args);
      _traceSource.Flush();
    }

    public void TraceWarning(Exception ex) {
      TraceWarning("An exception occured: {0}", ex);
      _traceSource.Flush();
    }

    public void TraceError(string format, params object[] args) {
      _traceSource.TraceEvent(TraceEventType.Error, 10, format, args);
      _traceSource.Flush();
    }

    public void TraceError(Exception ex) {
      TraceError("An exception occured: {0}", ex);
      _traceSource.Flush();
    }

    #endregion

    #region PageSelectStores

    #region Events and Bindings

    /// <summary>
    /// Runs on the StoreBrowser thread. It builds a StoreDescription for each store through its own
    /// logged session wrapper, then hands tree building to the UI thread. A store that fails is
    /// logged and skipped, so the others still appear.
    /// </summary>
    private void RunBrowseStoresThread() {
      var indentLevel = IndentLevel;
      try {
        try {
          TraceInformation("Starting the store description collection");
          Indent();

          PageSelectStores_ShowActivity();
          // Disposing this wrapper ends the thread's session use. CreateStoreNodes is only queued
          // with BeginInvoke before that happens.
          using (var sessionWrapper = SessionComWrapper.GetLoggedInstance("Flashback Exporter Browse Stores", Addin.SessionWrapper)) {

            using (ComWrapperList<RDOStore> rdoStoreWrappers = sessionWrapper.GetStoresWrapperList()) {

              TraceInformation("Getting {0} stores", rdoStoreWrappers.Count);
              foreach (var rdoStoreWrapper in rdoStoreWrappers) {
                var rdoStore = rdoStoreWrapper.ComObject;
                if (rdoStore != null) {
                  try {
                    TraceInformation("Creating a description for store {0}", rdoStore.Name);
                    var browsedDescription = new StoreDescription(rdoStore, sessionWrapper.Session, this);
                    // Locked because BtnAddPst may add to the same list from the UI thread at the
                    // same time.
                    lock (_storeDescriptions) {
                      _storeDescriptions.Add(browsedDescription);
                    }
                  }
                  catch (Exception e) {
                    Addin.LogActivityException(e);
                  }
                }
              }
            }
            CreateStoreNodes();
          }

          TraceInformation("Finished store descriptions");
        }
        catch (ThreadAbortException) {
          TraceInformation("Aborted by user");
        }
        catch (Exception e) {
          TraceError(e);
        }
      }
      finally {
        IndentLevel = indentLevel;
      }
    }

    /// <summary>
    /// Always runs on the UI thread. It adds a tree node for every description that has none yet;
    /// descriptions already added through Add PST are skipped. The default store is found by
    /// comparing entry IDs, then shown in bold, checked and cascaded to its folders.
    /// </summary>
    private void CreateStoreNodes() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(CreateStoreNodes));
        return;
      }
      var defaultStoreEntryId = string.Empty;
      using (var rdoStoresWrapper = new ComWrapper<RDOStores>(Addin.RdoSession.Stores)) {
        if (rdoStoresWrapper.ComObject != null) {
          // If the session has no default store, the entry ID stays empty and no node is marked as
          // the default.
          using (var wrapper = new ComWrapper<RDOStore>(rdoStoresWrapper.ComObject.DefaultStore)) {
            if (wrapper.ComObject != null) {
              defaultStoreEntryId = wrapper.ComObject.EntryID;
            }
          }
        }
      }
      foreach (var storeDescription in _storeDescriptions) {
        if (storeDescription.TreeNode != null) {
          continue;
        }
        var storeNode = AddStoreNode(storeDescription, true);
        if (Addin.RdoSession.CompareEntryIDs(storeDescription.StoreId, defaultStoreEntryId)) {
          storeNode.NodeFont = new Font(treeViewStores.Font, FontStyle.Bold);
          storeNode.Text     += string.Empty;
          // Setting Checked here is programmatic, so TreeViewStores_AfterCheck does not cascade
          // it. CheckStoreNode is therefore called explicitly afterwards to check the subfolders.
          storeNode.Checked  =  true;
          storeNode.Text     =  string.Format(Resources.DEFAULT_EMAIL_ACCOUNT, storeDescription.StoreName) + "   ";
          treeViewStores.BackColor = SystemColors.Window;
          storeNode.BackColor      = SystemColors.Window;
          CheckStoreNode(storeNode, true);
        }
      }
      PageSelectStores_HideActivity();
      // Clearing the field stops Wizard_Cancel from aborting a thread that has already finished
      // its work.
      _storeBrowsedThread = null;
    }

    /// <summary>
    /// Without network the user cannot leave the introduction page, and the proceed text explains
    /// why.
    /// </summary>
    private void IntroductionPage_AfterDisplay(object sender, EventArgs e) {
      if (!_connectionOk) {
        introductionPage.AllowMoveNext = false;
        introductionPage.ProceedText   = Resources.FLASHBACK_EXPORT_NETWORK_REQUIRED;
      }
      else {
        introductionPage.AllowMoveNext = true;
      } 
    }

    /// <summary>
    /// With no configured page URL an error dialog is shown. Otherwise the URL is handed to the
    /// shell to open.
    /// </summary>
    private void LinkLabelLearnMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      var flashbackPageUrl = Addin.FlashbackPageUrl;
      if (string.IsNullOrEmpty(flashbackPageUrl)) {
        using (var errorForm = new PersonalPageLinkError()) {
          errorForm.ShowDialog();
        }
      } else {
        Process.Start(flashbackPageUrl);
      }
    }

    /// <summary>
    /// Safe to call from any thread. It re-posts itself to the UI thread when needed.
    /// </summary>
    private void PageSelectStores_ShowActivity() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(PageSelectStores_ShowActivity));
        return;
      }
      pictureBoxActivity.Visible  = true;
      labelBrowsingStores.Visible = true;
    }

    private void PageSelectStores_HideActivity() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(PageSelectStores_HideActivity));
        return;
      }
      pictureBoxActivity.Visible  = false;
      labelBrowsingStores.Visible = false;
    }

    /// <summary>
    /// Next is allowed only when at least one folder node is checked. A checked store with no
    /// checked folders counts as zero.
    /// </summary>
    private void PageSelectStores_BeforeDisplay(object sender, EventArgs e) {
      // next page test
      pageSelectStores.AllowMoveNext = GetCheckedFolderNodes().Count > 0;
    }

    #endregion

    #region Treeview manipulation

    /// <summary>
    /// Links the description and its node both ways. The Tag is set to the description, and the
    /// description's TreeNode is set to the node, which CreateStoreNodes uses to skip duplicates.
    /// </summary>
    private TreeNode AddStoreNode(StoreDescription storeDescription, Boolean addSubfolders = false) {
      var storeNode = new TreeNode(storeDescription.StoreName) {Tag = storeDescription, Checked = false};
      storeDescription.TreeNode = storeNode;
      treeViewStores.Nodes.Add(storeNode);
      if (addSubfolders) {
        foreach (FolderDescription subfolderDescription in storeDescription.Subfolders) {
          AddFolderNode(storeNode, subfolderDescription);
        }
      }
      return storeNode;
    }

    /// <summary>
    /// Recurses depth-first, so the whole folder hierarchy under a store is built before the call
    /// returns.
    /// </summary>
    private void AddFolderNode(TreeNode parentNode, FolderDescription folderDescription) {
      var folderNode = new TreeNode(folderDescription.Name) {Tag = folderDescription, Checked = false};
      parentNode.Nodes.Add(folderNode);
      folderDescription.TreeNode = folderNode;
      foreach (FolderDescription subfolderDescription in folderDescription.Subfolders) {
        AddFolderNode(folderNode, subfolderDescription);
      }
    }

    /// <summary>
    /// Cascades only checks made by the user; TreeViewAction.Unknown marks changes made in code.
    /// Store checks set by CheckFolderNode and folder checks set by CheckStoreNodeSubtree therefore
    /// do not trigger a second cascade or a loop.
    /// </summary>
    private void TreeViewStores_AfterCheck(object sender, TreeViewEventArgs e) {
      if (e.Node == null || e.Node.Tag == null) {
        return;
      }
      if (e.Node.Tag is StoreDescription) {
        CheckStoreNode(e.Node, e.Action != TreeViewAction.Unknown);
      }
      else if (e.Node.Tag is FolderDescription && e.Action != TreeViewAction.Unknown) {
        CheckFolderNode(e.Node);
      }

      // next page test
      if (wizard.SelectedPage == pageSelectStores) {
        pageSelectStores.AllowMoveNext = GetCheckedFolderNodes().Count > 0;
      }
    }

    /// <summary>
    /// When recursive is true, every descendant is copied to the store's current checked state.
    /// When it is false, nothing happens.
    /// </summary>
    private void CheckStoreNode(TreeNode storeNode, Boolean recursive) {
      if (recursive) {
        foreach (var subFolderNode in storeNode.Nodes) {
          CheckStoreNodeSubtree(subFolderNode as TreeNode, storeNode.Checked);
        }
      }
    }

    /// <summary>
    /// Sets each node programmatically, so every resulting AfterCheck event has Action Unknown and
    /// is ignored for folders.
    /// </summary>
    private void CheckStoreNodeSubtree(TreeNode node, bool check) {
      if (node == null) {
        return;
      }
      node.Checked = check;
      foreach (var childNode in node.Nodes) {
        CheckStoreNodeSubtree(childNode as TreeNode, node.Checked);
      }
    }

    /// <summary>
    /// Keeps the store node consistent with its folders. Checking any folder checks the store.
    /// Unchecking a folder unchecks the store only when no other folder under that store is still
    /// checked.
    /// </summary>
    private void CheckFolderNode(TreeNode folderNode) {
      if (folderNode == null) {
        return;
      }
      var storeNode = GetStoreNodeForFolderNode(folderNode);
      if (storeNode != null) {
        if (folderNode.Checked) {
          storeNode.Checked = true;
        }
        else {
          var checkedSubfolders = GetCheckedFolderNodes(storeNode);
          if (checkedSubfolders.Count == 0) {
            storeNode.Checked = false;
          }
        }
      }
    }

    /// <summary>
    /// Climbs the parents past folder nodes until it reaches the store node. It returns null if the
    /// chain ends without a node tagged StoreDescription.
    /// </summary>
    private TreeNode GetStoreNodeForFolderNode(TreeNode folderNode) {
      if (folderNode == null) {
        return null;
      }
      if (folderNode.Tag is StoreDescription) {
        return folderNode;
      }
      if (folderNode.Tag is FolderDescription) {
        var parent = folderNode.Parent;
        while (parent != null && parent.Tag is FolderDescription) {
          parent = parent.Parent;
        }
        if (parent != null && parent.Tag is StoreDescription) {
          return parent;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the checked folder nodes in the subtree, in depth-first order with each parent
    /// before its children. Store nodes are never included, even when checked.
    /// </summary>
    private List<TreeNode> GetCheckedFolderNodes(TreeNode node) {
      var returned = new List<TreeNode>();
      if (node != null) {
        if (node.Tag is FolderDescription && node.Checked) {
          returned.Add(node);
        }

        foreach (var child in node.Nodes) {
          returned.AddRange(GetCheckedFolderNodes(child as TreeNode));
        }
      }
      return returned;
    }

    /// <summary>
    /// Collects checked folder nodes across all stores in tree order. The Next checks and
    /// SelectedFolderDescriptions both use it.
    /// </summary>
    private List<TreeNode> GetCheckedFolderNodes() {
      var returned = new List<TreeNode>();
      foreach (var node in treeViewStores.Nodes) {
        returned.AddRange(GetCheckedFolderNodes(node as TreeNode));
      }
      return returned;
    }

    #endregion

    #region Button manipulation

    /// <summary>
    /// Adds each chosen PST file to the session. If opening fails, a password is requested. Wrong
    /// passwords lead to a re-prompt until the store opens or the user cancels, in which case that
    /// file is skipped and the loop continues with the next file.
    /// </summary>
    private void BtnAddPst_Click(object sender, EventArgs e) {
      // Starts the dialog in the last remembered folder, if one is saved.
      if (!string.IsNullOrEmpty(Settings.Default.FlashbackLastBrowsedDirectory)) {
        openFileDialogPst.InitialDirectory = Settings.Default.FlashbackLastBrowsedDirectory;
      }
      if (openFileDialogPst.ShowDialog() != DialogResult.OK) {
        return;
      }

      using (var wrapper = new ComWrapper<RDOStores>(Addin.RdoSession.Stores)) {
        var stores = wrapper.ComObject;
        foreach (var myPstFileName in openFileDialogPst.FileNames) {
          RDOPstStore rdoPstStore = null;
          try {
            rdoPstStore = stores.AddPSTStore(myPstFileName);
          }
          catch (Exception ex) {
            TraceWarning(ex);
            using (var enterPstPasswordQuestion = new FlashbackEnterPstPasswordQuestion(Path.GetFileName(myPstFileName))) {
              if (enterPstPasswordQuestion.ShowDialog() == DialogResult.OK) {
                var password = enterPstPasswordQuestion.Password;
                while (true) {
                  bool                    success;
                  try {
                    rdoPstStore = stores.AddPstStoreWithPassword(myPstFileName, Password: password);
                    success     = true;
                  }
                  catch (Exception ex1) {
                    TraceWarning(ex1);
                    success = false;
                  }
                  if (success) {
                    break;
                  }

                  using (var reenterPasswordQuestion = new FlashbackReenterPasswordQuestion(Path.GetFileName(myPstFileName))) {
                    if (reenterPasswordQuestion.ShowDialog() == DialogResult.OK) {
                      password = reenterPasswordQuestion.Password;
                    }
                    else {
                      TraceInformation("Give up opening archive {0}", myPstFileName);
                      break;
                    }
                  }
                }
              }
            }
          }
          // A store that opened is tracked in _externalStores, so it is removed from the session
          // on close even if building its description fails.
          if (rdoPstStore != null) {
            PageSelectStores_ShowActivity();
            _externalStores.Add(rdoPstStore);
            try {
              var storeDescription = new StoreDescription(rdoPstStore as RDOStore, Addin.RdoSession, this);
              lock (_storeDescriptions) {
                _storeDescriptions.Add(storeDescription);
              }
              AddStoreNode(storeDescription, true).Checked = true;
            }
            catch (Exception ex) {
              Addin.LogActivityException(ex);
            }
            PageSelectStores_HideActivity();
          }
        }
      }
    }

    #endregion

    #endregion

    #region PageRetrieveProgress

    #region Events and Bindings

    /// <summary>
    /// Passes a snapshot of the checked folders to the extractor. Checking more folders later has
    /// no effect until Next is pressed on this page again.
    /// </summary>
    private void PageSelectStores_BeforeMoveNext(object sender, System.ComponentModel.CancelEventArgs e) {
      _emailExtractor.FolderDescriptions = SelectedFolderDescriptions;
    }

    /// <summary>
    /// Going back stops any retrieval in progress, so a new folder selection can be applied.
    /// </summary>
    private void PageRetrieveProgress_BeforeMoveBack(object sender, System.ComponentModel.CancelEventArgs e) {
      _emailExtractor.Cancel();
    }

    #endregion

    #region IRetrieveEmailsDisplay methods

    /// <summary>
    /// The extractor may close the wizard from another thread, so the call is re-posted to the UI
    /// thread.
    /// </summary>
    public void CloseDisplay() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(CloseDisplay));
        return;
      }
      Close();
    }

    /// <summary>
    /// Clears the result labels and sizes the progress bar to count items. The range runs from 0 to
    /// count, so later OnProcessedItems values must stay inside it.
    /// </summary>
    public void OnBeforeRetrieveEmails(Int32 count) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => OnBeforeRetrieveEmails(count)));
        return;
      }
      labelCurrentFolder.Text         = string.Empty;
      labelRetrievedFolders.Text      = string.Empty;
      labelRetrievedEmails.Text       = string.Empty;
      labelDiscardedEmails.Text       = string.Empty;
      progressBarRetrieveFolder.Minimum = 0;
      progressBarRetrieveFolder.Maximum = count;
      progressBarRetrieveFolder.Value   = 0;
      progressBarRetrieveFolder.Update();
    }

    public void OnBrowsingFolder(String folderQualifiedName) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => OnBrowsingFolder(folderQualifiedName)));
        return;
      }
      labelCurrentFolder.Text = string.Format(Resources.FLASHBACK_CURRENT_FOLDER_FMT, folderQualifiedName);
    }

    public void OnProcessedItems(Int32 count) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => OnProcessedItems(count)));
        return;
      }
      // WinForms rejects a Value outside Minimum..Maximum. The count passed in must not exceed the
      // count given to OnBeforeRetrieveEmails.
      progressBarRetrieveFolder.Value = count;
      progressBarRetrieveFolder.Update();
    }

    public void OnBrowsedFolder(Int32 countBrowsedFolders, Int32 countRetrievedEmails, Int32 countDiscardedEmails, Int32 discardedPercentage) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => OnBrowsedFolder(countBrowsedFolders, countRetrievedEmails, countDiscardedEmails, discardedPercentage)));
        return;
      }
      // Fills the bar to its maximum, because the folder is finished even if the last processed
      // count was below it.
      progressBarRetrieveFolder.Value = progressBarRetrieveFolder.Maximum;
      progressBarRetrieveFolder.Update();
      labelCurrentFolder.Text    = "";
      labelRetrievedFolders.Text = string.Format(Resources.FLASHBACK_BROWSED_FOLDERS_FMT, countBrowsedFolders);
      labelRetrievedEmails.Text  = string.Format(Resources.FLASHBACK_RETRIEVED_EMAILS_FMT, countRetrievedEmails);
      labelDiscardedEmails.Text  = string.Format(Resources.FLASHBACK_DISCARDED_EMAILS_FMT, countDiscardedEmails);
    }

    /// <summary>
    /// A discard rate of 20% or more asks the user whether to continue. For example, 25% shows the
    /// dialog: OK keeps the wizard open with Next following WorkComplete, and any other answer
    /// closes it. Below 20%, Next is driven only by the WorkComplete property change.
    /// </summary>
    public void OnAfterRetrieveEmails() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(OnAfterRetrieveEmails));
        return;
      }

      // display alert if discard rate is too high
      const int maxDiscardRate = 20;
      if (_emailExtractor.DiscardedMessagesPercentage >= maxDiscardRate) {
        using (var form = new DiscardRateTooHighForm(_emailExtractor.DiscardedMessagesPercentage)) {
          if (form.ShowDialog() == DialogResult.OK) {
            pageRetrieveProgress.AllowMoveNext = _emailExtractor.WorkComplete;
          }
          else {
            Close();
          }
        }
      }
    }

    #endregion

    #region PageRetrieveProgress

    #region Events and Bindings

    /// <summary>
    /// Re-checks WorkComplete each time the page is shown, so a completed retrieval still enables
    /// Next after going back and forward.
    /// </summary>
    private void PageRetrieveProgress_BeforeDisplay(object sender, EventArgs e) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => PageRetrieveProgress_BeforeDisplay(sender, e)));
        return;
      }
      PageRetrieveProgress_UpdateNextButton();
    }

    private void PageRetrieveProgress_UpdateNextButton() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(PageRetrieveProgress_UpdateNextButton));
        return;
      }
      pageRetrieveProgress.AllowMoveNext = _emailExtractor.WorkComplete;
    }

    /// <summary>
    /// Reached when the extractor's FolderDescriptions property changes, which happens when a new
    /// selection is assigned.
    /// </summary>
    private void PageRetrieveProgess_UpdateLabels() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(PageRetrieveProgess_UpdateLabels));
        return;
      }
      TraceInformation("EmailExtractor.FolderDescriptions property changed => reset pageRetrieveProgress labels");
      labelCurrentFolder.Text    = string.Empty;
      labelRetrievedEmails.Text  = string.Empty;
      labelRetrievedFolders.Text = string.Empty;
    }

    /// <summary>
    /// Starts sorting only once. When sorting finishes, the "IsSorted" property change starts the
    /// export for the next page.
    /// </summary>
    private void PageRetrieveProgress_BeforeMoveNext(object sender, CancelEventArgs e) {
      if (!_emailExtractor.IsSorted) {
        labelExportPath.Text = string.Empty;
        _emailExtractor.Sort(this);
      }
    }

    #endregion

    #region Sorting display members

    /// <summary>
    /// Swaps the export-path controls for the sorting indicator while the extractor sorts.
    /// HideSorting restores them.
    /// </summary>
    public void DisplaySorting() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(DisplaySorting));
        return;
      }
      labelExportPrompt.Visible     = false;
      labelExportPath.Visible       = false;
      buttonChangeExportPath.Visible = false;
      labelSortingEmails.Visible    = true;
      pictureBoxSortActivity.Visible = true;
    }

    public void HideSorting() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(HideSorting));
        return;
      }
      labelSortingEmails.Visible     = false;
      pictureBoxSortActivity.Visible = false;
      labelExportPrompt.Visible     = true;
      labelExportPath.Visible       = true;
      buttonChangeExportPath.Visible = true;
    }

    #endregion

    #endregion

    #endregion

    #region PageExport

    #region Events and Bindings

    /// <summary>
    /// Next on this page is allowed only after the extractor reports IsExported.
    /// </summary>
    private void PageExport_BeforeDisplay(object sender, EventArgs e) {
      labelExportPath2.Text = string.Empty;
      PageExport_UpdateNextButton();
    }

    private void PageExport_UpdateNextButton() {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(PageExport_UpdateNextButton));
        return;
      }
      pageExport.AllowMoveNext = _emailExtractor.IsExported;
    }

    private void PageExport_BeforeMoveBack(object sender, CancelEventArgs e) {
      _emailExtractor.Cancel();
    }

    /// <summary>
    /// Pressing Next here is the only place that requests an upload.
    /// </summary>
    private void PageExport_BeforeMoveNext(object sender, CancelEventArgs e) {
      // disable next until file is uploaded
      wizardPageUpload.AllowMoveNext = false;
      // This flag is what makes PageUpload_BeforeDisplay start an upload, which uses it up.
      // Arriving back on the upload page from the finish page finds it unset, so the file is not
      // sent again.
      _uploadRequested               = true;
    }

    #endregion

    #region IDisplayExport members

    /// <summary>
    /// Sets the bar range to the number of mails to export and shows the target path.
    /// </summary>
    public void OnBeforeDisplayExport(string filePath, Int32 countMails) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => OnBeforeDisplayExport(filePath, countMails)));
        return;
      }
      labelExportPath2.Text     = string.Format(Resources.FLASHBACK_EXPORTING_TO_PATH_FMT1, filePath);
      progressBarExport.Minimum = 0;
      progressBarExport.Maximum = countMails;
      progressBarExport.Value   = 0;
    }

    public void OnProgressExport(Int32 count) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => OnProgressExport(count)));
        return;
      }
      progressBarExport.Value = count;
      progressBarExport.Update();
    }

    public void OnAfterDisplayExport(Int32 countExportedMails) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => OnAfterDisplayExport(countExportedMails)));
        return;
      }
      // Fills the bar and re-reads IsExported rather than assuming success.
      progressBarExport.Value    = progressBarExport.Maximum;
      progressBarExport.Update();
      pageExport.AllowMoveNext = _emailExtractor.IsExported;
    }

    #endregion

    #endregion

    #region PageUpload

    #region Events

    /// <summary>
    /// The bar shows percent, from 0 to 100. A new WebClient posts the export file to the
    /// configured upload URL asynchronously, and its progress and completion events update this
    /// page.
    /// </summary>
    private void PageUpload_BeforeDisplay(object sender, EventArgs e) {
      progressBarUpload.Minimum = 0;
      progressBarUpload.Maximum = 100;
      if (_uploadRequested) {
        _uploadRequested = false;
        _uploadedBytes = 0;
        PageUpload_UpdateProgression(0, 0);

        _webClientUpload = new System.Net.WebClient();
        _webClientUpload.UploadFileCompleted += PageUpload_OnUploadFileCompleted;
        _webClientUpload.UploadProgressChanged += PageUpload_OnUploadProgressChanged;
        _webClientUpload.UploadFileAsync(Addin.FlashbackUploadUrl, "POST", _emailExtractor.ExportFilePath);
      }
      else {
        // Revisiting the page without a new request redraws the last known total as sent. For
        // example, a finished 2,048,000-byte upload shows 100% again.
        PageUpload_UpdateProgression(_uploadedBytes, _uploadedBytes);
      }
    }

    private void PageUpload_OnUploadProgressChanged(object sender, System.Net.UploadProgressChangedEventArgs uploadProgressChangedEventArgs) {
      PageUpload_UpdateProgression(uploadProgressChangedEventArgs.BytesSent, uploadProgressChangedEventArgs.TotalBytesToSend);
    }

    /// <summary>
    /// Computes the percentage as bytesSent × 100 ÷ total. The label shows KB up to 1024 KB and MB
    /// above that. For example, 524,288 of 2,097,152 bytes gives 25% and 512 KB, while 3,145,728
    /// bytes gives 3072 KB, shown as 3.0 MB. Zero bytes shows the zero-progress text.
    /// </summary>
    private void PageUpload_UpdateProgression(long bytesSent, Int64 totalBytesToSend) {
      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(() => PageUpload_UpdateProgression(bytesSent, totalBytesToSend)));
        return;
      }
      // Stored for the redraw in PageUpload_BeforeDisplay. The call with (0, 0) clears it.
      _uploadedBytes = totalBytesToSend;
      var percentage = bytesSent == 0 ? 0 : (int) ((bytesSent * 100.0) / totalBytesToSend);
      progressBarUpload.Value = percentage;
      if (bytesSent == 0) {
        labelUploadProgression.Text = Resources.FLASHBACK_UPLOAD_PROGRESSION_ZERO;
      }
      else {
        var kb = bytesSent / 1024;
        if (kb <= 1024) {
          labelUploadProgression.Text = string.Format(Resources.FLASHBACK_UPLOAD_PROGRESSION_KB_FMT, percentage, kb);
        }
        else {
          var mb = kb / 1024.0;
          labelUploadProgression.Text = string.Format(Resources.FLASHBACK_UPLOAD_PROGRESSION_MB_FMT, percentage, mb);
        }
      }
      Update();
    }

    /// <summary>
    /// A cancelled upload returns at once, because the cancel paths already disposed and cleared
    /// the client. A failed upload is logged and the display reset, and Next stays disabled.
    /// </summary>
    private void PageUpload_OnUploadFileCompleted(object sender, System.Net.UploadFileCompletedEventArgs uploadFileCompletedEventArgs) {
      if (uploadFileCompletedEventArgs.Cancelled) {
        return;
      }
      _webClientUpload.Dispose();
      _webClientUpload                   = null;
      if (uploadFileCompletedEventArgs.Error != null) {
        TraceError(uploadFileCompletedEventArgs.Error);
        PageUpload_UpdateProgression(0, 0);
        return;
      }
      progressBarUpload.Value            =  progressBarUpload.Maximum;
      // The finish page can be reached only after the upload completes without being cancelled or
      // failing.
      wizardPageUpload.AllowMoveNext = true;
    }

    /// <summary>
    /// Cancels a running upload and clears the request. Coming forward again from the export page
    /// sets the request again, so a fresh upload starts.
    /// </summary>
    private void PageUpload_BeforeMoveBack(object sender, CancelEventArgs e) {
      if (_webClientUpload != null) {
        _webClientUpload.CancelAsync();
        _webClientUpload.Dispose();
        _webClientUpload = null;
      }
      _uploadRequested = false;
    }

    #endregion

    #endregion

    #region FinishPage

    #region Events and Bindings

    /// <summary>
    /// Shortens the export path with a trailing period to fit the page width, minus 10 pixels, in
    /// the page font. Cancel is disabled because the work is already done.
    /// </summary>
    private void FinishPage_BeforeDisplay(object sender, EventArgs e) {
      var width               = finishPage.ClientSize.Width - 10;
      var toshorten           = _emailExtractor.ExportFilePath + ".";
      var compactedExportFile = toshorten.GetCompactedString(finishPage.Font, width);
      finishPage.FinishText = string.Format(Resources.FLASHBACK_EXPORT_FINISH_FMT, _emailExtractor.CountExportedMails, compactedExportFile);
      finishPage.AllowCancel = false;
    }

    private void ButtonUpload_Click(object sender, EventArgs e) {
      var flashbackPageUrl = Addin.FlashbackPageUrl;
      if (string.IsNullOrEmpty(flashbackPageUrl)) {
        using (var errorForm = new PersonalPageLinkError()) {
          errorForm.ShowDialog();
        }
      }
      else {
        Process.Start(flashbackPageUrl);
      }
    }

    /// <summary>
    /// Copies the full export path to the clipboard.
    /// </summary>
    private void ButtonFolder_Click(object sender, EventArgs e) {
      Clipboard.SetText(_emailExtractor.ExportFilePath);
    }

    #endregion

    #endregion

    #region Other events and Bindings

    /// <summary>
    /// Stops all work that may be running: the browse thread while it is still set, the extraction,
    /// and any upload. It then logs the page the user cancelled on and closes the form.
    /// </summary>
    private void Wizard_Cancel(object sender, EventArgs e) {
      if (_storeBrowsedThread != null) {
        _storeBrowsedThread.Abort();
      }
      _emailExtractor.Cancel();
      if (_webClientUpload != null) {
        _webClientUpload.CancelAsync();
        _webClientUpload.Dispose();
        _webClientUpload = null;
      }
      Addin.LogActivity(LogActivityType.Flashback, "Flashback Export wizard cancelled by user on page '{0}'", wizard.SelectedPage.Name);
      Close();
    }

    /// <summary>
    /// Undoes what the constructor and Add PST did: opened PST stores are removed from the session
    /// and CYNEVAN is turned back on.
    /// </summary>
    private void FlashbackExportWizard2_FormClosing(object sender, FormClosingEventArgs e) {
      var indentLevel = IndentLevel;
      try {
        TraceInformation("Closing Flashback Export Wizard");
        Indent();

        TraceInformation("Removing external PST stores from session");
        foreach (var rdoPstStore in _externalStores) {
          var pstStore = rdoPstStore.ComObject;
          TraceInformation("Removing store '{0}'", pstStore.Name);
          pstStore.Remove();
        }

        TraceInformation("Turning CYNEVAN on");
        Addin.TurnCynevanOn();
      }
      finally {
        IndentLevel = indentLevel;
      }
    }

    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      // The external store wrappers are released together with the designer components, and only
      // on an explicit dispose.
      if (disposing && (components != null)) {
        components.Dispose();
        _externalStores.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(FlashbackExportWizard));
      wizard = new Wizard();
      introductionPage = new IntroductionPage();
      linkLabelLearnMore = new LinkLabel();
      pageSelectStores = new WizardPage();
      labelBrowsingStores = new Label();
      pictureBoxActivity = new PictureBox();
      buttonAddPst = new Button();
      treeViewStores = new TreeView();
      pageRetrieveProgress = new WizardPage();
      labelDiscardedEmails = new Label();
      labelRetrievedEmails = new Label();
      labelRetrievedFolders = new Label();
      progressBarRetrieveFolder = new ProgressBar();
      labelCurrentFolder = new Label();
      pageExport = new WizardPage();
      label1 = new Label();
      progressBarExport = new ProgressBar();
      labelExportPath2 = new Label();
      wizardPageUpload = new WizardPage();
      labelUploadProgression = new Label();
      progressBarUpload = new ProgressBar();
      finishPage = new FinishPage();
      buttonUpload = new Button();
      buttonChangeExportPath = new Button();
      labelExportPath = new Label();
      labelSortingEmails = new Label();
      pictureBoxSortActivity = new PictureBox();
      labelExportPrompt = new Label();
      openFileDialogPst = new OpenFileDialog();
      openFileDialogExport = new OpenFileDialog();
      toolTip1 = new System.Windows.Forms.ToolTip(components);
      wizard.SuspendLayout();
      introductionPage.SuspendLayout();
      pageSelectStores.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(pictureBoxActivity)).BeginInit();
      pageRetrieveProgress.SuspendLayout();
      pageExport.SuspendLayout();
      wizardPageUpload.SuspendLayout();
      finishPage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(pictureBoxSortActivity)).BeginInit();
      SuspendLayout();
      // 
      // wizard
      // 
      resources.ApplyResources(wizard, "wizard");
      wizard.BannerImage = Properties.Resources.iko_flashback_information_48px;
      wizard.Controls.Add(introductionPage);
      wizard.Controls.Add(pageSelectStores);
      wizard.Controls.Add(finishPage);
      wizard.Controls.Add(pageRetrieveProgress);
      wizard.Controls.Add(pageExport);
      wizard.Controls.Add(wizardPageUpload);
      wizard.MarginImage = Properties.Resources.Ever_Outlook_Wizard_110;
      wizard.Name = "wizard";
      wizard.OwnerForm = this;
      toolTip1.SetToolTip(wizard, resources.GetString("wizard.ToolTip"));
      wizard.UserExperienceType = WizardUserExperienceType.Wizard97;
      wizard.Cancel += Wizard_Cancel;
      // 
      // introductionPage
      // 
      resources.ApplyResources(introductionPage, "introductionPage");
      introductionPage.Controls.Add(linkLabelLearnMore);
      introductionPage.Name = "introductionPage";
      introductionPage.NextPage = pageSelectStores;
      toolTip1.SetToolTip(introductionPage, resources.GetString("introductionPage.ToolTip"));
      introductionPage.AfterDisplay += IntroductionPage_AfterDisplay;

      // 
      // linkLabelLearnMore
      // 
      resources.ApplyResources(linkLabelLearnMore, "linkLabelLearnMore");
      linkLabelLearnMore.Name = "linkLabelLearnMore";
      linkLabelLearnMore.TabStop = true;
      toolTip1.SetToolTip(linkLabelLearnMore, resources.GetString("linkLabelLearnMore.ToolTip"));
      linkLabelLearnMore.LinkClicked += LinkLabelLearnMore_LinkClicked;
      // 
      // pageSelectStores
      // 
      resources.ApplyResources(pageSelectStores, "pageSelectStores");
      pageSelectStores.Controls.Add(labelBrowsingStores);
      pageSelectStores.Controls.Add(pictureBoxActivity);
      pageSelectStores.Controls.Add(buttonAddPst);
      pageSelectStores.Controls.Add(treeViewStores);
      pageSelectStores.Name = "pageSelectStores";
      pageSelectStores.NextPage = pageRetrieveProgress;
      pageSelectStores.PreviousPage = introductionPage;
      toolTip1.SetToolTip(pageSelectStores, resources.GetString("pageSelectStores.ToolTip"));
      pageSelectStores.BeforeMoveNext += PageSelectStores_BeforeMoveNext;
      pageSelectStores.BeforeDisplay += PageSelectStores_BeforeDisplay;
      // 
      // labelBrowsingStores
      // 
      resources.ApplyResources(labelBrowsingStores, "labelBrowsingStores");
      labelBrowsingStores.Name = "labelBrowsingStores";
      toolTip1.SetToolTip(labelBrowsingStores, resources.GetString("labelBrowsingStores.ToolTip"));
      // 
      // pictureBoxActivity
      // 
      resources.ApplyResources(pictureBoxActivity, "pictureBoxActivity");
      pictureBoxActivity.Image = Properties.Resources.ajax_loader;
      pictureBoxActivity.Name = "pictureBoxActivity";
      pictureBoxActivity.TabStop = false;
      toolTip1.SetToolTip(pictureBoxActivity, resources.GetString("pictureBoxActivity.ToolTip"));
      // 
      // buttonAddPst
      // 
      resources.ApplyResources(buttonAddPst, "buttonAddPst");
      buttonAddPst.Name = "buttonAddPst";
      toolTip1.SetToolTip(buttonAddPst, resources.GetString("buttonAddPst.ToolTip"));
      buttonAddPst.UseVisualStyleBackColor = true;
      buttonAddPst.Click += BtnAddPst_Click;
      // 
      // treeViewStores
      // 
      resources.ApplyResources(treeViewStores, "treeViewStores");
      treeViewStores.CheckBoxes = true;
      treeViewStores.Name = "treeViewStores";
      toolTip1.SetToolTip(treeViewStores, resources.GetString("treeViewStores.ToolTip"));
      treeViewStores.AfterCheck += TreeViewStores_AfterCheck;
      // 
      // pageRetrieveProgress
      // 
      resources.ApplyResources(pageRetrieveProgress, "pageRetrieveProgress");
      pageRetrieveProgress.Controls.Add(labelDiscardedEmails);
      pageRetrieveProgress.Controls.Add(labelRetrievedEmails);
      pageRetrieveProgress.Controls.Add(labelRetrievedFolders);
      pageRetrieveProgress.Controls.Add(progressBarRetrieveFolder);
      pageRetrieveProgress.Controls.Add(labelCurrentFolder);
      pageRetrieveProgress.Name = "pageRetrieveProgress";
      pageRetrieveProgress.NextPage = pageExport;
      pageRetrieveProgress.PreviousPage = pageSelectStores;
      toolTip1.SetToolTip(pageRetrieveProgress, resources.GetString("pageRetrieveProgress.ToolTip"));
      pageRetrieveProgress.BeforeMoveNext += PageRetrieveProgress_BeforeMoveNext;
      pageRetrieveProgress.BeforeMoveBack += PageRetrieveProgress_BeforeMoveBack;
      pageRetrieveProgress.BeforeDisplay += PageRetrieveProgress_BeforeDisplay;
      // 
      // labelDiscardedEmails
      // 
      resources.ApplyResources(labelDiscardedEmails, "labelDiscardedEmails");
      labelDiscardedEmails.Name = "labelDiscardedEmails";
      toolTip1.SetToolTip(labelDiscardedEmails, resources.GetString("labelDiscardedEmails.ToolTip"));
      // 
      // labelRetrievedEmails
      // 
      resources.ApplyResources(labelRetrievedEmails, "labelRetrievedEmails");
      labelRetrievedEmails.Name = "labelRetrievedEmails";
      toolTip1.SetToolTip(labelRetrievedEmails, resources.GetString("labelRetrievedEmails.ToolTip"));
      // 
      // labelRetrievedFolders
      // 
      resources.ApplyResources(labelRetrievedFolders, "labelRetrievedFolders");
      labelRetrievedFolders.Name = "labelRetrievedFolders";
      toolTip1.SetToolTip(labelRetrievedFolders, resources.GetString("labelRetrievedFolders.ToolTip"));
      // 
      // progressBarRetrieveFolder
      // 
      resources.ApplyResources(progressBarRetrieveFolder, "progressBarRetrieveFolder");
      progressBarRetrieveFolder.Name = "progressBarRetrieveFolder";
      toolTip1.SetToolTip(progressBarRetrieveFolder, resources.GetString("progressBarRetrieveFolder.ToolTip"));
      // 
      // labelCurrentFolder
      // 
      resources.ApplyResources(labelCurrentFolder, "labelCurrentFolder");
      labelCurrentFolder.Name = "labelCurrentFolder";
      toolTip1.SetToolTip(labelCurrentFolder, resources.GetString("labelCurrentFolder.ToolTip"));
      // 
      // pageExport
      // 
      resources.ApplyResources(pageExport, "pageExport");
      pageExport.Controls.Add(label1);
      pageExport.Controls.Add(progressBarExport);
      pageExport.Controls.Add(labelExportPath2);
      pageExport.Name = "pageExport";
      pageExport.NextPage = wizardPageUpload;
      pageExport.PreviousPage = pageRetrieveProgress;
      toolTip1.SetToolTip(pageExport, resources.GetString("pageExport.ToolTip"));
      pageExport.BeforeMoveNext += PageExport_BeforeMoveNext;
      pageExport.BeforeMoveBack += PageExport_BeforeMoveBack;
      pageExport.BeforeDisplay += PageExport_BeforeDisplay;
      // 
      // label1
      // 
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      toolTip1.SetToolTip(label1, resources.GetString("label1.ToolTip"));
      // 
      // progressBarExport
      // 
      resources.ApplyResources(progressBarExport, "progressBarExport");
      progressBarExport.Name = "progressBarExport";
      toolTip1.SetToolTip(progressBarExport, resources.GetString("progressBarExport.ToolTip"));
      // 
      // labelExportPath2
      // 
      resources.ApplyResources(labelExportPath2, "labelExportPath2");
      labelExportPath2.AutoEllipsis = true;
      labelExportPath2.Name = "labelExportPath2";
      toolTip1.SetToolTip(labelExportPath2, resources.GetString("labelExportPath2.ToolTip"));
      // 
      // wizardPageUpload
      // 
      resources.ApplyResources(wizardPageUpload, "wizardPageUpload");
      wizardPageUpload.Controls.Add(labelUploadProgression);
      wizardPageUpload.Controls.Add(progressBarUpload);
      wizardPageUpload.Name = "wizardPageUpload";
      wizardPageUpload.NextPage = finishPage;
      wizardPageUpload.PreviousPage = pageExport;
      toolTip1.SetToolTip(wizardPageUpload, resources.GetString("wizardPageUpload.ToolTip"));
      wizardPageUpload.BeforeMoveBack += PageUpload_BeforeMoveBack;
      wizardPageUpload.BeforeDisplay += PageUpload_BeforeDisplay;
      // 
      // labelUploadProgression
      // 
      resources.ApplyResources(labelUploadProgression, "labelUploadProgression");
      labelUploadProgression.Name = "labelUploadProgression";
      toolTip1.SetToolTip(labelUploadProgression, resources.GetString("labelUploadProgression.ToolTip"));
      // 
      // progressBarUpload
      // 
      resources.ApplyResources(progressBarUpload, "progressBarUpload");
      progressBarUpload.Name = "progressBarUpload";
      toolTip1.SetToolTip(progressBarUpload, resources.GetString("progressBarUpload.ToolTip"));
      // 
      // finishPage
      // 
      resources.ApplyResources(finishPage, "finishPage");
      finishPage.Controls.Add(buttonUpload);
      finishPage.Name = "finishPage";
      finishPage.PreviousPage = wizardPageUpload;
      toolTip1.SetToolTip(finishPage, resources.GetString("finishPage.ToolTip"));
      finishPage.BeforeDisplay += FinishPage_BeforeDisplay;
      // 
      // buttonUpload
      // 
      resources.ApplyResources(buttonUpload, "buttonUpload");
      buttonUpload.Name = "buttonUpload";
      toolTip1.SetToolTip(buttonUpload, resources.GetString("buttonUpload.ToolTip"));
      buttonUpload.UseVisualStyleBackColor = true;
      buttonUpload.Click += ButtonUpload_Click;
      // 
      // buttonChangeExportPath
      // 
      resources.ApplyResources(buttonChangeExportPath, "buttonChangeExportPath");
      buttonChangeExportPath.Name = "buttonChangeExportPath";
      toolTip1.SetToolTip(buttonChangeExportPath, resources.GetString("buttonChangeExportPath.ToolTip"));
      // 
      // labelExportPath
      // 
      resources.ApplyResources(labelExportPath, "labelExportPath");
      labelExportPath.Name = "labelExportPath";
      toolTip1.SetToolTip(labelExportPath, resources.GetString("labelExportPath.ToolTip"));
      // 
      // labelSortingEmails
      // 
      resources.ApplyResources(labelSortingEmails, "labelSortingEmails");
      labelSortingEmails.Name = "labelSortingEmails";
      toolTip1.SetToolTip(labelSortingEmails, resources.GetString("labelSortingEmails.ToolTip"));
      // 
      // pictureBoxSortActivity
      // 
      resources.ApplyResources(pictureBoxSortActivity, "pictureBoxSortActivity");
      pictureBoxSortActivity.Image = Properties.Resources.ajax_loader;
      pictureBoxSortActivity.Name = "pictureBoxSortActivity";
      pictureBoxSortActivity.TabStop = false;
      toolTip1.SetToolTip(pictureBoxSortActivity, resources.GetString("pictureBoxSortActivity.ToolTip"));
      // 
      // labelExportPrompt
      // 
      resources.ApplyResources(labelExportPrompt, "labelExportPrompt");
      labelExportPrompt.Name = "labelExportPrompt";
      toolTip1.SetToolTip(labelExportPrompt, resources.GetString("labelExportPrompt.ToolTip"));
      // 
      // openFileDialogPst
      // 
      openFileDialogPst.DefaultExt = "pst";
      resources.ApplyResources(openFileDialogPst, "openFileDialogPst");
      openFileDialogPst.Multiselect = true;
      // 
      // openFileDialogExport
      // 
      openFileDialogExport.CheckFileExists = false;
      openFileDialogExport.DefaultExt = "fbe";
      openFileDialogExport.FileName = "openFileDialog1";
      resources.ApplyResources(openFileDialogExport, "openFileDialogExport");
      // 
      // FlashbackExportWizard
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(wizard);
      Name = "FlashbackExportWizard";
      toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
      FormClosing += FlashbackExportWizard2_FormClosing;
      wizard.ResumeLayout(false);
      introductionPage.ResumeLayout(false);
      introductionPage.PerformLayout();
      pageSelectStores.ResumeLayout(false);
      pageSelectStores.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(pictureBoxActivity)).EndInit();
      pageRetrieveProgress.ResumeLayout(false);
      pageRetrieveProgress.PerformLayout();
      pageExport.ResumeLayout(false);
      pageExport.PerformLayout();
      wizardPageUpload.ResumeLayout(false);
      wizardPageUpload.PerformLayout();
      finishPage.ResumeLayout(false);
      finishPage.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(pictureBoxSortActivity)).EndInit();
      ResumeLayout(false);

    }

    /// <summary>
    /// Owns the tooltip component. Dispose releases it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Wizard wizard;
    private IntroductionPage introductionPage;
    private WizardPage pageSelectStores;
    private FinishPage finishPage;
    private LinkLabel linkLabelLearnMore;
    private Button buttonAddPst;
    /// <summary>
    /// Top-level nodes carry a StoreDescription tag, and every node below them carries a
    /// FolderDescription tag. The check logic relies on this layout.
    /// </summary>
    private TreeView treeViewStores;
    private PictureBox pictureBoxActivity;
    private OpenFileDialog openFileDialogPst;
    private WizardPage pageRetrieveProgress;
    private Label labelRetrievedEmails;
    private Label labelRetrievedFolders;
    private ProgressBar progressBarRetrieveFolder;
    private Label labelCurrentFolder;
    private Button buttonChangeExportPath;
    private Label labelExportPath;
    private Label labelSortingEmails;
    private PictureBox pictureBoxSortActivity;
    private Label labelExportPrompt;
    private OpenFileDialog openFileDialogExport;
    private WizardPage pageExport;
    private ProgressBar progressBarExport;
    private Label labelExportPath2;
    private Label labelBrowsingStores;
    private Button buttonUpload;
    private System.Windows.Forms.ToolTip toolTip1;
    private Label label1;
    private Label labelDiscardedEmails;
    /// <summary>
    /// Its Next button is enabled only by a successful upload completion.
    /// </summary>
    private WizardPage wizardPageUpload;
    private Label labelUploadProgression;
    private ProgressBar progressBarUpload;

    #endregion

    /// <summary>
    /// Explicit implementation for the extractor, forwarding to the form's own Close.
    /// </summary>
    void IDisplayExport.Close() {
      Close();
    }

    /// <summary>
    /// Description binding for cehcked tree nodes.
    /// </summary>
    internal List<FolderDescription> SelectedFolderDescriptions {
      // Builds a new list on each call, in tree order, from the Tag of each checked folder node.
      get {
        return GetCheckedFolderNodes().Where(checkedFolderNode => checkedFolderNode.Tag is FolderDescription).Select(checkedFolderNode => checkedFolderNode.Tag as FolderDescription).ToList();
      }
    }

    #endregion
  }
}
