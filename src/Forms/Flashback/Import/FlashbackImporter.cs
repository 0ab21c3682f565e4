using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using RenmeRa.Annotations;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.Engine.ContactMerging;
using RenmeRa.Extensions;
using RenmeRa.Forms.Flashback.Messages;
using Redemption;
using Thought.vCards;

namespace RenmeRa.Forms.Flashback.Import
{
	/// <summary>
	/// Reads a Flashback result file and merges each signature it holds into the address book, in
	/// flashback mode, on a background thread. Progress goes to an IDisplayImport.
	/// </summary>
	/// <remarks>
	/// The result file mirrors the export: gzip of UTF-8 text, one record per analysed mail, each
	/// made of a "StoreId: " line, a "MailId: " line, an optional one-line "Snippet: " line (its line breaks written as \n), the
	/// signature as vCard text (BEGIN:VCARD to END:VCARD; absent when no signature was found), and
	/// the separator line. Any other line is ignored.
	/// </remarks>
	public class FlashbackImporter : TalsatoObject, INotifyPropertyChanged
	{
		/// <summary>
		/// The line that ends every record, the same as in the export file.
		/// </summary>
		public const string RecordSeparator = "CaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadex";

		private readonly IDisplayImport _display;
		private readonly List<FlashbackResult> _results = new List<FlashbackResult>();
		private string _addressBookPath;
		private Thread _currentThread;
		private volatile bool _cancelled;

		/// <summary>
		/// One analysed mail of the result file.
		/// </summary>
		private class FlashbackResult
		{
			public string StoreId;
			public string MailId;
			public string SignatureSnippet;
			public string VCardText;
		}

		public FlashbackImporter(IDisplayImport display)
		{
			_display = display;
		}

		#region Counters

		private bool _workComplete;
		/// <summary>
		/// True once every record was imported; raised from the worker thread.
		/// </summary>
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

		/// <summary>
		/// Records read by the last Load.
		/// </summary>
		public int CountItems { get { return _results.Count; } }

		/// <summary>
		/// Records handled so far, with or without a signature.
		/// </summary>
		public int ProcessedItems { get; private set; }

		public int CountNewContacts { get; private set; }

		public int CountEditedContacts { get; private set; }

		public int CountAmbiguities { get; private set; }

		public bool Cancelled { get { return _cancelled; } }

		#endregion

		#region Load, Import, Cancel

		/// <summary>
		/// Reads the result file. The contacts go to the given address book folder path (the
		/// target contact folder when empty). An unreadable or empty file gives no record and
		/// warns the user.
		/// </summary>
		public void Load(string filePath, string addressBookPath)
		{
			int indentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Loading Flashback result file {0}", filePath);
				TraceUtil.Indent();

				_results.Clear();
				ProcessedItems = 0;
				CountNewContacts = 0;
				CountEditedContacts = 0;
				CountAmbiguities = 0;
				_cancelled = false;
				WorkComplete = false;
				_addressBookPath = string.IsNullOrEmpty(addressBookPath) ? null : addressBookPath;

				try
				{
					using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
					using (var gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
					using (var reader = new StreamReader(gzipStream, Encoding.UTF8, true))
					{
						_results.AddRange(Parse(reader));
					}
				}
				catch (Exception exception)
				{
					TraceUtil.TraceWarning("Cannot read the Flashback result file: {0}", exception.Message);
					Addin.LogActivityException(exception);
				}

				TraceUtil.TraceInformation("Read {0} records", _results.Count);
				if (_results.Count == 0)
				{
					using (var warning = new FlashbackEmptyResultFileWarning())
					{
						warning.ShowDialog();
					}
				}
			}
			finally
			{
				TraceUtil.IndentLevel = indentLevel;
			}
		}

		/// <summary>
		/// Splits the text into records at the separator line. A record without a MailId is
		/// dropped.
		/// </summary>
		private static IEnumerable<FlashbackResult> Parse(TextReader reader)
		{
			var record = new FlashbackResult();
			StringBuilder vcardText = null;
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string trimmed = line.Trim();
				if (trimmed == RecordSeparator)
				{
					if (!string.IsNullOrEmpty(record.MailId))
						yield return record;
					record = new FlashbackResult();
					vcardText = null;
				}
				else if (vcardText != null)
				{
					vcardText.Append(line).Append("\r\n");
					if (trimmed.Equals("END:VCARD", StringComparison.OrdinalIgnoreCase))
					{
						record.VCardText = vcardText.ToString();
						vcardText = null;
					}
				}
				else if (trimmed.Equals("BEGIN:VCARD", StringComparison.OrdinalIgnoreCase))
				{
					vcardText = new StringBuilder().Append(trimmed).Append("\r\n");
				}
				else if (line.StartsWith("StoreId:", StringComparison.Ordinal))
				{
					record.StoreId = line.Substring("StoreId:".Length).Trim();
				}
				else if (line.StartsWith("MailId:", StringComparison.Ordinal))
				{
					record.MailId = line.Substring("MailId:".Length).Trim();
				}
				else if (line.StartsWith("Snippet:", StringComparison.Ordinal))
				{
					record.SignatureSnippet = line.Substring("Snippet:".Length).Trim().Replace(@"\n", "\n");
				}
			}
			// A last record may miss its separator.
			if (!string.IsNullOrEmpty(record.MailId))
				yield return record;
		}

