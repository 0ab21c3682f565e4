using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RenmeRa.Annotations;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.Properties;
using RenmeRa.WCF;

namespace RenmeRa.Forms.Flashback.Import
{
	public partial class FlashbackImportWizard : ParentForm, INotifyPropertyChanged, IDisplayImport
	{
		#region Instance variables
		private readonly FlashbackImporter _flashbackImporter;

		private string _flashbackFile;
		private string _addressBook;
		private bool _analyzerWasRunning;
		#endregion

		#region Constructors
		public FlashbackImportWizard()
			: base()
		{
			// The trace indent level is saved here and restored in the finally block, so a failure
			// while building the form cannot leave later trace output nested too deep.
			int indentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Building Flashback Import Wizard");
				TraceUtil.Indent();

				InitializeComponent();

				textBoxFile.DataBindings.Add(new Binding("Text", this, "FlashbackFile", true, DataSourceUpdateMode.OnPropertyChanged) { ControlUpdateMode = ControlUpdateMode.OnPropertyChanged });
				textBoxAddressBook.DataBindings.Add(new Binding("Text", this, "AddressBook", true, DataSourceUpdateMode.OnPropertyChanged) { ControlUpdateMode = ControlUpdateMode.OnPropertyChanged });
				// This subscription must come before the FlashbackFile assignment below, because
				// that assignment is what first sets whether Next is enabled on the file page.
				PropertyChanged += OnPropertyChanged;

				// Get the initial import directory. This is the Windows "Downloads" folder as document management is discouraged in Win8
				string downloadFolder;
				// This fills downloadFolder with the user's Downloads path, which is used both for
				// the default file and as the starting folder of the browse dialog.
				// Without shell32 (Mono), the Downloads folder of the user's profile.
				try { SHGetKnownFolderPath(KnownFolder.Downloads, 0, IntPtr.Zero, out downloadFolder); }
				catch (DllNotFoundException) { downloadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"); }
				InitialImportDirectory = downloadFolder;

				FlashbackFile = Path.Combine(downloadFolder, "flashbackResult.fbz");
				if (!File.Exists(FlashbackFile))
				{
					// Expected case if user did not manually do a Flashback export
					TraceUtil.TraceWarning("Default Flashback import file does not exist: {0}", FlashbackFile);
					// An empty path keeps Next disabled on the file page until the user browses to
					// an existing file.
					FlashbackFile = string.Empty;
				}
				AddressBook = Settings.Default.TargetContactFolderPath;

				// The importer is given this form as its IDisplayImport, so the progress callbacks
				// below may arrive from another thread.
				_flashbackImporter = new FlashbackImporter(this);
				_flashbackImporter.PropertyChanged += FlashbackImporterOnPropertyChanged;
			}
			finally
			{
				TraceUtil.IndentLevel = indentLevel;
			}
		}

		#region Exposed shell API to get 'Downloads' folder
		public static class KnownFolder
		{
			/// <summary>
			/// Gets the Guid for the Downloads known folder.
			/// </summary>
			public static readonly Guid Downloads =
				new Guid("374DE290-123F-4565-9164-39C4925E467B");
		}
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
			uint dwFlags, IntPtr hToken, out string pszPath);
		#endregion
		#endregion

		#region Binding properties
		public string FlashbackFile
		{
			get { return _flashbackFile; }
			set
			{
				// Assigning the same value raises no change event, which stops the two-way text
				// box binding from echoing updates back and forth.
				if (value != _flashbackFile)
				{
					_flashbackFile = value;
					OnPropertyChanged("FlashbackFile");
				}
			}
		}

		public string InitialImportDirectory { get; private set; }

		public string AddressBook
		{
			get { return _addressBook; }
			set
			{
				if (value != _addressBook)
				{
					_addressBook = value;
					OnPropertyChanged("AddressBook");
				}
			}
		}

