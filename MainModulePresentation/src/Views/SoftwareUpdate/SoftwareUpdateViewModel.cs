/*
 * Builds the software update window's state during construction. It downloads an update manifest
 * and a published hash from a product-specific URL and rejects the manifest when its SHA-256 does
 * not match. It then keeps versions that fit the running application version, the Active status
 * and the user's customer profiles, and wraps each in a SoftwareUpdateParameterClass. After the
 * constructor exactly one of ListIsFilled, ListIsEmpty, ErrorOccured and ConnectionErrorOccured is
 * true, naming the outcome for the view. Each entry's DownloadStateEvent is subscribed, so
 * ProgressBarEnable follows any download started from the list.
 */
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using JaldeMex.XXSoftware.BusinessLogic;
using Newtonsoft.Json;
using System.Windows.Threading;
using System.Text;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;
using MainModulePresentation.Service;
using Cinch;

namespace MainModulePresentation.Views.SoftwareUpdate
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Globalization", "CA1305:Spécifiez IFormatProvider", Justification = "Reviewed. P3 - No localization required : Technical strings.")]
    [SuppressMessage("Globalization", "CA1308:Normalisez les chaînes en majuscules", Justification = "Reviewed. P3 - No localization required : Technical strings.")]
    [SuppressMessage("Globalization", "CA1303:Ne passez pas d'arguments en tant que littéraux localisés", Justification = "Reviewed. P3 - No localization required : Technical strings.")]
    [SuppressMessage("Style", "IDE0034:Simplifier l'expression 'default'", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Style", "IDE0060:Supprimer le paramètre inutilisé", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Design", "CA1062:Valider les arguments des méthodes publiques", Justification = "<En attente>")]
    [SuppressMessage("Style", "IDE0063:Utiliser une instruction 'using' simple", Justification = "<En attente>")]
    [SuppressMessage("Style", "IDE0021:Utiliser un corps d'expression pour le constructeur", Justification = "<En attente>")]
    [SuppressMessage("Style", "IDE0032:Utiliser la propriété auto", Justification = "<En attente>")]
    [SuppressMessage("Style", "IDE0065:Directives using de déplacement", Justification = "<En attente>")]
    [SuppressMessage("Style", "IDE0072:Ajouter des instructions pour remplacer les occurrences manquantes.", Justification = "<En attente>")]
    [SuppressMessage("Style", "IDE0059:Valeur affectée inutile", Justification = "<En attente>")]
    [SuppressMessage("Style", "IDE0017:Simplifier l'initialisation d'objets", Justification = "<En attente>")]
    [CLSCompliant(false)]
    public class SoftwareUpdateViewModel : PopupViewModelBase, INotifyPropertyChanged
    {
        // Root of all update URLs, ending with '/'. It is built in the constructor from the
        // product GUID.
        internal string baseUrl { get; set; }

        // Manifest URL and manifest-hash URL, both filled by CheckSoftwareUpdate from baseUrl.
        internal string urlSoftwareUpdate { get; set; }
        internal string urlSoftwareUpdateHASH { get; set; }

        // Null when the manifest was empty or its hash did not match. Empty when no version passed
        // the filters.
        private List<SoftwareUpdateParameterClass> softwareUpdateParameterClass { get; set; }

        private ISoftwareUpdaterService updaterService;
        private readonly IUserSettingService userSettingsService;

        private IMessageBoxService MessageBoxService;

        private IConfigurationProvider configurationProvider;

        // Outcome flags; the constructor leaves exactly one of these four true.
        private bool listIsFilled;
        private bool listIsEmpty;
        private bool errorOccured;
        private bool connectionErrorOccured;
        private bool progressBarEnable;

        public SoftwareUpdateViewModel(IMessageBoxService messageBoxService, IUserSettingService userSettings, IConfigurationProvider conf, ILogService logService, ISoftwareUpdaterService softwareUpdaterService)
            : base(messageBoxService, logService)
        {
            this.userSettingsService = userSettings;
            this.updaterService = softwareUpdaterService;
            this.MessageBoxService = messageBoxService;
            this.configurationProvider = conf;

            // The fields already default to false and the setters skip unchanged values, so these
            // assignments raise no notifications.
            ListIsEmpty = false;
            ListIsFilled = false;
            ErrorOccured = false;
            ConnectionErrorOccured = false;
            ProgressBarEnable = false;
            // Example: GUID 1b4e28ba-2fa1-11d2-883f-0016d3cca427 formats as "{1b4e28ba-...}" with
            // "B". Braces are stripped and the text is upper-cased, giving
            // ".../software/1B4E28BA-2FA1-11D2-883F-0016D3CCA427/".
            baseUrl = string.Format("https://downloads.vendor.example/software/{0}/", conf.ProductGuid.ToString("B").Replace("{", "").Replace("}", "").ToUpper());
            this.Title = Translation.SoftwareUpdateTitle;
            try
            {
                // Runs synchronously, so the constructor waits on the network calls made inside.
                softwareUpdateParameterClass = this.CheckSoftwareUpdate();

                // Null means the manifest was missing or empty, or its hash did not match.
                if (softwareUpdateParameterClass == null)
                {
                    ErrorOccured = true;
                    ListIsEmpty = false;
                    ListIsFilled = false;
                    ConnectionErrorOccured = false;
                }
                else if (softwareUpdateParameterClass.Count == 0)
                {
                    // The manifest was valid but no version passed the filters.
                    ListIsEmpty = true;
                    ErrorOccured = false;
                    ListIsFilled = false;
                    ConnectionErrorOccured = false;
                }
                else if (softwareUpdateParameterClass.Count > 0)
                {
                    // At least one version is offered.
                    ListIsFilled = true;
                    ErrorOccured = false;
                    ListIsEmpty = false;
                    ConnectionErrorOccured = false;
                }
            }
            catch (Exception)
            {
                // Any exception from the check lands here, not only network failures. A bad
                // version string, a date parse failure or a JSON error also show as a connection
                // error.
                ConnectionErrorOccured = true;
                ListIsFilled = false;
                ErrorOccured = false;
                ListIsEmpty = false;
            }
        }

        // parameters
        public List<SoftwareUpdateParameterClass> SoftwareUpdateParameterClasses
        {
            get
            {
                // May be null; see the outcome flags before binding to it.
                return this.softwareUpdateParameterClass;
            }
        }

        public bool ListIsFilled
        {
            get
            {
                return this.listIsFilled;
            }

            set
            {
                // <--- CinchV2 Code --->
                //==============================
                if (this.listIsFilled == value)
                {
                    return;
                }

                this.listIsFilled = value;
                base.NotifyPropertyChanged(ListIsFilledEventArgs);
                //==============================
            }
        }

        public bool ListIsEmpty
        {
            get
            {
                return this.listIsEmpty;
            }

            set
            {
                // <--- CinchV2 Code --->
                //==============================
                if (this.listIsEmpty == value)
                {
                    return;
                }

                this.listIsEmpty = value;
                base.NotifyPropertyChanged(ListIsEmptyEventArgs);
                //==============================
            }
        }
        public bool ErrorOccured
        {
            get
            {
                return this.errorOccured;
            }

            set
            {
                // <--- CinchV2 Code --->
                //==============================
                if (this.errorOccured == value)
                {
                    return;
                }

                this.errorOccured = value;
                base.NotifyPropertyChanged(ErrorOccuredEventArgs);
                //==============================
            }
        }
        public bool ConnectionErrorOccured
        {
            get
            {
                return this.connectionErrorOccured;
            }

            set
            {
                // <--- CinchV2 Code --->
                //==============================
                if (this.connectionErrorOccured == value)
                {
                    return;
                }

                this.connectionErrorOccured = value;
                base.NotifyPropertyChanged(ConnectionErrorOccuredEventArgs);
                //==============================
            }
        }
        // Downloads, verifies, filters and converts the manifest. Returns null for an empty
        // manifest or a hash mismatch, and a possibly empty list otherwise. Exceptions go to the
        // constructor.
        private List<SoftwareUpdateParameterClass> CheckSoftwareUpdate()
        {
            try
            {
                // baseUrl ends with '/', which Path.Combine treats as a separator, so no separator
                // is added: ".../<GUID>/SoftwareUpdate.json".
                urlSoftwareUpdate = Path.Combine(baseUrl, "SoftwareUpdate.json");
                urlSoftwareUpdateHASH = Path.Combine(baseUrl, "SoftwareUpdateHASH.json");

                var jsonObj = updaterService.ReadJSONString(urlSoftwareUpdate);
                // A null result or one with no elements stops the check with null, and the hash is
                // never fetched.
                if (jsonObj == null || jsonObj.Count() == 0)
                {
                    return default(List<SoftwareUpdateParameterClass>);
                }

                var HASHValueJSON = updaterService.HASHCodeRetrieve(urlSoftwareUpdateHASH);
                // Hashes the UTF-8 bytes of jsonObj.ToString(). BitConverter gives uppercase pairs
                // like "AB-01-...", and removing the dashes leaves 64 uppercase hex characters.
                // The published value must be uppercase hex computed over that same text, because
                // the comparison below is ordinal.
                string HashGeneratjsonObj = BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(jsonObj.ToString()))).Replace("-", "");
                if (!string.Equals(HashGeneratjsonObj, HASHValueJSON))
                {
                    return default(List<SoftwareUpdateParameterClass>);
                }

                SWUpdateRoot sWUpdateRoot;
                // Deserializes the same string that was hashed, so only verified content is used.
                sWUpdateRoot = (SWUpdateRoot)JsonConvert.DeserializeObject<SWUpdateRoot>(jsonObj.ToString());
                // Date format given by the manifest itself, used to display each StartDate.
                var dateformat = sWUpdateRoot.SoftwareUpdateParameters.formatDate;
                // Version.Parse throws on a malformed application version, which ends in
                // ConnectionErrorOccured.
                Version applicationVersion = Version.Parse(((IConfigurationProvider)this.configurationProvider).ApplicationVersion);
                // Sorts by the version text in descending order, so the resulting list order
                // follows string comparison: "2.1.0" comes before "2.0.5".
                var orderversions = sWUpdateRoot.SoftwareUpdateParameters.versions.OrderByDescending(x => x.version).ToList();
                var v = new List<VersionParameter>();
                // Example: "Client;V_Beta" gives ["Client","V_Beta"], so countVprofile is 1.
                var profiles = userSettingsService.CustomerProfileALVATRO.Split(';').ToList();
                // When any "V_" profile exists, entries with profile "Release" are offered only if
                // "Release" is itself in the user's profiles.
                var countVprofile = profiles.Where(w => w.StartsWith("V_")).Count();
                foreach (var item in orderversions)
                {
                    // A "*" entry accepts any running version but must be strictly newer. Example:
                    // running 2.0.0, Active item "2.1.0" with profile "Release" and profiles
                    // "Client" is added.
                    if (item.preVersions.Contains("*"))
                    {
                        if ((Version.Parse(item.version) > applicationVersion) && (item.status == "Active" && ((item.profile == "Release" && countVprofile == 0) || profiles.Contains(item.profile))))
                        {
                            v.Add(item);
                        }
                    }
                    else
                    {
                        // Version.ToString keeps the parsed component count: "2.0" stays "2.0" and
                        // "2.0.0" stays "2.0.0". The manifest must list versions with the same
                        // number of components. No newer-version test is applied on this path.
                        if (item.preVersions.Contains(applicationVersion.ToString()))
                        {
                            if (item.status == "Active" && ((item.profile == "Release" && countVprofile == 0) || profiles.Contains(item.profile)))
                            {
                                v.Add(item);
                            }
                        }
                    }
                }

                // This local list shadows the property of the same name and becomes its value when
                // returned.
                var softwareUpdateParameterClass = new List<SoftwareUpdateParameterClass>();
                foreach (var item in v)
                {
                    var relNote = ReleaseNoteUrl(item.releaseNotes);
                    string releaseNoteFileDirPath;
                    // Release builds read their notes from "ReleaseNotes/<version>/"; other
                    // profiles use a folder named after the profile.
                    if (item.profile == "Release")
                    {
                        releaseNoteFileDirPath = string.Format("ReleaseNotes/{0}/", item.version);
                    }
                    else
                    {
                        releaseNoteFileDirPath = string.Format("{0}/", item.profile);
                    }

                    // Parsed with the current culture; an unparseable date throws and ends in
                    // ConnectionErrorOccured.
                    DateTime date = DateTime.Parse(item.startDate);
                    var crit = "";
                    // Only "0", "1" and "2" map to texts; any other value leaves Criticity empty.
                    if (item.criticity == "0")
                    {
                        crit = JaldeMex.XXSoftware.Common.Resource.Translation.SoftwareUpdateCriticityLow;
                    }
                    else if (item.criticity == "1")
                    {
                        crit = JaldeMex.XXSoftware.Common.Resource.Translation.SoftwareUpdateCriticityMedium;
                    }
                    else if (item.criticity == "2")
                    {
                        crit = JaldeMex.XXSoftware.Common.Resource.Translation.SoftwareUpdateCriticityHigh;
                    }

                    // Both folder parts end in '/', so the release-note URL joins without extra
                    // separators, for example ".../<GUID>/ReleaseNotes/2.1.0/notes_fr.pdf".
                    softwareUpdateParameterClass.Add(new SoftwareUpdateParameterClass(this.MessageBoxService, this.updaterService, LogService)
                    {
                        Version = item.version,
                        StartDate = date.ToString(dateformat),
                        Criticity = crit,
                        ReleaseNote = Path.Combine(Path.Combine(this.baseUrl, releaseNoteFileDirPath), relNote),
                        DownloadLink = Path.Combine(Path.Combine(this.baseUrl, item.profile), item.downloadURL),
                        HashValue = item.hashValue,
                    });

                    // A setup file already in TEMP with a matching hash makes the entry
                    // installable at once, without downloading again.
                    if (softwareUpdateParameterClass.ElementAt(softwareUpdateParameterClass.Count - 1).VerifyDownloadFileExist())
                    {
                        softwareUpdateParameterClass.ElementAt(softwareUpdateParameterClass.Count - 1).InstallEnable = true;
                        softwareUpdateParameterClass.ElementAt(softwareUpdateParameterClass.Count - 1).DownloadEnable = false;
                    }
                    else
                    {
                        softwareUpdateParameterClass.ElementAt(softwareUpdateParameterClass.Count - 1).DownloadEnable = true;
                        softwareUpdateParameterClass.ElementAt(softwareUpdateParameterClass.Count - 1).InstallEnable = false;
                    }

                    // Lets any entry's download drive the shared progress bar.
                    softwareUpdateParameterClass.ElementAt(softwareUpdateParameterClass.Count - 1).DownloadStateEvent += SoftwareUpdateViewModel_DownloadStateEvent;
                }

                return softwareUpdateParameterClass;
            }
            catch (Exception ex)
            {
                // Rethrown so the constructor's catch turns it into ConnectionErrorOccured.
                throw ex;
            }
        }

        // Any value other than "start" hides the progress bar.
        private void SoftwareUpdateViewModel_DownloadStateEvent(object sender, DownloadStateArgs e)
        {
            if (e.Value == "start")
            {
                ProgressBarEnable = true;
            }
            else
            {
                ProgressBarEnable = false;
            }
        }

        /// <summary>
        /// Get and Set a value indication that the progressbar shoudl appear
        /// </summary>
        public bool ProgressBarEnable
        {
            get
            {
                return this.progressBarEnable;
            }

            set
            {
                // <--- CinchV2 Code --->
                //==============================
                if (this.progressBarEnable == value)
                {
                    return;
                }

                this.progressBarEnable = value;
                base.NotifyPropertyChanged(progressBarEnableEventArgs);
                //==============================
            }
        }

        // Matches the culture name exactly. "fr" selects the French file, but "fr-FR" or any
        // unlisted culture falls back to the English one.
        private string ReleaseNoteUrl(ReleaseNote releaseNotePath)
        {
            var value = "";
            switch (this.userSettingsService.CultureALVATRO.Name)
            {
                case "fr":
                    value = releaseNotePath.fr;
                    break;
                case "de":
                    value = releaseNotePath.de;
                    break;
                case "es":
                    value = releaseNotePath.es;
                    break;
                case "it":
                    value = releaseNotePath.it;
                    break;
                case "zh-Hans":
                    value = releaseNotePath.zhHans;
                    break;
                default:
                    value = releaseNotePath.en;
                    break;
            }
            return value;
        }

        // Cached args for ProgressBarEnable, created once like the four below.
        public static readonly PropertyChangedEventArgs progressBarEnableEventArgs = ObservableHelper.CreateArgs<SoftwareUpdateViewModel>(x => x.ProgressBarEnable);

        private static readonly PropertyChangedEventArgs ListIsFilledEventArgs = ObservableHelper.CreateArgs<SoftwareUpdateViewModel>(x => x.ListIsFilled);
        private static readonly PropertyChangedEventArgs ListIsEmptyEventArgs = ObservableHelper.CreateArgs<SoftwareUpdateViewModel>(x => x.ListIsEmpty);
        private static readonly PropertyChangedEventArgs ErrorOccuredEventArgs = ObservableHelper.CreateArgs<SoftwareUpdateViewModel>(x => x.ErrorOccured);
        private static readonly PropertyChangedEventArgs ConnectionErrorOccuredEventArgs = ObservableHelper.CreateArgs<SoftwareUpdateViewModel>(x => x.ConnectionErrorOccured);
    }
}
