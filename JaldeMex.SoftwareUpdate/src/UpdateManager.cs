using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using JaldeMex.SesuBrick;
using Timer = System.Timers.Timer;

namespace JaldeMex.SoftwareUpdate
{
	public static class UpdateManager
	{
		private static readonly Timer CyclicCheckTimer = new Timer();

		private static readonly List<ISesuUpdate> LastFetchedUpdates = new List<ISesuUpdate>();

		private static readonly SesuConnect Connect = new SesuConnect();

		private static bool _checkIsRunning;

		private static readonly object CheckIsRunningLock = new object();

		private static readonly BackgroundWorker CheckWorker = new BackgroundWorker();

		private static bool _cancelCheckForUpdates;

		private static readonly object CheckedProductsReadWriteLock = new object();

		private static List<ProductDescription> _checkedProducts;

		private static readonly object ReadConfigFilesLock = new object();

		private static readonly BackgroundWorker ValidityWorker = new BackgroundWorker();

		private static bool _lastCheckForUpdatesStartedByUpdateManager;

		private static DateTime _lastCyclicCheckStartTime;

		private static INotificationSettings _notificationSettings;
		private static IDownloadSettings _downloadSettings;

		/// <summary>
		/// Reference to the main window of this software update module.
		/// This reference is available since this is a software module
		/// that just has one instance in one application, so both can be
		/// combined. This allows to trigger GUI parts directly when needed,
		/// e.g. if in another thread of the same application triggered the
		/// software update alert window or changed the number of new
		/// updates.
		/// </summary>
		private static ISesuMainWindow _mainWindow;
		public static event EventHandler<InformOnUpdateEventArgs> InformOnUpdate;
		public static event EventHandler InformOnCheckForUpdatesFailed;

		public static void ResetDownloadSettings()
		{
			_downloadSettings = null;
		}

		/// <summary>
		/// Start a cyclic timer check to check for updates.
		///
		/// Periodically this timer checks if the time has
		/// come to look for new updates, which is the case if either
		/// UpdateManagerPersistent.LastInfoOnNewNormalUpdates or
		/// UpdateManagerPersistent.LastInfoOnNewCriticalUpdates or
		/// UpdateManagerPersistent.LastInfoOnAvailableCriticalUpdates
		/// are too old.
		/// If yes, the check will be performed and if successful the timer
		/// times (UpdateManagerPersistent.LastInfoOnNewNormalUpdates and
		/// UpdateManagerPersistent.LastInfoOnNewCriticalUpdates and
		/// UpdateManagerPersistent.LastInfoOnAvailableCriticalUpdates) will
		/// be updated. Then if needed InformOnUpdate will be called.
		/// If check fails UpdateManagerPersistent.CheckForUpdatesFailedCounter
		/// will be incremented.
		/// Be aware: the check will be done asynchronously, so InformOnUpdate may not be
		/// called when this method returns.
		/// NOTE: application code has to call this method after the alert wnd has been created!
		/// </summary>
		public static void StartCyclicCheckForUpdates(INotificationSettings notificationSettings, IDownloadSettings downloadSettings = null)
		{
			Global.Log.Info("StartCyclicCheckForUpdates called ...");
			if (notificationSettings == null)
			{
				throw new ArgumentNullException("notificationSettings");
			}

            _notificationSettings = notificationSettings;
			// Each call adds another handler to the settings and another Elapsed handler to the
			// timer. Calling this method twice makes every tick run the check logic twice.
			_notificationSettings.SettingsChanged += HandlerNotificationSettingsChanged;
			_downloadSettings     = downloadSettings;

			// SleepPeriod is only the polling interval. Whether a check actually runs is decided
			// on each tick by the inform periods and MaxTimeToNextCheckForUpdates.
			CyclicCheckTimer.Interval = notificationSettings.SleepPeriod.TotalMilliseconds;
			CyclicCheckTimer.Elapsed += HandlerCyclicCheckTimerElapsed;
			CyclicCheckTimer.Start();

			Global.Log.Info("StartCyclicCheckForUpdates: cyclic timer started, cycle time in sec =" + (CyclicCheckTimer.Interval / 1000));
		}

		private static void HandlerNotificationSettingsChanged(object sender, EventArgs e)
		{
			CyclicCheckTimer.Stop();
			CyclicCheckTimer.Interval = _notificationSettings.SleepPeriod.TotalMilliseconds;
			CyclicCheckTimer.Start();
			Global.Log.Info("StartCyclicCheckForUpdates: cyclic timer re-started, cycle time in sec =" + (CyclicCheckTimer.Interval / 1000));
			// A settings change moves every LastInfo time to now. Newly configured periods
			// therefore count from this moment rather than firing at once.
			UpdateManagerPersistent.SetLastInfosToNowAndSave();
		}

		/// <summary>
		/// Semantic of this method is merging its settings into our settings.
		/// Or replacing any existing setting with setting from new non-null argument.
		/// So any non-null setting from arguments sets the respective settings in the UpdateManager.
		/// Any null argument means, the respective setting in the UpdateManager will not be touched.
		/// </summary>
		/// <param name="notificationSettings"></param>
		/// <param name="downloadSettings"></param>
		public static void FireCyclicCheckTimerElapsed(INotificationSettings notificationSettings, IDownloadSettings downloadSettings = null)
		{
			Global.Log.Info("FireCyclicCheckTimerElapsed called ...");
			if (notificationSettings != null)
			{
				_notificationSettings = notificationSettings;
			}
			if (downloadSettings != null)
			{
				_downloadSettings = downloadSettings;
			}
			HandlerCyclicCheckTimerElapsed(null, null);
		}

