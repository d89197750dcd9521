/*
 * Holds the software-update manager's persisted state in one static instance and writes it to disk
 * as XML that is then gzip-compressed. Static properties and methods read and change the public
 * instance fields, because XmlSerializer writes only those fields. The per-update UpdateHistory
 * list is keyed by update Id, rebuilt from each fetch by RefreshUpdateHistories, and queried for
 * new, hidden, download and implicit-download state. Load replaces Instance from the compressed
 * file, and Save writes it back and raises SavePerformed. Some mutators call Save themselves;
 * others only change memory and stay unsaved until some later Save runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Security.AccessControl;
using System.Security.Principal;

using JaldeMex.SesuBrick;
using log4net;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Singleton whose public instance fields are the serialized form, while the static members
    /// give class-level access to Instance.
    /// </summary>
    public class UpdateManagerPersistent
    {
        /// <summary>
        /// One entry per update Id. Entries are added and removed by RefreshUpdateHistories, and
        /// every lookup here matches on Id.
        /// </summary>
        public List<UpdateHistory> UpdateHistoriesPersistent = new List<UpdateHistory>();
        /// <summary>
        /// Product code and version pairs that are kept without duplicates under the matching rule
        /// of IsProductVersionUnmanaged.
        /// </summary>
        public List<ProductDescription> UnmanagedProductVersions = new List<ProductDescription>();
        /// <summary>
        /// DateTime.MinValue until something sets it; nothing in this class changes it after
        /// construction.
        /// </summary>
        public DateTime LastUploadInternetConnectionStatistic = DateTime.MinValue;

        /// <summary>
        /// Replaced wholesale by Load, so callers should not cache this reference across a Load.
        /// </summary>
        internal static UpdateManagerPersistent Instance = new UpdateManagerPersistent();

        public const string CompressedFileName = "UpdateManagerData";
        public const string DecompressedFileName = "UpdateManagerData.xml";
        /// <summary>
        /// Returns the largest DownloadSize, in the same units as ISesuUpdate.DownloadSize, that
        /// may be downloaded implicitly.
        /// </summary>
        public delegate long GetMaxSize();
        /// <summary>
        /// When left null, IsAllowedForImplicitDownload applies no size limit.
        /// </summary>
        public static GetMaxSize GetMaxImplicitDownloadSizeCallback = null;
        /// <summary>
        /// Raised at the end of every Save, even one whose write failed, with a null sender and
        /// null event args.
        /// </summary>
        public static event EventHandler SavePerformed;
        /// <summary>
        /// A history is removed once its consecutive not-fetched count goes above this value, which
        /// is after 21 straight misses with the default of 20.
        /// </summary>
        static int _maxNumberNotFetchedDuringChecks = 20;

        /// <summary>
        /// Held in static fields and overwritten on every compress or decompress call.
        /// </summary>
        static GZipStream _compressingStream;
        static GZipStream _decompressingStream;
        /// <summary>
        /// When false, Save leaves the plain XML file in place and Load skips decompression.
        /// </summary>
        private static readonly bool UseCompression = true;

        /// <summary>
        /// Private so the class is only built through Instance or deserialization. Building any
        /// instance resets the static implicit-download limits below, which also undoes
        /// ReduceImplicitDownloadErrorLevelsForUnitTestsOnly.
        /// </summary>
        private UpdateManagerPersistent()
        {
            ImplicitDownloadErrorLevel1 = 20;
            ImplicitDownloadErrorLevel2 = 40;
            // Seven days must pass after level 1 is reached before implicit downloads are allowed
            // again.
            ImplicitDownloadDelayBetweenErrorLevels = new TimeSpan(7, 0, 0, 0);
        }

        //##############################################################################################

        #region LastInfoOn...Updates

        public DateTime LastInfoOnNewCriticalUpdatesPersistent;
        /// <summary>
        /// These three public fields are the serialized storage behind the static LastInfoOn
        /// properties below.
        /// </summary>
        public DateTime LastInfoOnAvailableCriticalUpdatesPersistent;
        public DateTime LastInfoOnNewNormalUpdatesPersistent;

        public static DateTime LastInfoOnNewCriticalUpdates
        {
            get { return Instance.LastInfoOnNewCriticalUpdatesPersistent; }
            set { Instance.LastInfoOnNewCriticalUpdatesPersistent = value; }
        }

        public static DateTime LastInfoOnAvailableCriticalUpdates
        {
            get { return Instance.LastInfoOnAvailableCriticalUpdatesPersistent; }
            set { Instance.LastInfoOnAvailableCriticalUpdatesPersistent = value; }
        }

        public static DateTime LastInfoOnNewNormalUpdates
        {
            get { return Instance.LastInfoOnNewNormalUpdatesPersistent; }
            set { Instance.LastInfoOnNewNormalUpdatesPersistent = value; }
        }

        public static void SetLastInfosToNowAndSave()
        {
            // Reads the clock once, so all three timestamps are exactly equal.
            DateTime now = DateTime.Now;
            LastInfoOnNewNormalUpdates = now;
            LastInfoOnAvailableCriticalUpdates = now;
            LastInfoOnNewCriticalUpdates = now;
            Save();
        }

        public static void ResetLastInfoTimesAndSave()
        {
            // DateTime.MinValue stands for "never informed" in all three fields.
            var minValue = DateTime.MinValue;
            LastInfoOnNewNormalUpdates = minValue;
            LastInfoOnAvailableCriticalUpdates = minValue;
            LastInfoOnNewCriticalUpdates = minValue;
            Save();
        }

        #endregion

        //##############################################################################################

        #region LastSuccessfulCheckForUpdatesEndTime

        public DateTime LastCheckForUpdatesStartTimePersistent;
        /// <summary>
        /// Storage for the check-for-updates timing and failure counter; the static wrappers below
        /// only pass values through and do not save.
        /// </summary>
        public DateTime LastSuccessfulCheckForUpdatesEndTimePersistent;
        public int CheckForUpdatesFailedCounterPersistent;
        public DateTime CheckForUpdatesFailedLastIncreasedPersistent;

        public static DateTime LastCheckForUpdatesStartTime
        {
            get { return Instance.LastCheckForUpdatesStartTimePersistent; }
            set { Instance.LastCheckForUpdatesStartTimePersistent = value; }
        }

        public static DateTime LastSuccessfulCheckForUpdatesEndTime
        {
            get { return Instance.LastSuccessfulCheckForUpdatesEndTimePersistent; }
            set { Instance.LastSuccessfulCheckForUpdatesEndTimePersistent = value; }
        }

        public static int CheckForUpdatesFailedCounter
        {
            get { return Instance.CheckForUpdatesFailedCounterPersistent; }
            set { Instance.CheckForUpdatesFailedCounterPersistent = value; }
        }

        public static DateTime CheckForUpdatesFailedLastIncreased
        {
            get { return Instance.CheckForUpdatesFailedLastIncreasedPersistent; }
            set { Instance.CheckForUpdatesFailedLastIncreasedPersistent = value; }

        }

        /// <summary>
        /// Serialized counters that no code in this class updates.
        /// </summary>
        public int NumCyclicChecksTotal;
        public int NumCyclicChecksFailed;

        #endregion

        //##############################################################################################

        #region UpdateHistory functions

        public static bool IsNew(ISesuUpdate update)
        {
            // An update with no history entry is treated as not new, and an error is logged.
            bool result = false;
            if (update == null)
            { throw new ArgumentNullException("update"); }

            var lret = Instance.UpdateHistoriesPersistent.Find(
                u => (u.Id == update.Id));
            if (lret != null)
            {
                result = lret.IsNew;
            }
            else
            {
                Global.Log.Error("IsNew: history not found for update " + update.Title );
            }
            return result;
        }

        public static void SetToAlreadySeen(ISesuUpdate update)
        {
            if (update == null)
            { throw new ArgumentNullException("update"); }

            // Save only runs when IsNew really flips from true to false, so repeated calls cost no
            // disk write.
            bool changed = false;

            var lret = Instance.UpdateHistoriesPersistent.Find(
                u => (u.Id == update.Id));
            if (lret != null)
            {
                if (lret.IsNew)
                {
                    changed = true;
                }

                lret.IsNew = false;
            }
            else
            {
                Global.Log.Error("SetToAlreadySeen: history not found for update " + update.Title);
            }
            if (changed)
            { Save(); }
        }

        public static void SetAllUpdatesToAlreadySeen()
        {
            Global.Log.Info("SetAllUpdatesToAlreadySeen: UpdateHistoriesPersistent.Count=" + Instance.UpdateHistoriesPersistent.Count);

            // Affects only existing histories. Updates added by a later RefreshUpdateHistories
            // start as new again.
            foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
            {
                uh.IsNew = false;
            }
            Save();
        }

        public static void SetAllUpdatesToNew()
        {
            foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
            {
                uh.IsNew = true;
            }
            Save();
        }

        public static bool IsHidden(ISesuUpdate update)
        {
            // A missing history counts as not hidden.
            bool result = false;
            if (update == null)
            { throw new ArgumentNullException("update"); }

            var lret = Instance.UpdateHistoriesPersistent.Find(
                u => (u.Id == update.Id));
            if (lret != null)
            {
                result = lret.IsHidden;
            }
            else
            {
                Global.Log.Error("IsHidden: history not found for update " + update.Title);
            }
            return result;
        }

        public static void SetHiddenState(ISesuUpdate update, bool newState)
        {
            if (update == null)
            { throw new ArgumentNullException("update"); }

            bool changed = false;

            var lret = Instance.UpdateHistoriesPersistent.Find(
                u => (u.Id == update.Id));
            if (lret != null)
            {
                // Writes to disk only when the hidden state actually changes.
                if (newState != lret.IsHidden)
                {
                    changed = true;
                }
                lret.IsHidden = newState;
            }
            else
            {
                Global.Log.Error("SetHiddenState: history not found for update " + update.Title);
            }

            if (changed)
            { Save(); }
        }

        public static void UnHideAllUpdates()
        {
            Global.Log.Info("UnHideAllUpdates: UpdateHistoriesPersistent.Count=" + Instance.UpdateHistoriesPersistent.Count);

            foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
            {
                uh.IsHidden = false;
            }
            Save();
        }

        /// <summary>
        /// Returns the Id of each hidden history as a string; the list is empty when nothing is
        /// hidden or the history list is empty.
        /// </summary>
        internal static List<string> GetHiddenUpdateIds()
        {
            Global.Log.Info("GetHiddenUpdateIds: UpdateHistoriesPersistent.Count=" + Instance.UpdateHistoriesPersistent.Count);

            List<string> result = new List<string>();
            foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
            {
                if (uh.IsHidden)
                {
                    result.Add(uh.Id.ToString());
                }
            }

            Global.Log.Info("GetHiddenUpdateIds: hidden count: " + result.Count + ", histories count: " + Instance.UpdateHistoriesPersistent.Count);
            return result;
        }

        /// <summary>
        /// returns the downloaded execution file's directory+filename of the given ISesuUpdate or an empty string if not downloaded
        /// </summary>
        /// <param name="update"></param>
        /// <returns>file path or empty string</returns>
        public static string GetLastSuccessfulDownloadPath(ISesuUpdate update)
        {
            // An empty string is returned both when no history exists and when the stored path is
            // empty. The stored path itself may also be null.
            string result = string.Empty;
            if (update == null)
            { throw new ArgumentNullException("update"); }

            UpdateHistory lret = Instance.UpdateHistoriesPersistent.Find(
                u => (u.Id == update.Id));
            if (lret != null)
            {
                result = lret.LastSuccessfulDownloadPath;
            }
            else
            {
                Global.Log.Error("GetLastSuccessfulDownloadPath: history not found for update " + update.Title);
            }
            return result;
        }

        public static bool IsFullyDownloaded(ISesuUpdate update)
        {
            // True only when no download is in progress and a non-empty download path is recorded.
            // The file's existence on disk is not checked.
            bool result = (!update.IsDownloadBusy && !String.IsNullOrEmpty(UpdateManagerPersistent.GetLastSuccessfulDownloadPath(update)));
            return result;
        }

        /// <summary>
        /// Error-count thresholds for implicit downloads. Private setters keep them changeable only
        /// by the constructor and the unit-test helper.
        /// </summary>
        internal static int ImplicitDownloadErrorLevel1 { get; private set; }
        internal static int ImplicitDownloadErrorLevel2 { get; private set; }
        internal static TimeSpan ImplicitDownloadDelayBetweenErrorLevels { get; private set; }

        /// <summary>
        /// Lowers the thresholds to 2 and 4 errors and the delay to 60 seconds. Constructing a new
        /// instance, for example during Load, restores the defaults.
        /// </summary>
        public static void ReduceImplicitDownloadErrorLevelsForUnitTestsOnly()
        {
            // for unit test only:
            ImplicitDownloadErrorLevel1 = 2;
            ImplicitDownloadErrorLevel2 = 4;
            ImplicitDownloadDelayBetweenErrorLevels = new TimeSpan(0, 0, 60);
        }

        public static bool IsAllowedForImplicitDownload(ISesuUpdate update)
        {
            bool result = false;
            if (update == null)
            { throw new ArgumentNullException("update"); }

            var lret = Instance.UpdateHistoriesPersistent.Find(u => (u.Id == update.Id));
            if (lret != null)
            {
                bool notPausedOrCanceled = !lret.IsCancelledOrPausedByUser;
                // Errors must be below level 2 in every case. Between the levels, the delay must
                // have passed since level 1 was reached. With defaults 20, 40 and 7 days: 19
                // errors are allowed; 25 errors with level 1 reached 3 days ago are refused, but
                // allowed after 8 days; 40 or more are always refused.
                bool notTooManyErrors = lret.NumberImplicitDownloadErrors < ImplicitDownloadErrorLevel2 &&
                                        (lret.NumberImplicitDownloadErrors < ImplicitDownloadErrorLevel1 || (DateTime.Now - lret.ImplicitDownloadErrorLevel1LastReached >= ImplicitDownloadDelayBetweenErrorLevels));
                result = notPausedOrCanceled && notTooManyErrors;

                if (!result)
                {
                    Global.Log.InfoFormat("IsAllowedForImplicitDownload: false for update ID={0}, paused={1}, cancelledOrPausedByUser={2}, numErrors={3}, l1LastReached={4}",
                        update.Id.ToString(), // mono dev build 31.07.13, due to mono gmcs=2.10.9?? vs=2.10.8.1??
                        lret.IsPaused, lret.IsCancelledOrPausedByUser, lret.NumberImplicitDownloadErrors, lret.ImplicitDownloadErrorLevel1LastReached);
                }
            }
            else
            {
                // With no history the result stays false, so an unknown update is never implicitly
                // downloaded.
                Global.Log.Error("IsAllowedForImplicitDownload: history not found for update " + update.Title);
            }
            // Updates of type UpdateType.Update are always refused, whatever their history says.
            if (update.UpdateType == UpdateType.Update)
            {
                Global.Log.Info("IsAllowedForImplicitDownload: not for Web Update with Title=" + update.Title);
                result = false;
            }
            // then not allowed if update.DownloadSize exceeds the maximum given by the callback
            if (result && GetMaxImplicitDownloadSizeCallback != null)
            {
                // The callback is called here and again when logging, so it may be evaluated
                // twice.
                if (update.DownloadSize > GetMaxImplicitDownloadSizeCallback())
                {
                    Global.Log.Info("IsAllowedForImplicitDownload: size too big for Update with Title=" + update.Title);
                    Global.Log.Info("IsAllowedForImplicitDownload: size is " + update.DownloadSize + ", max allowed is " + GetMaxImplicitDownloadSizeCallback());
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Does not save. The caller must call Save to persist the new count.
        /// </summary>
        public static void IncreaseImplicitDownloadErrors(ISesuUpdate update, out bool level1Reached, out bool level2Reached)
        {
            if (update == null)
            { throw new ArgumentNullException("update"); }

            // Both flags start false, so an unknown update reports neither level reached.
            level1Reached = level2Reached = false;

            UpdateHistory lret = Instance.UpdateHistoriesPersistent.Find(u => (u.Id == update.Id));
            if (lret != null)
            {
                lret.NumberImplicitDownloadErrors++;
                Global.Log.InfoFormat("IncreaseImplicitDownloadErrors: numErrors={0} for update ID={1}",
                    lret.NumberImplicitDownloadErrors, update.Id.ToString()); // mono dev build 31.07.13, due to mono gmcs=2.10.9?? vs=2.10.8.1??
                // Equality tests mean each flag is true only on the single increment that hits the
                // level exactly. With the default of 20, the count going from 19 to 20 sets
                // level1Reached and stamps the time, while 21 and later leave both flags and the
                // timestamp unchanged.
                if (lret.NumberImplicitDownloadErrors == ImplicitDownloadErrorLevel1)
                {
                    lret.ImplicitDownloadErrorLevel1LastReached = DateTime.Now;
                    level1Reached = true;
                }
                if (lret.NumberImplicitDownloadErrors == ImplicitDownloadErrorLevel2)
                {
                    level2Reached = true;
                }
            }
            else
            {
                Global.Log.Error("IncreaseImplicitDownloadErrors: history not found for update " + update.Title);
            }

        }

        /// <summary>
        /// Returns null when no history has the update's Id. Callers that change the returned entry
        /// change the live list.
        /// </summary>
        public static UpdateHistory GetUpdateHistory(ISesuUpdate update)
        {
            if (update == null)
            { throw new ArgumentNullException("update"); }

            var lret = Instance.UpdateHistoriesPersistent.Find(u => (u.Id == update.Id));

            return lret;
        }

        /// <summary>
        /// Overwrites all four download fields in memory only, and an empty or null successPath
        /// marks the update as not downloaded.
        /// </summary>
        public static void SetDownloadProgress(ISesuUpdate update, string successPath, int downloadProgress, long bytesDownloaded, bool isPaused)
        {
            if (update == null)
            { throw new ArgumentNullException("update"); }

            var lret = Instance.UpdateHistoriesPersistent.Find(u => (u.Id == update.Id));
            if (lret != null)
            {
                lret.LastSuccessfulDownloadPath = successPath;
                lret.DownloadProgress = downloadProgress;
                lret.BytesDownloaded = bytesDownloaded;
                lret.IsPaused = isPaused;
            }
            else
            {
                Global.Log.Error("SetDownloadProgress: history not found for update " + update.Title);
            }
        }

        /// <summary>
        /// The flag set here makes IsAllowedForImplicitDownload return false until it is cleared
        /// again or ResetAllImplicitDownloadErrors runs.
        /// </summary>
        public static void MarkDownloadAsCancelledOrPausedByUser(ISesuUpdate update)
        {
            ModifyCancelledOrPausedByUser(update, true);
        }

        public static void ClearDownloadAsCancelledOrPausedByUser(ISesuUpdate update)
        {
            ModifyCancelledOrPausedByUser(update, false);
        }

        /// <summary>
        /// Shared body of the mark and clear methods. It does not save.
        /// </summary>
        private static void ModifyCancelledOrPausedByUser(ISesuUpdate update, bool value)
        {
            if (update == null)
            { throw new ArgumentNullException("update"); }

            var lret = Instance.UpdateHistoriesPersistent.Find(u => (u.Id == update.Id));
            if (lret != null)
            {
                lret.IsCancelledOrPausedByUser = value;
            }
            else
            {
                Global.Log.Error("ModifyCancelledOrPausedByUser: history not found for update " + update.Title);
            }
        }

        public static void SetLastSuccessfulDownloadPath(ISesuUpdate update, string path)
        {
            if (update == null)
            { throw new ArgumentNullException("update"); }

            var lret = Instance.UpdateHistoriesPersistent.Find(u => (u.Id == update.Id));
            if (lret != null)
            {
                lret.LastSuccessfulDownloadPath = path;
            }
            else
            {
                Global.Log.Error("SetLastSuccessfulDownloadPath: history not found for update " + update.Title);
            }
        }

        /// <summary>
        /// In memory only. The next RefreshUpdateHistories re-adds every fetched update as new.
        /// </summary>
        public static void ClearUpdateHistories()
        {
            Global.Log.Info("ClearUpdateHistories: number Histories was " + Instance.UpdateHistoriesPersistent.Count);

            Instance.UpdateHistoriesPersistent.Clear();
        }

        /// <summary>
        /// Lets the files stay on disk while IsFullyDownloaded reports false for every update.
        /// </summary>
        public static void ClearLastSuccessfulDownloadPaths()
        {
            foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
            {
                uh.LastSuccessfulDownloadPath = string.Empty;
            }
        }

        /// <summary>
        /// Also clears the user's cancel or pause mark, so every known update becomes eligible for
        /// implicit download again, subject to type and size.
        /// </summary>
        public static void ResetAllImplicitDownloadErrors()
        {
            foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
            {
                uh.NumberImplicitDownloadErrors = 0;
                uh.IsCancelledOrPausedByUser = false;
            }
        }

        public static void DeleteDownloadedFiles()
        {
            // Declared outside the try so the catch can log the path that failed.
            string targetPath = string.Empty;
            try
            {
                foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
                {
                    targetPath = uh.LastSuccessfulDownloadPath;
                    if (!String.IsNullOrEmpty(targetPath))
                    {
                        // The path is cleared before the delete, so an update counts as not
                        // downloaded even if File.Delete then throws. An exception ends the loop,
                        // leaving later entries and files untouched. Nothing is saved here.
                        uh.LastSuccessfulDownloadPath = string.Empty; // mark as deleted
                        if (File.Exists(targetPath))
                        {
                            File.Delete(targetPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.Log.Error("exception when deleting " + targetPath, ex);
            }
        }
        #endregion

        //##############################################################################################

        #region UnmanagedProductVersions

        public static void AddUnmanagedProductVersion(ProductDescription productDescription)
        {
            if (productDescription == null)
            {
                throw new ArgumentNullException("productDescription");
            }

            // Skips the add when an entry with the same Code and a case-insensitively equal
            // Version already exists.
            if (!UpdateManagerPersistent.IsProductVersionUnmanaged(productDescription))
            {
                Instance.UnmanagedProductVersions.Add(productDescription);
            }
        }

        public static bool RemoveUnmanagedProductVersion(ProductDescription productDescription)
        {
            if (productDescription == null)
            {
                throw new ArgumentNullException("productDescription");
            }

            ProductDescription pd = null;
            foreach (var varPd in Instance.UnmanagedProductVersions)
            {
                // A match needs Code equality and an invariant-culture, case-insensitive Version
                // equality, for example "1.2A" matches "1.2a". Only the first match is removed.
                if (
                    varPd.Code == productDescription.Code
                    && varPd.Version.Equals(productDescription.Version, StringComparison.InvariantCultureIgnoreCase)
                    )
                {
                    pd = varPd;
                    break;
                }
            }

            if (pd != null)
            {
                Instance.UnmanagedProductVersions.Remove(pd);
            }

            // True when an entry was found and removed.
            return (pd != null);
        }

        /// <summary>
        /// Uses the same matching rule as RemoveUnmanagedProductVersion.
        /// </summary>
        public static bool IsProductVersionUnmanaged(ProductDescription productDescription)
        {
            if (productDescription == null)
            {
                throw new ArgumentNullException("productDescription");
            }

            ProductDescription pd = null;
            foreach (var varPd in Instance.UnmanagedProductVersions)
            {
                if (
                    varPd.Code == productDescription.Code
                    && varPd.Version.Equals(productDescription.Version, StringComparison.InvariantCultureIgnoreCase)
                    )
                {
                    pd = varPd;
                    break;
                }
            }

            return (pd != null);
        }

        #endregion

        // removes any Update automatically if it has not been fetched for that number of retries
        public static int MaxNumberNotFetchedDuringChecks
        {
            get
            {
                return _maxNumberNotFetchedDuringChecks;
            }

            set
            {
                _maxNumberNotFetchedDuringChecks = value;
            }
        }
        
        #region Load/Save

        /// <summary>
        /// All data files live in this directory, which Save creates if it is missing.
        /// </summary>
        public static string XmlFileDirectory
        {
            get { return Constants.SesuLocalAppDataDirectory; }
        }

        /// <summary>
        /// Any exception is logged and swallowed, and Instance keeps its earlier value. When no
        /// data file exists, Instance is also left as it was.
        /// </summary>
        public static void Load()
        {
            string sourcePath = Path.Combine(XmlFileDirectory, CompressedFileName);
            string targetPath = Path.Combine(XmlFileDirectory, DecompressedFileName);
            try
            {                
                // The compressed file is expanded to the XML path first. The XML is then read from
                // there, so a plain XML file left in place is also loaded when no compressed file
                // exists.
                if (UseCompression && File.Exists(sourcePath))
                {
                    DecompressFile(sourcePath, targetPath);
                }

                if (File.Exists(targetPath))
                {
                    FileStream fileStrm = new FileStream(
                        targetPath, FileMode.Open);
                    XmlSerializer ser = new XmlSerializer(
                        typeof(UpdateManagerPersistent));
                    // Replaces the whole singleton, so any reference taken from Instance before
                    // this point now points to the old object.
                    Instance = (UpdateManagerPersistent)ser.Deserialize(fileStrm);
                    fileStrm.Close();

                    // Only the compressed file is meant to stay on disk, so the temporary XML is
                    // removed after reading.
                    File.Delete(targetPath);
                }
                else
                {
                    Global.Log.InfoFormat("Load in UpdateManagerPersistent: decompressed file not found, path="+targetPath);
                }

                Global.Log.Info("Load in UpdateManagerPersistent: num histories=" + Instance.UpdateHistoriesPersistent.Count);
            }
            catch (Exception e)
            {
                Global.Log.Error("Exception in Load", e);
            }

        }

        /// <summary>
        /// Serializes Instance to the XML path, compresses it into the data file, then removes the
        /// XML. Any exception is logged and swallowed, so a caller cannot tell whether the write
        /// succeeded.
        /// </summary>
        public static void Save()
        {
            string sourcePath = Path.Combine(XmlFileDirectory, CompressedFileName);
            string targetPath = Path.Combine(XmlFileDirectory, DecompressedFileName);
            
                     
            try
            {
                if (!Directory.Exists(XmlFileDirectory))
                {
                    Directory.CreateDirectory(XmlFileDirectory);
                }

                // FileMode.Create truncates any XML left over from an earlier run.
                FileStream fileStrm = new FileStream(
                    targetPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

                XmlSerializer ser = new XmlSerializer(
                    typeof(UpdateManagerPersistent));
                ser.Serialize(fileStrm, Instance);
                fileStrm.Close();

				if (UseCompression)
				{
					CompressFile(targetPath, sourcePath);

					File.Delete(targetPath);
				}

            }
            catch (Exception e)
            {
                Global.Log.Error("Exception in Save", e);
            }

            // Listeners are notified after both successful and failed saves.
            if (SavePerformed != null)
                SavePerformed(null, null);
        }
        #endregion

        // uses lastFetchedUpdates, inserts or removes UpdateHistory items;
        // initializes lastFetchedUpdates with Update.Id and UpdateHistory.IsNew if not found
        public static void RefreshUpdateHistories(List<ISesuUpdate> lastFetchedUpdates)
        {
            // Relies on histories and fetched updates sharing the same Id. The list passed in must
            // not be null.
            Global.Log.Info("RefreshUpdateHistories: number Histories on start = " + Instance.UpdateHistoriesPersistent.Count);

            // remove update histories / updates which never will come back:
            List<UpdateHistory> removeList = new List<UpdateHistory>();
            // Each history's not-fetched counter is reset to 0 when it appears in the fetch and
            // incremented otherwise. With the default limit of 20, the 21st consecutive miss puts
            // it on the removal list.
            foreach (UpdateHistory uh in Instance.UpdateHistoriesPersistent)
            {
                // update number of not fetched:
                UpdateHistory uhhlp = uh;
                if (lastFetchedUpdates.Exists(item => item.Id == uhhlp.Id))
                {
                    uh.NumberNotFetchedDuringChecks = 0;
                }
                else
                {
                    uh.NumberNotFetchedDuringChecks++;
                    if (uh.NumberNotFetchedDuringChecks > UpdateManagerPersistent.MaxNumberNotFetchedDuringChecks)
                    {
                        removeList.Add(uh);
                    }
                }
            }
            // Removal happens in a second loop because removing from a List while enumerating it
            // with foreach throws.
            foreach (UpdateHistory uh in removeList)
            {
                Instance.UpdateHistoriesPersistent.Remove(uh);
                Global.Log.Info("RefreshUpdateHistories: deleted update " + uh.Id);
            }

            // create new update histories:
            foreach (ISesuUpdate update in lastFetchedUpdates)
            {
                // find history with same Guid as update:
                ISesuUpdate updatehlp = update;
                if (!Instance.UpdateHistoriesPersistent.Exists(item => item.Id == updatehlp.Id))
                {
                    UpdateHistory uh = new UpdateHistory();
                    uh.Id = update.Id;
                    uh.IsNew = true;
                    uh.FirstDetected = DateTime.Now;

                    Instance.UpdateHistoriesPersistent.Add(uh);
                    Global.Log.Info("RefreshUpdateHistories: added update " + update.Id);
                }
            }

            // Removals and additions are persisted immediately, unlike most single-field changes.
            Save();
        }

        #region compression/decompression

        /// <summary>
        /// Copies in 2048-byte blocks through gzip. The destination is then made readable by
        /// everyone and hidden.
        /// </summary>
        private static void CompressFile(string sourcePath, string destinationPath)
        {
            FileStream sourceFile = File.OpenRead(sourcePath);
            // ReadOnly and Hidden are cleared first because File.Create fails with an access error
            // on a Windows file that has either attribute set.
            if (File.Exists(destinationPath))
                File.SetAttributes(destinationPath, File.GetAttributes(destinationPath) & ~(FileAttributes.ReadOnly | FileAttributes.Hidden));
            FileStream destinationFile = File.Create(destinationPath);
            _compressingStream = new GZipStream(destinationFile, CompressionMode.Compress);
            byte[] buffer = new byte[2048];
            int nRead;
            while ((nRead = sourceFile.Read(buffer, 0, buffer.Length)) != 0)
            {
                _compressingStream.Write(buffer, 0, nRead);
            }
            _compressingStream.Close();
            sourceFile.Close();

            // allow read access for all users
            FileSecurity sec = File.GetAccessControl(destinationPath);
            // WorldSid is the Everyone group, and the added rule grants it read access.
            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            sec.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.Read, AccessControlType.Allow));
            File.SetAccessControl(destinationPath, sec);

            // workaround for hiding the file from customer
            File.SetAttributes(destinationPath, File.GetAttributes(destinationPath) | FileAttributes.Hidden);
        }

        /// <summary>
        /// Copies the decompressed stream one byte at a time into a newly created or truncated
        /// file.
        /// </summary>
        private static void DecompressFile(string sourcePath, string destinationPath)
        {
            FileStream sourceFile = File.OpenRead(sourcePath);
            FileStream destinationFile = File.Create(destinationPath);
            _decompressingStream = new GZipStream(sourceFile, CompressionMode.Decompress);
            int val;
            while ((val = _decompressingStream.ReadByte()) != -1)
            {
                destinationFile.WriteByte((byte)val);
            }
            _decompressingStream.Close();
            destinationFile.Close();
        }

        #endregion compression/decompression
    }

    /// <summary>
    /// Result codes for a check for updates. Undefined is -1 and Succeeded is 0.
    /// </summary>
    public enum CheckForUpdatesResult
    {
        Undefined = -1,
        Succeeded = 0,
        NoConnection = 1,
        WrongServerUrl = 2,

        // Need to restart / Lost connection / Server not available
        // because in this case the caller should try again after a
        // certain time to prevent network congestions
        UnexpectedError = 3,
        NoSuchCollectionFncError = 4,
    }

    /// <summary>
    /// Flag values combine bit by bit. For example, InformOnNewCritical | InformOnNewNormal is 5,
    /// and DoNotInform (0) means no bit is set.
    /// </summary>
    [FlagsAttribute()]
    public enum InformOnUpdateKind
    {
        DoNotInform = 0,
        InformOnNewCritical = 1,
        InformOnAvailableCritical = 2,
        InformOnNewNormal = 4
    }
}
