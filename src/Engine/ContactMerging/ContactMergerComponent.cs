/*
 * Base for merge steps that copy vCard data into an RDO contact item; subclasses implement Merge
 * and record each changed field in _mergeProperties, which callers read through MergeProperties.
 */
using System;
using System.Collections.Generic;
using Redemption;
using Thought.vCards;

namespace RenmeRa.Engine.ContactMerging
{
	public abstract partial class ContactMergerComponent : TalsatoObject, IDisposable
	{
		protected readonly List<EventLog.LogEventProperty> _mergeProperties;

		protected ContactMergerComponent(RDOContactItem contactItem, vCard vCard)
		{
			_mergeProperties = new List<Engine.EventLog.LogEventProperty>();
			Init(contactItem, vCard);
		}

		public abstract bool Merge();

		public RDOContactItem ContactItem { get; protected set; }

		public vCard VCard { get; protected set; }

		public bool ContactDeleted { get; protected set; }

		public IEnumerable<Engine.EventLog.LogEventProperty> MergeProperties
		{
			get
			{
				return _mergeProperties;
			}
		}

		~ContactMergerComponent()
		{
			Dispose(false);
			GC.SuppressFinalize(this);
		}

		public void Dispose()
		{
			// Finalization is not suppressed here, so the finalizer still runs later and calls
			// Dispose(false).
			Dispose(true);
		}
	}
}