		/// <summary>
		/// Forces a cyclic check immediately, regardless of the cycle time.
		/// This is for Testing only, but better public than with "Test" in the method name in case it is desired e.g. by the customer.
		/// NOTE: _notificationSettings and _downloadSettings must be set first.
		/// </summary>
		public static void ForceCyclicCheck()
		{
			Global.Log.Info("ForceCyclicCheck called ...");
			if (_notificationSettings != null && _downloadSettings != null)
			{
				UpdateManagerPersistent.LastCheckForUpdatesStartTime = DateTime.MinValue;
				HandlerCyclicCheckTimerElapsed(null, null);
			}
			else
			{
				Global.Log.Error("ForceCyclicCheck: either _notificationSettings or _downloadSettings was null");
			}
		}

		/// <summary>
		/// Handles a timer tick and is also called directly with null arguments. A check starts
		/// when any inform period has expired, or when the last check started longer ago than
		/// MaxTimeToNextCheckForUpdates. Otherwise only the implicitly allowed downloads are
		/// started. MainWindow must be set first, or the tick does nothing.
		/// </summary>
		private static void HandlerCyclicCheckTimerElapsed(object sender, ElapsedEventArgs e)
		{
			var informOnUpdateKind = InformOnUpdateKind.DoNotInform;
			Global.Log.Info("HandlerCyclicCheckTimerElapsed started ...");
			_cancelCheckForUpdates = false;
			var timerElapsed = DateTime.Now;
			// we need additional flag, if ExpiredPeriodsUploadStatistic will or already run on this cycle
			// so we will skip sending statistics twice.
			bool mustUploadStatisticOnTimer = true;

			if (MainWindow != null && MainWindow.IsBackgroundCheckForUpdatesAllowed())
			{
				informOnUpdateKind = GetInformOnUpdateKind();
				Global.Log.Info("HandlerCyclicCheckTimerElapsed: currentInformOnUpdateKind=" + informOnUpdateKind);

				// For example, a last start of day 1 at 10:00 with a maximum of 7 days forces a
				// check after day 8 at 10:00, even when no inform period is due. ForceCyclicCheck
				// sets the start time to MinValue to make this condition true.
				bool forceCyclicCheckBecauseLastCheckForUpdatesStartTimeWasTooOld = (UpdateManagerPersistent.LastCheckForUpdatesStartTime + _notificationSettings.MaxTimeToNextCheckForUpdates) < timerElapsed;
				if (informOnUpdateKind != InformOnUpdateKind.DoNotInform || forceCyclicCheckBecauseLastCheckForUpdatesStartTimeWasTooOld)
				{
					if (forceCyclicCheckBecauseLastCheckForUpdatesStartTimeWasTooOld)
					{
						Global.Log.Info("HandlerCyclicCheckTimerElapsed: we force a check because LastCheckForUpdatesStartTime was " + UpdateManagerPersistent.LastCheckForUpdatesStartTime.ToString(CultureInfo.InvariantCulture));
					}

					UseConfiguredProducts();
					// This timestamp, not the completion time, is the value
					// FinalizeCyclicCheckForUpdates writes into the LastInfo times and the failure
					// bookkeeping.
					_lastCyclicCheckStartTime = DateTime.Now;
					if (StartNewCheckForUpdates()) // start check only if non is running
					{
						_lastCheckForUpdatesStartedByUpdateManager = true;
						// statistics are uploaded after the check has completed
						mustUploadStatisticOnTimer = false;
					}
					else
					{
						Global.Log.Error("HandlerCyclicCheckTimerElapsed: StartCheckForUpdates returned false, so a check seems to run, let's wait on next timer");
					}
				}
				else
				{
					Global.Log.Info("HandlerCyclicCheckTimerElapsed: no period expired.");
					var startAllImplicitAllowedDownloads = _downloadSettings != null && _downloadSettings.IsCheckedAutomaticDownload;
					if (startAllImplicitAllowedDownloads)
					{
						MainWindow.StartAllImplicitAllowedDownloads();
					}
				}
			}
			else
			{
				Global.Log.Info("HandlerCyclicCheckTimerElapsed did nothing, BackgroundCheckForUpdates is not allowed.");
			}

			// Possible place to transmit internal connections statistics
			if (mustUploadStatisticOnTimer)
			{
				UpdateManagerStatistic.UploadInternetConnectionStatisticIfNeeded();
			}
		}

		/// <summary>
		/// Returns a flag combination of the inform kinds whose period has expired. A period of
		/// zero or less disables its kind. For example, with a critical period of 1 day, a last
		/// info time of day 1 at 08:00 sets InformOnNewCritical from day 2 at 08:00 on.
		/// </summary>
		private static InformOnUpdateKind GetInformOnUpdateKind()
		{
			var now = DateTime.Now;
			DateTime nextTime;
			var result = InformOnUpdateKind.DoNotInform;

			if (_notificationSettings.NewCriticalUpdatePeriod.Ticks > 0)
			{
				nextTime = UpdateManagerPersistent.LastInfoOnNewCriticalUpdates + _notificationSettings.NewCriticalUpdatePeriod;
				Global.Log.Info("GetInformOnUpdateKind: next new critical = " +
								nextTime.ToString(CultureInfo.InvariantCulture));
				if (now >= nextTime)
				{
					result |= InformOnUpdateKind.InformOnNewCritical;
				}
			}

			if (_notificationSettings.AvailableCriticalUpdatePeriod.Ticks > 0)
			{
				nextTime = UpdateManagerPersistent.LastInfoOnAvailableCriticalUpdates + _notificationSettings.AvailableCriticalUpdatePeriod;
				Global.Log.Info("GetInformOnUpdateKind: next available critical = " +
								nextTime.ToString(CultureInfo.InvariantCulture));
				if (now >= nextTime)
				{
					result |= InformOnUpdateKind.InformOnAvailableCritical;
				}
			}

			if (_notificationSettings.NewNormalUpdatePeriod.Ticks > 0)
			{
				nextTime = UpdateManagerPersistent.LastInfoOnNewNormalUpdates + _notificationSettings.NewNormalUpdatePeriod;
				Global.Log.Info("GetInformOnUpdateKind: next new normal = " +
								nextTime.ToString(CultureInfo.InvariantCulture));
				if (now >= nextTime)
				{
					result |= InformOnUpdateKind.InformOnNewNormal;
				}
			}
			return result;
		}

