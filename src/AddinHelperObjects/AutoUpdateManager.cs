/*
 * Checks for newer add-in releases and drives the download and launch of an installer. A check
 * runs at construction when the startup setting allows it, once a day from a thread-pool timer, or
 * on demand through DoCheckForUpdate. When the ClickTwice conditions hold, VersionChecker and the
 * update frequency setting decide whether to update, and the update opens the MSI update URL in
 * the default browser and quits the host. Otherwise a version string is downloaded asynchronously,
 * an installer URL is built from it, and the installer is downloaded to the temp folder with a
 * progress form and then run. The timer is suspended while update dialogs are open and restarted
 * afterwards. MsiUpdateUrl, _targetSetupFilename and _previousState carry state from a check to
 * the later update and completion handlers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using RenmeRa.CoreUtil;
using RenmeRa.CoreUtil.Trace;
using RenmeRa.Engine;
using RenmeRa.Forms.Messages.Error;
using RenmeRa.Forms.Messages.Info;
using RenmeRa.Forms.Messages.Questions;
using RenmeRa.Forms.Messages.Warning;
using RenmeRa.Properties;
using RenmeRa.WCF;
using Settings=RenmeRa.Properties.Settings;
using Timer=System.Threading.Timer;

namespace RenmeRa.AddinHelperObjects
{
	public class AutoUpdateManager : TalsatoObject, IDisposable
	{
		#region Private Fields

		/// <summary>
		/// Fires DoCheckForUpdate with a null sender, so timer-driven checks count as not asked by
		/// the user; System.Threading.Timer callbacks run on a thread-pool thread, not the UI
		/// thread.
		/// </summary>
		private readonly Timer _checkForUpdatesTimer;
		/// <summary>
		/// Created once with the manager and reused for every download; the progress and completion
		/// handlers check that it is not disposed before using it.
		/// </summary>
		private readonly SetupDownloadProgressForm _setupDownloadProgressForm = new SetupDownloadProgressForm();
		/// <summary>
		/// Full temp path of the installer being downloaded; PerformUpdate sets it before the
		/// asynchronous download starts, and PerformUpdate_OnDownloadFileCompleted reads it, since
		/// that handler receives no file name.
		/// </summary>
		private string _targetSetupFilename;
		/// <summary>
		/// Add-in state saved by PerformUpdate before it switches to UpdatingClickTwice; it is
		/// restored only when the download completion handler reports a failure.
		/// </summary>
		private CynevanAddinState _previousState;

		#endregion

		#region Public Properties

		/// <summary>
		/// URL returned by Addin.CheckForMSIUpdates during the parameterless ClickTwice check;
		/// ClickTwiceUpdate and PerformClickTwiceUpdate read it later, so that check must run
		/// first.
		/// </summary>
		public string MsiUpdateUrl
		{
			get; private set;
		}

		/// <summary>
		/// Set to true when ClickTwiceUpdate or PerformUpdate starts an update; only a failed
		/// installer download sets it back to false.
		/// </summary>
		public bool IsUpdatingAddin { get; private set; }

		/// <summary>
		/// If true: the auto-update action was performed by the user
		/// </summary>
		public bool UpdateAskedByUser { get; private set; }

		#endregion

		#region Types

		public enum PublishType
		{
			Unknown,
			Local,
			WebSite,
			Ftp,
			Server
		}

		#endregion

		#region Object Construction

		/// <summary>
		/// Inicializa una nueva instancia de la clase <see cref="AutoUpdateManager"/>.
		/// </summary>
		public AutoUpdateManager()
		{
			// Saves the trace indent so the finally block can restore it on every path, including
			// early returns and exceptions; most methods here use the same pattern.
			int oldIndent = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Instantiating an Auto Update Manager");
				TraceUtil.Indent();

				TraceUtil.TraceInformation("Creating a timer to check for updates every day");
				// The first tick comes one day after construction and then every day; StartTimer
				// re-arms the timer with this same due time and period.
				_checkForUpdatesTimer = new Timer(DoCheckForUpdate, null, TimeSpan.FromDays(1.0), TimeSpan.FromDays(1.0));

				if (Settings.Default.UpdateOnStartup)
				{
					TraceUtil.TraceInformation("Checking for updates now");
					// Runs the first check synchronously on the constructing thread with a null
					// sender, so it is treated as an automatic check and stays silent when nothing
					// is found.
					DoCheckForUpdate(null);
				}
				else
				{
					TraceUtil.TraceInformation("Update on startup is not set, leave");
				}
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndent;
			}
		}

		~AutoUpdateManager()
		{
			// Disposing is false here, so the timer is not touched from the finalizer.
			Dispose(false);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Dispose this object cleanly
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Inner dispose method with disposing flag
		/// </summary>
		/// <param name="disposing">If we are disposing</param>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timer is disposed only through the public Dispose.
				_checkForUpdatesTimer.Dispose();
			}
		}

		/// <summary>
		/// Returns an installer URL of the form InstallationUrl/versionInfo/InstallerName when the
		/// downloaded version is higher than the running one, and an empty string otherwise. For
		/// example, running 2.3.1 with versionInfo 2.4.0 gives CompareVersions 1, so the URL is
		/// built; 2.3.1 against 2.3.1 gives 0 and an empty string. Any exception is logged and also
		/// yields an empty string.
		/// </summary>
		private string GetLatestUpdateUrl(string versionInfo)
		{
			int oldIndent = TraceUtil.IndentLevel;
			try
			{
				string currentVersion = Addin.AddinVersion;
				TraceUtil.TraceInformation("Comparing current version {0} against latest available version {1}", currentVersion, versionInfo);
				if (CompareVersions(versionInfo, currentVersion) > 0)
				{
					TraceUtil.TraceInformation("The lastest version is higher");

					string setupUrl = Addin.InstallationUrl;
					setupUrl = PathUtil.CombineUrl(setupUrl, versionInfo);
					setupUrl = PathUtil.CombineUrl(setupUrl, Settings.Default.InstallerName);
					return setupUrl;
				}
				TraceUtil.TraceInformation("The latest version is not higher");
				return string.Empty;
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
				return string.Empty;
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndent;
			}
		}

		/// <summary>
		/// Compares two three-part version strings
		/// </summary>
		/// <param name="versionA"></param>
		/// <param name="versionB"></param>
		/// <returns>0 if equal, 1 if versionA is higher, -1 otherwise</returns>
		private static int CompareVersions(string versionA, string versionB)
		{
			string[] versionApart = versionA.Split('.');
			string[] versionBpart = versionB.Split('.');

			// Both strings must have exactly three dot-separated parts; any other count falls
			// through to -1, so 2.4 against 2.3.1 reports -1, the same as a lower version.
			if (versionApart.Length == 3 && versionBpart.Length == 3)
			{
				int versionAMajor = 0, versionAMinor = 0, versionARevision = 0;
				int versionBMajor = 0, versionBMinor = 0, versionBRevision = 0;

				// Convert.ToInt32 throws at the first bad part. That part and every part assigned
				// after it stay 0, including all of versionB's parts when versionA fails. The
				// exception is only traced, and the comparison continues with the partial numbers.
				try
				{
					versionAMajor = Convert.ToInt32(versionApart[0]);
					versionAMinor = Convert.ToInt32(versionApart[1]);
					versionARevision = Convert.ToInt32(versionApart[2]);
					versionBMajor = Convert.ToInt32(versionBpart[0]);
					versionBMinor = Convert.ToInt32(versionBpart[1]);
					versionBRevision = Convert.ToInt32(versionBpart[2]);
				}
				catch (System.Exception ex)
				{
					TraceUtil.TraceWarning(ex);
				}

				if (versionAMajor == versionBMajor && versionAMinor == versionBMinor && versionARevision == versionBRevision)
				{
					return 0;
				}

				// Compares major first, then minor, then revision. For example, 2.4.0 against
				// 2.3.9 returns 1 on the minor part, while 2.3.9 against 2.4.0 falls through to
				// -1.
				if ((versionAMajor > versionBMajor) || 
					(versionAMajor == versionBMajor && versionAMinor > versionBMinor) ||
					(versionAMajor == versionBMajor && versionAMinor == versionBMinor && versionARevision > versionBRevision))
				{
					return 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Indica si se aplican las condiciones de actualización para ClickTwice
		/// </summary>
		public bool IsClickTwiceConditions
		{
			get
			{
				// Versions at or above 2.3.5 never take the ClickTwice path. For example, 2.3.4
				// compares as -1 and goes on to the deployment checks, while 2.3.5 compares as 0
				// and returns false. A malformed running version also compares as -1.
				if (CompareVersions(Addin.AddinVersion, "2.3.5") >= 0)
				{
					TraceUtil.TraceInformation("Current version {0} >= 2.3.5, do not apply update", Addin.AddinVersion);
					return false;
				}

				return Addin.IsMSINetworkDeployed() && Addin.IsMSIUpdatable();
			}
		}

		/// <summary>
		/// Fills MsiUpdateUrl as a side effect and then delegates to the URL overload. It returns
		/// false without touching MsiUpdateUrl when there is no network or the MSI deployment
		/// checks fail. The outputs default to not mandatory and Resources.UNKNOWN, so callers get
		/// defined values on every early return. Any exception is logged and reported as false.
		/// </summary>
		public bool IsClickTwiceUpdateAvailable(bool forceMinorUpdate, out bool isMandatory, out string currentOfficialVersion)
		{
			int oldIndent = TraceUtil.IndentLevel;
			bool retval = false;
			isMandatory = false;
			currentOfficialVersion = Resources.UNKNOWN;

			try
			{
				TraceUtil.TraceInformation("Checking if there is a ClickTwice update available...");
				TraceUtil.Indent();

				if (!NetworkInterface.GetIsNetworkAvailable())
				{
					TraceUtil.TraceWarning("Network is not available for the moment, unable to check for update");
					return false;
				}

				if (Addin.IsMSINetworkDeployed() && Addin.IsMSIUpdatable())
				{
					TraceUtil.TraceInformation("The add-in was deployed with a MSI and the MSI is updatable");
					TraceUtil.Indent();
					// Stored in the property rather than a local because ClickTwiceUpdate later
					// launches this same URL.
					MsiUpdateUrl = Addin.CheckForMSIUpdates();
					TraceUtil.TraceInformation("Looking for updates from {0}", MsiUpdateUrl);
					retval = IsClickTwiceUpdateAvailable(MsiUpdateUrl, forceMinorUpdate, out isMandatory, out currentOfficialVersion);
				}
				else
				{
					TraceUtil.TraceInformation("No ClickTwice checking conditions");
					TraceUtil.Indent();
					TraceUtil.TraceInformation("IsMSINetworkDeployed = {0}", Addin.IsMSINetworkDeployed());
					TraceUtil.TraceInformation("IsMSIUpdatable = {0}", Addin.IsMSIUpdatable());
				}
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
				retval = false;
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndent;
			}
			return retval;
		}

		/// <summary>
		/// Returns the update URL if an update applies, an empty string otherwise
		/// </summary>
		/// <param name="updateUrl">The updat URL to check for updating</param>
		/// <param name="forceMinorUpdate">If true, minor updates are also considered even when the user chose major updates only</param>
		/// <param name="isMandatory">True for mandatory updates</param>
		/// <param name="currentOfficialVersion">Current official version</param>
		/// <returns></returns>
		public string CheckClickTwiceUpdateAvailable(string updateUrl, bool forceMinorUpdate, out bool isMandatory, out string currentOfficialVersion)
		{
			// An empty result means no update applies; the out values are the ones set by the
			// overload below.
			return IsClickTwiceUpdateAvailable(updateUrl, forceMinorUpdate, out isMandatory, out currentOfficialVersion) ? updateUrl : string.Empty;
		}

		/// <summary>
		/// Contacts the version server first. A server message is shown in a modal dialog, and a
		/// mandatory update returns true at once, bypassing the frequency setting and even an empty
		/// updateUrl. Otherwise, the MajorOnly setting requires IsMajorUpdate unless
		/// forceMinorUpdate is set, and every other case needs only a non-empty updateUrl.
		/// Exceptions from VersionChecker are not caught in this overload.
		/// </summary>
		public bool IsClickTwiceUpdateAvailable(string updateUrl, bool forceMinorUpdate, out bool isMandatory, out string currentOfficialVersion)
		{
			isMandatory = false;

			using (VersionChecker versionChecker = new VersionChecker(Addin.AddinVersion, Addin.OutlookVersionName, Addin.WindowsInformation))
			{
				versionChecker.CheckVersion();
				currentOfficialVersion = versionChecker.CurrentVersion;
				if (versionChecker.HasServerMessage)
				{
					using (CheckVersionMessageFromCaltadexWarning checkVersionMessageFromCaltadexWarning = new CheckVersionMessageFromCaltadexWarning(versionChecker.ServerMessage))
					{
						// The dialog is modal, so the check blocks here until the user closes the
						// message.
						checkVersionMessageFromCaltadexWarning.ShowDialog();
					}
				}

				if (versionChecker.IsUpdateMandatory)
				{
					isMandatory = true;
					return true;
				}
			}

			// Check cases by update conditions from settings
			bool isUpdateAvailable;

			if (Addin.AddinUpdateFrequency == CynevanAddinUpdateFrequency.MajorOnly && !forceMinorUpdate)
			{
				TraceUtil.TraceInformation("Update frequency is major updates only");
				isUpdateAvailable = IsMajorUpdate(updateUrl);
				TraceUtil.TraceInformation(isUpdateAvailable
					? "User choose major only update frequency and this is a major update."
					: "User choose major only update frequency but this is not a major update.");
			}
			else
			{
				TraceUtil.TraceInformation("Update frequency is all updates");
				isUpdateAvailable = !string.IsNullOrEmpty(updateUrl);

				TraceUtil.TraceInformation(isUpdateAvailable
					? "User choose all update frequency and there is an update"
					: "User choose all update frequency but there is no update");
			}

			return isUpdateAvailable;
		}

		/// <summary>
		/// An update counts as major when its major number, or its minor number with an equal
		/// major, exceeds the version stored in Settings.Default.LastRunVersion; build and revision
		/// are ignored. For example, with a last run of 2.3.7, an update to 2.4.0 or 3.0.0 is major
		/// and 2.3.9 is not. An empty URL, a URL without a parsable version segment, or an
		/// unparsable LastRunVersion all give false.
		/// </summary>
		private bool IsMajorUpdate(string msiUpdateUrl)
		{
			bool result = false;

			if (!string.IsNullOrEmpty(msiUpdateUrl))
			{
				Version updateVersion = GetUpdateVersion(msiUpdateUrl);
				TraceUtil.TraceInformation("Update version = '{0}'", updateVersion);

				if (updateVersion != null)
				{
					Version lastRunVersion;

					if (!Version.TryParse(Settings.Default.LastRunVersion, out lastRunVersion))
					{
						Addin.LogActivity(LogActivityType.CynevanError, "Cannot parse last run version number {0}", Settings.Default.LastRunVersion);
						lastRunVersion = null;
					}

					if (lastRunVersion != null)
					{
						if (updateVersion.Major > lastRunVersion.Major)
						{
							TraceUtil.TraceInformation("It is a major update because major version {0} is greater than last major version {1}", updateVersion.Major, lastRunVersion.Major);
							result = true;
						}
						else if (updateVersion.Major == lastRunVersion.Major && updateVersion.Minor > lastRunVersion.Minor)
						{
							TraceUtil.TraceInformation("It is a major update because major versions are equal ({0}) and medium version {1} is greater than last medium version {2}", updateVersion.Major, updateVersion.Minor, lastRunVersion.Minor);
							result = true;
						}
						else
						{
							TraceUtil.TraceInformation("It is not a major update");
						}
					}
				}
			}

			return result;
		}
		
		private Version GetUpdateVersion(string msiUpdateUrl)
		{
			Version retVal = null;

			if (!string.IsNullOrEmpty(msiUpdateUrl))
			{
				string[] urlParts = msiUpdateUrl.Split(new[]{'/'});
				if (urlParts.Length > 2)
				{
					string versionValue = urlParts[urlParts.Length - 2];
					if (!string.IsNullOrEmpty(versionValue))
					{
						if (!Version.TryParse(versionValue, out retVal))
						{
							retVal = null;
							Addin.LogActivity(LogActivityType.CynevanError, "MSI update version cannot be parsed: {0} from URL {1}", versionValue, msiUpdateUrl);
						}
					}
					else
					{
						Addin.LogActivity(LogActivityType.CynevanError, "MSI update version is null in URL {0}", msiUpdateUrl);
					}
				}
			}

			return retVal;
		}

		private void StartTimer()
		{
			TraceUtil.TraceInformation("Starting update timer");
			// Re-arms the timer with the one-day due time and period used at construction, so the
			// next automatic check comes a full day after this restart.
			_checkForUpdatesTimer.Change(TimeSpan.FromDays(1.0), TimeSpan.FromDays(1.0));
		}

		private void SuspendTimer()
		{
			TraceUtil.TraceInformation("Stopping update timer");
			// An infinite due time and period stop callbacks without disposing the timer, so
			// StartTimer can re-arm it.
			_checkForUpdatesTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// Manually check for an update
		/// </summary>
		/// <param name="sender">User action (only set when an user request, if not is null)</param>
		public void DoCheckForUpdate(object sender)
		{
			int oldIndent = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Do check for updates");
				TraceUtil.Indent();
				
				// Kept on the instance because VersionInfo_OnDownloadStringCompleted runs later
				// without the sender; the next check overwrites it.
				UpdateAskedByUser = sender != null;

				if (Settings.Default.UpdateFeatureEnabled)
				{
					if (IsClickTwiceConditions)
					{
						TraceUtil.TraceInformation("ClickTwice update conditions");
						bool isMandatory;
						string latestVersion;
						// forceMinorUpdate is false, so the MajorOnly frequency setting is
						// honoured on this path.
						if (IsClickTwiceUpdateAvailable(forceMinorUpdate: false, isMandatory: out isMandatory, currentOfficialVersion: out latestVersion))
						{
							PerformClickTwiceUpdate(isMandatory, latestVersion);
						}
						else
						{
							TraceUtil.TraceInformation("There is no a ClickTwice update available");

							// Automatic checks with a null sender stay silent when no update is
							// found.
							if (sender != null)
							{
								using (NoAvailableUpdateMessage noAvailableUpdateMessage = new NoAvailableUpdateMessage())
								{
									noAvailableUpdateMessage.ShowDialog();
								}
							}
						}
					}
					else
					{
						TraceUtil.TraceInformation("Advanced Installer update conditions");
						
						if (!NetworkInterface.GetIsNetworkAvailable())
						{
							TraceUtil.TraceWarning("Network is not available for the moment, unable to check for update");
							// Returns before any request is made; the finally block still restores
							// the indent.
							return;
						}

						string installationUrl = Addin.InstallationUrl;
						string currentVersion = Addin.AddinVersion;
						string language = Addin.LanguageCode;

						TraceUtil.TraceInformation("Installation URL = {0}", installationUrl);
						TraceUtil.TraceInformation("Current version = {0}", currentVersion);
						TraceUtil.TraceInformation("Current language = {0}", language);

						// Subscribe to the DownloadStringCompleted.
						using (WebClient versionClient = new WebClient())
						{
							TraceUtil.TraceInformation("Looking for available update version from {0}", Addin.VersionUrl);
							versionClient.DownloadStringCompleted += VersionInfo_OnDownloadStringCompleted;
							// This only starts the download. The result is handled in
							// VersionInfo_OnDownloadStringCompleted, and this method returns
							// before the result arrives.
							versionClient.DownloadStringAsync(new Uri(Addin.VersionUrl));
						}
					}
				}
				else
				{
					TraceUtil.TraceInformation("Auto-update feature is not enabled, skip that step.");
				}
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndent;
			}
		}

		/// <summary>
		/// Handles the version string downloaded by DoCheckForUpdate. The timer is suspended first,
		/// so no new check starts while update dialogs are open, and it is restarted at the end.
		/// Any exception is only traced, including the one thrown by Result when the download
		/// failed or was cancelled.
		/// </summary>
		private void VersionInfo_OnDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs downloadStringCompletedEventArgs)
		{
			try
			{
				string versionInfo = downloadStringCompletedEventArgs.Result;
				TraceUtil.TraceInformation("Received version info string: {0}", versionInfo);

				SuspendTimer();

				bool updateAvailable = false;

				// The downloaded text is used directly as the version, for example "2.4.0"; a
				// string that does not split into three parts compares as lower and yields no URL.
				string updateUrl = GetLatestUpdateUrl(versionInfo);

				if (!string.IsNullOrEmpty(updateUrl))
				{
					TraceUtil.TraceInformation("There is an available update at: {0}", updateUrl);

					bool isMandatory;
					string latestVersion;

					bool isUpdated = false;

					// The constructed URL still goes through the version server and the frequency
					// rules; a mandatory answer from the server makes this true whatever the
					// frequency setting is.
					if (IsClickTwiceUpdateAvailable(updateUrl, false, out isMandatory, out latestVersion))
					{
						TraceUtil.TraceInformation("The conditions are met to apply this update");
						updateAvailable = true;

						if (isMandatory)
						{
							// A mandatory update starts without asking; the dialog only informs
							// the user.
							isUpdated = true;
							TraceUtil.TraceInformation("The update is mandatory, inform the user");

							using (MandatoryUpdateWarning mandatoryUpdate = new MandatoryUpdateWarning(updateUrl))
							{
								mandatoryUpdate.ShowDialog();
							}
						}
						else
						{
							TraceUtil.TraceInformation("The update is not mandatory, ask the user if he wants to update");
							using (PerformUpdateQuestion performUpdate = new PerformUpdateQuestion(Addin.AddinVersion, versionInfo))
							{
								if (performUpdate.ShowDialog() == DialogResult.Yes)
								{
									TraceUtil.TraceInformation("The user wants to update");
									isUpdated = true;
								}
								else
								{
									TraceUtil.TraceInformation("The user does not want to update");
								}
							}
						}

						if (isUpdated)
						{
							PerformUpdate(updateUrl);
						}
					}
					else
					{
						TraceUtil.TraceInformation("The conditions do not match to apply this update");
					}
				}

				// updateAvailable is true whenever the conditions matched, even if the user
				// declined, so declining does not bring up the "no update" message.
				if (!updateAvailable)
				{
					TraceUtil.TraceInformation("There is no available update");

					if (UpdateAskedByUser)
					{
						using (NoAvailableUpdateMessage noAvailableUpdateMessage = new NoAvailableUpdateMessage())
						{
							noAvailableUpdateMessage.ShowDialog();
						}
					}
				}

				StartTimer();
			}
			catch (Exception exception)
			{
				TraceUtil.TraceError(exception);
			}
		}

		/// <summary>
		/// Starts the MSI-based update by opening MsiUpdateUrl in the default browser and then
		/// quitting the host; IsClickTwiceUpdateAvailable must have filled MsiUpdateUrl first. With
		/// no network or no URL, it only warns and logs, leaving the add-in state unchanged.
		/// </summary>
		public void ClickTwiceUpdate()
		{
			int oldIndent = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Updating ClickTwice");
				TraceUtil.Indent();

				if (!NetworkInterface.GetIsNetworkAvailable() || string.IsNullOrEmpty(MsiUpdateUrl))
				{
					MessageBox.Show(Resources.CYNEVAN_UPDATE_NO_MSI_URL_AVAILABLE, Addin.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Addin.LogActivity(LogActivityType.CynevanError, "Unable to get a valid MSI update URL");
				}
				else
				{
					TraceUtil.TraceInformation("Proceed with updating");
					// The state and IsUpdatingAddin change before the mail analyzer stops and the
					// host quits; nothing in this method sets them back.
					Addin.AddinState = CynevanAddinState.UpdatingClickTwice;
					IsUpdatingAddin = true;

					if (Addin.MailAnalyzer != null)
					{
						Addin.MailAnalyzer.Stop();
					}

					string msiUpdateUrl = MsiUpdateUrl;
					if (Settings.Default.UpdateWithoutSetup)
					{
						TraceUtil.TraceInformation("Performing an update without preliminary setup");
						// Swaps the setup executable name in the URL for the other installer name;
						// string.Replace leaves a URL without that text unchanged.
						msiUpdateUrl = MsiUpdateUrl.Replace("setup.exe", "norvirio4outlook.exe");
						TraceUtil.TraceInformation("Actual update URL = {0}", msiUpdateUrl);
					}
					else
					{
						TraceUtil.TraceInformation("Performing an update without preliminary setup");
					}

					string browserPath = Utils.GetSystemDefaultBrowser();
					// Both the browser path and the URL are quoted, so spaces in either keep each
					// one a single argument.
					string commandLine = string.Format("\"{0}\" \"{1}\"", browserPath, msiUpdateUrl);
					Addin.LogActivity(LogActivityType.CynevanUpdate, "Launching update with command {0}", commandLine);
					Addin.CreateProcess(commandLine);

					TraceUtil.TraceInformation("Quitting Outlook while performing CYNEVAN update");
					// Sets the in-progress flag before Quit, the same order the installer download
					// path uses.
					Addin.SetClickTwiceInProgressRegistryKey(true);
					Addin.OutlookApp.Quit();
				}
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndent;
			}
		}

		/// <summary>
		/// Both branches suspend the timer while the modal dialog is open and restart it
		/// afterwards. A mandatory update always goes on to ClickTwiceUpdate after the warning;
		/// otherwise only a Yes answer does.
		/// </summary>
		private void PerformClickTwiceUpdate(bool isUpdateMandatory, string currentOfficialVersion)
		{
			TraceUtil.TraceInformation("There is a ClickTwice update available");
			if (isUpdateMandatory)
			{
				TraceUtil.TraceInformation("The update is mandatory, inform the user");
				using (MandatoryUpdateWarning mandatoryUpdateWarning = new MandatoryUpdateWarning(currentOfficialVersion))
				{
					SuspendTimer();
					mandatoryUpdateWarning.ShowDialog();
					StartTimer();
				}
				ClickTwiceUpdate();
			}
			else
			{
				TraceUtil.TraceInformation("The update is not mandatory, ask the user if he wants to update");

				// The offered version is taken from MsiUpdateUrl, so this must run after
				// IsClickTwiceUpdateAvailable has set it.
				using (PerformUpdateQuestion performUpdateQuestion = new PerformUpdateQuestion(Addin.AddinVersion, ExtractVersionFromUpdateUrl(MsiUpdateUrl)))
				{
					SuspendTimer();
					if (performUpdateQuestion.ShowDialog() == DialogResult.Yes)
					{
						TraceUtil.TraceInformation("The user wants to update");
						ClickTwiceUpdate();
					}
					else
					{
						TraceUtil.TraceInformation("The user does not want to update");
					}
					StartTimer();
				}
			}
		}

		/// <summary>
		/// Returns the next-to-last path segment of the URL as the version text. It returns "???"
		/// when there are two segments or fewer, or when splitting the URL throws.
		/// </summary>
		private string ExtractVersionFromUpdateUrl(string msiUpdateUrl)
		{
			int oldIndent = TraceUtil.IndentLevel;
			try
			{
				string[] pathSegments = PathUtil.GetPathSegments(msiUpdateUrl);
				if (pathSegments.Length > 2)
				{
					return pathSegments[pathSegments.Length - 2];
				}

				return "???";
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
				return "???";
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndent;
			}
		}

		/// <summary>
		/// Downloads the installer behind adxInstallationUrl into the temp folder and leaves the
		/// launch to PerformUpdate_OnDownloadFileCompleted. Before downloading, it saves the add-in
		/// state into _previousState, marks the update in progress and turns the add-in off, so the
		/// completion handler can either restore or finish. A 404 shows a dedicated dialog and
		/// returns; any other failure goes to the outer catch, which logs and shows a general error
		/// dialog.
		/// </summary>
		private void PerformUpdate(string adxInstallationUrl)
		{
			int oldIndent = TraceUtil.IndentLevel;
			try
			{
				TraceUtil.TraceInformation("Performing update");
				TraceUtil.Indent();

				if (!NetworkInterface.GetIsNetworkAvailable() || string.IsNullOrEmpty(adxInstallationUrl))
				{
					MessageBox.Show(Resources.CYNEVAN_UPDATE_NO_MSI_URL_AVAILABLE, Addin.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Addin.LogActivity(LogActivityType.CynevanError, "Unable to get a valid MSI update URL");
				}
				else
				{
					TraceUtil.TraceInformation("Proceed with updating");
					_previousState = Addin.AddinState;
					Addin.AddinState = CynevanAddinState.UpdatingClickTwice;
					IsUpdatingAddin = true;

					TraceUtil.TraceInformation("Suspending add-in while downloading update");
					Addin.TurnCynevanOff();

					// The trailing slash is removed so that the last '/' found next is the one
					// before the file name.
					if (adxInstallationUrl.EndsWith("/"))
					{
						adxInstallationUrl = adxInstallationUrl.Substring(0, adxInstallationUrl.Length - 1);
					}

					int lastSlash = adxInstallationUrl.LastIndexOf('/');
					string setupName = string.Empty;

					// Without setup, the URL's own file name is downloaded. With setup, the file
					// name is replaced by Settings.Default.InstallerName, so .../2.4.0/setup.exe
					// becomes .../2.4.0/ followed by that name. If the URL has no '/', setupName
					// stays empty and the target path is the temp folder itself.
					if (Settings.Default.UpdateWithoutSetup)
					{
						if (lastSlash >= 0)
						{
							// Just the setup file, without the URL portion
							setupName = adxInstallationUrl.Substring(lastSlash + 1);
						}

						TraceUtil.TraceInformation("Performing an update without preliminary setup from {0}", adxInstallationUrl);
					}
					else
					{
						if (lastSlash >= 0)
						{
							adxInstallationUrl = adxInstallationUrl.Substring(0, lastSlash + 1) + Settings.Default.InstallerName;
							setupName = Settings.Default.InstallerName;
						}
						TraceUtil.TraceInformation("Performing an update with preliminary setup from {0}", adxInstallationUrl);
					}

					Uri msiDownloadUrl = new Uri(adxInstallationUrl);
					string targetMsiFullFilename = Path.Combine(Path.GetTempPath(), setupName);

					// Subscribe to the DownloadFileCompleted.
					using (WebClient msiFileClient = new WebClient())
					{
						try
						{
							msiFileClient.Proxy = null;
							// Opens the URL once only to read Content-Length for the progress
							// form; a missing header converts to 0. An HTTP error raises the
							// WebException handled below before any file download starts.
							msiFileClient.OpenRead(msiDownloadUrl);
							long bytesTotal = Convert.ToInt64(msiFileClient.ResponseHeaders["Content-Length"]);

							TraceUtil.TraceInformation("Downloading {0} ({1} bytes)", adxInstallationUrl, bytesTotal);
							_targetSetupFilename = targetMsiFullFilename;
							_setupDownloadProgressForm.Initialize(targetMsiFullFilename, bytesTotal);
							_setupDownloadProgressForm.Show();

							msiFileClient.DownloadFileCompleted += PerformUpdate_OnDownloadFileCompleted;
							msiFileClient.DownloadProgressChanged += PerformUpdate_OnDownloadProgressChanged;
							// Returns at once; progress and completion arrive through the two
							// handlers subscribed above.
							msiFileClient.DownloadFileAsync(msiDownloadUrl, targetMsiFullFilename);
						}
						catch (WebException webException)
						{
							// Only an HTTP 404 is handled here; every other web error is rethrown
							// to the outer catch.
							if (webException.Status == WebExceptionStatus.ProtocolError && webException.Response != null)
							{
								HttpWebResponse httpWebResponse = webException.Response as HttpWebResponse;
								if (httpWebResponse != null)
								{
									if (httpWebResponse.StatusCode == HttpStatusCode.NotFound)
									{
										using (UpdateInstallerNotFoundError updateInstallerNotFoundError = new UpdateInstallerNotFoundError())
										{
											updateInstallerNotFoundError.ShowDialog();
											Addin.LogActivity(LogActivityType.CynevanError, "File not found (404): {0}", adxInstallationUrl);
											return;
										}
									}
								}
							}
							throw;
						}
					}
				}
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);

				using (UpdateGeneralError updateGeneralError = new UpdateGeneralError())
				{
					updateGeneralError.ShowDialog();
					Addin.LogActivity(LogActivityType.CynevanError, "Error downloading update: {0}", adxInstallationUrl);
				}
			}
			finally
			{
				TraceUtil.IndentLevel = oldIndent;
			}
		}

		/// <summary>
		/// Runs as WebClient reports progress; it skips the form once the form is disposed and logs
		/// any error rather than throwing it.
		/// </summary>
		private void PerformUpdate_OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs downloadProgressChangedEventArgs)
		{
			try
			{
				if (_setupDownloadProgressForm != null && !_setupDownloadProgressForm.IsDisposed)
				{
					_setupDownloadProgressForm.Progress(downloadProgressChangedEventArgs.ProgressPercentage);
				}
			}
			catch (Exception exception)
			{
				Addin.LogActivityException(exception);
			}
		}

		/// <summary>
		/// Finishes the download started by PerformUpdate by closing the progress form, launching
		/// the downloaded installer and quitting the host. A missing or disposed form, or no file
		/// at _targetSetupFilename, counts as failure. On failure the user is told, IsUpdatingAddin
		/// and the saved state are restored, and the add-in is turned back on.
		/// </summary>
		private void PerformUpdate_OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs asyncCompletedEventArgs)
		{
			bool isError = false;
			if (_setupDownloadProgressForm == null || _setupDownloadProgressForm.IsDisposed)
			{
				if (_setupDownloadProgressForm == null)
				{
					TraceUtil.TraceError("The setup download progress form is null");
				}
				else if (_setupDownloadProgressForm.IsDisposed)
				{
					TraceUtil.TraceError("The setup download progress form is disposed");
				}
				isError = true;
			}
			else
			{
				_setupDownloadProgressForm.Close();
			}

			// Whether a file exists at the saved path is the success test for the download.
			if (!File.Exists(_targetSetupFilename))
			{
				TraceUtil.TraceError("Setup file {0} does not exist", _targetSetupFilename);
				isError = true;
			}

			if (isError)
			{
				// Inform the user that the download failed
				using (UpdateDownloadError updateDownloadError = new UpdateDownloadError())
				{
					updateDownloadError.ShowDialog();
				}

				IsUpdatingAddin = false;
				Addin.AddinState = _previousState;

				TraceUtil.TraceInformation("Relaunching add-in");
				Addin.TurnCynevanOn();
				return;
			}

			TraceUtil.TraceInformation("Launching {0}", _targetSetupFilename);
			// Process.Start with a file name starts the installer through the shell; the
			// in-progress flag is then set and the host quits.
			Process.Start(_targetSetupFilename);

			TraceUtil.TraceInformation("Quitting Outlook while performing CYNEVAN update");
			Addin.SetClickTwiceInProgressRegistryKey(true);
			Addin.OutlookApp.Quit();
		}

		#endregion
	}
}
