/*
 * Fills the contact's three email slots from the mail sender and the addresses in a vCard. Merge
 * counts the filled slots and asks GetAdditionalEmailsFromVCard for candidate addresses that are
 * not already on the contact. It then writes those candidates into free slots in list order,
 * logging each change and recording it as a merge property. It returns true only when at least one
 * slot was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.EventLog;
using Redemption;
using Thought.vCards;

namespace RenmeRa.Engine.ContactMerging
{
	public class EmailMerger : ContactMergerComponent
	{
		private readonly string _smtpAddress;

		public EmailMerger(RDOContactItem contactItem, vCard vCard, string smtpAddress)
			: base(contactItem, vCard)
		{
			this._smtpAddress = smtpAddress;
		}

		public override bool Merge()
		{
			bool mergeDone = false;

			// Saved so that the finally block restores it even on the early returns, which undoes
			// the Indent below.
			int currentIndentLevel = TraceUtil.IndentLevel;

			try
			{
				TraceUtil.TraceInformation("Merging email addresses");
				TraceUtil.Indent();

				if (ContactDeleted)
				{
					TraceUtil.TraceInformation("ContactMerger.MergeEmail: the target contact item is null, skip process.");
					return false;
				}

				TraceUtil.TraceInformation("Mail sender address = '{0}'", _smtpAddress);

				string[] emails = new[] { ContactItem.Email1Address, ContactItem.Email2Address, ContactItem.Email3Address };
				int numberOfDefinedEmails = emails.Count(t => !string.IsNullOrEmpty(t));

				TraceUtil.TraceInformation("Number of email addresses already set in the contact: {0}", numberOfDefinedEmails);

				// With all three slots filled there is nothing to merge.
				if (numberOfDefinedEmails >= 3)
				{
					TraceUtil.TraceInformation("No more free email slot, leave");
					return false;
				}

				List<string> additionalEmails = GetAdditionalEmailsFromVCard(VCard, emails);
				int remainingNumberOfEmail = additionalEmails.Count;
				int nextEmailIndex = 0;
				int firstFreeEmailIndex = emails.FirstNullOrEmptyIndex();

				// Ends when no slot is free or the candidates run out; surplus candidates are
				// dropped, so one free slot and three candidates writes only the first.
				while (firstFreeEmailIndex >= 0 && nextEmailIndex < remainingNumberOfEmail)
				{
					// The local array is updated as well, so the next free-slot search no longer
					// sees this slot as empty.
					emails[firstFreeEmailIndex] = additionalEmails[nextEmailIndex];
					mergeDone = true;

					switch (firstFreeEmailIndex)
					{
						case 0:
							TraceUtil.TraceInformation(
								"Change 1st email address from '{0}' to '{1}'",
								ContactItem.Email1Address, additionalEmails[nextEmailIndex]);
							_mergeProperties.Add(new Engine.EventLog.LogEventProperty(
								CynevanLogEventPropertyType.CynevanPropertyEmailAddress1, additionalEmails[nextEmailIndex]));
							ContactItem.Email1Address = additionalEmails[nextEmailIndex];
							break;
						case 1:
							TraceUtil.TraceInformation(
								"Change 2nd email address from '{0}' to '{1}'",
								ContactItem.Email2Address, additionalEmails[nextEmailIndex]);
							_mergeProperties.Add(new EventLog.LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyEmailAddress2, additionalEmails[nextEmailIndex]));
							ContactItem.Email2Address = additionalEmails[nextEmailIndex];
							break;
						case 2:
							TraceUtil.TraceInformation(
								"Change 3rd email address from '{0}' to '{1}'",
								ContactItem.Email3Address, additionalEmails[nextEmailIndex]);
							_mergeProperties.Add(new EventLog.LogEventProperty(CynevanLogEventPropertyType.CynevanPropertyEmailAddress3, additionalEmails[nextEmailIndex]));
							ContactItem.Email3Address = additionalEmails[nextEmailIndex];
							break;
					}
					nextEmailIndex++;
					firstFreeEmailIndex = emails.FirstNullOrEmptyIndex(firstFreeEmailIndex);
				}

			}
			finally
			{
				TraceUtil.IndentLevel = currentIndentLevel;
			}

			return mergeDone;
		}

		private List<string> GetAdditionalEmailsFromVCard(vCard vCard, string[] emails)
		{
			List<string> smtpAdresses = new List<string>();

			// Retrieve the email addresses
			foreach (vCardEmailAddress email in VCard.EmailAddresses)
			{
				// Skips addresses already on the contact and duplicates within the vCard, both
				// ignoring case.
				if (!emails.ContainsCaseInsensitive(email.Address))
				{
					if (!smtpAdresses.Contains(email.Address, StringComparer.InvariantCultureIgnoreCase))
					{
						smtpAdresses.Add(email.Address);
						TraceUtil.TraceInformation("Other address found in signature: '{0}'", email.Address);
					}
				}
			}

			// Check if the sender email address is in the result list and rearrange the list
			if (!emails.ContainsCaseInsensitive(_smtpAddress))
			{
				int senderEmailIndex = GetSenderIndex(smtpAdresses);

				if (senderEmailIndex > 0)
				{
					// Swaps rather than shifts, so [a, b, sender] becomes [sender, b, a]; an index
					// of 0 means the sender is already first.
					string temp = smtpAdresses[0];
					smtpAdresses[0] = smtpAdresses[senderEmailIndex];
					smtpAdresses[senderEmailIndex] = temp;
					TraceUtil.TraceInformation("Rearrange sender address on top of the signature addresses");
				}
				else if (senderEmailIndex == -1)
				{
					// A sender missing from the vCard addresses is added in front, so it is
					// written even if the vCard lists no addresses.
					smtpAdresses.Insert(0, _smtpAddress);
					TraceUtil.TraceInformation("Introduce sender email address on top of the signature addresses");
				}
			}
			return smtpAdresses;
		}

		private int GetSenderIndex(List<string> addressList)
		{
			// Returns -1 when the sender is absent; this comparison uses the current culture,
			// while the duplicate check above uses the invariant culture.
			return addressList.FindIndex(0, s => String.Compare(_smtpAddress, s, StringComparison.CurrentCultureIgnoreCase) == 0);
		}
	}
}