		/// <summary>
		/// Called from the worker completion handler, so it runs while CheckIsRunningLock is held.
		/// If automatic downloads were started, finalization is deferred and
		/// IsWaitingForImplicitDownloadToFinishCyclicCheck is set. The statistics are counted and
		/// uploaded in both cases.
		/// </summary>
		private static void CyclicCheckWorkOnNewUpdates()
		{
			Global.Log.InfoFormat("CyclicCheckWorkOnNewUpdates: LastCheckForUpdatesResult={0}", LastCheckForUpdatesResult);
			var finalizeCyclicCheckForUpdatesNow = true;
			if (LastCheckForUpdatesResult == CheckForUpdatesResult.Succeeded)
			{
				var startAllImplicitAllowedDownloads = _downloadSettings != null && _downloadSettings.IsCheckedAutomaticDownload;
				if (startAllImplicitAllowedDownloads)
				{
					var didStartAnyDownloadManager = MainWindow.StartAllImplicitAllowedDownloads();
					if (didStartAnyDownloadManager)
					{
						finalizeCyclicCheckForUpdatesNow = false;
						IsWaitingForImplicitDownloadToFinishCyclicCheck = true;
						Global.Log.Info("CyclicCheckWorkOnNewUpdates: StartAllImplicitAllowedDownloads returned true");
					}
					else
					{
						Global.Log.Info("CyclicCheckWorkOnNewUpdates: StartAllImplicitAllowedDownloads returned false");
					}
				}
			}

			if (finalizeCyclicCheckForUpdatesNow)
			{
				FinalizeCyclicCheckForUpdates();
			}

			UpdateManagerStatistic.IncreaseNumCyclicChecks(LastCheckForUpdatesResult == CheckForUpdatesResult.Succeeded);
			UpdateManagerStatistic.UploadInternetConnectionStatisticIfNeeded();
		}

		/// <summary>
		/// Cyclic check for updates may have started download implicit. We have to wait until this download finished.
		/// This flag is used to indicate this.
		/// </summary>
		public static bool IsWaitingForImplicitDownloadToFinishCyclicCheck { get; private set; }

		/// <summary>
		/// The inform kind is computed again here rather than taken from the timer tick. Only the
		/// kinds that are still due have their LastInfo time set to the start time of the cyclic
		/// check. A failure increments the persisted counter at most once per 24 hours, measured
		/// between cyclic check start times.
		/// </summary>
		public static void FinalizeCyclicCheckForUpdates()
		{
			Global.Log.InfoFormat("FinalizeCyclicCheckForUpdates: LastCheckForUpdatesResult={0}", LastCheckForUpdatesResult);
			Global.Log.InfoFormat("FinalizeCyclicCheckForUpdates: IsWaitingForImplicitDownloadToFinishCyclicCheck={0}", IsWaitingForImplicitDownloadToFinishCyclicCheck);
			var informOnUpdateKind = GetInformOnUpdateKind();
			Global.Log.InfoFormat("FinalizeCyclicCheckForUpdates: informOnUpdateKind={0}", informOnUpdateKind);
			if (LastCheckForUpdatesResult == CheckForUpdatesResult.Succeeded)
			{
				if ((informOnUpdateKind & InformOnUpdateKind.InformOnNewCritical) == InformOnUpdateKind.InformOnNewCritical)
				{
					UpdateManagerPersistent.LastInfoOnNewCriticalUpdates = _lastCyclicCheckStartTime;
				}
				if ((informOnUpdateKind & InformOnUpdateKind.InformOnAvailableCritical) == InformOnUpdateKind.InformOnAvailableCritical)
				{
					UpdateManagerPersistent.LastInfoOnAvailableCriticalUpdates = _lastCyclicCheckStartTime;
				}
				if ((informOnUpdateKind & InformOnUpdateKind.InformOnNewNormal) == InformOnUpdateKind.InformOnNewNormal)
				{
					UpdateManagerPersistent.LastInfoOnNewNormalUpdates = _lastCyclicCheckStartTime;
				}
				if (UpdateManagerPersistent.CheckForUpdatesFailedCounter > 0)
				{
					// if last checked trial succeeded, reset the failed count
					UpdateManagerPersistent.CheckForUpdatesFailedCounter = 0;
				}
			}
			else
			{
				// A check at a time when it must be done seems to have failed, try to repair
				// Increment counter by one once a day...

				if (informOnUpdateKind != InformOnUpdateKind.DoNotInform) // in the very beginning and after switching "sleep/none" in settings to "< n days"
				{
					// For example, failures at 09:00 on two consecutive days are exactly 24 hours
					// apart. That is not greater than the limit, so only the first one counts
					// until a later start time passes it.
					if (_lastCyclicCheckStartTime - UpdateManagerPersistent.CheckForUpdatesFailedLastIncreased > new TimeSpan(24, 0, 0))
					{
						UpdateManagerPersistent.CheckForUpdatesFailedCounter++;
						UpdateManagerPersistent.CheckForUpdatesFailedLastIncreased = _lastCyclicCheckStartTime;

						UpdateManagerPersistent.Save(); // we should not miss failure time here, save

						if (MustInformOnCheckForUpdatesFailed())
						{
							// inform
							if (InformOnCheckForUpdatesFailed != null)
							{
								InformOnCheckForUpdatesFailed(null, null);
								// The counter is reset only when a handler was attached and
								// received the event. Without a handler the counter keeps growing
								// and is checked again on the next counted failure.
								UpdateManagerPersistent.CheckForUpdatesFailedCounter = 0;
							}
						}
					}
				}
			}
			// This saves the LastInfo times and the counter reset that were set above. The failure
			// branch has already saved once, so the increment is not lost if a handler throws.
			UpdateManagerPersistent.Save();

			if (LastCheckForUpdatesResult == CheckForUpdatesResult.Succeeded && InformOnUpdate != null && informOnUpdateKind != InformOnUpdateKind.DoNotInform)
			{
				InformOnUpdate(null, new InformOnUpdateEventArgs(informOnUpdateKind));
			}
			IsWaitingForImplicitDownloadToFinishCyclicCheck = false;
		}

