using System;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.EventLog;
using RenmeRa.WCF;
using Redemption;

namespace RenmeRa.Forms
{
	/// <summary>
	/// The part of the panel that joins it to the add-in: it binds the event list to the add-in's
	/// EventLogger and subscribes the handlers of the other part, then lets them go again.
	/// </summary>
	public partial class TaskPanel
	{
		#region Private members
		/// <summary>
		/// Indicates whether the add-in's events are subscribed.
		/// </summary>
		private bool _addinEventsWired;

		/// <summary>
		/// The registration manager whose changes are followed.
		/// </summary>
		private RegistrationManager _registrationManager;

		/// <summary>
		/// The session whose offline state is followed.
		/// </summary>
		private RDOSession _observedRdoSession;
		#endregion

		#region Wiring
		/// <summary>
		/// The pane is about to be shown for the first time: join it to the add-in.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			WireAddinEvents();
		}

		/// <summary>
		/// Subscribe the add-in, registration, analyzer and session handlers and bind the event
		/// list. A second call does nothing.
		/// </summary>
		private void WireAddinEvents()
		{
			int __indentLevel = TraceUtil.IndentLevel;

			try {
				if( _addinEventsWired || ( Addin == null ) ) {
					return;
				}
				TraceUtil.TraceInformation( "Joining the CYNEVAN task panel to the add-in" );
				TraceUtil.Indent();
				_addinEventsWired = true;

				Addin.PropertyChanged += Addin_OnPropertyChanged;

				_registrationManager = Addin.RegistrationManager;
				if( _registrationManager != null ) {
					_registrationManager.PropertyChanged += RegistrationManager_OnPropertyChanged;
				}

				InitializeMailAnalyzer();
				InitializeRdoSession();
				BindEventList();
				UpdateComponents_AddinState();
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			} finally {
				TraceUtil.IndentLevel = __indentLevel;
			}
		}

		/// <summary>
		/// Follow the offline state of the add-in's current session; a replaced session is let go.
		/// </summary>
		private void InitializeRdoSession()
		{
			// The event logger is made at MAPI logon, just before the session; a panel
			// loaded before then binds the event list now.
			if( _logEvents == null ) {
				BindEventList();
			}
			RDOSession rdoSession = Addin.RdoSession;
			if( rdoSession == _observedRdoSession ) {
				return;
			}
			if( _observedRdoSession != null ) {
				_observedRdoSession.OnOfflineStateChange -= RdoSessionOnOnOfflineStateChange;
			}
			_observedRdoSession = rdoSession;
			_offlineObserverInitialized = false;
			if( _observedRdoSession == null ) {
				return;
			}
			_observedRdoSession.OnOfflineStateChange += RdoSessionOnOnOfflineStateChange;
			_offlineObserverInitialized = true;
			TraceUtil.TraceInformation( "CYNEVAN task panel follows the offline state of the session" );
			// Only an offline session changes the display now; an online one has no warning to pop.
			if( _observedRdoSession.Offline ) {
				ShowWarning( RenmeRa.Properties.Resources.SESSION_IS_OFFLINE );
			}
		}

		/// <summary>
		/// Show the add-in's logged events in the grid; the list raises its changes on the grid's
		/// thread.
		/// </summary>
		private void BindEventList()
		{
			EventLogger eventLogger = Addin.EventLogger;
			if( eventLogger == null ) {
				TraceUtil.TraceWarning( "The add-in has no event logger, the CYNEVAN task panel shows no event" );
				return;
			}
			_logEvents = eventLogger.Events;
			if( _logEvents == null ) {
				return;
			}
			_logEvents.BoundControl = dataGridView1;
			logEventsBindingSource.DataSource = _logEvents;
			// Bound again once the list is given: under Mono the grid's columns otherwise stay unbound.
			dataGridView1.DataSource = null;
			dataGridView1.DataSource = logEventsBindingSource;
			_logEvents.ListChanged += EventsListChanged;
			UpdateEventList();
		}

		/// <summary>
		/// Unsubscribe everything WireAddinEvents subscribed. Runs on both dispose paths.
		/// </summary>
		private void CleanupUnmanagedComponents()
		{
			try {
				if( _logEvents != null ) {
					_logEvents.ListChanged -= EventsListChanged;
					if( _logEvents.BoundControl == dataGridView1 ) {
						_logEvents.BoundControl = null;
					}
					_logEvents = null;
				}
				if( _observedRdoSession != null ) {
					_observedRdoSession.OnOfflineStateChange -= RdoSessionOnOnOfflineStateChange;
					_observedRdoSession = null;
					_offlineObserverInitialized = false;
				}
				if( _mailAnalyzer != null ) {
					_mailAnalyzer.PropertyChanged -= MailAnalyzer_OnPropertyChanged;
					_mailAnalyzer = null;
				}
				if( _registrationManager != null ) {
					_registrationManager.PropertyChanged -= RegistrationManager_OnPropertyChanged;
					_registrationManager = null;
				}
				if( _addinEventsWired && ( AddinModule.CurrentInstance != null ) ) {
					AddinModule.CurrentInstance.PropertyChanged -= Addin_OnPropertyChanged;
				}
				_addinEventsWired = false;
			} catch( Exception ex ) {
				TraceUtil.TraceError( ex );
			}
		}
		#endregion
	}
}
