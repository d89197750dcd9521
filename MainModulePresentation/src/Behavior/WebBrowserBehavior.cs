/*
 * Shows a help page in a WebBrowser from the HelpPageDescriptor bound to Url. Setting Url stores
 * the descriptor, clears the retry flag and navigates to its PageUri. When the page finishes
 * loading, the load handler calls the page's JavaScript functions to pick the language and show
 * the sections that match the descriptor's fields. The parameter and languageRetried fields are
 * the state the property callback and the load handler share, and parameter is only assigned
 * through Url. A failed language call reloads the page once per descriptor, and any exception
 * reloads it as well.
 */
namespace MainModulePresentation.Behavior
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using System.Dynamic;
    using System.Threading;

    using ALVATRO.ToolPattern.Presentation;
    using BehaviorBase = System.Windows.Interactivity.Behavior<System.Windows.Controls.WebBrowser>;
    using MainModulePresentation.HelpPanel;

    public class WebBrowserBehavior : BehaviorBase
    {
        /// <summary>
        /// Only a non-null descriptor with a PageUri triggers navigation, and only while the
        /// behavior is attached.
        /// </summary>
        public static readonly DependencyProperty UrlProperty = DependencyProperty.Register(
           "Url",
           typeof(HelpPageDescriptor),
           typeof(WebBrowserBehavior),
           new PropertyMetadata(urlPropertyChanged));

        /// <summary>
        /// Descriptor for the page currently loading, read by the load handler. Only
        /// urlPropertyChanged assigns it.
        /// </summary>
        HelpPageDescriptor parameter; 
        /// <summary>
        /// Set once the reload after a rejected language call has been used for the current
        /// descriptor. Each new Url resets it.
        /// </summary>
        bool languageRetried;
        protected override void OnAttached()
        {
            AssociatedObject.LoadCompleted += AssociatedObject_LoadCompleted;
        }

        private void AssociatedObject_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                // Starting at false means that with no Language neither the section scripts nor
                // the reload run, so the load does nothing.
                dynamic scriptResult = false;

                if (!string.IsNullOrEmpty(parameter.Language))
                {
                    // Every argument is passed to the page as a string, including the trailing
                    // "false".
                    scriptResult = AssociatedObject.InvokeScript("Display_HTML",
                                                             parameter.Language, "false");
                }

                // Testing a dynamic needs a bool at runtime. A null or non-bool script result
                // throws a RuntimeBinderException, which the catch handles with a reload.
                if (scriptResult)
                {
                    // The mode script needs both mode values. Each section call after it runs
                    // independently, and the results written to scriptResult are not checked.
                    if (!string.IsNullOrEmpty(parameter.ModeO1) && !string.IsNullOrEmpty(parameter.ModeO2))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_DIV_mode",
                                                                 parameter.ModeO1, parameter.ModeO2, "false");
                    }

                    if (!string.IsNullOrEmpty(parameter.OutputType))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_DIV_type",
                                                                 parameter.OutputType, "false");
                    }
                    if (!string.IsNullOrEmpty(parameter.Diameter))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_DIV_design",
                                                                 parameter.Diameter, "false");
                    }
                    if (!string.IsNullOrEmpty(parameter.SensingDistance))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_DIV_distance",
                                                                 parameter.SensingDistance, "false");
                    }
                    if (!string.IsNullOrEmpty(parameter.UseFartherEchoes))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_DIV_use_farther_echoes",
                                                                 parameter.UseFartherEchoes, "false");
                    }

                    if (!string.IsNullOrEmpty(parameter.MinWindow))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_DIV_min_window",
                                                                 parameter.MinWindow, "false");
                    }
                    if (!string.IsNullOrEmpty(parameter.AverageHelpCaseValue))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_DIV_average",
                                                                 parameter.AverageHelpCaseValue, "false");
                    }

                    // The menu script runs only when all three tab-visibility values are present.
                    if (!string.IsNullOrEmpty(parameter.TeachMethodTabVisible) && !string.IsNullOrEmpty(parameter.NoiseDetectionTabVisible) && !string.IsNullOrEmpty(parameter.CAN_J1939_TabVisible))
                    {
                        scriptResult = AssociatedObject.InvokeScript("Display_li_menu",
                                                                 parameter.TeachMethodTabVisible, parameter.NoiseDetectionTabVisible, parameter.CAN_J1939_TabVisible);
                    }


                    // Runs whenever the language call succeeded, whether or not any section call
                    // ran.
                    scriptResult = AssociatedObject.InvokeScript("DIV_menu_texte");
                }
                else if (!string.IsNullOrEmpty(parameter.Language) && !languageRetried)
                {
                    // Reloads the page once per descriptor as a retry. The sleep blocks the calling
                    // thread for 200 ms.
                    languageRetried = true;
                    AssociatedObject.Refresh();
                    Thread.Sleep(200);
                }
            }

            catch
            {
                // This path neither checks nor sets languageRetried, so every load that throws
                // causes another reload.
                AssociatedObject.Refresh();
                Thread.Sleep(200);
            }          
        }

        protected override void OnDetaching()
        {
            AssociatedObject.LoadCompleted -= AssociatedObject_LoadCompleted;
        }

        public HelpPageDescriptor Url
        {
            get { return (HelpPageDescriptor)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        /// <summary>
        /// A null value is ignored, so clearing Url leaves the current page and descriptor in
        /// place.
        /// </summary>
        private static void urlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var webBrowserBehavior = d as WebBrowserBehavior;
            if (e.NewValue != null && webBrowserBehavior != null)
            {
                var navigator = e.NewValue as HelpPageDescriptor;
                // Before attachment AssociatedObject is null, so the value is stored without
                // navigating, and OnAttached only subscribes and does not navigate later.
                if (navigator != null && navigator.PageUri != null && webBrowserBehavior.AssociatedObject != null)
                {
                    try
                    {
                        webBrowserBehavior.parameter = e.NewValue as HelpPageDescriptor;
                        webBrowserBehavior.languageRetried = false;
                        // If Navigate throws, the exception is swallowed, but parameter and
                        // languageRetried have already been updated.
                        webBrowserBehavior.AssociatedObject.Navigate(navigator.PageUri);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
    }
}