		/// <summary>
		/// True only when at least one inform period is positive and more than 5 failures have been
		/// counted, which means 6 or more.
		/// </summary>
		public static bool MustInformOnCheckForUpdatesFailed()
		{
			bool mustInform = false;
			// to avoid ui be always red because of missing cdn server:
			// inform about failed check for updates only if any of these timers is greater than zero
			// means there are enough reason to be concerned:
			if ((_notificationSettings.NewCriticalUpdatePeriod.TotalSeconds   > 0) ||
				(_notificationSettings.AvailableCriticalUpdatePeriod.TotalSeconds > 0) ||
				(_notificationSettings.NewNormalUpdatePeriod.TotalSeconds     > 0))
			{
				if (UpdateManagerPersistent.CheckForUpdatesFailedCounter > 5)
				{
					mustInform = true;
				}
			}
			return mustInform;
		}

		public static bool IsCyclicTimerActive
		{
			get { return CyclicCheckTimer.Enabled; }
		}

		public static double CycleTimeInSec
		{
			get { return CyclicCheckTimer.Interval / 1000; }
		}

		public static void ToggleCyclicTimer()
		{
			Global.Log.Info(CyclicCheckTimer.Enabled ? "Stopping cyclic timer ..." : "Re-Starting cyclic timer ...");
			CyclicCheckTimer.Enabled = !CyclicCheckTimer.Enabled;
		}

		public static ReadOnlyCollection<ISesuUpdate> AvailableUpdates { get; private set; }
		public static ReadOnlyCollection<ISesuUpdate> HiddenUpdates { get; private set; }

		/// <summary>
		/// Compares by Id, so every update sharing that Id is removed. AvailableUpdates must have
		/// been prepared first, or the iteration has no collection to read.
		/// </summary>
		public static void RemoveAvailableUpdate(ISesuUpdate updateToRemove)
		{
			if (updateToRemove == null)
			{
				throw new ArgumentNullException("updateToRemove");
			}

			var temp = new List<ISesuUpdate>();
			foreach (var update in AvailableUpdates)
			{
				if (update.Id != updateToRemove.Id)
				{
					temp.Add(update);
				}
			}
			AvailableUpdates = temp.AsReadOnly();
		}

		public static NotificationServer Server
		{
			get
			{
				return NotificationServer.PROD;
			}
		}

