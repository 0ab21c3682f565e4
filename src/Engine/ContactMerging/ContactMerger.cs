/*
 * Merges the contact details found in an email signature vCard into one contact item, then records
 * what changed. Merge first checks that the vCard holds enough data to create or edit the contact.
 * It then runs a fixed sequence of merge steps; each step reports whether it changed the contact
 * and appends a LogEventProperty to the shared _cynevanMergeProperties list. When any step reports
 * a change, Merge writes an RTF note into the contact body, adds a category, saves the contact and
 * logs one event built from that list. ExtractPropertiesFromVCard is separate: it builds the same
 * kind of property list from a vCard alone, without touching any contact. Every traced method
 * saves the TraceUtil indent level and restores it in a finally block, so nesting stays balanced
 * even when a step throws.
 */
namespace RenmeRa.Engine.ContactMerging
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Text;
	using System.Threading;

	using CoreUtil.Trace;

	using Redemption;

	using Thought.vCards;

	using ComMarshalling;
	using Engine.EventLog;
	using Extensions;
	using Properties;

	internal partial class ContactMerger : IDisposable
	{
		/// <summary>
		/// Target of every merge step; the steps assign fields on it, and several of them also call
		/// Save themselves. Merge deletes it when it is a new contact and the vCard cannot create
		/// one.
		/// </summary>
		RDOContactItem _contactItem;
		RDOMail _mailItem;
		/// <summary>
		/// Source of all merged data; the merge steps only read it.
		/// </summary>
		readonly vCard _vcard;
		/// <summary>
		/// Signature text shown in the note, where each '\n'-separated line becomes an RTF
		/// paragraph; it is also passed to the LogEvent.
		/// </summary>
		readonly string _signatureSnippet;

		/// <summary>
		/// Recreated at the start of each Merge call; every step appends one entry per value it
		/// writes, and the list becomes the logged event's payload.
		/// </summary>
		List<LogEventProperty> _cynevanMergeProperties;

		/// <summary>
		/// Lock object taken by the ContactDeleted setter around its write to _contactDeleted.
		/// </summary>
		readonly object _deletedFlagSyncObject;
		bool _contactDeleted;

		/// <summary>
		/// Chooses the flashback variants of the log event types and of the note's header and
		/// footer texts.
		/// </summary>
		readonly bool _flashback;

		#region Life cycle

		/// <summary>
		/// Runs Dispose(false) when the object is finalized without an explicit Dispose call.
		/// </summary>
		~ContactMerger()
		{
			Dispose(false);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Any exception from Dispose(true) is passed to the add-in's activity log and is not
		/// rethrown to the caller.
		/// </summary>
		public void Dispose()
		{
			try
			{
				Dispose(true);
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Resolved on every access from AddinModule.CurrentInstance; no reference is kept in a
		/// field.
		/// </summary>
		public AddinModule Addin
		{
			get
			{
				return AddinModule.CurrentInstance;
			}
		}


		public vCard VCard
		{
			get
			{
				return _vcard;
			}
		}

		/// <summary>
		/// Read by Merge, MergeUrl, UnifiedMergePostalAddress and AddCaltadexMentionIntoNotes,
		/// which skip their work when it is true. The setter writes only when the value actually
		/// differs, and it does so under the lock; the getter reads without it.
		/// </summary>
		bool ContactDeleted
		{
			get
			{
				return _contactDeleted;
			}

			set
			{
				if (_contactDeleted != value)
				{
					// With the lockTaken overload of Monitor.Enter, Exit runs only if the lock was
					// actually acquired, so an exception inside Enter cannot unbalance the
					// monitor.
					bool lockTaken = false;
					Object obj = default(Object);
					try
					{
						Monitor.Enter(obj = _deletedFlagSyncObject, ref lockTaken);
						_contactDeleted = value;
					}
					finally
					{
						if (lockTaken)
						{
							Monitor.Exit(obj);
						}
					}
				}
			}
		}

		/// <summary>
		/// Selects between the create rules and the edit rules. For example, names are written only
		/// when this is true, and an existing company name blocks the organization step only when
		/// it is false.
		/// </summary>
		public bool IsNewContact
		{
			get;
			private set;
		}

		/// <summary>
		/// Set to true by Merge only for an existing contact that some step changed; nothing in
		/// this class resets it.
		/// </summary>
		public bool IsEditedContact
		{
			get;
			private set;
		}

		#endregion

		#region Events

		/// <summary>
		/// Saves the mail item whenever it reports a modification. Failures are logged rather than
		/// thrown, so the handler does not propagate exceptions to whatever raised the event.
		/// </summary>
		void MailItemOnOnModified()
		{
			// Captured before Indent so the finally block can restore this exact level, even when
			// SafeSave throws after the indent.
			int oldIndentLevel = TraceUtil.IndentLevel;

			try
			{
				string mailItemEntryID = _mailItem.EntryID;

				TraceUtil.TraceInformation("The mail item {0} in contact merger has changed", mailItemEntryID);
				TraceUtil.Indent();

				_mailItem.SafeSave();

				TraceUtil.TraceInformation("Saved the mail item.");

			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Runs the whole merge for one signature. The two gate checks can end it early; otherwise
		/// every merge step runs, the contact is saved and logged if changed, and the mail item is
		/// marked as analysed against the contact. Exceptions are traced and rethrown.
		/// </summary>
		public void Merge()
		{
			int oldIndentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Merging signature received for {0} with contact item {1}", _mailItem.GetCaltadexMailId(), _contactItem.FullName ?? "<new contact>");
				TraceUtil.Indent();

				// A fresh list ensures a second Merge call does not re-log properties from an
				// earlier run.
				_cynevanMergeProperties = new List<LogEventProperty>();

				// A new contact that the vCard cannot populate is deleted right away. The return
				// also skips SetAnalysisResultIsContact at the end.
				if (IsNewContact && !_vcard.HasEnoughInformationToCreateContact(_mailItem))
				{
					TraceUtil.TraceInformation("The VCARD does not contain enough information to create a new contact, destroy the newly created contact and skip this vcard!");
					_contactItem.Delete();
					return;
				}
				
				// An existing contact that cannot be edited is left untouched, and the mail item
				// is not marked either.
				if (!IsNewContact && !_vcard.HasEnoughInformationToEditContact(_contactItem))
				{
					TraceUtil.TraceInformation("The VCARD does not contain enough information to edit the contact, skip this vcard!");
					return;
				}

				// Combined with the non-short-circuit |= operator, so every step below runs even
				// after an earlier one has already reported a change.
				bool contactChanged = false;

				// Order matters here: MergeUrl guesses URL types from the contact's LastName and
				// CompanyName, which the name step and the job and organization step may have just
				// filled.
				contactChanged |= UnifiedMergeName();

				contactChanged |= UnifiedMergePhone();

				contactChanged |= UnifiedMergePostalAddress();

				contactChanged |= UnifiedMergeJobAndOrganization();
				contactChanged |= MergeUrl();
				contactChanged |= UnifiedMergeTypedUrl();
				contactChanged |= UnifiedMergeSocialNetworkIdentifiers();
				contactChanged |= UnifiedMergeEmailAddress();

				// The note, category, save and log event happen only when some step reported a
				// change.
				if (contactChanged && !ContactDeleted)
				{
					// AddCaltadexMentionIntoNotes saves the contact on its own. The explicit Save
					// below also persists fields that the steps set without saving, such as the
					// typed URLs, social network identifiers and company.
					AddCaltadexMentionIntoNotes();

					_contactItem.AddCaltadexCategory();

					TraceUtil.TraceInformation("Saving contact '{0}' ({1})", _contactItem.FullName, _contactItem.Email1Address);
					_contactItem.Save();

					// Two flags select one of four event types. For example, with _flashback true
					// and an existing contact, the result is
					// FlashbackSignatureProcessCompletedForExistingContact.
					CynevanLogEventType logEventType;
					if (_flashback)
						logEventType = IsNewContact ? CynevanLogEventType.FlashbackSignatureProcessCompletedForNewContact
							             : CynevanLogEventType.FlashbackSignatureProcessCompletedForExistingContact;
					else
						logEventType = IsNewContact ? CynevanLogEventType.SignatureProcessCompletedForNewContact
							             : CynevanLogEventType.SignatureProcessCompletedForExistingContact;

					LogEvent logEvent = new LogEvent(logEventType, _mailItem, _contactItem, _cynevanMergeProperties, _signatureSnippet);

					AddinModule.CurrentInstance.EventLogger.Log(logEvent);

					if (_cynevanMergeProperties.Count == 0)
					{
						TraceUtil.TraceWarning("We have created a logevent with no property, this is strange!");
					}
				}
				// New contacts are never flagged as edited, even though they always change.
				if (!IsNewContact)
				{
					if (contactChanged)
					{
						// Count only the contact that have been edited
						IsEditedContact = true;
					}
				}
				// Reached whenever neither gate returned early, whether or not any step changed
				// the contact.
				_mailItem.SetAnalysisResultIsContact(_contactItem);
			}
			catch (Exception)
			{
				// The bare throw rethrows the original exception with its stack trace intact.
				TraceUtil.TraceError("Merge interrupted by exception!");
				throw;
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
		}

		/// <summary>
		/// Applies only to new contacts. If the vCard has neither a given name nor a family name,
		/// the sender's display name becomes FullName, the contact is saved at once and true is
		/// returned. Otherwise each name that is present is copied across. Because at least one
		/// name exists on that path, returning true always reflects a real write.
		/// </summary>
		bool UnifiedMergeName()
		{
			int oldIndentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Unified merging name information...");
				TraceUtil.Indent();

				if (!IsNewContact)
				{
					TraceUtil.TraceInformation("The contact is not new, skip");
					return false;
				}

				bool hasGivenName = _vcard.HasGivenName();
				bool hasFamilyName = _vcard.HasFamilyName();

				if (!hasGivenName && !hasFamilyName)
				{
					string senderName = _mailItem.GetRealSenderName();

					TraceUtil.TraceInformation("The signature contains no name information, reuse the sender's name {0}", senderName);
					_contactItem.FullName = senderName;
					_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyFullName, senderName));

					// This early return bypasses the steps below, so the contact is saved here.
					// Merge's own save happens only after all the other steps.
					_contactItem.Save();
					return true;
				}

				if (!hasGivenName)
				{
					TraceUtil.TraceInformation("Skip empty or unknown given name");
				}
				else
				{
					TraceUtil.TraceInformation("Set the first name to '{0}'", _vcard.GivenName);
					_contactItem.FirstName = _vcard.GivenName;
					_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyFirstName, _contactItem.FirstName));
				}

				if (!hasFamilyName)
				{
					TraceUtil.TraceInformation("Skip empty or unknown family name");
				}
				else
				{
					TraceUtil.TraceInformation("Set the family name to '{0}'", _vcard.FamilyName);
					_contactItem.LastName = _vcard.FamilyName;
					_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyLastName, _vcard.FamilyName));
				}

				return true;
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
		}


		/// <summary>
		/// MergeProperties is copied inside the using block, before the PhoneMerger is disposed.
		/// </summary>
		bool UnifiedMergePhone()
		{
			using (PhoneMerger phoneMerger = new PhoneMerger(_contactItem, _vcard))
			{
				if (phoneMerger.Merge())
				{
					_cynevanMergeProperties.AddRange(phoneMerger.MergeProperties);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Writes the company only when the vCard has an organization and the contact is new or has
		/// no company yet. The job title is written only together with the company, and only if the
		/// contact has none. For example, an existing contact that already has a company gains no
		/// job title here, even when its job title is empty. This step does not save; Merge's save
		/// persists it.
		/// </summary>
		bool UnifiedMergeJobAndOrganization()
		{
			int oldIndentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Unified merging organization and job title information");
				TraceUtil.Indent();

				if (_vcard.HasOrganization())
				{
					if (IsNewContact || !_contactItem.HasCompanyName())
					{
						TraceUtil.TraceInformation("Set company name = '{0}'", _vcard.Organization);
						_contactItem.CompanyName = _vcard.Organization;
						_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyCompanyName, _contactItem.CompanyName));

						if (_vcard.HasRole() && !_contactItem.HasJobTitle())
						{
							_contactItem.JobTitle = _vcard.Role;
							_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyJobTitle, _contactItem.JobTitle));
						}

						return true;
					}
				}
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
			return false;
		}

		

		/// <summary>
		/// Fills the contact's three web page slots (default, home and business) from the vCard's
		/// sites, never overwriting a slot that is already filled. Each site goes only into the
		/// slot matching its guessed type, so the first site guessed for a free type wins. For
		/// example, when only Default is taken and the guesses are Business, Home and Business, the
		/// first two are written and the third is dropped. A site guessed Default is dropped when
		/// Default is taken, even if other slots are free.
		/// </summary>
		bool MergeUrl()
		{
			bool contactUpdated = false;

			int oldIndentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Merging URL information");
				TraceUtil.Indent();

				if (ContactDeleted)
				{
					TraceUtil.TraceInformation("ContactMerger.MergeUrl: the target contact item is null, skip process.");
					return false;
				}

				// Starts with every slot; the checks below remove each slot the contact already
				// fills.
				List<WebPageType> availableWebPageSlots = new List<WebPageType>(new[] { WebPageType.Default, WebPageType.Home, WebPageType.Business });

				List<TypedWebPage> urlsInContact = new List<TypedWebPage>();

				if (!String.IsNullOrEmpty(_contactItem.WebPage))
				{
					urlsInContact.Add(new TypedWebPage(_contactItem.WebPage, WebPageType.Default));
					availableWebPageSlots.Remove(WebPageType.Default);
				}

				if (!String.IsNullOrEmpty(_contactItem.PersonalHomePage))
				{
					urlsInContact.Add(new TypedWebPage(_contactItem.PersonalHomePage, WebPageType.Home));
					availableWebPageSlots.Remove(WebPageType.Home);
				}

				if (!String.IsNullOrEmpty(_contactItem.BusinessHomePage))
				{
					urlsInContact.Add(new TypedWebPage(_contactItem.BusinessHomePage, WebPageType.Business));
					availableWebPageSlots.Remove(WebPageType.Business);
				}

				if (availableWebPageSlots.Count > 0)
				{
					var typedVCardSites = GuessWebPageTypeOfUrlInVcard();

					foreach (var typedVCardSite in typedVCardSites)
					{
						if (availableWebPageSlots.Contains(typedVCardSite.Type))
						{
							switch (typedVCardSite.Type)
							{
								case WebPageType.Home:
									TraceUtil.TraceInformation("Change personal home page from '{0}' to '{1}'", _contactItem.PersonalHomePage, typedVCardSite.Url);
									_contactItem.PersonalHomePage = typedVCardSite.Url;
									_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUrlHome, typedVCardSite.Url));
									break;

								case WebPageType.Business:
									TraceUtil.TraceInformation("Change business home page from '{0}' to '{1}'", _contactItem.BusinessHomePage, typedVCardSite.Url);
									_contactItem.BusinessHomePage = typedVCardSite.Url;
									_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUrlBusiness, typedVCardSite.Url));
									break;

								default:
									TraceUtil.TraceInformation("Change web page from '{0}' to '{1}'", _contactItem.WebPage, typedVCardSite.Url);
									_contactItem.WebPage = typedVCardSite.Url;
									_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUrlDefault, typedVCardSite.Url));
									break;
							}

							// Removing the slot makes later sites of the same guessed type fail
							// the Contains check.
							availableWebPageSlots.Remove(typedVCardSite.Type);

							contactUpdated = true;

							// Once no slot is free, the remaining sites cannot be placed, so the
							// loop ends early.
							if (availableWebPageSlots.Count == 0)
								break;
						}
					}
				}
				else
					TraceUtil.TraceInformation("No URL slot available in the contact, do not update URLs");
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}

			// Saved only after a real write. This runs outside the try, after the indent has been
			// restored.
			if (contactUpdated)
			{
				_contactItem.Save();
			}

			return contactUpdated;
		}

		/// <summary>
		/// Assigns each vCard site, except the extended URLs, a web page type. Explicit personal or
		/// work flags win. Otherwise the URL is searched case-insensitively for the company, then
		/// the contact's LastName, then the vCard FamilyName, giving Business, Home and Home
		/// respectively, with Default when nothing matches. For example, a URL containing "acme"
		/// with organization "Acme" is typed Business.
		/// </summary>
		IEnumerable<TypedWebPage> GuessWebPageTypeOfUrlInVcard()
		{
			List<TypedWebPage> typedWebPages = new List<TypedWebPage>();
			StringCollection extendedUrls = _vcard.ExtendedUrls();

			foreach (vCardWebsite website in _vcard.Websites)
			{
				string url = website.Url;
				if (!extendedUrls.Contains(url))
				{ // Ignore extended URLs here, they have their own caring strategy
					WebPageType type = WebPageType.Default;

					if (website.IsPersonalSite)
						type = WebPageType.Home;

					else if (website.IsWorkSite)
						type = WebPageType.Business;

					else
					{
						bool found = false;

						// The vCard organization is preferred, and the contact's CompanyName is
						// used only when the organization is empty.
						if (!String.IsNullOrEmpty(_vcard.Organization) || !String.IsNullOrEmpty(_contactItem.CompanyName))
						{
							string company = _vcard.Organization;

							if (String.IsNullOrEmpty(company))
								company = _contactItem.CompanyName;

							if (company != null && url.IndexOf(company, StringComparison.CurrentCultureIgnoreCase) >= 0)
							{
								type = WebPageType.Business;
								found = true;
							}
						}
						if (!found && !String.IsNullOrEmpty(_contactItem.LastName) && url.IndexOf(_contactItem.LastName, StringComparison.CurrentCultureIgnoreCase) >= 0)
						{
							type = WebPageType.Home;
							found = true;
						}
						// Reached when neither the company nor the contact's last name matched.
						if (!found && _vcard.HasFamilyName() && url.IndexOf(_vcard.FamilyName, StringComparison.CurrentCultureIgnoreCase) >= 0)
						{
							type = WebPageType.Home;
						}
					}

					typedWebPages.Add(new TypedWebPage(url, type));
				}
			}

			return typedWebPages;
		}

		/// <summary>
		/// Unions the contact's typed URLs with the vCard's, grouped by type, with duplicates
		/// removed by a HashSet. When anything new appears, every type is rewritten as one
		/// comma-joined value. For example, a contact holding {a} for a type plus a vCard giving b
		/// for that type becomes "a,b"; the join follows HashSet enumeration order. Identifiers are
		/// compared case-sensitively, so values that differ only in case count as new.
		/// </summary>
		bool UnifiedMergeTypedUrl()
		{
			int oldIndentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Unified merging extended URL information");
				TraceUtil.Indent();

				Dictionary<string, HashSet<string>> previousTypedUrls = new Dictionary<string, HashSet<string>>();

				foreach (TypedUrl typedUrl in _contactItem.GetTypedUrls())
				{
					if (!previousTypedUrls.ContainsKey(typedUrl.Type))
					{
						// Repeated identifiers already in the contact collapse into one entry
						// here, before the vCard is compared.
						previousTypedUrls[typedUrl.Type] = new HashSet<string>(new[] { typedUrl.Identifier });
					}
					else
					{
						previousTypedUrls[typedUrl.Type].Add(typedUrl.Identifier);
					}
				}

				bool changeInTypedUrl = false;
				foreach (TypedUrl typedUrl in _vcard.GetTypedUrls())
				{
					if(!previousTypedUrls.ContainsKey(typedUrl.Type))
					{
						previousTypedUrls[typedUrl.Type] = new HashSet<string>(new[] { typedUrl.Identifier });
						changeInTypedUrl = true;
					}
					else
					{
						int initialCount = previousTypedUrls[typedUrl.Type].Count;
						previousTypedUrls[typedUrl.Type].Add(typedUrl.Identifier);
						// HashSet.Add leaves Count unchanged for an identifier already present, so
						// only a truly new value sets the flag.
						changeInTypedUrl |= previousTypedUrls[typedUrl.Type].Count > initialCount;
					}
				}


				if (changeInTypedUrl)
				{
					TraceUtil.TraceInformation("There is a change in extended URLs");
					// Every type is written and logged, including types whose identifiers did not
					// change.
					foreach (string urlType in previousTypedUrls.Keys)
					{
						TypedUrl typedUrl = new TypedUrl(urlType, String.Join(",", previousTypedUrls[urlType]));
						_contactItem.SetTypedUrl(typedUrl);
						_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUserProperty, typedUrl.Identifier, typedUrl.Type));
					}
					// SetTypedUrl does not save: the change must reach Merge's save.
					return true;
				}
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
			return false;
		}

		/// <summary>
		/// Same union-and-rewrite algorithm as UnifiedMergeTypedUrl, applied to social network
		/// identifiers. The writes are not saved here, and every network type is logged whenever
		/// any new identifier appears.
		/// </summary>
		bool UnifiedMergeSocialNetworkIdentifiers()
		{
			int oldIndentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Unified merging social network information");
				TraceUtil.Indent();

				Dictionary<string, HashSet<string>> previousSocialNetworkIdentifiers = new Dictionary<string, HashSet<string>>();

				foreach (SocialNetworkIdentifier socialNetworkIdentifier in _contactItem.GetSocialNetworkIdentifiers())
				{
					if (!previousSocialNetworkIdentifiers.ContainsKey(socialNetworkIdentifier.Type))
					{
						previousSocialNetworkIdentifiers[socialNetworkIdentifier.Type] =
							new HashSet<string>(new[] {socialNetworkIdentifier.Identifier});
					}
					else
					{
						previousSocialNetworkIdentifiers[socialNetworkIdentifier.Type].Add(
							socialNetworkIdentifier.Identifier);
					}
				}

				bool changeInSocialNetworkIdentifiers = false;
				foreach (SocialNetworkIdentifier socialNetworkIdentifier in _vcard.GetSocialNetworkIdentifiers())
				{
					if (!previousSocialNetworkIdentifiers.ContainsKey(socialNetworkIdentifier.Type))
					{
						previousSocialNetworkIdentifiers[socialNetworkIdentifier.Type] =
							new HashSet<string>(new[] {socialNetworkIdentifier.Identifier});
						changeInSocialNetworkIdentifiers = true;
					}
					else
					{
						// Growth in the set's count is the only signal of a new identifier;
						// duplicates add nothing.
						int initialCount = previousSocialNetworkIdentifiers[socialNetworkIdentifier.Type].Count;
						previousSocialNetworkIdentifiers[socialNetworkIdentifier.Type].Add(
							socialNetworkIdentifier.Identifier);
						changeInSocialNetworkIdentifiers |= previousSocialNetworkIdentifiers[socialNetworkIdentifier.Type].Count >
						                   initialCount;
					}
				}


				if (changeInSocialNetworkIdentifiers)
				{
					TraceUtil.TraceInformation("There is a change in social network identifiers");
					foreach (string networkType in previousSocialNetworkIdentifiers.Keys)
					{
						SocialNetworkIdentifier identifier =
							new SocialNetworkIdentifier(networkType, String.Join(",", previousSocialNetworkIdentifiers[networkType]));
						_contactItem.SetSocialNetworkIdentifier(identifier);
						_cynevanMergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUserProperty,
						                                             identifier.Identifier, identifier.Type));
					}
					return true;
				}
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
			return false;
		}

		
		/// <summary>
		/// Runs only when the contact has at least one free postal slot. For each vCard address,
		/// the contact's addresses are scanned in AddressTypes order: the first one the vCard
		/// address is more complete than is overwritten, and an identical one stops the scan.
		/// Otherwise the address goes into the next free slot, or is dropped when none is left.
		/// </summary>
		bool UnifiedMergePostalAddress()
		{
			int oldIndentLevel = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Unified merging postal address information");
				TraceUtil.Indent();

				if (ContactDeleted)
				{
					TraceUtil.TraceInformation("ContactMerger.MergePostalAddress: the target contact item is null, skip process.");
					return false;
				}

				bool contactHasBeenUpdated = false;

				if (_contactItem.HasFreePostalAddressSlot())
				{
					// Read once, before the loop, so every comparison uses the contact's addresses
					// as they were when this step began.
					List<vCardDeliveryAddress> ContactAddresses =
						ContactItemExtensions.AddressTypes.Select(addressType => _contactItem.GetDeliveryAddressForType(addressType))
						                     .ToList();

					foreach (vCardDeliveryAddress vcardDeliveryAddress in _vcard.DeliveryAddresses)
					{
						bool shouldSkipNextAddresses = false;
						foreach (vCardDeliveryAddress contactAddress in ContactAddresses)
						{
							// The slot that will be overwritten comes from the contact address
							// being compared, not from the vCard's own address type.
							rdoMailingAddress addressType = contactAddress.MailingAddressType();
							if (vcardDeliveryAddress.IsMoreCompleteAddressThan(contactAddress))
							{
								TraceUtil.TraceInformation("Completing postal address {0} from '{1}' to '{2}'", addressType, contactAddress, vcardDeliveryAddress);
								_contactItem.SetPostalAddress(addressType, vcardDeliveryAddress);
								_cynevanMergeProperties.Add(new LogEventProperty(LogEventProperty.GetPostalAddressPropertyType(addressType), _contactItem.GetCompleteAddressForType(addressType)));

								shouldSkipNextAddresses = true;
								contactHasBeenUpdated = true;
								break;
							}
							else if (vcardDeliveryAddress.IsSameAddressThan(contactAddress))
							{
								TraceUtil.TraceInformation("Skip same address {0} '{1}' in contact and '{2}' in VCARD", addressType, contactAddress, vcardDeliveryAddress);
								shouldSkipNextAddresses = true;
								break;
							}
						}

						if (!shouldSkipNextAddresses)
						{
							// Queried again for each unmatched address, so successive new
							// addresses take successive free slots until rdoNone.
							rdoMailingAddress addressType = _contactItem.GetFirstFreePostalAddressSlot();
							if (addressType == rdoMailingAddress.rdoNone)
							{
								TraceUtil.TraceInformation("No available address slot for this new address, drop it.");
							}
							else
							{
								_contactItem.SetPostalAddress(addressType, vcardDeliveryAddress);
								TraceUtil.TraceInformation("Adding postal address {0} as '{1}'", addressType, _contactItem.GetCompleteAddressForType(addressType));
								_cynevanMergeProperties.Add(new LogEventProperty(LogEventProperty.GetPostalAddressPropertyType(addressType), _contactItem.GetCompleteAddressForType(addressType)));
								contactHasBeenUpdated = true;
							}
						}
					}
				}

				return contactHasBeenUpdated;
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
		}

		bool UnifiedMergeEmailAddress()
		{
			// The sender's SMTP address is handed to EmailMerger along with the contact and the
			// vCard.
			using (EmailMerger emailMerger = new EmailMerger(_contactItem, _vcard, _mailItem.GetRealSenderSmtpEmailAddress()))
			{
				if (emailMerger.Merge())
				{
					_cynevanMergeProperties.AddRange(emailMerger.MergeProperties);
					return true;	
				}
			}
			return false;
		}

		#region Caltadex Sync Methods

		/// <summary>
		/// Writes the RTF note into the contact body and stamps a date user property. A new
		/// contact, or one with an empty HTMLBody, gets the note as its whole body. Otherwise an
		/// earlier note, found by header, is replaced. When the body is non-empty and holds no
		/// earlier note, the body is left unchanged. The contact is saved after the body step and
		/// again after the date is set.
		/// </summary>
		void AddCaltadexMentionIntoNotes()
		{
			int oldIndentLevel = TraceUtil.IndentLevel;

			try
			{
				TraceUtil.TraceInformation("Updating Caltadex notes in the contact");
				TraceUtil.Indent();

				if (_contactItem == null)
				{
					TraceUtil.TraceInformation("ContactMerger.AddCaltadexMentionIntoNotes: the target contact item is null, skip process.");
					return;
				}

				if (ContactDeleted)
				{
					TraceUtil.TraceInformation("ContactMerger.AddCaltadexMentionIntoNotes: the target contact item is deleted, skip process.");
					return;
				}


				string caltadexMention = RtfCaltadexNote();

				// Emptiness is tested on HTMLBody, but the note is written to RTFBody.
				if (IsNewContact || String.IsNullOrEmpty(_contactItem.HTMLBody))
				{
					_contactItem.RTFBody = caltadexMention;
				}
				else
				{
					string rtfContactBody = _contactItem.RTFBody;


					// The header embeds the date it was written, so an earlier mention of either
					// kind, live or Flashback, is found by its date-free header pattern.
					int caltadexHeaderEditedIndex = new[] { Resources.HTML_CONTACT_CREATED_HEADER_PATTERN, Resources.HTML_CONTACT_EDITED_HEADER_PATTERN,
					                                        Resources.HTML_CONTACT_CREATED_HEADER_PATTERN_FLASHBACK, Resources.HTML_CONTACT_EDITED_HEADER_PATTERN_FLASHBACK }
						.Select(pattern => rtfContactBody.IndexOf(RtfContactHeaderStart + pattern.RtfEncode(), StringComparison.InvariantCulture))
						.Where(index => index >= 0).DefaultIfEmpty(-1).Min();

					// The earliest header among the four patterns is chosen. For example, matches
					// at 120 and 400 give 120, and no match gives -1 through DefaultIfEmpty.
					if (caltadexHeaderEditedIndex >= 0)
					{
						// A Caltadex mention already exist => replace it, up to the first footer of either
						// kind after its header. Without a footer, everything from the header to the end
						// of the body is treated as the old mention and replaced.
						int caltadexFooterEditedIndex = rtfContactBody.Length;
						// Both footer variants are searched from the header onward, because the
						// existing note may come from either mode whatever the current one is; the
						// nearest footer end wins.
						foreach (string footer in new[] { RtfFooter(false), RtfFooter(true) })
						{
							int footerIndex = rtfContactBody.IndexOf(footer, caltadexHeaderEditedIndex, StringComparison.InvariantCulture);
							if (footerIndex >= 0)
								caltadexFooterEditedIndex = Math.Min(caltadexFooterEditedIndex, footerIndex + footer.Length);
						}

						// For example, a header at 100 and a footer of length 50 found at 300 give
						// an end of 350 and a length of 250.
						int caltadexMentionLength = caltadexFooterEditedIndex - caltadexHeaderEditedIndex;

						string oldCaltadexMention = rtfContactBody.Substring(caltadexHeaderEditedIndex, caltadexMentionLength);

						// String.Replace substitutes every occurrence of that exact substring in
						// the body, not only the one that starts at the header index.
						_contactItem.RTFBody = rtfContactBody.Replace(oldCaltadexMention, caltadexMention);
					}
				}

				_contactItem.Save();

				// Both COM objects are held in ComWrapper using blocks, so each wrapper is
				// disposed when its block ends.
				using (ComWrapper<RDOUserProperties> userPropertiesWrapper = new ComWrapper<RDOUserProperties>(_contactItem.UserProperties))
				{
					RDOUserProperties userProperties = userPropertiesWrapper.ComObject;
					if (userProperties != null)
					{
						RDOUserProperty userProperty;

						// An existing contact gets the last update date and a new one gets the
						// creation date; each property is found first and added only if it is
						// missing.
						if (!IsNewContact)
						{
							userProperty = userProperties.Find("Cynevan Last Update Date")
							               ?? userProperties.Add("Cynevan Last Update Date", rdoUserPropertyType.olText, true, rdoUserPropertyType.olText);
						}
						else
						{
							userProperty = userProperties.Find("CYNEVAN Creation Date")
							               ?? userProperties.Add("CYNEVAN Creation Date", rdoUserPropertyType.olText, true,
							                                     rdoUserPropertyType.olText);
						}

						using (ComWrapper<RDOUserProperty> userPropertyWrapper = new ComWrapper<RDOUserProperty>(userProperty))
						{
							RDOUserProperty dateUserProperty = userPropertyWrapper.ComObject;
							if (dateUserProperty != null)
							{
								dateUserProperty.Printable = false;
								// "D" is the long date pattern of the current culture, so the
								// stored text depends on the user's locale settings.
								dateUserProperty.Value = DateTime.Now.ToString("D");
								_contactItem.Save();
							}
						}
					}
				}
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndentLevel;
			}
		}

		/// <summary>
		/// Builds a complete RTF document: the prolog with its font table, a header line for a new
		/// or an edited contact, one paragraph per '\n'-separated line of the snippet, the footer,
		/// and the closing brace. For example, a snippet of "x\ny" becomes two paragraphs.
		/// </summary>
		string RtfCaltadexNote()
		{
			// Prepare a tagged string that contains CYNEVAN tag and signature information
			StringBuilder rtfCaltadexMentionBuilder = new StringBuilder();

			rtfCaltadexMentionBuilder.Append(
				@"{\rtf1\ansi\ansicpg1252\deff0\deflang1036{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}{\f1\fnil\fcharset0 Calibri;}}");

			rtfCaltadexMentionBuilder.Append(IsNewContact ? RtfContactHeaderNew : RtfContactHeaderEdited);

			if (!String.IsNullOrEmpty(_signatureSnippet))
			{
				foreach (string snippet in _signatureSnippet.Split('\n'))
				{
					rtfCaltadexMentionBuilder.Append(snippet.RtfEncode()).Append(@"\par").AppendLine();
				}
			}

			rtfCaltadexMentionBuilder.Append(RtfContactFooter);
			rtfCaltadexMentionBuilder.Append(@"}");

			return rtfCaltadexMentionBuilder.ToString();
		}

		/// <summary>
		/// Also used by AddCaltadexMentionIntoNotes to find earlier notes, so any change here stops
		/// existing notes from being found and replaced.
		/// </summary>
		const string RtfContactHeaderStart = @"\viewkind4\uc1\pard\b\f0\fs20";

		/// <summary>
		/// The header resource is formatted with the current DateTime and then RTF-encoded, so its
		/// text differs on every call; earlier headers are therefore found through the separate
		/// pattern resources.
		/// </summary>
		string RtfContactHeaderNew
		{
			get
			{
				return
					RtfContactHeaderStart +
					String.Format(_flashback ? Resources.HTML_CONTACT_CREATED_HEADER_FLASHBACK : Resources.HTML_CONTACT_CREATED_HEADER,
					              DateTime.Now).RtfEncode() + @"\b0\par" + Environment.NewLine;
			}
		}

		string RtfContactHeaderEdited
		{
			get
			{
				return
					RtfContactHeaderStart +
					String.Format(_flashback ? Resources.HTML_CONTACT_EDITED_HEADER_FLASHBACK : Resources.HTML_CONTACT_EDITED_HEADER,
					              DateTime.Now).RtfEncode() + @"\b0\par" + Environment.NewLine;
			}
		}

		/// <summary>
		/// Uses the current mode; AddCaltadexMentionIntoNotes calls RtfFooter directly so it can
		/// search for both modes.
		/// </summary>
		string RtfContactFooter
		{
			get { return RtfFooter(_flashback); }
		}

		/// <summary>
		/// Static and parameterized so the note search can build the footer of either mode,
		/// independent of this instance's _flashback.
		/// </summary>
		static string RtfFooter(bool flashback)
		{
			string footer = flashback
			                	? Resources.HTML_CONTACT_FOOTER_FLASHBACK
			                	: Resources.HTML_CONTACT_FOOTER;
			return
				@"\b" + footer.RtfEncode() +
				@"\par\pard\sa200\sl276\slmult1\lang12\b0\f1\fs22\par" + Environment.NewLine;
		}
		#endregion

		#endregion


		#region public static

		/// <summary>
		/// Builds a property list straight from a vCard, without reading or changing any contact or
		/// mail item. Every email address is logged as EmailAddress1. Websites are mapped by their
		/// WebsiteType and, unlike GuessWebPageTypeOfUrlInVcard, are not filtered against the
		/// extended URLs. Phone properties come from PhoneMerger.
		/// </summary>
		public static LogEventPropertyCollection ExtractPropertiesFromVCard(vCard aVCard)
		{
			var mergeProperties = new LogEventPropertyCollection();
			if (!String.IsNullOrEmpty(aVCard.FamilyName))
			{
				mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyLastName, aVCard.FamilyName));
			}
			if (!String.IsNullOrEmpty(aVCard.GivenName))
			{
				mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyFirstName, aVCard.GivenName));
			}

			if (!String.IsNullOrEmpty(aVCard.Role))
			{
				mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyJobTitle, aVCard.Role));
			}

			if (!String.IsNullOrEmpty(aVCard.Organization))
			{
				mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyCompanyName, aVCard.Organization));
			}

			foreach (vCardEmailAddress emailAddress in aVCard.EmailAddresses)
			{
				mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyEmailAddress1, emailAddress.Address));
			}

			foreach (vCardWebsite website in aVCard.Websites)
			{
				// Only the exact values Work and Personal are matched; any other value falls
				// through to the default URL property.
				switch (website.WebsiteType)
				{
					case vCardWebsiteTypes.Work:
						mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUrlBusiness, website.Url));
						break;
					case vCardWebsiteTypes.Personal:
						mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUrlHome, website.Url));
						break;
					default:
						mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUrlDefault, website.Url));
						break;
				}
			}

			// The type and the URL come from the value "type:url" (the name is just "X-URL"), as in
			// UnifiedMergeTypedUrl.
			foreach (TypedUrl typedUrl in aVCard.GetTypedUrls())
			{
				mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUserProperty, typedUrl.Identifier, typedUrl.Type));
			}

			foreach (vCardExtendedType extendedType in aVCard.ExtendedTypes.FilterWithTypeRadix("ID"))
			{
				string value = (string)extendedType.Value;
				// The value is split at the first colon into network type and identifier. A value
				// with no colon has no network type and is skipped, as TypedUrl refuses it.
				int separatorIndex = value.IndexOf(':');
				if (separatorIndex < 0)
				{
					continue;
				}
				// For example, "net:abc:def" gives the type "net" and the identifier "abc:def",
				// because only the first colon separates them.
				string type = value.Substring(0, separatorIndex);
				string socialIdentifier = value.Substring(separatorIndex + 1);
				mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyUserProperty, socialIdentifier, type));
			}

			mergeProperties.AddRange(PhoneMerger.ExtractPhonePropertiesFromVCard(aVCard));

			foreach (vCardDeliveryAddress deliveryAddress in aVCard.DeliveryAddresses)
			{
				// Only the exact values Home and Work are matched; any other value is logged as
				// AddressHomeOther.
				switch (deliveryAddress.AddressType)
				{
					case vCardDeliveryAddressTypes.Home:
						mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyAddressHome, deliveryAddress.ToString()));
						break;
					case vCardDeliveryAddressTypes.Work:
						mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyAddressBusiness, deliveryAddress.ToString()));
						break;
					default:
						mergeProperties.Add(new LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyAddressHomeOther, deliveryAddress.ToString()));
						break;
				}				
			}
			
			return mergeProperties;
		}
		#endregion
	}
}