		/// <summary>
		/// Not really a binding, but getting error listings via data binding as binding functions as an observer.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="propertyChangedEventArgs"></param>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName == "FlashbackFile")
			{
				// Next is allowed only when the path is non-empty and the file exists at the
				// moment of the change. A file deleted afterwards is not noticed here.
				pageSelectFile.AllowMoveNext = (!string.IsNullOrEmpty(FlashbackFile)) && File.Exists(FlashbackFile);
			}
		}
		#endregion

		#region Click events for buttons: Browse and Target address book change
		/// <summary>
		/// Handles the Click event of the buttonBrowse control to browse for a new source folder.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ButtonBrowse_Click(object sender, EventArgs e)
		{
			// Default directory and filename, allowing Winows dialog to remember all other prior user set arguments
			openFileDialogFlashback.InitialDirectory = InitialImportDirectory;
			// With no file chosen yet, the default file name is suggested inside the current
			// starting folder.
			openFileDialogFlashback.FileName = string.IsNullOrEmpty(FlashbackFile) 
				? Path.Combine(InitialImportDirectory, "FlashbackResult.fbz") 
				: FlashbackFile;

			if (openFileDialogFlashback.ShowDialog() == DialogResult.OK)
			{
				FlashbackFile = openFileDialogFlashback.FileName;

				// If the user actually makes a move from downloads, we may be importing more than one flashback eventually.
				InitialImportDirectory = Path.GetDirectoryName(FlashbackFile);
			}
		}

		/// <summary>
		/// Handles the Click event of the buttonChange control, user changing target store.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void ButtonChange_Click(object sender, EventArgs e)
		{
			string selected;
			// AddressBook changes only when the user confirms a folder.
			if (Addin.SelectTargetContactFolder(out selected))
			{
				AddressBook = selected;
			}
		}
		#endregion

		#region Process
		private void FlashbackImporterOnPropertyChanged(object sender,
			PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName == "WorkComplete")
			{
				PageMergeProgression_UpdateNextNutton();
			}
		}
		private void PageMergeProgression_UpdateNextNutton()
		{
			// The importer may raise WorkComplete from a worker thread, so the call is queued onto
			// the UI thread without blocking the caller.
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(PageMergeProgression_UpdateNextNutton));
				return;
			}
			pageMergeProgression.AllowMoveNext = _flashbackImporter.WorkComplete;
		}

		private void PageMergeProgression_BeforeDisplay(object sender, EventArgs e)
		{
			// Next stays disabled until the importer reports WorkComplete. Load runs before the
			// page is shown and Import runs after it, so the progress page is visible while the
			// import runs.
			pageMergeProgression.AllowMoveNext = _flashbackImporter.WorkComplete;

			_flashbackImporter.Load(FlashbackFile, AddressBook);
		}

		private void PageMergeProgression_AfterDisplay(object sender, EventArgs e)
		{
			_flashbackImporter.Import();
		}

		private void PageMergeProgression_BeforeMoveBack(object sender, CancelEventArgs e)
		{
			// Going back from the progress page cancels the import that is running.
			_flashbackImporter.Cancel();
		}

		/// <summary>
		/// Handles the BeforeDisplay event of the pageFinish control, updated stats for finished page.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void PageFinish_BeforeDisplay(object sender, EventArgs e)
		{
			// When no contacts were added or edited, the page shows the processed item count
			// instead. For example, 0 new and 0 edited gives the "nothing new" text.
			finishPage.FinishText =
				_flashbackImporter.CountNewContacts + _flashbackImporter.CountEditedContacts == 0 
				? string.Format(Resources.FLASHBACK_IMPORT_NOTHING_NEW_FMT, _flashbackImporter.ProcessedItems) 
				: string.Format(Resources.FLASHBACK_IMPORT_COMPLETE_STATS_FMT, _flashbackImporter.CountNewContacts, _flashbackImporter.CountEditedContacts);
			// Cancel is turned off on the finish page because the import has already ended by
			// then.
			finishPage.AllowCancel = false;
		}

		/// <summary>
		/// Handles the Click event of the pictureBoxTwitter control.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void PictureBoxTwitter_Click(object sender, EventArgs e)
		{
			string text = string.Format(Resources.FLASHBACK_IMPORT_TWITTER_FMT, _flashbackImporter.CountEditedContacts + _flashbackImporter.CountNewContacts );
			Process.Start("http://twitter.com/intent/tweet?text=" + text.UrlEncode() + "&url=" + Resources.FLASHBACK_IMPORT_URL.UrlEncode());
		}

		/// <summary>
		/// Handles the Click event of the pictureBoxFacebook control.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void PictureBoxFacebook_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.facebook.com/share.php?u=" + Resources.FLASHBACK_IMPORT_URL.UrlEncode());
		}

		/// <summary>
		/// Handles the Click event of the pictureBoxGoogle control.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void PictureBoxGoogle_Click(object sender, EventArgs e)
		{
			Process.Start("https://plus.google.com/share?url=" + Resources.FLASHBACK_IMPORT_URL.UrlEncode());
		}

		/// <summary>
		/// Handles the Click event of the pictureBoxLinkedIn control.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void PictureBoxLinkedIn_Click(object sender, EventArgs e)
		{
			string text = string.Format(Resources.FLASHBACK_IMPORT_TWITTER_FMT, _flashbackImporter.CountEditedContacts + _flashbackImporter.CountNewContacts);
			// The placeholders are not in argument order. The url is {2}, the title is {1} and the
			// summary is {0}.
			string url = string.Format("http://www.linkedin.com/shareArticle?mini=true&url={2}&title={1}&summary={0}",
				text.UrlEncode(), Resources.FLASHBACK_IMPORT_LINKEDIN.UrlEncode(),
				Resources.FLASHBACK_IMPORT_URL.UrlEncode());
			Process.Start(url);
		}
		#endregion

		#region Property change event for observers like data binding.
		/// <summary>
		/// Boiler plate, notify property changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Boiler plate notify property changed subscriber.
		/// </summary>
		/// <param name="propertyName"></param>
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region IDisplayImport interface

		public void CloseDisplay()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(CloseDisplay));
				return;
			}
			Close();
		}

		public void BeginImportDisplay(int count)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(() => BeginImportDisplay(count)));
				return;
			}

			Addin.LogActivity(LogActivityType.Flashback, "Starting Flashback Import");

			// Stop analyzer because we don't really want to see all these updates in the panel,
			// if it is running it will restart when done.
			_analyzerWasRunning = Addin.MailAnalyzer.IsRunning;
			Addin.MailAnalyzer.Stop();

			// The introduction text stays empty until the first progress report arrives.
			pageMergeProgression.IntroductionText = string.Empty;
			progressBar.Minimum = 0;
			// The bar's range is 0..count, and every reported value must fall inside it. With
			// count 40, a report of 41 would make the Value assignment throw.
			progressBar.Maximum = count;
			progressBar.Value = 0;
			// Update repaints the bar immediately rather than waiting for the message loop.
			progressBar.Update();
		}

		public void ReportProgressImport(int processedCount)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(() => ReportProgressImport(processedCount)));
				return;
			}

			pageMergeProgression.IntroductionText = string.Format(Resources.FLASHBACK_IMPORT_FMT, processedCount, progressBar.Maximum);
			progressBar.Value = processedCount;
			progressBar.Update();
		}

		public void EndImportDisplay()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(EndImportDisplay));
				return;
			}

			// Updates side panel with new and updated contacts
			Addin.UpdateEventsInCynevanPanel();
			Addin.LogActivity(LogActivityType.Flashback, "Successful Flashback Import with {0} created contacts and {1} updated contacs", _flashbackImporter.CountNewContacts, _flashbackImporter.CountEditedContacts);
			// An analyzer that was stopped before the import began stays stopped.
			if (_analyzerWasRunning)
				Addin.MailAnalyzer.Start(false);
		}
		#endregion

		#region Close Window events
		/// <summary>
		/// Handles all Wizard Cancel events and Close Button events.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void Wizard_Cancel(object sender, EventArgs e)
		{
			// The importer is cancelled before the form closes, and the page name is logged to
			// show where the user left.
			_flashbackImporter.Cancel();
			Addin.LogActivity(LogActivityType.Flashback, "Flashback Import wizard cancelled by user on page '{0}'", wizard.SelectedPage.Name);
			Close();
		}
		#endregion
	}
}
