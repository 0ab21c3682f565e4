using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using RenmeRa.AddinHelperObjects;
using RenmeRa.ComMarshalling;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine.MailAnalysis;
using MessageBox = System.Windows.Forms.MessageBox;
using RdoFolder = Redemption.RDOFolder;
using RdoContactItem = Redemption.RDOContactItem;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace RenmeRa {
    [Guid("B3A714C5-4D0C-4B12-9315-EAD12284C2A5")]
    [ProgId("Renmera.AddinModule")]
    public partial class AddinModule : ADXAddinModule, INotifyPropertyChanged {
        /// <summary>
        /// Flag for wether CALTADEX Server can be reached.
        /// </summary>
        private bool _caltadexServerHasConnectivyProblems;
        public bool IsUpdatingAddin {
            get { return _updateManager.IsUpdatingAddin; }
        }
        public bool RegistrationManagerInitialized {
            get;
            private set;
        }
        public bool AddinOperationsStarted {
            get;
            private set;
        }
        internal AddinThreads AddinThreads {
            get;
            private set;
        }
        private const int WmUser = 0x400;
        private const int WmEnableNetwork = 2025;
        private const int WmDisableNetwork = 2026;
        private const int WmReinitializeBackstageviewAddressBooks = 2027;
        private const string InstallerAttributeName = "msi";

        private bool _addinActive;
        private CynevanAddinState _addinState;
        private Thread _diagnosticLoggerFlushThread;
        private Thread _saveInformationThread;
        /// <summary>
        /// Flag for wether or not the <see cref="BackstageViewLogGroup"/> was already initialized at application startup.
        /// </summary>
        private bool _backstageViewLogGroupInitialized;

        private List<string> _possibleContactFolderPaths;
        private readonly object _networkAvailabilityLock = new object();
        private readonly List<NetworkInterruptionMeasure> _networkInterruptionMeasures = new List<NetworkInterruptionMeasure>();

        private System.Threading.Timer _checkRegistrationTimer;
        private System.Threading.Timer _redemptionInitializationTimer;

        private UserAddressesManager _userAddressesManager;
        private StoreWrapperManager _storeWrapperManager;
        private AutoUpdateManager _updateManager;
        private SessionComWrapper _sessionComWrapper;
        private SynchronisationManager _synchronisationManager;
        private RollOverTextWriterTraceListener _rollOverTextWriter;
        private bool _initializationOk;
        private bool _isQuitting;
        private MailAnalyzer _mailAnalyzer;
        private ComWrapper<Redemption.MAPIUtils> _mapiUtilsWrapper;
        private bool _isFlashbackOperationRunning;
        private bool _componentInitialized;
        private bool _isCynevanOn;
        private bool _preventTurnOn;
        private bool _isRegistered;

        private CynevanRibbonButtonOnOffMode _ribbonButtonOnOffMode;
        private CynevanRibbonButtonHideShowMode _ribbonButtonHideShowMode;
        private bool _isReactivatingNetwork;
        private bool _backstageViewShowDebugSettings;

        private ADXBackstageCheckBox _adxBackstageCheckBoxUpdateOnStartup;
        private ADXBackstageDropDown _adxBackstageDropDownAddressBook;
        private ADXBackstageDropDown _adxBackstageDropDownUpdateFrequency;
        private ADXBackstageGroupButton _adxBackstageGroupButtonClearLogFile;
        private ADXBackstageGroupButton _adxBackstageGroupButtonEditBlacklists;
        private ADXBackstageGroupButton _adxBackstageGroupButtonHide;
        private ADXBackstageGroupButton _adxBackstageGroupButtonNewAddressBook;
        private ADXBackstageGroupButton _adxBackstageGroupButtonSendLogFile;
        private ADXBackstageGroupButton _adxBackstageGroupButtonShow;
        private ADXBackstageGroupButton _adxBackstageGroupButtonTurnOff;
        private ADXBackstageGroupButton _adxBackstageGroupButtonTurnOn;
        private ADXBackstageGroupButton _adxBackstageGroupButtonUpdate;
        private ADXBackstageItem _adxBackstageItemUpdateFrequencyAllVersions;
        private ADXBackstageItem _adxBackstageItemUpdateFrequencyMajorVersions;
        private ADXBackstageLayoutContainer _adxBackstageLayoutContainer1;
        private ADXBackstageLayoutContainer _adxBackstageLayoutContainer2;
        private ADXBackstageLayoutContainer _adxBackstageLayoutContainer3;
        private ADXBackstageTab _adxBackstageTabCynevanOptions;
        private ADXBackstageView _adxBackstageViewCynevan;
        private ADXCommandBarButton _adxCommandBarButtonMailItemExtractSignature;
        private ADXCommandBarButton _adxCommandBarButtonMailItemSignalMissingSignature;
        private ADXCommandBarButton _adxCommandBarButtonOpenContact;
        private ADXCommandBarButton _adxCommandBarButtonShowHide;
        private ADXCommandBarButton _adxCommandBarButtonTurrnOnOff;
        private ADXCommandBarButton _adxCommandBarButtonUpdate;
        private ADXCommandBarPopup _adxCommandBarPopup2;
        private ADXContextMenu _adxFolderContextMenu;
        private ADXCommandBarButton _adxFolderContextMenuButtonExtractSignature;
        private ADXContextMenu _adxItemContextMenu;
        private ADXCommandBarPopup _adxItemContextMenuCynevanPopup1;
        private ADXOlExplorerCommandBar _adxOlExplorerCommandBar;
        private ADXOlFormsCollectionItem _adxOlFormsCollectionItem1;
        private ADXOlFormsManager _adxOlFormsManager1;
        private ADXOutlookAppEvents _adxOutlookEvents;
        private ADXRibbonButton _adxRibbonButtonBlacklists;
        private ADXRibbonButton _adxRibbonButtonClearLogFile;
        private ADXRibbonButton _adxRibbonButtonHide;
        private ADXRibbonButton _adxRibbonButtonSelectAddressBook;
        private ADXRibbonButton _adxRibbonButtonSendLogFile;
        private ADXRibbonButton _adxRibbonButtonShow;
        private ADXRibbonButton _adxRibbonButtonTurnOff;
        private ADXRibbonButton _adxRibbonButtonTurnOn;
        private ADXRibbonButton _adxRibbonButtonUpdate;
        private ADXRibbonComboBox _adxRibbonComboBox1;
        private ADXRibbonGroup _adxRibbonGroupActivity;
        private ADXRibbonGroup _adxRibbonGroupAddressBook;
        private ADXRibbonGroup _adxRibbonGroupBlacklists;
        private ADXRibbonGroup _adxRibbonGroupLogging;
        private ADXRibbonItem _adxRibbonItem1;
        private ADXRibbonMenu _adxRibbonMenu1;
        private ADXRibbonTab _adxRibbonTab;
        private ADXTaskPane _adxTaskPane1;
        private ImageList _cynevanImageList16X16;
        private ImageList _cynevanImageList32X32;
        private ADXBackstageGroup adxBackstageGroupAddressBook;
        private ADXBackstageGroup adxBackstageGroupBehaviour;
        private ADXBackstageGroup adxBackstageGroupBetaOptions;
        private ADXBackstageGroup adxBackstageGroupBlacklists;
        private ADXBackstageGroupButton adxBackstageGroupButtonResetRegistration;
        private ADXBackstageGroupButton adxBackstageGroupButtonUninstall;
        private ADXBackstageGroup adxBackstageGroupIdentification;
        private ADXBackstageGroup adxBackstageGroupLog;
        private ADXBackstageGroup adxBackstageGroupUpdate;
        private ADXBackstageItem adxBackstageItem1;
        private ADXBackstageItem adxBackstageItemDev;
        private ADXBackstageItem adxBackstageItemProd;
        private ADXBackstageLabelControl adxBackstageLabelIdentifier;
        private ADXBackstageLabelControl adxBackstageLabelLicenseStatus;
        private ADXBackstageLabelControl adxBackstageLabelLicenseType;
        private ADXBackstageLabelControl adxBackstageLabelLicenseValidity;
        private ADXBackstageLayoutContainer adxBackstageLayoutContainer1;
        private ADXBackstageRadioGroup adxBackstageRadioGroupCaltadexServer;
        private ADXBackstageRegularButton adxBackstageRegularButtonPersonalPage;
        private ADXBackstageTaskGroupTask adxBackstageTaskAddressBook;
        private ADXBackstageTaskGroupTask adxBackstageTaskBeta;
        private ADXBackstageTaskGroupTask adxBackstageTaskBlacklists;
        private ADXBackstageTaskGroupTask adxBackstageTaskControlBehaviour;
        private ADXBackstageTaskGroupCategory adxBackstageTaskGroupCategoryAddinControl;
        private ADXBackstageTaskGroupCategory adxBackstageTaskGroupCategoryDebug;
        private ADXBackstageTaskGroup adxBackstageTaskGroupConfiguration;
        private ADXBackstageTaskGroupTask adxBackstageTaskSetupLogging;
        private ADXBackstageTaskGroupTask adxBackstageTaskSetupUpdateSettings;
        private ImageList backstageViewCategories;
        private ImageList backstageViewEnabledButtons;
        private ImageList ribbonDisabledButtons;
        private ADXBackstageGroupButton adxBackstageGroupButtonShowDebugOptions;
        private ADXBackstageLayoutContainer adxBackstageLayoutContainer3;
        private ADXRibbonGroup adxRibbonGroupRegistration;
        private ADXRibbonButton adxRibbonButtonPagePerso;
        private ADXCommandBarButton adxCommandBarButtonPagePerso;
        private ADXBackstageCheckBox adxBackstageCheckBoxAllowIntlPhoneNumbers;
        private ADXCommandBarPopup adxCommandBarPopup1;
        private ADXCommandBarButton adxCommandBarButtonFlashbackExport;
        private ADXCommandBarButton adxCommandBarButtonFlashbackImport;
        private ADXRibbonGroup adxRibbonGroupFlashback;
        private ADXRibbonButton adxRibbonButtonFlashbackExport;
        private ADXRibbonButton adxRibbonButtonFlashbackImport;
        private ADXBackstageLayoutContainer adxBackstageLayoutContainer5;
        private ADXBackstageLabelControl adxBackstageLabelAddressBookName;
        private ADXBackstageGroupButton adxBackstageGroupButtonChangeAddressBook;
        private ADXRibbonButton _adxRibbonButtonNewAddressBook;
        private ADXBackstageLayoutContainer adxBackstageLayoutContainer6;
        private ADXBackstageRadioGroup adxBackstageRadioGroupLogBehaviour;
        private ADXBackstageItem adxBackstageItemBufferedLogging;
        private ADXBackstageItem adxBackstageItemContinousLogging;
        private ADXBackstageLayoutContainer adxBackstageLayoutContainer7;
        private ADXBackstageEditBox adxBackstageEditBoxLogfilePath;
        private ADXBackstageGroupButton adxBackstageGroupButtonLogfileChange;
        private ADXContextMenu _adxContextMenuContactItem;
        private ADXCommandBarPopup _adxCommandBarPopupContactItemPopup;
        private ADXCommandBarButton _adxCommandBarButtonContactItemBlacklist2;
        private ADXCommandBarButton _adxCommandBarButtonContactItemOpenSourceMail;
        private ADXBackstageGroupButton adxBackstageGroupButtonHideCynevanFields;
        private ADXRibbonContextMenu _adxRibbonContextMenu_MailItem;
        private ADXRibbonMenu adxRibbonMenuAddinRoot;
        private ADXRibbonButton _adxRibbonButtonExtractSignature;
        private ADXRibbonButton _adxRibbonButtonOpenContact;
        private ADXRibbonButton _adxRibbonButtonReportSignature;
        private ADXRibbonContextMenu _adxRibbonContextMenu_ContactItem;
        private ADXRibbonMenu _adxRibbonMenu_Contact_Talsato;
        private ADXRibbonButton _adxRibbonButton_AddToBlacklist;
        private ADXRibbonButton _adxRibbonButton_OpenSourceEmail;
        private ImageList backstageViewDisabledButtons;
        private ImageList ribbonEnabledButtons;
        private IContainer components;

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "Designer1")]
        public AddinModule()
        {
            Application.EnableVisualStyles();
           InitializeComponent();
        }

        #region Disposal Routine
        protected override void Dispose(bool disposing)
        {
            var activeIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Disposing add-in's resources");
                TraceUtil.Indent();

                if (this._storeWrapperManager != null)
                {
                    TraceUtil.TraceInformation("Disposing Store Wrappers Manager");
                    this._storeWrapperManager.Dispose();
                    this._storeWrapperManager = null;
                }

                if (this._userAddressesManager != null)
                {
                    TraceUtil.TraceInformation("Disposing User Addresses Manager");
                    this._userAddressesManager.Dispose();
                    this._userAddressesManager = null;
                }

                if (this._updateManager != null)
                {
                    TraceUtil.TraceInformation("Disposing Update Manager");
                    this._updateManager.Dispose();
                    this._updateManager = null;
                }

                this.CleanWcfComponents();

                if (this._mapiUtilsWrapper != null)
                {
                    this._mapiUtilsWrapper.Dispose();
                }

                if (this._sessionComWrapper != null)
                {
                    TraceUtil.TraceInformation("Disposing Session COM wrapper");
                    this._sessionComWrapper.PreventRelease = false;
                    this._sessionComWrapper.Dispose();
                    this._sessionComWrapper = null;
                }

                Trace.Flush();
                if (this._rollOverTextWriter != null)
                {
                    Trace.Listeners.Remove(this._rollOverTextWriter);
                    this._rollOverTextWriter.Dispose();
                }
                this._networkInterruptionMeasures.Clear();

                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                this.LogActivityException(ex);
            }
            finally
            {
                TraceUtil.IndentLevel = activeIndent;
            }
        }
        #endregion
    }
}