		/// <summary>
		/// AvailableUpdates must have been prepared first. It stays null until
		/// PrepareFetchedUpdatesForUse has run once.
		/// </summary>
		public static bool HasCriticalUpdates
		{
			get
			{
				var result = false;
				foreach (var aUpdate in AvailableUpdates)
				{
					if (aUpdate.Severity == SeverityType.Critical)
					{
						result = true;
						break;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Searches the collection for an update whose additional install
		/// instructions mark it as a forced update.
		/// </summary>
		/// <param name="collection">The collection to search within</param>
		/// <returns>the matching item, if any, while <c>null</c> otherwise</returns>
		public static ISesuUpdate GetForcedUpdateFromCollection(IEnumerable<ISesuUpdate> collection)
		{
			ISesuUpdate forcedUpdate = null;
			try
			{
				foreach (var update in collection)
				{
					// The comparison is exact, ordinal and case-sensitive. A null instruction
					// compares unequal and is never a match. Exceptions, including those from a
					// null collection, are logged and give a null result.
					if (string.Compare(update.AdditionalInstallInstructions, "#ForcedUpdate#", StringComparison.Ordinal) == 0)
					{
						forcedUpdate = update;
						break;
					}
				}
			}
			catch (Exception exception)
			{
				Global.Log.Error("exception caught in GetForcedUpdateFromCollection: " + exception);
			}
			return forcedUpdate;
		}

		public static ISesuMainWindow MainWindow
		{
			get { return _mainWindow; }
			set { _mainWindow = value; }
		}

		/// <summary>
		/// Maps neutral GUI cultures to specific ones, for example LCID 7 to 1031. Unlisted
		/// cultures, and a missing MainWindow, fall back to 1033.
		/// </summary>
		private static CultureInfo GetCultureInfoForFNC()
		{
			var cultureInfoForFNC = new CultureInfo(1033);
			if (MainWindow != null)
			{
				var preferredGuiCulture = MainWindow.GetPreferredGuiCulture();
				switch (preferredGuiCulture.LCID)
				{
					case 9:
						{
							cultureInfoForFNC = new CultureInfo(1033);
							break;
						}

					case 7:
						{
							cultureInfoForFNC = new CultureInfo(1031);
							break;
						}

					case 12:
						{
							cultureInfoForFNC = new CultureInfo(1036);
							break;
						}

					case 30724:
						{
							cultureInfoForFNC = new CultureInfo(2052);
							break;
						}

					case 16:
						{
							cultureInfoForFNC = new CultureInfo(1040);
							break;
						}

					case 10:
						{
							cultureInfoForFNC = new CultureInfo(1034);
							break;
						}

					case 22:
						{
							cultureInfoForFNC = new CultureInfo(1046);
							break;
						}

					case 17:
						{
							cultureInfoForFNC = new CultureInfo(1041);
							break;
						}
					//
					// KEEP THIS LIST the same AS "GetGuiCultureToInstall"
					// AND "sesuguipackage.cs"
					// AND "Utitles::CFTLanguageToFNC(string FWcountry)"
					// AND "FNC ::GetBestCandidateForGuiCulture"
					// EVEN IF THERE ARE REPEATED ITEMS.
				}
			}
			return cultureInfoForFNC;
		}
		public static event EventHandler<ProgressCheckForUpdatesEventArgs> ProgressCheckForUpdates;

		public static event EventHandler<StartOrStopCheckForUpdatesEventArgs> StartOrStopCheckForUpdates;

		public static CheckForUpdatesResult LastCheckForUpdatesResult { get; private set; }

		/// <summary>
		/// Gets the last successful check for updates end time from within the persistent updates manager.
		/// </summary>
		/// <value>The last successful check for updates end time.</value>
		public static DateTime LastSuccessfulCheckForUpdatesEndTime
		{
			get
			{
				return UpdateManagerPersistent.Instance.LastSuccessfulCheckForUpdatesEndTimePersistent;
			}
			private set
			{
				UpdateManagerPersistent.Instance.LastSuccessfulCheckForUpdatesEndTimePersistent = value;
				UpdateManagerPersistent.Save();
			}
		}

		/// <summary>
		/// This fixed past date makes the last success look very old to any reader of this value.
		/// The setter persists it immediately.
		/// </summary>
		public static void ResetLastSuccessfulCheckForUpdatesEndTime()
		{
			LastSuccessfulCheckForUpdatesEndTime = new DateTime(1957, 02, 23);
		}

		public static bool IsCheckForUpdatesOngoing
		{
			get { return _checkIsRunning; }
		}

		/// <summary>
		/// Start the check worker only if there are no other CheckForUpdates methods running.
		/// This is to avoid concurrent operations with FNC.
		/// </summary>
		public static bool StartNewCheckForUpdates()
		{
			var result = false;
			var lockTaken = false;
			try
			{
				Monitor.Enter(CheckIsRunningLock, ref lockTaken);
				if (!_checkIsRunning)
				{
					_checkIsRunning = true;

					if (StartOrStopCheckForUpdates != null)
					{
						Global.Log.Info("StartNewCheckForUpdates: sending start event StartOrStopCheckForUpdates, count InvocationList=" +
							StartOrStopCheckForUpdates.GetInvocationList().Length);
						StartOrStopCheckForUpdates(null, new StartOrStopCheckForUpdatesEventArgs(true, false, LastCheckForUpdatesResult));
					}

					Global.Log.Info("StartNewCheckForUpdates: starting CheckWorker ...");
					CheckWorker.RunWorkerAsync();
					result = true;

					UpdateManagerPersistent.LastCheckForUpdatesStartTime = DateTime.Now;
					UpdateManagerPersistent.Save();
				}
				else
				{
					Global.Log.Info("StartNewCheckForUpdates: IsCheckForUpdatesRunning was true");
				}
			}
			finally
			{
				if (lockTaken) Monitor.Exit(CheckIsRunningLock);
			}

			return result;
		}

		/// <summary>
		/// Runs on the CheckWorker thread. It clears LastFetchedUpdates and then refills it once
		/// per product. AvailableUpdates and HiddenUpdates are replaced only when the whole run
		/// succeeded and was not cancelled, so a failed or cancelled run leaves the previous lists
		/// as they were.
		/// </summary>
		private static void HandlerCheckWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			Global.Log.Info("HandlerCheckWorkerDoWork started");
			var filteredCheckedProducts = new List<ProductDescription>();
			// Products that are unmanaged or missing from the registry are filtered out before
			// countTotal is taken. Progress events therefore count only the products that are
			// actually queried.
			foreach (var productDescription in CheckedProducts)
			{
				if (UpdateManagerPersistent.IsProductVersionUnmanaged(productDescription))
				{
					Global.Log.InfoFormat("product {0} / version {1} is unmanaged.", productDescription.DisplayName, productDescription.Version);
					continue;
				}
				if (productDescription.VersionNotFoundInRegistry)
				{
					Global.Log.InfoFormat("product {0} / version {1} not found in the registry.", productDescription.DisplayName, productDescription.Version);
					continue;
				}

				filteredCheckedProducts.Add(productDescription);
			}

			try
			{
				var countItem = 0;
				var countTotal = filteredCheckedProducts.Count;
				LastFetchedUpdates.Clear();
				// The result is set to Succeeded before the loop. CheckForUpdates overwrites it
				// only for connection, server URL and unknown errors. Invalid product code and
				// version errors leave it at Succeeded, so one bad product does not fail the whole
				// check.
				LastCheckForUpdatesResult = CheckForUpdatesResult.Succeeded;
				Global.Log.Info("Notification server address is " + SesuConnect.GetServerUrl(Server));

				foreach (var productDescription in filteredCheckedProducts)
				{
					// The shared flag is sampled once per product. A cancel set during a
					// GetUpdates call therefore takes effect before the next product, not in the
					// middle of the current one.
					var cancelCheckForUpdates = _cancelCheckForUpdates;
					if (!cancelCheckForUpdates)
					{
						Global.Log.InfoFormat("Get Updates for product={0}, version={1}", productDescription.Code.ToString("B"),
							productDescription.Version);
						Global.Log.InfoFormat("Product's displayName is '{0}'", productDescription.DisplayName);
						// Set progress event:
						if (ProgressCheckForUpdates != null)
						{
							ProgressCheckForUpdates(null,
								new ProgressCheckForUpdatesEventArgs(countItem++, countTotal,
									productDescription.DisplayName,
									productDescription.Version));
						}

						cancelCheckForUpdates = CheckForUpdates(productDescription);
					}
					if (cancelCheckForUpdates)
					{
						break;
					}
				}
			}
			catch (Exception exception)
			{
				Global.Log.Error("Exception caught in HandlerCheckWorkerDoWork", exception);
				// This error text is matched literally and maps to a dedicated result. Every other
				// exception becomes UnexpectedError.
				if (exception.Message.Contains("[1,7E1,B,0[730000A2,0,400A2731][73000001,0,400A273D]]"))
				{
					LastCheckForUpdatesResult = CheckForUpdatesResult.NoSuchCollectionFncError;
				}
				else
				{
					LastCheckForUpdatesResult = CheckForUpdatesResult.UnexpectedError;
				}
				LastCheckForUpdatesError = "Exception caught while checking for Updates: " + exception.Message;
			}

			// The flag is read again here. A cancel that arrives after the last product still
			// keeps partial results out of the update history and the visible lists.
			if (LastCheckForUpdatesResult == CheckForUpdatesResult.Succeeded &&
				!_cancelCheckForUpdates)
			{
				// important: update persistent history before taking immediate action
				UpdateManagerPersistent.RefreshUpdateHistories(LastFetchedUpdates);

				PrepareFetchedUpdatesForUse();

				LastSuccessfulCheckForUpdatesEndTime = DateTime.Now;
			}

			// The flag is cleared so a cancel meant for this run cannot stop the next one.
			// CancelCheckForUpdatesAsap sets it only while a check is ongoing.
			_cancelCheckForUpdates = false;
			Global.Log.Info("HandlerCheckWorkerDoWork finished");
		}

		/// <summary>
		/// Check for updates of a single product
		/// </summary>
		/// <param name="description">the product to be checked</param>
		/// <returns><c>true</c> if check shall be canceled (e.g. due to internet connection lost), false otherwise.</returns>
		private static bool CheckForUpdates(ProductDescription description)
		{
			var internalCancel = false;
			Exception innerException = null;
			try
			{
				var cultureInfoForFNC = GetCultureInfoForFNC();
				Connect.SesuProxyDescription = RegistryUtilities.GetProxyDescription();
				var result = Connect.GetUpdates(description.Code, description.Version, Server, cultureInfoForFNC);

				var listOfAllUpdatesMessage = result.Count.ToString(CultureInfo.InvariantCulture) + " updates found:";
				Global.Log.Info(listOfAllUpdatesMessage);
				foreach (var item in result)
				{
					var sesuUpdate = "  Update Id=" + item.Id + ", Title=" + item.Title;
					Global.Log.Info(sesuUpdate);

					var temp = item as MultiPlatformUpdate;
					if (temp != null)
					{
						temp.ProductNameFromLuSettingsFile = description.DisplayName;
					}

					LastFetchedUpdates.Add(item);
				}
			}
			catch (InvalidProductCodeException ex)
			{
				Global.Log.Error("Invalid product code exception caught", ex);

				LastCheckForUpdatesError = "Invalid product code exception caught: " + ex.Message;
				innerException = ex.InnerException;
			}
			catch (InvalidProductVersionException ex)
			{
				Global.Log.Error("Invalid product version exception caught", ex);

				LastCheckForUpdatesError = "Invalid product version exception caught: " + ex.Message;
				innerException = ex.InnerException;
			}
			catch (NoConnectionException ex)
			{
				// SESUTECH-1803 - quit the product list iteration and get out of here
				Global.Log.Error("No connection exception caught", ex);
				LastCheckForUpdatesResult = CheckForUpdatesResult.NoConnection;
				LastCheckForUpdatesError = "No connection exception caught: " + ex.Message;
				innerException = ex.InnerException;
				internalCancel = true;
			}
			catch (WrongServerUrlException ex)
			{
				// SFWUP-3544 - quit the product list iteration and get out of here
				Global.Log.Error("Wrong server URL exception caught", ex);
				LastCheckForUpdatesResult = CheckForUpdatesResult.WrongServerUrl;
				LastCheckForUpdatesError = "Wrong server URL exception caught: " + ex.Message;
				innerException = ex.InnerException;
				internalCancel = true;
			}
			catch (UnknownSesuException ex)
			{
				// SFWUP-3544 - quit the product list iteration and get out of here
				Global.Log.Error("Unknown SESU exception caught", ex);
				LastCheckForUpdatesResult = CheckForUpdatesResult.UnexpectedError;
				LastCheckForUpdatesError = "Unknown SESU exception caught: " + ex.Message;
				innerException = ex.InnerException;
				internalCancel = true;
			}

			if (innerException != null)
			{
				// The inner message is appended on a new line, for example "No connection
				// exception caught: X\nY".
				LastCheckForUpdatesError = LastCheckForUpdatesError + "\n" + innerException.Message;
			}

			return internalCancel;
		}

		/// <summary>
		/// will ensure that updates running check will cancel as soon as possible
		/// 
		/// WARNING: this is for shutdowns only, and should probably be treated in
		/// a crossthreaded way...
		/// </summary>
		internal static void CancelCheckForUpdatesAsap()
		{
			_cancelCheckForUpdates = IsCheckForUpdatesOngoing;
		}

		/// <summary>
		/// Prepares the fetched updates for use.
		/// </summary>
		public static void PrepareFetchedUpdatesForUse()
		{
			// the updates are thus first sorted by AvailabilityDate:
			LastFetchedUpdates.Sort((x, y) => -x.AvailabilityDate.CompareTo(y.AvailabilityDate));

			var actualAvailableUpdates = new List<ISesuUpdate>();
			var actualHiddenUpdates    = new List<ISesuUpdate>();
			// first those of severity critical:
			foreach (var item in LastFetchedUpdates)
			{
				if (item.Severity == SeverityType.Critical)
				{
					if (UpdateManagerPersistent.IsHidden(item))
					{
						AddToListWithoutDuplicates(item, actualHiddenUpdates);
					}
					else
					{
						AddToListWithoutDuplicates(item, actualAvailableUpdates);
					}
				}
			}
			// then those of other severity levels:
			foreach (var item in LastFetchedUpdates)
			{
				if (item.Severity != SeverityType.Critical)
				{
					if (UpdateManagerPersistent.IsHidden(item))
					{
						AddToListWithoutDuplicates(item, actualHiddenUpdates);
					}
					else
					{
						AddToListWithoutDuplicates(item, actualAvailableUpdates);
					}
				}
			}

			AvailableUpdates = actualAvailableUpdates.AsReadOnly();

			// When a forced update is available, the hidden list is published empty. Its contents
			// are only dropped from what is published and remain in UpdateManagerPersistent.
			if (GetForcedUpdateFromCollection(AvailableUpdates) != null)
			{
				// at least one forced update found: we do not want to show any hidden updates in this case
				Global.Log.Info("Forced Update found -> do not provide any HiddenUpdates");
				HiddenUpdates = new ReadOnlyCollection<ISesuUpdate>(new List<ISesuUpdate>());
			}
			else
			{
				HiddenUpdates = actualHiddenUpdates.AsReadOnly();
			}

			Global.Log.Info("Content of AvailableUpdates after PrepareFetchedUpdatesForUse:");
			foreach (var update in AvailableUpdates)
			{
				LogUpdate(update);
			}
			Global.Log.Info("Content of HiddenUpdates after PrepareFetchedUpdatesForUse:");
			foreach (var update in HiddenUpdates)
			{
				LogUpdate(update);
			}
		}

		private static void LogUpdate(ISesuUpdate update)
		{
			Global.Log.InfoFormat("  Id={0}, Severity={1}, AvailabilityDate={2}", update.Id, update.Severity, update.AvailabilityDate);
			Global.Log.InfoFormat("    Title=" + update.Title);
			var updateHistory = UpdateManagerPersistent.GetUpdateHistory(update);
			if (updateHistory != null)
			{
				Global.Log.InfoFormat("    IsNew={0}, IsCancelledOrPausedByUser={1}, IsPaused={2}", updateHistory.IsNew, updateHistory.IsCancelledOrPausedByUser, updateHistory.IsPaused);
				Global.Log.InfoFormat("    LastSuccessfulDownloadPath={0}, BytesDownloaded={1}", updateHistory.LastSuccessfulDownloadPath, updateHistory.BytesDownloaded);
				Global.Log.InfoFormat("    NumImplicitDownloadErrors={0}, NumNotFetchedDuringChecks={1}", updateHistory.NumberImplicitDownloadErrors, updateHistory.NumberNotFetchedDuringChecks);
				Global.Log.InfoFormat("    FirstDetected={0}, DownloadProgress={1}", updateHistory.FirstDetected, updateHistory.DownloadProgress);
			}
		}

		private static void AddToListWithoutDuplicates(ISesuUpdate update, List<ISesuUpdate> list)
		{
			var doAdd = true;
			foreach (var item in list)
			{
				if (item.Id == update.Id)
				{
					doAdd = false;
					break;
				}
			}

			if (doAdd)
			{
				list.Add(update);
			}
		}

		/// <summary>
		/// Runs after DoWork has returned. _checkIsRunning is cleared under the same lock that
		/// StartNewCheckForUpdates uses, so a new check can start only after this point. The stop
		/// event is raised while the lock is held.
		/// </summary>
		private static void HandlerCheckWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			var lockTaken = false;
			try
			{
				Monitor.Enter(CheckIsRunningLock, ref lockTaken);
				_checkIsRunning = false;
				if (StartOrStopCheckForUpdates != null)
				{
					Global.Log.Info("HandlerCheckWorkerCompleted: sending stop event StartOrStopCheckForUpdates, count InvocationList=" +
						StartOrStopCheckForUpdates.GetInvocationList().Length);
					StartOrStopCheckForUpdates(null, new StartOrStopCheckForUpdatesEventArgs(false, true, LastCheckForUpdatesResult));
				}

				// check who had triggered the CheckWorker; only if this was the
				// cyclic check, we will do further actions in cycleTimer:
				if (_lastCheckForUpdatesStartedByUpdateManager)
				{
					_lastCheckForUpdatesStartedByUpdateManager = false;
					CyclicCheckWorkOnNewUpdates();
				}
			}

			finally
			{
				if (lockTaken) Monitor.Exit(CheckIsRunningLock);
			}
		}

		/// <summary>
		/// Returns a read-only view over the live list, not a copy. Changes made later by
		/// AddProductToBeChecked show through it. When no products have been set, an empty list is
		/// returned.
		/// </summary>
		public static ReadOnlyCollection<ProductDescription> CheckedProducts
		{
			get
			{
				var result = new List<ProductDescription>().AsReadOnly();
				var lockTheArray = false;
				try
				{
					Monitor.Enter(CheckedProductsReadWriteLock, ref lockTheArray);
					if (_checkedProducts != null)
					{
						result = _checkedProducts.AsReadOnly();
					}
				}
				finally
				{
					if (lockTheArray) Monitor.Exit(CheckedProductsReadWriteLock);
				}

				return result;
			}
		}

		public static int NumberOfCheckedProducts
		{
			get
			{
				var result = 0;
				if (CheckedProducts != null)
				{
					foreach (var product in CheckedProducts)
					{
						if (!product.IsInvalid && !product.VersionNotFoundInRegistry)
						{
							result++;
						}
					}
				}

				return result;
			}
		}

		public static string LastCheckForUpdatesError { get; private set; }

		public static event EventHandler ConfiguredProductsUpdated;

		/// <summary>
		/// Config files are read under their own lock, and the list is swapped under the products
		/// lock. The two locks are never held together. Any initialization failure propagates to
		/// the caller, which is the timer tick.
		/// </summary>
		public static void UseConfiguredProducts()
		{
			List<ProductDescription> localCheckedProducts;
			var lockTaken = false;
			try
			{
				Monitor.Enter(ReadConfigFilesLock, ref lockTaken);
				if (!(ConfigDirWatcher.IsInitialized))
				{
					ConfigDirWatcher.Initialize();
				}
				localCheckedProducts = ConfigFilesReader.GetConfiguredProducts();
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ReadConfigFilesLock);
				}
			}

			var locked1 = false;
			try
			{
				Monitor.Enter(CheckedProductsReadWriteLock, ref locked1);
				_checkedProducts = localCheckedProducts;
			}
			finally
			{
				if (locked1) Monitor.Exit(CheckedProductsReadWriteLock);
			}

			if (ConfiguredProductsUpdated != null)
			{
				ConfiguredProductsUpdated(null, EventArgs.Empty);
			}
		}

