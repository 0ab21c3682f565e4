/*
 * Provides an Outlook property page for the add-in's settings: registration and license details,
 * update options, the target address book, blacklists, logging, and a hidden group of debug
 * controls. The constructor loads UxTheme.dll, binds four theme functions through GetProcAddress,
 * builds the controls, and copies the add-in's blacklists into working lists. Each time the page
 * becomes visible, InitializeControlsWithParameters reloads the controls from the saved state
 * while IsReinitializingControls keeps the change handlers from calling OnStatusChange. OnApply
 * writes the on-screen values and working lists back to Properties.Settings.Default and saves
 * them, while several buttons act or save at once. Painting draws a themed tab background when
 * dialog textures are enabled and stretches the page to the size of its parent window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;
using RenmeRa;
using RenmeRa.AddinHelperObjects;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Forms.Messages.Questions;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.WCF;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using GroupBox = System.Windows.Forms.GroupBox;
using Label = System.Windows.Forms.Label;
using Size = System.Drawing.Size;

namespace RenmeRa.Forms
{
    /// <summary>
    /// The GUID and ProgId are the COM identity under which this page is registered and created;
    /// changing either one makes it a different COM class.
    /// </summary>
    [Guid("20233794-B5E9-41A6-9057-C48E9A97876C")]
    [ProgId("RenmeRa.PropertyPage1")]
    // ReSharper disable once InconsistentNaming
    public class CynevanPropertyPage : ADXOlPropertyPage
    {
        #region Fields

        /// <summary>
        /// Mirrors the Win32 RECT as four 32-bit edges at fixed byte offsets 0, 4, 8 and 12, so it
        /// can be passed by reference to GetWindowRect and DrawThemeBackground. The fields are
        /// edges, not a width and height: a box from (10, 20) to (110, 70) has Right 110 and Bottom
        /// 70.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct RECT
        {
            [FieldOffset(0)]
            public int Left;
            [FieldOffset(4)]
            public int Top;
            [FieldOffset(8)]
            public int Right;
            [FieldOffset(12)]
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            /// <summary>
            /// Copies the edges of a Rectangle, whose Right and Bottom are X + Width and Y +
            /// Height.
            /// </summary>
            public RECT(Rectangle rect)
            {
                Left = rect.Left;
                Top = rect.Top;
                Right = rect.Right;
                Bottom = rect.Bottom;
            }

            public Rectangle ToRectangle() => new(Left, Top, Right, Bottom - 1);
        }

        /// <summary>
        /// These signatures describe UxTheme functions that the constructor looks up at run time
        /// instead of importing with DllImport, so the page can still be built when the library or
        /// one of its exports is absent.
        /// </summary>
        private delegate bool DllIsThemeDialogTextureEnabled(int hwnd);

        private delegate IntPtr DllOpenThemeData(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] string pszClassList);
        /// <summary>
        /// The clip rectangle is passed as a raw pointer so that IntPtr.Zero can mean no clipping;
        /// the drawing rectangle is passed by reference as a RECT.
        /// </summary>
        private delegate void DllDrawThemeBackground(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, ref RECT rect, IntPtr clipRect);
        private delegate void DllCloseThemeData(IntPtr hTheme);

        /// <summary>
        /// Each delegate stays null unless its export was found; all four stay null when
        /// UxTheme.dll did not load or the page is in design mode.
        /// </summary>
        private readonly DllIsThemeDialogTextureEnabled _isThemeDialogTextureEnabled;
        private readonly DllDrawThemeBackground _drawThemeBackground;
        private readonly DllOpenThemeData _openThemeData;
        private readonly DllCloseThemeData _closeThemeData;
        /// <summary>
        /// Module handle returned by LoadLibrary; IntPtr.Zero means there is no theme module, and
        /// OnPaintBackground then leaves painting to the base class.
        /// </summary>
        private IntPtr _hThemeModule = IntPtr.Zero;

        /// <summary>
        /// Set only while OnPaint resizes the page, so a paint raised during that resize does not
        /// start another one. It is cleared afterwards, so every later paint resizes again.
        /// </summary>
        private bool updated;
        /// <summary>
        /// Working copies of the add-in's blacklists. The blacklist dialog replaces them, and only
        /// OnApply hands them back to the add-in.
        /// </summary>
        private List<string> _blacklistedAddresses;
        private List<string> _blacklistedDomains;
        private CheckBox _checkBoxUpdateOnStartup;
        private GroupBox _groupBoxLogging;
        private Button _buttonClearLog;
        private Button _buttonSendLog;
        private Label _lblVersion;
        private OpenFileDialog _openLogFileDialog;
        private Label _label2;
        private Button buttonChangeAddressBook;
        private ComboBox _updateFrequencyDropdown;
        private Label _label1;
        private GroupBox groupBoxBetaVersion;
        private ComboBox comboBoxCaltadexServer;
        private Label labelCaltadexServer;
        private Button btnRegister;
        private GroupBox groupBoxIdentification;
        private Label labelLicenseStatus;
        private Label labelLicenseValidity;
        private Label labelLicenseType;
        private Label labelIdentifier;
        private GroupBox groupBoxSettings;
        private Button buttonResetRegistration;
        private Button buttonPersonalPage;
        private Button btnDebug;
        private CheckBox checkBoxAllowIntlPhoneNumbers;
        private Button btnUpdate;
        private Label labelAddressBook;
        private Label label1;
        private ComboBox comboBoxLogBehaviour;
        private Button buttonLogFile;
        private Button buttonHideCynevanFields;
        private ToolTip toolTip1;
        private Button _btnBlacklists;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        public CynevanPropertyPage()
        {
            // The trace indent level is saved here and restored in finally, so the Indent and
            // Unindent calls below cannot leave it shifted even when an exception cuts the
            // constructor short.
            var prevTraceIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("Constructing CynevanPropertyPage");
                TraceUtil.Indent();

                // In design mode no library is loaded, the delegates stay null, and
                // OnPaintBackground skips the themed path.
                if (!DesignMode)
                {
                    TraceUtil.TraceInformation("Loading UxTheme.dll");
                    // Without the Win32 loader (Mono) there is no theme module, as when
                    // UxTheme.dll is missing; the page is built all the same.
                    try { _hThemeModule = Win32NativeMethods.LoadLibrary("UxTheme.dll"); }
                    catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException) { }
                    // When LoadLibrary returns IntPtr.Zero, no export is looked up and all four
                    // delegates stay null.
                    if (_hThemeModule != IntPtr.Zero)
                    {
                        TraceUtil.TraceInformation("Library loaded");
                        TraceUtil.Indent();

                        // Each export is looked up on its own. GetProcAddress returns IntPtr.Zero
                        // for a missing name; only that function then stays unbound, and the
                        // remaining ones are still tried.
                        var f = Win32NativeMethods.GetProcAddress(_hThemeModule, "IsThemeDialogTextureEnabled");
                        if (f != IntPtr.Zero)
                        {
                            TraceUtil.TraceInformation("Got IsThemeDialogTextureEnabled function");
                            // Wraps the raw function pointer in a managed delegate so
                            // OnPaintBackground can call it like a method.
                            _isThemeDialogTextureEnabled = (DllIsThemeDialogTextureEnabled)Marshal.GetDelegateForFunctionPointer(f, typeof(DllIsThemeDialogTextureEnabled));
                        }
                        else
                        {
                            TraceUtil.TraceWarning("Could not get IsThemeDialogTextureEnabled function");
                        }

                        f = Win32NativeMethods.GetProcAddress(_hThemeModule, "OpenThemeData");
                        if (f != IntPtr.Zero)
                        {
                            TraceUtil.TraceInformation("Got OpenThemeData function");
                            _openThemeData = (DllOpenThemeData)Marshal.GetDelegateForFunctionPointer(f, typeof(DllOpenThemeData));
                        }
                        else
                        {
                            TraceUtil.TraceWarning("Could not get OpenThemeData function");
                        }

                        f = Win32NativeMethods.GetProcAddress(_hThemeModule, "DrawThemeBackground");
                        if (f != IntPtr.Zero)
                        {
                            TraceUtil.TraceInformation("Got DrawThemeBackground function");
                            _drawThemeBackground = (DllDrawThemeBackground)Marshal.GetDelegateForFunctionPointer(f, typeof(DllDrawThemeBackground));
                        }
                        else
                        {
                            TraceUtil.TraceWarning("Could not get DrawThemeBackground function");
                        }

                        f = Win32NativeMethods.GetProcAddress(_hThemeModule, "CloseThemeData");
                        if (f != IntPtr.Zero)
                        {
                            TraceUtil.TraceInformation("Got CloseThemeData function");
                            _closeThemeData = (DllCloseThemeData)Marshal.GetDelegateForFunctionPointer(f, typeof(DllCloseThemeData));
                        }
                        else
                        {
                            TraceUtil.TraceWarning("Could not get CloseThemeData function");
                        }
                    }

                    TraceUtil.TraceInformation("Done with library");
                    TraceUtil.Unindent();
                }
                else
                {
                    TraceUtil.TraceWarning("Could not load library");
                }
                
                // The controls are created here, and every step below touches them, so this call
                // must come before those steps.
                InitializeComponent();

                // Debug mode starts off, so UpdateAdvancedGroup keeps the reset button hidden
                // until the debug warning is confirmed in BtnDebug_Click.
                IsDebugModeOn = false;

                // The label text also holds the pending choice: OnChangeAddressBookClick writes
                // into it, and OnApply saves whatever it shows.
                labelAddressBook.Text = Properties.Settings.Default.TargetContactFolderPath;

                // The list is copied into a new one so that edits made through the blacklist
                // dialog leave the add-in's own list untouched until Apply.
                _blacklistedAddresses = new List<string>();
                _blacklistedAddresses.AddRange(Addin.BlacklistedAddresses);

                _blacklistedDomains = new List<string>();
                _blacklistedDomains.AddRange(Addin.BlacklistedDomains);

                InitializeRegisterButton();

                // The saved index is set before the handler is attached, so this first assignment
                // does not call OnStatusChange.
                comboBoxLogBehaviour.SelectedIndex = Properties.Settings.Default.LogBehaviour;
                comboBoxLogBehaviour.SelectedIndexChanged += LogBehaviour_OnSelectedIndexChanged;
                // Every settings change, whatever property it names, resyncs the log combo box
                // with the saved LogBehaviour value.
                Properties.Settings.Default.PropertyChanged += Settings_OnPropertyChanged;
                // This handler is removed again in Dispose.
                Addin.RegistrationManager.PropertyChanged += RegistrationManagerOnPropertyChanged;
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so the page may be left partly built,
                // with the later subscriptions skipped.
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", e);
            }
            finally
            {
                TraceUtil.IndentLevel = prevTraceIndent;
            }
        }


        /// <summary>
        /// Moving the index here raises SelectedIndexChanged, so
        /// LogBehaviour_OnSelectedIndexChanged calls OnStatusChange unless the controls are being
        /// reloaded.
        /// </summary>
        private void Settings_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            comboBoxLogBehaviour.SelectedIndex = Properties.Settings.Default.LogBehaviour;
        }

        /// <summary>
        /// Hides the register button whenever the page is built.
        /// </summary>
        private void InitializeRegisterButton()
        {
            btnRegister.Visible = false;
        }

        #endregion

        /// <summary>
        /// Builds the controls with their text, positions and tooltips from the resource file,
        /// nests them in four group boxes, and wires the click and change handlers plus the page's
        /// Dirty, Apply, VisibleChanged and Layout events. Each combo box gets exactly two items
        /// from resources, so code elsewhere relies on indexes 0 and 1. The update-on-startup check
        /// box is data-bound to Settings.UpdateOnStartup with OnPropertyChanged, so ticking it
        /// writes that setting in memory at once, before Apply. Layout stays suspended while the
        /// tree is built and resumes at the end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CynevanPropertyPage));
            _lblVersion = new System.Windows.Forms.Label();
            _openLogFileDialog = new System.Windows.Forms.OpenFileDialog();
            _label2 = new System.Windows.Forms.Label();
            buttonChangeAddressBook = new System.Windows.Forms.Button();
            _btnBlacklists = new System.Windows.Forms.Button();
            _groupBoxLogging = new System.Windows.Forms.GroupBox();
            buttonLogFile = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            comboBoxLogBehaviour = new System.Windows.Forms.ComboBox();
            _buttonClearLog = new System.Windows.Forms.Button();
            _buttonSendLog = new System.Windows.Forms.Button();
            _label1 = new System.Windows.Forms.Label();
            _updateFrequencyDropdown = new System.Windows.Forms.ComboBox();
            groupBoxBetaVersion = new System.Windows.Forms.GroupBox();
            buttonHideCynevanFields = new System.Windows.Forms.Button();
            btnDebug = new System.Windows.Forms.Button();
            buttonResetRegistration = new System.Windows.Forms.Button();
            comboBoxCaltadexServer = new System.Windows.Forms.ComboBox();
            labelCaltadexServer = new System.Windows.Forms.Label();
            btnRegister = new System.Windows.Forms.Button();
            groupBoxIdentification = new System.Windows.Forms.GroupBox();
            buttonPersonalPage = new System.Windows.Forms.Button();
            labelLicenseStatus = new System.Windows.Forms.Label();
            labelLicenseValidity = new System.Windows.Forms.Label();
            labelLicenseType = new System.Windows.Forms.Label();
            labelIdentifier = new System.Windows.Forms.Label();
            groupBoxSettings = new System.Windows.Forms.GroupBox();
            labelAddressBook = new System.Windows.Forms.Label();
            btnUpdate = new System.Windows.Forms.Button();
            checkBoxAllowIntlPhoneNumbers = new System.Windows.Forms.CheckBox();
            _checkBoxUpdateOnStartup = new System.Windows.Forms.CheckBox();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            _groupBoxLogging.SuspendLayout();
            groupBoxBetaVersion.SuspendLayout();
            groupBoxIdentification.SuspendLayout();
            groupBoxSettings.SuspendLayout();
            SuspendLayout();
            // 
            // _lblVersion
            // 
            resources.ApplyResources(_lblVersion, "_lblVersion");
            _lblVersion.BackColor = System.Drawing.Color.Transparent;
            _lblVersion.Name = "_lblVersion";
            toolTip1.SetToolTip(_lblVersion, resources.GetString("_lblVersion.ToolTip"));
            // 
            // _openLogFileDialog
            // 
            _openLogFileDialog.CheckFileExists = false;
            _openLogFileDialog.DefaultExt = "txt";
            _openLogFileDialog.FileName = "wtnlog.txt";
            resources.ApplyResources(_openLogFileDialog, "_openLogFileDialog");
            // 
            // _label2
            // 
            resources.ApplyResources(_label2, "_label2");
            _label2.BackColor = System.Drawing.Color.Transparent;
            _label2.Name = "_label2";
            toolTip1.SetToolTip(_label2, resources.GetString("_label2.ToolTip"));
            // 
            // buttonChangeAddressBook
            // 
            resources.ApplyResources(buttonChangeAddressBook, "buttonChangeAddressBook");
            buttonChangeAddressBook.Name = "buttonChangeAddressBook";
            toolTip1.SetToolTip(buttonChangeAddressBook, resources.GetString("buttonChangeAddressBook.ToolTip"));
            buttonChangeAddressBook.UseVisualStyleBackColor = true;
            buttonChangeAddressBook.Click += OnChangeAddressBookClick;
            // 
            // _btnBlacklists
            // 
            resources.ApplyResources(_btnBlacklists, "_btnBlacklists");
            _btnBlacklists.Name = "_btnBlacklists";
            toolTip1.SetToolTip(_btnBlacklists, resources.GetString("_btnBlacklists.ToolTip"));
            _btnBlacklists.UseVisualStyleBackColor = true;
            _btnBlacklists.Click += OnBlacklistClick;
            // 
            // _groupBoxLogging
            // 
            resources.ApplyResources(_groupBoxLogging, "_groupBoxLogging");
            _groupBoxLogging.BackColor = System.Drawing.Color.Transparent;
            _groupBoxLogging.Controls.Add(buttonLogFile);
            _groupBoxLogging.Controls.Add(label1);
            _groupBoxLogging.Controls.Add(comboBoxLogBehaviour);
            _groupBoxLogging.Controls.Add(_buttonClearLog);
            _groupBoxLogging.Controls.Add(_buttonSendLog);
            _groupBoxLogging.Name = "_groupBoxLogging";
            _groupBoxLogging.TabStop = false;
            toolTip1.SetToolTip(_groupBoxLogging, resources.GetString("_groupBoxLogging.ToolTip"));
            // 
            // buttonLogFile
            // 
            resources.ApplyResources(buttonLogFile, "buttonLogFile");
            buttonLogFile.Name = "buttonLogFile";
            toolTip1.SetToolTip(buttonLogFile, resources.GetString("buttonLogFile.ToolTip"));
            buttonLogFile.UseVisualStyleBackColor = true;
            buttonLogFile.Click += ButtonLogFile_Click;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            toolTip1.SetToolTip(label1, resources.GetString("label1.ToolTip"));
            // 
            // comboBoxLogBehaviour
            // 
            resources.ApplyResources(comboBoxLogBehaviour, "comboBoxLogBehaviour");
            comboBoxLogBehaviour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxLogBehaviour.FormattingEnabled = true;
            comboBoxLogBehaviour.Items.AddRange(new object[] {
            resources.GetString("comboBoxLogBehaviour.Items"),
            resources.GetString("comboBoxLogBehaviour.Items1")});
            comboBoxLogBehaviour.Name = "comboBoxLogBehaviour";
            toolTip1.SetToolTip(comboBoxLogBehaviour, resources.GetString("comboBoxLogBehaviour.ToolTip"));
            // 
            // _buttonClearLog
            // 
            resources.ApplyResources(_buttonClearLog, "_buttonClearLog");
            _buttonClearLog.Name = "_buttonClearLog";
            toolTip1.SetToolTip(_buttonClearLog, resources.GetString("_buttonClearLog.ToolTip"));
            _buttonClearLog.UseVisualStyleBackColor = true;
            _buttonClearLog.Click += OnButtonClearLogClick;
            // 
            // _buttonSendLog
            // 
            resources.ApplyResources(_buttonSendLog, "_buttonSendLog");
            _buttonSendLog.Name = "_buttonSendLog";
            toolTip1.SetToolTip(_buttonSendLog, resources.GetString("_buttonSendLog.ToolTip"));
            _buttonSendLog.UseVisualStyleBackColor = true;
            _buttonSendLog.Click += OnButtonSendLogClick;
            // 
            // _label1
            // 
            resources.ApplyResources(_label1, "_label1");
            _label1.BackColor = System.Drawing.Color.Transparent;
            _label1.Name = "_label1";
            toolTip1.SetToolTip(_label1, resources.GetString("_label1.ToolTip"));
            // 
            // _updateFrequencyDropdown
            // 
            resources.ApplyResources(_updateFrequencyDropdown, "_updateFrequencyDropdown");
            _updateFrequencyDropdown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _updateFrequencyDropdown.FormattingEnabled = true;
            _updateFrequencyDropdown.Items.AddRange(new object[] {
            resources.GetString("_updateFrequencyDropdown.Items"),
            resources.GetString("_updateFrequencyDropdown.Items1")});
            _updateFrequencyDropdown.Name = "_updateFrequencyDropdown";
            toolTip1.SetToolTip(_updateFrequencyDropdown, resources.GetString("_updateFrequencyDropdown.ToolTip"));
            _updateFrequencyDropdown.SelectedIndexChanged += OnPropertiesUpdateFrequencySelectedIndexChange;
            // 
            // groupBoxBetaVersion
            // 
            resources.ApplyResources(groupBoxBetaVersion, "groupBoxBetaVersion");
            groupBoxBetaVersion.BackColor = System.Drawing.Color.Transparent;
            groupBoxBetaVersion.Controls.Add(buttonHideCynevanFields);
            groupBoxBetaVersion.Controls.Add(btnDebug);
            groupBoxBetaVersion.Controls.Add(buttonResetRegistration);
            groupBoxBetaVersion.Controls.Add(comboBoxCaltadexServer);
            groupBoxBetaVersion.Controls.Add(labelCaltadexServer);
            groupBoxBetaVersion.Name = "groupBoxBetaVersion";
            groupBoxBetaVersion.TabStop = false;
            toolTip1.SetToolTip(groupBoxBetaVersion, resources.GetString("groupBoxBetaVersion.ToolTip"));
            // 
            // buttonHideCynevanFields
            // 
            resources.ApplyResources(buttonHideCynevanFields, "buttonHideCynevanFields");
            buttonHideCynevanFields.Name = "buttonHideCynevanFields";
            toolTip1.SetToolTip(buttonHideCynevanFields, resources.GetString("buttonHideCynevanFields.ToolTip"));
            buttonHideCynevanFields.UseVisualStyleBackColor = true;
            buttonHideCynevanFields.Click += ButtonHideCynevanFields_Click;
            // 
            // btnDebug
            // 
            resources.ApplyResources(btnDebug, "btnDebug");
            btnDebug.Name = "btnDebug";
            toolTip1.SetToolTip(btnDebug, resources.GetString("btnDebug.ToolTip"));
            btnDebug.UseVisualStyleBackColor = true;
            btnDebug.Click += BtnDebug_Click;
            // 
            // buttonResetRegistration
            // 
            resources.ApplyResources(buttonResetRegistration, "buttonResetRegistration");
            buttonResetRegistration.Name = "buttonResetRegistration";
            toolTip1.SetToolTip(buttonResetRegistration, resources.GetString("buttonResetRegistration.ToolTip"));
            buttonResetRegistration.UseVisualStyleBackColor = true;
            buttonResetRegistration.Click += ButtonResetRegistration_OnClick;
            // 
            // comboBoxCaltadexServer
            // 
            resources.ApplyResources(comboBoxCaltadexServer, "comboBoxCaltadexServer");
            comboBoxCaltadexServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxCaltadexServer.FormattingEnabled = true;
            comboBoxCaltadexServer.Items.AddRange(new object[] {
            resources.GetString("comboBoxCaltadexServer.Items"),
            resources.GetString("comboBoxCaltadexServer.Items1")});
            comboBoxCaltadexServer.Name = "comboBoxCaltadexServer";
            toolTip1.SetToolTip(comboBoxCaltadexServer, resources.GetString("comboBoxCaltadexServer.ToolTip"));
            comboBoxCaltadexServer.SelectedIndexChanged += ComboBoxCaltadexServerSelectedIndexChanged;
            // 
            // labelCaltadexServer
            // 
            resources.ApplyResources(labelCaltadexServer, "labelCaltadexServer");
            labelCaltadexServer.Name = "labelCaltadexServer";
            toolTip1.SetToolTip(labelCaltadexServer, resources.GetString("labelCaltadexServer.ToolTip"));
            // 
            // btnRegister
            // 
            resources.ApplyResources(btnRegister, "btnRegister");
            btnRegister.Name = "btnRegister";
            toolTip1.SetToolTip(btnRegister, resources.GetString("btnRegister.ToolTip"));
            btnRegister.UseVisualStyleBackColor = true;
            btnRegister.Click += ButtonRegister_OnClick;
            // 
            // groupBoxIdentification
            // 
            resources.ApplyResources(groupBoxIdentification, "groupBoxIdentification");
            groupBoxIdentification.BackColor = System.Drawing.Color.Transparent;
            groupBoxIdentification.Controls.Add(buttonPersonalPage);
            groupBoxIdentification.Controls.Add(labelLicenseStatus);
            groupBoxIdentification.Controls.Add(btnRegister);
            groupBoxIdentification.Controls.Add(labelLicenseValidity);
            groupBoxIdentification.Controls.Add(labelLicenseType);
            groupBoxIdentification.Controls.Add(labelIdentifier);
            groupBoxIdentification.Name = "groupBoxIdentification";
            groupBoxIdentification.TabStop = false;
            toolTip1.SetToolTip(groupBoxIdentification, resources.GetString("groupBoxIdentification.ToolTip"));
            // 
            // buttonPersonalPage
            // 
            resources.ApplyResources(buttonPersonalPage, "buttonPersonalPage");
            buttonPersonalPage.Name = "buttonPersonalPage";
            toolTip1.SetToolTip(buttonPersonalPage, resources.GetString("buttonPersonalPage.ToolTip"));
            buttonPersonalPage.UseVisualStyleBackColor = true;
            buttonPersonalPage.Click += ButtonPersonalPage_OnClick;
            // 
            // labelLicenseStatus
            // 
            resources.ApplyResources(labelLicenseStatus, "labelLicenseStatus");
            labelLicenseStatus.Name = "labelLicenseStatus";
            toolTip1.SetToolTip(labelLicenseStatus, resources.GetString("labelLicenseStatus.ToolTip"));
            labelLicenseStatus.TextChanged += LabelLicenseStatus_TextChanged;
            // 
            // labelLicenseValidity
            // 
            resources.ApplyResources(labelLicenseValidity, "labelLicenseValidity");
            labelLicenseValidity.Name = "labelLicenseValidity";
            toolTip1.SetToolTip(labelLicenseValidity, resources.GetString("labelLicenseValidity.ToolTip"));
            // 
            // labelLicenseType
            // 
            resources.ApplyResources(labelLicenseType, "labelLicenseType");
            labelLicenseType.Name = "labelLicenseType";
            toolTip1.SetToolTip(labelLicenseType, resources.GetString("labelLicenseType.ToolTip"));
            // 
            // labelIdentifier
            // 
            resources.ApplyResources(labelIdentifier, "labelIdentifier");
            labelIdentifier.Name = "labelIdentifier";
            toolTip1.SetToolTip(labelIdentifier, resources.GetString("labelIdentifier.ToolTip"));
            // 
            // groupBoxSettings
            // 
            resources.ApplyResources(groupBoxSettings, "groupBoxSettings");
            groupBoxSettings.BackColor = System.Drawing.Color.Transparent;
            groupBoxSettings.Controls.Add(labelAddressBook);
            groupBoxSettings.Controls.Add(btnUpdate);
            groupBoxSettings.Controls.Add(checkBoxAllowIntlPhoneNumbers);
            groupBoxSettings.Controls.Add(buttonChangeAddressBook);
            groupBoxSettings.Controls.Add(_label1);
            groupBoxSettings.Controls.Add(_label2);
            groupBoxSettings.Controls.Add(_updateFrequencyDropdown);
            groupBoxSettings.Controls.Add(_btnBlacklists);
            groupBoxSettings.Controls.Add(_checkBoxUpdateOnStartup);
            groupBoxSettings.Name = "groupBoxSettings";
            groupBoxSettings.TabStop = false;
            toolTip1.SetToolTip(groupBoxSettings, resources.GetString("groupBoxSettings.ToolTip"));
            // 
            // labelAddressBook
            // 
            resources.ApplyResources(labelAddressBook, "labelAddressBook");
            labelAddressBook.AutoEllipsis = true;
            labelAddressBook.Name = "labelAddressBook";
            toolTip1.SetToolTip(labelAddressBook, resources.GetString("labelAddressBook.ToolTip"));
            // 
            // btnUpdate
            // 
            resources.ApplyResources(btnUpdate, "btnUpdate");
            btnUpdate.Name = "btnUpdate";
            toolTip1.SetToolTip(btnUpdate, resources.GetString("btnUpdate.ToolTip"));
            btnUpdate.UseVisualStyleBackColor = true;
            btnUpdate.Click += BtnUpdate_Click;
            // 
            // checkBoxAllowIntlPhoneNumbers
            // 
            resources.ApplyResources(checkBoxAllowIntlPhoneNumbers, "checkBoxAllowIntlPhoneNumbers");
            checkBoxAllowIntlPhoneNumbers.Name = "checkBoxAllowIntlPhoneNumbers";
            toolTip1.SetToolTip(checkBoxAllowIntlPhoneNumbers, resources.GetString("checkBoxAllowIntlPhoneNumbers.ToolTip"));
            checkBoxAllowIntlPhoneNumbers.UseVisualStyleBackColor = true;
            // 
            // _checkBoxUpdateOnStartup
            // 
            resources.ApplyResources(_checkBoxUpdateOnStartup, "_checkBoxUpdateOnStartup");
            _checkBoxUpdateOnStartup.BackColor = System.Drawing.Color.Transparent;
            _checkBoxUpdateOnStartup.Checked = Properties.Settings.Default.UpdateOnStartup;
            _checkBoxUpdateOnStartup.CheckState = System.Windows.Forms.CheckState.Checked;
            _checkBoxUpdateOnStartup.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::RenmeRa.Properties.Settings.Default, "UpdateOnStartup", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            _checkBoxUpdateOnStartup.Name = "_checkBoxUpdateOnStartup";
            toolTip1.SetToolTip(_checkBoxUpdateOnStartup, resources.GetString("_checkBoxUpdateOnStartup.ToolTip"));
            _checkBoxUpdateOnStartup.UseVisualStyleBackColor = false;
            _checkBoxUpdateOnStartup.CheckedChanged += OnCheckBoxUpdateOnStartupCheckedChanged;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(groupBoxIdentification);
            Controls.Add(groupBoxBetaVersion);
            Controls.Add(_lblVersion);
            Controls.Add(groupBoxSettings);
            Controls.Add(_groupBoxLogging);
            Name = "CynevanPropertyPage";
            toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            Dirty += OnDirty;
            Apply += OnApply;
            VisibleChanged += OnPageVisibleChanged;
            Layout += CynevanPropertyPage_Layout;
            _groupBoxLogging.ResumeLayout(false);
            _groupBoxLogging.PerformLayout();
            groupBoxBetaVersion.ResumeLayout(false);
            groupBoxBetaVersion.PerformLayout();
            groupBoxIdentification.ResumeLayout(false);
            groupBoxIdentification.PerformLayout();
            groupBoxSettings.ResumeLayout(false);
            groupBoxSettings.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #region Destructor

        /// <summary>
        /// Disposes the designer components, such as the tooltip, only on an explicit dispose, but
        /// detaches from the registration manager in either case before the base class disposes.
        /// Any exception is logged and swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }

                // The registration manager is reached through the add-in module and is not owned
                // by the page. If the handler stayed attached, its events would keep the page
                // alive and reach controls that are already disposed.
                Addin.RegistrationManager.PropertyChanged -= RegistrationManagerOnPropertyChanged;

                base.Dispose(disposing);
            }
            catch (Exception e)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", e);
            }
        }

        #endregion

        #region Private: Properties

        private bool IsReinitializingControls { get; set; }

        /// <summary>
        /// Initialize Property Page controls contents
        /// </summary>
        private void InitializeControlsWithParameters()
        {
            // Runs on every visibility change. The version text, both check boxes, the
            // identification labels, the update frequency and the debug group come back from the
            // saved state, so unapplied edits to them are lost when the page is hidden and shown
            // again. The address book label and the blacklist working lists are kept.
            var prevTraceIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("CYNEVAN property page initializes its controls contents");
                TraceUtil.Indent();

                // While this flag is set, the change handlers skip OnStatusChange, so the
                // assignments below do not count as user edits.
                IsReinitializingControls = true;

                _lblVersion.Text = string.Format(Properties.Resources.CYNEVAN_VERSION_FMT, Addin.AddinVersion);
                // Assigning Checked also pushes the value through the data binding into the same
                // setting it was read from.
                _checkBoxUpdateOnStartup.Checked = Properties.Settings.Default.UpdateOnStartup;
                checkBoxAllowIntlPhoneNumbers.Checked = Properties.Settings.Default.AllowInternationalPhoneNumbers;

                UpdateIdentificationGroup();
                UpdateFequencyComboBox();
                UpdateAdvancedGroup();
            }
            catch (Exception e)
            {
                Addin.LogActivityException(e);
            }
            finally
            {
                // The flag is cleared in finally so that an exception cannot leave the change
                // handlers muted.
                IsReinitializingControls = false;
                TraceUtil.IndentLevel = prevTraceIndent;
            }
        }

        private void RegistrationManagerOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            try
            {
                // Only these four registration properties affect the identification group; every
                // other notification is ignored.
                if (propertyChangedEventArgs.PropertyName == "MainMailAddress" ||
                    propertyChangedEventArgs.PropertyName == "LicenseType" ||
                    propertyChangedEventArgs.PropertyName == "LicenseStatus" ||
                    propertyChangedEventArgs.PropertyName == "LicenseValidityLimit")
                {
                    // UpdateIdentificationGroup checks InvokeRequired itself, so this works
                    // whichever thread raised the event.
                    UpdateIdentificationGroup();
                }
            }
            catch (Exception e)
            {
                Addin.LogActivityException(e);
            }
        }

        private void UpdateIdentificationGroup()
        {
            try
            {
                // When called from a thread other than the control's, the method queues itself on
                // the UI thread with BeginInvoke and returns at once without waiting. The queued
                // call then takes the else branch.
                if (InvokeRequired)
                {
                    TraceUtil.TraceInformation("CYNEVAN property page Invoke required on UpdateIdentificationGroup()");
                    BeginInvoke(new MethodInvoker(UpdateIdentificationGroup));
                }
                else
                {
                    labelIdentifier.Text = string.Format(Properties.Resources.BACKSTAGE_IDENTIFICATION_IDENTIFIER_FMT, Properties.Settings.Default.MainMailAddress);

                    // Without a registration manager, only the identifier is shown and the three
                    // license labels are hidden.
                    if (Addin.RegistrationManager == null)
                    {
                        labelLicenseType.Visible = false;
                        labelLicenseStatus.Visible = false;
                        labelLicenseValidity.Visible = false;
                    }
                    else
                    {
                        labelLicenseType.Text = string.Format(Properties.Resources.BACKSTAGE_IDENTIFICATION_LICENSETYPE_FMT, Addin.RegistrationManager.LicenseTypeAsString);
                        labelLicenseStatus.Text = string.Format(Properties.Resources.BACKSTAGE_IDENTIFICATION_LICENSESTATUS_FMT, Addin.RegistrationManager.LicenseStatusAsString);
                        // DateTime.MaxValue stands for "no limit": any earlier date is formatted
                        // into the text, while MaxValue itself shows the not-set text.
                        labelLicenseValidity.Text = Addin.RegistrationManager.LicenseValidityLimit < DateTime.MaxValue
                            ? string.Format(Properties.Resources.BACKSTAGE_IDENTIFICATION_LICENSEVALIDITYLIMIT_FMT, Addin.RegistrationManager.LicenseValidityLimit)
                            : Properties.Resources.BACKSTAGE_IDENTIFICATION_LICENSEVALIDITYLIMIT_NOTSET;
                    }
                }
            }
            catch (Exception e)
            {
                Addin.LogActivityException(e);
            }
        }

        private void UpdateAdvancedGroup()
        {
            try
            {
                // Debug mode reveals only the reset-registration button; the Caltadex server label
                // and combo box are hidden in both branches.
                if (IsDebugModeOn)
                {
                    // Beta version not ready to be shipped, neither visible by ordinary users
                    buttonResetRegistration.Visible = true;
                    labelCaltadexServer.Visible = false;
                    comboBoxCaltadexServer.Visible = false;
               }
                else
                {
                    buttonResetRegistration.Visible = false;
                    labelCaltadexServer.Visible = false;
                    comboBoxCaltadexServer.Visible = false;
                }

            }
            catch (Exception e)
            {
                Addin.LogActivityException(e);
            }
        }

        private void UpdateFequencyComboBox()
        {
            try
            {
                // Index 0 is the default, and index 1 is chosen only for All, which matches
                // SelectedUpdateFrequency. All therefore round-trips as 1, while any other
                // frequency is shown, and later saved, as MajorOnly. Both assignments can raise
                // SelectedIndexChanged; during a reload, IsReinitializingControls keeps that from
                // counting as an edit.
                _updateFrequencyDropdown.SelectedIndex = 0;
                if (Addin.AddinUpdateFrequency == CynevanAddinUpdateFrequency.All)
                {
                    _updateFrequencyDropdown.SelectedIndex = 1;
                }
            }
            catch (Exception e)
            {
                Addin.LogActivityException(e);
            }
        }

        /// <summary>
        /// Update Caltadex Server dropdown list
        /// </summary>
        /// <remarks> 
        /// Parameters given, select parameter
        /// No parameters, default to live server => so that parameters given afterwards
        /// will always be taken into account
        /// </remarks>
        [Conditional("BETA")]
        private void UpdateCaltadexServer()
        {
            // Calls to this method are compiled out unless the BETA symbol is defined. Without it,
            // the combo box keeps no selection, which OnApply checks for.
            try
            {
                // A null or empty setting selects index 0 without consulting Addin.CaltadexServer.
                if (string.IsNullOrEmpty(Properties.Settings.Default.SelectedCaltadexServer))
                {
                    TraceUtil.TraceInformation("No SelectedCaltadexServer parameter => default to PROD");
                    comboBoxCaltadexServer.SelectedIndex = 0;     // 0 = live caltadex server
                }
                else
                {
                    TraceUtil.TraceInformation("SelectedCaltadexServer parameter = ", Properties.Settings.Default.SelectedCaltadexServer);

                    // Once a server setting exists, the selection follows Addin.CaltadexServer
                    // rather than the stored string. Only Dev maps to index 1, and every other
                    // value maps to index 0.
                    if (Addin.CaltadexServer == CaltadexServer.CaltadexDev)
                    {
                        TraceUtil.TraceInformation("=> select DEV");
                        comboBoxCaltadexServer.SelectedIndex = 1;
                    }
                    else
                    {
                        TraceUtil.TraceInformation("=> select PROD");
                        comboBoxCaltadexServer.SelectedIndex = 0;
                    }
                }

            }
            catch (Exception e)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", e);
            }
        }

        /// <summary>
        /// Overridden to draw the themed tab page background when dialog textures are enabled
        /// </summary>
        /// <param name="e"> <see cref="PaintEventArgs"/></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The themed path needs a loaded theme module and a running page; otherwise the base
            // class paints the ordinary background.
            if (_hThemeModule != IntPtr.Zero && !DesignMode)
            {
                // Asks UxTheme whether this window should show the textured dialog background; if
                // not, painting falls through to the base class.
                if (_isThemeDialogTextureEnabled(Handle.ToInt32()))
                {
                    var hdc = IntPtr.Zero;
                    // The rectangle covers the whole page, from (0, 0) to its current Width and
                    // Height.
                    var rect = new RECT(0, 0, Width, Height);

                    try
                    {
                        // GetHdc locks the Graphics until ReleaseHdc is called, so the release
                        // sits in finally and is skipped only when no handle was obtained.
                        hdc = e.Graphics.GetHdc();

                        // Opens theme data for the tab class on this window. A zero handle means
                        // no theme is active, and nothing is drawn.
                        var theme = _openThemeData(Handle, "tab");
                        if (theme != IntPtr.Zero)
                        {
                            _drawThemeBackground(theme, hdc, 10, 0, ref rect, IntPtr.Zero);
                            // The theme handle is closed right after the single draw, so no handle
                            // is held between paints.
                            _closeThemeData(theme);
                        }
                    }
                    finally
                    {
                        if (hdc != IntPtr.Zero)
                        {
                            e.Graphics.ReleaseHdc(hdc);
                        }
                    }
                    // Returning here keeps the base class from painting over the themed
                    // background. This return is reached whenever textures are enabled, even if no
                    // theme handle was opened.
                    return;
                }
            }

            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first, and the resize after it happens on every paint.
            base.OnPaint(e);

            if (!updated)
            {
                updated = true;

                try
                {
                    var parentRc = new RECT();

                    // GetWindowRect gives the parent window's edges in screen coordinates, and the
                    // next four lines turn them into a size. For example, edges (100, 200) to
                    // (600, 650) become Right 500 and Bottom 450, so the page becomes 500 by 450.
                    Win32NativeMethods.GetWindowRect(Win32NativeMethods.GetParent(Handle), out parentRc);
                    parentRc.Right -= parentRc.Left;
                    parentRc.Left = 0;
                    parentRc.Bottom -= parentRc.Top;
                    parentRc.Top = 0;

                    Width = parentRc.Right;
                    Height = parentRc.Bottom;
                }
                catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
                {
                    // Without user32 (Mono) the page keeps the size its host gives it.
                }
                finally
                {
                    updated = false;
                }
            }
        }

        /// <summary>
        /// Looks up the current add-in module on every use instead of caching it.
        /// </summary>
        private AddinModule Addin => AddinModule.CurrentInstance;

        private CynevanAddinUpdateFrequency SelectedUpdateFrequency
        {
            get
            {
                try
                {
                    // Index 1 means All; index 0, and -1 when nothing is selected, both mean
                    // MajorOnly.
                    return _updateFrequencyDropdown.SelectedIndex == 1 ? CynevanAddinUpdateFrequency.All : CynevanAddinUpdateFrequency.MajorOnly;
                }
                catch (Exception e)
                {
                    Addin.LogActivityException(e);
                    return CynevanAddinUpdateFrequency.MajorOnly;
                }
            }
        }

        /// <summary>
        /// Set to false in the constructor and to true in BtnDebug_Click once the warning is
        /// confirmed; nothing here sets it back.
        /// </summary>
        private bool IsDebugModeOn { get; set; }

        #endregion

        #region Private: Events

        private void OnDirty(object sender, ADXDirtyEventArgs e)
        {
            try
            {
                // Every Dirty query is answered with true, whether or not anything was edited, so
                // the host always treats the page as changed.
                e.Dirty = true;
            }
            catch (Exception exception)
            {
                AddinModule.CurrentInstance.LogActivityException(exception);
            }
        }

        private void OnApply(object sender, EventArgs e)
        {
            // Commits the pending values in a fixed order and saves them with a single call at the
            // end. Each assignment before Save changes settings only in memory, so an exception
            // partway leaves them unsaved, although the blacklists may already have been handed to
            // the add-in.
            try
            {
                // Target address book
                string selectedFolderPath = labelAddressBook.Text;
                // The folder is written and logged only when it differs from the saved path.
                if (Properties.Settings.Default.TargetContactFolderPath != selectedFolderPath)
                {
                    Properties.Settings.Default.TargetContactFolderPath = selectedFolderPath;

                    Addin.LogActivity(LogActivityType.ChangeTargetAddressBook,
                        "Setting target contact folder to {0}", Properties.Settings.Default.TargetContactFolderPath);
                }

                // Blacklisted addresses   
                var addresses = _blacklistedAddresses.ToArray();
                // The working list is sorted before the comparison, but the add-in's list is
                // compared in its own order, so the two count as equal only when the add-in list
                // matches the sorted copy element by element. For example, working [b, a] against
                // [a, b] is equal and nothing is set, while [a, a] against [a] differs.
                if (!addresses.OrderBy(item => item).SequenceEqual(Addin.BlacklistedAddresses))
                {
                    // The unsorted working list is handed over, and the log message then reads the
                    // list back from the add-in.
                    Addin.SetBlacklistedAddresses(_blacklistedAddresses);

                    Addin.LogActivity(LogActivityType.Blacklist,
                        "Setting blacklisted addresses to {0}", string.Join(",", Addin.BlacklistedAddresses));
                }

                // Blacklisted domains
                var domains = _blacklistedDomains.ToArray();
                // Domains use the same sorted comparison as addresses.
                if (!domains.OrderBy(item => item).SequenceEqual(Addin.BlacklistedDomains))
                {
                    Addin.SetBlacklistedDomains(_blacklistedDomains);

                    Addin.LogActivity(LogActivityType.Blacklist,
                        "Setting blacklisted domains to {0}", string.Join(",", Addin.BlacklistedDomains));
                }

                // Log behaviour
                Properties.Settings.Default.LogBehaviour = comboBoxLogBehaviour.SelectedIndex;

                // Update on startup
                Properties.Settings.Default.UpdateOnStartup = _checkBoxUpdateOnStartup.Checked;

                // Update frequency
                Properties.Settings.Default.UpdateFrequency = SelectedUpdateFrequency.ToString();

                // Caltadex server: the combo box counts only when it holds a choice (it is filled in BETA builds only)
                if (comboBoxCaltadexServer.SelectedIndex >= 0)
                    Properties.Settings.Default.SelectedCaltadexServer = comboBoxCaltadexServer.SelectedIndex == 0 ? "prod" : "dev";

                // Allow international phone numbers
                Properties.Settings.Default.AllowInternationalPhoneNumbers = checkBoxAllowIntlPhoneNumbers.Checked;

                // All the values above are persisted together only here; until then they exist
                // only in memory.
                Properties.Settings.Default.Save();
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnChangeAddressBookClick(object sender, EventArgs e)
        {
            try
            {
                string selectedPath;

                // The label changes, and OnStatusChange is called, only when folder selection
                // reports success. The choice reaches the settings only on Apply.
                if (Addin.SelectTargetContactFolder(out selectedPath))
                {
                    TraceUtil.TraceInformation("User selected a new target adress book: {0}", selectedPath);
                    labelAddressBook.Text = selectedPath;
                    OnStatusChange();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnBlacklistClick(object sender, EventArgs e)
        {
            try
            {
                // The dialog receives the working lists. On OK they are replaced by the dialog's
                // lists; on any other result they stay as they were.
                using (var blacklistForm = new BlacklistForm(_blacklistedDomains, _blacklistedAddresses))
                {
                    if (blacklistForm.ShowDialog(this) == DialogResult.OK)
                    {
                        _blacklistedAddresses = blacklistForm.Addresses;
                        _blacklistedDomains = blacklistForm.Domains;

                        if (!IsReinitializingControls)
                        {
                            OnStatusChange();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnCheckBoxUpdateOnStartupCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag check keeps reloads quiet. The bound setting has already been updated
                // in memory by the data binding, whether or not this passes.
                if (!IsReinitializingControls)
                {
                    OnStatusChange();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnButtonSendLogClick(object sender, EventArgs e)
        {
            try
            {
                // Sends the log immediately, without waiting for Apply.
                Addin.ReportLogToCaltadex();
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnButtonClearLogClick(object sender, EventArgs e)
        {
            try
            {
                // Clears the log immediately, without waiting for Apply.
                Addin.ClearLogger();
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnAccountComboBoxSelectedIndexChaged(object sender, EventArgs e)
        {
            try
            {
                if (!IsReinitializingControls)
                {
                    OnStatusChange();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnPropertiesUpdateFrequencySelectedIndexChange(object sender, EventArgs e)
        {
            try
            {
                if (!IsReinitializingControls)
                {
                    OnStatusChange();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivity(LogActivityType.CynevanError, "An exception occurred: {0}", exception);
            }
        }

        private void OnPageVisibleChanged(object sender, EventArgs e)
        {
            try
            {
                TraceUtil.TraceInformation("CynevanPropertyPage visibility changed");
                // Only becoming visible reloads the controls; hiding the page does nothing here.
                if (Visible)
                {
                    TraceUtil.TraceInformation("CYNEVAN property page is visible with size {0}", Size);
                    InitializeControlsWithParameters();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Change Caltadex server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxCaltadexServerSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!IsReinitializingControls)
                {
                    OnStatusChange();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        /// <summary>
        /// Click on the Register button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonRegister_OnClick(object sender, EventArgs e)
        {
            var prevTraceIndent = TraceUtil.IndentLevel;
            try
            {
                TraceUtil.TraceInformation("The user clicked on Register in the CYNEVAN property page");
                TraceUtil.Indent();

                using var dialog = new EnterAccessKeyDialog();
                // The dialog is shown without an owner window, and the key goes to
                // ProcessAccessKeyInput only on OK.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    TraceUtil.TraceInformation("The user entered an access key");
                    Addin.ProcessAccessKeyInput(dialog.AccessKey);
                }
            }
            catch (Exception e1)
            {
                Addin.LogActivityException(e1);
            }
            finally
            {
                TraceUtil.IndentLevel = prevTraceIndent;
            }
        }

        private void ButtonResetRegistration_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Reset acts at once rather than on Apply. It logs, clears and saves the stored
                // registration values, switches the ribbon off and blocks turning it back on,
                // refreshes the labels, notifies listeners, and only then asks whether to quit
                // Outlook.
                Addin.LogActivity(LogActivityType.Registration, "The user has reset his local registration data");

                // Allow Caltadex server login to be requested again
                Properties.Settings.Default.RegistrationManagerRegistered = false;
                // Mask local registration information
                Properties.Settings.Default.RegistrationAccessKey = string.Empty;
                Properties.Settings.Default.SecretNumber = string.Empty;
                Properties.Settings.Default.LicenseStatus = string.Empty;
                Properties.Settings.Default.LicenseType = string.Empty;
                // The cleared values are saved before the warning, so they persist even if Outlook
                // is quit right afterwards.
                Properties.Settings.Default.Save();

                Addin.Ribbon_TurnOff();
                Addin.PreventTurnOn = true;

                UpdateIdentificationGroup();
                Addin.NotifyIsCynevanOnChanged();

                using (var warning = new RegistrationResetWarning())
                {
                    // Outlook will shutdown if this warning window is answered yes
                    if (warning.ShowDialog() == DialogResult.Yes)
                    {
                        // Answering anything other than Yes leaves Outlook running with the ribbon
                        // off and the registration cleared.
                        Addin.OutlookApp.Quit();
                    }
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        private void ButtonPersonalPage_OnClick(object sender, EventArgs e)
        {
            try
            {
                var personalPageUrl = Addin.PersonalPageUrl;

                // A null or empty address shows an error dialog instead of starting a process.
                if (string.IsNullOrEmpty(personalPageUrl))
                {
                    using var messageBox = new PersonalPageLinkError();
                    messageBox.ShowDialog();
                }
                else
                {
                    // The address goes straight to Process.Start; any exception it throws is
                    // logged by the catch below.
                    Process.Start(personalPageUrl);
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        private void BtnDebug_Click(object sender, EventArgs e)
        {
            try
            {
                using var warning = new ShowDebugSettingsWarning();

                // Only Yes turns debug mode on, which then reveals the reset-registration button
                // through UpdateAdvancedGroup.
                if (warning.ShowDialog() == DialogResult.Yes)
                {
                    IsDebugModeOn = true;
                    UpdateAdvancedGroup();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The clicked button is passed along as the sender.
                Addin.CheckAndUpdateClickTwice(sender);
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        private void ButtonHideCynevanFields_Click(object sender, EventArgs eventArgs)
        {
            try
            {
                Addin.HideCynevanFields();
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        private void LogBehaviour_OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // This also fires when Settings_OnPropertyChanged moves the index, so a settings
                // change made outside a reload counts as an edit.
                if (!IsReinitializingControls)
                {
                    OnStatusChange();
                }
            }
            catch (Exception e)
            {
                Addin.LogActivityException(e);
            }
        }

        private void CynevanPropertyPage_Layout(object sender, LayoutEventArgs e)
        {
            try
            {
                // The identification group's left offset is used as the margin on both sides. For
                // a page 500 wide with the group at Left 8, every group becomes 484 wide. Heights
                // are fixed at 100, 175, 58 and 67, and positions are not changed.
                var margin = groupBoxIdentification.Left;
                var width = Width - 2 * margin;
                groupBoxIdentification.Size = new Size(width, 100);
                groupBoxSettings.Size = new Size(width, 175);
                _groupBoxLogging.Size = new Size(width, 58);
                groupBoxBetaVersion.Size = new Size(width, 67);
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        private void LabelLicenseStatus_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The label is sized to its measured text plus 3 pixels each way, then moved so
                // its right edge lines up with the register button's while its vertical position
                // is kept. With a group 480 wide, btnRegister.Right at 470 (a margin of 10) and
                // text 100 wide, the width is 103 and X becomes 480 - 103 - 10 = 367, ending at
                // 470.
                var s = TextRenderer.MeasureText(labelLicenseStatus.Text, labelLicenseStatus.Font);
                labelLicenseStatus.Size = new Size(s.Width + 3, s.Height + 3);
                var margin = groupBoxIdentification.Width - btnRegister.Right;
                labelLicenseStatus.Location = new Point(groupBoxIdentification.Width - labelLicenseStatus.Size.Width - margin, labelLicenseStatus.Top);
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        private void ButtonLogFile_Click(object sender, EventArgs e)
        {
            try
            {
                using var msg = new SelectLogFilePathQuestion(Properties.Settings.Default.LogFilePath);
                // On OK, the new path is saved at once rather than on Apply.
                if (msg.ShowDialog() == DialogResult.OK)
                {
                    Properties.Settings.Default.LogFilePath = msg.Filename;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception exception)
            {
                Addin.LogActivityException(exception);
            }
        }

        #endregion

        #region Private: Win32 Native functions import

        /// <summary>
        /// P/Invoke declarations for kernel32 and user32. A missing library or entry point surfaces
        /// as DllNotFoundException or EntryPointNotFoundException, which the constructor and
        /// OnPaint catch.
        /// </summary>
        private static class Win32NativeMethods
        {
            /// <summary>
            /// GetProcAddress takes export names as ANSI strings, hence CharSet.Ansi.
            /// </summary>
            [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
            public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

            [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
            public static extern bool FreeLibrary(IntPtr hModule);

            [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
            public static extern IntPtr LoadLibrary(string lpFileName);

            [DllImport("user32.dll", EntryPoint = "GetParent")]

            public static extern IntPtr GetParent(IntPtr hWnd);

            /// <summary>
            /// Fills a RECT with the window's edges in screen coordinates, so the managed RECT
            /// layout must match the native one.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
            internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
        }

        #endregion
    }
}
