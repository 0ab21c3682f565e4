namespace RenmeRa.Engine.ContactMerging
{
	using System;

	using CoreUtil.Trace;

	using Redemption;

	using Thought.vCards;

	internal partial class ContactMerger
	{
		bool _disposed;

		#region Life cycle

		/// <summary>
		/// Merges a signature received by the mail analyzer.
		/// </summary>
		public ContactMerger(RDOContactItem contactItem, bool isNewContact, vCard vcard, string signatureSnippet, RDOMail mailItem)
			: this(contactItem, isNewContact, vcard, signatureSnippet, mailItem, false)
		{
		}

		/// <summary>
		/// With flashback set, the log events are of the Flashback kind. The contact and the mail
		/// stay owned by the caller.
		/// </summary>
		public ContactMerger(RDOContactItem contactItem, bool isNewContact, vCard vcard, string signatureSnippet, RDOMail mailItem, bool flashback)
		{
			// Created first: the ContactDeleted setter locks on it.
			_deletedFlagSyncObject = new object();

			_contactItem = contactItem;
			_mailItem = mailItem;
			_vcard = vcard;
			_signatureSnippet = signatureSnippet;
			_flashback = flashback;
			IsNewContact = isNewContact;
			IsEditedContact = false;

			// A change made to the mail elsewhere while merging is saved at once.
			if (_mailItem != null)
			{
				_mailItem.OnModified += MailItemOnOnModified;
			}
		}

		/// <summary>
		/// Detaches the mail handler on both paths and drops the references when disposing. Runs
		/// once.
		/// </summary>
		void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;

			try
			{
				if (_mailItem != null)
				{
					_mailItem.OnModified -= MailItemOnOnModified;
				}
			}
			catch (Exception exception)
			{
				TraceUtil.TraceWarning("Cannot detach the mail item handler: {0}", exception.Message);
			}

			if (disposing)
			{
				_mailItem = null;
				_contactItem = null;
				_cynevanMergeProperties = null;
			}
		}

		#endregion
	}
}
