using Redemption;
using Thought.vCards;

namespace RenmeRa.Engine.ContactMerging
{
	public abstract partial class ContactMergerComponent
	{
		/// <summary>
		/// Called from the constructor, before any Merge. The contact stays owned by the caller.
		/// </summary>
		private void Init(RDOContactItem contactItem, vCard vCard)
		{
			ContactItem = contactItem;
			VCard = vCard;
			ContactDeleted = false;
		}

		/// <summary>
		/// Drops the references to the contact and the vCard when disposing; nothing is released,
		/// because the caller owns the contact.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ContactItem = null;
				VCard = null;
			}
		}
	}
}
