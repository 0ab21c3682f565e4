/*
 * Scans the chosen mail folders on a background thread and keeps references to messages whose
 * sender and recipients have SMTP addresses. It then sorts those references and writes the
 * messages into a gzip-compressed UTF-8 text file. Setting FolderDescriptions starts the scan,
 * while Sort and Export each start their own thread afterward. All three workers share the
 * reference list behind _mailReferencesLock and the single _currentThread field that Cancel
 * aborts. Progress goes to the display interfaces and flag changes raise PropertyChanged. Each
 * worker restores the trace indent level when it exits, and worker failures are traced, logged and
 * shown in an error dialog before the display is closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Threading;
using RenmeRa.AddinHelperObjects;
using RenmeRa.Annotations;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.Extensions;
using RenmeRa.Flashback;
using RenmeRa.Forms.Flashback.Messages;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;

namespace RenmeRa.Forms.Flashback.Export
{
	class EmailExtractor : TalsatoObject, INotifyPropertyChanged, ITraceSourceProvider
	{
		/// <summary>
		/// A set, so a folder given twice is scanned once; the FolderDescriptions setter compares
		/// new input against it with SetEquals.
		/// </summary>
		readonly HashSet<FolderDescription> _folderDescriptions = new HashSet<FolderDescription>();
		private readonly IRetrieveEmailsDisplay _display;
		private readonly ITraceSourceProvider _traceProvider;
		/// <summary>
		/// Filled by the scan thread, reordered by the sort thread and read by the export thread;
		/// adds, clears and the sort take _mailReferencesLock.
		/// </summary>
		private readonly List<ExportMailReference> _mailReferences = new List<ExportMailReference>();
		private readonly object _mailReferencesLock = new object();

		public EmailExtractor(IRetrieveEmailsDisplay display, ITraceSourceProvider traceSourceProvider )
		{
			_display = display;
			_currentThread = null;
			_traceProvider = traceSourceProvider;
		}

		private bool _workComplete;
		public bool WorkComplete
		{
			get { return _workComplete; }
			private set
			{
				if (value == _workComplete) return;
				_workComplete = value;
				OnPropertyChanged("WorkComplete");
			}
		}

		private int _processedItems;
		private int _countIgnoredItemsBecauseOfSmtpAddress;
		private int _maxDiscardRate;

		/// <summary>
		/// Only ever rises, because the setter drops any lower value, so it reports the highest
		/// rate seen after any folder. The scan resets the backing field to 0 directly at its
		/// start.
		/// </summary>
		public int DiscardedMessagesPercentage
		{
			get { return _maxDiscardRate; }
			private set
			{
				if (value > _maxDiscardRate)
					_maxDiscardRate = value;
			}
		}

		private bool _sorted;

		public bool IsSorted
		{
			get { return _sorted; }
			private set
			{
				if (value == _sorted) return;
				_sorted = value;
				OnPropertyChanged("IsSorted");
			}
		}

		public IEnumerable<FolderDescription> FolderDescriptions
		{
			get
			{
				return _folderDescriptions;
			}
			set
			{
				// An equal set of folders keeps the current references and starts no new scan.
				if (_folderDescriptions.SetEquals(value))
					return;
				// A scan that is still running is stopped before the folders and references change.
				if (_currentThread != null && _currentThread.IsAlive && _currentThread.Name == "RetrieveEmails")
				{
					// Only a thread named as the scan thread is aborted here, so a running sort or
					// export is left alone. Join waits for the abort handler to finish before the
					// list is cleared.
					_currentThread.Abort();
					_currentThread.Join();
				}
				_folderDescriptions.Clear();
				foreach (FolderDescription folderDescription in value)
					_folderDescriptions.Add(folderDescription);
				lock (_mailReferencesLock)
					_mailReferences.Clear();
				OnPropertyChanged("FolderDescriptions");
				// Every accepted change starts a fresh scan, so assigning folders is what triggers
				// retrieval.
				RetrieveEmails();
			}
		}

		public bool Cancelled { get; private set; }

		private string _exportFilePath;

		public string ExportFilePath
		{
			get { return _exportFilePath; }
			set
			{
				if (value == _exportFilePath) return;
				_exportFilePath = value;
				OnPropertyChanged("ExportFilePath");
			}
		}

		private bool _exported;

		public bool IsExported
		{
			get { return _exported; }
			set
			{
				if (value == _exported) return;
				_exported = value;
				OnPropertyChanged("IsExported");
			}
		}

		public long ExportFileSize { get; private set; }
		public int CountExportedMails { get; private set; }

		private Thread _currentThread;

		/// <summary>
		/// Aborts whichever worker was started last, whether scan, sort or export; each one catches
		/// ThreadAbortException and sets Cancelled.
		/// </summary>
		public void Cancel()
		{
			if (_currentThread == null)
				return;
			TraceInformation("Cancelling thread {0}", _currentThread.Name);
			_currentThread.Abort();
		}

		private void RetrieveEmails()
		{
			// A background thread, so an unfinished scan does not keep the process alive on exit.
			_currentThread = new Thread(RunThreadRetrieveEmails) { Name = "RetrieveEmails", IsBackground = true };
			_currentThread.Start();
		}

		private void RunThreadRetrieveEmails()
		{
			int initialIndentLevel = IndentLevel;
			try
			{
				TraceInformation("Starting Flashback mail retriever in background");
				Indent();

				// These flags are reset on the worker thread, so their PropertyChanged events are
				// raised on this thread, not the caller's.
				Cancelled = false;
				WorkComplete = false;
				IsSorted = false;

				int indexFolderDescription = 0;
				_processedItems = 0;
				_countIgnoredItemsBecauseOfSmtpAddress = 0;
				_maxDiscardRate = 0;
				
				using (SessionComWrapper sessionWrapper = SessionComWrapper.GetLoggedInstance("Email Extractor", Addin.SessionWrapper))
				{
					// The estimate counts every item in every folder, including the non-mail items
					// the scan later skips, so it can exceed the number of processed mails.
					_display.OnBeforeRetrieveEmails(EstimateEmailsCount(sessionWrapper.Session));

					foreach (FolderDescription folderDescription in FolderDescriptions)
					{
						_display.OnBrowsingFolder(folderDescription.QualifiedName);
						try
						{
							RetrieveEmailsFromFolder(folderDescription, sessionWrapper.Session);
						}
						catch (Exception e)
						{
							// A failing folder is traced and the loop goes on with the next one,
							// still reporting progress for it below.
							TraceWarning("Cannot retrieve emails from folder {0}:{1}", folderDescription.StoreName, folderDescription.Name);
							TraceWarning(e);
						}
						lock( _mailReferencesLock )
						{
							// Counts accumulate across folders. For example, 3 rejections out of
							// 40 processed mails gives 3*100/40 = 7 with integer division.
							DiscardedMessagesPercentage = _processedItems == 0 ? 0 : _countIgnoredItemsBecauseOfSmtpAddress * 100 / _processedItems;
							_display.OnBrowsedFolder(++indexFolderDescription,_mailReferences.Count,_countIgnoredItemsBecauseOfSmtpAddress,DiscardedMessagesPercentage);
						}
					}
				}

				// Set after the last folder even when some folders failed.
				WorkComplete = true;

				if (_display != null)
					_display.OnAfterRetrieveEmails();
			}
			catch (ThreadAbortException)
			{
				TraceInformation("User cancellation!");
				Cancelled = true;
			}
			catch (Exception e)
			{
				// Always true here because e is non-null; the error dialog has already been shown
				// when the display closes.
				if (ReportWorkerError(e))
				{
					if( _display != null )
						_display.CloseDisplay();
				}
			}
			finally
			{
				IndentLevel = initialIndentLevel;
			}
		}

		public void Sort(IDisplayPrepareToExport display)
		{
			_currentThread = new Thread(RunSortThread) { Name = "Flashback Export Sort Thread", IsBackground = true };
			_currentThread.Start(display);
		}

		private void RunSortThread(object parameter)
		{
			int initialIndentLevel = IndentLevel;
			try
			{
				TraceInformation("Sorting retrieved emails");
				Indent();

				// Thread.Start passes the argument as object, so a null or different type only
				// skips the sorting display calls.
				var displayParameter = parameter as IDisplayPrepareToExport;
				if( displayParameter != null)
					displayParameter.DisplaySorting();
				lock (_mailReferencesLock)
					_mailReferences.Sort();
				IsSorted = true;
				if( displayParameter != null )
					displayParameter.HideSorting();
			}
			catch (ThreadAbortException)
			{
				TraceInformation("User cancellation!");
				Cancelled = true;
			}
			catch (Exception e)
			{
				if (ReportWorkerError(e))
				{
					if (_display != null)
						_display.CloseDisplay();
				}
			}
			finally
			{
				IndentLevel = initialIndentLevel;
			}
		}

		public void Export(IDisplayExport display)
		{
			_currentThread = new Thread(RunExportThread) { Name = "Flashback Export Thread", IsBackground = true };
			_currentThread.Start(display);
		}

		private void RunExportThread(object parameter)
		{
			int initialIndentLevel = IndentLevel;
			try
			{
				var displayParameter = parameter as IDisplayExport;
				CountExportedMails = 0;
				IsExported = false;
				if (displayParameter != null)
					displayParameter.OnBeforeDisplayExport(ExportFilePath, Math.Min(_mailReferences.Count, Settings.Default.FlashbackVolumeLimit));

				using (SessionComWrapper session = SessionComWrapper.GetLoggedInstance("Email Extractor File Exporter", Addin.SessionWrapper))
				{
					// Returning here leaves IsExported false and skips OnAfterDisplayExport, while
					// the finally block still restores the indent.
					if (string.IsNullOrEmpty(ExportFilePath))
					{
						TraceError("Cannot export flashback because ExportFilePath is null!");
						return;
					}
					// FileMode.Create overwrites an existing file. The writer, gzip stream and
					// file stream are disposed innermost first, which flushes the compressed data
					// before its size is read below.
					using (FileStream fs = new FileStream(ExportFilePath, FileMode.Create, FileAccess.Write))
					{
						using (var compressionStream = new GZipStream(fs, CompressionMode.Compress))
						{
							using (var sw = new StreamWriter(compressionStream, Encoding.UTF8))
							{
								foreach (ExportMailReference mailReference in _mailReferences)
								{
									// The counter rises before the mail is read, so it counts
									// attempts, including mails that later fail.
									if (displayParameter != null)
										displayParameter.OnProgressExport(++CountExportedMails);

									try
									{
										// Each record is built in memory first, so a mail that
										// throws midway writes nothing to the file.
										StringBuilder sb = new StringBuilder();
										using (MailComWrapper mailWrapper = new MailComWrapper(mailReference.GetMail(session.Session)))
										{
											sb.AppendFormat("StoreId: {0}", mailReference.StoreId).AppendLine();
											sb.AppendFormat("MailId: {0}", mailReference.EntryId).AppendLine();
											sb.AppendFormat("From: {0}", mailWrapper.SenderNameAndAddress).AppendLine();
											sb.AppendFormat("To: {0}", mailWrapper.To).AppendLine();
											// The "u" format writes the received time in the
											// universal sortable pattern.
											sb.AppendFormat("Date: {0:u}", mailReference.ReceivedDateTime).AppendLine();
											sb.AppendFormat("Subject: {0}", mailWrapper.Subject).AppendLine();
											sb.AppendLine(mailWrapper.HtmlBody);
										}
										// A fixed separator line ends each record.
										sb.AppendLine("CaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadex");
										sw.Write(sb.ToString());
										// With a limit of 500 and 800 references, the loop stops
										// after the 500th attempt and logs 300 mails as dropped.
										if (CountExportedMails == Settings.Default.FlashbackVolumeLimit)
										{
											TraceUtil.TraceInformation("Reached Flashback volume limit of {0} mails",
												Settings.Default.FlashbackVolumeLimit);
											AddinModule.CurrentInstance.LogActivity(LogActivityType.Flashback,
												"Dropping {0} mails after the volume limit", _mailReferences.Count - Settings.Default.FlashbackVolumeLimit);
											break;
										}
									}
									catch (Exception ex)
									{
										// One bad mail is traced and skipped without ending the
										// export.
										TraceWarning("Skip mail dump because of exception: {0}", ex);
									}
								}
							}
						}
					}
				}
				// Read after every stream is closed, so the size is that of the finished
				// compressed file.
				FileInfo fileInfo = new FileInfo(ExportFilePath);
				ExportFileSize = fileInfo.Length;
				IsExported = true;
				if (displayParameter != null)
					displayParameter.OnAfterDisplayExport(CountExportedMails);

			}
			catch (ThreadAbortException)
			{
				TraceInformation("User cancellation!");
				IsExported = false;
				Cancelled = true;
			}
			catch (Exception e)
			{
				if (ReportWorkerError(e))
				{
					if (_display != null)
						_display.CloseDisplay();
				}
			}
			finally
			{
				IndentLevel = initialIndentLevel;
			}
		}

		/// <summary>
		/// Folders whose folder or item collection resolves to null add nothing to the estimate.
		/// </summary>
		private int EstimateEmailsCount(RDOSession session)
		{
			int result = 0;
			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (FolderDescription folderDescription in FolderDescriptions)
			{
				using (var folderWrapper = folderDescription.GetFolderWrapper(session))
				{
					var folder = folderWrapper.Folder;
					if (folder != null)
					{
						using (var folderItemsWrapper = new ComWrapper<RDOItems>(folder.Items))
						{
							if (folderItemsWrapper.ComObject != null)
								result += folderItemsWrapper.ComObject.Count;
						}
					}
				}
			}
			return result;
		}

		private void RetrieveEmailsFromFolder(FolderDescription folderDescription, RDOSession session)
		{
			// The indent is restored in finally because the early returns below would otherwise
			// leave it raised.
			int initialIndentLevel = IndentLevel;
			try
			{
				if (folderDescription == null)
					return;
				TraceUtil.TraceInformation("Retrieving mails from {0}", folderDescription.QualifiedName);
				IndentLevel++;

				using (var folderWrapper = folderDescription.GetFolderWrapper(session))
				{
					var folder = folderWrapper.Folder;
					if (folder == null) return;
					int count = 0;
					using (var folderItemsWrapper = new ComWrapper<RDOItems>(folder.Items))
					{
						var folderItems = folderItemsWrapper.ComObject;
						if (folderItems == null) return;
						// The item collection is indexed from 1, so i runs from 1 through Count
						// inclusive.
						for (int i = 1; i <= folderItems.Count; i++)
						{
							using (MailComWrapper itemWrapper = new MailComWrapper(folderItems[i]))
							{
								// Non-mail items are skipped before the progress call, so
								// _processedItems counts only mail items.
								if( ! itemWrapper.IsMail )
									continue;
								RDOMail mail = itemWrapper.Mail;
								if (mail != null)
								{
									string mailId = mail.EntryID;
									string storeId = mail.GetStoreId();
									var creationTime = mail.CreationTime;
									var senderAddress = mail.GetRealSenderSmtpEmailAddress();
									var recipientAddresses = mail.GetRecipientSmtpEmailAddresses();
									string subject = mail.Subject;
									// The checks run in order and the first match rejects the
									// mail. Every rejection adds to the same ignored counter used
									// for the discard percentage.
									if (string.IsNullOrEmpty(senderAddress))
									{
										TraceUtil.TraceInformation("Reject email without sender address");
										TraceUtil.TraceInformation("  Subject: {0}", subject);
										TraceUtil.TraceInformation("  Received on: {0}", creationTime);
										_countIgnoredItemsBecauseOfSmtpAddress++;
									}
									else if (!senderAddress.IsEmailAddress())
									{
										TraceUtil.TraceInformation("Reject email with non SMTP sender address: '{0}'", senderAddress);
										TraceUtil.TraceInformation("  Subject: {0}", subject);
										TraceUtil.TraceInformation("  Received on: {0}", creationTime);
										_countIgnoredItemsBecauseOfSmtpAddress++;
									}
									else if (recipientAddresses.Count == 0)
									{
										TraceUtil.TraceInformation("Reject email without recipient");
										TraceUtil.TraceInformation("  Subject: {0}", subject);
										TraceUtil.TraceInformation("  Received on: {0}", creationTime);
										_countIgnoredItemsBecauseOfSmtpAddress++;
									}
									else if (recipientAddresses.All(recipientAddress => !recipientAddress.IsEmailAddress()))
									{
										TraceUtil.TraceInformation("Reject email with non SMTP recipient address: '{0}'",
											string.Join(", ", recipientAddresses));
										TraceUtil.TraceInformation("  Subject: {0}", subject);
										TraceUtil.TraceInformation("  Received on: {0}", creationTime);
										_countIgnoredItemsBecauseOfSmtpAddress++;
									}
									else
									{
										// Locked because the export and sort threads use the same
										// list.
										lock (_mailReferencesLock)
											_mailReferences.Add(new ExportMailReference(mailId, storeId, creationTime));
										count++;
									}
								}

								// Mail items whose Mail object is null still count as processed
								// but add no reference.
								_display.OnProcessedItems(++_processedItems);
							}
						}
					}
					TraceUtil.TraceInformation("Retrieved {0} mails", count);
				}

			}
			catch (Exception e)
			{
				TraceUtil.TraceError(e);
			}
			finally
			{
				IndentLevel = initialIndentLevel;
			}
		}

		/// <summary>
		/// Returns true only when the worker reported an error, after tracing and logging it,
		/// reporting the log and showing the modal error dialog; callers then close their display.
		/// </summary>
		public bool ReportWorkerError(RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
		{
			if (runWorkerCompletedEventArgs.Error != null)
			{
				TraceError(runWorkerCompletedEventArgs.Error);
				Addin.LogActivityException(runWorkerCompletedEventArgs.Error);
				Addin.ReportLogToCaltadex();
				using (var errorForm = new FlashbackExportError())
				{
					errorForm.ShowDialog();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same handling as the overload above, applied to an exception caught directly by a worker
		/// thread.
		/// </summary>
		public bool ReportWorkerError(Exception error)
		{
			if (error != null)
			{
				TraceError(error);
				Addin.LogActivityException(error);
				Addin.ReportLogToCaltadex();
				using (var errorForm = new FlashbackExportError())
				{
					errorForm.ShowDialog();
				}
				return true;
			}
			return false;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The handler is copied to a local first, so a subscriber removed between the check
			// and the call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}


		/// <summary>
		/// Tracing is forwarded to the provider given to the constructor. Without a provider the
		/// level reads 0 and every trace call does nothing.
		/// </summary>
		public int IndentLevel
		{
			get
			{
				if (_traceProvider == null) return 0;
				return _traceProvider.IndentLevel;
			}
			set
			{
				if (_traceProvider != null)
					_traceProvider.IndentLevel = value;
			}
		}

		public void Indent()
		{
			if (_traceProvider != null)
				_traceProvider.Indent();
		}

		public void TraceInformation(string format, params object[] args)
		{
			if (_traceProvider != null)
				_traceProvider.TraceInformation(format, args);
		}

		public void TraceWarning(string format, params object[] args)
		{
			if (_traceProvider != null)
				_traceProvider.TraceWarning(format, args);
		}

		public void TraceWarning(Exception ex)
		{
			if (_traceProvider != null)
				_traceProvider.TraceWarning(ex);
		}

		public void TraceError(string format, params object[] args)
		{
			if (_traceProvider != null)
				_traceProvider.TraceError(format, args);
		}

		public void TraceError(Exception ex)
		{
			if (_traceProvider != null)
				_traceProvider.TraceError(ex);
		}
	}
}
