/*
 * Holds the location of one help page plus text flags that describe the current sensor;
 * HelpService fills it and HelpPanelViewModel publishes it as CurrentUrl. When no sensor is
 * loaded, only PageId, PageUri and Language are set and every other property stays null.
 */
using System;

namespace MainModulePresentation.HelpPanel
{
    public class HelpPageDescriptor
    {
        public string PageId { get; set; }

        public Uri PageUri { get; set; }

        public string ModeO1 { get; set; }

        public string ModeO2 { get; set; }

        public string OutputType { get; set; }

        public string Diameter { get; set; }

        public string Language { get; set; }

        public string EchoNumber { get; set; }

        public string AverageHelpCaseValue { get; set; }

        public string SensingDistance { get; set; }

        public string UseFartherEchoes { get; set; }

        public string MinWindow { get; set; }

        public string TeachMethodTabVisible { get; set; }

        public string NoiseDetectionTabVisible { get; set; }

        public string CAN_J1939_TabVisible { get; set; }
    }
}