		public static void CleanProductsToBeChecked()
		{
			var lockTaken = false;
			try
			{
				Monitor.Enter(CheckedProductsReadWriteLock, ref lockTaken);
				_checkedProducts = new List<ProductDescription>();
			}
			finally
			{
				if (lockTaken) Monitor.Exit(CheckedProductsReadWriteLock);
			}
		}

		public static void AddProductToBeChecked(ProductDescription description)
		{
			if (description == null)
			{
				throw new ArgumentNullException("description", "description should not be null");
			}
			if (description.IsInvalid)
			{
				throw new ArgumentException("description is invalid", "description");
			}

			var doAdd = true;
			// The duplicate scan runs outside the lock, so two concurrent calls can both add the
			// same product. The match uses Code together with the Version compared
			// case-insensitively. _checkedProducts must be non-null at this point, or Add throws.
			if (CheckedProducts.Count > 0)
			{
				foreach (var product in CheckedProducts)
				{
					if (product.Code.Equals(description.Code) &&
						product.Version.Equals(description.Version, StringComparison.InvariantCultureIgnoreCase))
					{
						doAdd = false;
						break;
					}
				}
			}

			if (doAdd)
			{
				var lockTaken = false;
				try
				{
					Monitor.Enter(CheckedProductsReadWriteLock, ref lockTaken);
					_checkedProducts.Add(description);
				}
				finally
				{
					if (lockTaken) Monitor.Exit(CheckedProductsReadWriteLock);
				}
			}
		}

