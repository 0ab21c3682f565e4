/*
 * Starts and stops the add-in's mail analyzer, shows and hides its task panes, saves and restores
 * the command bar's placement, and decides which context-menu entries appear for selected mails,
 * contacts and folders. On Outlook 2010 and later, pairs of ribbon and backstage buttons are
 * switched by the RibbonButtonOnOffMode and RibbonButtonHideShowMode setters. The on/off command
 * bar button instead changes its caption. TurnCynevanOn and TurnCynevanOff change IsCynevanOn only
 * after MailAnalyzer has started or stopped. Pane visibility is written to
 * Settings.Default.CynevanPanelIsHidden and saved before the panes are updated, and most handlers
 * pass any exception to LogActivityException instead of letting it escape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using AddinExpress.MSO;
using RenmeRa.WCF;
using RenmeRa.Properties;
using RenmeRa.CoreUtil.Trace;
using System.Diagnostics;
using Redemption;
using RenmeRa.ComMarshalling;
using Outlook = Microsoft.Office.Interop.Outlook;
using RenmeRa.Extensions;
using AddinExpress.OL;
using System.Windows.Forms;
using RenmeRa.Forms;
using System.Reflection;

namespace RenmeRa
{
	public partial class AddinModule : ADXAddinModule, INotifyPropertyChanged
	{
		#region Cynevan Ribbon

		#region CommandBar Button

		/// <summary>
		/// The value names the action the visible buttons offer: TurnOff shows the Turn Off ribbon
		/// and backstage buttons and hides Turn On, and any other value does the reverse.
		/// </summary>
		private CynevanRibbonButtonOnOffMode RibbonButtonOnOffMode
		{
			get { return _ribbonButtonOnOffMode; }
			set
			{
				using (TraceUtil.TraceIndent())
				{
					try
					{
						TraceUtil.TraceInformation("Set RibbonButtonOnOffMode={0}", value);
						using (TraceUtil.TraceIndent())
						{
							// The field is stored before the version check, so on hosts older than
							// 2010 the getter still returns the last value set even though no
							// button changes.
							_ribbonButtonOnOffMode = value;
							if (HostMajorVersion < (int)OutlookVersionNumber.Outlook2010)
							{
								TraceUtil.TraceInformation("Outlook < 2010, leave");
								return;
							}

							if (value == CynevanRibbonButtonOnOffMode.TurnOff)
							{
								TraceUtil.TraceInformation("Display Turn Off buttons");
								_adxBackstageGroupButtonTurnOff.Visible = true;
								_adxRibbonButtonTurnOff.Visible = true;

								TraceUtil.TraceInformation("Undisplay Turn On buttons");
								_adxBackstageGroupButtonTurnOn.Visible = false;
								_adxRibbonButtonTurnOn.Visible = false;
							}
							else
							{
								TraceUtil.TraceInformation("Display Turn On buttons");
								_adxBackstageGroupButtonTurnOn.Visible = true;
								_adxRibbonButtonTurnOn.Visible = true;

								TraceUtil.TraceInformation("Undisplay Turn Off buttons");
								_adxBackstageGroupButtonTurnOff.Visible = false;
								_adxRibbonButtonTurnOff.Visible = false;
							}
						}
					}
					catch (Exception ex)
					{
						LogActivityException(ex);
					}
				}
			}
		}

		/// <summary>
		/// Raises PropertyChanged for IsCynevanOn without assigning it, so bound listeners reread
		/// the current value.
		/// </summary>
		public void NotifyIsCynevanOnChanged()
		{
			OnPropertyChanged("IsCynevanOn");
		}

		public void TurnCynevanOn()
		{
			try
			{
				// When PreventTurnOn is set or no MailAnalyzer exists, the method returns early
				// and IsCynevanOn keeps its old value.
				if (PreventTurnOn)
				{
					TraceUtil.TraceInformation("Do not turn CYNEVAN on because PreventTurnOn is set");
					return;
				}

				if (MailAnalyzer == null)
				{
					return;
				}

				// The analyzer restarts only with a valid license. Otherwise IsCynevanOn stays
				// unchanged and the call returns without an error.
				if (RegistrationManager != null && RegistrationManager.HasValidLicenseStatus)
				{
					MailAnalyzer.Start(false);
					LogActivity(LogActivityType.SuspendRestart, @"The add-in's analyzer has been restarted");
					// The flag is set only after Start returns; if Start throws, the catch logs
					// the error and IsCynevanOn is unchanged.
					IsCynevanOn = true;
				}
				else
				{
					TraceUtil.TraceInformation("Do not restart Mail analyzer because the Registration is not valid");
				}

			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		/// <summary>
		/// Unlike turning on, this checks neither the license nor PreventTurnOn; a missing
		/// MailAnalyzer is the only early exit, and IsCynevanOn is cleared only after Stop returns
		/// without throwing.
		/// </summary>
		public void TurnCynevanOff()
		{
			try
			{
				if (MailAnalyzer == null)
				{
					return;
				}

				MailAnalyzer.Stop();
				LogActivity(LogActivityType.SuspendRestart, @"The add-in's analyzer has been suspended");
				IsCynevanOn = false;
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		/// <summary>
		/// Toggles the analyzer for the command bar button, and only with a valid license;
		/// otherwise nothing changes, the caption included. For example, with IsCynevanOn false and
		/// forceTurnOff false it calls TurnCynevanOn and sets the caption to TURN_CYNEVAN_OFF. With
		/// IsCynevanOn true, or forceTurnOff true, it turns the analyzer off and the caption offers
		/// turning it on. The caption follows the branch taken, not IsCynevanOn as read after the
		/// call.
		/// </summary>
		private void UpdateCynevanOnOff(bool forceTurnOff = false)
		{
			try
			{
				if (RegistrationManager != null && RegistrationManager.HasValidLicenseStatus)
				{

					if (IsCynevanOn || forceTurnOff)
					{
						TurnCynevanOff();
						_adxCommandBarButtonTurrnOnOff.Caption = Resources.TURN_CYNEVAN_ON;
					}
					else
					{
						TurnCynevanOn();
						_adxCommandBarButtonTurrnOnOff.Caption = Resources.TURN_CYNEVAN_OFF;
					}
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}


		private void OnClickTurnCynevanOnOff(object sender)
		{
			try
			{
				// Passing false makes each click a plain toggle from the current IsCynevanOn
				// state.
				UpdateCynevanOnOff(false);
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		#endregion

		#region Ribbon Buttons

		/// <summary>
		/// After turning off, the mode is set to TurnOn so the ribbon offers the Turn On buttons;
		/// the mode follows this branch even when TurnCynevanOff returned early.
		/// </summary>
		public void Ribbon_TurnOff()
		{
			try
			{
				if (RegistrationManager != null && RegistrationManager.HasValidLicenseStatus)
				{
					TurnCynevanOff();
					RibbonButtonOnOffMode = CynevanRibbonButtonOnOffMode.TurnOn;
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		private void Ribbon_TurnOn()
		{
			try
			{
				if (RegistrationManager != null && RegistrationManager.HasValidLicenseStatus)
				{
					TurnCynevanOn();
					// Setting TurnOff makes the ribbon offer Turn Off, whether or not
					// TurnCynevanOn actually started the analyzer.
					RibbonButtonOnOffMode = CynevanRibbonButtonOnOffMode.TurnOff;
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		/// <summary>
		/// The property has only a setter. Displayed shows the Hide buttons (the pane is up, so
		/// hiding is offered), and any other value shows the Show buttons. The field is stored
		/// before the pre-2010 early return, as with the on/off mode.
		/// </summary>
		private CynevanRibbonButtonHideShowMode RibbonButtonHideShowMode
		{
			set
			{
				using (TraceUtil.TraceIndent())
				{
					try
					{
						TraceUtil.TraceInformation("Setting RibbonButtonHideShowMode={0}", value);
						using (TraceUtil.TraceIndent())
						{
							_ribbonButtonHideShowMode = value;
							if (HostMajorVersion < (int)OutlookVersionNumber.Outlook2010)
							{
								TraceUtil.TraceInformation("Outlook version too old, leave");
								return;
							}

							if (value == CynevanRibbonButtonHideShowMode.Displayed)
							{
								TraceUtil.TraceInformation("Display Hide buttons in backstage view and ribbon");
								_adxBackstageGroupButtonHide.Visible = true;
								_adxRibbonButtonHide.Visible = true;

								TraceUtil.TraceInformation("Undisplay Show buttons in backstage view and ribbon");
								_adxBackstageGroupButtonShow.Visible = false;
								_adxRibbonButtonShow.Visible = false;
							}
							else
							{
								TraceUtil.TraceInformation("Display Show buttons in backstage view and ribbon");
								_adxBackstageGroupButtonHide.Visible = false;
								_adxRibbonButtonHide.Visible = false;

								TraceUtil.TraceInformation("Undisplay Hide buttons in backstage view and ribbon");
								_adxBackstageGroupButtonShow.Visible = true;
								_adxRibbonButtonShow.Visible = true;
							}
						}
					}
					catch (Exception ex)
					{
						LogActivityException(ex);
					}
				}
			}
		}

		/// <summary>
		/// ORs Visible across every form instance that is a TaskPanel. The result is true if at
		/// least one is visible, and false when there are no instances or reading them throws.
		/// Example: three panels with Visible false, true, false give true.
		/// </summary>
		private bool HasCynevanTaskPanelVisible
		{
			get
			{
				var isVisible = false;
				try
				{
					for (var index = 0; index < _adxOlFormsCollectionItem1.FormInstanceCount; ++index)
					{
						var panel = _adxOlFormsCollectionItem1.FormInstances(index) as TaskPanel;
						if (panel != null)
						{
							isVisible |= panel.Visible;
						}
					}
				}
				catch (Exception ex)
				{
					LogActivityException(ex);
					isVisible = false;
				}
				return isVisible;
			}
		}

		public void ProcessCloseCynevanPanelByUser()
		{
			try
			{
				// On 2010 and later, closing always forces the hidden state through the Hide
				// button handler; older hosts flip the stored flag instead, so the outcome depends
				// on its previous value.
				if (HostMajorVersion >= (int)OutlookVersionNumber.Outlook2010)
				{
					OnClickRibbonButtonHide();
				}
				else
				{
					OnClickShowHideCynevan(null);
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		public void ProcessExpandCynevanPanelByUser()
		{
			try
			{
				// Older hosts use the same toggle as closing, so expanding shows the pane only if
				// the stored flag was true.
				if (HostMajorVersion >= (int)OutlookVersionNumber.Outlook2010)
				{
					OnClickRibbonButtonShow();
				}
				else
				{
					OnClickShowHideCynevan(null);
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		private void OnClickShowHideCynevan(object sender)
		{
			try
			{
				// Toggle the state
				Settings.Default.CynevanPanelIsHidden = !Settings.Default.CynevanPanelIsHidden;
				// Saving before the panes are touched keeps the stored state consistent with the
				// toggle even if updating a pane then fails.
				Settings.Default.Save();

				UpdateShowHideCynevanTaskPanel();
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		private void OnClickRibbonButtonHide()
		{
			try
			{
				TraceUtil.TraceInformation("User clicked on Ribbon button HIDE");

				// The setting is saved first, then panes are hidden, then Hidden mode switches the
				// ribbon to offer the Show buttons.
				Settings.Default.CynevanPanelIsHidden = true;
				Settings.Default.Save();

				HideCynevanTaskPanel();
				RibbonButtonHideShowMode = CynevanRibbonButtonHideShowMode.Hidden;
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		private void OnClickRibbonButtonShow()
		{
			try
			{
				TraceUtil.TraceInformation("User clicked on Ribbon button SHOW");

				// Mirror of the Hide handler: the flag is saved as false, panes are shown, and
				// Displayed mode makes the ribbon offer Hide.
				Settings.Default.CynevanPanelIsHidden = false;
				Settings.Default.Save();

				ShowCynevanTaskPanel();
				RibbonButtonHideShowMode = CynevanRibbonButtonHideShowMode.Displayed;
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		/// <summary>
		/// Applies the stored flag to the panes without changing it; true hides and false shows.
		/// </summary>
		private void UpdateShowHideCynevanTaskPanel()
		{
			try
			{
				if (Settings.Default.CynevanPanelIsHidden)
				{
					HideCynevanTaskPanel();
				}
				else
				{
					ShowCynevanTaskPanel();
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		private void ShowCynevanTaskPanel()
		{
			try
			{
				TraceUtil.TraceInformation("Showing {0} CYNEVAN task panel(s)", _adxOlFormsCollectionItem1.FormInstanceCount);
				// FormInstanceCount is reread on each pass, and instances that are not TaskPanel
				// are skipped.
				for (var index = 0; index < _adxOlFormsCollectionItem1.FormInstanceCount; ++index)
				{
					var panel = _adxOlFormsCollectionItem1.FormInstances(index) as TaskPanel;
					if (panel != null)
					{
						panel.Show();
						TraceUtil.TraceInformation("  show panel #{0}", index);
					}
				}

				// The caption and the activity log are updated even when there are no pane
				// instances.
				_adxCommandBarButtonShowHide.Caption = Resources.HIDE_CYNEVAN;

				LogActivity(LogActivityType.ShowHide, @"The CYNEVAN Pane has been shown");
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		private void HideCynevanTaskPanel()
		{
			try
			{
				for (var index = 0; index < _adxOlFormsCollectionItem1.FormInstanceCount; ++index)
				{
					var panel = _adxOlFormsCollectionItem1.FormInstances(index) as TaskPanel;
					if (panel != null)
					{
						// Panes are hidden by clearing Visible, and the command bar caption then
						// offers showing them again.
						panel.Visible = false;
					}
				}

				_adxCommandBarButtonShowHide.Caption = Resources.SHOW_CYNEVAN;

				LogActivity(LogActivityType.ShowHide, @"The CYNEVAN Pane has been hidden");
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		/// <summary>
		/// Asks each TaskPanel instance to disable its user interface; pane visibility, captions
		/// and settings are left as they are.
		/// </summary>
		private void CynevanTaskPanel_Disable()
		{
			try
			{
				for (var index = 0; index < _adxOlFormsCollectionItem1.FormInstanceCount; ++index)
				{
					var panel = _adxOlFormsCollectionItem1.FormInstances(index) as TaskPanel;
					if (panel != null)
					{
						panel.DisableUserInterface();
					}
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}
		#endregion

		#region Ribbon bar

		/// <summary>
		/// Loads the position of the commandbar according to user settings
		/// </summary>
		private void LoadCommandBarPosition()
		{
			try
			{
				// Load and save share the same 2010 guard, so the stored placement is used only
				// where it is also written.
				if (HostMajorVersion < (int)OutlookVersionNumber.Outlook2010)
				{
					return;
				}

				// The stored int is cast straight to ADXMsoBarPosition, so it must be a value
				// written by SaveCommandBarPosition.
				_adxOlExplorerCommandBar.Position = (ADXMsoBarPosition)Settings.Default.CynevanCommandBarPosition;
				_adxOlExplorerCommandBar.RowIndex = Settings.Default.CynevanCommandBarRowIndex;
				_adxOlExplorerCommandBar.Left = Settings.Default.CynevanCommandBarLeft;
				_adxOlExplorerCommandBar.Top = Settings.Default.CynevanCommandBarTop;
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		/// <summary>
		/// Saves the persistent position of the commandbar
		/// </summary>
		private void SaveCommandBarPosition()
		{
			try
			{
				if (HostMajorVersion < (int)OutlookVersionNumber.Outlook2010)
				{
					return;
				}

				// The enum is stored as an int, matching the cast in LoadCommandBarPosition, and
				// all four values are saved together by the single Save call.
				Settings.Default.CynevanCommandBarPosition = (int)_adxOlExplorerCommandBar.Position;
				Settings.Default.CynevanCommandBarRowIndex = _adxOlExplorerCommandBar.RowIndex;
				Settings.Default.CynevanCommandBarLeft = _adxOlExplorerCommandBar.Left;
				Settings.Default.CynevanCommandBarTop = _adxOlExplorerCommandBar.Top;
				Settings.Default.Save();
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}
		#endregion

		#region Ribbon UI events

		private void AddinModule_OnRibbonLoaded(object sender, AddinExpress.MSO.IRibbonUI ribbon)
		{

		}

		private void CynevanCommandBarButtonUpdateClick(object sender)
		{
			try
			{
				// The clicked control is passed through unchanged, and any error is logged rather
				// than raised to the host.
				CheckAndUpdateClickTwice(sender);
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}
		#endregion
		#endregion

		#region Store Wrapper Manager

		public void StartSynchronisationManager()
		{
			_synchronisationManager.Start();
		}

		public void StartProcessingStoreEvents()
		{
			_storeWrapperManager.StartProcessingStoreEvents();
		}

		public void EndProcessingStoreEvents()
		{
			_storeWrapperManager.EndProcessingStoreEvents();
		}

		public void UpdateStoreLastProcessedMail(RDOMail mailItem)
		{
			_storeWrapperManager.UpdateExchangeStoreLastProcessedMail(mailItem);
		}

		public bool HasExchangeStore
		{
			get
			{
				// A missing wrapper manager counts as having no Exchange store, so this never
				// throws on a null manager.
				return _storeWrapperManager != null && _storeWrapperManager.HasExchangeStores;
			}
		}

		/// <summary>
		/// The Conditional attribute means calls to this method are compiled only where the NEWSYNC
		/// symbol is defined.
		/// </summary>
		[Conditional("NEWSYNC")]
		public void ProcessNewMessagesInStores()
		{
		}

		#endregion

		#region Context Menu

		/// <summary>
		/// True only when the stored SerialNumber equals one of two fixed strings; an exception
		/// while reading the setting gives false. It controls the extract-signature entries in the
		/// mail, ribbon and folder menus.
		/// </summary>
		private bool CanShowHistoRecall
		{
			get
			{
				try
				{
					return Settings.Default.SerialNumber == "{91140000-0011-0000-0000-0000000FF1CE}" ||
							Settings.Default.SerialNumber == "{91150000-0011-0000-1000-0000000FF1CE}";

				}
				catch (Exception ex)
				{
					LogActivityException(ex);
					return false;
				}
			}
		}

		/// <summary>
		/// The popup is shown only when the selection is mail and at least one of its three entries
		/// is visible. The extract entry follows CanShowHistoRecall. For each mail marked by
		/// IsAnalyzedByNorviRio, a stored analysis result enables Open Contact and a missing one
		/// enables the missing-signature entry; other mails affect neither. Example: one analyzed
		/// mail with a result, one without, and no matching serial give a count of 2, so the popup
		/// is visible.
		/// </summary>
		private void OnBeforeAddControlsItemContextMenu(object sender, EventArgs e)
		{
			try
			{
				_adxItemContextMenuCynevanPopup1.Visible = IsSelectionMailItem;
				if (IsSelectionMailItem)
				{
					var showButtonCount = 0;

					if (CanShowHistoRecall)
					{
						_adxCommandBarButtonMailItemExtractSignature.Visible = true;
						showButtonCount++;
					}
					else
					{
						_adxCommandBarButtonMailItemExtractSignature.Visible = false;
					}

					// The using block disposes the wrapper list after the scan; the loop visits
					// every mail even once both flags are set.
					using (var selectedMailList = SelectedMailsWrapperList)
					{
						bool hasMissingSignature = false;
						bool hasCheckedSignature = false;

						foreach (var mailWrapper in selectedMailList)
						{
							var mail = mailWrapper.ComObject;
							if (mail.IsAnalyzedByNorviRio())
							{
								if (mail.HasAnalysisResult(RdoSession))
								{
									hasCheckedSignature = true;
								}
								else
								{
									hasMissingSignature = true;
								}
							}
						}

						if (hasCheckedSignature)
						{
							_adxCommandBarButtonOpenContact.Visible = true;
							showButtonCount++;
						}
						else
						{
							_adxCommandBarButtonOpenContact.Visible = false;
						}

						if (hasMissingSignature)
						{
							_adxCommandBarButtonMailItemSignalMissingSignature.Visible = true;
							showButtonCount++;
						}
						else
						{
							_adxCommandBarButtonMailItemSignalMissingSignature.Visible = false;
						}
					}

					_adxItemContextMenuCynevanPopup1.Visible = showButtonCount > 0;
				}
				else
				{
					_adxItemContextMenuCynevanPopup1.Visible = false;
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}


		/// <summary>
		/// Reacts only to Visible changes. It applies the same rules as the command bar context
		/// menu, but sets the ribbon buttons and adxRibbonMenuAddinRoot directly and leaves e.Value
		/// alone.
		/// </summary>
		private void RibbonContextMenu_MailItem_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
		{
			try
			{
				if (e.PropertyType != ADXRibbonControlPropertyType.Visible)
				{
					return;
				}

				if (IsSelectionMailItem)
				{
					var showButtonCount = 0;

					if (CanShowHistoRecall)
					{
						_adxRibbonButtonExtractSignature.Visible = true;
						showButtonCount++;
					}
					else
					{
						_adxRibbonButtonExtractSignature.Visible = false;
					}

					using (var selectedMailList = SelectedMailsWrapperList)
					{
						bool hasMissingSignature = false;
						bool hasCheckedSignature = false;

						foreach (var mailWrapper in selectedMailList)
						{
							var mail = mailWrapper.ComObject;
							if (mail.IsAnalyzedByNorviRio())
							{
								if (mail.HasAnalysisResult(RdoSession))
								{
									hasCheckedSignature = true;
								}
								else
								{
									hasMissingSignature = true;
								}
							}
						}

						if (hasCheckedSignature)
						{
							_adxRibbonButtonOpenContact.Visible = true;
							showButtonCount++;
						}
						else
						{
							_adxRibbonButtonOpenContact.Visible = false;
						}

						if (hasMissingSignature)
						{
							_adxRibbonButtonReportSignature.Visible = true;
							showButtonCount++;
						}
						else
						{
							_adxRibbonButtonReportSignature.Visible = false;
						}
					}

					adxRibbonMenuAddinRoot.Visible = showButtonCount > 0;
				}
				else
				{
					adxRibbonMenuAddinRoot.Visible = false;
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		#region ContactItem Context 

		/// <summary>
		/// Sets e.Value true when the selection holds at least one contact item, and false when it
		/// holds none or when the context is not an Outlook Selection.
		/// </summary>
		private void RibbonContextMenu_ContactItem_PropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
		{
			using (TraceUtil.TraceIndent())
			{
				try
				{
					if (e.PropertyType != ADXRibbonControlPropertyType.Visible)
					{
						return;
					}

					TraceUtil.TraceInformation("Property Visible about to change for Ribbon context menu Talsato for contact items");
					using (TraceUtil.TraceIndent())
					{
						var show = false;

						// get the selection
						var selection = e.Context as Outlook.Selection;

						if (selection != null)
						{
							// Outlook selections are indexed from 1, so the loop runs from 1 to
							// Count inclusive.
							for (int counter = 1; counter <= selection.Count; ++counter)
							{
								// Each item is wrapped so its COM reference is released on leaving
								// the block, including on the early break at the first contact.
								using (var selectedItem = new ComWrapper<Outlook.ContactItem>(selection.Item(counter) as Outlook.ContactItem))
								{
									if (selectedItem.ComObject != null)
									{
										TraceUtil.TraceInformation("Found a contact item in selection => show context menu");
										show = true;
										break;
									}
								}
							}
						}

						if (!show)
						{
							TraceUtil.TraceInformation("No contact item in selection => do not show context menu");
						}

						e.Value = show;
					}
				}
				catch (Exception ex)
				{
					LogActivityException(ex);
				}
			}
		}

		/// <summary>
		/// Shows the contact popup whenever contacts are selected, and shows Open Source Mail only
		/// if at least one contact's GetSourceMail returns a mail. The search stops at the first
		/// hit. With an empty selection the popup is hidden and the source-mail button keeps its
		/// previous visibility.
		/// </summary>
		private void ContextMenuContactItem_BeforeAddControls(object sender, EventArgs e)
		{
			using (var contactList = SelectedContactItems)
			{
				bool hasSelection = false;
				bool hasSourceMail = false;

				hasSelection = contactList.Count > 0;

				foreach (var contactWrapper in contactList)
				{
					var contact = contactWrapper.ComObject;
					if (contact != null)
					{
						using (var sourceMailWrapper = new ComWrapper<RDOMail>(contact.GetSourceMail(RdoSession)))
						{
							var sourceMail = sourceMailWrapper.ComObject;

							if (sourceMail != null)
							{
								hasSourceMail = true;
								break;
							}
						}
					}
				}

				if (hasSelection)
				{
					_adxCommandBarPopupContactItemPopup.Visible = true;
					_adxCommandBarButtonContactItemOpenSourceMail.Visible = hasSourceMail;
				}
				else
				{
					_adxCommandBarPopupContactItemPopup.Visible = false;
				}
			}
		}

		#endregion

		#region FolderContext

		/// <summary>
		/// The first pass shows _adxCommandBarPopup2 when any selected folder's default item type
		/// is mail. The second pass looks only at the first item of the active explorer's selection
		/// and hands mail folders to the mail-folder handler. Each COM object in that pass is
		/// released in its own finally, so it is released on the early return and on failure too.
		/// </summary>
		private void OnBeforeAddControlsFolderContextMenu(object sender, EventArgs e)
		{
			try
			{
				// see if one folder is an email folder
				using (var selection = SelectedFoldersWrapperList)
				{
					bool hasMailFolder = selection.Select(folderWrapper => folderWrapper.ComObject).Any(folder => folder.DefaultItemType == (int)Outlook.OlItemType.olMailItem);
					_adxCommandBarPopup2.Visible = hasMailFolder;
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}

			Outlook.Explorer explorer = null;
			try
			{
				explorer = OutlookApp.ActiveExplorer();
				if (explorer == null)
				{
					TraceUtil.TraceWarning("{0}: the active explorer may have been close, leave", MethodInfo.GetCurrentMethod().Name);
					return;
				}

				Outlook.Selection selection = null;
				// Reading Selection can throw, for example when nothing is selected; that case is
				// treated as having no selection.
				try { selection = explorer.Selection; }
				catch (Exception ex)
				{
					TraceUtil.TraceWarning("Selection may be empty: {0}", ex.StackTrace);
					// No selection
					selection = null;
				}

				try
				{
					if ((selection != null) && (selection.Count > 0))
					{
						object firstItem = null;

						try
						{
							// Index 1 is the first item of the 1-based Outlook selection.
							firstItem = selection.Item(1);
							if (firstItem is Outlook.MAPIFolder)
							{
								var folder = firstItem as Outlook.MAPIFolder;

								if (folder.DefaultItemType == Outlook.OlItemType.olMailItem)
								{
									OnBeforeAddControlsFolderContextMenuMailItem(sender, e);
								}
							}

						}
						catch (Exception ex)
						{
							TraceUtil.TraceWarning("Cannot retrieve first selected folder: {0}", ex);
						}
						finally
						{
							SafeMarshal.ReleaseComObject(firstItem);
						}
					}
				}
				finally
				{
					SafeMarshal.ReleaseComObject(selection);
				}
			}
			catch (Exception ex)
			{
				TraceUtil.TraceError(ex);
			}
			finally
			{
				SafeMarshal.ReleaseComObject(explorer);
			}
		}

		/// <summary>
		/// Null arguments throw ArgumentNullException, which the catch below traces, so callers
		/// never see it.
		/// </summary>
		private void OnBeforeAddControlsFolderContextMenuMailItem(object sender, EventArgs e)
		{
			try
			{
				if (sender == null)
				{
					throw new ArgumentNullException("sender");
				}
				if (e == null)
				{
					throw new ArgumentNullException("e");
				}

				// The popup is the first control of the folder context menu. Since only the
				// extract entry adds to the count, it is visible exactly when CanShowHistoRecall
				// is true.
				var popup = _adxFolderContextMenu.Controls[0].AsPopup;
				var showButtonCount = 0;
				if (CanShowHistoRecall)
				{
					_adxFolderContextMenuButtonExtractSignature.Visible = true;
					showButtonCount++;
				}
				else
				{
					_adxFolderContextMenuButtonExtractSignature.Visible = false;
				}

				// This hides the missing-signature button of the mail item command bar context
				// menu, not a folder menu entry.
				_adxCommandBarButtonMailItemSignalMissingSignature.Visible = false;

				popup.Visible = showButtonCount > 0;
			}
			catch (Exception ex)
			{
				TraceUtil.TraceError(ex);
			}
		}

		#endregion

		#endregion

		#region Context Menu Actions

		#region On Contact items

		/// <summary>
		/// Blacklists the selected non-null contacts one by one as Any evaluates them. Any stops at
		/// the first Blacklist call that returns false, shows one warning, and leaves the rest of
		/// the contacts without a call. Example: with three contacts where the second returns
		/// false, only the first two are called.
		/// </summary>
		private void OnClickContactBlacklist(object sender)
		{
			try
			{
				using (var selectedItems = SelectedContactItems)
				{
					IEnumerable<RDOContactItem> contacts = selectedItems.Select(selectedContactWrapper => selectedContactWrapper.ComObject).Where(selectedContact => selectedContact != null);
					if (contacts.Any(selectedContact => !selectedContact.Blacklist(RdoSession)))
					{
						MessageBox.Show(Resources.CYNEVAN_EXCHANGE_DISCONNECTED, AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			catch (Exception ex)
			{
				LogActivityException(ex);
			}
		}

		#endregion

		#region On Mail items

		private void RibbonContextMenu_MailItem_ExtractSignature_OnClick(object sender, IRibbonControl control, bool pressed)
		{
			// The ribbon control and pressed state are ignored, and only the sender is forwarded
			// to the extraction handler.
			OnClickExtractContact(sender);
		}

		#endregion

		#endregion
	}
}
