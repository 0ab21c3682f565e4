/*
 * Records a contact-merge ambiguity: one vCard, the contact items it could match and the mail it
 * came from, kept in a serializable form. Instead of live COM objects it stores the vCard as
 * source text, a timestamp and persistent references to the mail and contacts. Live items are
 * fetched again through an RDOSession passed to each getter. Most members catch exceptions, log
 * them, and return null, an empty string or whatever they had collected so far instead of
 * throwing.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.ContactMerging;
using RenmeRa.Extensions;
using Redemption;
using Thought.vCards;

#endregion

namespace RenmeRa.Engine.EventLog
{
	[Serializable]
	internal class Ambiguity : TalsatoObject
	{
		/// <summary>
		/// Vcard is serialized as string instead of an object because stack overflow was a problem otherwise.
		/// </summary>
		readonly string _vcardSource;

		/// <summary>
		/// Local time when the instance was built, not the time of the mail.
		/// </summary>
		readonly DateTime _timeStamp;
		readonly RdoMailPersistentReference _rdoMailPersistentReference;
		readonly List<RdoContactItemPersistentReference> _rdoContactItemPersistentReferences;

		/// <summary>
		/// Filled by the constructors in step with the reference list, so entry i names the contact
		/// behind reference i.
		/// </summary>
		public List<string> ContactNames { get; private set; }

		/// <summary>
		/// If any step throws, the exception is logged and the object is left partly built; for
		/// example, both lists stay null when GetSource fails.
		/// </summary>
		public Ambiguity(vCard vcard, IEnumerable<RDOContactItem> contactItems, RDOMail rdoMail)
		{
			try
			{
				_vcardSource = vcard.GetSource();

				_timeStamp = DateTime.Now;

				_rdoMailPersistentReference = new RdoMailPersistentReference(rdoMail);

				_rdoContactItemPersistentReferences = new List<RdoContactItemPersistentReference>();
				ContactNames = new List<string>();
				foreach (var contactItem in contactItems)
				{
					_rdoContactItemPersistentReferences.Add(new RdoContactItemPersistentReference(contactItem));
					ContactNames.Add(contactItem.FullName);
				}
			}
			catch (Exception exception)
			{
				AddinModule.CurrentInstance.LogActivityException(exception);
			}
		}

		/// <summary>
		/// A reference whose contact cannot be fetched through the session is dropped from both
		/// lists, which keeps names and references index-aligned.
		/// </summary>
		public Ambiguity(vCard vcard, IEnumerable<RdoContactItemPersistentReference> contactReferences, RdoMailPersistentReference mailReference, RDOSession session)
		{
			try
			{
				_vcardSource = vcard.GetSource();

				_timeStamp = DateTime.Now;

				_rdoMailPersistentReference = mailReference;

				_rdoContactItemPersistentReferences = new List<RdoContactItemPersistentReference>();
				ContactNames = new List<string>();
				foreach(RdoContactItemPersistentReference reference in contactReferences)
				{
					// The using block disposes the wrapper on every pass, including when continue
					// skips a missing contact.
					using (var contactItem = new ComWrapper<RDOContactItem>(reference.GetContactItem(session)))
					{
						if (contactItem.ComObject == null)
						{
							TraceUtil.TraceWarning("In Ambiguity: cannot retrieve one of the contact items, skip it");
							continue;
						}
						_rdoContactItemPersistentReferences.Add(reference);
						ContactNames.Add(contactItem.ComObject.FullName);
					}
				}
			}
			catch (Exception exception)
			{
				AddinModule.CurrentInstance.LogActivityException(exception);
			}
		}

		public RDOMail GetMailItem(RDOSession rdoSession)
		{
			try
			{
				return _rdoMailPersistentReference.GetMailItem(rdoSession);
			}
			catch (Exception exception)
			{
				AddinModule.CurrentInstance.LogActivityException(exception);
				return null;
			}
		}

		/// <summary>
		/// Each access parses a new vCard from the stored text, so changes made to a returned card
		/// are not kept; a parse failure yields null.
		/// </summary>
		public vCard VCard
		{
			get
			{
				try
				{
					vCard card;
					using (TextReader reader = new StringReader(_vcardSource))
						card = new vCard(reader);

					return card;
				}
				catch (Exception exception)
				{
					AddinModule.CurrentInstance.LogActivityException(exception);
					return null;
				}
			}
		}

		public DateTime TimeStamp
		{
			get { return _timeStamp; }
		}

		/// <summary>
		/// Missing contacts are skipped, so positions in this list can differ from the indexes used
		/// by GetContactItemPersistentReference. If an exception occurs partway through, the items
		/// gathered up to that point are returned.
		/// </summary>
		public List<RDOContactItem> GetContactItems(RDOSession rdoSession)
		{
			var items = new List<RDOContactItem>();

			try
			{
				foreach (RdoContactItemPersistentReference reference in _rdoContactItemPersistentReferences)
				{
					RDOContactItem item = reference.GetContactItem(rdoSession);
					if (item == null)
						TraceUtil.TraceWarning(string.Format("In {0}.{1}: cannot retrieve one of the contact items, skip it", "CynevanAmbiguity", "GetContactItems"));
					else
						items.Add(item);
				}
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
			}

			return items;

		}

		public RdoContactItemPersistentReference GetContactItemPersistentReference(int index)
		{
			try
			{
				// An out-of-range index lands in the catch, which logs it and returns null.
				return _rdoContactItemPersistentReferences[index];
			}
			catch (Exception exception)
			{
				AddinModule.CurrentInstance.LogActivityException(exception);
				return null;
			}
		}

		public string GetContactNames(RDOSession rdoSession)
		{
			try
			{
				List<string> names = new List<string>();

				foreach (RdoContactItemPersistentReference reference in _rdoContactItemPersistentReferences)
				{
					// The per-contact try keeps one failure from dropping the rest: with contacts
					// A, B and C where B throws, the result is "A, C".
					try
					{
						using (var contactItem = new ComWrapper<RDOContactItem>(reference.GetContactItem(rdoSession)))
						{
							if (contactItem.ComObject != null)
								names.Add(contactItem.ComObject.FullName);
						}
					}
					catch (Exception exception)
					{
						TraceUtil.TraceWarning(string.Format("In {0}, an exception prevented including one the contacts", MethodBase.GetCurrentMethod().Name));
						TraceUtil.TraceWarning(exception);
					}
				}

				return string.Join(", ", names);
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
			}

			return string.Empty;
		}
		public LogEventPropertyCollection LogEventProperties
		{
			get
			{
				try
				{
					// The vCard is parsed again on every read of this property.
					return ContactMerger.ExtractPropertiesFromVCard(VCard);
				}
				catch (Exception exception)
				{
					AddinModule.CurrentInstance.LogActivityException(exception);
					return null;
				}
			}
		}
	}
}
