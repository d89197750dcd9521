/*
 * Builds help page descriptors: a file URI under the application's Help/HTML folder, the user's
 * language, and, when a sensor is loaded, text flags taken from that sensor and its parameters.
 * The help root is resolved once in the constructor, and each GetHtmlPageUrl call creates a new
 * descriptor. A help page can use the flags to show only the content that applies. Every flag is
 * read from the services at call time, so calling again after the sensor or its parameters change
 * gives updated values.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.HelpPanel
{
    /// <summary>
    /// Service in charge of accessing web help pages.
    /// </summary>
    [CLSCompliant(false)]
    public class HelpService
    {
        /// <summary>
        /// Gets or sets the ProjectService that gives access to the project.
        /// </summary>
        private IProjectService ProjectService { get; set; }

        /// <summary>
        /// Gets or sets the ParameterService to access the different parameters.
        /// </summary>
        private IParameterService ParameterService { get; set; }

        private IUserSettingService Usersetting { get; set; }

        /// <summary>
        /// The help content directory in app directory
        /// </summary>
        public static readonly string HelpContentDirectory = "Help/HTML";

        /// <summary>
        /// Set once in the constructor to the local path of the help folder next to the executing
        /// assembly.
        /// </summary>
        private string helpRootDirectory = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpService"/> class.
        /// </summary>
        /// <param name="projectService">The service in charge of the project.</param>
        /// <param name="parameterService">The service for the parameter.</param>
        /// <param name="usersettings">The user's settings.</param>
        [ImportingConstructor]
        public HelpService(IProjectService projectService, IParameterService parameterService, IUserSettingService usersettings)
        {
            this.ProjectService = projectService;
            this.ParameterService = parameterService;
            this.Usersetting = usersettings;

            // Uses CodeBase so the folder is resolved next to the assembly's own file. The folder
            // part of the URI path is kept, and Help/HTML is appended to it.
            UriBuilder assemUri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            assemUri.Path = Path.Combine(Path.GetDirectoryName(assemUri.Path), HelpContentDirectory);

            // LocalPath turns the file URI back into a file-system path, which is later combined
            // with page file names.
            helpRootDirectory = assemUri.Uri.LocalPath;
        }

        /// <summary>
        /// Returns the url of the page with the given id.
        /// </summary>
        /// <param name="pageId">The identifier for the required help page.</param>
        /// <returns>The HelpPageDescriptor containing the url of the required page.</returns>
        public HelpPageDescriptor GetHtmlPageUrl(string pageId)
        {
            try
            {
                HelpPageDescriptor descriptor = new HelpPageDescriptor();

                descriptor.PageId = pageId;
                // Maps a page id to a file name, for example "Intro" becomes "Intro.html"; the id
                // is used exactly as given.
                string pageName = string.Format("{0}.html", pageId);

                UriBuilder currentHelpFileUrl = new UriBuilder(Path.Combine(this.helpRootDirectory, pageName));
                descriptor.PageUri = currentHelpFileUrl.Uri;

                // Uses the two-letter ISO code in upper case, for example "en" becomes "EN".
                descriptor.Language = this.Usersetting.CultureALVATRO.TwoLetterISOLanguageName.ToUpper();

                // All sensor-dependent properties are filled only inside this block; without a
                // current sensor they remain null.
                if (ProjectService.HasCurrentSensor == true)
                {
                    // Outputs must contain at least one element here. A non-discrete first output
                    // is reported as "CONTACT_NO" instead of a sensor mode.
                    if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput)
                    {
                        descriptor.ModeO1 = ParameterService.GetCurrentSensorMode().ToString().ToUpper();
                    }
                    else
                    {
                        descriptor.ModeO1 = "CONTACT_NO";
                    }

                    // ElementAt(1) is reached only when HasDualOutput is true, so a second output
                    // must exist in that case.
                    if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                    {
                        if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1) is DiscreteOutput)
                        {
                            descriptor.ModeO2 = ParameterService.GetCurrentSensorMode2().ToString().ToUpper();
                        }
                        else
                        {
                            descriptor.ModeO2 = "CONTACT_NO";
                        }
                    }
                    else
                    {
                        // For a single-output sensor this is the literal text "null", not a null
                        // reference.
                        descriptor.ModeO2 = "null";
                    }

                    descriptor.OutputType = ProjectService.CurrentProject.CurrentSensor.TypeOfOutput.ToString().ToUpper();

                    // Invariant culture keeps the decimal separator as a dot whatever the user's
                    // locale is, for example "2.5" rather than "2,5"; the same applies to
                    // SensingDistance below.
                    descriptor.Diameter = ProjectService.CurrentProject.CurrentSensor.Diameter.Size.ToString(CultureInfo.InvariantCulture);

                    // For example, an NbEcho of 2 gives "2_ECHO".
                    descriptor.EchoNumber = string.Format("{0}_ECHO", ProjectService.CurrentProject.CurrentSensor.NbEcho);

                    descriptor.AverageHelpCaseValue = ProjectService.CurrentProject.CurrentSensor.AverageHelpCase.ToString();

                    descriptor.SensingDistance = ProjectService.CurrentProject.CurrentSensor.SensingDistance.Value.ToString(CultureInfo.InvariantCulture);

                    if (this.ParameterService.ParameterExists(ParameterId.UseFartherEchoes))
                    {
                        descriptor.UseFartherEchoes = "ENABLE";
                    }
                    else
                    {
                        descriptor.UseFartherEchoes = "DISABLE";
                    }

                    // The parameter must exist and also be writable. An existing but read-only
                    // minimum window is reported as "DISABLE".
                    if (this.ParameterService.ParameterExists(ParameterId.MinimumWindow)
                        && !this.ParameterService.GetParameter(ParameterId.MinimumWindow).ReadOnly)
                    {
                        descriptor.MinWindow = "ENABLE";
                    }
                    else
                    {
                        descriptor.MinWindow = "DISABLE";
                    }

                    // The tab is reported visible if any one of the teach method tab parameters
                    // exists.
                    if (this.ParameterService.ParameterExists(ParameterId.FarLimitOffset)
                        || this.ParameterService.ParameterExists(ParameterId.NearLimitOffset)
                        || this.ParameterService.ParameterExists(ParameterId.TeachDisabled)
                        || this.ParameterService.ParameterExists(ParameterId.TeachTimeOut)
                        || this.ParameterService.ParameterExists(ParameterId.NearReflectorWindow)
                        || this.ParameterService.ParameterExists(ParameterId.FarReflectorWindow))
                    {
                        descriptor.TeachMethodTabVisible = "ENABLE";
                    }
                    else
                    {
                        descriptor.TeachMethodTabVisible = "DISABLE";
                    }

                    // Visible if any one of the noise parameters tab parameters exists.
                    if (this.ParameterService.ParameterExists(ParameterId.NoisePhaseDetectMode)
                        || this.ParameterService.ParameterExists(ParameterId.NoisePhaseDetectThreshold)
                        || this.ParameterService.ParameterExists(ParameterId.NoiseIndicationTimeDelayOff))
                    {
                        descriptor.NoiseDetectionTabVisible = "ENABLE";
                    }
                    else
                    {
                        descriptor.NoiseDetectionTabVisible = "DISABLE";
                    }

                    // The CAN J1939 tab flag is "ENABLE" if any one of these six parameters
                    // exists.
                    if (this.ParameterService.ParameterExists(ParameterId.EcuNameWord1)
                        || this.ParameterService.ParameterExists(ParameterId.EcuNameWord2)
                        || this.ParameterService.ParameterExists(ParameterId.EcuNameWord3)
                        || this.ParameterService.ParameterExists(ParameterId.EcuNameWord4)
                        || this.ParameterService.ParameterExists(ParameterId.SourceAddress)
                        || this.ParameterService.ParameterExists(ParameterId.DestinationAddress))
                    {
                        descriptor.CAN_J1939_TabVisible = "ENABLE";
                    }
                    else
                    {
                        descriptor.CAN_J1939_TabVisible = "DISABLE";
                    }
                }

                return descriptor;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