		/// <summary>
		/// Starts the import of the loaded records on a background thread.
		/// </summary>
		public void Import()
		{
			_cancelled = false;
			_currentThread = new Thread(RunImportThread) { Name = "Flashback Import Thread", IsBackground = true };
			_currentThread.Start();
		}

		/// <summary>
		/// Asks the import to stop after the record being merged.
		/// </summary>
		public void Cancel()
		{
			if (_currentThread != null && _currentThread.IsAlive)
			{
				TraceUtil.TraceInformation("Cancelling the Flashback import");
				_cancelled = true;
			}
		}

		private void RunImportThread()
		{
			int indentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Importing {0} Flashback results", _results.Count);
				TraceUtil.Indent();

				Display(display => display.BeginImportDisplay(_results.Count));
				try
				{
					using (SessionComWrapper session = SessionComWrapper.GetLoggedInstance("Flashback Importer", Addin.SessionWrapper))
					{
						if (session == null)
							throw new InvalidOperationException("Cannot log an RDO session for the Flashback import");

						foreach (FlashbackResult result in _results)
						{
							if (_cancelled)
							{
								TraceUtil.TraceInformation("User cancellation after {0} records", ProcessedItems);
								break;
							}
							try
							{
								ImportResult(session.Session, result);
							}
							catch (Exception exception)
							{
								TraceUtil.TraceWarning("Skip Flashback result of mail {0}: {1}", result.MailId, exception.Message);
								Addin.LogActivityException(exception);
							}
							ProcessedItems++;
							int processed = ProcessedItems;
							Display(display => display.ReportProgressImport(processed));
						}
					}
				}
				finally
				{
					// Also after a cancellation, so that the display restarts what it stopped.
					Display(display => display.EndImportDisplay());
				}
				WorkComplete = !_cancelled;
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
				Display(display => display.CloseDisplay());
			}
			finally
			{
				TraceUtil.IndentLevel = indentLevel;
			}
		}

		/// <summary>
		/// Merges one signature into the address book as the mail analyzer does, in flashback
		/// mode, and marks the mail analysed.
		/// </summary>
		private void ImportResult(RDOSession session, FlashbackResult result)
		{
			using (var mailItemWrapper = new ComWrapper<RDOMail>(new RdoMailPersistentReference(result.MailId, result.StoreId).GetMailItem(session)))
			{
				var mailItem = mailItemWrapper.ComObject;
				if (mailItem == null)
				{
					TraceUtil.TraceInformation("Mail {0} is no longer there, skip", result.MailId);
					return;
				}

				if (string.IsNullOrEmpty(result.VCardText))
				{
					mailItem.SetAnalysisResultIsEmpty();
					mailItem.MarkAnalyzedByNorviRio();
					return;
				}

				vCard vcard;
				using (var reader = new StringReader(result.VCardText))
				{
					vcard = new vCard(reader);
				}
				if (!vcard.HasEmailAddress())
				{
					vcard.EmailAddresses.Add(new vCardEmailAddress(mailItem.GetRealSenderSmtpEmailAddress()));
				}

				using (var contactRetriever = new ContactRetriever(session, vcard, mailItem, _addressBookPath))
				{
					if (contactRetriever.Retrieve())
					{
						if (contactRetriever.HasAmbiguity)
						{
							Addin.EventLogger.AddAmbiguity(vcard, result.SignatureSnippet, session, contactRetriever.AmbiguousContactReferences, contactRetriever.SourceMailReference, true);
							CountAmbiguities++;
						}
						else if (contactRetriever.HasContact)
						{
							using (var contactItemWrapper = new ComWrapper<RDOContactItem>(contactRetriever.ContactReference.GetContactItem(session)))
							{
								var contactItem = contactItemWrapper.ComObject;
								if (contactItem != null)
								{
									// Merge deletes a new contact the vCard cannot fill; it is
									// then not counted.
									bool keepsNewContact = contactRetriever.IsNewContact && vcard.HasEnoughInformationToCreateContact(mailItem);
									using (var contactMerger = new ContactMerger(contactItem, contactRetriever.IsNewContact, vcard, result.SignatureSnippet, mailItem, true))
									{
										contactMerger.Merge();
										if (keepsNewContact)
											CountNewContacts++;
										else if (contactMerger.IsEditedContact)
											CountEditedContacts++;
									}
								}
							}
						}
					}
				}
				mailItem.MarkAnalyzedByNorviRio();
			}
		}

		/// <summary>
		/// Calls the display, which may already be closed; a failure is only traced.
		/// </summary>
		private void Display(Action<IDisplayImport> call)
		{
			if (_display == null)
				return;
			try
			{
				call(_display);
			}
			catch (Exception exception)
			{
				TraceUtil.TraceWarning("Flashback import display not updated: {0}", exception.Message);
			}
		}

		#endregion

		#region Property change

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
