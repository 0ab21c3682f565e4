/*
 * Drives an Outlook task pane hosted through Add-in Express: a grid of log events bound to a
 * LogEventCollection, a status line, and a top strip that shows either user information or a
 * warning. Property-change handlers for the add-in module, the mail analyzer and the registration
 * manager first marshal themselves onto the UI thread with BeginInvoke. They then turn each state
 * into status text, user information, or a push or pop on a stack of warnings whose top entry is
 * the one displayed. Right-click and double-click on grid rows map the row back to a LogEvent,
 * then open, merge or blacklist its mail or contact through RDO COM objects, which are released in
 * finally blocks or using scopes. The first Shown event starts the synchronisation manager, or
 * sets a flag so Addin_OnPropertyChanged starts it once the module creates it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using RenmeRa.Engine.EventLog;
using RenmeRa.Engine.MailAnalysis;
using RenmeRa.Engine.ContactMerging;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Redemption;
using AddinExpress.OL;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Extensions;
using RenmeRa.ComMarshalling;
using RenmeRa.Exceptions;
using RenmeRa.Forms.Messages.Error;
using System.Runtime.InteropServices;
using System.Reflection;
using RenmeRa.CoreUtil;

namespace RenmeRa.Forms
{
	public partial class TaskPanel : AddinExpress.OL.ADXOlForm
	{
		#region Constants
		/// <summary>
		/// Pixels between the bottom of the grid and the top of the clear button, applied in
		/// OnCynevanTaskPanelLayout.
		/// </summary>
		private const int VerticalGap = 7;
		private const int StatusStripHeight = 25;
		private const int ButtonClearHeight = 25;
		#endregion

		#region Private members
		/// <summary>
		/// Reads AddinModule.CurrentInstance on every access, so each handler sees the module
		/// instance current at that moment rather than one captured at construction.
		/// </summary>
		private AddinModule Addin { get { return AddinModule.CurrentInstance; } }
		
		/// <summary>
		/// The log events.
		/// </summary>
		private LogEventCollection _logEvents;
		
		/// <summary>
		/// Indicates whether the pane has not been shown yet.
		/// </summary>
		private bool _firstFormShow;
		
		/// <summary>
		/// Mail analysis.
		/// </summary>
		private MailAnalyzer _mailAnalyzer;
		
		/// <summary>
		/// User information to show.
		/// </summary>
		private string _userInformation;

		/// <summary>
		/// Stack of warning messages.
		/// </summary>
		private readonly Stack<WarningMessage> _warningMessages;
		
		
		/// <summary>
		/// Indicates whether the initialization procedure is waiting for the synchronisation manager.
		/// </summary>
		private bool _waitForSynchronisationManager;
		
		/// <summary>
		/// The contextmenu oppening mouse position.
		/// </summary>
		private Point _cmsMousePosition;

		/// <summary>
        /// The offline observer has been initialized. 
        /// </summary>
        private bool _offlineObserverInitialized;
		#endregion

		#region Initialization & disposing
		public TaskPanel()
		{
			// Starts true so the first Shown event starts the synchronisation manager;
			// StartMailAnalyzer also clears it when the pane starts hidden.
			_firstFormShow = true;
			_warningMessages = new Stack<WarningMessage>();

            // Builds the controls and wires the designer event handlers, including Shown and
            // Layout, which read the fields set above.
            InitializeComponent();
			
			TraceUtil.TraceInformation( "AddinModule - CYNEVAN Panel created" );
		}
		
		/// <summary>
		/// The designer creates the context menu, tooltip and binding source with the components
		/// container, so disposing it disposes them as well.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing && (components != null)) {
				components.Dispose();
			}
			
			// Runs whether called from Dispose() or from the finalizer, so unmanaged cleanup
			// happens on both paths.
			CleanupUnmanagedComponents();
			
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Cleanup unmanaged components.
		/// </summary>
		~TaskPanel()
		{
			// Dispose(false) skips the components container and runs only the unmanaged cleanup
			// and the base call; exceptions are logged so none escapes from the finalizer thread.
			try {
				this.Dispose( false );
				GC.SuppressFinalize(this);
			} catch( Exception e ) {
				AddinModule.CurrentInstance.LogActivityException( e );
			}
		}
		#endregion
		
		#region Private methods
		/// <summary>
		/// True while at least one warning is displayed. ShowUserInformation checks it so user
		/// information does not take over the top strip, where the label and the warning link
		/// occupy the same place.
		/// </summary>
		private bool IsWarningSet { get; set; }

		/// <summary>
        /// Initialize the mail analyzer.
        /// </summary>
		private void InitializeMailAnalyzer() {
			// With no analyzer yet the method returns; a later "MailAnalyzer" property change
			// brings control back here through Addin_OnPropertyChanged.
			if( Addin.MailAnalyzer == null ) {
				return;
			}
            _mailAnalyzer = Addin.MailAnalyzer;
            // From here on, IsRunning and IsCommunicating changes reach
            // MailAnalyzer_OnPropertyChanged.
            _mailAnalyzer.PropertyChanged += MailAnalyzer_OnPropertyChanged;
		}
		
		/// <summary>
		/// Remove every warning message with the given text from the stack, keeping the order of the others.
		/// </summary>
		private void RemoveWarningMessageFromStack( string messageText )
		{
			// Enumerating a Stack yields the top first, so the list runs from top to bottom.
			// Pushing it back from the last index to the first restores that order. Example: top
			// A, B, A, C; removing A leaves [B, C]; pushing C then B gives top B, then C.
			try {
				List<WarningMessage> messages = new List<WarningMessage>();
				messages.AddRange( _warningMessages );
				messages.RemoveAll( w => w.Text == messageText );
				_warningMessages.Clear();
				// The displayed warning is left untouched here, which holds because
				// HideWarning(string) only takes this path when the text is not on top.
				for( int i = messages.Count - 1; i >= 0; i-- ) {
					_warningMessages.Push( messages[i] );
				}
			} catch( Exception ex ) {
				TraceUtil.TraceError( ex );
			}
		}
		
		/// <summary>
		/// Called from any thread; off the UI thread it re-posts itself with the same arguments and
		/// returns.
		/// </summary>
		private void ShowStatus( string text, bool activityIndicator )
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker( () => ShowStatus( text, activityIndicator ) )
					);
					return;
				}
				toolStripStatusLabelInformation.Text = text;
				// ImageAndText also shows the animated loader image set on this label in the
				// designer; Text alone shows the message without it.
				toolStripStatusLabelInformation.DisplayStyle = activityIndicator ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
				toolStripStatusLabelInformation.Visible = true;
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Only hides the label; its text stays until the next ShowStatus.
		/// </summary>
		private void HideStatus()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(HideStatus)
					);
					return;
				}
				toolStripStatusLabelInformation.Visible = false;
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Unlike the other helpers it uses an else branch rather than returning after BeginInvoke,
		/// with the same effect.
		/// </summary>
		private void ShowUserInformation( string text )
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker( () => ShowUserInformation( text ) )
					);
				} else {
					// While a warning is showing, the label stays hidden, but the text is still
					// stored below so HideWarning can restore it once the stack empties.
					if( !IsWarningSet ) {
						labelUserInformation.Text = text;
						labelUserInformation.Visible = true;
					}
					_userInformation = text;
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Compares only the text, not the url. An empty stack gives false, and so does any
		/// exception, after it is logged.
		/// </summary>
		private bool TopWarningMessageIs( string message )
		{
			try {
				return (_warningMessages.Count > 0) && (_warningMessages.Peek().Text == message);
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
				return false;
			}
		}
		
		/// <summary>
		/// Pushes even when the same text is already stacked, so each show needs its own matching
		/// hide to disappear completely.
		/// </summary>
		private void ShowWarning( string text, string url = null )
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker( () => ShowWarning( text, url ) )
					);
				} else {
					_warningMessages.Push( new WarningMessage( text, url ) );
					// The user information label is hidden because the alert icon and link take
					// its place in the top strip.
					labelUserInformation.Visible = false;
					pictureBoxAlert.Visible = true;
					DisplayWarningMessage( new WarningMessage( text, url ) );
					lnkWarning.Visible = true;
					IsWarningSet = true;
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Pops the top entry whatever its text. On an empty stack it still hides the warning area
		/// and restores user information.
		/// </summary>
		private void HideWarning()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(HideWarning)
					);
				} else {
					if( _warningMessages.Count > 0 ) {
						_warningMessages.Pop();
					}
					// When the last warning is gone, the icon and link are hidden and the stored
					// user information comes back. Otherwise the next warning down is displayed,
					// e.g. with offline on top of connectivity problems, popping offline shows the
					// connectivity message.
					if( _warningMessages.Count == 0 ) {
						pictureBoxAlert.Visible = false;
						lnkWarning.Visible = false;
						IsWarningSet = false;
						Invalidate();
						if( !string.IsNullOrEmpty( _userInformation ) ) {
							ShowUserInformation( _userInformation );
						}
					} else {
						DisplayWarningMessage( _warningMessages.Peek() );
					}
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// A warning that no longer applies is popped if it is on top; otherwise every copy of it
		/// is removed from deeper in the stack, so it does not reappear later.
		/// </summary>
		private void HideWarning( string text )
		{
			// Only one copy is popped when the text is on top. Example: top offline, then offline
			// again below it; one hide leaves the second offline warning displayed.
			if( TopWarningMessageIs( text ) ) {
				HideWarning();
			} else {
				RemoveWarningMessageFromStack( text );
			}
		}
		
		/// <summary>
		/// Sets the link label's text, font and clickable range for one warning; the visibility of
		/// the warning area is left to ShowWarning and HideWarning.
		/// </summary>
		private void DisplayWarningMessage( WarningMessage warningMessage )
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker( () => DisplayWarningMessage( warningMessage ) )
					);
				} else {
					lnkWarning.Text = warningMessage.Text;
					// A link warning gets a regular font, and its LinkArea covers the whole text,
					// so any click on it raises LinkClicked. A plain warning is bold with a
					// zero-length LinkArea, so nothing in it is clickable.
					if( warningMessage.IsLink ) {
						lnkWarning.Font = new Font( "Segoe UI", 9f, FontStyle.Regular );
						lnkWarning.LinkArea = new LinkArea( 0, warningMessage.Text.Length );
					} else {
						lnkWarning.Font = new Font( "Segoe UI", 9f, FontStyle.Bold );
						lnkWarning.LinkArea = new LinkArea( 0, 0 );
					}
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Get the index of the row under the mouse when the context menu was opened, or -1.
		/// </summary>
		private int GetContextMenuClickRowIndex( ContextMenuStrip cms, Point mousePos )
		{
			try {
				if( cms != null ) {
					// The mouse position is in screen coordinates. The grid is hit-tested only
					// when the point also falls inside the menu's own client rectangle; otherwise,
					// with a null menu, or on an exception, the result is -1.
					Point clientPos = cms.PointToClient( mousePos );
					if( cms.ClientRectangle.Contains( clientPos ) ) {
						return HitRowIndex( mousePos );
					}
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
			return -1;
		}
		
		/// <summary>
		/// Returns the grid row under a screen position, or -1.
		/// </summary>
		private int HitRowIndex( Point mousePos )
		{
			try {
				// HitTest expects grid client coordinates. It reports RowIndex -1 for the column
				// header and for empty space below the rows.
				Point clientPos = dataGridView1.PointToClient( mousePos );
				DataGridView.HitTestInfo hitTestInfo = dataGridView1.HitTest( clientPos.X, clientPos.Y );
				return hitTestInfo.RowIndex;
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
			return -1;
		}
		#endregion
		
		#region Addin event handlers
		/// <summary>
		/// Only the IsRunning and IsCommunicating properties are acted on; null arguments and other
		/// property names are ignored.
		/// </summary>
		private void MailAnalyzer_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try {
				if( e == null ) {
					return;
				} 
				if( e.PropertyName == "IsRunning") {
					MailAnalyzer_OnChangedIsRunning();
				} else if( e.PropertyName == "IsCommunicating") {
					MailAnalyzer_OnChangedIsCommunicating();
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void MailAnalyzer_OnChangedIsRunning()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(MailAnalyzer_OnChangedIsRunning)
					);
				} else {
					// A stopped analyzer pushes the add-in-off warning. When it runs again, the
					// warning is popped only if it is on top, so a warning pushed later is not
					// removed in its place.
					if( !_mailAnalyzer.IsRunning ) {
						ShowWarning( RenmeRa.Properties.Resources.WTNPANEL_WARNING_ADDIN_IS_OFF );
					} else if( TopWarningMessageIs( RenmeRa.Properties.Resources.WTNPANEL_WARNING_ADDIN_IS_OFF ) ) {
						HideWarning();
					}
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		private void MailAnalyzer_OnChangedIsCommunicating()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(MailAnalyzer_OnChangedIsCommunicating)
					);
				} else {
					TraceUtil.TraceInformation( "CynevanTaskPanel catch change of CynevanMailAnalyzer.IsCommunicating" );
					// A null analyzer counts as not communicating, so the status line is hidden.
					if(( _mailAnalyzer != null ) && _mailAnalyzer.IsCommunicating ) { 
						ShowStatus( RenmeRa.Properties.Resources.ANALYZING_INPUT, true );
					} else {
						HideStatus();
					}
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Plain dispatch on the property name with no thread check; each target method marshals
		/// itself to the UI thread.
		/// </summary>
		private void RegistrationManager_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if( propertyChangedEventArgs.PropertyName == "ExceptionRaised" ) {
				RegistrationManager_OnExceptionRaised();
			} else if( propertyChangedEventArgs.PropertyName == "LicenseStatus" ) {
				RegistrationManager_OnLicenseStatusChanged();
			} else if( propertyChangedEventArgs.PropertyName == "DaysToLicenseExpiration" ) {
				RegistrationManager_OnDaysToLicenseExpirationChanged();
			}
		}
		/// <summary>
		/// An exception has been raised during registration, update the state.
		/// </summary>
		private void RegistrationManager_OnExceptionRaised(){
			// Pops whatever warning is on top, not a specific one.
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(RegistrationManager_OnExceptionRaised)
					);
				} else {
					HideWarning();
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// The registration state has been updated, respond accordingly.
		/// </summary>
		private void RegistrationManager_OnLicenseStatusChanged()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(RegistrationManager_OnLicenseStatusChanged)
					);
				} else {
					TraceUtil.TraceInformation( "CYNEVAN Pane detected that RegistrationManager.LicenseStatus = {0}", Addin.RegistrationManager.LicenseStatus );
					// Each listed status replaces the stored user information text; any other
					// status leaves the label unchanged.
					switch( Addin.RegistrationManager.LicenseStatus ) {
						case LicenseStatus.OK:
							ShowUserInformation( RenmeRa.Properties.Resources.CYNEVAN_REGISTRATION_ANNUAL_LICENSE );
							break;
						case LicenseStatus.TRIAL:
							ShowUserInformation( RenmeRa.Properties.Resources.CYNEVAN_REGISTRATION_TRIAL_LICENSE );
							break;
						case LicenseStatus.GIFT:
							ShowUserInformation( RenmeRa.Properties.Resources.CYNEVAN_REGISTRATION_GIFT_LICENSE );
							break;
						case LicenseStatus.OUT_OF_DATE:
							ShowUserInformation( RenmeRa.Properties.Resources.CYNEVAN_REGISTRATION_OUTOFDATE_LICENSE );
							break;
						case LicenseStatus.BYE:
							ShowUserInformation( RenmeRa.Properties.Resources.CYNEVAN_REGISTRATION_BYE_LICENSE );
							break;
					} 
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Add a warning message if the DaysToLicenseExpiration value has changed due to registration manager polling.
		/// </summary>
		private void RegistrationManager_OnDaysToLicenseExpirationChanged()
		{
			// Marshals before the indent level is captured, so the save and restore below both
			// happen on the UI thread.
			if ( InvokeRequired ) {
				TraceUtil.TraceInformation( "Cynevan pane requires Invoke on RegistrationManager_OnDaysToLicenseExpirationChanged" );
				BeginInvoke(
					new MethodInvoker(RegistrationManager_OnDaysToLicenseExpirationChanged)
				);
				return;
			}
			
			// Trace indentation is saved and restored in finally, so an exception cannot leave
			// later trace output indented.
			int __indentLevel = TraceUtil.IndentLevel;
			try {
				TraceUtil.TraceInformation( "CYNEVAN Pane catch RegistrationManager.DaysToLicenseExpiration changed to {0}", Addin.RegistrationManager.DaysToLicenseExpiration );
				// From 1 to 7 days, a warning is pushed with the day count, e.g. 3, formatted into
				// the trial or the regular expiry text. Zero and negative values both push the
				// buy-license warning linked to the personal page. Above 7 nothing happens. Every
				// change that lands in range pushes one more warning onto the stack.
				if((Addin.RegistrationManager.DaysToLicenseExpiration <= 7 ) && (Addin.RegistrationManager.DaysToLicenseExpiration >= 1 ) ) {
					ShowWarning(
						string.Format( 
						(Addin.RegistrationManager.LicenseStatus == LicenseStatus.TRIAL) ? RenmeRa.Properties.Resources.WTNPANEL_REGISTRATION_TRIAL_LICENSE_EXPIRES_IN_FMT : RenmeRa.Properties.Resources.WTNPANEL_REGISTRATION_LICENSE_EXPIRES_IN_FMT, 
						Addin.RegistrationManager.DaysToLicenseExpiration
						)
						);
				} else if(Addin.RegistrationManager.DaysToLicenseExpiration == 0 ) {
					ShowWarning( 
						RenmeRa.Properties.Resources.WTNPANEL_REGISTRATION_BUY_LICENSE,
						Addin.PersonalPageUrl
					);
				} else if(Addin.RegistrationManager.DaysToLicenseExpiration < 0 ) {
					ShowWarning( 
						RenmeRa.Properties.Resources.WTNPANEL_REGISTRATION_BUY_LICENSE,
						Addin.PersonalPageUrl
					);
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			} finally {
				TraceUtil.IndentLevel = __indentLevel;
			}
		}
		
		/// <summary>
		/// Routes add-in module property changes by name to the matching handler.
		/// </summary>
		private void Addin_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try {
				// A separate if, not part of the chain below, so this check runs for every event;
				// it only acts while CynevanTaskPanelShown has left the panel waiting for a
				// manager.
				if( _waitForSynchronisationManager && ( e.PropertyName == "SynchronisationManager" ) ) {
					Addin_OnSynchronisationManagerChanged();
				} 
				if( e.PropertyName == "AddinState" ) {
					AddinState_OnChanged();
				} else if( e.PropertyName == "AddinActive" ) {
					Addin_OnChangedAddinActive();
				} else if( e.PropertyName == "IsRegistered" ) {
					Addin_OnChangedIsRegistered();
				} else if( e.PropertyName == "IsCynevanOn" ) {
					Addin_OnChangedIsCynevanOn();
				} else if( e.PropertyName == "CaltadexServerHasConnectivyProblems" ) {
					Addin_OnChangedCaltadexServerHasConnectivyProblems();
				} else if (e.PropertyName == "MailAnalyzer") {
                    InitializeMailAnalyzer();
                } else if (e.PropertyName == "RdoSession") {
                    InitializeRdoSession();
                }
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Runs on the raising thread. A null manager keeps the panel waiting; a non-null one
		/// clears the flag first, so later changes of this property do not start it again.
		/// </summary>
		private void Addin_OnSynchronisationManagerChanged()
		{
			int __indentLevel = TraceUtil.IndentLevel;
			
			try {
				TraceUtil.TraceInformation( "CYNEVAN task panel detected the synchronisation manager has changed" );
				TraceUtil.Indent();
				if( Addin.SynchronisationManager == null ) {
					TraceUtil.TraceInformation( "It is null, wait for its instantiation" );
				} else {
					TraceUtil.TraceInformation( "It is instantiated, start it" );
					_waitForSynchronisationManager = false;
					Addin.StartSynchronisationManager();
				}
				
			} finally {
				TraceUtil.IndentLevel = __indentLevel;
			}
		}
		
		/// <summary>
		/// Keeps the add-in-off warning in step with IsCynevanOn, with a separate warning while the
		/// add-in is updating.
		/// </summary>
		private void Addin_OnChangedIsCynevanOn()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(Addin_OnChangedIsCynevanOn)
					);
				} else {
					// When switched on, the add-in-off warning is popped only if it is on top.
					// When switched off during an update, the updating warning is pushed.
					// Otherwise the add-in-off warning is pushed unless it is already on top, so
					// repeated off events do not stack the same message twice in a row.
					if( Addin.IsCynevanOn ) {
						if( TopWarningMessageIs( RenmeRa.Properties.Resources.WTNPANEL_WARNING_ADDIN_IS_OFF ) ) {
							HideWarning();
						}
					} else {
						CynevanAddinState addinState = Addin.AddinState;
						if( addinState == CynevanAddinState.UpdatingClickTwice ) {
							ShowWarning( RenmeRa.Properties.Resources.WTNPANEL_WARNING_UPDATING );
						} else if (!TopWarningMessageIs(RenmeRa.Properties.Resources.WTNPANEL_WARNING_ADDIN_IS_OFF)) {
							ShowWarning( RenmeRa.Properties.Resources.WTNPANEL_WARNING_ADDIN_IS_OFF );
						}
					}
				}
			} catch(Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		private void Addin_OnChangedAddinActive()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(Addin_OnChangedAddinActive)
					);
				} else {
					TraceUtil.TraceInformation( "CynevanTaskPanel catch change of AddinModule.AddinActive" );
					if( Addin.AddinActive ) {
						// Uses the text-based HideWarning, so the inactive warning is removed even
						// when other warnings were pushed after it.
						HideWarning( RenmeRa.Properties.Resources.ADDIN_IS_INACTIVE );
					} else {
						ShowWarning( RenmeRa.Properties.Resources.ADDIN_IS_INACTIVE );
					}
				}
			} catch(Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		private void Addin_OnChangedIsRegistered()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(Addin_OnChangedIsRegistered)
					);
				} else {
					TraceUtil.TraceInformation( "CynevanTaskPanel catch change of AddinModule.IsRegistered" );
					// An unregistered add-in shows a waiting message without the loader image.
					if( Addin.IsRegistered ) {
						HideStatus();
					} else {
						ShowStatus( RenmeRa.Properties.Resources.WAITING_FOR_REGISTRATION, false );
					}
				}
			} catch(Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		private void AddinState_OnChanged()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(AddinState_OnChanged)
					);
				} else {
					TraceUtil.TraceInformation( "CYNEVAN Panel catch change of AddinState = {0}", Addin.AddinState );
					UpdateComponents_AddinState();
				}
			} catch(Exception ex ) {
				Addin.LogActivityException(ex);
			}			
		}

		/// <summary>
		/// Runs on the UI thread, called from AddinState_OnChanged.
		/// </summary>
		private void UpdateComponents_AddinState()
		{
			TraceUtil.TraceInformation( "Updating CynevanTaskPanel UI with AddinState = {0}", Addin.AddinState );
			switch( Addin.AddinState ) {
				// Interrupted initialisation hides the status and pushes a warning.
				// PendingForLogin only changes the user information. UpdatingClickTwice only hides
				// the status, because its warning comes from Addin_OnChangedIsCynevanOn.
				// PendingForAccessKey and unlisted states change nothing.
				case CynevanAddinState.InitializationInterrupted:
					HideStatus();
					ShowWarning( RenmeRa.Properties.Resources.WTNPANEL_WARNING_INITIALIZATION_INTERRUPTED );
					break;
				case CynevanAddinState.PendingForLogin:
					ShowUserInformation( RenmeRa.Properties.Resources.CYNEVAN_UNREGISTERED_LICENSE );
					break;
				case CynevanAddinState.UpdatingClickTwice:
					HideStatus();
					break;
				case CynevanAddinState.PendingForAccessKey:
					break;
			}
		}
		
		private void Addin_OnChangedCaltadexServerHasConnectivyProblems()
		{
			int __indentLevel = TraceUtil.IndentLevel;
			
			try {
				TraceUtil.TraceInformation( "CYNEVAN pane detected a change in CaltadexServerHasConnectivyProblems" );
				TraceUtil.Indent();
				// Problems push the connectivity warning; their end removes it from the top or
				// from anywhere deeper in the stack.
				if( Addin.CaltadexServerHasConnectivyProblems ) {
					TraceUtil.TraceInformation( "There are connectivity problems" );
					ShowWarning( RenmeRa.Properties.Resources.WTNPANEL_CONNECTIVITY_PROBLEMS );
				} else {
					TraceUtil.TraceInformation( "There is no more connectivity problem" );
					HideWarning( RenmeRa.Properties.Resources.WTNPANEL_CONNECTIVITY_PROBLEMS );
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			} finally {
				TraceUtil.IndentLevel = __indentLevel;
			}
		}
		#endregion
		
		#region CYNEVAN pane event handlers
		
		/// <summary>
        /// Update graphical elements in response to offline/online state change of the Outlook session.
        /// </summary>
        private void RdoSessionOnOnOfflineStateChange() {
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(RdoSessionOnOnOfflineStateChange)
					);
				} else {
					// The Outlook session going offline pushes a warning; going back online removes
					// the offline warning.
					if( Addin.RdoSession.Offline ) {
						ShowWarning( RenmeRa.Properties.Resources.SESSION_IS_OFFLINE );
					} else {
						HideWarning( RenmeRa.Properties.Resources.SESSION_IS_OFFLINE );
					}
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
        }
		
		/// <summary>
		/// Any change to the bound list triggers a re-sort, which UpdateEventList posts to the UI
		/// thread.
		/// </summary>
		private void EventsListChanged(object sender, ListChangedEventArgs e)
		{
			try {
				UpdateEventList();
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void WarningMessage_OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker( () => WarningMessage_OnLinkClicked( sender, e ) )
					);
				} else {
					// Acts on the warning currently on top, which is the one displayed. Only a
					// warning with a url is opened, through the shell's Process.Start.
					lnkWarning.LinkVisited = true;
					if( _warningMessages.Count > 0 ) {
						WarningMessage warningMessage = _warningMessages.Peek();
						if( (warningMessage != null) && warningMessage.IsLink ) {
							System.Diagnostics.Process.Start( warningMessage.Url );
						}
					}
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Cancels the menu when the right-click is not on a data row. Otherwise it keeps the
		/// screen position so the item handlers can resolve the same row again after the menu
		/// closes.
		/// </summary>
		private void OnContextMenuOpening(object sender, CancelEventArgs e)
		{
			try {
				Point mousePosition = Control.MousePosition;
				if( GetContextMenuClickRowIndex( sender as ContextMenuStrip, mousePosition ) == -1 ) {
					e.Cancel = true;
				} else {
					_cmsMousePosition = mousePosition;
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Blacklists the contact of the right-clicked row, or the addresses it carries when no
		/// contact item exists.
		/// </summary>
		private void OnContextMenuClickBlacklistContact(object sender, EventArgs e)
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new Action<object, EventArgs>(OnContextMenuClickBlacklistContact), sender, e
					);
					return;
				}
				// The row is resolved again from the position saved when the menu opened; -1 ends
				// the handler.
				int rowIndex = GetContextMenuClickRowIndex( contextMenuStrip1, _cmsMousePosition );
				if( rowIndex == -1 ) {
					return;
				}
				// The grid row index is used directly as the index into _logEvents.
				LogEvent logEvent = _logEvents[rowIndex];
				if( logEvent == null ) {
					return;
				}
				RDOContactItem contactItem = null;
				try {
					contactItem = logEvent.GetContactItem( Addin.RdoSession );
					if( contactItem != null ) {
						// A false result shows the disconnected message and sets the add-in
						// inactive. The log event stays in the log on this path.
						if( !contactItem.Blacklist( Addin.RdoSession ) ) {
							MessageBox.Show(
								RenmeRa.Properties.Resources.CYNEVAN_EXCHANGE_DISCONNECTED,
								AddinModule.CurrentInstance.AddinName,
								MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation
							);
							Addin.AddinActive = false;
						}
					} else {
						// Without a contact item, the sender address is blacklisted if it is a
						// valid email address. With no sender, every email address found in the
						// vCard is blacklisted. In both cases the event is removed from the log
						// afterwards.
						TraceUtil.TraceInformation( "No contact item for this log event, reuse log event" );
						string senderAddress = logEvent.SenderAddress;
						if( !string.IsNullOrEmpty( senderAddress ) ) {
							if( !senderAddress.IsEmailAddress() ) {
								TraceUtil.TraceInformation( "This is not an SMTP address, skip" );
							} else {
								TraceUtil.TraceInformation( "Blacklist address {0}", senderAddress );
								Addin.AddBlacklistedAddress( senderAddress );
							}
						} else {
							TraceUtil.TraceInformation( "No sender address in log event, reuse any email address in vcard" );
							foreach( string address in logEvent.AddressesInVCard ) {
								if( address.IsEmailAddress() ) {
									TraceUtil.TraceInformation( "Blacklist address {0}", address );
									Addin.AddBlacklistedAddress( address );
								}
							}
						}
						Addin.EventLogger.RemoveFromLog( logEvent );
						TraceUtil.TraceInformation( "Removed Event from event logger: {0}", logEvent );
					}
				} finally {
					// Releases the contact even when an exception is thrown; it is called with
					// null when no contact was found.
					SafeMarshal.ReleaseComObject( contactItem );
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void OnContextMenuClickOpenContact(object sender, EventArgs e)
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new Action<object, EventArgs>(OnContextMenuClickOpenContact), sender, e
					);
					return;
				}
				int rowIndex = GetContextMenuClickRowIndex( contextMenuStrip1, _cmsMousePosition );
				if( rowIndex != -1 ) {
					LogEvent logEvent = _logEvents[rowIndex];
					if( logEvent != null ) {
						RDOContactItem contactItem = null;
						try {
							contactItem = logEvent.GetContactItem( Addin.RdoSession );
							if( contactItem != null ) {
								// Missing.Value fills the two optional COM parameters of Display.
								contactItem.Display( Missing.Value, Missing.Value );
							}
						} finally {
							SafeMarshal.ReleaseComObject( contactItem );
						}
					}
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void OnClickOpenMail(object sender, EventArgs e)
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new Action<object, EventArgs>(OnClickOpenMail), sender, e
					);
					return;
				}
				int rowIndex = GetContextMenuClickRowIndex( contextMenuStrip1, _cmsMousePosition );
				if( rowIndex == -1 ) {
					return;
				}
				LogEvent logEvent = _logEvents[rowIndex];
				if( logEvent == null ) {
					return;
				}
				// The mail item is released in finally whether or not it could be displayed.
				RDOMail mailItem = logEvent.GetMailItem( Addin.RdoSession );
				try {
					if( mailItem != null ) {
						mailItem.Display( Missing.Value, Missing.Value );
					}
				} finally {
					SafeMarshal.ReleaseComObject( mailItem );
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void OnClickClear(object sender, EventArgs e)
		{
			try {
				// Clearing empties the event logger; with no module or logger the click is
				// ignored.
				if( Addin == null ) {
					TraceUtil.TraceWarning( "CynevanTaskPanel.OnClickClear: the Addin is null, leave" );
					return;
				}
				if( Addin.EventLogger == null ) {
					TraceUtil.TraceInformation( "CynevanTaskPanel.OnClickClear: the Addin's EventLogger is null, leave" );
					return;
				}
				Addin.EventLogger.ResetEvents();
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			try {
				if( _logEvents == null ) {
					return;
				}
				// The bounds check rejects the column header, whose RowIndex is -1, and any index
				// past the end of the collection.
				if( (e.RowIndex < 0) || (e.RowIndex >= _logEvents.Count) ) {
					return;
				}
				LogEvent logEvent = _logEvents[e.RowIndex];
				if( logEvent == null ) {
					return;
				}
				CynevanLogEventType eventType = logEvent.Type;
				// Both ambiguity types, regular and flashback, open the ambiguity dialog; every
				// other type opens the details dialog.
				if( (eventType == CynevanLogEventType.CynevanAmbiguity) || (eventType == CynevanLogEventType.CynevanFlashbackAmbiguity) ) {
					OnCellDoubleClick_AmbiguityLogEvent( logEvent );
				} else {
					OnCellDoubleClick_RegularLogEvent( logEvent );
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Let the user resolve an ambiguity and merge the chosen contact.
		/// </summary>
		private void OnCellDoubleClick_AmbiguityLogEvent( LogEvent logEvent )
		{
			try {
				using( LogAmbiguityForm ambiguityForm = new LogAmbiguityForm( logEvent.Ambiguity ) ) {
					ambiguityForm.ShowDialog();
					// Closing the dialog without a selection ends here, before any COM object is
					// obtained.
					if( ambiguityForm.SelectedContact == null ) {
						return;
					}
					try {
						// Each COM object is wrapped in a using so it is released on every exit. A
						// COMException while fetching the mail or the contact is traced as a
						// warning and skips the merge.
						using( ComWrapper<RDOMail> mail = new ComWrapper<RDOMail>( logEvent.GetMailItem( Addin.RdoSession ) ) ) {
							if( mail.ComObject == null ) {
								return;
							}
							try {
								using( ComWrapper<RDOContactItem> contact = new ComWrapper<RDOContactItem>( ambiguityForm.SelectedContact.GetContactItem( Addin.RdoSession ) ) ) {
									if( contact.ComObject == null ) {
										return;
									}
									// The last argument is true only for flashback ambiguities.
									using( ContactMerger merger = new ContactMerger(
										contact.ComObject,
										false,
										logEvent.Ambiguity.VCard,
										logEvent.SignatureSnippet,
										mail.ComObject,
										logEvent.Type == CynevanLogEventType.CynevanFlashbackAmbiguity
									) ) {
										merger.Merge();
									}
									// The event is removed from the log only after Merge returns
									// and the merger is disposed, so a failed merge leaves it
									// listed.
									EventLogger eventLogger = Addin.EventLogger;
									if( eventLogger != null ) {
										eventLogger.RemoveFromLog( logEvent );
									}
								}
							} catch( COMException ) {
								TraceUtil.TraceWarning( "{0} - Cannot retrieve the contact item", MethodBase.GetCurrentMethod().Name );
							}
						}
					} catch( COMException ) {
						TraceUtil.TraceWarning( "{0} - Cannot retrieve the mail item", MethodBase.GetCurrentMethod().Name );
					}
				}
			} catch( MapiException ex ) {
				// A MAPI network error shows the connectivity dialog and marks the server as
				// having connectivity problems; other MAPI errors are only traced.
				if( ex.ErrorCode == MapiException.ErrorCodeType.NetworkError ) {
					using( ConnectivityIssueError errorForm = new ConnectivityIssueError() ) {
						errorForm.ShowDialog();
						Addin.CaltadexServerHasConnectivyProblems = true;
					}
				} else {
					TraceUtil.TraceError( "{0} - Unexpected MAPI exception", MethodBase.GetCurrentMethod().Name );
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// Show the log event details and open the mail or the contact on request.
		/// </summary>
		private void OnCellDoubleClick_RegularLogEvent( LogEvent logEvent )
		{
			try {
				using( LogEventForm logEventForm = new LogEventForm( logEvent ) ) {
					logEventForm.ShowDialog();
					// Mail takes precedence: the contact is only opened when the dialog did not
					// ask for the mail.
					if( logEventForm.OpenMailInspectorRequired ) {
						using( ComWrapper<RDOMail> mail = new ComWrapper<RDOMail>( logEvent.GetMailItem( Addin.RdoSession ) ) ) {
							if( mail.ComObject != null ) {
								mail.ComObject.Display( Missing.Value, Missing.Value );
							} else {
								TraceUtil.TraceWarning( "{0} - Cannot retrieve the mail item", MethodBase.GetCurrentMethod().Name );
							}
						}
					} else if( logEventForm.OpenContactInspectorRequired ) {
						using( ComWrapper<RDOContactItem> contact = new ComWrapper<RDOContactItem>( logEvent.GetContactItem( Addin.RdoSession ) ) ) {
							if( contact.ComObject != null ) {
								contact.ComObject.Display( Missing.Value, Missing.Value );
							} else {
								TraceUtil.TraceWarning( "{0} - Cannot retrieve the contact item", MethodBase.GetCurrentMethod().Name );
							}
						}
					}
				}
			} catch( MapiException ex ) {
				if( ex.ErrorCode == MapiException.ErrorCodeType.NetworkError ) {
					using( ConnectivityIssueError errorForm = new ConnectivityIssueError() ) {
						errorForm.ShowDialog();
						Addin.CaltadexServerHasConnectivyProblems = true;
					}
				} else {
					TraceUtil.TraceError( "{0} - Unexpected MAPI exception", MethodBase.GetCurrentMethod().Name );
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		private void OnAdxCloseButtonClick(object sender, ADXOlForm.ADXCloseButtonClickEventArgs e)
		{
			try {
				TraceUtil.TraceInformation( "The user has clicked on the CYNEVAN panel's close button" );
				// The close button is passed to the module, and CloseForm = false stops Add-in
				// Express from closing the pane itself.
				Addin.ProcessCloseCynevanPanelByUser();
				e.CloseForm = false;
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		/// <summary>
		/// The window is about to show itself for the first time.
		/// </summary>
		private void CynevanTaskPanelAdxBeforeFormShow()
		{
			// Runs before the pane is first shown, either keeping it hidden or setting its
			// caption.
			int __indentLevel = TraceUtil.IndentLevel;
			
			try {
				TraceUtil.TraceInformation( "Before showing the Task pane" );
				TraceUtil.Indent();
				// When the setting hides the pane, the analyzer is started directly from here.
				// Otherwise only the caption is set, to the short add-in name followed by the
				// version in parentheses.
				if( Properties.Settings.Default.CynevanPanelIsHidden ) {
					TraceUtil.TraceInformation( "The CynevanPanelIsHidden parameter is set => do not show CYNEVAN pane" );
					Visible = false;
					StartMailAnalyzer();
				} else {
					TraceUtil.TraceInformation( "Ok, show the pane" );
					Text = RenmeRa.Properties.Resources.ADDIN_SHORTNAME + " (" + Addin.AddinVersion + ")";
				}
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			} finally {
				TraceUtil.IndentLevel = __indentLevel;
			}
		}
		
		/// <summary>
		/// Start the mail analyzer.
		/// </summary>
		private void StartMailAnalyzer()
		{
			try {
				TraceUtil.TraceInformation( "Request to start mail analyzer" );
				// Starts only when an analyzer exists, is not already running, and the module is
				// logged in; store event processing starts right after the analyzer.
				if( (Addin.MailAnalyzer != null) && !Addin.MailAnalyzer.IsRunning ) {
					if( Addin.AddinState == CynevanAddinState.LoggedIn ) {
						 Addin.MailAnalyzer.Start(true);
						 Addin.LogActivity( LogActivityType.StartCynevan, "CYNEVAN {0} started from CYNEVAN task panel first show", Addin.AddinVersion );
						 Addin.StartProcessingStoreEvents();
						 TraceUtil.TraceInformation( "Start processing store events" );
					} else {
						TraceUtil.TraceInformation( "The addin is not logged in, do not start the analyzer" );
					}
				} else {
					TraceUtil.TraceWarning( "In CynevanTaskPanelAdxAfterFormShow, the mail analyzer is null, cannot start!" );
				}
				// Cleared whatever branch ran, so a later Shown event does not start the
				// synchronisation manager.
				_firstFormShow = false;
			} catch(Exception ex) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void CynevanTaskPanelShown(object sender, System.EventArgs e)
		{
			int __indentLevel = TraceUtil.IndentLevel;

			try {
				// Only the first Shown event acts. An existing manager is started at once;
				// otherwise the waiting flag lets Addin_OnPropertyChanged start it when the module
				// creates one.
				if( _firstFormShow ) {
					_firstFormShow = false;
					TraceUtil.TraceInformation( "CYNEVAN task panel shown, try to start synchronisation manager" );
					TraceUtil.Indent();
					if( Addin.SynchronisationManager != null ) {
						TraceUtil.TraceInformation( "Starting existing synchronisation manager" );
						Addin.StartSynchronisationManager();
					} else {
						TraceUtil.TraceInformation( "Synchronisation manager not instantiated yet, wait until it exists" );
						_waitForSynchronisationManager = true;
					}
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			} finally {
				TraceUtil.IndentLevel = __indentLevel;
			}
		}
		
		/// <summary>
		/// The taskPane has been resized, resize the data grid view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCynevanTaskPanelLayout(object sender, LayoutEventArgs e)
		{
			try {
				// Every layout pass places the controls by hand from the pane size. Example: a
				// 300x500 pane gives a 280x396 grid at (10,40), with its bottom at 436. That
				// leaves 64 px below the grid for the 7 px gap, the clear button and what lies
				// beneath.
				dataGridView1.Location = new Point( 10, 40 );
				dataGridView1.Size = new Size( 
					Width - 20 , 
					Height - dataGridView1.Top - 64
					);
				
				// The label and the warning link share the strip at y=10, and only one of them is
				// visible at a time. The link starts at x=38, after the 16x16 alert icon at x=10,
				// and spans Width-48, i.e. 252 on a 300 px pane.
				labelUserInformation.Location = new Point( 10, 10 );
				labelUserInformation.Size = new Size( dataGridView1.Width , 20 );
				
				pictureBoxAlert.Location = new Point( 10 , 12 );
				pictureBoxAlert.Size = new Size( 16 , 16 );
				
				lnkWarning.Location = new Point( 38, 10 );
				lnkWarning.Size = new Size( Width - 38 - 10 , 20 );
				
				// The button is right-aligned with a 10 px margin and placed VerticalGap below the
				// grid, e.g. y = 436 + 7 = 443.
				btnClearEvents.Location = new Point( Width - 10 - btnClearEvents.Width, dataGridView1.Bottom + VerticalGap );
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		
		private void DataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			// Column 1 is the type image column, following the designer order of timestamp, type
			// image, contact name. Header cells (RowIndex -1) get no tooltip.
			if( (e.ColumnIndex == 1) && (e.RowIndex >= 0) ) {
				LogEvent logEvent = logEventsBindingSource[e.RowIndex] as LogEvent;
				if( logEvent != null ) {
					string toolTipFormat = null;
					// Each event type has its own format, filled with the event timestamp; an
					// unlisted type leaves ToolTipText unset.
					switch( logEvent.Type ) {
						case CynevanLogEventType.CynevanContactCreation:
							toolTipFormat = RenmeRa.Properties.Resources.WTNPANEL_CREATION_TOOLTIP_FMT;
							break;
						case CynevanLogEventType.CynevanContactEdition:
							toolTipFormat = RenmeRa.Properties.Resources.WTNPANEL_EDITION_TOOLTIP_FMT;
							break;
						case CynevanLogEventType.CynevanAmbiguity:
							toolTipFormat = RenmeRa.Properties.Resources.WTNPANEL_AMBIGUITY_TOOLTIP_FMT;
							break;
						case CynevanLogEventType.CynevanFlashbackCreation:
							toolTipFormat = RenmeRa.Properties.Resources.WTNPANEL_CREATION_FB_TOOLTIP_FMT;
							break;
						case CynevanLogEventType.CynevanFlashbackEdition:
							toolTipFormat = RenmeRa.Properties.Resources.WTNPANEL_EDITION_FB_TOOLTIP_FMT;
							break;
						case CynevanLogEventType.CynevanFlashbackAmbiguity:
							toolTipFormat = RenmeRa.Properties.Resources.WTNPANEL_AMBIGUITY_FB_TOOLTIP_FMT;
							break;
					}
					if( toolTipFormat != null ) {
						e.ToolTipText = string.Format( toolTipFormat, logEvent.TimeStamp );
					}
				}
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Disables only the grid and the clear button; the warning link stays usable.
		/// </summary>
		public void DisableUserInterface()
		{
			try {
				dataGridView1.Enabled = false;
				btnClearEvents.Enabled = false;
			} catch( Exception ex ) {
				Addin.LogActivityException(ex);
			}
		}
		
		public void UpdateEventList()
		{
			try {
				if( InvokeRequired ) {
					BeginInvoke(
						new MethodInvoker(UpdateEventList)
					);
					return;
				}
				// The designer sets DataSource to the LogEventCollection type itself, so the cast
				// gives null until a collection instance is assigned, and nothing is sorted.
				if( logEventsBindingSource != null ) {
					LogEventCollection logEvents = logEventsBindingSource.DataSource as LogEventCollection;
					if( logEvents != null ) {
						logEvents.Sort();
					}
				}
			} catch( Exception ex ) {
				AddinModule.CurrentInstance.LogActivityException(ex);
			}
		}
		#endregion
		
		#region Nested types
		/// <summary>
		/// A warning message, optionally linked to an url.
		/// </summary>
		internal class WarningMessage
		{
			/// <summary>
			/// Immutable after construction; the stack compares entries by Text alone.
			/// </summary>
			public string Text { get; private set; }
			
			public string Url { get; private set; }
			
			/// <summary>
			/// A warning built without a url is not a link.
			/// </summary>
			public WarningMessage( string text ) : this( text, null )
			{
			}
			
			public WarningMessage( string text, string url )
			{
				Text = text;
				Url = url;
			}
			
			public bool IsLink {
				// A null or empty url makes the warning plain text; any other value makes it
				// clickable.
				get { return !string.IsNullOrEmpty( Url ); }
			}
		}
		#endregion
	}
}