		public static event EventHandler<EndUpdateValidityCheckEventArgs> EndUpdateValidityCheck;

		/// <summary>
		/// RunWorkerAsync throws if a previous validity check is still busy.
		/// </summary>
		public static void StartUpdateValidityCheck(ISesuUpdate updateToCheck)
		{
			Global.Log.Info("StartUpdateValidityCheck: starting ValidityWorker ...");
			ValidityWorker.RunWorkerAsync(updateToCheck);
		}

		/// <summary>
		/// Reports true only if the update's product and version are still configured and the
		/// server still returns an update with the same Id. Any error while fetching gives false. A
		/// ProductCode that does not parse as a Guid throws inside the loop.
		/// </summary>
		private static void HandlerValidityDoWork(object sender, DoWorkEventArgs e)
		{
			var updateToCheck = e.Argument as ISesuUpdate;
			if (updateToCheck == null)
			{
				throw new ArgumentException("HandlerValidityDoWork: e.Argument is no SesuUpdate");
			}

			var configuredProducts = ConfigFilesReader.GetConfiguredProducts();
			var result = false;
			foreach (var product in configuredProducts)
			{
				if ((product.Code == new Guid(updateToCheck.ProductCode)) &&
					(product.Version == updateToCheck.ProductVersion))
				{
					result = true;
					break;
				}
			}
			Global.Log.Info("HandlerValidityDoWork after GetConfiguredProducts: found=" + result +
							"for Product/Version " + updateToCheck.ProductCode + "/" + updateToCheck.ProductVersion);

			if (result)
			{
				result = false;
				try
				{
					var cultureInfoForFNC = GetCultureInfoForFNC();
					Connect.SesuProxyDescription = RegistryUtilities.GetProxyDescription();
					var updates = Connect.GetUpdates(new Guid(updateToCheck.ProductCode), updateToCheck.ProductVersion, Server, cultureInfoForFNC);
					foreach (var update in updates)
					{
						if (update.Id == updateToCheck.Id)
						{
							result = true;
							break;
						}
					}
				}
				catch (Exception exception)
				{
					Global.Log.ErrorFormat("exception in GetUpdates for {0}, message was {1}", updateToCheck.ProductCode, exception.Message);
					result = false;
				}
			}
			Global.Log.Info("HandlerValidityDoWork end: found=" + result +
							" for Product/Version " + updateToCheck.ProductCode + "/" + updateToCheck.ProductVersion);

			if (EndUpdateValidityCheck != null)
			{
				EndUpdateValidityCheck(null, new EndUpdateValidityCheckEventArgs(result));
			}
		}
	}
}
