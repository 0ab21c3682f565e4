#region

using System.ComponentModel;
using AddinExpress.MSO;

#endregion

namespace RenmeRa
{
    /// <summary>
    /// Contient tous les controls visuels et traite les évènements déclenchés depuis ces controls visuels
    /// </summary>
    public partial class AddinModule : ADXAddinModule, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds every toolbar, ribbon, context menu and backstage control; image indexes refer to
        /// the image lists filled here.
        /// </summary>
        private void InitializeComponent()
        {
            #region ADX pre code

            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this._adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this._adxOlExplorerCommandBar = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
            this._adxCommandBarButtonTurrnOnOff = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._cynevanImageList16X16 = new System.Windows.Forms.ImageList(this.components);
            this._adxCommandBarButtonShowHide = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxCommandBarButtonUpdate = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarButtonPagePerso = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarPopup1 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.adxCommandBarButtonFlashbackExport = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarButtonFlashbackImport = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this._adxRibbonGroupActivity = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this._adxRibbonButtonUpdate = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ribbonEnabledButtons = new System.Windows.Forms.ImageList(this.components);
            this._adxRibbonButtonTurnOff = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonButtonTurnOn = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonButtonHide = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonButtonShow = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonGroupLogging = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this._adxRibbonButtonClearLogFile = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonButtonSendLogFile = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonGroupAddressBook = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this._adxRibbonButtonSelectAddressBook = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonGroupBlacklists = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this._adxRibbonButtonBlacklists = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonGroupFlashback = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxRibbonButtonFlashbackExport = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonButtonFlashbackImport = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonGroupRegistration = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxRibbonButtonPagePerso = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.backstageViewEnabledButtons = new System.Windows.Forms.ImageList(this.components);
            this._cynevanImageList32X32 = new System.Windows.Forms.ImageList(this.components);
            this._adxOlFormsManager1 = new AddinExpress.OL.ADXOlFormsManager(this.components);
            this._adxOlFormsCollectionItem1 = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this._adxTaskPane1 = new AddinExpress.MSO.ADXTaskPane(this.components);
            this._adxItemContextMenu = new AddinExpress.MSO.ADXContextMenu(this.components);
            this._adxItemContextMenuCynevanPopup1 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this._adxCommandBarButtonMailItemExtractSignature = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxCommandBarButtonOpenContact = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxCommandBarButtonMailItemSignalMissingSignature = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxFolderContextMenu = new AddinExpress.MSO.ADXContextMenu(this.components);
            this._adxCommandBarPopup2 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this._adxFolderContextMenuButtonExtractSignature = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxRibbonItem1 = new AddinExpress.MSO.ADXRibbonItem(this.components);
            this._adxRibbonComboBox1 = new AddinExpress.MSO.ADXRibbonComboBox(this.components);
            this._adxRibbonMenu1 = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this._adxBackstageViewCynevan = new AddinExpress.MSO.ADXBackstageView(this.components);
            this._adxBackstageTabCynevanOptions = new AddinExpress.MSO.ADXBackstageTab(this.components);
            this.adxBackstageTaskGroupConfiguration = new AddinExpress.MSO.ADXBackstageTaskGroup(this.components);
            this.adxBackstageTaskGroupCategoryAddinControl = new AddinExpress.MSO.ADXBackstageTaskGroupCategory(this.components);
            this.adxBackstageTaskSetupUpdateSettings = new AddinExpress.MSO.ADXBackstageTaskGroupTask(this.components);
            this.backstageViewCategories = new System.Windows.Forms.ImageList(this.components);
            this.adxBackstageTaskControlBehaviour = new AddinExpress.MSO.ADXBackstageTaskGroupTask(this.components);
            this.adxBackstageTaskSetupLogging = new AddinExpress.MSO.ADXBackstageTaskGroupTask(this.components);
            this.adxBackstageTaskGroupCategoryDebug = new AddinExpress.MSO.ADXBackstageTaskGroupCategory(this.components);
            this.adxBackstageTaskAddressBook = new AddinExpress.MSO.ADXBackstageTaskGroupTask(this.components);
            this.adxBackstageTaskBlacklists = new AddinExpress.MSO.ADXBackstageTaskGroupTask(this.components);
            this.adxBackstageTaskBeta = new AddinExpress.MSO.ADXBackstageTaskGroupTask(this.components);
            this.adxBackstageGroupIdentification = new AddinExpress.MSO.ADXBackstageGroup(this.components);
            this.adxBackstageRegularButtonPersonalPage = new AddinExpress.MSO.ADXBackstageRegularButton(this.components);
            this.adxBackstageLabelIdentifier = new AddinExpress.MSO.ADXBackstageLabelControl(this.components);
            this.adxBackstageLabelLicenseType = new AddinExpress.MSO.ADXBackstageLabelControl(this.components);
            this.adxBackstageLabelLicenseStatus = new AddinExpress.MSO.ADXBackstageLabelControl(this.components);
            this.adxBackstageLabelLicenseValidity = new AddinExpress.MSO.ADXBackstageLabelControl(this.components);
            this.adxBackstageGroupUpdate = new AddinExpress.MSO.ADXBackstageGroup(this.components);
            this._adxBackstageLayoutContainer1 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this._adxBackstageGroupButtonUpdate = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageLayoutContainer1 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this._adxBackstageCheckBoxUpdateOnStartup = new AddinExpress.MSO.ADXBackstageCheckBox(this.components);
            this._adxBackstageDropDownUpdateFrequency = new AddinExpress.MSO.ADXBackstageDropDown(this.components);
            this._adxBackstageItemUpdateFrequencyMajorVersions = new AddinExpress.MSO.ADXBackstageItem(this.components);
            this._adxBackstageItemUpdateFrequencyAllVersions = new AddinExpress.MSO.ADXBackstageItem(this.components);
            this.adxBackstageGroupBehaviour = new AddinExpress.MSO.ADXBackstageGroup(this.components);
            this.adxBackstageGroupButtonUninstall = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this._adxBackstageLayoutContainer2 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this._adxBackstageGroupButtonTurnOff = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this._adxBackstageGroupButtonTurnOn = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this._adxBackstageLayoutContainer3 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this._adxBackstageGroupButtonHide = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this._adxBackstageGroupButtonShow = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageGroupLog = new AddinExpress.MSO.ADXBackstageGroup(this.components);
            this.adxBackstageLayoutContainer7 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this.adxBackstageEditBoxLogfilePath = new AddinExpress.MSO.ADXBackstageEditBox(this.components);
            this.adxBackstageGroupButtonLogfileChange = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageLayoutContainer6 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this._adxBackstageGroupButtonClearLogFile = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this._adxBackstageGroupButtonSendLogFile = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageRadioGroupLogBehaviour = new AddinExpress.MSO.ADXBackstageRadioGroup(this.components);
            this.adxBackstageItemBufferedLogging = new AddinExpress.MSO.ADXBackstageItem(this.components);
            this.adxBackstageItemContinousLogging = new AddinExpress.MSO.ADXBackstageItem(this.components);
            this.adxBackstageGroupAddressBook = new AddinExpress.MSO.ADXBackstageGroup(this.components);
            this.adxBackstageLayoutContainer5 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this.adxBackstageLabelAddressBookName = new AddinExpress.MSO.ADXBackstageLabelControl(this.components);
            this.adxBackstageGroupButtonChangeAddressBook = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this._adxBackstageDropDownAddressBook = new AddinExpress.MSO.ADXBackstageDropDown(this.components);
            this.adxBackstageItem1 = new AddinExpress.MSO.ADXBackstageItem(this.components);
            this._adxBackstageGroupButtonNewAddressBook = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageCheckBoxAllowIntlPhoneNumbers = new AddinExpress.MSO.ADXBackstageCheckBox(this.components);
            this.adxBackstageGroupBlacklists = new AddinExpress.MSO.ADXBackstageGroup(this.components);
            this._adxBackstageGroupButtonEditBlacklists = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageGroupBetaOptions = new AddinExpress.MSO.ADXBackstageGroup(this.components);
            this.adxBackstageLayoutContainer3 = new AddinExpress.MSO.ADXBackstageLayoutContainer(this.components);
            this.adxBackstageGroupButtonShowDebugOptions = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageRadioGroupCaltadexServer = new AddinExpress.MSO.ADXBackstageRadioGroup(this.components);
            this.adxBackstageItemProd = new AddinExpress.MSO.ADXBackstageItem(this.components);
            this.adxBackstageItemDev = new AddinExpress.MSO.ADXBackstageItem(this.components);
            this.adxBackstageGroupButtonResetRegistration = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.adxBackstageGroupButtonHideCynevanFields = new AddinExpress.MSO.ADXBackstageGroupButton(this.components);
            this.ribbonDisabledButtons = new System.Windows.Forms.ImageList(this.components);
            this._adxRibbonButtonNewAddressBook = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxContextMenuContactItem = new AddinExpress.MSO.ADXContextMenu(this.components);
            this._adxCommandBarPopupContactItemPopup = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this._adxCommandBarButtonContactItemBlacklist2 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxCommandBarButtonContactItemOpenSourceMail = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this._adxRibbonContextMenu_MailItem = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.adxRibbonMenuAddinRoot = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this._adxRibbonButtonExtractSignature = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonButtonOpenContact = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonButtonReportSignature = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonContextMenu_ContactItem = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this._adxRibbonMenu_Contact_Talsato = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this._adxRibbonButton_AddToBlacklist = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this._adxRibbonButton_OpenSourceEmail = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.backstageViewDisabledButtons = new System.Windows.Forms.ImageList(this.components);

            // 
            // _adxOutlookEvents
            // 

            this._adxOutlookEvents.Quit += new System.EventHandler(this.AdxOutlookEventsQuit);
            this._adxOutlookEvents.MAPILogonComplete += new System.EventHandler(this.OnMapiLogonComplete);

            #endregion

            // 
            // _adxOlExplorerCommandBar
            // 
            resources.ApplyResources(this._adxOlExplorerCommandBar, "_adxOlExplorerCommandBar");
            ((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).CommandBarTag = "fe2d0d47-77a2-432f-89ac-dfd9bc7798e5";
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).Controls)).Add(this._adxCommandBarButtonTurrnOnOff);
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).Controls)).Add(this._adxCommandBarButtonShowHide);
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).Controls)).Add(this._adxCommandBarButtonUpdate);
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).Controls)).Add(this.adxCommandBarButtonPagePerso);
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).Controls)).Add(this.adxCommandBarPopup1);
            this._adxOlExplorerCommandBar.ItemTypes = ((AddinExpress.MSO.ADXOlExplorerItemTypes)((((((((AddinExpress.MSO.ADXOlExplorerItemTypes.olMailItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olAppointmentItem)
                        | AddinExpress.MSO.ADXOlExplorerItemTypes.olContactItem)
                        | AddinExpress.MSO.ADXOlExplorerItemTypes.olTaskItem)
                        | AddinExpress.MSO.ADXOlExplorerItemTypes.olJournalItem)
                        | AddinExpress.MSO.ADXOlExplorerItemTypes.olNoteItem)
                        | AddinExpress.MSO.ADXOlExplorerItemTypes.olPostItem)
                        | AddinExpress.MSO.ADXOlExplorerItemTypes.olDistributionListItem)));
            ((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxOlExplorerCommandBar)).UpdateCounter = 19;

            // 
            // _adxCommandBarButtonTurrnOnOff
            // 
            resources.ApplyResources(this._adxCommandBarButtonTurrnOnOff, "_adxCommandBarButtonTurrnOnOff");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonTurrnOnOff)).ControlTag = "66611507-e750-4540-ad08-d294cbc3723a";
            this._adxCommandBarButtonTurrnOnOff.Image = 0;
            this._adxCommandBarButtonTurrnOnOff.ImageList = this._cynevanImageList16X16;
            this._adxCommandBarButtonTurrnOnOff.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxCommandBarButtonTurrnOnOff.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonTurrnOnOff)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonTurrnOnOff)).UpdateCounter = 14;
            this._adxCommandBarButtonTurrnOnOff.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickTurnCynevanOnOff);

            this._cynevanImageList16X16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_cynevanImageList16X16.ImageStream")));
            this._cynevanImageList16X16.TransparentColor = System.Drawing.Color.Transparent;
            this._cynevanImageList16X16.Images.SetKeyName(0, "TalsaTo_16x16.ico");

            // 
            // _adxCommandBarButtonShowHide
            // 
            resources.ApplyResources(this._adxCommandBarButtonShowHide, "_adxCommandBarButtonShowHide");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonShowHide)).ControlTag = "306559d7-c6fd-4a14-9b55-19e7e471b2f9";
            this._adxCommandBarButtonShowHide.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonShowHide)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonShowHide)).UpdateCounter = 11;
            this._adxCommandBarButtonShowHide.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickShowHideCynevan);

            // 
            // _adxCommandBarButtonUpdate
            // 
            resources.ApplyResources(this._adxCommandBarButtonUpdate, "_adxCommandBarButtonUpdate");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonUpdate)).ControlTag = "6afcbeaf-7d6e-4e8e-a137-8c78cfaa2a92";
            this._adxCommandBarButtonUpdate.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonUpdate)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonUpdate)).UpdateCounter = 5;
            this._adxCommandBarButtonUpdate.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.CynevanCommandBarButtonUpdateClick);

            // 
            // adxCommandBarButtonPagePerso
            // 
            resources.ApplyResources(this.adxCommandBarButtonPagePerso, "adxCommandBarButtonPagePerso");
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonPagePerso)).ControlTag = "bf58558a-c075-4dff-af5f-dd30bac32f2a";
            this.adxCommandBarButtonPagePerso.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonPagePerso)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonPagePerso)).UpdateCounter = 5;
            this.adxCommandBarButtonPagePerso.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.CommandBar_PagePerso_Click);

            // 
            // adxCommandBarPopup1
            // 
            resources.ApplyResources(this.adxCommandBarPopup1, "adxCommandBarPopup1");
            ((AddinExpress.MSO.ADXBaseControlCollection)(this.adxCommandBarPopup1.Controls)).Add(this.adxCommandBarButtonFlashbackExport);
            ((AddinExpress.MSO.ADXBaseControlCollection)(this.adxCommandBarPopup1.Controls)).Add(this.adxCommandBarButtonFlashbackImport);
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarPopup1)).ControlTag = "5ac6ea49-32f4-46fc-87b1-9350e8731315";
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarPopup1)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarPopup1)).UpdateCounter = 2;

            // 
            // adxCommandBarButtonFlashbackExport
            // 
            resources.ApplyResources(this.adxCommandBarButtonFlashbackExport, "adxCommandBarButtonFlashbackExport");
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonFlashbackExport)).ControlTag = "23ddaf4c-bfdd-4806-adda-4a6668d5b375";
            this.adxCommandBarButtonFlashbackExport.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonFlashbackExport)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonFlashbackExport)).UpdateCounter = 12;
            this.adxCommandBarButtonFlashbackExport.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxCommandBarButtonFlashbackExport_Click);

            // 
            // adxCommandBarButtonFlashbackImport
            // 
            resources.ApplyResources(this.adxCommandBarButtonFlashbackImport, "adxCommandBarButtonFlashbackImport");
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonFlashbackImport)).ControlTag = "a26bbe5f-cac2-49c3-9079-4d014b297217";
            this.adxCommandBarButtonFlashbackImport.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonFlashbackImport)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this.adxCommandBarButtonFlashbackImport)).UpdateCounter = 11;
            this.adxCommandBarButtonFlashbackImport.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.adxCommandBarButtonFlashbackImport_Click);

            // 
            // _adxRibbonTab
            // 
            resources.ApplyResources(this._adxRibbonTab, "_adxRibbonTab");
            this._adxRibbonTab.Controls.Add(this._adxRibbonGroupActivity);
            this._adxRibbonTab.Controls.Add(this._adxRibbonGroupLogging);
            this._adxRibbonTab.Controls.Add(this._adxRibbonGroupAddressBook);
            this._adxRibbonTab.Controls.Add(this._adxRibbonGroupBlacklists);
            this._adxRibbonTab.Controls.Add(this.adxRibbonGroupFlashback);
            this._adxRibbonTab.Controls.Add(this.adxRibbonGroupRegistration);
            this._adxRibbonTab.Id = "adxRibbonTab_9bab28c30cac4add938ea0891b99eba2";
            this._adxRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxRibbonGroupActivity
            // 
            resources.ApplyResources(this._adxRibbonGroupActivity, "_adxRibbonGroupActivity");
            this._adxRibbonGroupActivity.Controls.Add(this._adxRibbonButtonUpdate);
            this._adxRibbonGroupActivity.Controls.Add(this._adxRibbonButtonTurnOff);
            this._adxRibbonGroupActivity.Controls.Add(this._adxRibbonButtonTurnOn);
            this._adxRibbonGroupActivity.Controls.Add(this._adxRibbonButtonHide);
            this._adxRibbonGroupActivity.Controls.Add(this._adxRibbonButtonShow);
            this._adxRibbonGroupActivity.Id = "adxRibbonGroup_ae2b6e490900401e9538ae268be8d79c";
            this._adxRibbonGroupActivity.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonGroupActivity.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxRibbonButtonUpdate
            // 
            resources.ApplyResources(this._adxRibbonButtonUpdate, "_adxRibbonButtonUpdate");
            this._adxRibbonButtonUpdate.Id = "adxRibbonButton_f90d40497c8b4d23a4551c1bfa68d7f6";
            this._adxRibbonButtonUpdate.Image = 0;
            this._adxRibbonButtonUpdate.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonUpdate.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonUpdate.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonUpdate.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonUpdate.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnClickRibbonButtonUpdate);

            this.ribbonEnabledButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ribbonEnabledButtons.ImageStream")));
            this.ribbonEnabledButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.ribbonEnabledButtons.Images.SetKeyName(0, "iko-miseajour.png");
            this.ribbonEnabledButtons.Images.SetKeyName(1, "iko-suspendre.png");
            this.ribbonEnabledButtons.Images.SetKeyName(2, "iko-reprendre.png");
            this.ribbonEnabledButtons.Images.SetKeyName(3, "iko-masquer.png");
            this.ribbonEnabledButtons.Images.SetKeyName(4, "iko-afficher.png");
            this.ribbonEnabledButtons.Images.SetKeyName(5, "iko-blacklist.png");
            this.ribbonEnabledButtons.Images.SetKeyName(6, "iko-choisir.png");
            this.ribbonEnabledButtons.Images.SetKeyName(7, "iko-creer.png");
            this.ribbonEnabledButtons.Images.SetKeyName(8, "iko-clear-log.png");
            this.ribbonEnabledButtons.Images.SetKeyName(9, "iko-send-log.png");
            this.ribbonEnabledButtons.Images.SetKeyName(10, "identification_32x32.png");
            this.ribbonEnabledButtons.Images.SetKeyName(11, "bt-flashback-out.png");
            this.ribbonEnabledButtons.Images.SetKeyName(12, "bt-flashback-in.png");

            // 
            // _adxRibbonButtonTurnOff
            // 
            resources.ApplyResources(this._adxRibbonButtonTurnOff, "_adxRibbonButtonTurnOff");
            this._adxRibbonButtonTurnOff.Id = "adxRibbonButton_563862f135bb4f959b73728596ae87c2";
            this._adxRibbonButtonTurnOff.Image = 1;
            this._adxRibbonButtonTurnOff.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonTurnOff.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonTurnOff.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonTurnOff.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonTurnOff.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Ribbon_OnClickTurnOff);

            // 
            // _adxRibbonButtonTurnOn
            // 
            resources.ApplyResources(this._adxRibbonButtonTurnOn, "_adxRibbonButtonTurnOn");
            this._adxRibbonButtonTurnOn.Id = "adxRibbonButton_17e569111b714459bfa88e7f9577195b";
            this._adxRibbonButtonTurnOn.Image = 2;
            this._adxRibbonButtonTurnOn.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonTurnOn.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonTurnOn.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonTurnOn.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonTurnOn.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Ribbon_OnClickTurnOn);

            // 
            // _adxRibbonButtonHide
            // 
            resources.ApplyResources(this._adxRibbonButtonHide, "_adxRibbonButtonHide");
            this._adxRibbonButtonHide.Id = "adxRibbonButton_addfa7a8b36d45c9b5a2dfe1399fdcf1";
            this._adxRibbonButtonHide.Image = 3;
            this._adxRibbonButtonHide.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonHide.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonHide.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonHide.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonHide.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.m_adxRibbonButtonHide_OnClick);

            // 
            // _adxRibbonButtonShow
            // 
            resources.ApplyResources(this._adxRibbonButtonShow, "_adxRibbonButtonShow");
            this._adxRibbonButtonShow.Id = "adxRibbonButton_f2d6c712a1194aeb9c8ef631e500244f";
            this._adxRibbonButtonShow.Image = 4;
            this._adxRibbonButtonShow.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonShow.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonShow.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonShow.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonShow.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.m_adxRibbonButtonShow_OnClick);

            // 
            // _adxRibbonGroupLogging
            // 
            resources.ApplyResources(this._adxRibbonGroupLogging, "_adxRibbonGroupLogging");
            this._adxRibbonGroupLogging.Controls.Add(this._adxRibbonButtonClearLogFile);
            this._adxRibbonGroupLogging.Controls.Add(this._adxRibbonButtonSendLogFile);
            this._adxRibbonGroupLogging.Id = "adxRibbonGroup_86f8e858b7a7446ab2231135b7a772b6";
            this._adxRibbonGroupLogging.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonGroupLogging.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxRibbonButtonClearLogFile
            // 
            resources.ApplyResources(this._adxRibbonButtonClearLogFile, "_adxRibbonButtonClearLogFile");
            this._adxRibbonButtonClearLogFile.Id = "adxRibbonButton_aa4e5861ff8d483b94f6961eff89aaec";
            this._adxRibbonButtonClearLogFile.Image = 8;
            this._adxRibbonButtonClearLogFile.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonClearLogFile.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonClearLogFile.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonClearLogFile.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonClearLogFile.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.m_adxRibbonButtonClearLogFile_OnClick);

            // 
            // _adxRibbonButtonSendLogFile
            // 
            resources.ApplyResources(this._adxRibbonButtonSendLogFile, "_adxRibbonButtonSendLogFile");
            this._adxRibbonButtonSendLogFile.Id = "adxRibbonButton_f5349c7ae3c74859b131e8a00b54eac8";
            this._adxRibbonButtonSendLogFile.Image = 9;
            this._adxRibbonButtonSendLogFile.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonSendLogFile.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonSendLogFile.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonSendLogFile.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonSendLogFile.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Ribbon_OnClickSendLogFile);

            // 
            // _adxRibbonGroupAddressBook
            // 
            resources.ApplyResources(this._adxRibbonGroupAddressBook, "_adxRibbonGroupAddressBook");
            this._adxRibbonGroupAddressBook.Controls.Add(this._adxRibbonButtonSelectAddressBook);
            this._adxRibbonGroupAddressBook.Id = "adxRibbonGroup_486deaadb42d49c0850d4a2265aa13a3";
            this._adxRibbonGroupAddressBook.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonGroupAddressBook.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxRibbonButtonSelectAddressBook
            // 
            resources.ApplyResources(this._adxRibbonButtonSelectAddressBook, "_adxRibbonButtonSelectAddressBook");
            this._adxRibbonButtonSelectAddressBook.Id = "adxRibbonButton_747711da6dd94da8aed2ca726ca59f9b";
            this._adxRibbonButtonSelectAddressBook.Image = 6;
            this._adxRibbonButtonSelectAddressBook.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonSelectAddressBook.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonSelectAddressBook.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonSelectAddressBook.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonSelectAddressBook.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RibbonButtonSelectAddressBook_OnClick);

            // 
            // _adxRibbonGroupBlacklists
            // 
            resources.ApplyResources(this._adxRibbonGroupBlacklists, "_adxRibbonGroupBlacklists");
            this._adxRibbonGroupBlacklists.Controls.Add(this._adxRibbonButtonBlacklists);
            this._adxRibbonGroupBlacklists.Id = "adxRibbonGroup_7be7f0fffa724f91b1a52d93207b8b1f";
            this._adxRibbonGroupBlacklists.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonGroupBlacklists.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxRibbonButtonBlacklists
            // 
            resources.ApplyResources(this._adxRibbonButtonBlacklists, "_adxRibbonButtonBlacklists");
            this._adxRibbonButtonBlacklists.Id = "adxRibbonButton_f796a5b3f38a43c19ba4f6387fa131da";
            this._adxRibbonButtonBlacklists.Image = 5;
            this._adxRibbonButtonBlacklists.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonBlacklists.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonBlacklists.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonBlacklists.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonBlacklists.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.cynevanRibbonButtonBlacklists_OnClick);

            // 
            // adxRibbonGroupFlashback
            // 
            resources.ApplyResources(this.adxRibbonGroupFlashback, "adxRibbonGroupFlashback");
            this.adxRibbonGroupFlashback.Controls.Add(this.adxRibbonButtonFlashbackExport);
            this.adxRibbonGroupFlashback.Controls.Add(this.adxRibbonButtonFlashbackImport);
            this.adxRibbonGroupFlashback.Id = "adxRibbonGroup_eae068ba55ce4940afc5a8ca8cc7bf1b";
            this.adxRibbonGroupFlashback.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroupFlashback.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxRibbonButtonFlashbackExport
            // 
            resources.ApplyResources(this.adxRibbonButtonFlashbackExport, "adxRibbonButtonFlashbackExport");
            this.adxRibbonButtonFlashbackExport.Id = "adxRibbonButton_e0377dc6a1fe42e698d3ac7339e07f0d";
            this.adxRibbonButtonFlashbackExport.Image = 11;
            this.adxRibbonButtonFlashbackExport.ImageList = this.ribbonEnabledButtons;
            this.adxRibbonButtonFlashbackExport.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButtonFlashbackExport.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxRibbonButtonFlashbackExport.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxRibbonButtonFlashbackExport.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonButtonFlashbackExport_OnClick);

            // 
            // adxRibbonButtonFlashbackImport
            // 
            resources.ApplyResources(this.adxRibbonButtonFlashbackImport, "adxRibbonButtonFlashbackImport");
            this.adxRibbonButtonFlashbackImport.Id = "adxRibbonButton_623a5edacfc34162a9927d01008f3049";
            this.adxRibbonButtonFlashbackImport.Image = 12;
            this.adxRibbonButtonFlashbackImport.ImageList = this.ribbonEnabledButtons;
            this.adxRibbonButtonFlashbackImport.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButtonFlashbackImport.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxRibbonButtonFlashbackImport.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxRibbonButtonFlashbackImport.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonButtonFlashbackImport_OnClick);

            // 
            // adxRibbonGroupRegistration
            // 
            resources.ApplyResources(this.adxRibbonGroupRegistration, "adxRibbonGroupRegistration");
            this.adxRibbonGroupRegistration.Controls.Add(this.adxRibbonButtonPagePerso);
            this.adxRibbonGroupRegistration.Id = "adxRibbonGroup_91d32779439e4c739f5651056f1d10ed";
            this.adxRibbonGroupRegistration.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroupRegistration.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxRibbonButtonPagePerso
            // 
            resources.ApplyResources(this.adxRibbonButtonPagePerso, "adxRibbonButtonPagePerso");
            this.adxRibbonButtonPagePerso.Id = "adxRibbonButton_45f14b5952cd43fea9d6cf8ffe66166a";
            this.adxRibbonButtonPagePerso.Image = 10;
            this.adxRibbonButtonPagePerso.ImageList = this.ribbonEnabledButtons;
            this.adxRibbonButtonPagePerso.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButtonPagePerso.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxRibbonButtonPagePerso.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.adxRibbonButtonPagePerso.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Ribbon_PagePerso_OnClick);

            // 
            // backstageViewEnabledButtons
            // 
            this.backstageViewEnabledButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("backstageViewEnabledButtons.ImageStream")));
            this.backstageViewEnabledButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.backstageViewEnabledButtons.Images.SetKeyName(0, "iko-miseajour.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(1, "iko-suspendre.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(2, "iko-reprendre.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(3, "iko-masquer.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(4, "iko-afficher.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(5, "iko-blacklist.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(6, "iko-choisir.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(7, "iko-creer.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(8, "desinstaller.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(9, "enregistrer.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(10, "new-addressbook.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(11, "envoyer-le-journal-de-debug-à-Caltadex.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(12, "vider-journal-debug.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(13, "iko-senregistrer.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(14, "iko-reset.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(15, "identification.png");
            this.backstageViewEnabledButtons.Images.SetKeyName(16, "iko-debug.png");
            // 
            // _cynevanImageList32X32
            // 
            this._cynevanImageList32X32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_cynevanImageList32X32.ImageStream")));
            this._cynevanImageList32X32.TransparentColor = System.Drawing.Color.Transparent;
            this._cynevanImageList32X32.Images.SetKeyName(0, "shutdown.png");
            this._cynevanImageList32X32.Images.SetKeyName(1, "restart.png");
            this._cynevanImageList32X32.Images.SetKeyName(2, "blackhole_32x32.png");
            this._cynevanImageList32X32.Images.SetKeyName(3, "sun_32x32.png");
            this._cynevanImageList32X32.Images.SetKeyName(4, "private_folder_black.png");
            this._cynevanImageList32X32.Images.SetKeyName(5, "system_software_update.png");
            // 
            // _adxOlFormsManager1
            // 
            this._adxOlFormsManager1.Items.Add(this._adxOlFormsCollectionItem1);
            this._adxOlFormsManager1.OnError += new AddinExpress.OL.ADXOlFormsManager.Error_EventHandler(this.OnAdxOlFormsManagerError);
            this._adxOlFormsManager1.SetOwner(this);


            this._adxOlFormsCollectionItem1.AlwaysShowHeader = true;
            this._adxOlFormsCollectionItem1.Cached = AddinExpress.OL.ADXOlCachingStrategy.adxCacheForEntireSessionAndAllUsers;
            this._adxOlFormsCollectionItem1.ExplorerLayout = (AddinExpress.OL.ADXOlExplorerLayout)(((((((AddinExpress.OL.ADXOlExplorerLayout.adxLayoutTableCards | AddinExpress.OL.ADXOlExplorerLayout.adxLayoutTimeline)
                        | AddinExpress.OL.ADXOlExplorerLayout.adxLayoutPreview)
                        | AddinExpress.OL.ADXOlExplorerLayout.adxLayoutNormal)
                        | AddinExpress.OL.ADXOlExplorerLayout.adxLayoutOutlook1)
                        | AddinExpress.OL.ADXOlExplorerLayout.adxLayoutDayWeekMonth)));
            this._adxOlFormsCollectionItem1.FolderName = "*";
            this._adxOlFormsCollectionItem1.FormClassName = "RenmeRa.Forms.TaskPanel";
            this._adxOlFormsCollectionItem1.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.adxRegionBorderDefault;
            this._adxOlFormsCollectionItem1.RestoreFromMinimizedState = true;
            this._adxOlFormsCollectionItem1.UseOfficeThemeForBackground = true;

            // 
            // _adxTaskPane1
            // 
            this._adxTaskPane1.ControlProgID = "";
            this._adxTaskPane1.OutlookWindows = AddinExpress.MSO.ADXCTPOutlookWindow.adxcpRead;
            this._adxTaskPane1.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            resources.ApplyResources(this._adxTaskPane1, "_adxTaskPane1");

            // 
            // _adxItemContextMenu
            // 
            resources.ApplyResources(this._adxItemContextMenu, "_adxItemContextMenu");
            ((AddinExpress.MSO.ADXCommandBar)(this._adxItemContextMenu)).CommandBarTag = "af6093d0-3568-49ef-ad78-e4c3ce86b8d3";
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxItemContextMenu)).Controls)).Add(this._adxItemContextMenuCynevanPopup1);
            this._adxItemContextMenu.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxItemContextMenu)).SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxItemContextMenu)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxItemContextMenu)).UpdateCounter = 18;
            this._adxItemContextMenu.BeforeAddControls += new System.EventHandler(this.OnBeforeAddControlsItemContextMenu);

            // 
            // _adxItemContextMenuCynevanPopup1
            // 
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxItemContextMenuCynevanPopup1)).BeginGroup = true;
            resources.ApplyResources(this._adxItemContextMenuCynevanPopup1, "_adxItemContextMenuCynevanPopup1");
            ((AddinExpress.MSO.ADXBaseControlCollection)(this._adxItemContextMenuCynevanPopup1.Controls)).Add(this._adxCommandBarButtonMailItemExtractSignature);
            ((AddinExpress.MSO.ADXBaseControlCollection)(this._adxItemContextMenuCynevanPopup1.Controls)).Add(this._adxCommandBarButtonOpenContact);
            ((AddinExpress.MSO.ADXBaseControlCollection)(this._adxItemContextMenuCynevanPopup1.Controls)).Add(this._adxCommandBarButtonMailItemSignalMissingSignature);
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxItemContextMenuCynevanPopup1)).ControlTag = "71d937fc-be3c-4f73-8773-ae280c8799f0";
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxItemContextMenuCynevanPopup1)).OlExplorerItemTypes = ((AddinExpress.MSO.ADXOlExplorerItemTypes)((AddinExpress.MSO.ADXOlExplorerItemTypes.olMailItem | AddinExpress.MSO.ADXOlExplorerItemTypes.olContactItem)));
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxItemContextMenuCynevanPopup1)).OlInspectorItemTypes = ((AddinExpress.MSO.ADXOlInspectorItemTypes)(0));

            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxItemContextMenuCynevanPopup1)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxItemContextMenuCynevanPopup1)).UpdateCounter = 7;

            // 
            // _adxCommandBarButtonMailItemExtractSignature
            // 
            resources.ApplyResources(this._adxCommandBarButtonMailItemExtractSignature, "_adxCommandBarButtonMailItemExtractSignature");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonMailItemExtractSignature)).ControlTag = "82f6e013-06a8-419b-b829-966e46780655";
            this._adxCommandBarButtonMailItemExtractSignature.Image = 0;
            this._adxCommandBarButtonMailItemExtractSignature.ImageList = this._cynevanImageList16X16;
            this._adxCommandBarButtonMailItemExtractSignature.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonMailItemExtractSignature)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonMailItemExtractSignature)).UpdateCounter = 13;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonMailItemExtractSignature)).Visible = false;
            this._adxCommandBarButtonMailItemExtractSignature.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickExtractContact);

            // 
            // _adxCommandBarButtonOpenContact
            // 
            resources.ApplyResources(this._adxCommandBarButtonOpenContact, "_adxCommandBarButtonOpenContact");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonOpenContact)).ControlTag = "a0fb2678-88c5-403a-a60b-22f5675c7189";
            this._adxCommandBarButtonOpenContact.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonOpenContact)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonOpenContact)).UpdateCounter = 7;
            this._adxCommandBarButtonOpenContact.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickOpenContact);

            // 
            // _adxCommandBarButtonMailItemSignalMissingSignature
            // 
            resources.ApplyResources(this._adxCommandBarButtonMailItemSignalMissingSignature, "_adxCommandBarButtonMailItemSignalMissingSignature");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonMailItemSignalMissingSignature)).ControlTag = "d5b6cf99-a814-498f-aabc-4380a58717e7";
            this._adxCommandBarButtonMailItemSignalMissingSignature.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonMailItemSignalMissingSignature)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonMailItemSignalMissingSignature)).UpdateCounter = 9;
            this._adxCommandBarButtonMailItemSignalMissingSignature.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickSignalUndetectedSignature);

            // 
            // _adxFolderContextMenu
            // 
            resources.ApplyResources(this._adxFolderContextMenu, "_adxFolderContextMenu");
            ((AddinExpress.MSO.ADXCommandBar)(this._adxFolderContextMenu)).CommandBarTag = "a356b25c-3d35-469c-a205-053b6a83b325";
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxFolderContextMenu)).Controls)).Add(this._adxCommandBarPopup2);
            this._adxFolderContextMenu.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxFolderContextMenu)).SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxFolderContextMenu)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxFolderContextMenu)).UpdateCounter = 11;
            this._adxFolderContextMenu.BeforeAddControls += new System.EventHandler(this.OnBeforeAddControlsFolderContextMenu);

            // 
            // _adxCommandBarPopup2
            // 
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopup2)).BeginGroup = true;
            resources.ApplyResources(this._adxCommandBarPopup2, "_adxCommandBarPopup2");
            ((AddinExpress.MSO.ADXBaseControlCollection)(this._adxCommandBarPopup2.Controls)).Add(this._adxFolderContextMenuButtonExtractSignature);
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopup2)).ControlTag = "5672f417-65ce-4a21-99ad-78778db6e17a";
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopup2)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopup2)).UpdateCounter = 2;

            // 
            // _adxFolderContextMenuButtonExtractSignature
            // 
            resources.ApplyResources(this._adxFolderContextMenuButtonExtractSignature, "_adxFolderContextMenuButtonExtractSignature");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxFolderContextMenuButtonExtractSignature)).ControlTag = "91511074-973d-4214-aa5e-da73a21d314f";
            this._adxFolderContextMenuButtonExtractSignature.Image = 0;
            this._adxFolderContextMenuButtonExtractSignature.ImageList = this._cynevanImageList16X16;
            this._adxFolderContextMenuButtonExtractSignature.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxFolderContextMenuButtonExtractSignature)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxFolderContextMenuButtonExtractSignature)).UpdateCounter = 6;
            this._adxFolderContextMenuButtonExtractSignature.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickExtractContact);

            // 
            // _adxRibbonItem1
            // 
            resources.ApplyResources(this._adxRibbonItem1, "_adxRibbonItem1");
            this._adxRibbonItem1.Id = "adxRibbonItem_4dbbeff154a947738f24cd64f4f84334";
            this._adxRibbonItem1.ImageTransparentColor = System.Drawing.Color.Transparent;

            // 
            // _adxRibbonComboBox1
            // 
            resources.ApplyResources(this._adxRibbonComboBox1, "_adxRibbonComboBox1");
            ((AddinExpress.MSO.ADXRibbonCustomComboBox)(this._adxRibbonComboBox1)).Id = "adxRibbonComboBox_e8095a9767eb4b8194119f1d37eb4f63";
            ((AddinExpress.MSO.ADXRibbonCustomComboBox)(this._adxRibbonComboBox1)).ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonComboBox1.Items.Add(this._adxRibbonItem1);
            ((AddinExpress.MSO.ADXRibbonCustomComboBox)(this._adxRibbonComboBox1)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxRibbonMenu1
            // 
            resources.ApplyResources(this._adxRibbonMenu1, "_adxRibbonMenu1");
            this._adxRibbonMenu1.Id = "adxRibbonMenu_2b8a8740c0844c0d861bfb5aadbce0f6";
            this._adxRibbonMenu1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonMenu1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxBackstageViewCynevan
            // 
            this._adxBackstageViewCynevan.Controls.Add(this._adxBackstageTabCynevanOptions);
            this._adxBackstageViewCynevan.Id = "adxBackstageView_3228dd96ab584de2b2bb6786e181cb38";
            this._adxBackstageViewCynevan.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageViewCynevan.OnShow += new AddinExpress.MSO.ADXBackstage_EventHandler(this.BackstageView_OnShow);

            // 
            // _adxBackstageTabCynevanOptions
            // 
            resources.ApplyResources(this._adxBackstageTabCynevanOptions, "_adxBackstageTabCynevanOptions");
            this._adxBackstageTabCynevanOptions.ColumnWidthPercent = 50;
            this._adxBackstageTabCynevanOptions.FirstColumn.Add(this.adxBackstageTaskGroupConfiguration);
            this._adxBackstageTabCynevanOptions.Id = "adxBackstageTab_42aa1709d96047de92b67a878f32df87";
            this._adxBackstageTabCynevanOptions.InsertBeforeIdMso = "ApplicationOptionsDialog";
            this._adxBackstageTabCynevanOptions.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageTabCynevanOptions.SecondColumn.Add(this.adxBackstageGroupIdentification);
            this._adxBackstageTabCynevanOptions.SecondColumn.Add(this.adxBackstageGroupUpdate);
            this._adxBackstageTabCynevanOptions.SecondColumn.Add(this.adxBackstageGroupBehaviour);
            this._adxBackstageTabCynevanOptions.SecondColumn.Add(this.adxBackstageGroupLog);
            this._adxBackstageTabCynevanOptions.SecondColumn.Add(this.adxBackstageGroupAddressBook);
            this._adxBackstageTabCynevanOptions.SecondColumn.Add(this.adxBackstageGroupBlacklists);
            this._adxBackstageTabCynevanOptions.SecondColumn.Add(this.adxBackstageGroupBetaOptions);

            // 
            // adxBackstageTaskGroupConfiguration
            // 
            this.adxBackstageTaskGroupConfiguration.AllowedTaskSizes = AddinExpress.MSO.ADXBackstageAllowedTaskSizes.adxTaskAllowMedium;
            resources.ApplyResources(this.adxBackstageTaskGroupConfiguration, "adxBackstageTaskGroupConfiguration");
            this.adxBackstageTaskGroupConfiguration.Controls.Add(this.adxBackstageTaskGroupCategoryAddinControl);
            this.adxBackstageTaskGroupConfiguration.Controls.Add(this.adxBackstageTaskGroupCategoryDebug);
            this.adxBackstageTaskGroupConfiguration.Id = "adxBackstageTaskGroup_f86284f0188d48d2b477e85fec9289f4";
            this.adxBackstageTaskGroupConfiguration.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageTaskGroupCategoryAddinControl
            // 
            resources.ApplyResources(this.adxBackstageTaskGroupCategoryAddinControl, "adxBackstageTaskGroupCategoryAddinControl");
            this.adxBackstageTaskGroupCategoryAddinControl.Controls.Add(this.adxBackstageTaskSetupUpdateSettings);
            this.adxBackstageTaskGroupCategoryAddinControl.Controls.Add(this.adxBackstageTaskControlBehaviour);
            this.adxBackstageTaskGroupCategoryAddinControl.Controls.Add(this.adxBackstageTaskSetupLogging);
            this.adxBackstageTaskGroupCategoryAddinControl.Id = "adxBackstageTaskGroupCategory_3768599de96e47ecbebca2f7c791605e";
            this.adxBackstageTaskGroupCategoryAddinControl.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageTaskSetupUpdateSettings
            // 
            resources.ApplyResources(this.adxBackstageTaskSetupUpdateSettings, "adxBackstageTaskSetupUpdateSettings");
            this.adxBackstageTaskSetupUpdateSettings.Id = "adxBackstageTaskGroupTask_c821a39759654b64adc0f4ef84b40dd3";
            this.adxBackstageTaskSetupUpdateSettings.Image = 11;
            this.adxBackstageTaskSetupUpdateSettings.ImageList = this.backstageViewCategories;
            this.adxBackstageTaskSetupUpdateSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxBackstageTaskSetupUpdateSettings.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageTaskSetupUpdateSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.adxBackstageTaskUpdate_OnClick);

            this.backstageViewCategories.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("backstageViewCategories.ImageStream")));
            this.backstageViewCategories.TransparentColor = System.Drawing.Color.Transparent;
            this.backstageViewCategories.Images.SetKeyName(0, "identification.png");
            this.backstageViewCategories.Images.SetKeyName(1, "identification-h.png");
            this.backstageViewCategories.Images.SetKeyName(2, "para-addressbook.png");
            this.backstageViewCategories.Images.SetKeyName(3, "para-addressbook-h.png");
            this.backstageViewCategories.Images.SetKeyName(4, "para-experimentaux.png");
            this.backstageViewCategories.Images.SetKeyName(5, "para-experimentaux-h.png");
            this.backstageViewCategories.Images.SetKeyName(6, "para-journalisation.png");
            this.backstageViewCategories.Images.SetKeyName(7, "para-journalisation-h.png");
            this.backstageViewCategories.Images.SetKeyName(8, "para-liste-noire.png");
            this.backstageViewCategories.Images.SetKeyName(9, "para-liste-noir-h.png");
            this.backstageViewCategories.Images.SetKeyName(10, "para-maj-auto.png");
            this.backstageViewCategories.Images.SetKeyName(11, "para-maj-auto-h.png");
            this.backstageViewCategories.Images.SetKeyName(12, "para-visibilité-appli.png");
            this.backstageViewCategories.Images.SetKeyName(13, "para-visibilité-appli-h.png");
            this.backstageViewCategories.Images.SetKeyName(14, "tâches-liées-à-l'enregistrement.png");
            this.backstageViewCategories.Images.SetKeyName(15, "tâches-liées-à-l'enregistrement-h.png");
            // 
            // adxBackstageTaskControlBehaviour
            // 
            resources.ApplyResources(this.adxBackstageTaskControlBehaviour, "adxBackstageTaskControlBehaviour");
            this.adxBackstageTaskControlBehaviour.Id = "adxBackstageTaskGroupTask_360195067a8a483592f04f6c3edcf36a";
            this.adxBackstageTaskControlBehaviour.Image = 13;
            this.adxBackstageTaskControlBehaviour.ImageList = this.backstageViewCategories;
            this.adxBackstageTaskControlBehaviour.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxBackstageTaskControlBehaviour.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageTaskControlBehaviour.OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.adxBackstageTaskBehaviour_OnClick);

            // 
            // adxBackstageTaskSetupLogging
            // 
            resources.ApplyResources(this.adxBackstageTaskSetupLogging, "adxBackstageTaskSetupLogging");
            this.adxBackstageTaskSetupLogging.Id = "adxBackstageTaskGroupTask_d0bd90af758043f49bc6c3164b356c5c";
            this.adxBackstageTaskSetupLogging.Image = 6;
            this.adxBackstageTaskSetupLogging.ImageList = this.backstageViewCategories;
            this.adxBackstageTaskSetupLogging.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxBackstageTaskSetupLogging.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageTaskSetupLogging.OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.adxBackstageTaskLog_OnClick);

            // 
            // adxBackstageTaskGroupCategoryDebug
            // 
            resources.ApplyResources(this.adxBackstageTaskGroupCategoryDebug, "adxBackstageTaskGroupCategoryDebug");
            this.adxBackstageTaskGroupCategoryDebug.Controls.Add(this.adxBackstageTaskAddressBook);
            this.adxBackstageTaskGroupCategoryDebug.Controls.Add(this.adxBackstageTaskBlacklists);
            this.adxBackstageTaskGroupCategoryDebug.Controls.Add(this.adxBackstageTaskBeta);
            this.adxBackstageTaskGroupCategoryDebug.Id = "adxBackstageTaskGroupCategory_b6a9432abf004daab480172ad3f91ad3";
            this.adxBackstageTaskGroupCategoryDebug.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageTaskAddressBook
            // 
            resources.ApplyResources(this.adxBackstageTaskAddressBook, "adxBackstageTaskAddressBook");
            this.adxBackstageTaskAddressBook.Id = "adxBackstageTaskGroupTask_4ccc70f50ba8417280262ec61ceace38";
            this.adxBackstageTaskAddressBook.Image = 3;
            this.adxBackstageTaskAddressBook.ImageList = this.backstageViewCategories;
            this.adxBackstageTaskAddressBook.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxBackstageTaskAddressBook.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageTaskAddressBook.OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.adxBackstageTaskAddressBook_OnClick);

            // 
            // adxBackstageTaskBlacklists
            // 
            resources.ApplyResources(this.adxBackstageTaskBlacklists, "adxBackstageTaskBlacklists");
            this.adxBackstageTaskBlacklists.Id = "adxBackstageTaskGroupTask_f1134556e10c46fcbc4718cb4c749206";
            this.adxBackstageTaskBlacklists.Image = 8;
            this.adxBackstageTaskBlacklists.ImageList = this.backstageViewCategories;
            this.adxBackstageTaskBlacklists.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxBackstageTaskBlacklists.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageTaskBlacklists.OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.adxBackstageTaskBlacklists_OnClick);

            // 
            // adxBackstageTaskBeta
            // 
            resources.ApplyResources(this.adxBackstageTaskBeta, "adxBackstageTaskBeta");
            this.adxBackstageTaskBeta.Id = "adxBackstageTaskGroupTask_299398660d014c86ad7b1336ca13fd3c";
            this.adxBackstageTaskBeta.Image = 5;
            this.adxBackstageTaskBeta.ImageList = this.backstageViewCategories;
            this.adxBackstageTaskBeta.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxBackstageTaskBeta.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageTaskBeta.OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.adxBackstageTaskBeta_OnClick);

            // 
            // adxBackstageGroupIdentification
            // 
            resources.ApplyResources(this.adxBackstageGroupIdentification, "adxBackstageGroupIdentification");
            this.adxBackstageGroupIdentification.Id = "adxBackstageGroup_df3ad5409ebc4022a334d3340bd82a07";
            this.adxBackstageGroupIdentification.PrimaryItem.Add(this.adxBackstageRegularButtonPersonalPage);
            this.adxBackstageGroupIdentification.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupIdentification.TopItems.Add(this.adxBackstageLabelIdentifier);
            this.adxBackstageGroupIdentification.TopItems.Add(this.adxBackstageLabelLicenseType);
            this.adxBackstageGroupIdentification.TopItems.Add(this.adxBackstageLabelLicenseStatus);
            this.adxBackstageGroupIdentification.TopItems.Add(this.adxBackstageLabelLicenseValidity);

            // 
            // adxBackstageRegularButtonPersonalPage
            // 
            resources.ApplyResources(this.adxBackstageRegularButtonPersonalPage, "adxBackstageRegularButtonPersonalPage");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageRegularButtonPersonalPage)).Id = "adxBackstageRegularButton_1b005e14e214492e9fd53269e0adcd9e";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageRegularButtonPersonalPage)).Image = 15;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageRegularButtonPersonalPage)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageRegularButtonPersonalPage)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageRegularButtonPersonalPage)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageRegularButtonPersonalPage)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickPersonalPage);

            // 
            // adxBackstageLabelIdentifier
            // 
            resources.ApplyResources(this.adxBackstageLabelIdentifier, "adxBackstageLabelIdentifier");
            this.adxBackstageLabelIdentifier.Id = "adxBackstageLabelControl_58394e4c4cb5448a99663b19ab06c92c";
            this.adxBackstageLabelIdentifier.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageLabelLicenseType
            // 
            resources.ApplyResources(this.adxBackstageLabelLicenseType, "adxBackstageLabelLicenseType");
            this.adxBackstageLabelLicenseType.Id = "adxBackstageLabelControl_fd07892eb355483eb3cd84a7a2d2b34d";
            this.adxBackstageLabelLicenseType.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageLabelLicenseStatus
            // 
            resources.ApplyResources(this.adxBackstageLabelLicenseStatus, "adxBackstageLabelLicenseStatus");
            this.adxBackstageLabelLicenseStatus.Id = "adxBackstageLabelControl_e769a11de15649abb2bd414cb55c7093";
            this.adxBackstageLabelLicenseStatus.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageLabelLicenseValidity
            // 
            resources.ApplyResources(this.adxBackstageLabelLicenseValidity, "adxBackstageLabelLicenseValidity");
            this.adxBackstageLabelLicenseValidity.Id = "adxBackstageLabelControl_ad4af110c1f449e2af5c4aa4284ba66e";
            this.adxBackstageLabelLicenseValidity.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageGroupUpdate
            // 
            resources.ApplyResources(this.adxBackstageGroupUpdate, "adxBackstageGroupUpdate");
            this.adxBackstageGroupUpdate.Id = "adxBackstageGroup_7182977327424080a72a77e8a8a65aca";
            this.adxBackstageGroupUpdate.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupUpdate.TopItems.Add(this._adxBackstageLayoutContainer1);

            // 
            // _adxBackstageLayoutContainer1
            // 
            this._adxBackstageLayoutContainer1.ChildrenAlign = AddinExpress.MSO.ADXBackstageContentAlignmentStyle.adxContentAlignStretch;
            this._adxBackstageLayoutContainer1.ChildrenLayout = AddinExpress.MSO.ADXBackstageChildrenAlignmentStyle.adxChildrenAlignHorizontal;
            this._adxBackstageLayoutContainer1.Controls.Add(this._adxBackstageGroupButtonUpdate);
            this._adxBackstageLayoutContainer1.Controls.Add(this.adxBackstageLayoutContainer1);
            this._adxBackstageLayoutContainer1.Id = "adxBackstageLayoutContainer_2b91d52c915c452fbbe56c1581c76e5f";
            this._adxBackstageLayoutContainer1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxBackstageGroupButtonUpdate
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonUpdate, "_adxBackstageGroupButtonUpdate");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonUpdate)).Id = "adxBackstageGroupButton_561a85c680014fe2ab610a46c1278a3c";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonUpdate)).Image = 0;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonUpdate)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonUpdate)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonUpdate)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonUpdate.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonUpdate)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickUpdate);

            // 
            // adxBackstageLayoutContainer1
            // 
            this.adxBackstageLayoutContainer1.Controls.Add(this._adxBackstageCheckBoxUpdateOnStartup);
            this.adxBackstageLayoutContainer1.Controls.Add(this._adxBackstageDropDownUpdateFrequency);
            this.adxBackstageLayoutContainer1.Id = "adxBackstageLayoutContainer_aafbcecdf4524fa69ba69b2df063046c";
            this.adxBackstageLayoutContainer1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxBackstageCheckBoxUpdateOnStartup
            // 
            resources.ApplyResources(this._adxBackstageCheckBoxUpdateOnStartup, "_adxBackstageCheckBoxUpdateOnStartup");
            ((AddinExpress.MSO.ADXBackstageCheckBoxBase)(this._adxBackstageCheckBoxUpdateOnStartup)).Id = "adxBackstageCheckBox_36c4a27ff2f54554bf990c72c37502d1";
            ((AddinExpress.MSO.ADXBackstageCheckBoxBase)(this._adxBackstageCheckBoxUpdateOnStartup)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            ((AddinExpress.MSO.ADXBackstageCheckBoxBase)(this._adxBackstageCheckBoxUpdateOnStartup)).OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.OnClickRibbonCheckBoxUpdateOnStartup);

            // 
            // _adxBackstageDropDownUpdateFrequency
            // 
            resources.ApplyResources(this._adxBackstageDropDownUpdateFrequency, "_adxBackstageDropDownUpdateFrequency");
            this._adxBackstageDropDownUpdateFrequency.Id = "adxBackstageDropDown_bf9aa1f9ebab4951994212bdd9ff9368";
            this._adxBackstageDropDownUpdateFrequency.Items.Add(this._adxBackstageItemUpdateFrequencyMajorVersions);
            this._adxBackstageDropDownUpdateFrequency.Items.Add(this._adxBackstageItemUpdateFrequencyAllVersions);
            this._adxBackstageDropDownUpdateFrequency.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageDropDownUpdateFrequency.SelectedItemIndex = 0;
            this._adxBackstageDropDownUpdateFrequency.OnChange += new AddinExpress.MSO.ADXRibbonOnActionChange_EventHandler(this.BackstageView_OnChangeUpdateFrequency);

            // 
            // _adxBackstageItemUpdateFrequencyMajorVersions
            // 
            resources.ApplyResources(this._adxBackstageItemUpdateFrequencyMajorVersions, "_adxBackstageItemUpdateFrequencyMajorVersions");
            this._adxBackstageItemUpdateFrequencyMajorVersions.Id = "adxBackstageItem_310b76b61bb34370a19a3341e7d1b014";

            // 
            // _adxBackstageItemUpdateFrequencyAllVersions
            // 
            resources.ApplyResources(this._adxBackstageItemUpdateFrequencyAllVersions, "_adxBackstageItemUpdateFrequencyAllVersions");
            this._adxBackstageItemUpdateFrequencyAllVersions.Id = "adxBackstageItem_8b0af0a448354163baa14e5518a19b74";

            // 
            // adxBackstageGroupBehaviour
            // 
            resources.ApplyResources(this.adxBackstageGroupBehaviour, "adxBackstageGroupBehaviour");
            this.adxBackstageGroupBehaviour.Id = "adxBackstageGroup_603724c0d2154f46a96f1f06f38e1353";
            this.adxBackstageGroupBehaviour.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupBehaviour.TopItems.Add(this.adxBackstageGroupButtonUninstall);
            this.adxBackstageGroupBehaviour.TopItems.Add(this._adxBackstageLayoutContainer2);
            this.adxBackstageGroupBehaviour.TopItems.Add(this._adxBackstageLayoutContainer3);

            // 
            // adxBackstageGroupButtonUninstall
            // 
            resources.ApplyResources(this.adxBackstageGroupButtonUninstall, "adxBackstageGroupButtonUninstall");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonUninstall)).Id = "adxBackstageGroupButton_cc8f40550ace41d4a05fa5a4bf37e85a";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonUninstall)).Image = 8;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonUninstall)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonUninstall)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonUninstall)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupButtonUninstall.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonUninstall)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickUninstall);

            // 
            // _adxBackstageLayoutContainer2
            // 
            this._adxBackstageLayoutContainer2.ChildrenLayout = AddinExpress.MSO.ADXBackstageChildrenAlignmentStyle.adxChildrenAlignHorizontal;
            this._adxBackstageLayoutContainer2.Controls.Add(this._adxBackstageGroupButtonTurnOff);
            this._adxBackstageLayoutContainer2.Controls.Add(this._adxBackstageGroupButtonTurnOn);
            this._adxBackstageLayoutContainer2.Id = "adxBackstageLayoutContainer_ad81176955c844d998b1a15456160b79";
            this._adxBackstageLayoutContainer2.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxBackstageGroupButtonTurnOff
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonTurnOff, "_adxBackstageGroupButtonTurnOff");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOff)).Id = "adxBackstageGroupButton_62700c468d294b0bb3e61ec298638975";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOff)).Image = 1;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOff)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOff)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOff)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonTurnOff.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOff)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickTurnOff);

            // 
            // _adxBackstageGroupButtonTurnOn
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonTurnOn, "_adxBackstageGroupButtonTurnOn");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOn)).Id = "adxBackstageGroupButton_c3ff1d31a47047d0ab5638b42fc55de8";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOn)).Image = 2;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOn)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOn)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOn)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonTurnOn.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonTurnOn)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickTurnOn);

            // 
            // _adxBackstageLayoutContainer3
            // 
            this._adxBackstageLayoutContainer3.ChildrenLayout = AddinExpress.MSO.ADXBackstageChildrenAlignmentStyle.adxChildrenAlignHorizontal;
            this._adxBackstageLayoutContainer3.Controls.Add(this._adxBackstageGroupButtonHide);
            this._adxBackstageLayoutContainer3.Controls.Add(this._adxBackstageGroupButtonShow);
            this._adxBackstageLayoutContainer3.Id = "adxBackstageLayoutContainer_ca6e9495e1ff412bb96bbd5be029801d";
            this._adxBackstageLayoutContainer3.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxBackstageGroupButtonHide
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonHide, "_adxBackstageGroupButtonHide");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonHide)).Id = "adxBackstageGroupButton_04158c24856340c89ee5073e998bf279";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonHide)).Image = 3;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonHide)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonHide)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonHide)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonHide.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonHide)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.OnClickBackstageViewButtonHide);

            // 
            // _adxBackstageGroupButtonShow
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonShow, "_adxBackstageGroupButtonShow");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonShow)).Id = "adxBackstageGroupButton_a017d13e30cd489b8e61f418908e63e1";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonShow)).Image = 4;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonShow)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonShow)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonShow)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonShow.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonShow)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.OnClickBackstageViewButtonShow);

            // 
            // adxBackstageGroupLog
            // 
            resources.ApplyResources(this.adxBackstageGroupLog, "adxBackstageGroupLog");
            this.adxBackstageGroupLog.Id = "adxBackstageGroup_6f95532161ec47ad8c1aa2a32fa9e2f7";
            this.adxBackstageGroupLog.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupLog.TopItems.Add(this.adxBackstageLayoutContainer7);
            this.adxBackstageGroupLog.TopItems.Add(this.adxBackstageLayoutContainer6);
            this.adxBackstageGroupLog.TopItems.Add(this.adxBackstageRadioGroupLogBehaviour);

            // 
            // adxBackstageLayoutContainer7
            // 
            this.adxBackstageLayoutContainer7.ChildrenLayout = AddinExpress.MSO.ADXBackstageChildrenAlignmentStyle.adxChildrenAlignHorizontal;
            this.adxBackstageLayoutContainer7.Controls.Add(this.adxBackstageEditBoxLogfilePath);
            this.adxBackstageLayoutContainer7.Controls.Add(this.adxBackstageGroupButtonLogfileChange);
            this.adxBackstageLayoutContainer7.Expand = AddinExpress.MSO.ADXBackstageControlExpandStyle.adxBackstageControlFitContent;
            this.adxBackstageLayoutContainer7.Id = "adxBackstageLayoutContainer_2792132d43bd44289e1d94eb0af5eda3";
            this.adxBackstageLayoutContainer7.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageEditBoxLogfilePath
            // 
            resources.ApplyResources(this.adxBackstageEditBoxLogfilePath, "adxBackstageEditBoxLogfilePath");
            this.adxBackstageEditBoxLogfilePath.Expand = AddinExpress.MSO.ADXBackstageControlExpandStyle.adxBackstageControlFitContent;
            this.adxBackstageEditBoxLogfilePath.Id = "adxBackstageEditBox_adcc6fd1ebcc471294cff724a117c413";
            this.adxBackstageEditBoxLogfilePath.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageEditBoxLogfilePath.OnChange += new AddinExpress.MSO.ADXRibbonOnActionChange_EventHandler(this.BackstageEditBoxLogfilePath_OnChange);

            // 
            // adxBackstageGroupButtonLogfileChange
            // 
            resources.ApplyResources(this.adxBackstageGroupButtonLogfileChange, "adxBackstageGroupButtonLogfileChange");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonLogfileChange)).Id = "adxBackstageGroupButton_b085c80f5b87468ba138e5217d509c91";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonLogfileChange)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonLogfileChange)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonLogfileChange)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageGroupButtonLogfileChange_OnClick);

            // 
            // adxBackstageLayoutContainer6
            // 
            this.adxBackstageLayoutContainer6.ChildrenLayout = AddinExpress.MSO.ADXBackstageChildrenAlignmentStyle.adxChildrenAlignHorizontal;
            this.adxBackstageLayoutContainer6.Controls.Add(this._adxBackstageGroupButtonClearLogFile);
            this.adxBackstageLayoutContainer6.Controls.Add(this._adxBackstageGroupButtonSendLogFile);
            this.adxBackstageLayoutContainer6.Id = "adxBackstageLayoutContainer_949c2fc52c8e40c48f42815dc1146a1e";
            this.adxBackstageLayoutContainer6.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxBackstageGroupButtonClearLogFile
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonClearLogFile, "_adxBackstageGroupButtonClearLogFile");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonClearLogFile)).Id = "adxBackstageGroupButton_3c7ba48517f14c47a00bbd212ca12412";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonClearLogFile)).Image = 12;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonClearLogFile)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonClearLogFile)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonClearLogFile)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonClearLogFile.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonClearLogFile)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.OnClickBackstageViewButtonClearLogFile);

            // 
            // _adxBackstageGroupButtonSendLogFile
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonSendLogFile, "_adxBackstageGroupButtonSendLogFile");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonSendLogFile)).Id = "adxBackstageGroupButton_f0c004db58f842bca813849dfa5c46ce";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonSendLogFile)).Image = 11;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonSendLogFile)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonSendLogFile)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonSendLogFile)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonSendLogFile.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonSendLogFile)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickSendLogFile);

            // 
            // adxBackstageRadioGroupLogBehaviour
            // 
            resources.ApplyResources(this.adxBackstageRadioGroupLogBehaviour, "adxBackstageRadioGroupLogBehaviour");
            this.adxBackstageRadioGroupLogBehaviour.Id = "adxBackstageRadioGroup_64c22f14b1a04dd4ab4982238748a80c";
            this.adxBackstageRadioGroupLogBehaviour.Items.Add(this.adxBackstageItemBufferedLogging);
            this.adxBackstageRadioGroupLogBehaviour.Items.Add(this.adxBackstageItemContinousLogging);
            this.adxBackstageRadioGroupLogBehaviour.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageItemBufferedLogging
            // 
            resources.ApplyResources(this.adxBackstageItemBufferedLogging, "adxBackstageItemBufferedLogging");
            this.adxBackstageItemBufferedLogging.Id = "adxBackstageItem_4b191754611f4a5a83a9f3bee6fbb3cd";

            // 
            // adxBackstageItemContinousLogging
            // 
            resources.ApplyResources(this.adxBackstageItemContinousLogging, "adxBackstageItemContinousLogging");
            this.adxBackstageItemContinousLogging.Id = "adxBackstageItem_9564bbe6a279465fba41c10ab5f76516";

            // 
            // adxBackstageGroupAddressBook
            // 
            resources.ApplyResources(this.adxBackstageGroupAddressBook, "adxBackstageGroupAddressBook");
            this.adxBackstageGroupAddressBook.Id = "adxBackstageGroup_f3d8da892e834475a99ead34d5ccecfe";
            this.adxBackstageGroupAddressBook.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupAddressBook.TopItems.Add(this.adxBackstageLayoutContainer5);
            this.adxBackstageGroupAddressBook.TopItems.Add(this._adxBackstageDropDownAddressBook);
            this.adxBackstageGroupAddressBook.TopItems.Add(this._adxBackstageGroupButtonNewAddressBook);
            this.adxBackstageGroupAddressBook.TopItems.Add(this.adxBackstageCheckBoxAllowIntlPhoneNumbers);

            // 
            // adxBackstageLayoutContainer5
            // 
            this.adxBackstageLayoutContainer5.ChildrenLayout = AddinExpress.MSO.ADXBackstageChildrenAlignmentStyle.adxChildrenAlignHorizontal;
            this.adxBackstageLayoutContainer5.Controls.Add(this.adxBackstageLabelAddressBookName);
            this.adxBackstageLayoutContainer5.Controls.Add(this.adxBackstageGroupButtonChangeAddressBook);
            this.adxBackstageLayoutContainer5.Expand = AddinExpress.MSO.ADXBackstageControlExpandStyle.adxBackstageControlFitContent;
            this.adxBackstageLayoutContainer5.Id = "adxBackstageLayoutContainer_fe082cb4c1084acaa905f3704aba9061";
            this.adxBackstageLayoutContainer5.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageLabelAddressBookName
            // 
            resources.ApplyResources(this.adxBackstageLabelAddressBookName, "adxBackstageLabelAddressBookName");
            this.adxBackstageLabelAddressBookName.Expand = AddinExpress.MSO.ADXBackstageControlExpandStyle.adxBackstageControlFitContent;
            this.adxBackstageLabelAddressBookName.Id = "adxBackstageLabelControl_8dbe34663a634f26b7c344c91443166c";
            this.adxBackstageLabelAddressBookName.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageGroupButtonChangeAddressBook
            // 
            resources.ApplyResources(this.adxBackstageGroupButtonChangeAddressBook, "adxBackstageGroupButtonChangeAddressBook");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonChangeAddressBook)).Id = "adxBackstageGroupButton_ac0b2879a47d46ccaaa22d6b6932cb1c";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonChangeAddressBook)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonChangeAddressBook)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonChangeAddressBook)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickChangeAddressBook);

            // 
            // _adxBackstageDropDownAddressBook
            // 
            resources.ApplyResources(this._adxBackstageDropDownAddressBook, "_adxBackstageDropDownAddressBook");
            this._adxBackstageDropDownAddressBook.Expand = AddinExpress.MSO.ADXBackstageControlExpandStyle.adxBackstageControlFitContent;
            this._adxBackstageDropDownAddressBook.Id = "adxBackstageDropDown_56b7afb53a584f17b15ab74729aa8f8d";
            this._adxBackstageDropDownAddressBook.Items.Add(this.adxBackstageItem1);
            this._adxBackstageDropDownAddressBook.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageDropDownAddressBook.SelectedItemIndex = 0;
            this._adxBackstageDropDownAddressBook.OnChange += new AddinExpress.MSO.ADXRibbonOnActionChange_EventHandler(this.BackstageView_OnChangeDropDownAddressBook);

            // 
            // adxBackstageItem1
            // 
            resources.ApplyResources(this.adxBackstageItem1, "adxBackstageItem1");
            this.adxBackstageItem1.Id = "adxBackstageItem_a9767c1ae85548d9abe292a10c10560c";

            // 
            // _adxBackstageGroupButtonNewAddressBook
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonNewAddressBook, "_adxBackstageGroupButtonNewAddressBook");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonNewAddressBook)).Id = "adxBackstageGroupButton_ddbe38e0dca9416eab95b42f4f5d82b3";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonNewAddressBook)).Image = 10;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonNewAddressBook)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonNewAddressBook)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonNewAddressBook)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonNewAddressBook.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonNewAddressBook)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.OnClickBackstageViewButtonCreateAddressBookFolder);

            // 
            // adxBackstageCheckBoxAllowIntlPhoneNumbers
            // 
            resources.ApplyResources(this.adxBackstageCheckBoxAllowIntlPhoneNumbers, "adxBackstageCheckBoxAllowIntlPhoneNumbers");
            ((AddinExpress.MSO.ADXBackstageCheckBoxBase)(this.adxBackstageCheckBoxAllowIntlPhoneNumbers)).Id = "adxBackstageCheckBox_c7d419dd7c224dd5891c3b9a339907f5";
            ((AddinExpress.MSO.ADXBackstageCheckBoxBase)(this.adxBackstageCheckBoxAllowIntlPhoneNumbers)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            ((AddinExpress.MSO.ADXBackstageCheckBoxBase)(this.adxBackstageCheckBoxAllowIntlPhoneNumbers)).OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.BackstageView_OnClickAllowIntlPhoneNumbers);

            // 
            // adxBackstageGroupBlacklists
            // 
            resources.ApplyResources(this.adxBackstageGroupBlacklists, "adxBackstageGroupBlacklists");
            this.adxBackstageGroupBlacklists.Id = "adxBackstageGroup_c7936ea381d44b129a59a917d1fef44e";
            this.adxBackstageGroupBlacklists.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupBlacklists.TopItems.Add(this._adxBackstageGroupButtonEditBlacklists);

            // 
            // _adxBackstageGroupButtonEditBlacklists
            // 
            resources.ApplyResources(this._adxBackstageGroupButtonEditBlacklists, "_adxBackstageGroupButtonEditBlacklists");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonEditBlacklists)).Id = "adxBackstageGroupButton_81203f7758e644198e2f3ff9bd0bf83a";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonEditBlacklists)).Image = 5;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonEditBlacklists)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonEditBlacklists)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonEditBlacklists)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxBackstageGroupButtonEditBlacklists.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this._adxBackstageGroupButtonEditBlacklists)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.OnClickBackstageViewButtonBlacklist);

            // 
            // adxBackstageGroupBetaOptions
            // 
            resources.ApplyResources(this.adxBackstageGroupBetaOptions, "adxBackstageGroupBetaOptions");
            this.adxBackstageGroupBetaOptions.Id = "adxBackstageGroup_91ccd8672593415690109d4213bff277";
            this.adxBackstageGroupBetaOptions.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupBetaOptions.TopItems.Add(this.adxBackstageLayoutContainer3);

            // 
            // adxBackstageLayoutContainer3
            // 
            this.adxBackstageLayoutContainer3.ChildrenLayout = AddinExpress.MSO.ADXBackstageChildrenAlignmentStyle.adxChildrenAlignHorizontal;
            this.adxBackstageLayoutContainer3.Controls.Add(this.adxBackstageGroupButtonShowDebugOptions);
            this.adxBackstageLayoutContainer3.Controls.Add(this.adxBackstageRadioGroupCaltadexServer);
            this.adxBackstageLayoutContainer3.Controls.Add(this.adxBackstageGroupButtonResetRegistration);
            this.adxBackstageLayoutContainer3.Controls.Add(this.adxBackstageGroupButtonHideCynevanFields);
            this.adxBackstageLayoutContainer3.Id = "adxBackstageLayoutContainer_97c7428b0a854268a68e10770a12293e";
            this.adxBackstageLayoutContainer3.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxBackstageGroupButtonShowDebugOptions
            // 
            resources.ApplyResources(this.adxBackstageGroupButtonShowDebugOptions, "adxBackstageGroupButtonShowDebugOptions");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonShowDebugOptions)).Id = "adxBackstageGroupButton_8640f5001cf842ed90a6c61fa8d14ea5";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonShowDebugOptions)).Image = 16;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonShowDebugOptions)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonShowDebugOptions)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonShowDebugOptions)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupButtonShowDebugOptions.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonShowDebugOptions)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickShowDebug);

            // 
            // adxBackstageRadioGroupCaltadexServer
            // 
            resources.ApplyResources(this.adxBackstageRadioGroupCaltadexServer, "adxBackstageRadioGroupCaltadexServer");
            this.adxBackstageRadioGroupCaltadexServer.Id = "adxBackstageRadioGroup_17d4944bcb5f432bb43fb0d7b197bc4f";
            this.adxBackstageRadioGroupCaltadexServer.Items.Add(this.adxBackstageItemProd);
            this.adxBackstageRadioGroupCaltadexServer.Items.Add(this.adxBackstageItemDev);
            this.adxBackstageRadioGroupCaltadexServer.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageRadioGroupCaltadexServer.OnChange += new AddinExpress.MSO.ADXRibbonOnActionChange_EventHandler(this.BackstageView_OnChangeRadioGroupCaltadexServer);

            // 
            // adxBackstageItemProd
            // 
            resources.ApplyResources(this.adxBackstageItemProd, "adxBackstageItemProd");
            this.adxBackstageItemProd.Id = "adxBackstageItem_cb500d07dada4ec8a65113cc691837b4";

            // 
            // adxBackstageItemDev
            // 
            resources.ApplyResources(this.adxBackstageItemDev, "adxBackstageItemDev");
            this.adxBackstageItemDev.Id = "adxBackstageItem_e7b5e2b705324ebd9c18bb43854cf753";

            // 
            // adxBackstageGroupButtonResetRegistration
            // 
            resources.ApplyResources(this.adxBackstageGroupButtonResetRegistration, "adxBackstageGroupButtonResetRegistration");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonResetRegistration)).Id = "adxBackstageGroupButton_6f085f8efc4f4922a2d991b9bdc988f9";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonResetRegistration)).Image = 14;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonResetRegistration)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonResetRegistration)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonResetRegistration)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupButtonResetRegistration.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonResetRegistration)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickResetRegistration);

            // 
            // adxBackstageGroupButtonHideCynevanFields
            // 
            resources.ApplyResources(this.adxBackstageGroupButtonHideCynevanFields, "adxBackstageGroupButtonHideCynevanFields");
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonHideCynevanFields)).Id = "adxBackstageGroupButton_0917fdd0feff42a0a4fd5c088e7070cb";
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonHideCynevanFields)).Image = 13;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonHideCynevanFields)).ImageList = this.backstageViewEnabledButtons;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonHideCynevanFields)).ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonHideCynevanFields)).Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxBackstageGroupButtonHideCynevanFields.Style = AddinExpress.MSO.ADXBackstageGroupButtonStyle.adxButtonWithCaptionShowDescription;
            ((AddinExpress.MSO.ADXBackstageButtonBase)(this.adxBackstageGroupButtonHideCynevanFields)).OnClick += new AddinExpress.MSO.ADXRibbonOnClick_EventHandler(this.BackstageView_OnClickHideCynevanFields);

            // 
            // ribbonDisabledButtons
            // 
            this.ribbonDisabledButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ribbonDisabledButtons.ImageStream")));
            this.ribbonDisabledButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.ribbonDisabledButtons.Images.SetKeyName(0, "iko-miseajour-h.png");
            this.ribbonDisabledButtons.Images.SetKeyName(1, "iko-suspendre-h.png");
            this.ribbonDisabledButtons.Images.SetKeyName(2, "iko-reprendre-h.png");
            this.ribbonDisabledButtons.Images.SetKeyName(3, "iko-masquer-h.png");
            this.ribbonDisabledButtons.Images.SetKeyName(4, "iko-afficher-h.png");
            this.ribbonDisabledButtons.Images.SetKeyName(5, "iko-blacklist-h.png");
            this.ribbonDisabledButtons.Images.SetKeyName(6, "iko-choisir-h.png");
            this.ribbonDisabledButtons.Images.SetKeyName(7, "iko-creer-h.png");
            // 
            // _adxRibbonButtonNewAddressBook
            // 
            resources.ApplyResources(this._adxRibbonButtonNewAddressBook, "_adxRibbonButtonNewAddressBook");
            this._adxRibbonButtonNewAddressBook.Id = "adxRibbonButton_dac6d2508aa24b0d874b4ef2d0f007ee";
            this._adxRibbonButtonNewAddressBook.Image = 7;
            this._adxRibbonButtonNewAddressBook.ImageList = this.ribbonEnabledButtons;
            this._adxRibbonButtonNewAddressBook.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonNewAddressBook.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonNewAddressBook.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this._adxRibbonButtonNewAddressBook.Visible = false;
            this._adxRibbonButtonNewAddressBook.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.m_adxRibbonButtonNewAddressBook_OnClick);

            // 
            // _adxContextMenuContactItem
            // 
            resources.ApplyResources(this._adxContextMenuContactItem, "_adxContextMenuContactItem");
            ((AddinExpress.MSO.ADXCommandBar)(this._adxContextMenuContactItem)).CommandBarTag = "79edef07-c953-47a4-8e95-bdae430e7936";
            ((AddinExpress.MSO.ADXBaseControlCollection)(((AddinExpress.MSO.ADXCommandBar)(this._adxContextMenuContactItem)).Controls)).Add(this._adxCommandBarPopupContactItemPopup);
            this._adxContextMenuContactItem.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxContextMenuContactItem)).SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxContextMenuContactItem)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBar)(this._adxContextMenuContactItem)).UpdateCounter = 9;
            this._adxContextMenuContactItem.BeforeAddControls += new System.EventHandler(this.ContextMenuContactItem_BeforeAddControls);

            // 
            // _adxCommandBarPopupContactItemPopup
            // 
            resources.ApplyResources(this._adxCommandBarPopupContactItemPopup, "_adxCommandBarPopupContactItemPopup");
            ((AddinExpress.MSO.ADXBaseControlCollection)(this._adxCommandBarPopupContactItemPopup.Controls)).Add(this._adxCommandBarButtonContactItemBlacklist2);
            ((AddinExpress.MSO.ADXBaseControlCollection)(this._adxCommandBarPopupContactItemPopup.Controls)).Add(this._adxCommandBarButtonContactItemOpenSourceMail);
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopupContactItemPopup)).ControlTag = "b40eb13a-ac54-4425-b9a6-a856c0fc188e";
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopupContactItemPopup)).OlExplorerItemTypes = ((AddinExpress.MSO.ADXOlExplorerItemTypes)(AddinExpress.MSO.ADXOlExplorerItemTypes.olContactItem));
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopupContactItemPopup)).OlInspectorItemTypes = ((AddinExpress.MSO.ADXOlInspectorItemTypes)(AddinExpress.MSO.ADXOlInspectorItemTypes.olContactItem));

            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopupContactItemPopup)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarPopupContactItemPopup)).UpdateCounter = 4;

            // 
            // _adxCommandBarButtonContactItemBlacklist2
            // 
            resources.ApplyResources(this._adxCommandBarButtonContactItemBlacklist2, "_adxCommandBarButtonContactItemBlacklist2");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonContactItemBlacklist2)).ControlTag = "d05c924d-2663-43a1-b3c6-59d36cde127e";
            this._adxCommandBarButtonContactItemBlacklist2.Image = 0;
            this._adxCommandBarButtonContactItemBlacklist2.ImageList = this._cynevanImageList16X16;
            this._adxCommandBarButtonContactItemBlacklist2.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonContactItemBlacklist2)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonContactItemBlacklist2)).UpdateCounter = 14;
            this._adxCommandBarButtonContactItemBlacklist2.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickContactBlacklist);

            // 
            // _adxCommandBarButtonContactItemOpenSourceMail
            // 
            resources.ApplyResources(this._adxCommandBarButtonContactItemOpenSourceMail, "_adxCommandBarButtonContactItemOpenSourceMail");
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonContactItemOpenSourceMail)).ControlTag = "8cdbc7d0-2ed1-4fea-baf2-fbd5b3ea2c58";
            this._adxCommandBarButtonContactItemOpenSourceMail.Image = 0;
            this._adxCommandBarButtonContactItemOpenSourceMail.ImageList = this._cynevanImageList16X16;
            this._adxCommandBarButtonContactItemOpenSourceMail.ImageTransparentColor = System.Drawing.Color.Transparent;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonContactItemOpenSourceMail)).Temporary = true;
            ((AddinExpress.MSO.ADXCommandBarControl)(this._adxCommandBarButtonContactItemOpenSourceMail)).UpdateCounter = 12;
            this._adxCommandBarButtonContactItemOpenSourceMail.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.OnClickOpenSourceMail);

            // 
            // _adxRibbonContextMenu_MailItem
            // 
            this._adxRibbonContextMenu_MailItem.ContextMenuNames.AddRange(new string[] {
            "Outlook.Explorer.ContextMenuMailItem"});
            this._adxRibbonContextMenu_MailItem.Controls.Add(this.adxRibbonMenuAddinRoot);
            this._adxRibbonContextMenu_MailItem.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // adxRibbonMenuAddinRoot
            // 
            resources.ApplyResources(this.adxRibbonMenuAddinRoot, "adxRibbonMenuAddinRoot");
            this.adxRibbonMenuAddinRoot.Controls.Add(this._adxRibbonButtonExtractSignature);
            this.adxRibbonMenuAddinRoot.Controls.Add(this._adxRibbonButtonOpenContact);
            this.adxRibbonMenuAddinRoot.Controls.Add(this._adxRibbonButtonReportSignature);
            this.adxRibbonMenuAddinRoot.Id = "adxRibbonMenu_2c662e42e4604a7a9d7f12b69d6d0e13";
            this.adxRibbonMenuAddinRoot.Image = 0;
            this.adxRibbonMenuAddinRoot.ImageList = this._cynevanImageList16X16;
            this.adxRibbonMenuAddinRoot.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonMenuAddinRoot.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxRibbonMenuAddinRoot.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.RibbonContextMenu_MailItem_PropertyChanging);

            // 
            // _adxRibbonButtonExtractSignature
            // 
            resources.ApplyResources(this._adxRibbonButtonExtractSignature, "_adxRibbonButtonExtractSignature");
            this._adxRibbonButtonExtractSignature.Id = "adxRibbonButton_7eb5cc262a9a4348b383925cf19a93f4";
            this._adxRibbonButtonExtractSignature.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonExtractSignature.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonExtractSignature.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RibbonContextMenu_MailItem_ExtractSignature_OnClick);

            // 
            // _adxRibbonButtonOpenContact
            // 
            resources.ApplyResources(this._adxRibbonButtonOpenContact, "_adxRibbonButtonOpenContact");
            this._adxRibbonButtonOpenContact.Id = "adxRibbonButton_bb04f01c85e741fdb18900e4a0fa7b51";
            this._adxRibbonButtonOpenContact.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonOpenContact.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonOpenContact.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RibbonContextMenu_MailItem_OpenContact_OnClick);

            // 
            // _adxRibbonButtonReportSignature
            // 
            resources.ApplyResources(this._adxRibbonButtonReportSignature, "_adxRibbonButtonReportSignature");
            this._adxRibbonButtonReportSignature.Id = "adxRibbonButton_cdcdbf48c81d4874992d7d58ef12f675";
            this._adxRibbonButtonReportSignature.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButtonReportSignature.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButtonReportSignature.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RibbonContextMenu_MailItem_ReportUndetectedSignature_OnClick);

            // 
            // _adxRibbonContextMenu_ContactItem
            // 
            this._adxRibbonContextMenu_ContactItem.ContextMenuNames.AddRange(new string[] {
            "Outlook.Explorer.ContextMenuContactItem"});
            this._adxRibbonContextMenu_ContactItem.Controls.Add(this._adxRibbonMenu_Contact_Talsato);
            this._adxRibbonContextMenu_ContactItem.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // _adxRibbonMenu_Contact_Talsato
            // 
            resources.ApplyResources(this._adxRibbonMenu_Contact_Talsato, "_adxRibbonMenu_Contact_Talsato");
            this._adxRibbonMenu_Contact_Talsato.Controls.Add(this._adxRibbonButton_AddToBlacklist);
            this._adxRibbonMenu_Contact_Talsato.Controls.Add(this._adxRibbonButton_OpenSourceEmail);
            this._adxRibbonMenu_Contact_Talsato.Id = "adxRibbonMenu_32c7e4e3cd5b44fab5a78ed8487949e7";
            this._adxRibbonMenu_Contact_Talsato.Image = 0;
            this._adxRibbonMenu_Contact_Talsato.ImageList = this._cynevanImageList16X16;
            this._adxRibbonMenu_Contact_Talsato.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonMenu_Contact_Talsato.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonMenu_Contact_Talsato.PropertyChanging += new AddinExpress.MSO.ADXRibbonPropertyChanging_EventHandler(this.RibbonContextMenu_ContactItem_PropertyChanging);

            // 
            // _adxRibbonButton_AddToBlacklist
            // 
            resources.ApplyResources(this._adxRibbonButton_AddToBlacklist, "_adxRibbonButton_AddToBlacklist");
            this._adxRibbonButton_AddToBlacklist.Id = "adxRibbonButton_734d4f4baa694c978a97548c3422dc79";
            this._adxRibbonButton_AddToBlacklist.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButton_AddToBlacklist.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButton_AddToBlacklist.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RibbonContextMenu_ContactItem_AddToBlacklist_OnClick);

            // 
            // _adxRibbonButton_OpenSourceEmail
            // 
            resources.ApplyResources(this._adxRibbonButton_OpenSourceEmail, "_adxRibbonButton_OpenSourceEmail");
            this._adxRibbonButton_OpenSourceEmail.Id = "adxRibbonButton_78307190617b42998094151926b7f542";
            this._adxRibbonButton_OpenSourceEmail.ImageTransparentColor = System.Drawing.Color.Transparent;
            this._adxRibbonButton_OpenSourceEmail.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this._adxRibbonButton_OpenSourceEmail.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RibbonContextMenu_ContactItem_OpenSourceEmail_OnClick);

            // 
            // backstageViewDisabledButtons
            // 
            this.backstageViewDisabledButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("backstageViewDisabledButtons.ImageStream")));
            this.backstageViewDisabledButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.backstageViewDisabledButtons.Images.SetKeyName(0, "iko-miseajour-h.png");
            this.backstageViewDisabledButtons.Images.SetKeyName(1, "iko-suspendre-h.png");
            this.backstageViewDisabledButtons.Images.SetKeyName(2, "iko-reprendre-h.png");
            this.backstageViewDisabledButtons.Images.SetKeyName(3, "iko-masquer-h.png");
            this.backstageViewDisabledButtons.Images.SetKeyName(4, "iko-afficher-h.png");
            this.backstageViewDisabledButtons.Images.SetKeyName(5, "iko-blacklist-h.png");
            this.backstageViewDisabledButtons.Images.SetKeyName(6, "iko-choisir-h.png");
            this.backstageViewDisabledButtons.Images.SetKeyName(7, "iko-creer-h.png");
            // 
            // AddinModule
            // 
            resources.ApplyResources(this, "$this");
            this.PageType = "RenmeRa.Forms.CynevanPropertyPage";
            this.RegisterForAllUsers = true;
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.TaskPanes.Add(this._adxTaskPane1);
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnAddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnAddinStartupComplete);
            this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.OnAddinBeginShutdown);
            this.OnError += new AddinExpress.MSO.ADXError_EventHandler(this.OnAddinError);
            this.OnSendMessage += new AddinExpress.MSO.ADXSendMessage_EventHandler(this.AddinModule_OnSendMessage);
            this.OnRibbonLoaded += new AddinExpress.MSO.ADXRibbonLoaded_EventHandler(this.AddinModule_OnRibbonLoaded);

        }
    }
}
